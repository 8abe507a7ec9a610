// Pieces for the enemy, shot and bullet tests: scene "Stage" (StageScene) with an empty timeline,
// and prefabs of the project's enemy, trigger, shot, bullet and area classes as prefab files would
// hold them. Spawn() instantiates a prefab in play, as a Spawner does.
using System;
using System.Linq;
using System.Reflection;
using CollisionDetection;
using Shot;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static class EnemyScene
    {
        public static GameManager gm { get { return GameManager.Instance; } }

        /// <summary>
        /// Loads "Stage" with nothing on its timeline; the player waits at (0, -1) and does not
        /// shoot; the game's random seed is 1 so that runs repeat; no PFBullet is frozen.
        /// </summary>
        public static void Load(GameManager.DifficultyMode difficulty = GameManager.DifficultyMode.Normal)
        {
            StageScene.Boot();
            StageScene.Register(s => ((GameObject[])typeof(Scene.Stage).GetField("m_stage_Prefabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(s))[0] = Host.Prefab("Empty"));
            gm.difficulty = difficulty;
            Host.LoadScene("Stage");
            Host.Step();
            gm.autoShot = false;
            gm.randomSeed = 1;
            PFBullet.Freeze = false;
        }

        public static T Add<T>(GameObject go, params object[] fields) where T : Component { return StageScene.Add<T>(go, fields); }

        /// <summary>A prefab (or a prefab part under parent) with the tag given.</summary>
        public static GameObject Prefab(string name, string tag = "Untagged", GameObject parent = null)
        {
            var go = Host.Prefab(name);
            go.tag = tag;
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static MyCollider2D Circle(GameObject go, string layer, float radius)
        {
            return Add<MyCollisionCircle2D>(go, "m_layerName", layer, "m_radius", radius);
        }

        /// <summary>A bullet prefab tagged "Bullet" on a layer (an enemy bullet by default).</summary>
        public static GameObject Bullet<T>(string layer = "EBullet", params object[] fields) where T : global::Bullet
        {
            var go = Prefab(typeof(T).Name, "Bullet");
            Add<T>(go, fields);
            Circle(go, layer, 0.05f);
            return go;
        }

        /// <summary>An enemy bullet prefab named "B_" + name, whose bullets Fired(name) finds.</summary>
        public static GameObject Named(string name, params object[] fields)
        {
            var go = Bullet<global::Bullet>("EBullet", fields);
            go.name = "B_" + name;
            return go;
        }

        /// <summary>A shot prefab firing the bullet prefab given.</summary>
        public static T Shot<T>(GameObject bullet, params object[] fields) where T : ShotObject
        {
            var shot = Add<T>(Prefab(typeof(T).Name), fields);
            StageScene.Set(shot, "m_bulletPrefab", bullet);
            return shot;
        }

        /// <summary>
        /// A trigger of type T and the ShotObject it fires, spawned at (x, y): every 0.2 s at the
        /// angles (10, 20, 30, 40), bullets of speed 0 named "B_" + T's name.
        /// </summary>
        public static T Trigger<T>(float x, float y, params object[] fields) where T : TriggerObject
        {
            var go = Prefab(typeof(T).Name);
            var shot = Add<ShotObject>(go, "m_bulletPrefab", Named(typeof(T).Name), "m_bulletSpeed", F(0));
            Add<T>(go, "m_shot", shot, "m_shotDelay", F(0.2f), "m_shotAngle", F(10, 20, 30, 40));
            for (int i = 0; i < fields.Length; i += 2) StageScene.Set(go.GetComponent<T>(), (string)fields[i], fields[i + 1]);
            return Spawn(go, x, y).GetComponent<T>();
        }

        /// <summary>The live bullets made from the prefab named "B_" + name.</summary>
        public static global::Bullet[] Fired(string name)
        {
            return Bullets().Where(b => b.name == "B_" + name + "(Clone)").ToArray();
        }

        public static float[] Angles(global::Bullet[] bullets) { return bullets.Select(b => (float)Math.Round(b.shotAngle, 2)).ToArray(); }

        public static GameObject Spawn(GameObject prefab, float x, float y)
        {
            return (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
        }

        /// <summary>Spawns the prefab that holds the component; returns the clone's.</summary>
        public static T Spawn<T>(T prefab, float x, float y) where T : Component
        {
            return Spawn(prefab.gameObject, x, y).GetComponent<T>();
        }

        public static object[] With(object[] fields, params object[] more) { return fields.Concat(more).ToArray(); }

        /// <summary>The live bullets of the scene, in the order they were made.</summary>
        public static global::Bullet[] Bullets()
        {
            return GameObject.FindGameObjectsWithTag("Bullet").Select(b => b.GetComponent<global::Bullet>()).Where(b => b != null).ToArray();
        }

        /// <summary>Asserts that a position (or the object's) lies within the distance given of (x, y).</summary>
        public static void Near(float x, float y, object at, float within = 0.05f)
        {
            var p = at is GameObject g ? g.transform.position : at is Component c ? c.transform.position : (Vector3)at;
            Assert.True(Vector2.Distance(new Vector2(x, y), p) <= within, "expected (" + x + ", " + y + "), got " + p.x + ", " + p.y);
        }

        public static DifficultyParamsFloat F(float e, float n, float h, float l) { return new DifficultyParamsFloat(e, n, h, l); }

        public static DifficultyParamsFloat F(float all) { return new DifficultyParamsFloat(all, all, all, all); }

        public static DifficultyParamsInt I(int e, int n, int h, int l) { return new DifficultyParamsInt(e, n, h, l); }
    }
}
