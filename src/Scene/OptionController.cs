/*
 * Shows which of three on-screen move pads is chosen and stores that choice in the GameManager
 * config. Start applies the stored type, and each pad button applies its own type. Selection dims
 * and resets all three pads, then enlarges and brightens only the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionController : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_movePadA;
        [SerializeField]
        private GameObject m_movePadB;
        [SerializeField]
        private GameObject m_movePadC;


        private void Start()
        {
            SelectMovePad(Singleton<GameManager>.Instance.configData.movePadType);
        }

        private void SelectMovePad(ConfigData.MovePadType type)
        {
            // Built in A, B, C order; the enum's integer value indexes this array, so a value
            // outside 0..2 throws.
            GameObject[] objectPads = { m_movePadA, m_movePadB, m_movePadC };

            RectTransform rectTransform = null;
            Image image = null;

            for (int i = 0; i < objectPads.Length; ++i) {
                rectTransform = objectPads[i].GetComponent<RectTransform>();
                image = objectPads[i].GetComponent<Image>();

                // Every pad is reset first, so a pad chosen earlier loses its 1.5x scale and full
                // brightness before the new pick is applied.
                rectTransform.localScale = new Vector3(1f, 1f, 1f);
                image.color = new Color(0.3f, 0.3f, 0.3f, 1f);
            }

            rectTransform = objectPads[(int)type].GetComponent<RectTransform>();
            image = objectPads[(int)type].GetComponent<Image>();
            rectTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
            image.color = new Color(1f, 1f, 1f, 1f);

            // Writing back here means Start also rewrites the value it just read, leaving it
            // unchanged.
            Singleton<GameManager>.Instance.configData.movePadType = type;
        }

        public void OnMovePadA()
        {
            SelectMovePad(ConfigData.MovePadType.MovePadA);
        }

        public void OnMovePadB()
        {
            SelectMovePad(ConfigData.MovePadType.MovePadB);
        }

        public void OnMovePadC()
        {
            SelectMovePad(ConfigData.MovePadType.MovePadC);
        }
    }
}
