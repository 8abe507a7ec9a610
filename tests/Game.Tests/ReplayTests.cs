/*
 * Records runs through ReplayScene.Record, then checks the saved file, the slot labels, deletion
 * and overwrite prompts, and playback through the stage select menu to GameOver. A recording is
 * made by booting the scenes, setting character and difficulty on GameManager and driving input;
 * playback opens the Replay scene from the title and reads what ReplayRecorder restored and how
 * far its frame cursor moved. Files are also edited or written by hand with
 * BinaryReader/BinaryWriter to check old-version and unreadable data.
 */
using System;
using System.IO;
using BelriTia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.ReplayScene;

namespace Game.Tests
{
    public class ReplayTests : EngineTest
    {
        static GameManager gm { get { return GameManager.Instance; } }

        static ReplayRecorder recorder { get { return ReplayRecorder.Instance; } }

        /// <summary>
        /// Path of slot 0's file under the test data path.
        /// </summary>
        string File0 { get { return Path.Combine(dataPath, "BridavoTH01", "Replay", Slots[0] + ".replay"); } }

        static Text[] Labels(Scene.Replay replay) { return Get<Text[]>(replay, "m_replayButtonTexts"); }

        // Shoots and moves right, then moves up slowly: 50 frames of play.
        static void ShortRun()
        {
            Input.SetKey("z", true);
            Input.SetAxisRaw("Horizontal", 1);
            Step(30);
            Input.SetKey("z", false);
            Input.SetAxisRaw("Horizontal", 0);
            Input.SetKey("left shift", true);
            Input.SetAxisRaw("Vertical", 1);
            Step(20);
            Input.SetKey("left shift", false);
            Input.SetAxisRaw("Vertical", 0);
        }

        // Moves right, beats the first boss through its talks, then moves left in stage 2.
        static void TwoStageRun()
        {
            Input.SetAxisRaw("Horizontal", 1);
            StageScene.Press("z");
            Step(20);
            Input.SetAxisRaw("Horizontal", 0);
            StageScene.PlayThroughBoss();
            StageScene.StepUntil(() => gm.nowStageIndex == 1);
            Input.SetAxisRaw("Horizontal", -1);
            Step(20);
            Input.SetAxisRaw("Horizontal", 0);
        }

        /// <summary>
        /// Marisa on Hard unless the caller picks another; the result is the player's last position
        /// in the recorded stage.
        /// </summary>
        static Vector3 BootAndRecord(int slot, string user, System.Action run, GameManager.Charactor chara = GameManager.Charactor.Marisa,
            GameManager.DifficultyMode difficulty = GameManager.DifficultyMode.Hard)
        {
            ReplayScene.Boot();
            gm.charactor = chara;
            gm.difficulty = difficulty;
            return Record(slot, user, run);
        }

        /// <summary>
        /// The stage drops its game update when its run ends; up to 3000 frames are stepped, and
        /// the player's position is read then.
        /// </summary>
        static Vector3 RunOut()
        {
            var stage = Find<Scene.Stage>();
            StageScene.StepUntil(() => Get<object>(stage, "m_gameUpdate") == null, 3000);
            return gm.playerTransform.position;
        }

