/*
 * Tests for bullets, shots, triggers, areas and collision in the "Stage" scene. Numeric parameters
 * are given per difficulty slot as four values, so F(1, 2, 3, 4) reads 3 on Hard and 4 on Extra.
 * Each test spawns objects, steps the fixed 0.0166 s tick and then reads the spawned bullets back
 * by the name given to their prefab, comparing their angles, positions and speeds with values
 * worked out from those steps.
 */
using System.Collections.Generic;
using System.Linq;
using CollisionDetection;
using EnemyClass;
using Shot;
using UnityEngine;
using Xunit;
using static Game.Tests.EnemyScene;

namespace Game.Tests
{
    /// <summary>
    /// Triggers, shots, bullets, areas and collision run by the stage's tick (fixed step 0.0166 s)
    /// in scene "Stage" with an empty timeline.
    /// </summary>
    public class BulletTests : EngineTest
    {
        /// <summary>
        /// A plain shot whose bullets have speed 0 in every slot and carry the given name, so Fired
        /// can find them and their places stay put.
        /// </summary>
        static ShotObject NamedShot(string name)
        {
            return Spawn(Shot<ShotObject>(Named(name), "m_bulletSpeed", F(0)), 0, 0);
        }

        /// <summary>
        /// Twenty trigger kinds at separate grid points on Extra, stepped 62 frames while the
        /// static freeze flag is recorded each frame; the grid point tells each trigger's bullets
        /// apart.
        /// </summary>
        [Fact]
        public void TriggersFireAtTheirDelaysAndAnglesReadingTheLastSlotOnExtra()
        {
            Load(GameManager.DifficultyMode.Extra);
            var target = new GameObject("Target") { tag = "Finish" };
            target.transform.position = new Vector3(1, 3, 0);
            // A speed-0 parent bullet turned to 90 degrees; TriggerBullet fires along it, 90 + 40
            // = 130.
            var parent = Spawn(Bullet<Bullet>("EBullet", "m_speed", 0f), -1, 3).GetComponent<Bullet>();
            parent.shotAngle = 90;
            var seq = new[] { NamedShot("SeqA"), NamedShot("SeqB") };
            var rapid = new object[] { "m_rapidCount", I(3, 3, 3, 3), "m_rapidDelay", F(0.05f) };
            var wave = new object[] { "m_waveAngle", F(10), "m_waveSpeed", F(0.5f) };
            var screw = new object[] { "m_screwSpeed", F(90), "m_screwRad", F(0.5f) };
            Trigger<TriggerObject>(-2, 3, "m_firstWaitTime", F(0.2f), "m_angleShift", F(5));
            Trigger<TriggerBullet>(-1, 3, "m_parentBullet", parent);
            Trigger<TriggerRandomAngle>(0, 3, "m_maxRange", F(0, 0, 0, 10), "m_minRange", F(0, 0, 0, -10));
            Trigger<TriggerRandomPosition>(1, 3, "m_rangeX", F(0, 0, 0, 0.5f), "m_rangeY", F(0, 0, 0, 0.5f));
            Trigger<TriggerRapid>(2, 3, With(rapid, "m_rapidAngleShift", F(1, 2, 3, 4), "m_speedLag", F(0, 0, 0, 1)));
            Trigger<TriggerRapidRandomAngle>(-2, 2, With(rapid, "m_maxRange", F(0, 0, 0, 10), "m_minRange", F(0, 0, 0, -10)));
            Trigger<TriggerRapidRandomPosition>(-1, 2, With(rapid, "m_rangeX", F(0.5f), "m_rangeY", F(0.5f), "m_randomAngle", I(0, 0, 0, 10)));
            Trigger<TriggerRapidSequence>(0, 2, With(rapid, "m_shotObjects", seq, "m_sequenceType", TriggerRapidSequence.SequenceType.Type2));
            Trigger<TriggerRapidTarget>(1, 2, With(rapid, "m_targetTag", "Finish"));
            Trigger<TriggerRapidWave>(2, 2, With(rapid, wave));
            Trigger<TriggerScrew>(-2, 1, screw);
            Trigger<TriggerScrewEx>(-1, 1, With(screw, "m_addRad", F(1), "m_maxRad", F(2)));
            Trigger<Byakuren_Trigger_No01>(0, 1, With(screw, "m_changeTime", 0.5f, "m_changeDelay", 0.1f));
            Trigger<TriggerSequence>(1, 1, "m_shotObjects", seq);
            Trigger<TriggerStaticPosition>(2, 1, "m_shotPosition", new Vector2(3, 3), "m_XSync", true);
            Trigger<TriggerTarget>(-2, 0);
            Trigger<TriggerTargetFront>(-1, 0, "m_offset", new Vector2(0, 0.5f));
            Trigger<TriggerTargetPosition>(0, 0, "m_targetTag", "Finish");
            Trigger<TriggerWave>(1, 0, wave);
            Trigger<TriggerPerfectFreeze>(2, 0, "m_rapidCount", F(3), "m_rapidDelay", F(0.05f), "m_freezeTime1", F(0.2f), "m_freezeTime2", F(0.2f), "m_minRange", F(0, 0, 0, 90), "m_maxRange", F(0, 0, 0, 90));
            var frozen = new List<bool>();
            // Collected each frame so the freeze can be checked as a single on-then-off run at the
            // end.
            for (int i = 0; i < 62; ++i) { Step(); frozen.Add(PFBullet.Freeze); }

            // 0.2 s apart (13 frames); the first wait (0.2 s) only before the first.
            Assert.Equal(new[] { 40f, 45, 50 }, Angles(Fired("TriggerObject")));
            // The parent's 90 plus the same 40 base the other triggers use.
            Assert.Equal(new[] { 130f, 130, 130, 130 }, Angles(Fired("TriggerBullet")));
            var random = Angles(Fired("TriggerRandomAngle"));
            // Extra's range is ±10 around 40, so all four lie in 30..50, and the test expects four
            // different draws.
            Assert.True(random.Length == 4 && random.All(a => a >= 30 && a <= 50) && random.Distinct().Count() == 4);
            // ±0.5 on both axes around (1, 3) keeps each bullet within √0.5 ≈ 0.707 of it.
            Assert.All(Fired("TriggerRandomPosition"), b => Assert.InRange(Vector2.Distance(b.position, new Vector2(1, 3)), 0.01f, 0.71f));
            // Bursts of three 0.05 s apart, the speed lag undone after each burst.
            var burst = Fired("TriggerRapid");
            Assert.Equal(new[] { 40f, 44, 48, 52, 56, 60 }, Angles(burst));
            Assert.Equal(new[] { 0f, 1, 2, 0, 1, 2 }, burst.Select(b => b.speed));
            // One random offset for each burst.
            var turned = Angles(Fired("TriggerRapidRandomAngle"));
            // Bullets 0 and 2 share burst one's offset and 3 and 5 share burst two's; the two
            // bursts differ.
            Assert.True(turned[0] == turned[2] && turned[3] == turned[5] && turned[0] != turned[3] && turned.All(a => a >= 30 && a <= 50));
            var placed = Fired("TriggerRapidRandomPosition");
            // Same idea for places: one random point per burst, and a new random angle per burst.
            Assert.True(Vector2.Distance(placed[0].position, placed[2].position) < 1e-4f && Vector2.Distance(placed[0].position, placed[3].position) > 0.01f && placed[0].shotAngle != placed[3].shotAngle);
            Assert.Equal(new[] { 130f, 130, 130, 130, 130, 130 }, Angles(Fired("TriggerRapidTarget")));
            Assert.Equal(new[] { 45f, 50, 45, 45, 50, 45 }, Angles(Fired("TriggerRapidWave")));
            // The sequences take turns with their two shots: three each from (0, 2), two each from (1, 1).
            Assert.Equal(new[] { 3, 3, 2, 2 }, new[] { ("SeqA", 2f), ("SeqB", 2f), ("SeqA", 1f), ("SeqB", 1f) }.Select(p => Fired(p.Item1).Count(b => b.position.y == p.Item2)));
            // The wave adds 0, +5, 0 and −5 to 40 in turn.
            Assert.Equal(new[] { 45f, 50, 45, 40 }, Angles(Fired("TriggerWave")));
            // The screw circles its first position at 90 degrees a second and shoots along it.
            var orbit = Fired("TriggerScrew");
            // Each shot comes 13 frames after the last, so the screw has turned 13 × 0.0166 × 90 =
            // 19.42 degrees per shot, starting from 40 + 19.42.
            Assert.Equal(new[] { 59.42f, 78.84f, 98.27f, 117.69f }, Angles(orbit));
            // The first bullet sits on a 0.5 radius circle round the trigger's start (−2, 1) at
            // 19.42 degrees.
            Near(-2 + 0.5f * Mathf.Cos(19.42f * Mathf.Deg2Rad), 1 + 0.5f * Mathf.Sin(19.42f * Mathf.Deg2Rad), orbit[0], 0.01f);
            Assert.InRange(Vector2.Distance(Fired("TriggerScrewEx")[3].position, new Vector2(-1, 1)), 1.2f, 1.4f);
            Assert.Equal(7, Fired("Byakuren_Trigger_No01").Length);
            // With m_XSync the x comes from the trigger (2) and only the y from the set position
            // (3).
            Near(2, 3, Fired("TriggerStaticPosition")[0]);
            var player = gm.playerTransform.position;
            // Aim from the trigger at (−2, 0) to the player, plus the same 40.
            Assert.Equal(Bullet.GetAimAngle(new Vector2(-2, 0), player) + 40, Fired("TriggerTarget")[0].shotAngle, 3);
            Near(player.x, player.y + 0.5f, Fired("TriggerTargetFront")[0]);
            Near(1, 3, Fired("TriggerTargetPosition")[0]);
            // Perfect freeze: a burst, the freeze 0.2 s later, the thaw 0.2 s after that.
            Assert.Equal(new[] { 90f, 90, 90 }, Angles(Fired("TriggerPerfectFreeze")));
            // Keeping only the frames where the flag changes leaves false, true, false: the freeze
            // came on once and went off once.
            Assert.Equal(new[] { false, true, false }, frozen.Where((f, i) => i == 0 || f != frozen[i - 1]));
        }

