/*
 * Checks that save data outlives a GameManager, that a version-1 save file is converted, how
 * scores enter the 50-place ranking, and what the result, music room, manual and staff roll
 * screens show and where they lead. Each test runs on the clean world, singletons and temp data
 * folder that EngineTest's constructor sets up. Boot loads the First scene, and Open fades from it
 * into one of the screens that ScreenScenes builds. The tests then call the screens' button
 * handlers directly and read their serialized fields through Get. NewRun followed by GameData_Load
 * proves what reached the disk.
 */
using System;
using System.IO;
using System.Linq;
using GameData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SaveFlags = GameData.SaveData.SaveDataFlags;

namespace Game.Tests
{
    public class SaveAndResultTests : EngineTest
    {
        /// <summary>
        /// The getter asks Singleton on every use instead of keeping a reference, so once NewRun
        /// clears g_instance, each later use of GM sees the new manager.
        /// </summary>
        static GameManager GM { get { return Singleton<GameManager>.Instance; } }

        /// <summary>
        /// dataPath is a new temp folder for each test, so this file is absent until a test saves.
        /// </summary>
        string SaveFile { get { return Path.Combine(dataPath, GameManager.SAVE_DIRECTORY_NAME, "save.data"); } }

        /// <summary>A fresh run of the program: a new GameManager with the default save.</summary>
        static void NewRun() { Set(typeof(Singleton<GameManager>), "g_instance", null); }

        /// <summary>Fades into the scene as the screens do, once any fade running has finished.</summary>
        static T Open<T>(string scene) where T : UnityEngine.Object
        {
            // The screen builders are registered on each call, so they are present however the
            // test started.
            ScreenScenes.Register();
            Step(20);
            Find<SceneManager>().FadeChangeScene(scene, GM.fadeTime);
            // The test fails if the scene has not arrived within StepUntilScene's frame limit.
            StepUntilScene(scene);
            // The extra frames let the new scene's scripts start before Find looks for T.
            Step(20);
            return Find<T>();
        }

        /// <summary>Presses and lets go of the bomb/cancel key (button 2), then lets a fade run out.</summary>
        static void PressCancel()
        {
            Input.SetKey("x", true);
            // One frame passes with the key down, so the screen sees a press before the release.
            Step();
            Input.SetKey("x", false);
            Step(40);
        }

        /// <summary>
        /// This throws if the text has n or fewer lines, so a list that is too short fails the
        /// test.
        /// </summary>
        static string Line(Text text, int n) { return text.text.Split('\n')[n]; }

        [Fact]
        public void SaveDataComesBackInAFreshRun()
        {
            GM.difficulty = GameManager.DifficultyMode.Hard;
            GM.charactor = GameManager.Charactor.Satori;
            GM.score = 123456;
            // The score of 123456 is placed ahead of the default first entry of 10000, as the
            // check after the reload shows.
            GM.UpdateRanking();
            GM.saveData.EnableSaveDataFlags(SaveFlags.AllClear);
            GM.saveData.hardMode.EnableStageFlags(StageData.StageFlags.Stage4_Arrival);
            GM.saveData.hardMode.satoriData.EnableCharaFlags(CharactorData.CharactorFlags.WeaponA_NoContinue);
            GM.saveData.hardMode.spellcard[7].challangeCount = 5;
            GM.saveData.hardMode.spellcard[7].clearCount = 2;
            Assert.True(GM.GameData_Save());

            // Everything checked below must now come from the file that GameData_Save wrote, not
            // from memory.
            NewRun();
            Assert.True(GM.GameData_Load());
            var hard = GM.saveData.hardMode;
            Assert.Equal(new[] { 123456, 10000 }, hard.ranking.Take(2).Select(r => r.score));
            Assert.Equal((int)GameManager.Charactor.Satori, hard.ranking[0].charactorID);
            // hiScore followed the ranking without being set directly.
            Assert.Equal(123456, hard.hiScore);
            Assert.Equal(SaveFlags.AllClear, GM.saveData.saveDataFlags);
            Assert.Equal(StageData.StageFlags.Stage4_Arrival, hard.stageFlags);
            Assert.Equal(CharactorData.CharactorFlags.WeaponA_NoContinue, hard.satoriData.charactorFlags);
            Assert.Equal(new[] { 2, 5 }, new[] { hard.spellcard[7].clearCount, hard.spellcard[7].challangeCount });
        }

