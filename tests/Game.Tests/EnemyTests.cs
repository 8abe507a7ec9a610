/*
 * Plays enemies, movers and bosses in the stage and asserts only on what they leave behind:
 * positions, fired bullets, score, dropped items, spell-card counters, registered colliders and
 * scheduled work. Each test loads the stage, builds prefabs whose private fields are set by name,
 * spawns clones and advances with Step or StageScene.StepUntil, which returns the number of frames
 * taken. Expected scores follow from the helper values and the asserts: 500 for each enemy kill
 * and 10 for each hit.
 */
using System.Collections.Generic;
using System.Linq;
using CollisionDetection;
using EnemyClass;
using EnemyMove;
using Shot;
using UnityEngine;
using Xunit;
using static Game.Tests.EnemyScene;

namespace Game.Tests
{
    /// <summary>
    /// Enemies, their movers, bosses with spell cards and teardown, run by the stage's tick (fixed
    /// step 0.0166 s) in scene "Stage" with an empty timeline.
    /// </summary>
    public class EnemyTests : EngineTest
    {
        /// <summary>
        /// The enemy manager's live list; an entry goes when its enemy dies, leaves its range or is
        /// cleared because a boss has arrived.
        /// </summary>
        static List<EnemyBase> enemies { get { return EnemyManager.Instance.enemyList; } }

        /// <summary>
        /// A drop holding the given number of copies of one power item tagged "Item", so Items
        /// counts what it leaves behind.
        /// </summary>
        static GameObject Drop(int items)
        {
            var item = Prefab("Power", "Item");
            item.AddComponent<Item.PowerItem>();
            var drop = Prefab("Drop");
            Add<Drop>(drop, "m_dropItemsPrefab", Enumerable.Repeat(item, items).ToArray());
            return drop;
        }

        /// <summary>A weapon prefab: a trigger firing still bullets ("B_Gun") every 0.25 s.</summary>
        static GameObject Weapon(string name = "Weapon", GameObject parent = null)
        {
            var weapon = Prefab(name, "Untagged", parent);
            // A bullet speed of 0 keeps each bullet where it was fired, so its position can be
            // asserted.
            Add<TriggerObject>(weapon, "m_shot", Add<ShotObject>(weapon, "m_bulletPrefab", Named("Gun"), "m_bulletSpeed", F(0)), "m_shotDelay", F(0.25f));
            return weapon;
        }

        /// <summary>
        /// Extra fields are appended after the life pair and the score 500 pair; the enemy collides
        /// as a radius 0.2 circle on layer "Enemy".
        /// </summary>
        static GameObject EnemyPrefab(float life, params object[] fields)
        {
            var enemy = Prefab("Enemy", "Enemy");
            Add<Enemy>(enemy, With(new object[] { "m_life", life, "m_score", 500 }, fields));
            Circle(enemy, "Enemy", 0.2f);
            return enemy;
        }

        static int Items { get { return GameObject.FindGameObjectsWithTag("Item").Length; } }

        [Fact]
        public void EnemyShootsWithItsWeaponTakesShotsAndDiesWithDropAndScoreOrLeavesAtItsRange()
        {
            Load();
            var enemy = Spawn(EnemyPrefab(3, "m_weaponPrefab", Weapon(), "m_dropItemPrefab", Drop(2)), 0, 0.5f);
            Assert.Equal("Weapon(Clone)", enemy.transform.GetChild(0).name);
            Assert.Single(enemies);
            // 17 frames × 0.0166 ≈ 0.28 s passes the 0.25 s delay once, so exactly one still
            // bullet sits at the enemy.
            Step(17);
            Assert.Equal(new Vector3(0, 0.5f, 0), Assert.Single(Fired("Gun")).position);

            gm.autoShot = true;
            // StepUntil returns the number of frames until the enemy is gone, capped at 60.
            int frames = StageScene.StepUntil(() => !enemy, 60);
            Step();
            Assert.InRange(frames, 5, 12);
            // 500 for the kill, 10 for each of the two hits.
            Assert.Equal(520, gm.score);
            Assert.Equal(2, Items);
            Assert.Empty(enemies);
            Assert.Contains(SoundPlayer.Instance.audioSE.oneShots, c => c.name == "EnemyDeathSE");
            gm.autoShot = false;
            Step(30);
            // The earlier bullet remains, and no new one appears after the death.
            Assert.Single(Fired("Gun"));

            // Moving up out of its range removes the enemy with no score and no drop, and the
            // enemy list ends up empty.
            var leaving = Spawn(EnemyPrefab(3, "m_range", new Vector2(4, 3.6f)), 2, 3.5f);
            Add<Action.MoveBy>(leaving, "m_position", new Vector3(0, 1, 0), "m_time", 1f);
            Assert.InRange(StageScene.StepUntil(() => !leaving, 60), 8, 14);
            Assert.Equal(520, gm.score);
            Assert.Empty(enemies);
        }