        [Fact]
        public void RecordsARunAndSavesItToASlot()
        {
            var end = BootAndRecord(0, "ACE", ShortRun);

            // After recording, the Replay scene is open in save mode.
            Assert.Equal("リプレイ保存", Get<Text>(Find<Scene.Replay>(), "m_titleText").text);
            int frames = recorder.replayData.frameDataList.Count;
            // The recording holds at least the 50 played frames and also those stepped around
            // them.
            Assert.InRange(frames, 50, 100);
            // The file is 308 bytes plus 16 per frame; 60 frames would make 1268 bytes.
            Assert.Equal(308 + 16 * frames, new FileInfo(File0).Length);
            int seed = gm.randomSeed;

            Assert.True(recorder.LoadReplay(Slots[0] + ".replay"));
            var data = recorder.replayData;
            Assert.Equal(new object[] { (byte)2, "ACE", GameManager.Charactor.Marisa, GameManager.DifficultyMode.Hard, 0, seed, (ReplayData.DataFlags)0 },
                new object[] { data.version, data.name, recorder.charactor, recorder.difficulty, recorder.firstStage, recorder.randSeed, data.dataFlags });
            Assert.Equal(DateTime.Now, recorder.startDate, TimeSpan.FromMinutes(1));
            // The first snapshot is the start of stage 0: life 3, bomb 2, power 1 at (0, -1.5).
            Assert.Equal(new[] { 3f, 2f, 1f, 0f, -1.5f }, new[] { data.playerData[0].life, data.playerData[0].bomb, data.playerData[0].power, data.playerData[0].posX, data.playerData[0].posY });
            Assert.Equal(frames, data.frameDataList.Count);
            var auto = ReplayData.FrameDataFlags.AutoShot;
            // Frame 1 falls in the first part of ShortRun and frame 40 in the slow part; AutoShot
            // is set on every frame since it is on by default.
            Assert.Equal(auto | ReplayData.FrameDataFlags.ShotButton, data.frameDataList[1].flags);
            Assert.Equal(auto | ReplayData.FrameDataFlags.SlowButton, data.frameDataList[40].flags);
            Assert.Equal(0.0166f, data.frameDataList[40].deltaTime);
            Assert.True(data.frameDataList[1].posX > 0 && data.frameDataList[40].posY > data.frameDataList[1].posY);
            // The final recorded frame is where the player stood when the run left the stage.
            Assert.Equal(end, new Vector3(data.frameDataList[^1].posX, data.frameDataList[^1].posY, 0));
        }

        [Fact]
        public void ListsEachSlotAndDeletesAfterAsking()
        {
            BootAndRecord(1, "BOB", ShortRun, GameManager.Charactor.Satori, GameManager.DifficultyMode.Lunatic);
            // A slot label: two-digit slot number, user, character, difficulty, start date, then a
            // trailing mark that is blank here.
            string label = "02 BOB Satori Lunatic " + recorder.startDate.ToString("yyyy'/'MM'/'dd'/'HH':'mm':'ss") + " ";
            Assert.Equal(new[] { Empty, label, Empty }, Array.ConvertAll(Labels(Find<Scene.Replay>()), t => t.text));

            var replay = OpenFromTitle();
            Assert.Equal("リプレイデータ", Get<Text>(replay, "m_titleText").text);
            Assert.Equal(new[] { Empty, label, Empty }, Array.ConvertAll(Labels(replay), t => t.text));
            Assert.Equal("TitleBGM", SoundPlayer.Instance.audioBGM.clip.name);

            // Deleting an empty slot opens no dialog.
            replay.OnDeleteButton(0);
            Assert.Null(Find<YesNoDialog>());
            replay.OnDeleteButton(1);
            var dialog = Find<YesNoDialog>();
            Assert.Equal("削除します。よろしいですか？", dialog.message);
            // Answering no keeps the slot and its label.
            dialog.OnNoButton();
            Step();
            Assert.Equal(label, Labels(replay)[1].text);
            replay.OnDeleteButton(1);
            Find<YesNoDialog>().OnYesButton();
            Step();
            Assert.Null(Find<YesNoDialog>());
            Assert.Equal(Empty, Labels(replay)[1].text);
            // Answering yes deletes the slot's file and empties its label.
            Assert.False(File.Exists(Path.Combine(dataPath, "BridavoTH01", "Replay", Slots[1] + ".replay")));
        }

