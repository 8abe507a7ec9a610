/*
 * Runs the replay slot screen in one of two modes chosen by the game manager's replayFlag: playing
 * stored replays, or saving the current recording into a slot. Slots are parallel arrays of file
 * names and button labels. Start fills each label by reading the header of the matching .replay
 * file through UpdateDate, and a save refreshes one label through UpdateText. Playback loads the
 * file through the shared ReplayRecorder and warns on versions older than REPLAY_VERSION. It then
 * either jumps straight to the loading scene or asks for a start stage through
 * ReplayStageSelectMenu. Overwrite and delete go through yes/no dialogs whose callbacks do the
 * actual work.
 */
using UnityEngine;
using BelriTia;
using System;
using System.IO;

namespace Scene {
    public class Replay : MonoBehaviour {
        /// <summary>
        /// A replay whose stored version is below this value (for example 1) gets a confirmation
        /// dialog before playback; version 2 or higher plays at once.
        /// </summary>
        private const int REPLAY_VERSION = 2;

        private GameManager m_gameMgr;

        /// <summary>
        /// Indexed by slot, in step with m_replayDataNames; every slot index used must be valid in
        /// both arrays.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text[] m_replayButtonTexts;
        /// <summary>
        /// Base file name for each slot; .replay is appended everywhere these names are used.
        /// </summary>
        [SerializeField]
        private string[] m_replayDataNames;
        [SerializeField]
        private UnityEngine.UI.Text m_titleText;

        [SerializeField]
        private ReplayStageSelectMenu m_stageSelectMenu;

        /// <summary>
        /// The title text reflects the mode; then every slot's label is read from disk.
        /// </summary>
        void Start() {
            m_gameMgr = Singleton<GameManager>.Instance;
            if (m_gameMgr.replayFlag) {
                m_titleText.text = "リプレイデータ";
            } else {
                m_titleText.text = "リプレイ保存";
            }

            string pathName;

            // On Android the files sit directly in persistentDataPath; elsewhere they sit in a
            // Replay subfolder below it. Either way, a slot named X becomes X.replay in that
            // folder.
            if (Application.platform == RuntimePlatform.Android) {
                for (var i = 0; i < m_replayDataNames.Length; ++i) {
                    pathName = Application.persistentDataPath + "/" + m_replayDataNames[i] + ".replay";
                    UpdateDate(pathName, i);
                }
            } else {
                for (var i = 0; i < m_replayDataNames.Length; ++i) {
                    pathName = Application.persistentDataPath + "/BridavoTH01/Replay/" + m_replayDataNames[i] + ".replay";
                    UpdateDate(pathName, i);
                }
            }

            SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM("TitleBGM");
        }