        [Fact]
        public void EnemyMovesMoveTheirEnemiesAndStartTheirTriggers()
        {
            Load();
            var center = new GameObject("Center");
            center.transform.position = new Vector3(-1, 1, 0);
            GameObject Mover<T>(params object[] fields) where T : Move
            {
                var go = EnemyPrefab(100);
                Add<T>(go, fields);
                return go;
            }
            // A weapon that waits to be started and then fires once, two frames later.
            TriggerObject Armed(GameObject go)
            {
                var t = Weapon("Gun", go).GetComponent<TriggerObject>();
                StageScene.Set(StageScene.Set(t, "m_enable", new DifficultyParamsBool()), "m_shotDelay", F(0.02f));
                return StageScene.Set(t, "m_oneShot", new DifficultyParamsBool(true, true, true, true));
            }
            // Each vector holds an x, y direction and a time. Moving right 0.5 in 0.5 s means
            // speed 1, after which the enemy moves up.
            var dir = Mover<DirMove>("m_dirAndTimes", new[] { new Vector3(1, 0, 0.5f), new Vector3(0, 1, 0.5f) }, "m_direct", true);
            // Heads to (2, 2) and then to (1, 1), removing itself after the last point; its armed
            // weapon fires after it leaves the first point.
            var point = Mover<PointMove>("m_pointAndTimes", new[] { new Vector3(2, 2, 0.5f), new Vector3(1, 1, 0.5f) }, "m_friction", 4f, "m_autoDestroy", true);
            StageScene.Set(point.GetComponent<PointMove>(), "m_triggers", new[] { Armed(point) });
            // At PI rad/s a quarter turn takes 0.5 s, taking the enemy from above the centre at
            // (-1, 1.5) to the centre's left at (-1.5, 1).
            var rotate = Mover<RotateMove>("m_target", center.transform, "m_rad", 0.5f, "m_speed", Mathf.PI);
            // Moves down 0.5 during the 0.5 s stop, holds for 0.5 s, then returns along (0, 1) to
            // (-2, 2) by about 1.5 s.
            var stop = Mover<StopAndReturnMove>("m_stopTime", 0.5f, "m_waitTime", 0.5f, "m_returnDir", new Vector2(0, 1));
            // Lines up with the player at height 1 after the 1 s wait, then dives toward -0.5; its
            // trigger fires the second Gun bullet.
            var dive = Mover<TargetAttackMove>("m_startHeight", 1f, "m_startWait", 1f, "m_endHeight", -0.5f, "m_triggerTime", 0.3f, "m_endWait", 1f);
            dive.GetComponent<TargetAttackMove>().m_trigger = Armed(dive);
            var turn = Mover<TurnMove>("m_turnTime", 0.5f, "m_turnSpeed", 4f);
            // Each name now holds the spawned clone, so the checks below read live objects.
            dir = Spawn(dir, 0, 2);
            point = Spawn(point, 1, 2);
            rotate = Spawn(rotate, 0, 0);
            stop = Spawn(stop, -2, 2);
            dive = Spawn(dive, 2, 0);
            turn = Spawn(turn, -2, 0);
            // 31 frames ≈ 0.51 s, just past each mover's first 0.5 s phase.
            Step(31);
            Near(0.5f, 2, dir);
            Near(1.9f, 2, point);
            Near(-1, 1.5f, rotate);
            Near(-2, 1.5f, stop);
            Near(-2, -0.5f, turn);
            Step(30);
            // Right for 0.5 s, then up; to the next point, firing on leaving the first; half a turn.
            Near(0.5f, 2.5f, dir);
            Near(1.11f, 1.13f, point);
            Near(1.82f, 1.93f, Assert.Single(Fired("Gun")).gameObject);
            Near(-1.5f, 1, rotate);
            Near(-2, 1.5f, stop);
            // Lined up 1 above the player, then turning from down (0, -1) toward right (1, 0).
            Near(gm.playerTransform.position.x, 1, dive);
            Near(-1.6f, -0.6f, turn);
            Step(30);
            Assert.False(point);
            Near(-2, 2, stop);
            Near(gm.playerTransform.position.x, -0.3f, dive);
            Assert.Equal(2, Fired("Gun").Length);
        }

