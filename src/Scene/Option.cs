/*
 * Runs a tabbed options screen. On start it plays the title BGM and opens the first tab. Each tab
 * press hides every panel and whitens every tab label, then shows and yellows only the chosen one.
 * Returning plays a cancel sound, saves the config, then fades to the title menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class Option : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_panelObjects;
        [SerializeField]
        private Text[] m_tabTexts;

        private void Start()
        {
            //bgm再生
            SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM("TitleBGM");

            OnTabButton(0);
        }

        public void OnTabButton( int idx )
        {
            for( int i = 0; i < m_panelObjects.Length; ++i ) {
                m_panelObjects[i].SetActive( false );
            }
            
            for( int i = 0; i < m_tabTexts.Length; ++i ) {
                m_tabTexts[i].color = Color.white;
            }

            // An index past the end of either array leaves every panel hidden or every label white
            // rather than throwing.
            if( m_panelObjects.Length > idx ) {
                m_panelObjects[idx].SetActive( true );
            }

            if( m_tabTexts.Length > idx ) {
                m_tabTexts[idx].color = Color.yellow;
            }

        }

        public void OnReturnButton()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE("CancelSE");
            var gameManager = Singleton<GameManager>.Instance;

            // Saved before the scene change starts, so edits made on the option pages are stored
            // even if the fade is interrupted.
            gameManager.SaveConfig();
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("TitleMenu", gameManager.fadeTime);
        }
    }
}