        /// <summary>
        /// Target triggers with no target yet must keep looking and fire once one appears; the
        /// column shot must fire even though no object with its safety tag exists.
        /// </summary>
        [Fact]
        public void TargetTriggersLookForAMissingTargetAgainAndTheColumnShotFiresWithoutItsSafetyObject()
        {
            Load();
            Trigger<TriggerRapidTarget>(0, 2, "m_targetTag", "Finish", "m_rapidCount", I(3, 3, 3, 3), "m_rapidDelay", F(0.05f));
            Trigger<TriggerTargetPosition>(0, 0, "m_targetTag", "Finish");
            // No "Finish" object exists yet, so the column shot fires its two bullets without a
            // safety object.
            Spawn(Shot<RandomPositionShotH>(Named("Column"), "m_shotCount", I(2, 2, 2, 2)), 0, 0).Fire(Vector2.zero, 0);
            Assert.Equal(2, Fired("Column").Length);
            Step(20);
            // The target appears 20 steps in; the next 30 steps give the triggers time to find it.
            new GameObject("Target") { tag = "Finish" }.transform.position = new Vector3(1, 3, 0);
            Step(30);
            Assert.Equal(new[] { 65f, 65, 65 }, Angles(Fired("TriggerRapidTarget")));
            Near(1, 3, Assert.Single(Fired("TriggerTargetPosition")));
        }

