/*
 * Drives the in-stage interface through StageUiScene's loaders and checks what the HUD, the pause
 * and game-over menus, the dialogs, the move pads and the life gages show or do. Each test loads a
 * stage (plain, boss, practice or replay), sets GameManager fields or private fields with Set,
 * advances frames with Step, then asserts on GameUI's private fields read by name through Text and
 * Ui. Buttons are pressed by calling their handlers; YesNoDialog choices go through Click so that
 * the frame after the choice also runs. Start picks the run mode shared by the two mode theories.
 */
using BelriTia;
using EnemyClass;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Pad = ConfigData.MovePadType;

namespace Game.Tests
{
    public class StageUiTests : EngineTest
    {
        /// <summary>
        /// Reads the singleton on every use, so each test sees the GameManager that its own load
        /// set up.
        /// </summary>
        static GameManager gm { get { return GameManager.Instance; } }

        /// <summary>
        /// Reads a private Text field of GameUI by its field name and returns the string the HUD
        /// currently shows.
        /// </summary>
        static string Text(string field) { return Get<Text>(GameUI.Instance, field).text; }

        static GameObject Ui(string field) { return Get<GameObject>(GameUI.Instance, field); }

        /// <summary>
        /// Calls the dialog's handler directly, then steps one frame so that whatever the choice
        /// starts runs before the asserts.
        /// </summary>
        static void Click(YesNoDialog dialog, bool yes)
        {
            if (yes) dialog.OnYesButton(); else dialog.OnNoButton();
            Step();
        }

        [Fact]
        public void HudShowsTheRunAndTheBossAndItsButtonsSetTheGame()
        {
            StageUiScene.LoadBoss(50, 50);
            // Sets the counters and the player's private life and bomb directly; the ten steps let
            // the HUD redraw from them.
            gm.score = 12345; gm.grazeCount = 7; gm.scoreCount = 3; gm.powerCount = 4;
            Set(gm.player, "m_life", 5f);
            Set(gm.player, "m_bomb", 1f);
            Step(10);

            // The score is padded to ten digits, and the hi-score shows the same 12345; the score
            // and power counts show as count/cap, and the spell time counter shows as two digits.
            Assert.Equal(new[] { "0000012345", "0000012345", "7", "3/200", "4/50", "4.0", "01" },
                new[] { Text("m_scoreText"), Text("m_hiScoreText"), Text("m_grazeText"), Text("m_scoreCountText"),
                    Text("m_powerCountText"), Text("m_powerText"), Text("m_spellTimeCountText") });
            Assert.Equal(new[] { 5, 1, 2 }, new[] { StageUiScene.Shown(Ui("m_lifeObject")), StageUiScene.Shown(Ui("m_bombObject")), StageUiScene.Shown(Ui("m_bossBombObject")) });
            Assert.True(Ui("m_statusBarObject").activeSelf);
            // LoadBoss gave the first spell id 0, and on stage 1 its name shows as "Stage 1 Card
            // 1".
            Assert.Equal("Stage 1 Card 1", Text("m_spellNameText"));

            var ui = GameUI.Instance;
            // Two presses show "Speed:2" from a start of 0; the three presses down go 2, 1, 0, 0,
            // so the speed stops at zero and never goes negative.
            ui.OnReplaySpeedUp(); ui.OnReplaySpeedUp();
            Assert.Equal("Speed:2", Text("m_replaySpeedText"));
            ui.OnReplaySpeedDown(); ui.OnReplaySpeedDown(); ui.OnReplaySpeedDown();
            Assert.Equal(0, gm.replaySpeed);
            // Load turned autoShot off, so the toggle starts unchecked; setting it to true turns
            // auto-shot back on.
            Assert.False(Get<Toggle>(ui, "m_autoShotButton").isOn);
            ui.OnAutoButtonValueChanged(true);
            Assert.True(gm.autoShot);
            // With the pad at (100, 40), the left-right button is expected to swap the two groups:
            // the buttons move to the pad's point, the pad goes to zero, and ButtonReverse is
            // stored in the config.
            Ui("m_movePadObject").transform.position = new Vector3(100, 40, 0);
            ui.OnLeftRightButton();
            Assert.Equal(new Vector3(100, 40, 0), Ui("m_buttonsObject").transform.position);
            Assert.Equal(Vector3.zero, Ui("m_movePadObject").transform.position);
            Assert.True(gm.configData.GetFlags(ConfigData.ConfigFlags.ButtonReverse));
        }

