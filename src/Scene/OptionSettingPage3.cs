/*
 * Marks which of three move pads is chosen and saves that type to the config. Start applies the
 * stored type, and each pad button applies its own type. Selection dims and shrinks all pads back
 * to normal, then enlarges and brightens only the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionSettingPage3 : MonoBehaviour
    {
        private ConfigData m_config;

        [SerializeField]
        private GameObject m_movePadA;
        [SerializeField]
        private GameObject m_movePadB;
        [SerializeField]
        private GameObject m_movePadC;

        private void Start()
        {
            m_config = Singleton<GameManager>.Instance.configData;

            SelectMovePad(Singleton<GameManager>.Instance.configData.movePadType);
        }

        private void SelectMovePad(ConfigData.MovePadType type)
        {
            // Built in A, B, C order and indexed by the enum's integer value; a value outside 0..2
            // throws.
            GameObject[] objectPads = { m_movePadA, m_movePadB, m_movePadC };

            RectTransform rectTransform = null;
            Image image = null;

            for( int i = 0; i < objectPads.Length; ++i ) {
                rectTransform = objectPads[i].GetComponent<RectTransform>();
                image = objectPads[i].GetComponent<Image>();

                // Resetting every pad first clears the 1.5x scale and brightness from the
                // previously chosen pad.
                rectTransform.localScale = new Vector3( 1f, 1f, 1f );
                image.color = new Color( 0.3f, 0.3f, 0.3f, 1f );
            }

            // Chosen pad grows to 1.5x in x and y, with z left at 1, and returns to full white.
            rectTransform = objectPads[(int)type].GetComponent<RectTransform>();
            image = objectPads[(int)type].GetComponent<Image>();
            rectTransform.localScale = new Vector3( 1.5f, 1.5f, 1f );
            image.color = new Color( 1f, 1f, 1f, 1f );

            // At Start this rewrites the value just read.
            Singleton<GameManager>.Instance.configData.movePadType = type;
        }

        public void OnMovePadA()
        {
            SelectMovePad( ConfigData.MovePadType.MovePadA );
        }

        public void OnMovePadB()
        {
            SelectMovePad( ConfigData.MovePadType.MovePadB );
        }

        public void OnMovePadC()
        {
            SelectMovePad( ConfigData.MovePadType.MovePadC );
        }
    }
}
