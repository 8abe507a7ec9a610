// The Stage scene (StageScene) set up for the player's jobs: an empty timeline, and player
// prefabs as theirs would hold them (a play area, shots named Main, Normal and Slow, the
// character's bomb, a death drop). Tama's slot holds tamaWeapon.
// Pieces: Bullet(name, type, layer) for shots and bombs, Item(type), Drops(items) (a DropItems,
// one of each per difficulty); Place(prefab, at), EnemyShot(at) and Enemy(at, life, drop) place
// clones at once; Shots(frames) steps frames and counts the player's new shots per frame by name.
using System;
using System.Collections.Generic;
using CollisionDetection;
using Item;
using PlayerBomb;
using PlayerWeapon;
using UnityEngine;

namespace Game.Tests
{
    public static class PlayerScene
    {
        static GameManager gm { get { return GameManager.Instance; } }

        static T Set<T>(T target, string field, object value) { return StageScene.Set(target, field, value); }

        /// <summary>A prefab with the given Bullet class, its collider on layer (radius r).</summary>
        public static GameObject Bullet(string name, Type type, string layer, float r = 0.05f, params object[] fields)
        {
            var go = Host.Prefab(name);
            go.tag = "Bullet";
            go.AddComponent<SpriteRenderer>();
            var b = go.AddComponent(type);
            Set(b, "m_isPlayerBullet", layer != "EBullet");
            for (int i = 0; i < fields.Length; i += 2) Set(b, (string)fields[i], fields[i + 1]);
            Set(Set(go.AddComponent<MyCollisionCircle2D>(), "m_layerName", layer), "m_radius", r);
            return go;
        }

        static GameObject Bomb(Type type, params object[] fields)
        {
            var all = new List<object> { "m_isRay", true, "m_hitStay", true, "m_attack", 60f };
            all.AddRange(fields);
            return Bullet(type.Name, type, "PBullet", 0.5f, all.ToArray());
        }

        public static GameObject Item(Type type)
        {
            var go = Host.Prefab(type.Name);
            go.tag = "Item";
            go.AddComponent(type);
            Set(Set(go.AddComponent<MyCollisionCircle2D>(), "m_layerName", "Item"), "m_radius", 0.05f);
            return go;
        }

        public static GameObject Drops(params Type[] items)
        {
            var go = Host.Prefab("Drops");
            Set(go.AddComponent<DropItems>(), "m_items", Array.ConvertAll(items, t => new DropItems.ItemData
                { m_prefab = Item(t), m_count = new Shot.DifficultyParamsInt(1, 1, 1, 1), m_seedOffset = Array.IndexOf(items, t) }));
            return go;
        }

        /// <summary>A clone of prefab placed at once, as Instantiate places it.</summary>
        public static GameObject Place(GameObject prefab, Vector3 at)
        {
            return (GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
        }

        /// <summary>A still enemy bullet placed at once.</summary>
        public static Bullet EnemyShot(Vector3 at)
        {
            return Place(Bullet("EBullet", typeof(global::Bullet), "EBullet", 0.05f, "m_speed", 0f), at).GetComponent<global::Bullet>();
        }

        /// <summary>An enemy (StageScene.Enemy) placed at once, dropping drop when it dies.</summary>
        public static EnemyClass.Enemy Enemy(Vector3 at, float life, GameObject drop = null)
        {
            var prefab = StageScene.Enemy(life);
            Set(prefab.GetComponent<EnemyClass.Enemy>(), "m_dropItemPrefab", drop);
            return Place(prefab, at).GetComponent<EnemyClass.Enemy>();
        }

        static GameObject Player(string name, Type weapon, GameObject bomb)
        {
            var go = StageScene.Player(name, weapon);
            var w = go.GetComponent<Weapon>();
            foreach (var shot in new[] { "Main", "Normal", "Slow" }) EngineTest.Get<GameObject>(w, "m_" + shot.ToLower() + "BulletPrefab").name = shot;
            var drop = Host.Prefab("DeathDrop");
            Set(drop.AddComponent<Drop>(), "m_dropItemsPrefab", new[] { Item(typeof(PowerItem)), Item(typeof(PowerItem)) });
            Set(Set(Set(go.GetComponent<PlayerController>(), "m_bombPrefab", bomb), "m_deathDropPrefab", drop), "m_moveRangeLeftTop", new Vector2(-2, 2));
            Set(go.GetComponent<PlayerController>(), "m_moveRangeRightBottom", new Vector2(2, -2));
            return go;
        }

        /// <summary>The weapon of Tama's prefab, read at each load.</summary>
        public static Type tamaWeapon;

        /// <summary>Boots, then registers the Stage.</summary>
        public static void Register()
        {
            tamaWeapon = typeof(KoishiWeaponA);
            StageScene.Boot();
            StageScene.Register(s =>
            {
                EngineTest.Get<GameObject[]>(s, "m_stage_Prefabs")[0] = StageScene.StagePrefab("Empty");
                var spawner = (PlayerSpawner)UnityEngine.Object.FindObjectOfType(typeof(PlayerSpawner));
                var huuin = Host.Prefab("MusouHuuinCreator");
                var creator = huuin.AddComponent<MusouHuuinCreator>();
                for (int i = 1; i <= 5; ++i) Set(creator, "m_bullet" + i + "Prefab", Bomb(typeof(MusouHuuin), "m_bulletAngle", i * 1.2566f, "m_lifeTime", 2f));
                Set(spawner, "m_ReimuPrefab", Player("Reimu", typeof(ReimuWeaponA), huuin));
                Set(spawner, "m_MarisaPrefab", Player("Marisa", typeof(MarisaWeaponA), Bomb(typeof(MasterSperk), "m_posOffset", new Vector3(0, 2, 0))));
                Set(spawner, "m_SatoriPrefab", Player("Satori", typeof(SatoriWeaponA), Bomb(typeof(BrainFingerPrint))));
                Set(spawner, "m_TamaPrefab", Player("Tama", tamaWeapon, Bomb(typeof(MobBombA), "m_speed", 3f)));
            });
        }

        /// <summary>Loads the Stage with the character and runs its first frame.</summary>
        public static PlayerController Load(GameManager.Charactor who)
        {
            gm.charactor = who;
            Host.LoadScene("Stage");
            Host.Step();
            return gm.player;
        }

        /// <summary>Steps frames; for each, the player's shots made in it, by prefab name.</summary>
        public static List<Dictionary<string, int>> Shots(int frames)
        {
            var seen = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("Bullet"));
            var list = new List<Dictionary<string, int>>();
            for (int i = 0; i < frames; ++i)
            {
                Host.Step();
                var made = new Dictionary<string, int>();
                foreach (var go in GameObject.FindGameObjectsWithTag("Bullet"))
                {
                    string name = go.name.Replace("(Clone)", "");
                    if (seen.Add(go)) made[name] = made.GetValueOrDefault(name) + 1;
                }
                list.Add(made);
            }
            return list;
        }
    }
}
