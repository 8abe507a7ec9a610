// Plain stand-in for the Unity engine, written for this game; not Unity's code.
// The host's side of the engine: the frame step, scene builders, prefabs and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> s_methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static string s_pendingScene;
        static AsyncOperation s_pendingAsync;
        static int s_building;
        static bool s_endOfFrame;
        static bool s_quitRequested;

        /// <summary>Seconds that one frame lasts before Time.timeScale.</summary>
        public static float frameTime = 1f / 60f;

        /// <summary>True once Application.Quit has ended the game.</summary>
        public static bool hasQuit { get; private set; }

        /// <summary>The name of the scene loaded last.</summary>
        public static string activeScene { get; private set; } = "";

        /// <summary>Registers what a scene holds: the builder makes its objects and sets their fields.</summary>
        public static void RegisterScene(string name, Action builder) { s_builders[name] = builder; }

        /// <summary>Makes a prefab: an object outside the scene that is never woken or updated, only cloned.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        /// <summary>Loads a scene at once, as the player does for the first scene.</summary>
        public static void LoadScene(string name)
        {
            s_pendingScene = name;
            ApplySceneLoad();
        }

        /// <summary>Runs one frame: Start, Update, coroutines, OnGUI, end of frame, destroys, scene loads.</summary>
        public static void Step()
        {
            if (hasQuit) return;
            // Each frame advances time by the fixed frameTime; Unity instead measures the real
            // time that passed between frames.
            Time.Advance(frameTime);
            for (int round = 0; round < 8; ++round)
            {
                bool any = false;
                foreach (var c in Behaviours())
                {
                    if (c.m_started || !c.m_awoken || c.m_destroyed || !c.gameObject.activeInHierarchy) continue;
                    c.m_started = true;
                    any = true;
                    Call(c, "Start");
                }
                if (!any) break;
            }
            foreach (var c in Behaviours())
                if (c.m_started && Alive(c)) Call(c, "Update");
            foreach (var c in Behaviours())
                if (Alive(c)) RunCoroutines(c);
            foreach (var c in Behaviours())
                if (c.m_started && Alive(c)) Call(c, "OnGUI");
            s_endOfFrame = true;
            foreach (var c in Behaviours())
                if (Alive(c)) RunCoroutines(c);
            s_endOfFrame = false;
            EndFrame();
            Input.EndFrame();
        }

        static bool Alive(Component c) { return !c.m_destroyed && c.gameObject.activeInHierarchy; }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in s_objects.ToArray())
                if (!go.m_destroyed) yield return go;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in SceneObjects())
                foreach (var c in go.m_components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        // Awake runs when an object is first active in the scene (deferred while a scene is built).
        internal static void AwakeTree(GameObject go)
        {
            if (s_building > 0 || go.m_isAsset || go.m_destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_awoken || c.m_destroyed || !go.activeInHierarchy) continue;
                c.m_awoken = true;
                // Only Awake is sent in this pass; Unity also sends OnEnable to an enabled
                // behaviour right after its Awake.
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            for (int i = 0; i < go.transform.childCount; ++i)
                AwakeTree(go.transform.GetChild(i).gameObject);
        }

        internal static void StopCoroutinesTree(GameObject go)
        {
            foreach (var c in go.m_components)
                if (c is MonoBehaviour mb) mb.m_coroutines.Clear();
            for (int i = 0; i < go.transform.childCount; ++i)
                StopCoroutinesTree(go.transform.GetChild(i).gameObject);
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = Tuple.Create(type, name + "/" + args);
            if (s_methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
            }
            s_methods[key] = m;
            return m;
        }

        // Calls a message by name (Awake, Start, Update, ...); an exception is logged and play goes on.
        static void Call(Component c, string name)
        {
            var m = Find(c.GetType(), name, 0);
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static bool Invoke(Component c, string name, object value)
        {
            var m = Find(c.GetType(), name, 1) ?? Find(c.GetType(), name, 0);
            if (m == null) return false;
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // Coroutines: a stack of enumerators; a nested IEnumerator runs to its end before its caller goes on.
        internal static void Advance(MonoBehaviour owner, Coroutine co)
        {
            co.m_wait = null;
            while (co.m_stack.Count > 0)
            {
                bool moved;
                try { moved = co.m_stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.m_stack.Clear(); }
                if (!moved)
                {
                    if (co.m_stack.Count > 0) co.m_stack.Pop();
                    continue;
                }
                var y = co.m_stack.Peek().Current;
                if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                co.m_wait = y is WaitForSeconds w ? new Until { time = Time.time + w.m_seconds } : y;
                co.m_frame = Time.frameCount;
                return;
            }
            co.m_done = true;
            owner.m_coroutines.Remove(co);
        }

        sealed class Until { public float time; }

        static bool Ready(Coroutine co)
        {
            var w = co.m_wait;
            if (w is WaitForEndOfFrame) return s_endOfFrame;
            if (s_endOfFrame || co.m_frame >= Time.frameCount) return false;
            if (w is Until until) return Time.time >= until.time;
            if (w is Coroutine other) return other.m_done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunCoroutines(MonoBehaviour mb)
        {
            foreach (var co in mb.m_coroutines.ToArray())
                if (mb.m_coroutines.Contains(co) && Ready(co)) Advance(mb, co);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay < 0 ? float.NegativeInfinity : Time.time + delay));
        }

        static void EndFrame()
        {
            foreach (var pair in s_destroyQueue.ToArray())
            {
                if (pair.Value > Time.time) continue;
                s_destroyQueue.Remove(pair);
                DestroyNow(pair.Key);
            }
            if (s_quitRequested)
            {
                foreach (var c in Behaviours()) Call(c, "OnApplicationQuit");
                foreach (var go in SceneObjects()) if (go.transform.parent == null) DestroyNow(go);
                hasQuit = true;
                return;
            }
            if (s_pendingAsync != null)
            {
                // Progress jumps straight to 0.9 at the end of the first frame. When activation is
                // allowed, the scene is built at that same end of frame and progress is set to 1.
                // Unity's asynchronous load reports progress in between and can take several
                // frames.
                s_pendingAsync.m_progress = 0.9f;
                if (s_pendingAsync.allowSceneActivation)
                {
                    var op = s_pendingAsync;
                    s_pendingAsync = null;
                    s_pendingScene = op.m_scene;
                    ApplySceneLoad();
                    op.m_progress = 1f;
                }
            }
            if (s_pendingScene != null) ApplySceneLoad();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = obj as Component;
                // Objects that are neither a GameObject nor a Component, such as a Material, are
                // only marked destroyed in this stub, whereas Unity frees them.
                if (c == null) { obj.m_destroyed = true; return; }
                // Destroying a Transform here takes its whole GameObject with it; Unity refuses to
                // destroy a Transform and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c.m_awoken && c is MonoBehaviour) Call(c, "OnDestroy");
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
                if (c is MonoBehaviour mb) mb.m_coroutines.Clear();
                return;
            }
            for (int i = go.transform.childCount - 1; i >= 0; --i)
                DestroyNow(go.transform.GetChild(i).gameObject);
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_awoken && c is MonoBehaviour) Call(c, "OnDestroy");
                if (c is MonoBehaviour mb) mb.m_coroutines.Clear();
                c.m_destroyed = true;
            }
            go.transform.Link(null);
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        internal static void LoadScene(string name, AsyncOperation op)
        {
            if (op == null) s_pendingScene = name;
            else { op.m_scene = name; s_pendingAsync = op; }
        }

        // Every object not kept by DontDestroyOnLoad goes; then the scene's builder makes its objects,
        // and they wake once all are made, as a loaded scene's objects do.
        static void ApplySceneLoad()
        {
            string name = s_pendingScene;
            s_pendingScene = null;
            foreach (var go in SceneObjects())
                if (go.transform.parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
            activeScene = name;
            int first = s_objects.Count;
            s_building++;
            try
            {
                if (s_builders.TryGetValue(name, out var build)) build();
            }
            finally { s_building--; }
            var built = s_objects.GetRange(first, s_objects.Count - first);
            foreach (var go in built)
                foreach (var c in go.m_components)
                    if (c is MonoBehaviour) Cloner.FillNulls(c);
            foreach (var go in built)
                AwakeTree(go);
        }

        internal static void Quit() { s_quitRequested = true; }

        /// <summary>Clears every object, scene, queue, time and input state, for a fresh run.</summary>
        public static void Reset()
        {
            foreach (var go in SceneObjects())
                if (go.transform.parent == null) DestroyNow(go);
            s_objects.Clear();
            s_builders.Clear();
            s_destroyQueue.Clear();
            s_pendingScene = null;
            s_pendingAsync = null;
            s_quitRequested = false;
            hasQuit = false;
            activeScene = "";
            frameTime = 1f / 60f;
            Time.Reset();
            Input.Reset();
            Graphics.drawn.Clear();
        }
    }
}