        [Fact]
        public void AVersion1SaveIsConvertedAndAMissingOneKeepsTheDefaults()
        {
            // With no file present, the load succeeds, keeps the defaults and writes nothing.
            Assert.True(GM.GameData_Load());
            Assert.False(File.Exists(SaveFile));
            Assert.Equal(10000, GM.saveData.normalMode.ranking[0].score);

            var old = new SaveData(50, 3);
            old.normalStageData.hiScore = 77777;
            old.normalStageData.ranking[0].m_score = 77777;
            old.normalStageData.ranking[0].m_name = "Old";
            old.normalStageData.OnFlags(SaveData.StageStateFlags.Stage2_Arrival);
            old.normalStageData.SetSpellClearFlag(1, 2, true);
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            // The old object is written to the path the new loader reads, encrypted with the key
            // string GameManager holds in SAVEDATA_KEYWORD_1, which is read here by reflection.
            MyTools.SaveObject.SaveAES(SaveFile, Get<string>(typeof(GameManager), "SAVEDATA_KEYWORD_1"), old);

            NewRun();
            Assert.False(GM.GameData_Load());     // converted, and written back in the new form
            NewRun();
            // The second fresh run finds the file already converted, so this load reports a plain
            // success.
            Assert.True(GM.GameData_Load());
            var normal = GM.saveData.normalMode;
            Assert.Equal("Old", normal.ranking[0].name);
            Assert.Equal(77777, normal.hiScore);
            Assert.True(normal.GetStageFlags(StageData.StageFlags.Stage2_Arrival));
            // The old spell-clear flag set with arguments 1 and 2 comes back as one clear on card
            // 4.
            Assert.Equal(1, normal.spellcard[4].clearCount);
        }

        [Fact]
        public void RankingPutsTheScoreInItsPlace()
        {
            GM.difficulty = GameManager.DifficultyMode.Normal;
            // Select is lazy, so each score is set and ranked only when ToArray enumerates it on
            // the next line, in array order.
            var places = new[] { 30000, 20000, 5000, 25000, 10000, 10001 }.Select(s => { GM.score = s; return GM.UpdateRanking(); });
            // Traced: 30000 takes place 0 and 20000 place 1. 5000 returns -1, meaning it did not
            // enter. 25000 slots in at 1. 10000 equals an entry already held and also gets -1, so
            // a tie goes below. 10001 beats it and lands at 3, behind 30000, 25000 and 20000.
            Assert.Equal(new[] { 0, 1, -1, 1, -1, 3 }, places.ToArray());
            var ranking = GM.saveData.normalMode.ranking;
            // Inserting does not grow the list, which stays at 50 places.
            Assert.Equal(50, ranking.Length);
            Assert.Equal(new[] { 30000, 25000, 20000, 10001, 10000 }, ranking.Take(5).Select(r => r.score));
            Assert.Equal(30000, GM.saveData.normalMode.hiScore);
            // Only the ranking for GM.difficulty changes; Easy keeps its default top score.
            Assert.Equal(10000, GM.saveData.easyMode.ranking[0].score);
        }

        [Fact]
        public void AHigherScoreKeepsTwoEqualScoresBelowItInTheirOrder()
        {
            GM.difficulty = GameManager.DifficultyMode.Hard;
            foreach (var (name, score) in new[] { ("Ann", 75000), ("Bo", 75000), ("Cy", 90000) })
            {
                GM.score = score;
                // The returned place indexes the ranking directly, so every score here must enter
                // it, because a -1 would throw.
                GM.saveData.hardMode.ranking[GM.UpdateRanking()].name = name;
            }
            // Ann takes place 0 and Bo ties, going to 1 beneath her. Cy's 90000 then takes 0 and
            // moves both down one with their order kept. The fourth entry still has the default
            // name.
            Assert.Equal(new[] { "Cy", "Ann", "Bo", "User" }, GM.saveData.hardMode.ranking.Take(4).Select(r => r.name));
        }