        /// <summary>
        /// On Hard each shot reads the third value of its slots; the helper fires a shot at (0, 1),
        /// turned 30 degrees, a set number of volleys and keeps the bullets named after its type.
        /// </summary>
        [Fact]
        public void ShotsMakeTheirBulletsInTheirShapesFromTheDifficultySlot()
        {
            Load(GameManager.DifficultyMode.Hard);
            // The safety object for the random position shots, placed right at the firing point.
            new GameObject("Safe") { tag = "Finish" }.transform.position = new Vector3(0, 1, 0);
            var made = new Dictionary<string, Bullet[]>();
            void Fire<T>(float angle, int volleys, params object[] fields) where T : ShotObject
            {
                var shot = Spawn(Shot<T>(Named(typeof(T).Name), fields), 0, 1);
                shot.transform.rotation = Quaternion.Euler(0, 0, 30);
                for (int i = 0; i < volleys; ++i) shot.Fire(new Vector2(0, 1), angle);
                made[typeof(T).Name] = Fired(typeof(T).Name);
            }
            var ring = new object[] { "m_radius", F(0.5f) };
            Fire<ShotObject>(10, 1, "m_bulletSpeed", F(1, 2, 3, 4), "m_accel", F(0, 0, 1, 0), "m_maxSpeed", F(0, 0, 5, 0), "m_reflectCount", I(0, 0, 2, 0), "m_id", 7);
            Fire<CircleShot>(0, 1, With(ring, "m_shotCount", I(1, 2, 4, 8), "m_angleOffset", F(0, 0, 10, 0)));
            Fire<CircleShot2>(0, 1, With(ring, "m_shotCount", I(1, 2, 4, 8)));
            Fire<CircleShotEx>(0, 1, With(ring, "m_shotCount", I(1, 2, 2, 8), "m_shotCount2", I(1, 1, 3, 1), "m_angleShift2", F(0.1f)));
            Fire<CircleCircleShot>(0, 1, With(ring, "m_shotCount1", I(1, 1, 2, 1), "m_shotCount2", I(1, 1, 2, 1)));
            Fire<XWayShot>(-90, 2, "m_shotCount", I(1, 1, 3, 1), "m_range", F(0, 0, 60, 0), "m_addShotCount", I(0, 0, 2, 0), "m_maxAddShotCount", I(0, 0, 9, 0), "m_addRange", F(0, 0, 30, 0), "m_maxAddRange", F(0, 0, 100, 0));
            Fire<RandomAngleShot>(0, 1, With(ring, "m_shotCount", I(1, 1, 3, 1), "m_minRange", F(0, 0, 90, 0), "m_maxRange", F(0, 0, 180, 0)));
            Fire<RandomPositionShot>(0, 1, "m_shotCount", I(1, 1, 6, 1), "m_rangeX", F(1), "m_rangeY", F(1), "m_safetyTag", "Finish", "m_space", F(0, 0, 0.5f, 0), "m_angleRange", F(0, 0, 10, 0));
            Fire<RandomPositionShotH>(0, 2, "m_shotCount", I(1, 1, 3, 1), "m_safetyTag", "Finish", "m_density_X", F(0, 0, 1, 0), "m_density_Y", F(0, 0, 0.5f, 0), "m_startX", F(-2), "m_startY", F(1), "m_maxCount", I(1, 1, 4, 1));
            Fire<RandomPositionCircleShot>(0, 1, "m_shotCount", I(1, 1, 3, 1), "m_circleMax", F(90), "m_angleRange", F(0, 0, 5, 0));
            Fire<PolygraphShot>(0, 1);
            Fire<MagicShot>(0, 1);
            Fire<MagicXWayShot>(0, 1, "m_shotCount", I(1, 1, 2, 1), "m_range", F(0, 0, 20, 0));
            Fire<SubTerraneanRose>(0, 1, With(ring, "m_shotCount", I(1, 1, 4, 1)));
            Fire<Byakuren_Shot_No06>(0, 2, "m_positions", new[] { new Vector2(2, 1), new Vector2(0, 0) }, "m_space", 0.5f, "m_angle", 360f, "m_waitTime", 1f);
            Fire<Byakuren_Shot_No07>(0, 2, "m_countUp", 0.5f, "m_range", 60f);
            Fire<NueShot_No01>(0, 1, "m_shotCount", I(1, 1, 4, 1), "m_bulletPrefabArray", new[] { Named("NueShot_No01") });

            var one = made["ShotObject"][0];
            // All third-slot values: angle 10, speed 3, accel 1, max speed 5, two reflections, id
            // 7.
            Assert.Equal(new object[] { 10f, 3f, 1f, 5f, 2, 7 }, new object[] { one.shotAngle, one.speed, one.accel, one.maxSpeed, one.reflectCount, one.id });
            // Four bullets on Hard with a 10 degree offset: 10, 100, 190 and 280.
            Assert.Equal(new[] { 10f, 100, 190, 280 }, Angles(made["CircleShot"]));
            // The first bullet sits on the 0.5 ring at 10 degrees, that is 0.1745 rad.
            Near(0.5f * Mathf.Cos(0.1745f), 1 + 0.5f * Mathf.Sin(0.1745f), made["CircleShot"][0], 0.01f);
            // CircleShot2 spreads the places round the ring but keeps every angle at 0; the second
            // bullet sits at 90 degrees, (0, 1.5).
            Assert.Equal(new[] { 0f, 0, 0, 0 }, Angles(made["CircleShot2"]));
            Near(0, 1.5f, made["CircleShot2"][1]);
            // Two groups 180 apart, three bullets each, stepped 0.1 rad = 5.73 degrees.
            Assert.Equal(new[] { 0f, 5.73f, 11.46f, 180, 185.73f, 191.46f }, Angles(made["CircleShotEx"]));
            Assert.Equal(new[] { 0f, 0, 180, 180 }, Angles(made["CircleCircleShot"]));
            // Three over 60 degrees, then five over 90.
            Assert.Equal(new[] { -120f, -90, -60, -135, -112.5f, -90, -67.5f, -45 }, Angles(made["XWayShot"]));
            Assert.All(made["RandomAngleShot"], b => Assert.InRange(b.shotAngle, 90, 180));
            // Six asked for, five made, and every one lies at least √0.5 from the safety object at
            // (0, 1).
            Assert.Equal(5, made["RandomPositionShot"].Length);
            Assert.All(made["RandomPositionShot"], b => Assert.True(Vector2.Distance(b.position, new Vector2(0, 1)) >= Mathf.Sqrt(0.5f)));
            // Two volleys of three, each near its own column: around x = −2 and around x = −1.
            Assert.Equal(new[] { 3, 3 }, new[] { -2f, -1 }.Select(x => made["RandomPositionShotH"].Count(b => Mathf.Abs(b.position.x - x) <= 1)));
            // Every bullet lies on the unit circle around the firing point.
            Assert.All(made["RandomPositionCircleShot"], b => Assert.Equal(1, Vector2.Distance(b.position, new Vector2(0, 1)), 3));
            // Along its own angle (30) as far away as the player is.
            var player = gm.playerTransform.position;
            float far = Vector2.Distance(player, new Vector2(0, 1));
            Near(Mathf.Cos(0.5236f) * far, 1 + Mathf.Sin(0.5236f) * far, made["PolygraphShot"][0], 0.01f);
            Assert.Single(made["MagicShot"]);
            Assert.Equal(new[] { -10f, 10 }, Angles(made["MagicXWayShot"]));
            Assert.Equal(new[] { 0f, 90, 180, 270 }, Angles(made["SubTerraneanRose"]));
            // Four along the 2 to (2, 1), turning 360 degrees; two along the 1 to (0, 0).
            Assert.Equal(new[] { 0f, 90, 180, 270, -90, 90 }, Angles(made["Byakuren_Shot_No06"]));
            Assert.All(made["Byakuren_Shot_No06"], b => Assert.Equal(1f, b.waitTime));
            // Two volleys, with each bullet's angle set by the count-up and the 60 degree range.
            Assert.Equal(new[] { -180f, 180, -105, 105 }, Angles(made["Byakuren_Shot_No07"]));
            Assert.Equal(4, made["NueShot_No01"].Length);
        }