        /// <summary>
        /// Reads the replay header fields in the exact order the file stores them and turns them
        /// into one label. Any exception, such as a missing file, a truncated stream or a wrong
        /// identifier, is caught, and the slot shows the empty placeholder instead.
        /// </summary>
        private void UpdateDate( string pathName, int index ) {
            try {
                using (FileStream fStream = new FileStream( pathName, FileMode.Open, FileAccess.Read ) ) {
                    using (BinaryReader bReader = new BinaryReader( fStream ) ) {
                        // BinaryReader.ReadString expects a length-prefixed string, so a file in
                        // another format usually fails here or at the identifier check that
                        // follows.
                        string id = bReader.ReadString();
                        if (id != "Replay") {
                            UnityEngine.Debug.LogWarning("Not Replay File.");
                            // Thrown only to jump to the catch block, which writes the placeholder
                            // label.
                            throw new System.Exception();
                        }
                        // Each field from here to the flags is read in sequence because the layout
                        // has no offsets; skipping one would shift every later value.
                        byte version = bReader.ReadByte();

                        //セーブファイルから読み込み
                        string userName = bReader.ReadString();
                        int year = bReader.ReadInt32();
                        int month = bReader.ReadInt32();
                        int day = bReader.ReadInt32();
                        int hour = bReader.ReadInt32();
                        int minute = bReader.ReadInt32();
                        int second = bReader.ReadInt32();
                        // The ints are cast to enums without range checks, so values outside the
                        // named members fall to the Unknown labels below.
                        GameManager.Charactor charaID = (GameManager.Charactor)bReader.ReadInt32();
                        int firstStage = bReader.ReadInt32();
                        GameManager.DifficultyMode difficulty = (GameManager.DifficultyMode)bReader.ReadInt32();
                        int playerCount = bReader.ReadInt32();
                        int operateFrame = bReader.ReadInt32();
                        int totalFrame = bReader.ReadInt32();
                        ReplayData.DataFlags flags = (ReplayData.DataFlags)bReader.ReadInt32();

                        string chara = string.Empty;
                        string diff  = string.Empty;
                        switch (charaID) {
                            case GameManager.Charactor.Reimu:
                                chara = "Reimu";
                                break;
                            case GameManager.Charactor.Marisa:
                                chara = "Marisa";
                                break;
                            case GameManager.Charactor.Satori:
                                chara = "Satori";
                                break;
                            case GameManager.Charactor.Koisi:
                                chara = "Koishi";
                                break;
                            default:
                                chara = "Unknown";
                                break;
                        }
                        switch (difficulty) {
                            case GameManager.DifficultyMode.Easy:
                                diff = "Easy";
                                break;
                            case GameManager.DifficultyMode.Normal:
                                diff = "Normal";
                                break;
                            case GameManager.DifficultyMode.Hard:
                                diff = "Hard";
                                break;
                            case GameManager.DifficultyMode.Lunatic:
                                diff = "Lunatic";
                                break;
                            case GameManager.DifficultyMode.Extra:
                                diff = "Extra";
                                break;
                            default:
                                diff = "Unknown";
                                break;
                        }

                        string clear = string.Empty;
                        // IsGameClear is tested as a single bit, so other flag bits set alongside
                        // it do not affect the star.
                        if ((flags & ReplayData.DataFlags.IsGameClear) != 0) {
                            clear = "☆";
                        }

                        // Label layout: two-digit slot number, name, character, difficulty, then
                        // year/MM/DD/HH:mm:ss and an optional star. For example, slot index 4 with
                        // month 3 gives the prefix 05 and the month part 03.
                        m_replayButtonTexts[index].text = (index + 1).ToString("00") + " " +
                                    userName + " " + chara + " " + diff + " " + year.ToString() + "/" +
                                    month.ToString("00") + "/" + day.ToString("00") + "/" + hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00") + " "
                                    + clear;
                    }
                }
            } catch (Exception) {
                // Placeholder for any slot whose file cannot be read; OnDeleteButton writes the
                // same string.
                m_replayButtonTexts[index].text = "---- ---- ---- --/--/--/--:--:--";
            }
        }

        /// <summary>
        /// Builds the same label format as UpdateDate from values passed in rather than from a
        /// file, so a saved slot updates without reopening it.
        /// </summary>
        private void UpdateText( int index, string userName, int year, int month, int day, int hour, int minute, int second, GameManager.Charactor charaID, GameManager.DifficultyMode difficulty, bool isClear ) {
            string chara = string.Empty;
            string diff = string.Empty;
            switch (charaID) {
                case GameManager.Charactor.Reimu:
                    chara = "Reimu";
                    break;
                case GameManager.Charactor.Marisa:
                    chara = "Marisa";
                    break;
                case GameManager.Charactor.Satori:
                    chara = "Satori";
                    break;
                case GameManager.Charactor.Koisi:
                    chara = "Koishi";
                    break;
                default:
                    chara = "Unknown";
                    break;
            }
            switch (difficulty) {
                case GameManager.DifficultyMode.Easy:
                    diff = "Easy";
                    break;
                case GameManager.DifficultyMode.Normal:
                    diff = "Normal";
                    break;
                case GameManager.DifficultyMode.Hard:
                    diff = "Hard";
                    break;
                case GameManager.DifficultyMode.Lunatic:
                    diff = "Lunatic";
                    break;
                case GameManager.DifficultyMode.Extra:
                    diff = "Extra";
                    break;
                default:
                    diff = "Unknown";
                    break;
            }
            string clear = string.Empty;
            if (isClear) {
                clear = "☆";
            }
            m_replayButtonTexts[index].text = (index + 1).ToString("00") + " " +
                        userName + " " + chara + " " + diff + " " + year.ToString() + "/" +
                        month.ToString("00") + "/" + day.ToString("00") + "/" + hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00") + " "
                        + clear;
        }

        void OnDestroy() {

        }

