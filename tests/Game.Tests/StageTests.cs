/*
 * Runs the stage scene that StageScene builds, from loading and setup through spawning, boss
 * fights, talks, pausing, practice and extra runs, and the small stage parts. Each test boots the
 * First scene and registers the scenes, often with an edit that replaces stage one's prefab or
 * sets a field, then loads "Stage". It steps frames and checks GameManager, SoundPlayer, Talk and
 * the background. Private fields are read with Get and written with Set, and frame counts assume
 * one step advances spawnTimer by about 1/60 s.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EnemyClass;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Stage = GameData.StageData.StageFlags;

namespace Game.Tests
{
    public class StageTests : EngineTest
    {
        static GameManager gm { get { return GameManager.Instance; } }

        /// <summary>
        /// Name of the clip on the BGM source: either a name Boot gave a placeholder clip, such as
        /// "Stage1BGM", or the name of a loaded user file, such as "song".
        /// </summary>
        static string Bgm { get { return SoundPlayer.Instance.audioBGM.clip.name; } }

        /// <summary>
        /// Tests assign Stages(s)[0] inside the Register edit to swap the prefab that stage one
        /// instantiates.
        /// </summary>
        static GameObject[] Stages(Scene.Stage stage) { return Get<GameObject[]>(stage, "m_stage_Prefabs"); }

        /// <summary>
        /// Returns the target, so calls nest, as in Set(Set(x, a, 1), b, 2).
        /// </summary>
        static T Set<T>(T target, string field, object value) { return StageScene.Set(target, field, value); }

        /// <summary>
        /// With no argument it reads the spoken line; tests pass "m_name" to read the speaker
        /// label.
        /// </summary>
        static string TalkLine(string field = "m_talk") { return Get<Text>(Talk.Instance, field).text; }

        // Logs of the given type while the action runs.
        static List<string> Logs(LogType type, System.Action run)
        {
            // Only messages of exactly the given type are kept, so LogType.Exception does not
            // collect logged errors.
            var logs = new List<string>();
            Application.LogCallback log = (m, s, t) => { if (t == type) logs.Add(m); };
            Application.logMessageReceived += log;
            // The handler is removed in finally, so a throwing run does not leave it attached to
            // later tests.
            try { run(); } finally { Application.logMessageReceived -= log; }
            return logs;
        }

        [Fact]
        public void NowLoadingLoadsUserMusicThenActivatesTheStage()
        {
            StageScene.Boot();
            StageScene.Register();
            // The stage one BGM points at a real file and the boss BGM at a missing one, so one
            // load succeeds and one must log an error.
            Directory.CreateDirectory(dataPath);
            File.WriteAllText(Path.Combine(dataPath, "song.ogg"), "ogg");
            gm.configData.EnableFlags(ConfigData.ConfigFlags.EditBGM);
            gm.configData.stage1_bgm_path = Path.Combine(dataPath, "song.ogg");
            gm.configData.stage1_boss_bgm_path = Path.Combine(dataPath, "missing.ogg");
            // The game is paused before loading, so the final asserts show that loading the stage
            // clears the pause and restores timeScale 1.
            Manager.TimeManager.Instance.Pose(true);
            gm.isPose = true;

            var errors = Logs(LogType.Error, () =>
            {
                SceneManager.Instance.ChangeScene("NowLoading");
                StepUntilScene("Stage");
            });

            Assert.Contains(errors, e => e.Contains("missing.ogg"));
            // Only the file that exists gets a "_"-prefixed entry; the missing boss file adds
            // none.
            Assert.True(SoundPlayer.Instance.ContainsBGM("_Stage1BGM"));
            Assert.False(SoundPlayer.Instance.ContainsBGM("_Stage1BossBGM"));
            Assert.False(gm.loadBGM);
            Assert.False(gm.isPose);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("song", Bgm);
        }

        [Fact]
        public void MainRunSpawnsTheChosenPlayerAndSetsUpStageOne()
        {
            StageScene.Boot();
            StageScene.Register();
            gm.charactor = GameManager.Charactor.Marisa;
            // 123456 is shown padded to ten digits, "0000123456".
            gm.nowDifficultyStageData.hiScore = 123456;
            Host.LoadScene("Stage");
            Step(12);

            Assert.Equal("Marisa(Clone)", gm.playerObj.name);
            // Expected order: life 3, bombs 2, shot power 1, speed 4, slow speed 1.5.
            Assert.Equal(new[] { 3f, 2f, 1f, 4f, 1.5f }, new[] { gm.player.life, gm.player.bombCount, gm.player.shotPower, gm.player.speed, gm.player.slowSpeed });
            Assert.Equal(0, gm.nowStageIndex);
            Assert.True(StageScene.background.m_stageObjects[0].activeSelf);
            Assert.Equal(Get<Color[]>(StageScene.stage, "m_stageFogColor")[0], RenderSettings.fogColor);
            Assert.Equal("Stage1BGM", Bgm);
            Assert.Equal("0000123456", Get<Text>(GameUI.Instance, "m_hiScoreText").text);
            Assert.True(gm.nowDifficultyStageData.GetStageFlags(Stage.Stage1_Arrival));
        }

        [Fact]
        public void TickReleasesEnemiesOnTheTimelineMovesThemAndTestsTheLayers()
        {
            StageScene.Boot();
            // With time 0.5 and delay 0.25, the asserts below expect nothing by 0.7, the first
            // enemy between 0.75 and 0.8, and the second by 1.02. Each release comes one delay
            // after the previous one, starting from time.
            var spawner = StageScene.Spawner(0.5f, 0.25f, false, StageScene.Enemy(100), StageScene.Enemy(100));
            // The spawner sits at x = 0, so the shift is what puts the second enemy at x = 0.5.
            Set(spawner, "m_positionShift", new Vector2(0.5f, 0));
            StageScene.Register(s => Stages(s)[0] = StageScene.StagePrefab("Timeline", spawner));
            Host.LoadScene("Stage");
            var enemies = EnemyManager.Instance.enemyList;

            StageScene.StepUntil(() => gm.spawnTimer >= 0.7f);
            Assert.Empty(enemies);
            StageScene.StepUntil(() => enemies.Count > 0);
            Assert.InRange(gm.spawnTimer, 0.75f, 0.8f);
            var first = (Enemy)enemies[0];
            float y = first.position.y;
            uint frames = gm.frameCount;

            Step(30);
            Assert.Equal(frames + 30, gm.frameCount);
            Assert.True(first.position.y < y);
            // Each enemy has life 100, so it survives the player's shots, and the drop in life
            // shows the player-bullet layer hits the Enemy layer.
            Assert.True(first.life < 100);
            StageScene.StepUntil(() => gm.spawnTimer >= 1.02f);
            Assert.Equal(2, enemies.Count);
            Assert.Equal(0.5f, enemies[1].position.x, 3);
        }

        [Fact]
        public void AMidBossHoldsTheTimelineUntilItDiesWithoutTalk()
        {
            StageScene.Boot();
            // The boss is not a last boss and has 30 life; the enemy spawner at 1 s can only fire
            // once the boss is gone.
            StageScene.Register(s => Stages(s)[0] = StageScene.StagePrefab("MidBoss",
                StageScene.Spawner(0.2f, 0.02f, true, StageScene.Boss(false, 30)), StageScene.Spawner(1, 0.02f, false, StageScene.Enemy())));
            Host.LoadScene("Stage");

            StageScene.StepUntil(() => gm.bossFlag);
            float held = gm.spawnTimer;
            Step(30);
            // While bossFlag holds, the timer stays frozen, so the later spawner waits.
            Assert.Equal(held, gm.spawnTimer);
            Assert.False(gm.isTalk);
            StageScene.StepUntil(() => !gm.bossFlag);
            StageScene.StepUntil(() => EnemyManager.Instance.enemyList.Exists(e => e is Enemy));
            Assert.Equal(0, gm.nowStageIndex);
            // Beating a mid boss keeps stage one and its normal BGM.
            Assert.Equal("Stage1BGM", Bgm);
        }

        [Fact]
        public void PauseStopsTheTickAndSlowMotionHalvesIt()
        {
            StageScene.Boot();
            var slow = Host.Prefab("SlowMotion");
            // The slow-motion part rides on stage one's prefab, so it runs with the stage's
            // timeline.
            Set(Set(slow.AddComponent<TimeSlow>(), "m_startTime", 0.3f), "m_slowTime", 0.1f);
            StageScene.Register(s => slow.transform.SetParent(Stages(s)[0].transform, false));
            Host.LoadScene("Stage");
            Step(12);

            // Press takes two frames. After it, frameCount must stay frozen for as long as the
            // menu is open.
            StageScene.Press("escape");
            uint frames = gm.frameCount;
            Step(10);
            Assert.Equal(frames, gm.frameCount);
            Assert.Equal(0f, Time.timeScale);
            Find<BelriTia.PauseMenu>().OnResumeGameButtonDown();
            Step();
            Assert.Equal(1f, Time.timeScale);

            var steps = new List<float>();
            for (int i = 0; i < 30; ++i)
            {
                float t = gm.spawnTimer;
                Step();
                steps.Add(gm.spawnTimer - t);
            }
            // 0.0083 is half of a 1/60 s step. The 30 sampled frames start before the slow window
            // and end after it, so both the first and the last frame show the full 0.0166.
            Assert.Contains(steps, d => Mathf.Abs(d - 0.0083f) < 1e-4f);
            Assert.True(Mathf.Abs(steps[0] - 0.0166f) < 1e-4f && Mathf.Abs(steps[29] - 0.0166f) < 1e-4f);
        }

        [Fact]
        public void SpawnerWithoutAutoDestroyStopsAfterItsLastPrefab()
        {
            StageScene.Boot();
            var spawner = StageScene.Spawner(0.1f, 0.1f, false, StageScene.Enemy(), StageScene.Enemy());
            // The spawner is kept after its last prefab; the sound name must be one Boot put in
            // the SE map.
            Set(Set(spawner, "m_autoDestroy", false), "m_soundEffectName", "EnemyShot1SE");
            StageScene.Register(s => Stages(s)[0] = StageScene.StagePrefab("Kept", spawner));
            Host.LoadScene("Stage");

            var faults = Logs(LogType.Exception, () => Step(60));

            Assert.Empty(faults);
            Assert.True(Find<Spawner>());
            // One shot sound per released prefab: two enemies give two plays.
            Assert.Equal(2, SoundPlayer.Instance.audioSE.oneShots.FindAll(c => c.name == "EnemyShot1SE").Count);
        }

        [Fact]
        public void LastBossTalksFightsAndLeadsToTheNextStageThenTheStaffRoll()
        {
            StageScene.Boot();
            // With m_maxStage 2, clearing the second stage ends the run in the staff roll instead
            // of starting stage three.
            StageScene.Register(s => Set(s, "m_maxStage", 2));
            SceneManager.Instance.ChangeScene("NowLoading");
            StepUntilScene("Stage");

            StageScene.StepUntil(() => gm.isTalk);
            var boss = gm.nowBoss;
            Assert.Equal("Reimu", TalkLine("m_name"));
            Assert.Equal("Stage1BossBGM", Bgm);
            // Sixty frames pass without input, and both the boss and the talk remain, so the fight
            // waits for the talk.
            Step(60);
            Assert.True(boss && gm.isTalk);
            StageScene.Press("z");
            Assert.Equal("Boss", TalkLine("m_name"));
            StageScene.Press("z");
            Assert.False(gm.isTalk);

            StageScene.StepUntil(() => gm.isTalk);
            Assert.False(gm.bossFlag);
            // Closing line from the Reimu talk file, shown only after bossFlag has dropped.
            Assert.Equal("That settles it. On to the next one.", TalkLine());
            StageScene.Press("z");
            Assert.Equal(0, gm.nowStageIndex);
            // The move to stage two happens 170 to 190 frames after the last line, not at once.
            Assert.InRange(StageScene.StepUntil(() => gm.nowStageIndex == 1), 170, 190);
            // Unity's overloaded bool is false for a destroyed object, so this checks that the
            // first boss was removed.
            Assert.False(boss);
            Assert.True(gm.nowDifficultyStageData.GetStageFlags(Stage.Stage2_Arrival));
            Assert.Equal("Stage2BGM", Bgm);
            Assert.True(StageScene.background.m_stageObjects[1].activeSelf);
            Assert.True(Find<Animator>().GetBool("BlackIn"));

            Assert.Empty(Logs(LogType.Exception, () =>
            {
                StageScene.PlayThroughBoss();
                StepUntilScene("StaffRoll");
            }));
            Assert.True(gm.gameClear);
            // Only two stages are played, so stage three is never marked as reached.
            Assert.False(gm.nowDifficultyStageData.GetStageFlags(Stage.Stage3_Arrival));
        }

        // Portrait brightness is written with a dot and reads the same under a comma locale.
        [Fact]
        public void TalkColoursReadAlikeInEveryLocale()
        {
            StageUiScene.Load();
            var file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "XML", "Talks", "Shaded.xml");
            // Writes a talk file into the test output's Resources with a dot decimal, and points
            // Reimu's first talk at it.
            File.WriteAllText(file, "<Talk><FirstTalk count=\"1\"><Talk name=\"Reimu\" left_color=\"0.5\"><Text>Hm.</Text></Talk></FirstTalk></Talk>");
            Get<string[]>(Talk.Instance, "m_reimu_talkFilePaths")[0] = "XML/Talks/Shaded";
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so culture-dependent parsing of "0.5"
            // would not give 0.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The culture is restored and the file deleted even if loading throws.
            try { Talk.Instance.Load_Talk_XML(GameManager.Charactor.Reimu, 0); }
            finally { CultureInfo.CurrentCulture = culture; File.Delete(file); }
            Assert.Equal(0.5f, Get<float>(Get<System.Array>(Talk.Instance, "m_firstTalk").GetValue(0), "m_leftColor"));
        }

        [Fact]
        public void PracticeAndExtraStartTheirOwnWayAndEndInGameOver()
        {
            StageScene.Boot();
            StageScene.Register();
            // With both practice flags set, the boss of the chosen stage (index 2, stage three)
            // appears on the first frame.
            gm.practiceFlag = gm.practiceBossFlag = true;
            gm.nowStageIndex = 2;
            Host.LoadScene("Stage");
            Step();
            Assert.True(gm.bossFlag && gm.nowBoss);
            // Practice gives life 8, bombs 6 and shot power 4, unlike the 3, 2 and 1 of a main
            // run.
            Assert.Equal(new[] { 8f, 6f, 4f }, new[] { gm.player.life, gm.player.bombCount, gm.player.shotPower });
            Assert.True(StageScene.background.m_stageObjects[2].activeSelf);
            Assert.Equal("Stage3BossBGM", Bgm);
            StageScene.PlayThroughBoss();
            StepUntilScene("GameOver");
            // After a practice, the scene goes to GameOver and the stage index is left at 2.
            Assert.Equal(2, gm.nowStageIndex);

            gm.practiceBossFlag = false;
            Host.LoadScene("Stage");
            Step();
            Assert.False(gm.bossFlag);
            // Without the boss flag, practice instantiates the whole stage three prefab.
            Assert.Equal("Stage3(Clone)", Get<GameObject>(StageScene.stage, "m_nowStageObject").name);

            gm.practiceFlag = false;
            gm.extraFlag = true;
            gm.difficulty = GameManager.DifficultyMode.Extra;
            Host.LoadScene("Stage");
            Step();
            // Extra uses index 6, which selects scenery 6 and the separate extra prefab and fog
            // colour.
            Assert.Equal(6, gm.nowStageIndex);
            Assert.Equal("Extra(Clone)", Get<GameObject>(StageScene.stage, "m_nowStageObject").name);
            Assert.True(StageScene.background.m_stageObjects[6].activeSelf);
            Assert.Equal(new Color(0, 0, 1, 1), RenderSettings.fogColor);
            Assert.Equal("ExtraBGM", Bgm);
            Assert.True(gm.nowDifficultyStageData.GetStageFlags(Stage.Stage1_Arrival));
            StageScene.PlayThroughBoss();
            StepUntilScene("GameOver");
            Assert.False(gm.gameClear);
        }

        [Fact]
        public void EachCharacterOpensItsOwnTalkWhichAdvancesAfterEightSeconds()
        {
            StageScene.Boot();
            StageScene.Register();
            // Koisi has no talk list of its own and is expected to open with Reimu's.
            var who = new Dictionary<GameManager.Charactor, string>
            {
                { GameManager.Charactor.Marisa, "Marisa" }, { GameManager.Charactor.Satori, "Satori" }, { GameManager.Charactor.Koisi, "Reimu" },
            };
            foreach (var pair in who)
            {
                gm.charactor = pair.Key;
                Host.LoadScene("Stage");
                StageScene.StepUntil(() => gm.isTalk);
                Assert.Equal(pair.Value, TalkLine("m_name"));
            }
            // For the last character loaded, the talk moves to the boss's line without input after
            // 470 to 500 frames, about eight seconds at 60 frames a second.
            Assert.InRange(StageScene.StepUntil(() => TalkLine("m_name") == "Boss"), 470, 500);
        }

        [Fact]
        public void SmallStagePartsDoWhatTheirCodeSays()
        {
            StageScene.Boot();
            var parts = Host.Prefab("Parts");
            // Parents each part under the one prefab that becomes stage one.
            GameObject Part(string name) { var go = Host.Prefab(name); go.transform.SetParent(parts.transform, false); return go; }
            Part("Follow").AddComponent<SyncPlayerPosition>();
            var timed = Part("Timed");
            Set(timed.AddComponent<TimeDestroy>(), "m_destroyTime", 0.5f);
            Set(timed.AddComponent<SyncDestroy>(), "m_destroyTargetObject", Part("Target"));
            var made = Host.Prefab("Made");
            made.tag = "Respawn";
            // Three copies of a tagged prefab, one every 0.1 s; the tag lets them be counted
            // below.
            Set(Set(Set(Part("Creator").AddComponent<CreateObject>(), "m_prefab", made), "m_delay", 0.1f), "m_count", 3);
            var mover = Part("Mover");
            Set(Set(Set(mover.AddComponent<MoveObject>(), "m_dir", new Vector3(0, -1, 0)), "m_speed", 8f), "m_loopStart", new Vector3(0, 5, 0));
            Set(mover.GetComponent<MoveObject>(), "m_loopEnd", new Vector3(0, -5, 0));
            var uv = Part("Scroll");
            uv.AddComponent<Renderer>();
            Set(Set(uv.AddComponent<MoveUV>(), "m_dir", new Vector2(1, 0)), "m_speed", 0.6f);
            Part("Effect").AddComponent<SetStageEffect>().m_stageEffectIndex = 1;
            var difficulty = StageScene.Ui("Difficulty", parts, true);
            difficulty.AddComponent<Image>();
            Set(difficulty.AddComponent<ShowDifficulty>(), "m_hardSprite", new Sprite());
            StageScene.Register(s => Stages(s)[0] = parts);
            gm.difficulty = GameManager.DifficultyMode.Hard;
            Host.LoadScene("Stage");
            // Holding the axis moves the player right, which shows that the follower tracks a
            // moving target.
            Input.SetAxisRaw("Horizontal", 1);
            Step(2);

            var stage = Get<GameObject>(StageScene.stage, "m_nowStageObject").transform;
            // Searches only the direct children of the instantiated stage object and returns null
            // if none matches.
            Transform Of(string name) { for (int i = 0; i < stage.childCount; ++i) if (stage.GetChild(i).name == name) return stage.GetChild(i); return null; }
            var target = Of("Target").gameObject;
            var timedClone = Of("Timed").gameObject;
            Assert.True(StageScene.background.m_stageEffects[1].activeSelf);
            // SetStageEffect is expected to remove itself once it has switched effect 1 on.
            Assert.Null(Of("Effect").GetComponent<SetStageEffect>());
            Assert.Same(Get<Sprite>(Of("Difficulty").GetComponent<ShowDifficulty>(), "m_hardSprite"), Of("Difficulty").GetComponent<Image>().sprite);

            Step(40);
            Assert.Equal(gm.playerTransform.position, Of("Follow").position);
            Assert.True(gm.playerTransform.position.x > 0);
            // About 42 frames, roughly 0.7 s, have passed, past the 0.5 s destroy time. The synced
            // target must go with the timed part.
            Assert.False(timedClone || target);
            Assert.Equal(3, GameObject.FindGameObjectsWithTag("Respawn").Length);
            Assert.True(Of("Mover").position.y > 0);
            // Speed 0.6 over roughly 0.7 s gives an offset of about 0.42.
            Assert.InRange(Of("Scroll").GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 0.4f, 0.45f);

            StageBackground.Instance.ChangeBackground(3);
            // Switching to background 3 leaves only that scenery on among the first four, and
            // turns off the effect that was on.
            Assert.Equal(new[] { false, false, false, true }, System.Array.ConvertAll(StageScene.background.m_stageObjects, o => o.activeSelf)[0..4]);
            Assert.False(StageScene.background.m_stageEffects[1].activeSelf);
            StageBackground.Instance.StageEffect(0);
            // Index 9 is beyond the two effects. The call must not throw, and effect 0 must stay
            // on.
            StageBackground.Instance.StageEffect(9);
            Assert.True(StageScene.background.m_stageEffects[0].activeSelf);
        }
    }
}