        [Fact]
        public void PlaysBackThroughNowLoadingToWhereTheRecordingEndedThenGameOver()
        {
            var end = BootAndRecord(0, "ACE", TwoStageRun);
            int frames = recorder.replayData.frameDataList.Count;
            var replay = OpenFromTitle();
            // Set to other values so the next assertion shows the replay restoring its own.
            gm.charactor = GameManager.Charactor.Reimu;
            gm.difficulty = GameManager.DifficultyMode.Easy;

            replay.OnButton(0);
            var menu = Get<Scene.ReplayStageSelectMenu>(replay, "m_stageSelectMenu");
            Assert.True(menu.gameObject.activeSelf);
            // Only the two stages the recording reached can be chosen.
            Assert.Equal(new[] { true, true, false, false, false, false }, Array.ConvertAll(Get<GameObject[]>(menu, "m_buttons"), b => b.activeSelf));
            menu.OnStageSelectButton(0);
            StageScene.StepUntil(() => Host.activeScene == "NowLoading");
            StepUntilScene("Stage");
            Assert.Equal(new object[] { GameManager.Charactor.Marisa, GameManager.DifficultyMode.Hard, 0, "Marisa(Clone)" },
                new object[] { gm.charactor, gm.difficulty, gm.nowStageIndex, gm.playerObj.name });
            Assert.True(Get<GameObject>(GameUI.Instance, "m_replayUIObject").activeSelf);

            // Playback ends at the same position the recording ended at, in stage 2.
            Assert.Equal(end, RunOut());
            Assert.Equal(1, gm.nowStageIndex);
            // All recorded frames were consumed.
            Assert.Equal(frames, Get<int>(recorder, "m_frameCursor"));
            Settle("GameOver");
            // A replay's GameOver offers no save button, and going on writes no save data.
            Assert.False(Get<GameObject>(Find<Scene.GameOver>(), "m_replaySaveButtonObject").activeSelf);
            var save = Path.Combine(dataPath, "BridavoTH01", "save.data");
            File.Delete(save);
            Find<Scene.GameOver>().OnNextButton();
            Assert.False(File.Exists(save));
            Settle("Replay");
        }

        [Fact]
        public void ReplayInputReadsBackTheAxesSetFromOutside()
        {
            // In replay mode the input reads the axes set on it rather than the keys.
            gm.replayFlag = true;
            var input = MyInput.Instance;
            input.Vertical = 1;
            input.Horizontal = -1;
            input.Update();
            Assert.Equal(new[] { 1f, -1f }, new[] { input.GetAxisRawV(), input.GetAxisRawH() });
        }

        /// <summary>
        /// Reads past the header string and version byte to the user name.
        /// </summary>
        static string User(string file)
        {
            using (var reader = new BinaryReader(File.OpenRead(file))) { reader.ReadString(); reader.ReadByte(); return reader.ReadString(); }
        }

        [Fact]
        public void AsksBeforeSavingOverASlotAndBeforePlayingAVersionOneFile()
        {
            BootAndRecord(0, "ACE", ShortRun);
            Assert.Null(Find<YesNoDialog>());
            var replay = Find<Scene.Replay>();
            // The recorder's name is what an overwrite writes, so the file changes from ACE to
            // NEW.
            recorder.name = "NEW";
            replay.OnButton(0);
            Assert.Equal("上書きします。よろしいですか？", Find<YesNoDialog>().message);
            Find<YesNoDialog>().OnNoButton();
            Step();
            Assert.Equal("ACE", User(File0));
            replay.OnButton(0);
            Find<YesNoDialog>().OnYesButton();
            Assert.Equal("NEW", User(File0));
            Assert.StartsWith("01 NEW Marisa Hard ", Labels(replay)[0].text);

            var bytes = File.ReadAllBytes(File0);
            // The header string "Replay" takes 7 bytes (one length byte plus six characters), so
            // byte 7 is the version byte written after it.
            bytes[7] = 1;
            File.WriteAllBytes(File0, bytes);
            replay = OpenFromTitle();
            var menu = Get<Scene.ReplayStageSelectMenu>(replay, "m_stageSelectMenu");
            replay.OnButton(0);
            Assert.StartsWith("古いバージョンのファイルです。", Find<YesNoDialog>().message);
            Find<YesNoDialog>().OnNoButton();
            Step();
            // Declining the old-version warning leaves the stage menu closed; accepting opens it.
            Assert.False(menu.gameObject.activeSelf);
            replay.OnButton(0);
            Find<YesNoDialog>().OnYesButton();
            Assert.True(menu.gameObject.activeSelf);
        }