        [Fact]
        public void PauseMenuPausesResumesAndRestartsOnYes()
        {
            StageUiScene.Load();
            // Escape opens a PauseMenu under DialogCreater; over the five steps the time scale is
            // 0 and frameCount does not move.
            StageScene.Press("escape");
            var menu = Find<PauseMenu>();
            uint frame = gm.frameCount;
            Step(5);
            Assert.Same(DialogCreater.Instance.transform, menu.transform.parent);
            Assert.True(gm.isPose);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(frame, gm.frameCount);

            // Resuming removes the menu within two steps, and the frame count moves on again.
            menu.OnResumeGameButtonDown();
            Step(2);
            Assert.Null(Find<PauseMenu>());
            Assert.False(gm.isPose);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(gm.frameCount > frame);

            StageScene.Press("escape");
            Find<PauseMenu>().OnRestartButtonDown();
            // Restart first asks for confirmation with a non-empty caption; stage index 2 is set
            // so the test can see yes put it back to 0 before NowLoading.
            Assert.NotEqual("", Find<YesNoDialog>().caption);
            gm.nowStageIndex = 2;
            Click(Find<YesNoDialog>(), true);
            StepUntilScene("NowLoading");
            Assert.Equal(0, gm.nowStageIndex);
        }

        [Fact]
        public void GameOverMenuOpensAtLifeZeroAndContinueGivesThreeLives()
        {
            StageUiScene.Load();
            gm.score = 500;
            // With life at 0, a single frame opens the game-over menu and sets isPose,
            // gameOverFlag and continueFlag with time stopped.
            Set(gm.player, "m_life", 0f);
            Step();
            var menu = Find<GameOverMenu>();
            Assert.NotNull(menu);
            Assert.True(gm.isPose && gm.gameOverFlag && gm.continueFlag);
            Assert.Equal(0f, Time.timeScale);

            // Continue is expected to reset the score to 0, give three lives with three life
            // icons, and run time again within twelve steps.
            menu.OnContinueButtonDown();
            Step(12);
            Assert.Null(Find<GameOverMenu>());
            Assert.Equal(0, gm.score);
            Assert.Equal(3f, gm.player.life);
            Assert.False(gm.isPose || gm.gameOverFlag);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(3, StageUiScene.Shown(Ui("m_lifeObject")));
        }

        [Fact]
        public void DialogsShowTheirTextAndCallBackOnTheChoice()
        {
            StageUiScene.Load();
            var dialog = DialogCreater.Instance.CreateYesNoDialog();
            dialog.caption = "Save";
            dialog.message = "Overwrite?";
            bool? yes = null;
            // The callback receives the dialog and reads its choice; the dialog closes itself
            // after the choice.
            dialog.yesNoCallback += d => yes = d.isYes;
            Assert.Equal(new[] { "Save", "Overwrite?" }, new[] { Get<Text>(dialog, "m_captionText").text, Get<Text>(dialog, "m_messageText").text });
            Click(dialog, true);
            Assert.True(yes);
            Assert.Null(Find<YesNoDialog>());

            // The box that Load built and hid; ShowDialogBox shows it with the message, and OK
            // sets isOK before the callback runs, since the callback reads it as true.
            var box = StageUiScene.dialogBox;
            bool ok = false;
            box.ShowDialogBox("Delete?", () => ok = box.isOK);
            Assert.True(box.gameObject.activeSelf);
            Assert.Equal("Delete?", Get<Text>(box, "m_message").text);
            box.OnButtonClick_OK();
            Assert.True(ok && box.isClick);
            Assert.False(box.gameObject.activeSelf);
        }

        [Theory]
        [InlineData(Pad.MovePadA, 50, 50, 45)]
        [InlineData(Pad.MovePadB, 50, 20, 21.8)]
        [InlineData(Pad.MovePadC, -50, 10, 180)]
        public void MovePadAndTouchPadMoveThePlayer(Pad type, float x, float y, double angle)
        {
            // The pad type is set before Load, so the load builds that pad; it is expected to be
            // the prefab clone named after the enum value, placed under MovePadCreater.
            gm.configData.movePadType = type;
            StageUiScene.Load();
            var pad = gm.movePad;
            Assert.Equal(type.ToString() + "(Clone)", pad.name);
            Assert.Same(Find<MovePadCreater>().transform, pad.transform.parent);

            // The angle is taken from the pointer point in degrees: (50, 50) gives 45 and (50, 20)
            // gives atan2(20, 50), about 21.8; for pad C, (-50, 10) is expected to give 180 rather
            // than about 168.7.
            pad.OnPointerDown(StageUiScene.Pointer(1, x, y));
            Assert.Equal(angle, pad.angle, 1);
            Vector2 from = gm.playerTransform.position;
            Step(10);
            var moved = (Vector2)gm.playerTransform.position - from;
            // Wraps the gap between the move's angle and the pad's angle into -180..180 before the
            // 1.5 degree check; for 359 against 0: (359 % 360 + 540) % 360 - 180 = -1.
            Assert.InRange(((Mathf.Atan2(moved.y, moved.x) * Mathf.Rad2Deg - angle) % 360 + 540) % 360 - 180, -1.5, 1.5);
            pad.OnPointerUp(StageUiScene.Pointer(1, x, y));

            var touch = gm.screenTouchPad;
            // A drag of (12, 6) pixels is expected to move the player by (0.25, 0.125) in one
            // frame, that is 1/48 of a unit per pixel at the default touch scale.
            touch.OnPointerDown(StageUiScene.Pointer(1, 100, 100));
            touch.OnDrag(StageUiScene.Pointer(1, 112, 106));
            from = gm.playerTransform.position;
            Step();
            moved = (Vector2)gm.playerTransform.position - from;
            Assert.Equal(new[] { 0.25f, 0.125f }, new[] { moved.x, moved.y }, (a, b) => Mathf.Abs(a - b) < 1e-4f);
        }