        /// <summary>
        /// Bullet kinds driven by their own per-frame code, checked at 15, 30, 60 and 90 steps,
        /// then the enemy-bullet clear flag.
        /// </summary>
        [Fact]
        public void BulletsMoveAsTheirCodeSaysLeaveAtTheirRangeAndTheClearTakesEnemyBulletsOnly()
        {
            Load();
            Spawn(Add<Enemy>(Prefab("Foe", "Enemy"), "m_life", 1000f), 2, 2);
            new GameObject("Marker") { tag = "Finish" }.transform.position = new Vector3(-2, 0, 0);
            // Spawns an EBullet of the given kind at speed 1, applies the extra fields and sets
            // its start angle.
            T B<T>(float x, float y, float angle, params object[] fields) where T : Bullet
            {
                var b = Spawn(Bullet<T>("EBullet", With(new object[] { "m_speed", 1f }, fields)), x, y).GetComponent<T>();
                b.shotAngle = angle;
                return b;
            }
            // Accel 4 capped at 2, gravity turning it toward 90, and a range of (1, 4) that
            // removes it once it goes past.
            var plain = B<Bullet>(0, 0, 0, "m_accel", 4f, "m_maxSpeed", 2f, "m_gravity", 90f, "m_gravityAngle", 90f, "m_range", new Vector2(1, 4));
            var homing = B<HomingBullet>(0, 0, 90);
            B<ReflectionBullet>(0, 0, 0, "m_speed", 3f, "m_reflectionRange", new Vector2(1, 1), "m_reflectionX", true, "m_reflectionBulletPrefab", Named("Mirror"));
            B<ReflectionBullet>(0, 0, 30, "m_speed", 3f, "m_reflectionRange", new Vector2(1, 1), "m_reflectionX", true, "m_reflectionY", true, "m_reflectionBulletPrefab", Named("Side"));
            var copy = B<Bullet>(0, 0, 0);
            // The copy takes its parameters from a gravity bullet already at 90, so it too reads
            // 90 after 30 steps.
            copy.CopyParams(B<Bullet>(0, 0, 90, "m_gravity", 90f, "m_gravityAngle", 90f));
            var sine = B<SinWaveBullet>(0, 0, 0, "m_wavePower", 2f);
            // Still at 90 after 30 steps (0.498 s, under its 0.5 s), then it turns to aim at the
            // marker at (−2, 0).
            var change = B<ChangeAngleBullet>(0, 0, 90, "m_changeTime", 0.5f, "m_targetTag", "Finish");
            var random = B<RandomAngleBullet>(0, 0, 90, "m_randomAngleRange", 20);
            var screw = B<ScrewBullet>(0, 1, 0);
            var sweep = B<BBullet>(0, 0, 90, "m_time", 0.5f, "m_waveAngle", 30f);
            var freeze = B<PFBullet>(0, 0, 90);
            var laser = B<LaserBullet>(0, 0, 90, "m_isPlayerBullet", true);
            // The laser follows its parent's x: the pod at 1.2.
            laser.shotParentTransform = Spawn(Prefab("Pod"), 1.2f, 0).transform;
            var shape = B<ShapeBullet>(-1, 1, 0, "m_speed", 0.5f, "m_bulletPrefab", Bullet<Bullet>(), "m_shapeType", ShapeBullet.ShapeType.Rect, "m_shapeBulletCount", 2, "m_shapeSize", 0.4f);
            var ring = B<ByakurenBullet_No10>(1, -0.5f, 90, "m_speed", 0.5f, "m_bulletPrefab", Bullet<Bullet>(), "m_circleObject", new GameObject("Circle"), "m_circleBulletCount", 4, "m_rotateSpeed", 0f, "m_scaleingSpeed", 1f, "m_subScalingSpeed", 0f, "m_maxScale", 0.5f);
            // The rect shape builds its twelve bullets as children at once.
            Assert.Equal(12, shape.transform.childCount);

            // The sweep runs from 120 to 60 in 0.5 s, then back.
            Step(15);
            Assert.Equal(92, sweep.shotAngle, 0);
            Step(15);
            // After 30 steps the speed has reached its cap of 2.
            Assert.Equal(2f, plain.speed);
            Assert.Equal(44.82f, plain.shotAngle, 2);
            Assert.Equal(45, homing.shotAngle, 0);
            Assert.Equal(90, change.shotAngle);
            Assert.Equal(90, copy.shotAngle);
            Assert.Equal(62, sweep.shotAngle, 0);
            // The static flag stops the freeze bullet moving but not turning, as the checks after
            // 30 more steps show.
            PFBullet.Freeze = true;
            var frozenAt = freeze.position;
            Step(30);
            // The plain bullet has passed its range and been removed.
            Assert.False(plain);
            Assert.Equal(Bullet.GetAimAngle(change.position, new Vector2(-2, 0)), change.shotAngle, 0);
            float sway = 0;
            // The sine bullet's angle is the sum of 2 × sin(i × 0.0166) over the 60 frames so far.
            for (int i = 0; i < 60; ++i) sway += Mathf.Sin(i * 0.0166f) * 2;
            Assert.Equal(sway, sine.shotAngle, 2);
            Assert.InRange(screw.shotAngle, 6, 7);
            Assert.Equal(frozenAt, freeze.position);
            Assert.NotEqual(90, freeze.shotAngle);
            // Past the x bounds only, so the mirror copy leaves at 180 − 0 = 180.
            Assert.Equal(180, Assert.Single(Fired("Mirror")).shotAngle, 3);
            // Past the side only, so mirrored off the side only.
            Assert.Equal(150, Assert.Single(Fired("Side")).shotAngle, 3);
            Assert.Equal(1.2f, laser.position.x);
            // The rect's corner (-0.2, 0.2) moves with it, now 0.5 to the right.
            Near(-0.7f, 1.2f, shape.transform.GetChild(0), 0.02f);
            // The ring bullets sit at radius 0.5, the largest the ring is allowed to reach.
            Assert.All(Get<List<Bullet>>(ring, "m_bulletList"), b => Assert.Equal(0.5f, Vector2.Distance(b.position, ring.position), 3));
            Step(30);
            // Within ±20 of its start and no longer at 90.
            Assert.InRange(random.shotAngle, 70, 110);
            Assert.NotEqual(90, random.shotAngle);

            // The clear flag takes every enemy bullet and leaves the player's laser.
            gm.bulletDestroyFlag = true;
            Step();
            Assert.Equal(new Bullet[] { laser }, Bullets());
        }

