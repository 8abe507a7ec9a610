/*
 * Builds the game's dialogs and menus from serialized prefabs: each factory instantiates a fresh
 * copy under this singleton's transform and returns its controller component. Callers such as the
 * game-over menu then configure the result and destroy it themselves.
 */
using UnityEngine;

namespace BelriTia
{
    public class DialogCreater : SingletonMonoBehaviour<DialogCreater>
    {
        [SerializeField]
        private GameObject m_yesNoDialogPrefab;
        [SerializeField]
        private GameObject m_pauseMenuPrefab;
        [SerializeField]
        private GameObject m_gameOverMenuPrefab;

        /// <summary>
        /// YesNoダイアログを作成する
        /// </summary>
        public YesNoDialog CreateYesNoDialog()
        {
            GameObject dialogObject = Instantiate(m_yesNoDialogPrefab);
            // Passing false keeps the prefab's authored local placement under this parent instead
            // of preserving its world position.
            dialogObject.transform.SetParent(transform, false);
            // GetComponent returns null if the prefab lacks the expected component.
            return dialogObject.GetComponent<YesNoDialog>();
        }

        /// <summary>
        /// ポーズメニューを作成する
        /// </summary>
        public PauseMenu CreatePauseMenu()
        {
            GameObject menuObject = Instantiate(m_pauseMenuPrefab);
            menuObject.transform.SetParent(transform, false);
            return menuObject.GetComponent<PauseMenu>();
        }

        /// <summary>
        /// ゲームオーバーメニューを作成する
        /// </summary>
        public GameOverMenu CreateGameOverMenu()
        {
            GameObject menuObject = Instantiate(m_gameOverMenuPrefab);
            menuObject.transform.SetParent(transform, false);
            return menuObject.GetComponent<GameOverMenu>();
        }
    }
}
