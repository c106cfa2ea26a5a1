// Stand-in of the Unity 5 engine: Time, Screen, Input (state set by the host), Event, Application,
// SceneManager, Debug, Resources, Profiler and the Android Java bridge (absent here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_LevelLoadTime;
        static float s_Real;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get { return s_Real; } }
        /// <summary>
        /// Counts only the dt passed to Advance, so it stops when the host stops advancing; in
        /// Unity it is wall-clock time that keeps running between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Real; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            s_Real += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void ResetAll()
        {
            deltaTime = unscaledDeltaTime = time = s_Real = s_LevelLoadTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// Fixed at 420 whatever the resolution; Unity reports the device's dpi, or 0 when unknown.
        /// </summary>
        public static float dpi { get { return 420f; } }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this(fingerId, position, phase, Vector2.zero) { }
        public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition) : this()
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase; this.deltaPosition = deltaPosition; tapCount = 1;
        }
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        static Vector3 s_Mouse;
        static bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_Keys = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_Up[button]; }
        public static float GetAxis(string axisName)
        {
            float v;
            if (s_Axes.TryGetValue(axisName, out v)) return v;
            if (axisName == "Mouse ScrollWheel" || axisName == "Horizontal" || axisName == "Vertical" || axisName == "Mouse X" || axisName == "Mouse Y") return 0;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool anyKeyDown { get { return s_KeysDown.Count > 0; } }

        /// <summary>
        /// Host-side setters like this one have no Unity counterpart; Unity fills input from the
        /// device and offers no way to write it.
        /// </summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
        public static void SetMousePosition(Vector3 position) { s_Mouse = position; }
        public static void SetMouseButton(int button, bool down)
        {
            if (s_Held[button] == down) return;
            s_Held[button] = down;
            if (down) s_Down[button] = true; else s_Up[button] = true;
        }
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }
        public static void SetKeyDown(KeyCode key) { s_KeysDown.Add(key); }
        public static void SetKey(KeyCode key, bool down) { if (down) { s_Keys.Add(key); s_KeysDown.Add(key); } else s_Keys.Remove(key); }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            for (int i = 0; i < 3; i++) s_Down[i] = s_Up[i] = false;
        }
        internal static void ResetAll()
        {
            EndFrame();
            s_Touches = new Touch[0];
            s_Mouse = Vector3.zero;
            for (int i = 0; i < 3; i++) s_Held[i] = false;
            s_Axes.Clear();
            s_Keys.Clear();
        }
    }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13,
        ExecuteCommand = 14, DragExited = 15, ContextClick = 16,
        mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6,
        repaint = 7, layout = 8, used = 12
    }

    public sealed class Event
    {
        public Event() { }
        public Event(EventType type, Vector2 mousePosition) { this.type = type; this.mousePosition = mousePosition; }
        public static Event current { get; set; }
        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public void Use() { type = EventType.Used; }
        public override string ToString() { return "Event:" + type + " " + mousePosition; }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        internal static string s_LoadedLevel = "";
        internal static NetworkReachability? s_Reachability;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(string msg, string stack, LogType type) { if (logMessageReceived != null) logMessageReceived(msg, stack, type); }

        /// <summary>
        /// Unity returns a per-app folder that the platform chooses; here it is the
        /// PERSISTENT_DATA_PATH variable or a folder under the user profile, created on each read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fenrara");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string loadedLevelName { get { return s_LoadedLevel; } }
        public static void LoadLevel(string name) { Engine.s_PendingLevel = name; }
        public static NetworkReachability internetReachability
        {
            get
            {
                if (s_Reachability.HasValue) return s_Reachability.Value;
                NetworkReachability r;
                string e = Environment.GetEnvironmentVariable("INTERNET_REACHABILITY");
                return !string.IsNullOrEmpty(e) && Enum.TryParse(e.Trim(), true, out r) ? r : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // Unity's version is read-only and asks the device; this stub uses the override, then
            // the environment variable, then reports LAN.
            set { s_Reachability = value; }
        }
        public static bool isPlaying { get { return true; } }
        public static void Quit() { CEngineHost.Quit(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name; } }
        public bool isLoaded { get { return true; } }
    }
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
        public static Scene GetActiveScene() { return new Scene { m_Name = Application.loadedLevelName }; }
    }
}

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(LogType type, string prefix, object message)
        {
            string s = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + s);
            // Listeners get an empty stack trace, where Unity passes the real one; the context
            // overloads below drop their context object.
            Application.Log(s, "", type);
        }
        public static void Log(object message) { Write(LogType.Log, "", message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Always null in this stub; Unity returns the asset at that path under a Resources folder
        /// and gives null only when none is found.
        /// </summary>
        public static Object Load(string path) { return null; }
        public static Object Load(string path, Type systemTypeInstance) { return null; }
        public static T Load<T>(string path) where T : Object { return null; }
    }

    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// Always throws here; on Android Unity builds the Java object through JNI, and the members
        /// below reach Java instead of doing nothing or returning default.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { throw new Exception("JNI: no Java VM here (" + className + ")"); }
        internal AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new Exception("JNI: no Java VM here (" + className + ")"); }
    }
}