        /// <summary>
        /// Walls and areas on the Wall layer with Extra's last-slot values: a plain bounce wall, a
        /// bounce wall that swaps the bullet, a change area and a destroy area for id 3.
        /// </summary>
        [Fact]
        public void AreasOnTheWallLayerBounceSwapAndRemoveBulletsReadingTheLastSlotOnExtra()
        {
            Load(GameManager.DifficultyMode.Extra);
            var changed = Named("Changed");
            // Builds each area from a Wall-layer prefab with a 0.2 by 0.5 box collider and places
            // it.
            void Area<T>(float x, float y, params object[] fields) where T : MonoBehaviourEx
            {
                var go = Prefab(typeof(T).Name, "Wall");
                Add<T>(go, fields);
                Add<MyColliderBox2D>(go, "m_layerName", "Wall", "m_size", new Vector2(0.2f, 0.5f));
                Spawn(go, x, y);
            }
            Area<BounceWall>(1.5f, 2, "m_targetTag", "Bullet");
            Area<BounceWall>(1.5f, 1, "m_targetTag", "Bullet", "m_changeBulletPrefab", changed, "m_changeSpeedEnable", true, "m_changeSpeed", F(2, 3, 4, 5));
            Area<BulletChangeArea>(-1.5f, 1, "m_changeBulletPrefab", changed, "m_newSpeed", F(2, 3, 4, 5));
            Area<BulletDestroyArea>(-1.5f, 2, "m_id", 3);
            var bullet = Named("Shot");
            // Bullets get one reflection on Extra and the given id.
            ShotObject Shot(int id) { return Spawn(Shot<ShotObject>(bullet, "m_reflectCount", I(0, 0, 0, 1), "m_id", id), 0, 0); }
            var shot = Shot(3);
            shot.Fire(new Vector2(1, 2), 0);
            shot.Fire(new Vector2(1, 1), 0);
            shot.Fire(new Vector2(-1, 1), 180);
            shot.Fire(new Vector2(-1, 2), 180);
            // Id 2 passes the destroy area, which removes only id 3.
            Shot(2).Fire(new Vector2(-1, 2.1f), 180);
            Step(40);

            // One reflected back off the plain wall (its one bounce spent); of the two through the
            // destroy area only the one with another id is left.
            var left = Fired("Shot");
            Assert.Equal(new[] { 180f, 180 }, Angles(left));
            Assert.Equal(new[] { 3, 2 }, left.Select(b => b.id));
            // The bounced bullet has used its one reflection; the id-2 bullet still has its.
            Assert.Equal(new[] { 0, 1 }, left.Select(b => b.reflectCount));
            // Swapped by the other wall and the change area, at the Extra speed (the last slot).
            Assert.Equal(new[] { 180f, 180 }, Angles(Fired("Changed")));
            Assert.Equal(new[] { 5f, 5 }, Fired("Changed").Select(b => b.speed));
        }