        [Fact]
        public void RunResultRanksTheNamedScoreAndUnlocksTheClear()
        {
            // Boot loads the First scene that Open fades away from.
            Boot();
            GM.difficulty = GameManager.DifficultyMode.Lunatic;
            GM.charactor = GameManager.Charactor.Marisa;
            GM.score = 54321;
            GM.gameClear = true;
            // Opening the screen after a cleared run ranks the score at once, so the rank text
            // already reads 01 for place 0.
            var result = Open<Scene.GameOver>("GameOver");
            Assert.Equal("54321", Get<Text>(result, "m_scoreText").text);
            Assert.Equal("01", Get<Text>(result, "m_rankText").text);

            Get<InputField>(result, "m_inputField").text = "ACE";
            // The handler is called directly after the text is set, and it copies the name to the
            // ranked entry and to the replay recorder.
            result.InputValueChange();
            Assert.Equal("ACE", GM.saveData.lunaticMode.ranking[0].name);
            Assert.Equal("ACE", Singleton<ReplayRecorder>.Instance.name);
            // A clear with continueFlag unset earns both AllClear and NoContinue, and sets the
            // matching WeaponA flags on the Lunatic-mode Marisa data.
            Assert.Equal(SaveFlags.AllClear | SaveFlags.NoContinue, GM.saveData.saveDataFlags);
            Assert.Equal(CharactorData.CharactorFlags.WeaponA_AllClear | CharactorData.CharactorFlags.WeaponA_NoContinue,
                GM.saveData.lunaticMode.marisaData.charactorFlags);

            result.OnNextButton();
            // Next leads to the title menu, and the reload after a fresh run shows the name was
            // saved on the way.
            StepUntilScene("TitleMenu");
            NewRun();
            GM.GameData_Load();
            Assert.Equal("ACE", GM.saveData.lunaticMode.ranking[0].name);
        }

        [Fact]
        public void RunResultGoesWhereTheModeSays()
        {
            Boot();
            // In practice the score is still ranked and the file written, but Next returns to the
            // practice menu.
            GM.practiceFlag = true;
            GM.score = 20000;
            Open<Scene.GameOver>("GameOver").OnNextButton();
            StepUntilScene("Practice");
            Assert.Equal(20000, GM.saveData.normalMode.ranking[0].score);
            Assert.True(File.Exists(SaveFile));

            GM.practiceFlag = false;
            // Outside practice, the replay-save button leads to the replay scene.
            Open<Scene.GameOver>("GameOver").OnReplaySaveButton();
            StepUntilScene("Replay");

            // A replay watched to its end ranks nothing and offers neither the name nor the save.
            GM.replayFlag = true;
            GM.score = 90000;
            var watched = Open<Scene.GameOver>("GameOver");
            // The watched replay's 90000 did not replace the top entry.
            Assert.Equal(20000, GM.saveData.normalMode.ranking[0].score);
            Assert.False(Get<GameObject>(watched, "m_inputFieldObject").activeSelf);
            Assert.False(Get<GameObject>(watched, "m_replaySaveButtonObject").activeSelf);
            watched.OnNextButton();
            StepUntilScene("Replay");
        }

