// Stand-in for the Unity engine: time, input, application and screen settings, the log, JSON and
// scene loading. Values the host sets stand for what the real player and OS would report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaled;
        static float scale = 1f;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>The time of the last fixed step.</summary>
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            now = unscaled = 0; scale = 1f; fixedDeltaTime = 0.02f; fixedTime = 0f; frameCount = 0;
            deltaTime = unscaledDeltaTime = 0f;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    /// <summary>The host sets the keys, text and axes of each frame (Host.Press, Hold, Type, Axis).</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static string nextTyped = "";
        static HashSet<KeyCode> current = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        static string typed = "";

        public static bool GetKey(KeyCode key) { return current.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !current.Contains(key) && previous.Contains(key); }
        public static bool anyKey { get { return current.Count > 0; } }

        public static bool anyKeyDown
        {
            get { foreach (KeyCode k in current) if (!previous.Contains(k)) return true; return false; }
        }

        public static string inputString { get { return typed; } }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

        internal static void NextFrame()
        {
            previous = current;
            current = new HashSet<KeyCode>(held);
            current.UnionWith(next);
            next.Clear();
            typed = nextTyped;
            nextTyped = "";
        }

        internal static void Reset()
        {
            held.Clear(); next.Clear(); axes.Clear(); current.Clear(); previous.Clear();
            typed = nextTyped = "";
        }
    }

    public static class Application
    {
        static readonly string defaultPath = Path.Combine(Path.GetTempPath(), "unity-standin");

        /// <summary>The host may set it (Host.DataPath); tests use a temporary folder.</summary>
        public static string persistentDataPath { get; internal set; } = defaultPath;
        public static bool isFocused { get; internal set; } = true;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The host sees it as Host.QuitRequested.</summary>
        public static void Quit()
        {
            Host.QuitRequested = true;
            Debug.Log("Application.Quit()");
        }

        internal static void Reset() { isFocused = true; targetFrameRate = -1; }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        /// <summary>
        /// A fixed list of three modes, unlike Unity, which lists the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
        /// <summary>
        /// Built from the window size at a fixed 60 Hz, unlike Unity, which reports the display's
        /// own current mode, not the window's.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        /// <summary>
        /// Takes effect at once and leaves fullScreenMode alone. In Unity the switch happens when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }

        internal static void Reset()
        {
            width = 1920; height = 1080; fullScreen = true; fullScreenMode = FullScreenMode.FullScreenWindow;
        }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int vSyncCount { get; set; } = 1;
        /// <summary>
        /// applyExpensiveChanges is ignored. The stored level starts at 3 and is not checked
        /// against any list of levels.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier { get; set; } = Rendering.GraphicsTier.Tier3;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>Logs to the console and to Host.Log; errors and exceptions also to Host.Errors.</summary>
    public static class Debug
    {
        static void Write(string line, bool error)
        {
            Host.Log.Add(line);
            if (error) Host.Errors.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), false); }
        /// <summary>
        /// The context is ignored, so output is the same as Log(message). Unity uses it to point at
        /// the object in the editor console.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        /// <summary>
        /// The "Warning: " and "Error: " prefixes are added by this stub, and Unity's console text
        /// has no such prefixes. A null message gives just the prefix here, whereas Log writes
        /// "Null".
        /// </summary>
        public static void LogWarning(object message) { Write("Warning: " + message, false); }
        public static void LogError(object message) { Write("Error: " + message, true); }
        public static void LogException(Exception exception) { Write("Exception: " + exception, true); }

        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    /// <summary>Public fields and [SerializeField] ones, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        /// <summary>What Unity serializes: public fields and [SerializeField] ones, not [NonSerialized].</summary>
        internal static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            JsonObject json = new JsonObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
                json[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, options);
            return json.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        /// <summary>Fields missing from the JSON keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonObject parsed = JsonNode.Parse(json).AsObject();
            foreach (FieldInfo f in Fields(objectToOverwrite.GetType()))
                if (parsed.TryGetPropertyValue(f.Name, out JsonNode node))
                    f.SetValue(objectToOverwrite, node == null ? null : node.Deserialize(f.FieldType, options));
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsTier { Tier1, Tier2, Tier3 }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly bool valid;

        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            valid = true;
        }

        public string name { get; }
        public int buildIndex { get; }

        /// <summary>False for a prefab, an object in no loaded scene.</summary>
        public bool IsValid() { return valid; }
    }

    /// <summary>The load happens at the end of the frame: every object not kept is destroyed, then
    /// the builder the host registered for the scene makes the new objects.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName, -1, null); }
        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(null, sceneBuildIndex, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Host.RequestLoad(sceneName, -1, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            Host.RequestLoad(null, sceneBuildIndex, op);
            return op;
        }

        public static Scene GetActiveScene() { return Host.ActiveScene; }
    }
}