        class Part { public string name; }

        /// <summary>
        /// A turned thin area, square and round bullets, graze and hit on the player, then the
        /// quadtree's candidate pairs.
        /// </summary>
        [Fact]
        public void CollisionTellsBothSidesOfEachOverlapOnTheStageLayersAndTheQuadtreePairsCandidates()
        {
            Load();
            // A thin box turned 45 degrees (2 by 0.2) removing bullets of id 3.
            var area = Prefab("Area", "Wall");
            Add<BulletDestroyArea>(area, "m_id", 3);
            Add<MyColliderBox2D>(area, "m_layerName", "Wall", "m_size", new Vector2(2, 0.2f));
            Spawn(area, 1, 1).transform.rotation = Quaternion.Euler(0, 0, 45);
            var square = Prefab("Square", "Bullet");
            Add<Bullet>(square, "m_speed", 0f);
            Add<MyColliderBox2D>(square, "m_layerName", "EBullet", "m_size", new Vector2(0.1f, 0.1f));
            Bullet Put(GameObject prefab, float x, float y) { var b = Spawn(prefab, x, y).GetComponent<Bullet>(); b.id = 3; return b; }
            var still = Bullet<Bullet>("EBullet", "m_speed", 0f);
            // (1.3, 1.3) lies on the 45-degree line through (1, 1), inside the thin box, so it is
            // removed; (1.6, 1) is off it.
            var onDiagonal = Put(still, 1.3f, 1.3f);
            var offDiagonal = Put(still, 1.6f, 1);
            var boxOnBox = Put(square, 1, 1);
            // A square at (2.2, 1) is beyond the turned box's reach, so it stays.
            var boxApart = Put(square, 2.2f, 1);
            // Circles: a bullet in the graze ring, another on the player.
            var player = gm.playerTransform.position;
            // Placed 0.2 to the side of the player: expected to graze once without a hit.
            var grazing = Put(still, player.x + 0.2f, player.y);
            Step(12);
            Assert.False(onDiagonal || boxOnBox);
            Assert.True(offDiagonal && boxApart && grazing);
            Assert.Equal(1, gm.grazeCount);
            Assert.Equal(3f, gm.player.life);
            var hit = Put(still, player.x, player.y);
            // Steps until the player's life drops, up to 40 frames, then checks the hit bullet is
            // gone and one life is lost.
            StageScene.StepUntil(() => gm.player.life < 3, 40);
            Assert.False(hit);
            Assert.Equal(2f, gm.player.life);

            var tree = new Liner4TreeManager<Part>();
            // Three levels over an 8 by 8 area starting at (0, 0).
            Assert.True(tree.Init(3, 0, 0, 8, 8));
            foreach (var (name, l, t, r, b) in new[] { ("a", 0.5f, 0.5f, 1.5f, 1.5f), ("b", 1f, 1f, 2.5f, 2.5f), ("c", 5f, 5f, 5.5f, 5.5f), ("d", 3.5f, 3.5f, 4.5f, 4.5f), ("f", 6.5f, 0.2f, 6.8f, 0.4f) })
                Assert.True(tree.Regist(l, t, r, b, new ObjectForTree<Part> { obj = new Part { name = name } }));
            Assert.Equal(5, tree.GetAllCollisionList(out var pairs));
            Assert.Equal(new[] { "ab", "ad", "bd", "cd", "df" }, pairs.Select(p => string.Concat(new[] { p.A.name, p.B.name }.OrderBy(n => n))).OrderBy(n => n));
        }