        /// <summary>A boss (StageScene.Boss) whose cards are spells 3, 4, ... worth 1000 each.</summary>
        static Spellcard[] Cards(GameObject boss)
        {
            var spells = Get<Spellcard[]>(boss.GetComponent<Boss>(), "m_spells");
            // Spell ids 3, 4 and 5 make counts[3], counts[4] and counts[5] the per-card counters
            // that the boss tests read.
            for (int i = 0; i < spells.Length; ++i) StageScene.Set(StageScene.Set(spells[i], "m_spellID", 3 + i), "m_score", 1000);
            return spells;
        }

        /// <summary>A still player bullet of the given attack on the enemy.</summary>
        static void Hit(Component enemy, float attack)
        {
            // A still player bullet at the target's position hits the target within the next
            // frames.
            Spawn(Bullet<Bullet>("PBullet", "m_speed", 0f, "m_isPlayerBullet", true, "m_attack", attack), enemy.transform.position.x, enemy.transform.position.y);
        }

        static string SpellName { get { return Get<UnityEngine.UI.Text>(GameUI.Instance, "m_spellNameText").text; } }

        [Fact]
        public void BossRunsItsSpellCardsInTurnWithTimerBonusCountsAndDeath()
        {
            Load();
            var prefab = StageScene.Boss(false, 6, 100, 7);
            var cards = Cards(prefab);
            StageScene.Set(StageScene.Set(cards[1], "m_invincibility", true), "m_timeLimit", 1f);
            StageScene.Set(cards[2], "m_timeLimit", 1f);
            // Only the first two cards drop anything, one item each, at the boss.
            foreach (var card in cards.Take(2)) StageScene.Set(StageScene.Set(card, "m_dropItemsPrefab", Drop(1)), "m_dropPosition", prefab.transform);
            // The card's weapon waits on the boss, inactive, as a card's shot objects do.
            var weapon = Weapon("Weapon", prefab);
            weapon.SetActive(false);
            StageScene.Set(cards[0], "m_shotObjects", new[] { weapon });
            Spawn(StageScene.Spawner(0, 0, true, prefab).gameObject, 0, 1.5f);
            Step(3);
            var boss = gm.nowBoss;
            var counts = gm.nowDifficultyStageData.spellcard;
            Assert.True(gm.bossFlag && boss);
            Assert.Equal("Stage 2 Card 2", SpellName);
            // After three frames, one tick has been taken off the first card's 2 s limit.
            Assert.Equal(2 - 0.0166f, boss.timeLimit, 4);

            // The first card falls with time left: its score, the time share of it, and four
            // times it for the capture; its weapon goes with it. (The boss's arrival clears
            // bullets for 1 s.)
            Step(63);
            Assert.NotEmpty(Fired("Gun"));
            // The time left when the hit lands, two frames after this read.
            float left = boss.timeLimit - 2 * 0.0166f;
            int score = gm.score;
            Hit(boss, 6);
            Step(2);
            // The gain is 10 for the hit, 1000 for the card, the fraction left of 2 s times 1000,
            // and 4000 for the capture. For example, 1.2 s left gives 10 + 1000 + 600 + 4000 =
            // 5610, allowed to be off by 1 for rounding.
            Assert.InRange(gm.score - score - (10 + 1000 + (int)(left / 2 * 1000) + 4000), -1, 1);
            Assert.Equal(new[] { 1, 1 }, new[] { counts[3].challangeCount, counts[3].clearCount });
            Assert.Equal(1, Items);
            Assert.Equal("Stage 2 Card 3", SpellName);
            Step();
            // No Gun bullet remains one frame after the card falls.
            Assert.Empty(Fired("Gun"));

            // The invincible card takes no damage and ends by time with its score twice, and
            // four times it for the capture.
            score = gm.score;
            Hit(boss, 50);
            Step(2);
            Assert.Equal(100f, boss.GetLife());
            // These 58 frames plus the 2 already stepped come to about 60 × 0.0166 ≈ 1 s, the
            // card's limit.
            Assert.Equal(58, StageScene.StepUntil(() => SpellName == "Stage 3 Card 1"));
            Assert.Equal(new[] { 1, 1, 2 }, new[] { counts[4].challangeCount, counts[4].clearCount, Items });
            Assert.Equal(10 + 2000 + 4000, gm.score - score);

            // The last card times out: counted, no bonus; then the boss dies and is taken away.
            score = gm.score;
            StageScene.StepUntil(() => !boss, 80);
            Assert.False(boss);
            // The last card counts as challenged but not cleared, and its timeout adds no score.
            Assert.Equal(new[] { 1, 0 }, new[] { counts[5].challangeCount, counts[5].clearCount });
            Assert.Equal(score, gm.score);
            Assert.False(gm.bossFlag);
            Assert.Empty(enemies);
            Assert.Contains(SoundPlayer.Instance.audioSE.oneShots, c => c.name == "BossDeathSE");
        }