        [Fact]
        public void LifeGageAndBossMarkerFollowTheBoss()
        {
            // A boss with one spell of 50 life; after 20 damage the gage fill is 30 / 50 = 0.6,
            // and the gage sits at the boss's screen point.
            StageUiScene.LoadBoss(50);
            var boss = gm.nowBoss;
            var gage = Find<LifeGageCircle>();
            var marker = Find<BossMarker>();
            Assert.Same(Ui("m_dynamicSpaceObject").transform, gage.transform.parent);
            Assert.Same(Ui("m_dynamicSpaceTopObject").transform, marker.transform.parent);

            boss.Damage(20);
            boss.position = new Vector3(0.5f, 1, 0);
            // The marker follows the boss's screen x but keeps the y it had before the move.
            float markerY = marker.transform.position.y;
            Step();
            var screen = Camera.main.WorldToScreenPoint(boss.position);
            Assert.Equal(screen, gage.transform.position);
            Assert.Equal(0.6f, Get<Image>(gage, "m_lifeGageImage").fillAmount, 3);
            Assert.Equal(new Vector2(screen.x, markerY), (Vector2)marker.transform.position);

            // 50 more damage exceeds the 30 left; within three steps the gage and the marker are
            // destroyed, which Unity's == null reports for destroyed objects.
            boss.Damage(50);
            Step(3);
            Assert.True(gage == null && marker == null);
        }
        [Fact]
        public void AnEnemysLifeGageFillsByItsLifeAndGoesWithIt()
        {
            StageUiScene.Load();
            var prefab = StageScene.Enemy(4);
            // The gage is turned on in the prefab before Instantiate, so the copy creates its gage
            // on spawn.
            Set(prefab.GetComponent<Enemy>(), "m_showLifeGage", true);
            var enemy = Object.Instantiate(prefab).GetComponent<Enemy>();
            var gage = Find<LifeGageCircle>();
            Assert.Same(Ui("m_dynamicSpaceObject").transform, gage.transform.parent);
            Step();
            enemy.Damage(1);
            Step();
            // A fill of 0.75 after 1 damage matches 3 of 4 life left; the remaining 3 damage
            // removes the enemy and its gage within two steps.
            Assert.Equal(0.75f, Get<Image>(gage, "m_lifeGageImage").fillAmount);
            Assert.Equal(Camera.main.WorldToScreenPoint(enemy.position), gage.transform.position);
            enemy.Damage(3);
            Step(2);
            Assert.True(enemy == null && gage == null);
        }

        [Fact]
        public void ReversedButtonsStayReversedOnTheNextStageLoad()
        {
            var right = new Vector3(500, 40, 0);
            gm.configData.EnableFlags(ConfigData.ConfigFlags.ButtonReverse);
            // The edit moves the buttons before the stage loads; with ButtonReverse already on,
            // the load puts the move pad at that point, and a second load of the stage keeps it
            // there.
            StageUiScene.Load(stage => Get<GameObject>(Find<GameUI>(), "m_buttonsObject").transform.position = right);
            Assert.Equal(right, Ui("m_movePadObject").transform.position);
            Assert.True(gm.configData.GetFlags(ConfigData.ConfigFlags.ButtonReverse));

            Host.LoadScene("Stage");
            Step();
            Assert.Equal(right, Ui("m_movePadObject").transform.position);
        }

        /// <summary>
        /// Replay runs LoadReplay, which sets its own flags; the other modes set the practice and
        /// extra flags and stage index 1 before a plain load.
        /// </summary>
        static void Start(string mode)
        {
            if (mode == "replay") { StageUiScene.LoadReplay(); return; }
            gm.practiceFlag = mode == "practice";
            gm.extraFlag = mode == "extra";
            gm.nowStageIndex = 1;
            StageUiScene.Load();
        }