        /// <summary>
        /// Disabled one-shot triggers started through another trigger's chains, a trigger that
        /// destroys its object on Extra, and one that fires along its object's rotation.
        /// </summary>
        [Fact]
        public void TriggersWaitToBeStartedStartOthersAndStopAfterOneShotOrGoWithTheirObject()
        {
            Load(GameManager.DifficultyMode.Extra);
            var once = new DifficultyParamsBool(true, true, true, true);
            var waiting = Trigger<TriggerSequence>(1, 1, "m_enable", new DifficultyParamsBool(), "m_oneShot", once, "m_shotObjects", new[] { NamedShot("Chained") });
            var first = Trigger<TriggerStaticPosition>(1, 2, "m_enable", new DifficultyParamsBool(), "m_oneShot", once, "m_shotPosition", new Vector2(1, 2));
            // Destroys its object on Extra only, and starts the two waiting triggers through its
            // chains.
            var gone = Trigger<TriggerObject>(0, 1, "m_destroyObject", new DifficultyParamsBool(false, false, false, true), "m_chain", waiting, "m_firstChain", first);
            var turned = Trigger<TriggerObject>(-1, 1, "m_syncRotate", true);
            turned.transform.rotation = Quaternion.Euler(0, 0, 120);
            // By step 12 nothing has fired yet and the chained triggers are still idle.
            Step(12);
            Assert.True(gone);
            Assert.Empty(Fired("Chained"));
            Step(2);
            Assert.False(gone);
            Assert.Single(Fired("TriggerObject"), b => b.shotAngle == 40);
            Assert.Single(Fired("TriggerObject"), b => b.shotAngle == 120);
            // Later the one-shot triggers have fired once each, and the turned trigger fires along
            // 120.
            Step(40);
            Assert.Single(Fired("Chained"));
            Assert.Single(Fired("TriggerStaticPosition"));
            Assert.Equal(new[] { 120f, 120, 120, 120 }, Angles(Fired("TriggerObject").Where(b => b.position.x < 0).ToArray()));
        }

