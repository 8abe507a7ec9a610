/*
 * Sets up the title screen and handles its menu buttons. Start loads config and save data only on
 * the first title visit of the process, guarded by the static OneTime flag. On every visit it
 * applies the saved volumes, starts the title music, clears GameManager's mode flags, counters and
 * pause state, unlocks EXTRA only when the save's NoContinue flag is set, and empties the
 * Scheduler and ActionManager. Each button plays the decision sound, sets the flags its mode
 * needs, and fades to the matching scene using GameManager.fadeTime; Quit exits the application.
 */
namespace Scene {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// タイトルシーンで使います.
    /// </summary>
    public class TitleMenu : MonoBehaviour {
        //=================
        //Inspector上で操作
        //=================

        [SerializeField]
        Button m_extraButton;				// EXTRAボタン

        [SerializeField]
        string m_decisionSE_Name = "DecisionSE";

        //===============
        //Start時に初期化
        //===============
        static bool OneTime = true;
        void Start() {
            var gameMgr = Singleton<GameManager>.Instance;
            // The flag is static, so it survives scene reloads; later returns to the title skip
            // loading and keep what is in memory.
            if (OneTime) {
                try {
                    // Cleared before loading, so a failed load is not retried on the next visit.
                    OneTime = false;
                    gameMgr.LoadConfig();
                    gameMgr.GameData_Load();
                    // Unless the EditBGM config flag is set, loadBGM is turned off.
                    if (!gameMgr.configData.GetFlags(ConfigData.ConfigFlags.EditBGM)) {
                        gameMgr.loadBGM = false;
                    }
                }
                catch (System.Exception e) {
                    // Failures are only logged; Start carries on with whatever configData and
                    // saveData already hold.
                    Debug.LogWarning("想定外の問題発生");
                    Debug.LogWarning(e.ToString());
                }
            }
            // Volumes are reapplied on every visit, not only the first.
            SingletonMonoBehaviour<SoundPlayer>.Instance.bgmVolume = gameMgr.configData.bgmVolume;		// BGMの音量設定
            SingletonMonoBehaviour<SoundPlayer>.Instance.seVolume = gameMgr.configData.seVolume;		// SEの音量設定

            SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM("TitleBGM");

            // Mode flags start cleared on each visit; the buttons below set only the ones their
            // mode needs.
            gameMgr.practiceFlag      = false;
            gameMgr.extraFlag         = false;
            gameMgr.replayFlag        = false;
            gameMgr.bossFlag          = false;

            gameMgr.spawnTimer        = 0;
            gameMgr.frameCount        = 0;

            // Pause is released and the time scale reset to 1, in case the previous scene left
            // them changed.
            SingletonMonoBehaviour<Manager.TimeManager>.Instance.Pose(false);                      //ポーズの初期化
            gameMgr.isPose              = false;
            SingletonMonoBehaviour<Manager.TimeManager>.Instance.timeScale = 1;

            // EXTRAボタンを見せる.
            if (gameMgr.saveData.GetSaveDataFlags(GameData.SaveData.SaveDataFlags.NoContinue)) {
                // EXTRA stays locked until the save records the NoContinue flag.
                m_extraButton.interactable = true;
            }
            else {
                m_extraButton.interactable = false;
            }

            // Drops leftover update and action registrations; Scheduler.RemoveAll empties only its
            // active list, not pending adds or removes.
            Singleton<Scheduler>.Instance.RemoveAll();
            Singleton<Action.ActionManager>.Instance.RemoveAll();
        }

        /// <summary>
        /// START GAMEボタン用.
        /// </summary>
        public void OnGameStartButton() {
            // FadeChangeScene ignores calls while a fade is running, so a double click starts one
            // transition, though the sound plays each time.
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            // Normal play clears all three mode flags; difficulty is left for the DifficultySelect
            // scene to set.
            Singleton<GameManager>.Instance.practiceFlag = false;
            Singleton<GameManager>.Instance.extraFlag = false;
            Singleton<GameManager>.Instance.replayFlag = false;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("DifficultySelect", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// START EXTRAボタン用.
        /// </summary>
        public void OnExtraStartButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            // Extra skips difficulty selection: difficulty is fixed to Extra and the flow goes
            // straight to character selection.
            Singleton<GameManager>.Instance.extraFlag = true;
            Singleton<GameManager>.Instance.difficulty = GameManager.DifficultyMode.Extra;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("CharactorSelect", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// START PRACTICEボタン用.
        /// </summary>
        public void OnPracticeStartButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            // Practice passes through the same DifficultySelect scene as normal play and is told
            // apart only by this flag.
            Singleton<GameManager>.Instance.practiceFlag = true;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("DifficultySelect", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// OPTIONボタン用.
        /// </summary>
        public void OnOptionButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("Option", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// RESULTボタン用.
        /// </summary>
        public void OnResultButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("Result", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// REPLAYボタン用.
        /// </summary>
        public void OnReplayButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            // replayFlag marks the run for the Replay scene; Start clears it again when the title
            // is reached.
            Singleton<GameManager>.Instance.replayFlag = true;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("Replay", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// 音楽部屋ボタン用.
        /// </summary>
        public void OnMusicRoomButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("MusicRoom", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// マニュアルボタン用.
        /// </summary>
        public void OnManualButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_decisionSE_Name);
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("Manual", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// ゲーム終了ボタン用.
        /// </summary>
        public void OnQuitButton() {
            // Application.Quit has no effect when running in the editor.
            Application.Quit();
        }
    }
}