        [Fact]
        public void TheStageMenuStartsFromThatStagesSnapshotAndSpeedButtonsSetTheRate()
        {
            var end = BootAndRecord(0, "ACE", TwoStageRun);
            // Snapshot taken at the start of stage 2 and the frame it points to.
            var snapshot = recorder.playerData[1];
            var second = recorder.replayData.frameDataList[snapshot.framePosition];
            var replay = OpenFromTitle();
            replay.OnButton(0);
            Get<Scene.ReplayStageSelectMenu>(replay, "m_stageSelectMenu").OnStageSelectButton(1);
            StepUntilScene("Stage");
            Assert.Equal(1, gm.nowStageIndex);
            // Loading from the snapshot puts the cursor one past its frame and the player at that
            // frame's position.
            Assert.Equal(snapshot.framePosition + 1, Get<int>(recorder, "m_frameCursor"));
            Assert.Equal(new Vector3(second.posX, second.posY, 0), gm.playerTransform.position);
            Assert.Equal(new[] { snapshot.life, snapshot.bomb, snapshot.power }, new[] { gm.player.life, gm.player.bombCount, gm.player.shotPower });
            Assert.Equal("Stage2BGM", SoundPlayer.Instance.audioBGM.clip.name);

            var ui = GameUI.Instance;
            // After two speed-ups one step advances the cursor by two frames.
            ui.OnReplaySpeedUp();
            ui.OnReplaySpeedUp();
            Step();
            Assert.Equal(snapshot.framePosition + 3, Get<int>(recorder, "m_frameCursor"));
            // Three speed-downs reach speed 0, where four steps advance only two frames.
            for (int i = 0; i < 3; ++i) ui.OnReplaySpeedDown();
            Assert.Equal("Speed:0", Get<Text>(ui, "m_replaySpeedText").text);
            Step(4);
            Assert.Equal(snapshot.framePosition + 5, Get<int>(recorder, "m_frameCursor"));
            // Changing speed does not change where the run ends.
            Assert.Equal(end, RunOut());
        }

        // A practice or extra replay goes straight to its stage, and a practice one ends with that
        // stage as practice does, without arriving at (and unlocking) the next.
        [Fact]
        public void PracticeAndExtraReplaysSkipTheStageMenuAndEndWithTheirStage()
        {
            ReplayScene.Boot();
            // A practice run of stage 1; the boss action waits for the fade that ends it.
            gm.practiceFlag = true;
            gm.nowStageIndex = 1;
            System.Action boss = () => { StageScene.PlayThroughBoss(); StageScene.StepUntil(() => Fading); };
            Record(0, "P", boss);
            Find<Scene.Replay>().OnReturnButton();
            Settle("TitleMenu");
            // An extra run on Extra difficulty, played from stage 6.
            gm.extraFlag = true;
            gm.difficulty = GameManager.DifficultyMode.Extra;
            Record(1, "E", boss);
            Assert.True(recorder.isExtra);

            // Each slot with the stage its playback must end in.
            foreach (var (slot, stage) in new[] { (0, 1), (1, 6) })
            {
                var replay = OpenFromTitle();
                replay.OnButton(slot);
                Assert.False(Get<Scene.ReplayStageSelectMenu>(replay, "m_stageSelectMenu").gameObject.activeSelf);
                Settle("Stage");
                RunOut();
                Assert.Equal(stage, gm.nowStageIndex);
                Assert.Equal(recorder.replayData.frameDataList.Count, Get<int>(recorder, "m_frameCursor"));
                Settle("GameOver");
                Find<Scene.GameOver>().OnNextButton();
                Settle("Replay");
            }
            // Replaying the practice run must not mark arrival at the next stage.
            Assert.False(gm.nowDifficultyStageData.GetStageFlags(GameData.StageData.StageFlags.Stage3_Arrival));
        }

