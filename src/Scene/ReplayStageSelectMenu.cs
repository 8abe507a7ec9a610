/*
 * Shows a stage-choice panel that enables only the first maxStageCount buttons and passes a
 * clicked button's stage number to the callback stored by ShowStageSelectMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using BelriTia;

namespace Scene {
    public class ReplayStageSelectMenu : MonoBehaviour {
        public delegate int StageSelectCallback(int stage);

        private StageSelectCallback m_callback;
        [SerializeField]
        private GameObject[] m_buttons;

        void Start() {

        }

        public void OnCloseButton() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Before any ShowStageSelectMenu call the callback is null, so a click does nothing.
        /// </summary>
        public void OnStageSelectButton( int stage ) {
            if (m_callback != null) {
                m_callback(stage);
            }
        }

        /// <summary>
        /// All buttons are hidden first, so a smaller count than an earlier call leaves no stale
        /// buttons visible. maxStageCount must not exceed m_buttons.Length.
        /// </summary>
        public void ShowStageSelectMenu( StageSelectCallback callback, int maxStageCount ) {
            for (int i = 0; i < m_buttons.Length; ++i) {
                 m_buttons[i].SetActive(false);
            }
            for (int i = 0; i < maxStageCount; ++i) {
                m_buttons[i].SetActive(true);
            }
            m_callback = callback;
            gameObject.SetActive(true);
        }
    }

}
