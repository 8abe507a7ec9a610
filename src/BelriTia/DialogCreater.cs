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
            GameObject obj = (GameObject)Instantiate(m_yesNoDialogPrefab);
            // Passing false to SetParent keeps the prefab's local UI layout instead of preserving
            // its world position.
            obj.transform.SetParent(transform, false);
            // Returns null if the prefab lacks the component.
            return obj.GetComponent<YesNoDialog>();
        }

        /// <summary>
        /// ポーズメニューを作成する
        /// </summary>
        public PauseMenu CreatePauseMenu()
        {
            GameObject obj = (GameObject)Instantiate(m_pauseMenuPrefab);
            obj.transform.SetParent(transform, false);
            return obj.GetComponent<PauseMenu>();
        }

        /// <summary>
        /// ゲームオーバーメニューを作成する
        /// </summary>
        public GameOverMenu CreateGameOverMenu()
        {
            GameObject obj = (GameObject)Instantiate(m_gameOverMenuPrefab);
            obj.transform.SetParent(transform, false);
            return obj.GetComponent<GameOverMenu>();
        }
    }
}
