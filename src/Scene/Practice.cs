/*
 * Drives the practice menu: it saves game data, starts the title music and unlocks stage buttons
 * according to the current difficulty's progress flags. Each stage has a normal button and a boss
 * button. Choosing one stores the stage index and a boss flag on the game manager, then fades to
 * the NowLoading scene. The return button goes back to character selection.
 */
using UnityEngine;
using BelriTia;

namespace Scene {
    public class Practice : MonoBehaviour {
        private SceneManager m_sceneMgr;
        private GameManager m_gameMgr;

        /// <summary>
        /// Paired normal and boss buttons for each of six stages; Start shows or hides each pair
        /// together.
        /// </summary>
        [SerializeField]
        private GameObject m_stage1ButtonObject;
        [SerializeField]
        private GameObject m_stage1BossButtonObject;
        [SerializeField]
        private GameObject m_stage2ButtonObject;
        [SerializeField]
        private GameObject m_stage2BossButtonObject;
        [SerializeField]
        private GameObject m_stage3ButtonObject;
        [SerializeField]
        private GameObject m_stage3BossButtonObject;
        [SerializeField]
        private GameObject m_stage4ButtonObject;
        [SerializeField]
        private GameObject m_stage4BossButtonObject;
        [SerializeField]
        private GameObject m_stage5ButtonObject;
        [SerializeField]
        private GameObject m_stage5BossButtonObject;
        [SerializeField]
        private GameObject m_stage6ButtonObject;
        [SerializeField]
        private GameObject m_stage6BossButtonObject;


        void Start() {
            Singleton<GameManager>.Instance.GameData_Save();

            SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM("TitleBGM");

            m_gameMgr = Singleton<GameManager>.Instance;
            m_sceneMgr = SingletonMonoBehaviour<SceneManager>.Instance;

            // Stage 1 is always available. All later pairs are hidden first and then re-enabled
            // only by their Arrival flag.
            m_stage1ButtonObject.SetActive(true);
            m_stage1BossButtonObject.SetActive(true);

            m_stage2ButtonObject.SetActive(false);
            m_stage2BossButtonObject.SetActive(false);
            m_stage3ButtonObject.SetActive(false);
            m_stage3BossButtonObject.SetActive(false);
            m_stage4ButtonObject.SetActive(false);
            m_stage4BossButtonObject.SetActive(false);
            m_stage5ButtonObject.SetActive(false);
            m_stage5BossButtonObject.SetActive(false);
            m_stage6ButtonObject.SetActive(false);
            m_stage6BossButtonObject.SetActive(false);

            // Flags come from the stage data of the difficulty currently selected on the game
            // manager, and each one is tested on its own. For example, a set Stage4_Arrival shows
            // stage 4 even if Stage3_Arrival is clear.
            GameData.StageData sData = m_gameMgr.nowDifficultyStageData;
            if (sData.GetStageFlags(GameData.StageData.StageFlags.Stage2_Arrival)) {
                m_stage2ButtonObject.SetActive(true);
                m_stage2BossButtonObject.SetActive(true);
            }
            if (sData.GetStageFlags(GameData.StageData.StageFlags.Stage3_Arrival)) {
                m_stage3ButtonObject.SetActive(true);
                m_stage3BossButtonObject.SetActive(true);
            }
            if (sData.GetStageFlags(GameData.StageData.StageFlags.Stage4_Arrival)) {
                m_stage4ButtonObject.SetActive(true);
                m_stage4BossButtonObject.SetActive(true);
            }
            if (sData.GetStageFlags(GameData.StageData.StageFlags.Stage5_Arrival)) {
                m_stage5ButtonObject.SetActive(true);
                m_stage5BossButtonObject.SetActive(true);
            }
            if (sData.GetStageFlags(GameData.StageData.StageFlags.Stage6_Arrival)) {
                m_stage6ButtonObject.SetActive(true);
                m_stage6BossButtonObject.SetActive(true);
            }
        }

        /// <summary>
        /// n comes from the button's configured argument. Clearing practiceBossFlag is what
        /// separates this from OnStage_Boss_Button, which sets the flag for the same index.
        /// </summary>
        public void OnStage_Button(int n) {
            m_gameMgr.practiceBossFlag = false;
            m_gameMgr.nowStageIndex = n;

            m_sceneMgr.FadeChangeScene("NowLoading", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// Same as OnStage_Button but with practiceBossFlag set to true. Both fields are set before
        /// the fade starts the scene change.
        /// </summary>
        public void OnStage_Boss_Button(int n) {
            m_gameMgr.nowStageIndex = n;
            m_gameMgr.practiceBossFlag = true;

            m_sceneMgr.FadeChangeScene("NowLoading", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// Plays the cancel sound and fades back to the CharactorSelect scene without changing any
        /// game-manager fields.
        /// </summary>
        public void OnReturnButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE("CancelSE");
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("CharactorSelect", Singleton<GameManager>.Instance.fadeTime);
        }
    } // end of class Practice

} //end of namespace Scene