        // With one life and auto-shot off the player stands in a tough enemy's path and dies: live play
        // offers the continue menu, the replay of it dies on its last frame and goes to GameOver.
        [Fact]
        public void AReplayThatLosesItsLastLifeGoesToGameOverWithoutTheContinueMenu()
        {
            ReplayScene.Boot();
            StageScene.Register(s =>
            {
                // The player starts with one life and the only stage spawns an enemy with life
                // 100000.
                StageScene.Set(Find<PlayerSpawner>(), "m_life", 1);
                Get<GameObject[]>(s, "m_stage_Prefabs")[0] = StageScene.StagePrefab("Rammer", StageScene.Spawner(0.1f, 0.1f, false, StageScene.Enemy(100000)));
            });
            gm.autoShot = false;
            Record(0, "D", () =>
            {
                Input.SetAxisRaw("Vertical", 1);
                // Moving up puts the player in the enemy's path, where it dies with no bomb used.
                StageScene.StepUntil(() => gm.playerTransform.position.y > 0.4f);
                Input.SetAxisRaw("Vertical", 0);
                StageScene.StepUntil(() => gm.gameOverFlag);
                // In live play the game-over menu appears and is left back to the title.
                Find<GameOverMenu>().OnBackToTitleButtonDown();
                Find<YesNoDialog>().OnYesButton();
            });
            var replay = OpenFromTitle();
            replay.OnButton(0);
            Get<Scene.ReplayStageSelectMenu>(replay, "m_stageSelectMenu").OnStageSelectButton(0);
            StepUntilScene("Stage");
            StageScene.StepUntil(() => gm.gameOverFlag);
            Assert.Equal(0f, gm.player.life);
            Assert.Equal(recorder.replayData.frameDataList.Count, Get<int>(recorder, "m_frameCursor"));
            // In playback, losing the last life ends on the final frame with no menu and no pause.
            Assert.Null(Find<GameOverMenu>());
            Assert.False(gm.isPose);
            Settle("GameOver");
        }

        [Fact]
        public void UnreadableFilesListAsEmptyAndDoNotPlay()
        {
            ReplayScene.Boot();
            var dir = Path.Combine(dataPath, "BridavoTH01", "Replay");
            Directory.CreateDirectory(dir);
            // Slot 0 holds plain text, slot 1 a hand-written header with no valid body.
            File.WriteAllText(File0, "not a replay");
            using (var writer = new BinaryWriter(File.Create(Path.Combine(dir, Slots[1] + ".replay"))))
            {
                writer.Write("Replay");
                writer.Write((byte)2);
                writer.Write("X");
                foreach (var n in new[] { 2020, 1, 2, 3, 4, 5, 3, 0, 1, 0, 60, 7, 1 }) writer.Write(n);
            }
            gm.replayFlag = true;
            SceneManager.Instance.ChangeScene("Replay");
            Settle("Replay");
            var replay = Find<Scene.Replay>();
            // Slot 0 lists as empty; slot 1 still shows the label read from its header.
            Assert.Equal(new[] { Empty, "02 X Koishi Normal 2020/01/02/03:04:05 ☆", Empty }, Array.ConvertAll(Labels(replay), t => t.text));

            replay.OnButton(0);
            replay.OnButton(1);
            // Neither slot starts playback: after 60 frames the scene is still Replay with the
            // stage menu hidden.
            Step(60);
            Assert.Equal("Replay", Host.activeScene);
            Assert.False(Get<Scene.ReplayStageSelectMenu>(replay, "m_stageSelectMenu").gameObject.activeSelf);
        }
    }
}
