// Plain stand-in for the Unity engine, written for this game; not Unity's code.
// Time, input that the host sets, random numbers, logging, the application, resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;

        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            deltaTime = frame * s_timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            deltaTime = 0;
            time = 0;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Escape = 27,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
    }

    // The host sets keys, buttons and axes by name; "down" means held now and not in the last frame.
    public static class Input
    {
        static readonly HashSet<string> s_held = new HashSet<string>();
        static readonly HashSet<string> s_last = new HashSet<string>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static bool multiTouchEnabled { get; set; }

        /// <summary>The characters typed this frame (set by the host, cleared after each frame).</summary>
        public static string inputString { get; set; } = "";

        /// <summary>Holds (or releases) a key by its name, such as "z" or "left shift".</summary>
        public static void SetKey(string name, bool held) { Set("key:" + name, held); }

        /// <summary>Holds (or releases) a button of the input manager, such as "Button1".</summary>
        public static void SetButton(string name, bool held) { Set("button:" + name, held); }

        /// <summary>Sets an axis of the input manager, such as "Horizontal".</summary>
        public static void SetAxisRaw(string name, float value) { s_axes[name] = value; }

        static void Set(string id, bool held) { if (held) s_held.Add(id); else s_held.Remove(id); }

        static bool Down(string id) { return s_held.Contains(id) && !s_last.Contains(id); }

        /// <summary>
        /// A key name that Unity does not know reads as not held here; Unity throws an
        /// ArgumentException for it.
        /// </summary>
        public static bool GetKey(string name) { return s_held.Contains("key:" + name); }
        public static bool GetKeyDown(KeyCode key) { return Down("key:" + KeyName(key)); }
        /// <summary>
        /// A button that was never set reads as released here, whereas Unity throws when the input
        /// manager has no such button.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_held.Contains("button:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return Down("button:" + buttonName); }
        /// <summary>
        /// An axis that was never set reads 0 here; Unity throws for an axis the input manager
        /// lacks.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return s_axes.TryGetValue(axisName, out var v) ? v : 0; }

        public static bool anyKeyDown
        {
            get
            {
                if (inputString.Length > 0) return true;
                foreach (var id in s_held) if (!s_last.Contains(id)) return true;
                return false;
            }
        }

        static string KeyName(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.LeftControl: return "left ctrl";
                case KeyCode.RightControl: return "right ctrl";
                case KeyCode.LeftShift: return "left shift";
                case KeyCode.RightShift: return "right shift";
                case KeyCode.LeftAlt: return "left alt";
                case KeyCode.RightAlt: return "right alt";
                default: return key.ToString().ToLowerInvariant();
            }
        }

        internal static void EndFrame()
        {
            s_last.Clear();
            s_last.UnionWith(s_held);
            inputString = "";
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_last.Clear();
            s_axes.Clear();
            inputString = "";
        }
    }

    // The stand-in's own generator (xorshift128), the same sequence for the same seed.
    public static class Random
    {
        static int s_seed;
        static uint s_x, s_y, s_z, s_w;

        static Random() { seed = Environment.TickCount; }

        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_x = (uint)value;
                s_y = s_x * 1812433253u + 1u;
                s_z = s_y * 1812433253u + 1u;
                s_w = s_z * 1812433253u + 1u;
            }
        }

        static uint Next()
        {
            uint t = s_x ^ (s_x << 11);
            s_x = s_y; s_y = s_z; s_z = s_w;
            s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
            return s_w;
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            float t = (Next() & 0x7FFFFF) / (float)0x7FFFFF;
            return min + (max - min) * t;
        }

        // The maximum is excluded.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() % (uint)(max - min));
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(text);
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every message that Debug writes.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The stack trace passed on is always empty here, while Unity can pass the trace of the
        /// logging call.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        static string s_persistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityGame");

        /// <summary>The folder for the game's own files; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_persistentDataPath); return s_persistentDataPath; }
            set { s_persistentDataPath = value; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                // Every system other than Windows and macOS counts as a Linux player, so Android
                // is never reported.
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>Ends the game at the end of the frame: OnApplicationQuit, then every object goes.</summary>
        public static void Quit() { Host.Quit(); }
    }

    public class TextAsset : Object
    {
        readonly string m_text;

        public TextAsset(string text) { m_text = text; }

        public string text { get { return m_text; } }

        public override string ToString() { return m_text; }
    }

    // Text assets are read from the Resources folder beside the program, by path without extension.
    public static class Resources
    {
        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            // Every file loads as a TextAsset, whatever its type. A path that includes the
            // extension also loads here, though Unity's Resources.Load takes paths without one.
            var file = File.Exists(full) ? full : null;
            if (file == null)
            {
                foreach (var f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*")) { file = f; break; }
            }
            if (file == null) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        /// <summary>
        /// Does nothing here; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