        [Fact]
        public void ResultListsRanksAndSpellRecordsAndReturnsOnCancel()
        {
            Boot();
            // top is changed in place through this reference, and the Result screen reads these
            // values when it opens.
            var top = GM.saveData.easyMode.ranking[0];
            top.name = "Top";
            top.score = 50000;
            top.charactorID = (int)GameManager.Charactor.Satori;
            top.year = 2026;
            top.month = 3;
            top.day = 9;
            GM.saveData.easyMode.ranking[1].charactorID = (int)GameManager.Charactor.Koisi;
            GM.saveData.easyMode.spellcard[1].challangeCount = 4;
            GM.saveData.easyMode.spellcard[1].clearCount = 1;
            GM.saveData.extraMode.spellcard[25].challangeCount = 2;
            // The screen opens on the Easy ranking, with the rank panel showing.
            var result = Open<Scene.Result>("Result");
            var ranks = Get<Scene.Result.RankPanel>(result, "m_rankPanel");
            var spells = Get<Scene.Result.SpellPanel>(result, "m_spellPanel");

            Assert.Equal("Easy Mode Rank", ranks.m_titleText.text);
            // The first line of each column belongs to place 1. The date is written year/month/day
            // with two-digit month and day, and the character appears by its Japanese name.
            Assert.Equal(new[] { "01", "Top", "50000", "2026/03/09", "さとり" },
                new[] { ranks.m_number, ranks.m_name, ranks.m_score, ranks.m_date, ranks.m_charactor }.Select(t => Line(t, 0)));
            Assert.Equal("こいし", Line(ranks.m_charactor, 1));
            // All 50 places are listed, numbered with two digits.
            Assert.Equal("50", Line(ranks.m_number, 49));
            // The owner column shows ???? for an untried card and the owner's name for card 1,
            // which has challenges recorded.
            Assert.Equal(new[] { "????", "Stage 1 Boss" }, new[] { Line(spells.m_name, 0), Line(spells.m_name, 1) });
            // Each state reads clear count over challenge count, so card 1 shows 1/4 and the
            // untried card 0/0.
            Assert.Equal(new[] { "0/0", "1/4" }, new[] { Line(spells.m_state, 0), Line(spells.m_state, 1) });
            // Split yields 26 pieces for 25 cards, so the state text ends with a newline that
            // leaves an empty last piece.
            Assert.Equal(26, spells.m_state.text.Split('\n').Length);  // cards 0 to 24

            // The extra button switches the list to the extra cards, which start at card 25, the
            // card given two challenges above.
            result.OnExtraButton();
            Assert.Equal("Extra Card 1", Line(spells.m_spellName, 0));
            Assert.Equal(11, spells.m_state.text.Split('\n').Length);  // cards 25 to 34
            // The change button hides the rank panel and shows the spell panel, which the scene
            // built hidden.
            result.OnChangeButton();
            Assert.False(ranks.m_rankPanelObject.activeSelf);
            Assert.True(spells.m_spellPanelObject.activeSelf);

            // PressCancel's extra frames let the fade to the title menu finish before the check.
            PressCancel();
            Assert.Equal("TitleMenu", Host.activeScene);
        }

        [Fact]
        public void MusicRoomShowsTheTracksReachedAndPlaysThem()
        {
            Boot();
            // The sound player's BGM list is built from ScreenScenes.Tracks, so the clip that
            // plays can be checked by name.
            Set(Find<SoundPlayer>(), "m_bgm", FirstScene.Clips(ScreenScenes.Tracks));
            GM.saveData.hardMode.EnableStageFlags(StageData.StageFlags.Stage3_Arrival);
            var room = Open<Scene.MusicRoom>("MusicRoom");
            var shown = new[] { "m_stage1_bgm", "m_stage3_bgm", "m_stage3_boss_bgm", "m_stageEx_bgm", "m_endingBGM" };
            // Reaching stage 3 on Hard shows, of the entries checked, only the two stage-3 tracks;
            // stage 1, extra and ending stay hidden.
            Assert.Equal(new[] { false, true, true, false, false }, shown.Select(f => Get<GameObject>(room, f).activeSelf));

            // The button number indexes Tracks. 5 is Stage3BossBGM, after the two tracks of each
            // of stages 1 and 2 and Stage3BGM at 4.
            room.OnPlayButton(5);
            Assert.Equal("Stage3BossBGM", SoundPlayer.Instance.audioBGM.clip.name);
            Assert.True(SoundPlayer.Instance.audioBGM.isPlaying);

            GM.saveData.EnableSaveDataFlags(SaveFlags.AllClear);
            // The ending track appears once AllClear is set, as seen in a newly opened room.
            Assert.True(Get<GameObject>(Open<Scene.MusicRoom>("MusicRoom"), "m_endingBGM").activeSelf);
        }