        [Theory]
        [InlineData("normal", false, "GameOver", 0)]
        [InlineData("replay", false, "Replay", 0)]
        [InlineData("practice", true, "NowLoading", 1)]
        [InlineData("replay", true, "NowLoading", 0)]
        public void LeavingThePauseMenuFollowsTheMode(string mode, bool restart, string scene, int stageIndex)
        {
            Start(mode);
            GameUI.Instance.OnPoseButtonDown();
            // A stage index is set before the choice (1 in practice, 4 otherwise) so that the
            // restart rows show whether it is kept or reset: practice keeps 1, replay resets it to
            // 0.
            gm.nowStageIndex = gm.practiceFlag ? 1 : 4;
            if (restart) Find<PauseMenu>().OnRestartButtonDown(); else Find<PauseMenu>().OnBackToTitleButtonDown();
            Click(Find<YesNoDialog>(), true);
            StepUntilScene(scene);
            if (restart) Assert.Equal(stageIndex, gm.nowStageIndex);
        }

        [Theory]
        [InlineData("replay", "GameOver")]
        [InlineData("extra", "GameOver")]
        [InlineData("practice", "NowLoading")]
        public void GameOverFollowsTheMode(string mode, string scene)
        {
            Start(mode);
            Set(gm.player, "m_life", 0f);
            Step();
            var menu = Find<GameOverMenu>();
            // A replay is expected to open no game-over menu; in extra and practice it opens, and
            // Continue can be pressed only in practice.
            Assert.Equal(mode == "replay", menu == null);
            if (menu != null)
            {
                Assert.Equal(mode == "practice", Get<Button>(menu, "m_continueButton").interactable);
                if (mode == "practice") menu.OnRestartButtonDown(); else menu.OnBackToTitleButtonDown();
                Click(Find<YesNoDialog>(), true);
            }
            StepUntilScene(scene);
            // Expected stage index after leaving: replay 0, extra 6, practice 1.
            Assert.Equal(mode == "replay" ? 0 : mode == "extra" ? 6 : 1, gm.nowStageIndex);
        }

        [Fact]
        public void PadsHeedTheirFirstPointerAndTheTouchScale()
        {
            gm.configData.movePadType = Pad.MovePadC;
            gm.configData.touchScale = 2;
            StageUiScene.Load();
            var pad = gm.movePad;
            // Pointer 1 holds the pad; a press alone leaves the direction at zero, pointer 2's
            // events change nothing while pointer 1 is held, and only the release of pointer 1
            // clears it.
            pad.OnPointerDown(StageUiScene.Pointer(1, 50, 50));
            Assert.Equal(Vector2.zero, pad.direction);
            pad.OnDrag(StageUiScene.Pointer(1, 50, 0));
            pad.OnPointerDown(StageUiScene.Pointer(2, -50, 0));
            pad.OnDrag(StageUiScene.Pointer(2, -50, 0));
            pad.OnPointerUp(StageUiScene.Pointer(2, -50, 0));
            Assert.True(pad.isTouch);
            Assert.Equal(new Vector2(1, 0), pad.direction);
            pad.OnPointerUp(StageUiScene.Pointer(1, 50, 0));
            Assert.False(pad.isTouch);
            Assert.Equal(Vector2.zero, pad.direction);

            var touch = gm.screenTouchPad;
            // The same (12, 6) drag as at the default scale, now moved twice as far, to (0.5,
            // 0.25), with touchScale 2.
            touch.OnPointerDown(StageUiScene.Pointer(1, 100, 100));
            touch.OnDrag(StageUiScene.Pointer(1, 112, 106));
            Vector2 from = gm.playerTransform.position;
            Step();
            var moved = (Vector2)gm.playerTransform.position - from;
            Assert.Equal(new[] { 0.5f, 0.25f }, new[] { moved.x, moved.y }, (a, b) => Mathf.Abs(a - b) < 1e-4f);
        }

        [Fact]
        public void NoKeepsThePauseMenuAndCancelIsNotOk()
        {
            StageUiScene.Load();
            GameUI.Instance.OnPoseButtonDown();
            // A second pause press while paused adds no second menu: DialogCreater still holds one
            // child.
            GameUI.Instance.OnPoseButtonDown();
            Assert.Equal(1, DialogCreater.Instance.transform.childCount);
            Find<PauseMenu>().OnRestartButtonDown();
            // No closes only the confirmation; after thirty steps the stage, the pause menu and
            // isPose all remain.
            Click(Find<YesNoDialog>(), false);
            Step(30);
            Assert.Equal("Stage", Host.activeScene);
            Assert.NotNull(Find<PauseMenu>());
            Assert.Null(Find<YesNoDialog>());
            Assert.True(gm.isPose);

            var box = StageUiScene.dialogBox;
            bool called = false;
            box.ShowDialogBox("Delete?", () => called = true);
            // Cancel still runs the callback and sets isClick, but leaves isOK false, and hides
            // the box.
            box.OnButtonClick_Cancel();
            Assert.True(called && box.isClick && !box.isOK);
            Assert.False(box.gameObject.activeSelf);
        }
    }
}
