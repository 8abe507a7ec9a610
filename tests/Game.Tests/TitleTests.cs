/*
 * Tests the title, difficulty, character and practice scenes. Open boots and registers TitleScenes
 * only when no SceneManager exists, then loads the scene, runs one frame and returns its script;
 * Go steps through the fade so the next handler call is taken. NewRun resets the static state so
 * that the next boot acts as a new launch. Sound effects are checked from the oneShots list of
 * SoundPlayer's SE source, which fills up across a test.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Scene;
using Flags = GameData.StageData.StageFlags;
using Chara = GameData.CharactorData.CharactorFlags;

namespace Game.Tests
{
    public class TitleTests : EngineTest
    {
        static GameManager Gm => Singleton<GameManager>.Instance;
        static AudioSource Se => SoundPlayer.Instance.audioSE;
        /// <summary>
        /// The config file sits in the same save directory as save.data under the test's dataPath.
        /// </summary>
        string Config => Path.Combine(dataPath, GameManager.SAVE_DIRECTORY_NAME, "config.cfg");

        /// <summary>Boots, registers the title and selection scenes and opens the one tested.</summary>
        static T Open<T>(string scene) where T : UnityEngine.Object
        {
            // Boots only once per test, so a test that opens several scenes keeps one GameManager
            // and one SE list.
            if (!Find<SceneManager>()) { Boot(); TitleScenes.Register(); }
            Host.LoadScene(scene);
            Step();
            return Find<T>();
        }

        /// <summary>Runs the fade into the scene and out of black, so the next click is taken.</summary>
        static void Go(string scene)
        {
            StepUntilScene(scene);
            // The twenty extra frames finish the fade out of black, so the next button call is
            // taken.
            Step(20);
        }

        /// <summary>A new run of the program: fresh GameManager, title not visited yet.</summary>
        static void NewRun()
        {
            // Clearing the singleton makes the next access create a new GameManager, and OneTime
            // true makes TitleMenu treat its next visit as the first.
            Set(typeof(Singleton<GameManager>), "g_instance", null);
            Set(typeof(TitleMenu), "OneTime", true);
            Set(typeof(GameManager), "m_loadBGM", true);
        }

        [Fact]
        public void TitleStartLoadsConfigAndSaveAndClearsTheLastRun()
        {
            // A save with NoContinue and a config with set volumes are written before the new run,
            // so the title must read them both.
            Gm.saveData.EnableSaveDataFlags(GameData.SaveData.SaveDataFlags.NoContinue);
            Gm.GameData_Save();
            File.WriteAllText(Config, "<ConfigData><bgmVolume>0.3</bgmVolume><seVolume>0.6</seVolume></ConfigData>");
            NewRun();
            Boot();
            TitleScenes.Register();
            // Every run flag and the pause are set so the test can show that reaching the title
            // clears them and puts the time scale back to 1.
            Gm.practiceFlag = Gm.extraFlag = Gm.replayFlag = Gm.bossFlag = Gm.isPose = true;
            Manager.TimeManager.Instance.Pose(true);

            Find<First>().OnOKButton();
            StepUntilScene("TitleMenu");

            Assert.Equal((0.3f, 0.6f), (SoundPlayer.Instance.bgmVolume, Se.volume));
            Assert.True(SoundPlayer.Instance.audioBGM.isPlaying);
            Assert.Equal("TitleBGM", SoundPlayer.Instance.audioBGM.clip.name);
            // With the NoContinue save, the TitleMenu button is interactable, unlike the
            // broken-save case below.
            Assert.True(Find<Button>().interactable);
            Assert.False(Gm.practiceFlag || Gm.extraFlag || Gm.replayFlag || Gm.bossFlag || Gm.isPose);
            Assert.False(Manager.TimeManager.Instance.isPose);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Gm.loadBGM);
        }

        [Fact]
        public void TitleFallsBackToDefaultsAndReadsFilesOnlyOnItsFirstVisit()
        {
            // No config and an unreadable save: defaults, EXTRA locked, a config written.
            Directory.CreateDirectory(Path.GetDirectoryName(Config));
            // A save file that cannot be read; the title falls back to defaults, keeps the button
            // locked, and writes a config.
            File.WriteAllText(Path.Combine(dataPath, GameManager.SAVE_DIRECTORY_NAME, "save.data"), "broken");
            Open<TitleMenu>("TitleMenu");
            Assert.False(Find<Button>().interactable);
            Assert.Equal(1f, SoundPlayer.Instance.bgmVolume);
            Assert.True(File.Exists(Config));

            // Later visits push the volumes held in memory (as Option leaves them) and read no file.
            File.WriteAllText(Config, "<ConfigData><bgmVolume>0.3</bgmVolume><configFlags>EditBGM</configFlags></ConfigData>");
            Gm.configData.seVolume = 0.5f;
            Open<TitleMenu>("TitleMenu");
            // The second visit does not read the new file: bgm stays at 1 and the SE takes the 0.5
            // held in memory.
            Assert.Equal((1f, 0.5f), (SoundPlayer.Instance.bgmVolume, Se.volume));

            // The next run reads the file; EditBGM keeps user music loading on.
            NewRun();
            Open<TitleMenu>("TitleMenu");
            Assert.Equal(0.3f, SoundPlayer.Instance.bgmVolume);
            Assert.True(Gm.loadBGM);
        }

        [Fact]
        public void TitleButtonsGoWhereTheySayWithTheirFlags()
        {
            // Each route is a button, the scene it should reach, and a letter for each run flag it
            // should leave set.
            var routes = new (Action<TitleMenu> click, string scene, string flags)[]
            {
                (t => t.OnGameStartButton(), "DifficultySelect", ""),
                (t => t.OnExtraStartButton(), "CharactorSelect", "E"),
                (t => t.OnPracticeStartButton(), "DifficultySelect", "P"),
                (t => t.OnOptionButton(), "Option", ""),
                (t => t.OnResultButton(), "Result", ""),
                (t => t.OnReplayButton(), "Replay", "R"),
                (t => t.OnMusicRoomButton(), "MusicRoom", ""),
                (t => t.OnManualButton(), "Manual", ""),
            };
            foreach (var (click, scene, flags) in routes)
            {
                click(Open<TitleMenu>("TitleMenu"));
                Go(scene);
                // The letters come in the order E, P, R, so "E" means only the extra flag is set.
                Assert.Equal(flags, (Gm.extraFlag ? "E" : "") + (Gm.practiceFlag ? "P" : "") + (Gm.replayFlag ? "R" : ""));
                if (flags == "E") Assert.Equal(GameManager.DifficultyMode.Extra, Gm.difficulty);
                Assert.Equal("DecisionSE", Se.oneShots[^1].name);
            }
            // One DecisionSE per route: the count matches only if each click plays exactly one
            // sound.
            Assert.Equal(routes.Length, Se.oneShots.Count);

            // Quit is expected to end the program within a step, which Host records in hasQuit.
            Open<TitleMenu>("TitleMenu").OnQuitButton();
            Step();
            Assert.True(Host.hasQuit);
        }

        [Fact]
        public void DifficultyButtonsSetTheModeAndReturnGoesToTheTitle()
        {
            var buttons = new (Action<DifficultySelect> click, GameManager.DifficultyMode mode)[]
            {
                (d => d.OnEasyButton(), GameManager.DifficultyMode.Easy),
                (d => d.OnNormalButton(), GameManager.DifficultyMode.Normal),
                (d => d.OnHardButton(), GameManager.DifficultyMode.Hard),
                (d => d.OnLunaticButton(), GameManager.DifficultyMode.Lunatic),
            };
            foreach (var (click, mode) in buttons)
            {
                click(Open<DifficultySelect>("DifficultySelect"));
                Go("CharactorSelect");
                Assert.Equal(mode, Gm.difficulty);
            }
            // Return plays CancelSE and leaves the difficulty at the last one chosen, Lunatic.
            Open<DifficultySelect>("DifficultySelect").OnReturnButton();
            Go("TitleMenu");
            Assert.Equal("CancelSE", Se.oneShots[^1].name);
            Assert.Equal(GameManager.DifficultyMode.Lunatic, Gm.difficulty);
        }

        [Fact]
        public void CharactorSelectWrapsRoundShowsTheEntryAndOkGoesOn()
        {
            var select = Open<CharactorSelect>("CharactorSelect");
            var name = Get<Text>(select, "m_nameText");
            var image = Get<Image>(select, "m_characterImage");
            Assert.Equal("Reimu", name.text);
            // The list wraps at both ends: back from Reimu gives Koisi, the last entry, and next
            // twice from there gives Reimu, then Marisa.
            select.OnPrevButton();
            Assert.Equal(("Koisi", "Koisi info", "Koisi"), (name.text, Get<Text>(select, "m_infoText").text, image.sprite.name));
            select.OnNextButton();
            select.OnNextButton();
            Assert.Equal("Marisa", name.text);
            select.OnOKButton();
            Go("NowLoading");
            Assert.Equal(GameManager.Charactor.Marisa, Gm.charactor);

            // In practice the same OK leads to the Practice scene, and a new open starts again at
            // the first entry, Reimu.
            Gm.practiceFlag = true;
            Open<CharactorSelect>("CharactorSelect").OnOKButton();
            Go("Practice");
            Assert.Equal(GameManager.Charactor.Reimu, Gm.charactor);
        }

        [Fact]
        public void ExtraOffersOnlyNoContinueClearsAndReturnsToTheTitle()
        {
            var save = Gm.saveData;
            // Marisa and Koisi have NoContinue clears on other difficulties; Reimu's AllClear on
            // hard and Satori's NoContinue on the extra record are not offered, so next cycles
            // through the two.
            save.easyMode.marisaData.EnableCharaFlags(Chara.WeaponA_NoContinue);
            save.lunaticMode.koisiData.EnableCharaFlags(Chara.WeaponA_NoContinue);
            save.hardMode.reimuData.EnableCharaFlags(Chara.WeaponA_AllClear);
            save.extraMode.satoriData.EnableCharaFlags(Chara.WeaponA_NoContinue);
            Gm.extraFlag = true;
            Gm.difficulty = GameManager.DifficultyMode.Extra;
            var select = Open<CharactorSelect>("CharactorSelect");
            var name = Get<Text>(select, "m_nameText");
            var offered = name.text;
            for (int i = 0; i < 2; ++i) { select.OnNextButton(); offered += " " + name.text; }
            Assert.Equal("Marisa Koisi Marisa", offered);
            select.OnReturnButton();
            Go("TitleMenu");

            // Nothing unlocked: the first entry alone; outside extra, return goes to the difficulty.
            save.easyMode.marisaData.charactorFlags = save.lunaticMode.koisiData.charactorFlags = 0;
            Gm.extraFlag = true;
            select = Open<CharactorSelect>("CharactorSelect");
            select.OnNextButton();
            Assert.Equal("Reimu", Get<Text>(select, "m_nameText").text);
            Gm.extraFlag = false;
            select.OnReturnButton();
            Go("DifficultySelect");
        }

        [Fact]
        public void PracticeShowsTheStagesReachedOnThisDifficultyAndStartsThem()
        {
            // Hard has stages 3 and 6 reached and easy has stage 2; on Hard the buttons shown are
            // 1, 3 and 6, so stage 1 shows without a flag and the easy record is ignored.
            Gm.saveData.hardMode.EnableStageFlags(Flags.Stage3_Arrival | Flags.Stage6_Arrival);
            Gm.saveData.easyMode.EnableStageFlags(Flags.Stage2_Arrival);
            Gm.difficulty = GameManager.DifficultyMode.Hard;
            var practice = Open<Practice>("Practice");
            string shown = "", bosses = "";
            for (int k = 1; k <= 6; ++k)
            {
                if (Get<GameObject>(practice, "m_stage" + k + "ButtonObject").activeSelf) shown += k;
                if (Get<GameObject>(practice, "m_stage" + k + "BossButtonObject").activeSelf) bosses += k;
            }
            Assert.Equal(("136", "136"), (shown, bosses));
            // The hard record read back from save data matches the one in memory, and the title
            // music is still playing.
            Assert.Equal(Gm.saveData.hardMode.stageFlags, Gm.LoadData_Ver2().hardMode.stageFlags);
            Assert.Equal("TitleBGM", SoundPlayer.Instance.audioBGM.clip.name);

            // The boss button sets the stage index and the boss flag; the stage button sets the
            // index and clears the flag, and return goes to CharactorSelect.
            practice.OnStage_Boss_Button(5);
            Go("NowLoading");
            Assert.Equal((5, true), (Gm.nowStageIndex, Gm.practiceBossFlag));
            Open<Practice>("Practice").OnStage_Button(2);
            Go("NowLoading");
            Assert.Equal((2, false), (Gm.nowStageIndex, Gm.practiceBossFlag));
            Open<Practice>("Practice").OnReturnButton();
            Go("CharactorSelect");
        }
    }
}
