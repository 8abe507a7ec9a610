/*
 * Shows a manual of six text pages in one Text component. Start and each page button load a
 * TextAsset from Resources, using the path set in the inspector, and replace the displayed text.
 * Update polls the MyInput singleton every frame and treats button 2 as the return button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class Manual : MonoBehaviour
    {
        /// <summary>
        /// Each page path must name an existing text asset; Resources.Load returns null otherwise,
        /// and reading tx.text then throws.
        /// </summary>
        [SerializeField]
        private Text m_text = null;
        [SerializeField]
        private string m_page1_path = null;
        [SerializeField]
        private string m_page2_path = null;
        [SerializeField]
        private string m_page3_path = null;
        [SerializeField]
        private string m_page4_path = null;
        [SerializeField]
        private string m_page5_path = null;
        [SerializeField]
        private string m_page6_path = null;

        // Use this for initialization
        void Start ()
        {
            // Page 1 is shown on entry, the same as pressing OnP1Button.
            TextAsset tx = (TextAsset)Resources.Load (m_page1_path);
            m_text.text = tx.text;
        }

        // Update is called once per frame
        void Update ()
        {
            // MyInput is updated in this Update before GetButton2Down is read, so the return check
            // uses this frame's input.
            Singleton<MyInput>.Instance.Update ();
            if (Singleton<MyInput>.Instance.GetButton2Down ())
            {
                OnReturnButton ();
            }
        }

        /// <summary>
        /// Each page button loads its asset anew on every press; no page text is cached.
        /// </summary>
        public void OnP1Button ()
        {
            TextAsset tx = (TextAsset)Resources.Load (m_page1_path);
            m_text.text = tx.text;
        }

        public void OnP2Button ()
        {
            TextAsset tx = (TextAsset)Resources.Load (m_page2_path);
            m_text.text = tx.text;
        }

        public void OnP3Button ()
        {
            TextAsset tx = (TextAsset)Resources.Load (m_page3_path);
            m_text.text = tx.text;
        }

        public void OnP4Button ()
        {
            TextAsset tx = (TextAsset)Resources.Load (m_page4_path);
            m_text.text = tx.text;
        }

        public void OnP5Button ()
        {
            TextAsset tx = (TextAsset)Resources.Load (m_page5_path);
            m_text.text = tx.text;
        }

        public void OnP6Button ()
        {
            TextAsset tx = (TextAsset)Resources.Load (m_page6_path);
            m_text.text = tx.text;
        }

        public void OnReturnButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("CancelSE");
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
        }
    }
}
