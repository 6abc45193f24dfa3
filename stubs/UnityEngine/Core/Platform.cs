// Stand-in for the Unity engine's services: Debug (to the console), Time (the frame clock),
// Application (an Android phone; persistentDataPath the folder files/ of env CAPSA_DATA_DIR, default ./data),
// Screen and SystemInfo (answer as a phone), Input (the keys the Player feeds), and the enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Prints to the console; env CAPSA_QUIET=1 silences Log (warnings and errors still print).</summary>
    public static class Debug
    {
        static readonly bool quiet = Environment.GetEnvironmentVariable("CAPSA_QUIET") == "1";
        public static void Log(object message) { if (!quiet) Console.WriteLine("[Log] " + message); }
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[Error] " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("[Exception] " + e);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>Inside FixedUpdate, the fixed step (as in Unity); else the frame's.</summary>
        public static float deltaTime { get => inFixed ? FixedStep : frameDelta; internal set => frameDelta = value; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime => frameDelta;
        /// <summary>Unity's default fixed timestep and its cap of fixed steps a frame (maximumDeltaTime 1/3 s).</summary>
        internal const float FixedStep = 0.02f;
        internal const int MaxFixedSteps = 16;
        internal static float fixedTime, frameDelta;
        internal static bool inFixed;
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = unscaledTime = fixedTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0.0";
        /// <summary>English unless env CAPSA_SYSTEM_LANGUAGE names another SystemLanguage.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("CAPSA_SYSTEM_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>The app's files: the folder "files" of the device's data folder, beside (not
        /// holding) PlayerPrefs and the device id, as a phone keeps its preferences apart.</summary>
        public static string persistentDataPath
        {
            get
            {
                string d = Path.Combine(devicePath, "files");
                Directory.CreateDirectory(d);
                return d;
            }
        }
        /// <summary>The device's data folder: env CAPSA_DATA_DIR, default ./data.</summary>
        internal static string devicePath
        {
            get
            {
                string d = Path.GetFullPath(Environment.GetEnvironmentVariable("CAPSA_DATA_DIR") is string s && s.Length > 0 ? s : "data");
                Directory.CreateDirectory(d);
                return d;
            }
        }
        public static bool runInBackground { get; set; }
        public static bool isPlaying => true;
        public static bool HasProLicense() => true;
        /// <summary>No browser here: the address is printed (as the phone would show the page) and kept.</summary>
        public static void OpenURL(string url) { LastOpenedURL = url; Console.WriteLine("[OpenURL] " + url); }
        public static string LastOpenedURL { get; private set; }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static Resolution currentResolution => new Resolution { width = 1280, height = 720, refreshRate = 60 };
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static float dpi => 320f;
    }

    public static class SystemInfo
    {
        /// <summary>A fixed id per data folder (kept in a file there, beside persistentDataPath), as a phone keeps its own.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string f = Path.Combine(Application.devicePath, "device-id");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
        public static string deviceModel => "Android Phone";
        public static string operatingSystem => "Android OS 9 / API-28";
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    /// <summary>Keys pressed by the Player (`key NAME`): down and up within one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static bool GetKey(KeyCode k) => pressed.Contains(k);
        public static bool GetKeyDown(KeyCode k) => pressed.Contains(k);
        public static bool GetKeyUp(KeyCode k) => pressed.Contains(k);
        internal static void Press(KeyCode k) => pressed.Add(k);
        internal static void EndFrame() => pressed.Clear();
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class GUIStyleState { public Texture2D background { get; set; } public Color textColor { get; set; } }
    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
    }
    /// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text, GUIStyle style) => false;
    }
    /// <summary>The clipboard, kept in memory: CapsaUtilities.clipboard reaches its internal
    /// systemCopyBuffer by reflection, as it is in the engine.</summary>
    public class GUIUtility { internal static string systemCopyBuffer { get; set; } = ""; }

    /// <summary>The device's Java classes: a phone without the game's own plugins. Every call is a
    /// no-op and reads give defaults; a static object (UnityPlayer's current activity, the game
    /// activity's instance) is a plain object that takes calls and does nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T value) { }
        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public delegate void AndroidJavaRunnable();
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() => 0;
    }
}
