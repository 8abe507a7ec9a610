using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from an empty world, fresh game singletons and its own data folder, and
    /// builds the scenes it needs as the scene files would.
    /// </summary>
    public abstract class EngineTest
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        protected readonly string dataPath;

        protected EngineTest()
        {
            Host.Reset();
            foreach (var t in typeof(GameManager).Assembly.GetTypes())
            {
                var b = t.BaseType;
                if (b != null && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                    b.GetField("g_instance", Any).SetValue(null, null);
            }
            Set(typeof(Scene.TitleMenu), "OneTime", true);
            Set(typeof(GameManager), "m_loadBGM", true);
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = dataPath;
        }

        static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new ArgumentException(type + " has no field " + name);
        }

        /// <summary>Sets a field as the inspector would (a type sets a static field).</summary>
        public static void Set(object target, string field, object value)
        {
            var type = target as Type ?? target.GetType();
            Field(type, field).SetValue(target is Type ? null : target, value);
        }

        public static T Get<T>(object target, string field)
        {
            var type = target as Type ?? target.GetType();
            return (T)Field(type, field).GetValue(target is Type ? null : target);
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        protected static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; ++i) Host.Step();
        }

        /// <summary>Steps until the named scene is loaded and its scripts have started.</summary>
        protected static void StepUntilScene(string name, int limit = 600)
        {
            for (int i = 0; i < limit && Host.activeScene != name; ++i) Host.Step();
            Assert.Equal(name, Host.activeScene);
            Host.Step();
        }

        /// <summary>Boots into scene "First" and runs its first frame.</summary>
        protected static void Boot()
        {
            FirstScene.Register();
            Host.LoadScene("First");
            Host.Step();
        }
    }
}
