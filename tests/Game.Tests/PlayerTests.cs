/*
 * Checks the player's movement, shooting, bombs, hits, death, items, grazing and extend/bomb-up
 * thresholds by loading the Stage through PlayerScene and driving the engine with simulated keys,
 * touch events and frame steps. Tests that change one character's weapon or loop over characters
 * call PlayerScene.Register once and then PlayerScene.Load per case; the others use Load here,
 * which registers again first. Expectations are written in terms of dt, the delta of one step, so
 * speeds become distances per frame. Flags, lives, bombs, power, counters, tagged object counts
 * and the sound-effect log are read back directly from the game singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Item;
using PlayerWeapon;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Flags = PlayerController.PlayerFlags;
using Who = GameManager.Charactor;

namespace Game.Tests
{
    public class PlayerTests : EngineTest
    {
        /// <summary>
        /// Delta of one host step; a speed of 3 gives 3 * dt = 0.0498 per frame. The same value is
        /// what ReplayTests finds recorded for each frame.
        /// </summary>
        const float dt = 0.0166f;

        static GameManager gm { get { return GameManager.Instance; } }

        /// <summary>
        /// Registers again before loading, so tamaWeapon goes back to KoishiWeaponA and every test
        /// starts from the standard prefabs.
        /// </summary>
        static PlayerController Load(Who who = Who.Reimu)
        {
            PlayerScene.Register();
            return PlayerScene.Load(who);
        }

        static int Items { get { return GameObject.FindGameObjectsWithTag("Item").Length; } }

        /// <summary>
        /// True once the named clip has been played as a one-shot since the scene loaded.
        /// </summary>
        static bool Played(string se) { return SoundPlayer.Instance.audioSE.oneShots.Exists(c => c.name == se); }

        /// <summary>
        /// The first call for a touch must pass down = true so the pad sees OnPointerDown before
        /// any drag; later calls with the same pointer id 1 are drags.
        /// </summary>
        static void Touch(BelriTia.TouchPad pad, float x, float y, bool down = false)
        {
            var e = new PointerEventData { pointerId = 1, position = new Vector2(x, y) };
            if (down) pad.OnPointerDown(e); else pad.OnDrag(e);
        }

        // Collects an item of the type: placed on the player, it is taken in the next tick.
        static void Collect(Type item)
        {
            PlayerScene.Place(PlayerScene.Item(item), gm.playerTransform.position);
            Step(2);
        }

        /// <summary>
        /// Gathers message plus stack trace of each exception logged while run executes; the
        /// handler is removed in finally so a throwing run cannot leave it attached for later
        /// tests.
        /// </summary>
        static List<string> Faults(System.Action run)
        {
            var logs = new List<string>();
            Application.LogCallback log = (m, s, t) => { if (t == LogType.Exception) logs.Add(m + s); };
            Application.logMessageReceived += log;
            try { run(); } finally { Application.logMessageReceived -= log; }
            return logs;
        }

        [Fact]
        public void MovementFollowsKeysPadOrTouchAtItsSpeedInsideThePlayArea()
        {
            var p = Load().transform; // Reimu: speed 3, slow 1.4, from (0, -1.5)
            Input.SetAxisRaw("Horizontal", 1);
            Step();
            Assert.Equal(3 * dt, p.position.x, 4);
            Input.SetKey("left shift", true);
            Input.SetAxisRaw("Vertical", 1);
            Step();
            // With shift held, both axes move at the slow speed 1.4 scaled by 0.71 (about 1/√2),
            // so the diagonal step is no longer than a straight one; x also keeps the 3 * dt of
            // the first frame.
            Assert.Equal(new Vector3(3 * dt + 0.71f * 1.4f * dt, -1.5f + 0.71f * 1.4f * dt, 0), p.position);
            Input.SetKey("left shift", false);
            // 120 frames at speed 3 is far more than needed, so the player stops at the corner (2,
            // 2) of the move range PlayerScene sets.
            Step(120);
            Assert.Equal(new Vector3(2, 2, 0), p.position);

            Input.SetAxisRaw("Vertical", 0);
            Input.SetAxisRaw("Horizontal", 0);
            // A touch 100 pixels left on the move pad moves left at full speed for one frame: x =
            // 2 - 3 * dt.
            Touch(gm.movePad, -100, 0, true);
            Step();
            Assert.Equal(2 - 3 * dt, p.position.x, 4);
            // Releases the pad so it stops steering before the screen-touch part.
            gm.movePad.OnPointerUp(new PointerEventData { pointerId = 1 });

            Input.SetAxisRaw("Horizontal", 1);
            // The screen pad moves the player by the world-space length of the drag, here 50
            // pixels to the left, measured through the main camera; the held right key adds
            // nothing to the expected x.
            Touch(gm.screenTouchPad, 300, 300, true);
            Step();
            Touch(gm.screenTouchPad, 250, 300);
            Step(2);
            var cam = Camera.main;
            Assert.Equal(2 - 3 * dt + cam.ScreenToWorldPoint(new Vector3(250, 0, 0)).x - cam.ScreenToWorldPoint(new Vector3(300, 0, 0)).x, p.position.x, 4);
        }

        [Fact]
        public void EachWeaponFiresItsMainShotAndOnePodShotPerPowerLevelSlowModeSwitchingThePodShot()
        {
            PlayerScene.Register();
            // Per row: the character, the weapon forced into Tama's slot (null keeps the
            // registered one), the Main shots in each volley, and the frames between pod volleys
            // at normal and slow speed.
            var weapons = new (Who who, Type weapon, int main, int normalEvery, int slowEvery)[]
            {
                (Who.Reimu, null, 2, 10, 4), (Who.Marisa, null, 2, 4, 25), (Who.Satori, null, 5, 10, 7),
                (Who.Koisi, typeof(KoishiWeaponA), 2, 10, 4), (Who.Koisi, typeof(MobWeaponA), 2, 10, 4),
            };
            foreach (var w in weapons)
                for (int power = 1; power <= 4; ++power)
                    foreach (bool slow in new[] { false, true })
                    {
                        // Register's callback reads tamaWeapon when the scene loads, so setting it
                        // here, before Load, changes Tama's prefab without registering again.
                        PlayerScene.tamaWeapon = w.weapon ?? PlayerScene.tamaWeapon;
                        var p = PlayerScene.Load(w.who);
                        p.shotPower = power;
                        Input.SetKey("left shift", slow);
                        var shots = PlayerScene.Shots(60);
                        string fired = slow ? "Slow" : "Normal", unused = slow ? "Normal" : "Slow";
                        // For rows with a null weapon this compares the type with itself, so only
                        // the Koisi rows really check which weapon was spawned.
                        Assert.Equal(w.weapon ?? p.weapon.GetType(), p.weapon.GetType());
                        // One pod object is active per whole power level.
                        Assert.Equal(power, Get<GameObject[]>(p.weapon, "m_objects").Count(u => u.activeSelf));
                        // Main fires every 5 frames whatever the mode; the pod shot of the current
                        // mode fires power shots per volley, e.g. Marisa at power 3 slow fires 3
                        // Slow shots every 25 frames.
                        foreach (var (name, count, every) in new[] { ("Main", w.main, 5), (fired, power, slow ? w.slowEvery : w.normalEvery) })
                        {
                            // Frame indices within the 60 stepped frames in which this shot name
                            // appeared; at least two are needed to measure a gap.
                            var at = Enumerable.Range(0, 60).Where(i => shots[i].ContainsKey(name)).ToList();
                            Assert.True(at.Count >= 2 && at.All(i => shots[i][name] == count), w.who + " " + name);
                            Assert.Equal(every, at[1] - at[0]);
                        }
                        // The pod shot of the other mode must never appear.
                        Assert.DoesNotContain(shots, s => s.ContainsKey(unused));
                    }
            Input.SetKey("left shift", false);
            // With auto-shot off nothing fires until the z key is held.
            gm.autoShot = false;
            Assert.All(PlayerScene.Shots(20), s => Assert.Empty(s));
            Input.SetKey("z", true);
            Assert.Contains(PlayerScene.Shots(20), s => s.ContainsKey("Main"));
        }

        [Fact]
        public void ABombSpendsOneClearsEnemyBulletsShieldsThePlayerAndHurtsEnemies()
        {
            PlayerScene.Register();
            // Prefab names of each character's bomb as PlayerScene builds them; clones carry a
            // "(Clone)" suffix.
            var bombs = new Dictionary<Who, string> { { Who.Reimu, "MusouHuuin" }, { Who.Marisa, "MasterSperk" }, { Who.Satori, "BrainFingerPrint" }, { Who.Koisi, "MobBombA" } };
            foreach (var pair in bombs)
            {
                var p = PlayerScene.Load(pair.Key);
                gm.autoShot = false;
                var enemy = PlayerScene.Enemy(new Vector3(0, 0.3f, 0), 1000);
                var shot = PlayerScene.EnemyShot(new Vector3(1, 1, 0));
                Step();
                StageScene.Press("x");
                // Pressing x spends one bomb, leaving 1.
                Assert.Equal(1f, p.bombCount);
                // A destroyed Unity object compares false, so !shot means the enemy bullet was
                // cleared.
                Assert.True(gm.bulletDestroyFlag && !shot);
                Assert.True(p.GetFlags(Flags.Invincibility) && p.GetFlags(Flags.BombCoolDown));
                // Reimu's creator spawns its five MusouHuuin prefabs; the other bombs spawn one
                // object.
                Assert.Equal(pair.Key == Who.Reimu ? 5 : 1, GameObject.FindGameObjectsWithTag("Bullet").Count(b => b.name == pair.Value + "(Clone)"));
                // A second press during the bomb cooldown must not spend another bomb.
                StageScene.Press("x");
                Assert.Equal(1f, p.bombCount);
                // Invincibility after a bomb lasts about 300 frames, roughly 5 s at dt.
                Assert.InRange(StageScene.StepUntil(() => !p.GetFlags(Flags.Invincibility)), 295, 301);
                Assert.True(enemy.life < 1000, pair.Value);
            }
            // With no bombs left, pressing x must neither clear bullets nor grant invincibility.
            gm.player.bombCount = 0;
            StageScene.Press("x");
            Assert.False(gm.bulletDestroyFlag || gm.player.GetFlags(Flags.Invincibility));

            // A seal of the default 10 s orbits out to 2 and, from 7 s, sits on its centre.
            var seal = PlayerScene.Place(PlayerScene.Bullet("Seal", typeof(PlayerBomb.MusouHuuin), "PBullet"), new Vector3(0, 1, 0)).transform;
            // 570 frames is about 9.5 s, past the 7 s mark where the seal sits on its centre.
            Step(570);
            Assert.Equal(new Vector3(0, 1, 0), seal.position);
        }

        [Fact]
        public void AHitKillsAfterTheBombGraceWindowAndThePlayerRespawnsBelowAndRises()
        {
            var p = Load();
            p.shotPower = 3.5f;
            p.bombCount = 5;
            // A still enemy bullet right on the player hits within two steps.
            PlayerScene.EnemyShot(p.transform.position);
            Step(2);
            Assert.True(p.GetFlags(Flags.Damage) && Played("PlayerDeathSE"));
            // Bombing 22 frames after the hit, inside the grace window, cancels the death: life
            // stays 3 and bombs go 5 to 4.
            Step(20);
            StageScene.Press("x");
            Assert.Equal(new[] { 3f, 4f }, new[] { p.life, p.bombCount });
            Assert.False(p.GetFlags(Flags.Damage));

            StageScene.StepUntil(() => !p.GetFlags(Flags.Invincibility));
            PlayerScene.EnemyShot(p.transform.position);
            // Without a bomb the death follows the hit after 30 to 33 frames.
            Assert.InRange(StageScene.StepUntil(() => p.GetFlags(Flags.Death)), 30, 33);
            // On death life drops 3 to 2 while bombs and power are both reset to 2.
            Assert.Equal(new[] { 2f, 2f, 2f }, new[] { p.life, p.bombCount, p.shotPower });
            Assert.Equal(new Vector3(0, -3.5f, 0), p.transform.position);
            Assert.True(p.GetFlags(Flags.Invincibility) && gm.bulletDestroyFlag);
            // The death drop releases its two PowerItems, found near y = 0 here, and clearing
            // enemy bullets is switched on.
            Assert.All(GameObject.FindGameObjectsWithTag("Item"), i => Assert.InRange(i.transform.position.y, -0.6f, 0.6f));
            Assert.Equal(2, Items);
            // The player fires nothing while dead.
            Assert.All(PlayerScene.Shots(10), s => Assert.Empty(s));
            // The death state ends 110 to 113 frames later, once the player has risen from -3.5
            // back to about -1.5.
            Assert.InRange(StageScene.StepUntil(() => !p.GetFlags(Flags.Death)), 110, 113);
            Assert.Equal(-1.5f, p.transform.position.y, 1);
        }

        [Fact]
        public void AnEnemysDropPopsUpFallsAndIsTakenThroughTheItemAreaEachItemDoingWhatItSays()
        {
            var p = Load();
            // An enemy of life 1 that drops one of each of the four item types.
            var enemy = PlayerScene.Enemy(new Vector3(0, 1, 0), 1, PlayerScene.Drops(typeof(PowerItem), typeof(BombItem), typeof(OneUPItem), typeof(ScoreItem)));
            StageScene.StepUntil(() => !enemy);
            var items = GameObject.FindGameObjectsWithTag("Item");
            var y = items.Select(i => i.transform.position.y).ToArray();
            int score = gm.score;
            Assert.Equal(4, items.Length);
            Step(30);
            // After 30 frames every item is higher than where it appeared, so drops pop upward
            // first.
            Assert.All(items, i => Assert.True(i.transform.position.y > y[Array.IndexOf(items, i)]));
            // The items then fall to the player and are all taken within 120 to 300 frames.
            Assert.InRange(StageScene.StepUntil(() => Items == 0), 120, 300);
            // OneUP raises life 3 to 4, BombItem bombs 2 to 3, PowerItem power 1 to 1.2; ScoreItem
            // adds 1000 points.
            Assert.Equal(new[] { 4f, 3f, 1.2f }, new[] { p.life, p.bombCount, p.shotPower });
            Assert.Equal(new[] { 1, 1, score + 1000 }, new[] { gm.powerCount, gm.scoreCount, gm.score });
            Assert.True(Played("ItemGetSE") && Played("ExtendSE"));
        }

        [Fact]
        public void AnEnemyBulletInTheGrazeAreaScoresOneGrazeAfterATenthOfASecond()
        {
            var p = Load();
            // 0.2 to the side is inside the graze area but outside the hit radius.
            PlayerScene.EnemyShot(p.transform.position + new Vector3(0.2f, 0, 0));
            Step(2);
            // Each graze is worth 1000 points.
            Assert.Equal(new[] { 1, 1000 }, new[] { gm.grazeCount, gm.score });
            Assert.True(Played("GrazeSE"));
            // The same bullet, left in the area for 20 more frames, does not graze again.
            Step(20);
            Assert.Equal(1, gm.grazeCount);
            PlayerScene.EnemyShot(p.transform.position - new Vector3(0.2f, 0, 0));
            // A second bullet placed now grazes 6 to 9 frames later, about a tenth of a second at
            // dt.
            Assert.InRange(StageScene.StepUntil(() => gm.grazeCount == 2), 6, 9);
            Assert.Equal(2000, gm.score);
            Assert.False(p.GetFlags(Flags.Damage));

            // A still ray bullet tagged Laser keeps grazing while it stays in the area: in 30
            // frames the count rises from 2 to 6 or 7.
            var laser = PlayerScene.Bullet("Laser", typeof(Bullet), "EBullet", 0.05f, "m_isRay", true, "m_speed", 0f);
            laser.tag = "Laser";
            PlayerScene.Place(laser, p.transform.position + new Vector3(0, 0.2f, 0));
            Step(30);
            Assert.InRange(gm.grazeCount, 6, 7);
        }

        [Fact]
        public void AGrazedBulletHidesNoOtherBulletInTheGrazeArea()
        {
            var p = Load();
            PlayerScene.EnemyShot(p.transform.position + new Vector3(0.2f, 0, 0));
            PlayerScene.EnemyShot(p.transform.position - new Vector3(0.2f, 0, 0));
            // Both bullets placed in the same frame must count, so grazing one does not hide the
            // other.
            Step(60);
            Assert.Equal(2, gm.grazeCount);
        }

        [Fact]
        public void ItemsPopAndFallWithNoPlayerInTheProjectsTestScene()
        {
            // The project's test scene holds only a TestUpdate object, so there is no player or
            // GameManager player for items to look for.
            Host.RegisterScene("Test", () => new GameObject("update").AddComponent<Test.TestUpdate>());
            Host.LoadScene("Test");
            var item = PlayerScene.Place(PlayerScene.Item(typeof(ScoreItem)), Vector3.zero);
            Assert.Empty(Faults(() => Step(30)));
            // The item still pops up above 0.3 without a player.
            Assert.True(item.transform.position.y > 0.3f);
        }

        [Fact]
        public void HitsMissWhileShieldedOrTalkingAndTouchingAnEnemyOrBossHurtsWithAFullGraceWindow()
        {
            var p = Load();
            gm.autoShot = false;
            // 70 frames after a bomb the player is still invincible, so a bullet on the player
            // does no damage.
            StageScene.Press("x");
            Step(70);
            PlayerScene.EnemyShot(p.transform.position);
            Step(2);
            Assert.False(p.GetFlags(Flags.Damage));
            StageScene.StepUntil(() => !p.GetFlags(Flags.Invincibility));

            // While a talk is running, a bullet touching the player is removed and does no damage.
            gm.isTalk = true;
            var shot = PlayerScene.EnemyShot(p.transform.position);
            Step(2);
            Assert.False(shot || p.GetFlags(Flags.Damage));
            gm.isTalk = false;

            // Touching an enemy of life 50 damages the player and destroys the enemy.
            var enemy = PlayerScene.Enemy(p.transform.position, 50);
            Step(2);
            Assert.True(p.GetFlags(Flags.Damage) && !enemy);
            // Dying with power 1.2 leaves power 1 and one active pod; life goes 3 to 2.
            p.shotPower = 1.2f;
            StageScene.StepUntil(() => p.GetFlags(Flags.Death));
            Assert.Equal(new[] { 2f, 1f }, new[] { p.life, p.shotPower });
            Assert.Equal(1, Get<GameObject[]>(p.weapon, "m_objects").Count(u => u.activeSelf));
            StageScene.StepUntil(() => !p.GetFlags(Flags.Invincibility));

            // Touched in the frame control returns, the player still gets the whole grace window.
            PlayerScene.Place(StageScene.Boss(false), p.transform.position);
            Step();
            Assert.True(p.GetFlags(Flags.Damage));
            // Contact with a boss in the frame invincibility ends still gives 29 to 31 frames
            // before death, the full window.
            Assert.InRange(StageScene.StepUntil(() => p.GetFlags(Flags.Death)), 29, 31);
        }

        [Fact]
        public void ItemsHomeOnABombOrAboveTheCollectLineAndScoreItemsPayByHeight()
        {
            var p = Load();
            gm.autoShot = false;
            // One prefab is placed twice; each Place makes its own clone.
            var far = PlayerScene.Item(typeof(ScoreItem));
            PlayerScene.Place(far, new Vector3(1.5f, 1, 0));
            PlayerScene.Place(far, new Vector3(-1.5f, 1, 0));
            // Items at y = 1 away from the player are not collected by themselves within 30
            // frames.
            Step(30);
            Assert.Equal(2, Items);
            // A bomb pulls every item to the player: two score items pay 1000 each.
            StageScene.Press("x");
            StageScene.StepUntil(() => Items == 0, 120);
            Assert.Equal(new[] { 2, 2000 }, new[] { gm.scoreCount, gm.score });

            var left = PlayerScene.Place(far, new Vector3(-1.5f, 0, 0)).transform;
            Input.SetAxisRaw("Vertical", 1);
            // Moving up takes the player above the collect line near y = 1.5.
            StageScene.StepUntil(() => p.transform.position.y > 1.5f);
            // Homing has not yet moved the item in the frame the player crosses the line.
            Assert.Equal(-1.5f, left.position.x);
            StageScene.StepUntil(() => Items == 0, 120);
            // This score item, taken with the player high up, pays 8000 where the low ones paid
            // 1000.
            Assert.Equal(new[] { 3, 10000 }, new[] { gm.scoreCount, gm.score });
        }

        [Fact]
        public void ScoreAndPowerCountsGiveLivesAndBombsAtTheirThresholdsAndEachCountIsCapped()
        {
            var p = Load();
            // One more score item reaches 200 for an extra life and one more power item reaches 50
            // for a bomb; the next thresholds become 400 and 100.
            gm.scoreCount = 199;
            gm.powerCount = 49;
            Collect(typeof(ScoreItem));
            Collect(typeof(PowerItem));
            Assert.Equal(new[] { 4f, 3f }, new[] { p.life, p.bombCount });
            Assert.Equal(new[] { 400, 100 }, new[] { p.extendScoreCount, p.bombUpCount });
            // One power item past the threshold gives no bomb.
            Collect(typeof(PowerItem));
            Assert.Equal(3f, p.bombCount);

            // With life at 8, a OneUP leaves life at 8; over this OneUP and power item, bombs go 3
            // to 4 and power 3.9 is capped at 4.
            p.life = 8;
            p.shotPower = 3.9f;
            Collect(typeof(OneUPItem));
            Collect(typeof(PowerItem));
            Assert.Equal(new[] { 8f, 4f, 4f }, new[] { p.life, p.bombCount, p.shotPower });
            // Bombs stay at 8 after both a BombItem and a OneUP.
            p.bombCount = 8;
            Collect(typeof(BombItem));
            Collect(typeof(OneUPItem));
            Assert.Equal(8f, p.bombCount);
        }
    }
}
