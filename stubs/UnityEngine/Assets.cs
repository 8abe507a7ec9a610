// Plain stand-in for the Unity engine, written for this game; not Unity's code.
// Attributes, yield instructions, scene loading, and rendering and audio classes that hold their
// values and draw or play nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Both bounds are ignored in this stub; Unity's RangeAttribute keeps them in its min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public sealed class MultilineAttribute : PropertyAttribute
    {
        public MultilineAttribute(int lines) { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string m_scene;
        internal float m_progress;

        public bool allowSceneActivation { get; set; } = true;
        public float progress { get { return m_progress; } }
        public bool isDone { get { return m_progress >= 1f; } }
    }

    // Reads a local file ("file://" + path) at once; error tells when it cannot be read.
    public class WWW : IDisposable
    {
        readonly string m_error;
        readonly AudioClip m_clip;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) m_clip = new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
            else m_error = "Couldn't open file " + path;
        }

        public string error { get { return m_error; } }
        public AudioClip audioClip { get { return m_clip; } }
        /// <summary>
        /// isDone is fixed at true in this stub because the constructor reads the file at once;
        /// Unity's WWW reports false until its download has finished.
        /// </summary>
        public bool isDone { get { return true; } }

        public void Dispose() { }
    }

    public sealed class Sprite : Object { }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 = 3 }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// The constructor ignores its size and format, and ReadPixels, SetPixel and Apply have
        /// empty bodies, so no pixel is ever stored, unlike Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) { m_offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return m_offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
    }

    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
    }

    public sealed class Mesh : Object
    {
        int[] m_indices = new int[0];

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public MeshTopology topology { get; private set; }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            m_indices = (int[])indices.Clone();
            this.topology = topology;
        }

        public int[] GetIndices(int submesh) { return (int[])m_indices.Clone(); }
    }

    public static class Graphics
    {
        public sealed class DrawCall
        {
            public Mesh mesh;
            public Matrix4x4 matrix;
            public Material material;
        }

        /// <summary>The meshes handed to DrawMesh, in order, for the host to read.</summary>
        public static readonly List<DrawCall> drawn = new List<DrawCall>();

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
        {
            DrawMesh(mesh, Matrix4x4.TRS(position, rotation, Vector3.one), material, layer);
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
        {
            drawn.Add(new DrawCall { mesh = mesh, matrix = matrix, material = material });
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 480;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class Renderer : Component
    {
        Material m_material;

        public Material material { get { return m_material ?? (m_material = new Material()); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        Color m_color = Color.white;

        public Sprite sprite { get; set; }
        public Color color { get { return m_color; } set { m_color = value; } }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();

        public bool isInitialized { get { return true; } }

        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char ch in name) h = h * 31 + ch;
            return h;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public bool GetBool(string name) { return m_bools.TryGetValue(StringToHash(name), out var v) && v; }
    }

    public sealed class AudioClip : Object { }

    // Plays nothing: it keeps the clip that Play started and the clips played as one-shots.
    public sealed class AudioSource : Behaviour
    {
        float m_volume = 1f;

        public AudioClip clip { get; set; }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get; private set; }
        public List<AudioClip> oneShots { get; private set; } = new List<AudioClip>();

        /// <summary>
        /// Once a clip has started, isPlaying stays true here because nothing actually plays; in
        /// Unity it turns false when a non-looping clip reaches its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    // An orthographic camera over the screen: orthographicSize is half the visible height.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f,
                               (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - Screen.width / 2f) * UnitsPerPixel + c.x,
                               (position.y - Screen.height / 2f) * UnitsPerPixel + c.y, position.z + c.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of this frame: every object not kept goes, then the scene is built.</summary>
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.LoadScene(sceneName, op);
            return op;
        }

        public static Scene GetActiveScene() { return new Scene { name = Host.activeScene }; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void Invoke() { foreach (var call in m_calls.ToArray()) call(); }
    }
}