        /// <summary>
        /// Starts playback of the replay already loaded into ReplayRecorder, copying its character
        /// and difficulty into the game manager first.
        /// </summary>
        private void ReplayPlay() {
            ReplayRecorder replay = Singleton<ReplayRecorder>.Instance;

            // Practice and extra replays go straight to loading, starting at the replay's
            // firstStage.
            if (replay.isPractice || replay.isExtra) {
                m_gameMgr.charactor = replay.charactor;
                m_gameMgr.difficulty = replay.difficulty;
                m_gameMgr.nowStageIndex = replay.firstStage;

                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("NowLoading", m_gameMgr.fadeTime);
            } else {
                // Counts the playable stages. The loop stops at the first entry after index 0
                // whose framePosition is zero or less; index 0 is exempt because the first stage
                // starts at frame 0. Positions 0, 1200, 3400, 0 give stageCount 3, and if no later
                // entry is zero or less, every entry counts.
                int stageCount = 0;
                for (stageCount = 0; stageCount < replay.playerData.Length; ++stageCount) {
                    if (replay.playerData[stageCount].framePosition <= 0 && stageCount != 0) { break; }
                }

                // The menu enables stageCount buttons and calls back with the chosen stage; the
                // menu does not use the lambda's return value.
                m_stageSelectMenu.ShowStageSelectMenu( (int stage) => {
                    m_gameMgr.charactor = replay.charactor;
                    m_gameMgr.difficulty = replay.difficulty;
                    m_gameMgr.nowStageIndex = stage;

                    // Seeks the recorder to that stage's first frame. A negative position is
                    // clamped to 0, so playback then starts from the beginning.
                    int position = replay.GetStageFramePosition(stage);
                    if (position < 0) {
                        position = 0;
                    }
                    replay.SetPlayCursor(position);
                    SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("NowLoading", m_gameMgr.fadeTime);
                    return 0;
                }, stageCount);
            }
        }

        /// <summary>
        /// In play mode this loads and plays the slot; in save mode it writes the current recording
        /// into it.
        /// </summary>
        public void OnButton( int index ) {
            ReplayRecorder replay = Singleton<ReplayRecorder>.Instance;
            if (m_gameMgr.replayFlag) {
                // A failed load leaves the screen unchanged.
                if (Singleton<ReplayRecorder>.Instance.LoadReplay(m_replayDataNames[index] + ".replay") == false) { return; }
                if (Singleton<ReplayRecorder>.Instance.replayData.version < REPLAY_VERSION) {
                    YesNoDialog dialog = SingletonMonoBehaviour<DialogCreater>.Instance.CreateYesNoDialog();
                    dialog.message = "古いバージョンのファイルです。\n正しく再生されない可能性が高いです。\n再生しますか？";
                    dialog.caption = "確認";

                    // Playback happens only from the dialog callback, and only when the user
                    // answers yes.
                    dialog.yesNoCallback += (YesNoDialog dlg)=> {
                        if (dlg.isYes) {
                            ReplayPlay();
                        }
                    };
                } else {
                    ReplayPlay();
                }
            } else {
                // 上書き保存きくか
                if (replay.ReplayFileExists(m_replayDataNames[index] + ".replay")) {
                    YesNoDialog dialog = SingletonMonoBehaviour<DialogCreater>.Instance.CreateYesNoDialog();
                    dialog.message = "上書きします。よろしいですか？";
                    dialog.caption = "確認";
                    dialog.yesNoCallback += (YesNoDialog dlg) => {
                        if (dlg.isYes) {
                            replay.SaveReplay(m_replayDataNames[index] + ".replay");
                            string name = replay.name;
                            DateTime date = replay.startDate;
                            // The label is built from the recorder's name and start date and the
                            // game manager's character, difficulty and clear flag, not by
                            // rereading the saved file.
                            UpdateText(index, name, date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, m_gameMgr.charactor, m_gameMgr.difficulty, m_gameMgr.gameClear);
                        }
                    };
                } else {
                    replay.SaveReplay(m_replayDataNames[index] + ".replay");
                    string name = replay.name;
                    DateTime date = replay.startDate;
                    UpdateText(index, name, date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, m_gameMgr.charactor, m_gameMgr.difficulty, m_gameMgr.gameClear);
                }
            }
        }
        /// <summary>
        /// Does nothing for an empty slot. Otherwise the deletion and the placeholder label happen
        /// only after a yes answer.
        /// </summary>
        public void OnDeleteButton(int index) {
            if (Singleton<ReplayRecorder>.Instance.ReplayFileExists(m_replayDataNames[index] + ".replay")) {
                YesNoDialog dialog = SingletonMonoBehaviour<DialogCreater>.Instance.CreateYesNoDialog();
                dialog.message = "削除します。よろしいですか？";
                dialog.caption = "確認";
                dialog.yesNoCallback += (YesNoDialog dlg) => {
                    if (dlg.isYes) {
                        Singleton<ReplayRecorder>.Instance.DeleteReplay(m_replayDataNames[index] + ".replay");
                        m_replayButtonTexts[index].text = "---- ---- ---- --/--/--/--:--:--";
                    }
                };
            }
        }

        /// <summary>
        /// Plays the cancel sound and fades back to TitleMenu in either mode.
        /// </summary>
        public void OnReturnButton() {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE("CancelSE");
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
        }

    }

}
