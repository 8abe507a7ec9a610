/*
 * Shows only the music tracks the player has reached. Start reads the save data and switches each
 * track's UI object on or off. A stage's normal and boss tracks appear together when that stage's
 * Arrival flag is set in any of the four difficulty modes. The extra pair depends on the extra
 * mode's Stage1 arrival flag, and the ending track on the save-wide AllClear flag. The play button
 * forwards a numeric id to SoundPlayer.
 */
using UnityEngine;

namespace Scene
{
    public class MusicRoom : MonoBehaviour
    {
        /// <summary>
        /// Each field is the UI object for one track; Start calls SetActive on every one of them,
        /// so all must be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private GameObject m_stage1_bgm;
        [SerializeField]
        private GameObject m_stage1_boss_bgm;
        [SerializeField]
        private GameObject m_stage2_bgm;
        [SerializeField]
        private GameObject m_stage2_boss_bgm;
        [SerializeField]
        private GameObject m_stage3_bgm;
        [SerializeField]
        private GameObject m_stage3_boss_bgm;
        [SerializeField]
        private GameObject m_stage4_bgm;
        [SerializeField]
        private GameObject m_stage4_boss_bgm;
        [SerializeField]
        private GameObject m_stage5_bgm;
        [SerializeField]
        private GameObject m_stage5_boss_bgm;
        [SerializeField]
        private GameObject m_stage6_bgm;
        [SerializeField]
        private GameObject m_stage6_boss_bgm;

        [SerializeField]
        private GameObject m_stageEx_bgm;
        [SerializeField]
        private GameObject m_stageEx_boss_bgm;

        [SerializeField]
        private GameObject m_endingBGM;


        void Start ()
        {
            // Each branch sets both the on and the off state, so the active state the objects had
            // in the scene does not matter.
            GameManager gameManager = Singleton<GameManager>.Instance;

            //ステージ１
            if (gameManager.saveData.easyMode.GetStageFlags (GameData.StageData.StageFlags.Stage1_Arrival) ||
            gameManager.saveData.normalMode.GetStageFlags (GameData.StageData.StageFlags.Stage1_Arrival) ||
            gameManager.saveData.hardMode.GetStageFlags (GameData.StageData.StageFlags.Stage1_Arrival) ||
            gameManager.saveData.lunaticMode.GetStageFlags (GameData.StageData.StageFlags.Stage1_Arrival))
            {
                m_stage1_bgm.SetActive (true);
                m_stage1_boss_bgm.SetActive (true);
            }
            else
            {
                m_stage1_bgm.SetActive (false);
                m_stage1_boss_bgm.SetActive (false);
            }

            if (gameManager.saveData.easyMode.GetStageFlags (GameData.StageData.StageFlags.Stage2_Arrival) ||
            gameManager.saveData.normalMode.GetStageFlags (GameData.StageData.StageFlags.Stage2_Arrival) ||
            gameManager.saveData.hardMode.GetStageFlags (GameData.StageData.StageFlags.Stage2_Arrival) ||
            gameManager.saveData.lunaticMode.GetStageFlags (GameData.StageData.StageFlags.Stage2_Arrival))
            {
                m_stage2_bgm.SetActive (true);
                m_stage2_boss_bgm.SetActive (true);
            }
            else
            {
                m_stage2_bgm.SetActive (false);
                m_stage2_boss_bgm.SetActive (false);
            }

            if (gameManager.saveData.easyMode.GetStageFlags (GameData.StageData.StageFlags.Stage3_Arrival) ||
            gameManager.saveData.normalMode.GetStageFlags (GameData.StageData.StageFlags.Stage3_Arrival) ||
            gameManager.saveData.hardMode.GetStageFlags (GameData.StageData.StageFlags.Stage3_Arrival) ||
            gameManager.saveData.lunaticMode.GetStageFlags (GameData.StageData.StageFlags.Stage3_Arrival))
            {
                m_stage3_bgm.SetActive (true);
                m_stage3_boss_bgm.SetActive (true);
            }
            else
            {
                m_stage3_bgm.SetActive (false);
                m_stage3_boss_bgm.SetActive (false);
            }

            if (gameManager.saveData.easyMode.GetStageFlags (GameData.StageData.StageFlags.Stage4_Arrival) ||
            gameManager.saveData.normalMode.GetStageFlags (GameData.StageData.StageFlags.Stage4_Arrival) ||
            gameManager.saveData.hardMode.GetStageFlags (GameData.StageData.StageFlags.Stage4_Arrival) ||
            gameManager.saveData.lunaticMode.GetStageFlags (GameData.StageData.StageFlags.Stage4_Arrival))
            {
                m_stage4_bgm.SetActive (true);
                m_stage4_boss_bgm.SetActive (true);
            }
            else
            {
                m_stage4_bgm.SetActive (false);
                m_stage4_boss_bgm.SetActive (false);
            }

            if (gameManager.saveData.easyMode.GetStageFlags (GameData.StageData.StageFlags.Stage5_Arrival) ||
            gameManager.saveData.normalMode.GetStageFlags (GameData.StageData.StageFlags.Stage5_Arrival) ||
            gameManager.saveData.hardMode.GetStageFlags (GameData.StageData.StageFlags.Stage5_Arrival) ||
            gameManager.saveData.lunaticMode.GetStageFlags (GameData.StageData.StageFlags.Stage5_Arrival))
            {
                m_stage5_bgm.SetActive (true);
                m_stage5_boss_bgm.SetActive (true);
            }
            else
            {
                m_stage5_bgm.SetActive (false);
                m_stage5_boss_bgm.SetActive (false);
            }

            if (gameManager.saveData.easyMode.GetStageFlags (GameData.StageData.StageFlags.Stage6_Arrival) ||
            gameManager.saveData.normalMode.GetStageFlags (GameData.StageData.StageFlags.Stage6_Arrival) ||
            gameManager.saveData.hardMode.GetStageFlags (GameData.StageData.StageFlags.Stage6_Arrival) ||
            gameManager.saveData.lunaticMode.GetStageFlags (GameData.StageData.StageFlags.Stage6_Arrival))
            {
                m_stage6_bgm.SetActive (true);
                m_stage6_boss_bgm.SetActive (true);
            }
            else
            {
                m_stage6_bgm.SetActive (false);
                m_stage6_boss_bgm.SetActive (false);
            }
            // The extra stage is unlocked by the Stage1_Arrival flag of extraMode, not by a
            // separate extra flag.
            if (gameManager.saveData.extraMode.GetStageFlags (GameData.StageData.StageFlags.Stage1_Arrival))
            {
                m_stageEx_bgm.SetActive (true);
                m_stageEx_boss_bgm.SetActive (true);
            }
            else
            {
                m_stageEx_bgm.SetActive (false);
                m_stageEx_boss_bgm.SetActive (false);
            }

            // AllClear is the save-wide flag that GameOver.ClearCheck sets when a game is cleared.
            if (gameManager.saveData.GetSaveDataFlags (GameData.SaveData.SaveDataFlags.AllClear))
            {
                m_endingBGM.SetActive (true);
            }
            else
            {
                m_endingBGM.SetActive (false);
            }
        }

        /// <summary>
        /// The id goes straight to SoundPlayer.playBGM, so each button's id must match a track id
        /// known to SoundPlayer.
        /// </summary>
        public void OnPlayButton (int id)
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM (id);
        }

        /// <summary>
        /// Plays the cancel sound, then fades back to the title menu.
        /// </summary>
        public void OnReturnButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("CancelSE");
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
        }
    }
}
