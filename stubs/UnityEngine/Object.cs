// Plain stand-in for the Unity engine, written for this game; not Unity's code.
// Objects, components and behaviours: lifetime, cloning, lookup and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name;
        internal bool m_destroyed;

        public string name
        {
            get { var c = this as Component; return c != null && (object)c.m_gameObject != null ? c.m_gameObject.name : m_name; }
            set { var c = this as Component; if (c != null && (object)c.m_gameObject != null) c.m_gameObject.name = value; else m_name = value; }
        }

        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation, true);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, Vector3.zero, Quaternion.identity, false);
        }

        public static void Destroy(Object obj) { Host.Destroy(obj, -1); }
        public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Here the root of a child object is kept across loads, while Unity keeps only root
            // objects and warns when given a child.
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        /// <summary>
        /// Only components on active GameObjects are searched, so a type that is not a Component is
        /// never found; Unity also returns other loaded objects, such as a ScriptableObject.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_started;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
    }

    /// <summary>
    /// Unlike Unity's Behaviour, this one has no enabled flag, so a behaviour cannot be switched
    /// off on its own.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_frame;
        internal bool m_done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine();
            co.m_stack.Push(routine);
            m_coroutines.Add(co);
            Host.Advance(this, co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_dontDestroyOnLoad;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = new Transform();
            Attach(m_transform);
            if (!asset) Host.Register(this);
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public Transform transform { get { return m_transform; } }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            if (value) Host.AwakeTree(this);
            else Host.StopCoroutinesTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(m_transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(m_transform);
                m_components[m_components.IndexOf(m_transform)] = rt;
                rt.m_gameObject = this;
                m_transform.m_destroyed = true;
                m_transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.AwakeTree(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components)
                if (c is T t && !c.m_destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_components)
                if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed) continue;
                received |= Host.Invoke(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// Here an undefined tag finds nothing, in this method and in FindGameObjectsWithTag,
        /// whereas Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Host.SceneObjects())
                if (go.m_tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Host.SceneObjects())
                if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    // Instantiate: copies an object with its children and components. Fields that Unity would
    // serialize (public or [SerializeField]) are copied; references to parts of the original point
    // at the copy's own parts; other fields keep what the new component's initializers give.
    static class Cloner
    {
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool place)
        {
            var comp = original as Component;
            var srcRoot = comp != null ? comp.gameObject : original as GameObject;
            // Anything that is neither a GameObject nor a Component comes back as the same object,
            // not a copy; Unity's Instantiate also copies other objects, such as a
            // ScriptableObject.
            if (srcRoot == null) return original;

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var dstRoot = CloneTree(srcRoot, null, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    CopyFields(src, pair.Value, src.GetType(), map);
                    FillNulls(pair.Value);
                }
            }
            dstRoot.name = srcRoot.name + "(Clone)";
            dstRoot.transform.position = place ? position : srcRoot.transform.position;
            dstRoot.transform.rotation = place ? rotation : srcRoot.transform.rotation;
            Host.AwakeTree(dstRoot);
            return comp != null ? (Object)map[comp] : dstRoot;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, false);
            dst.tag = src.tag;
            dst.m_activeSelf = src.m_activeSelf;
            map[src] = dst;
            if (src.transform is RectTransform) dst.AddComponent(typeof(RectTransform));
            dst.transform.CopyPose(src.transform);
            map[src.transform] = dst.transform;
            if (parent != null) dst.transform.Link(parent);
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
            }
            for (int i = 0; i < src.transform.childCount; ++i)
                CloneTree(src.transform.GetChild(i).gameObject, dst.transform, map);
            return dst;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            // The stand-in's own types keep all their state.
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        // As a loaded scene or prefab gives them: a serialized string, array, list or [Serializable]
        // class that holds nothing is empty, never null.
        internal static void FillNulls(object target, int depth = 0)
        {
            if (depth > 8) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                var value = f.GetValue(target);
                var ft = f.FieldType;
                if (value == null)
                {
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && (ft.Attributes & TypeAttributes.Serializable) != 0
                             && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) value = Activator.CreateInstance(ft);
                    else continue;
                    f.SetValue(target, value);
                }
                if (!ft.IsValueType && !(value is Object) && !(value is string) && (value.GetType().Attributes & TypeAttributes.Serializable) != 0
                    && !(value is System.Collections.IEnumerable)) FillNulls(value, depth + 1);
            }
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(type))
            {
                object value;
                if (CloneValue(f.GetValue(src), f.FieldType, map, 0, out value)) f.SetValue(dst, value);
            }
        }

        static bool CloneValue(object value, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) result = mapped;
                return true;
            }
            if (depth > 8) return false;
            if (value is Array arr)
            {
                var et = arr.GetType().GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; ++i)
                    if (CloneValue(arr.GetValue(i), et, map, depth + 1, out var v)) copy.SetValue(v, i);
                result = copy;
                return true;
            }
            var vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                    list.Add(CloneValue(item, et, map, depth + 1, out var v) ? v : null);
                result = list;
                return true;
            }
            if (vt.IsValueType) return true;
            if ((vt.Attributes & TypeAttributes.Serializable) == 0 || typeof(Delegate).IsAssignableFrom(vt)) return false;
            var obj = Activator.CreateInstance(vt, true);
            CopyFields(value, obj, vt, map);
            result = obj;
            return true;
        }
    }
}