        [Fact]
        public void ManualShowsEachPageAndReturnsOnCancel()
        {
            Boot();
            // The manual opens on its first page.
            var manual = Open<Scene.Manual>("Manual");
            var text = Get<Text>(manual, "m_text");
            Assert.Equal("Controls", Line(text, 0));
            var pages = new System.Action[] { manual.OnP1Button, manual.OnP2Button, manual.OnP3Button, manual.OnP4Button, manual.OnP5Button, manual.OnP6Button };
            // This is lazy as well: each click runs, and its page title is read, only when ToArray
            // enumerates below.
            var titles = pages.Select(click => { click(); return Line(text, 0); });
            Assert.Equal(new[] { "Controls", "The game screen", "Items", "Lives, bombs and continues", "Game modes", "Records" }, titles.ToArray());

            PressCancel();
            Assert.Equal("TitleMenu", Host.activeScene);
            // Single requires that exactly one one-shot sound was recorded, and that it is the
            // cancel sound.
            Assert.Equal("CancelSE", SoundPlayer.Instance.audioSE.oneShots.Single().name);
        }

        [Fact]
        public void StaffRollTellsTheEndingThenGoesToTheRunResult()
        {
            Boot();
            // continueFlag is left unset here; the next test sets it.
            GM.gameClear = true;
            var ending = Open<Scene.Ending>("StaffRoll");
            var talk = Get<Text>(ending, "m_talkText");
            var staffRoll = Get<Animator>(ending, "m_animator");
            // Each talk text starts with the speaker's name on its own line, and the face image
            // shows the matching sprite.
            Assert.StartsWith("Reimu\n", talk.text);
            Assert.Equal("Reimu", Get<Image>(ending, "m_image").sprite.name);
            ending.OnNextButton();
            Assert.StartsWith("Marisa\n", talk.text);
            Assert.Equal("Marisa", Get<Image>(ending, "m_image").sprite.name);
            ending.OnNextButton();
            // The third page is the closing message for a clear without continues, and the
            // staff-roll animation has not started yet.
            Assert.Equal("\nノーコンティニュークリアおめでとう。流石だね!\n", talk.text);
            Assert.False(staffRoll.GetBool("Animation2"));
            ending.OnNextButton();
            // Only the press after the closing message starts the staff-roll animation.
            Assert.True(staffRoll.GetBool("Animation2"));

            ending.OnEndButton();
            StepUntilScene("GameOver");
            // Ending the staff roll leads to GameOver, with the NoContinue flag set.
            Assert.True(GM.saveData.GetSaveDataFlags(SaveFlags.NoContinue));
        }

        [Fact]
        public void AContinuedClearEarnsTheClearButNotTheNoContinue()
        {
            Boot();
            GM.gameClear = true;
            GM.continueFlag = true;
            var ending = Open<Scene.Ending>("StaffRoll");
            // Two presses still reach the closing message, but with a continue used its text
            // differs.
            ending.OnNextButton();
            ending.OnNextButton();
            Assert.Equal("\nクリアおめでとう。次はノーコンティニューを目指そう！", Get<Text>(ending, "m_talkText").text);

            ending.OnEndButton();
            StepUntilScene("GameOver");
            // The test sets no difficulty or character. Only AllClear is earned, and the
            // Normal-mode Reimu data receives only the WeaponA clear flag.
            Assert.Equal(SaveFlags.AllClear, GM.saveData.saveDataFlags);
            Assert.Equal(CharactorData.CharactorFlags.WeaponA_AllClear, GM.saveData.normalMode.reimuData.charactorFlags);
        }
    }
}
