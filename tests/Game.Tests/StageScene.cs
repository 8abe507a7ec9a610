// Scenes "NowLoading" and "Stage" as their scene files would hold them, built of the project's own
// classes with blank placeholders for art and sound.
//
// Use: StageScene.Boot() (scene "First" with its kept managers, their sound lists holding the clips
// the stage asks for), StageScene.Register(edit) (edit, if given, runs last in the Stage builder and
// may change any field, e.g. StageScene.Set(stage, "m_maxStage", 2)), then
// SceneManager.Instance.ChangeScene("NowLoading") and step frames, or Host.LoadScene("Stage");
// StepUntil(condition), Press("z") (shot / next talk line; "escape" pauses) and PlayThroughBoss()
// drive it.
// The default stage prefab i ("Stage1".."Stage6", "Extra") releases Enemy() twice at 0.1 s, then
// at 1 s a last Boss() with one spell card (life 10, 2 s); m_boss_Prefabs[i] is that same boss.
// Pieces to vary: Enemy(life), Boss(last, lives), Spawner(time, delay, isBoss, prefabs),
// StagePrefab(name, spawners), Player(name, weapon), Ui(name, parent); StageScene.stage and
// .background point at the scene's Scene.Stage and StageBackground once it is built.
// Talk files: Resources XML/Talks/Reimu, Marisa, Satori (Koisi and others use Reimu's).
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using BelriTia;
using CollisionDetection;
using EnemyClass;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    public static class StageScene
    {
        public static Scene.Stage stage;
        public static StageBackground background;

        /// <summary>Sets a serialized field (declared on the type or a base) as the inspector would.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            EngineTest.Set(target, field, value);
            return target;
        }

        /// <summary>Adds a component and sets its serialized fields by name, value, name, value...</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        static GameObject Child(string name, GameObject parent, bool prefab = false)
        {
            var go = prefab ? Host.Prefab(name) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A UI object (RectTransform), in the scene or, with prefab, a prefab part.</summary>
        public static GameObject Ui(string name, GameObject parent = null, bool prefab = false)
        {
            var go = Child(name, parent, prefab);
            go.AddComponent<RectTransform>();
            return go;
        }

        static Text Label(string name, GameObject parent, bool prefab = false) { return Ui(name, parent, prefab).AddComponent<Text>(); }

        static GameObject Icons(string name, GameObject parent, int count)
        {
            var go = Ui(name, parent);
            for (int i = 0; i < count; ++i) Ui(name + i, go);
            return go;
        }

        static MyCollisionCircle2D Collider(GameObject go, string layer, float radius)
        {
            return Add<MyCollisionCircle2D>(go, "m_layerName", layer, "m_radius", radius);
        }

        /// <summary>The First scene, its sound player listing every clip the stage plays.</summary>
        public static void Boot()
        {
            FirstScene.Register();
            Host.LoadScene("First");
            var sound = SoundPlayer.Instance;
            var names = new List<string> { "ExtraBGM", "ExtraBossBGM" };
            for (int i = 1; i <= 6; ++i) { names.Add("Stage" + i + "BGM"); names.Add("Stage" + i + "BossBGM"); }
            foreach (var n in names) (EngineTest.Get<Dictionary<string, AudioClip>>(sound, "m_bgmMap"))[n] = new AudioClip { name = n };
            foreach (var n in "SelectSE ItemGetSE PlayerDeathSE GrazeSE ExtendSE EnemyBombSE BossDeathSE EnemyDeathSE EnemyShot1SE".Split(' '))
                (EngineTest.Get<Dictionary<string, AudioClip>>(sound, "m_seMap"))[n] = new AudioClip { name = n };
            Host.Step();
        }


        /// <summary>An enemy that drifts down (Action.MoveBy) and dies to player shots.</summary>
        public static GameObject Enemy(float life = 1)
        {
            var go = Host.Prefab("Enemy");
            go.tag = "Enemy";
            Add<Enemy>(go, "m_life", life);
            Collider(go, "Enemy", 0.2f);
            Add<MoveBy>(go, "m_position", new Vector3(0, -1, 0), "m_time", 2f);
            return go;
        }

        /// <summary>A boss with one spell card per life given (spell time limit 2 s each).</summary>
        public static GameObject Boss(bool last = true, params float[] lives)
        {
            if (lives.Length == 0) lives = new[] { 10f };
            var go = Host.Prefab("Boss");
            go.tag = "Boss";
            go.transform.position = new Vector3(0, 1.5f, 0);
            var spells = new Spellcard[lives.Length];
            for (int i = 0; i < lives.Length; ++i)
                spells[i] = Add<Spellcard>(Child("Spell" + i, go, true), "m_life", lives[i], "m_timeLimit", 2f,
                    "m_shotObjects", new GameObject[0], "m_moveObjects", new GameObject[0]);
            Add<Boss>(go, "m_lastBoss", last, "m_spells", spells, "m_easySpellCount", lives.Length,
                "m_normalSpellCount", lives.Length, "m_hardSpellCount", lives.Length, "m_lunaticSpellCount", lives.Length);
            Collider(go, "Enemy", 0.3f);
            return go;
        }

        /// <summary>A Spawner (a stage prefab part) releasing the prefabs from spawnTimer >= time, one every delay.</summary>
        public static Spawner Spawner(float time, float delay, bool isBoss, params GameObject[] prefabs)
        {
            var go = Host.Prefab("Spawner");
            go.transform.position = new Vector3(0, 1.5f, 0);
            return Add<Spawner>(go, "m_time", time, "m_delay", delay, "m_isBoss", isBoss, "m_prefabs", prefabs);
        }

        public static GameObject StagePrefab(string name, params Spawner[] spawners)
        {
            var go = Host.Prefab(name);
            foreach (var s in spawners) s.transform.SetParent(go.transform, false);
            return go;
        }

        static GameObject DefaultStage(string name)
        {
            return StagePrefab(name, Spawner(0.1f, 0.1f, false, Enemy(), Enemy()), Spawner(1, 0.02f, true, Boss()));
        }

        static GameObject Shot(Type type)
        {
            var go = Host.Prefab(type.Name);
            go.tag = "Bullet";
            Add<SpriteRenderer>(go);
            Set(go.AddComponent(type), "m_isPlayerBullet", true);
            Collider(go, "PBullet", 0.05f);
            return go;
        }

        /// <summary>A player prefab: PlayerController, its weapon with four units, and the hit, graze and item-area colliders.</summary>
        public static GameObject Player(string name, Type weapon)
        {
            var go = Host.Prefab(name);
            go.tag = "Player";
            var units = new GameObject[4];
            for (int i = 0; i < 4; ++i) units[i] = Child("Unit" + i, go, true);
            var w = (PlayerWeapon.Weapon)go.AddComponent(weapon);
            Set(w, "m_playerTrans", go.transform);
            Set(w, "m_objects", units);
            Set(w, "m_mainBulletPrefab", Shot(typeof(Bullet)));
            Set(w, "m_normalBulletPrefab", Shot(weapon == typeof(PlayerWeapon.MarisaWeaponA) ? typeof(LaserBullet) : typeof(Bullet)));
            Set(w, "m_slowBulletPrefab", Shot(typeof(Bullet)));
            if (weapon == typeof(PlayerWeapon.MarisaWeaponA)) Set(w, "m_colorClamp", new[] { Color.white, Color.yellow });
            var player = Add<PlayerController>(go, "m_weapon", w, "m_slowMoveEffectObj", Child("SlowEffect", go, true));
            Set(w, "m_player", player);
            Collider(go, "Player", 0.05f);
            var graze = Child("Graze", go, true);
            Add<Graze>(graze, "m_grazeEffectPrefab", Host.Prefab("GrazeEffect"));
            Collider(graze, "Graze", 0.3f);
            var area = Child("ItemArea", go, true);
            Add<GetItemArea>(area);
            Collider(area, "ItemArea", 0.6f);
            return go;
        }

        /// <summary>Registers "NowLoading" and "Stage"; edit (if any) runs last in the Stage builder.</summary>
        public static void Register(Action<Scene.Stage> edit = null)
        {
            Host.RegisterScene("NowLoading", () =>
            {
                var canvas = Ui("Canvas");
                Add<Scene.NowLoading>(new GameObject("NowLoading"), "m_canvasObject", canvas, "m_nowLoadingObject", Ui("NowLoading", canvas));
            });
            Host.RegisterScene("Stage", () =>
            {
                new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

                var blackInOut = new GameObject("BlackInOut");
                blackInOut.AddComponent<Animator>();
                blackInOut.AddComponent<StageBlackInOut>();
                var blackIn = Add<ChangeAnimation>(blackInOut, "m_runAction", false, "m_delay", 0f,
                    "m_state", new[] { new ChangeAnimation.State { m_animationName = "BlackIn", m_flag = true } });
                var names = new[] { "Stage1", "Stage2", "Stage3", "Stage4", "Stage5", "Stage6" };
                var fog = new Color[6];
                for (int i = 0; i < 6; ++i) fog[i] = new Color(i / 6f, 0, 0, 1);
                stage = Add<Scene.Stage>(new GameObject("Stage"),
                    "m_stage_Prefabs", Array.ConvertAll(names, DefaultStage),
                    "m_boss_Prefabs", Array.ConvertAll(names, n => Boss()),
                    "m_stageFogColor", fog, "m_extraPrefab", DefaultStage("Extra"), "m_extraFogColor", new Color(0, 0, 1, 1),
                    "m_blackInOut", Add<Sequence>(blackInOut, "m_runAction", false, "m_actions", new ActionBase[] { blackIn }));

                var spawner = new GameObject("PlayerSpawner");
                spawner.transform.position = new Vector3(0, -1.5f, 0);
                Add<PlayerSpawner>(spawner,
                    "m_ReimuPrefab", Player("Reimu", typeof(PlayerWeapon.ReimuWeaponA)),
                    "m_MarisaPrefab", Player("Marisa", typeof(PlayerWeapon.MarisaWeaponA)),
                    "m_SatoriPrefab", Player("Satori", typeof(PlayerWeapon.SatoriWeaponA)),
                    "m_TamaPrefab", Player("Tama", typeof(PlayerWeapon.KoishiWeaponA)));

                var canvas = Ui("Canvas");
                var talk = Ui("Talk", canvas);
                Func<string, string[]> paths = who => Enumerable.Repeat("XML/Talks/" + who, 7).ToArray();
                Add<Talk>(talk, "m_reimu_talkFilePaths", paths("Reimu"), "m_marisa_talkFilePaths", paths("Marisa"),
                    "m_satori_talkFilePaths", paths("Satori"), "m_talkTimeCountText", Label("TimeCount", talk),
                    "m_talkTextObject", Label("TalkText", talk).gameObject, "m_nameTextObject", Label("NameText", talk).gameObject,
                    "m_talkObject", Ui("TalkWindow", talk), "m_talkNextButtonObject", Ui("NextButton", talk),
                    "m_talkImageObject", Ui("TalkImages", talk), "m_leftImageObj", Ui("Left", talk),
                    "m_rightImageObj", Ui("Right", talk), "m_spritePrefab", new GameObject[0]);

                var ui = Ui("GameUI", canvas);
                var gage = Ui("LifeGage", null, true);
                Add<LifeGageCircle>(gage, "m_lifeGageImage", gage.AddComponent<Image>());
                var marker = Ui("BossMarker", null, true);
                marker.AddComponent<BossMarker>();
                var touch = Ui("ScreenTouchPad", ui);
                touch.AddComponent<TouchPad>();
                Add<GameUI>(ui, "m_scoreText", Label("Score", ui), "m_hiScoreText", Label("HiScore", ui),
                    "m_powerText", Label("Power", ui), "m_grazeText", Label("Graze", ui),
                    "m_scoreCountText", Label("ScoreCount", ui), "m_powerCountText", Label("PowerCount", ui),
                    "m_replaySpeedText", Label("ReplaySpeed", ui), "m_spellNameText", Label("SpellName", ui),
                    "m_spellTimeCountText", Label("SpellTime", ui), "m_lifeObject", Icons("Life", ui, 8),
                    "m_bombObject", Icons("Bomb", ui, 8), "m_bossBombObject", Icons("BossBomb", ui, 8),
                    "m_statusBarObject", Ui("StatusBar", ui), "m_dynamicSpaceObject", Ui("DynamicSpace", ui),
                    "m_dynamicSpaceTopObject", Ui("DynamicSpaceTop", ui), "m_movePadObject", Ui("MovePadSpace", ui),
                    "m_buttonsObject", Ui("Buttons", ui), "m_screenTouchPadObject", touch,
                    "m_autoShotButton", Ui("AutoShot", ui).AddComponent<Toggle>(), "m_controllerObject", Ui("Controller", ui),
                    "m_replayUIObject", Ui("ReplayUI", ui), "m_lifeGagePrefab", gage, "m_bossMarkerPrefab", marker, "m_stage", stage);

                var yesNo = Ui("YesNoDialog", null, true);
                Add<YesNoDialog>(yesNo, "m_captionText", Label("Caption", yesNo, true), "m_messageText", Label("Message", yesNo, true));
                var pause = Ui("PauseMenu", null, true);
                pause.AddComponent<PauseMenu>();
                var gameOver = Ui("GameOverMenu", null, true);
                Add<GameOverMenu>(gameOver, "m_continueButton", Ui("Continue", gameOver, true).AddComponent<Button>());
                Add<DialogCreater>(Ui("DialogCreater", canvas), "m_yesNoDialogPrefab", yesNo, "m_pauseMenuPrefab", pause, "m_gameOverMenuPrefab", gameOver);

                var pads = Ui("MovePadCreater", canvas);
                Add<MovePadCreater>(pads, "m_movePadAPrefab", Pad<MovePadA>(), "m_movePadBPrefab", Pad<MovePadB>(), "m_movePadCPrefab", Pad<MovePadC>());

                var back = new GameObject("StageBackground");
                var scenery = new GameObject[7];
                for (int i = 0; i < 7; ++i) { scenery[i] = Child("Scenery" + i, back); scenery[i].SetActive(i == 0); }
                var effects = new[] { Child("Effect0", back), Child("Effect1", back) };
                foreach (var e in effects) e.SetActive(false);
                background = Add<StageBackground>(back, "m_stageObjects", scenery, "m_stageEffects", effects);

                edit?.Invoke(stage);
            });
        }

        static GameObject Pad<T>() where T : MovePad
        {
            var go = Ui(typeof(T).Name, null, true);
            var pad = go.AddComponent<T>();
            if (pad is MovePadB) Set(pad, "m_imageObject", Ui("Arrow", go, true));
            return go;
        }

        /// <summary>Steps frames until done() holds (at most limit frames); returns the frames stepped.</summary>
        public static int StepUntil(Func<bool> done, int limit = 2000)
        {
            int n = 0;
            for (; n < limit && !done(); ++n) Host.Step();
            return n;
        }

        /// <summary>Plays on through the next boss's opening talk and, once it is beaten, its closing talk, pressing "z" through the lines.</summary>
        public static void PlayThroughBoss()
        {
            var gm = GameManager.Instance;
            for (int talk = 0; talk < 2; ++talk)
            {
                StepUntil(() => gm.isTalk);
                for (int line = 0; line < 20 && gm.isTalk; ++line) Press("z");
            }
        }

        /// <summary>Holds a key (by the config's name, e.g. "z") for one frame, then lets go for one.</summary>
        public static void Press(string key)
        {
            Input.SetKey(key, true);
            Host.Step();
            Input.SetKey(key, false);
            Host.Step();
        }
    }
}
