/*
 * Pages through a list of setting panels with one shown at a time. Start hides all of them, then
 * shows the page at m_index (initially 0) and its title. Next and previous hide the current page,
 * step the index with wraparound, then show the new page and its title.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionSettings : MonoBehaviour
    {
        [System.Serializable]
        public class OptionSettingPage
        {
            public string m_title;
            public GameObject m_pageObject;

        }

        private ConfigData m_config;

        private int m_index;

        [SerializeField]
        private Text m_titleText;
        [SerializeField]
        private OptionSettingPage[] m_page;

        private void Start()
        {
            m_config = Singleton<GameManager>.Instance.configData;

            for (int i = 0; i < m_page.Length; ++i) {
                m_page[i].m_pageObject.SetActive(false);
            }

            if (m_page.Length > 0) {
                m_page[m_index].m_pageObject.SetActive(true);
                m_titleText.text = m_page[m_index].m_title;
            }
        }

        public void OnNextButton()
        {
            m_page[m_index].m_pageObject.SetActive(false);
            // With three pages, index 2 wraps to 0. At least one page is needed here, since modulo
            // by zero throws.
            m_index = (m_index + 1) % m_page.Length;
            m_page[m_index].m_pageObject.SetActive(true);
            m_titleText.text = m_page[m_index].m_title;
        }

        public void OnPrevButton()
        {
            m_page[m_index].m_pageObject.SetActive(false);
            // Adding Length first avoids a negative index: 0 becomes (0 + 3 - 1) % 3 = 2.
            m_index = (m_index + m_page.Length - 1) % m_page.Length;
            m_page[m_index].m_pageObject.SetActive(true);
            m_titleText.text = m_page[m_index].m_title;
        }
    }
}