        /// <summary>
        /// A bullet with a wait, a player bullet spawned during talk, and a ray that hurts on every
        /// frame of contact.
        /// </summary>
        [Fact]
        public void BulletsWaitBeforeMovingATalkEndsThemOnContactAndARayHurtsEveryFrame()
        {
            Load();
            var foe = Prefab("Foe", "Enemy");
            Circle(foe, "Enemy", 0.2f);
            var target = Spawn(Add<Enemy>(foe, "m_life", 100f), 1, 1);
            // Waits 0.5 s at angle 90: still at y = 0 after 31 steps, about 0.5 up 30 steps later.
            var late = Spawn(Bullet<Bullet>("EBullet", "m_waitTime", 0.5f).GetComponent<Bullet>(), -1, 0);
            late.shotAngle = 90;
            Step(31);
            Assert.Equal(0, late.position.y, 3);
            Step(30);
            Assert.Equal(0.5f, late.position.y, 1);

            var player = Bullet<Bullet>("PBullet", "m_speed", 0f, "m_isPlayerBullet", true, "m_attack", 60f);
            // While talk is on, the player bullet on the enemy is removed and does no damage.
            gm.isTalk = true;
            var talked = Spawn(player, 1, 1);
            Step(3);
            Assert.False(talked);
            Assert.Equal(100, target.life);
            gm.isTalk = false;
            StageScene.Set(StageScene.Set(player.GetComponent<Bullet>(), "m_isRay", true), "m_hitStay", true);
            var ray = Spawn(player, 1, 1);
            Step(3);
            // 60 a second: 60 times the step on each of the three frames it touches, and it stays.
            Assert.True(ray);
            Assert.Equal(100 - 3 * 60 * 0.0166f, target.life, 3);
        }

        /// <summary>
        /// MagicShot tracks its bullets, queues the ones that have left for removal and changes the
        /// rest into the new bullet after its change time.
        /// </summary>
        [Fact]
        public void MagicShotForgetsBulletsThatAreGoneAndChangesTheRestInTime()
        {
            Load();
            var magic = Spawn(Shot<MagicShot>(Bullet<Bullet>(), "m_bulletSpeed", F(3), "m_bulletChangeTime", F(1), "m_newBulletPrefab", Named("New"), "m_newBulletSpeed", F(0.5f)), 0, 1);
            magic.Fire(new Vector2(0, 1), 0);
            // Fired up from y 3.5, this one leaves the play area and is queued for removal.
            magic.Fire(new Vector2(0, 3.5f), 90);
            magic.Fire(new Vector2(0, 1), 180);
            Step(20);
            var tracked = Get<List<Bullet>>(magic, "m_bulletList");
            Assert.Equal(3, tracked.Count);
            Assert.Contains(tracked[1], Get<List<Bullet>>(magic, "m_removeList"));
            Step(45);
            Assert.Empty(tracked);
            // The two left change into "New" bullets, keeping their angles of 0 and 180 and taking
            // speed 0.5.
            Assert.Equal(new[] { 0f, 180 }, Angles(Fired("New")));
            Assert.Equal(new[] { 0.5f, 0.5f }, Fired("New").Select(b => b.speed));
            Assert.Equal(2, Bullets().Length);
        }
    }
}