        static int Colliders(string layer)
        {
            // Counts the colliders registered on a layer; the dictionary indexer throws if the
            // layer was never registered.
            return Get<SortedDictionary<string, CollisionManager.ColliderList>>(CollisionManager.Instance, "m_colliderList")[layer].m_colList.Count;
        }

        [Fact]
        public void DestroyExTearsDownEveryPartOnceChildrenFirst()
        {
            Load();
            // A boss with a twin (a Boss and a collider on one child) and a gun under a plain body.
            var effect = Prefab("DeathEffect", "Respawn");
            var root = StageScene.Boss(false, 5);
            StageScene.Set(root.GetComponent<Boss>(), "m_deathEffectPrefab", effect);
            var twin = Prefab("Twin", "Boss", root);
            twin.transform.localPosition = new Vector3(1, 0, 0);
            Add<Boss>(twin, "m_lastBoss", false, "m_parent", root.GetComponent<Boss>(), "m_deathEffectPrefab", effect);
            Circle(twin, "Enemy", 0.3f);
            var gun = Weapon("Gun", Prefab("Body", "Untagged", root));
            Circle(gun, "Enemy", 0.1f);
            // A baseline of scheduled work, used to show that the spawn adds some and the teardown
            // takes all of it back.
            int scheduled = Scheduler.Instance.Count();
            var boss = Spawn(root, -1, 1);
            Step(3);
            // The twin and the gun each add a collider, making three in total; the two Boss
            // components are the two enemies.
            Assert.Equal(3, Colliders("Enemy"));
            Assert.Equal(2, enemies.Count);
            Assert.True(Scheduler.Instance.Count() > scheduled);

            MonoBehaviourEx.DestroyEx(boss);
            var body = boss.transform.GetChild(boss.transform.childCount - 1).gameObject;
            // The body and the gun under it are deactivated at once, before any frame runs.
            Assert.False(body.activeSelf || body.transform.GetChild(0).gameObject.activeSelf);
            var effects = GameObject.FindGameObjectsWithTag("Respawn");
            Assert.Equal(2, effects.Length);
            // The first effect found sits at the twin's world position: the root's (-1, 1) plus
            // the twin's local (1, 0).
            Assert.Equal(new Vector3(0, 1, 0), effects[0].transform.position);
            Step();
            // One frame later, every collider, enemy entry and scheduled item from the boss is
            // gone.
            Assert.Equal(0, Colliders("Enemy"));
            Assert.Empty(enemies);
            Assert.Equal(scheduled, Scheduler.Instance.Count());
        }

        [Fact]
        public void EnemyIsUnhurtWhileInvincibleDiesSilentlyWhenABossComesAndDiesOnThePlayer()
        {
            Load();
            var drop = Drop(1);
            var shy = Spawn(EnemyPrefab(1, "m_invincibilityTime", 0.5f, "m_dropItemPrefab", drop), 1, 1).GetComponent<Enemy>();
            var guard = Spawn(EnemyPrefab(1, "m_bossEnemy", true), -1, 1);
            var plain = Spawn(EnemyPrefab(1, "m_dropItemPrefab", drop), -1.5f, 1);
            Step(2);
            Hit(shy, 5);
            Step(2);
            // The hit scores but hurts nothing; after 0.5 s it kills.
            Assert.Equal(new[] { 1f, 10 }, new[] { shy.life, gm.score });
            Step(30);
            Hit(shy, 5);
            Step(2);
            Assert.False(shy);
            // 10 + 10 for the two hits plus 500 for the kill, and one item from the drop.
            Assert.Equal(new[] { 520, 1 }, new[] { gm.score, Items });

            gm.bossFlag = true;
            Step(2);
            // A boss arriving removes the plain enemy without score or drop, while the enemy
            // marked as a boss enemy stays.
            Assert.False(plain);
            Assert.True(guard);
            Assert.Equal(new[] { 520, 1 }, new[] { gm.score, Items });
            gm.bossFlag = false;

            // Spawned at the player's height on x 0, where the player waits. The collision kills
            // it for 500 plus its drop, with no hit bonus, and costs the player one of its 3
            // lives.
            var rammer = Spawn(EnemyPrefab(1, "m_dropItemPrefab", drop), 0, gm.playerTransform.position.y);
            Step(3);
            Assert.False(rammer);
            Assert.Equal(new[] { 1020, 2 }, new[] { gm.score, Items });
            StageScene.StepUntil(() => gm.player.life < 3, 40);
            Assert.Equal(2f, gm.player.life);
        }

        [Fact]
        public void BossCaptureIsLostOnAHitCountsHideInAReplayAndATwinSharesTheParentsLife()
        {
            Load(GameManager.DifficultyMode.Extra);
            var prefab = StageScene.Boss(false, 5, 5, 5);
            Cards(prefab);
            StageScene.Set(prefab.GetComponent<Boss>(), "m_normalSpellCount", 2);
            var twin = Prefab("Twin", "Boss", prefab);
            twin.transform.localPosition = new Vector3(1, 0, 0);
            Add<Boss>(twin, "m_lastBoss", false, "m_parent", prefab.GetComponent<Boss>());
            Circle(twin, "Enemy", 0.2f);
            Spawn(StageScene.Spawner(0, 0, true, prefab).gameObject, 0, 1.5f);
            Step(3);
            var boss = gm.nowBoss;
            var other = enemies.OfType<Boss>().Single(b => b != boss);
            var counts = gm.nowDifficultyStageData.spellcard;
            // Extra plays the Normal count of cards.
            Assert.Equal(2, boss.nowSpellCount);

            // Once the arrival's bullet clear is over, a bullet hits the player.
            Step(60);
            // A still enemy bullet placed on the player hits the player during the boss's first
            // card.
            Spawn(Bullet<Bullet>("EBullet", "m_speed", 0f), 0, gm.playerTransform.position.y);
            Step(2);
            int score = gm.score;
            // Hitting the twin with 5 ends the card, because the twin shares the parent's life;
            // the player's earlier hit voids the capture.
            Hit(other, 5);
            Step(3);
            Assert.Equal(new[] { 1, 0, 1 }, new[] { counts[3].challangeCount, counts[3].clearCount, boss.nowSpellCount });
            // The gain is 10 + 1000 plus a time share of up to 1000, with no 4000 for a capture.
            Assert.InRange(gm.score - score, 1010, 2010);

            gm.replayFlag = true;
            // In a replay the last card is not counted, and with one card left both the boss and
            // its twin die.
            Hit(boss, 5);
            Step(3);
            Assert.Equal(new[] { 0, 0 }, new[] { counts[4].challangeCount, counts[4].clearCount });
            Assert.False(boss || other);
        }
    }
}
