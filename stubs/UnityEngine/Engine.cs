// Stands in for the Unity engine API: Time, Debug, Application, PlayerPrefs, Screen, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Equals time, because this stub never resets it on a scene load as Unity does.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            // Real time moves by the frame step passed to Advance, not by the wall clock that
            // Unity reads.
            realtimeSinceStartup += dt;
            frameCount++;
        }
        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;
        // Where log lines go (standard error by default); the host may change it.
        public static TextWriter output { get; set; } = Console.Error;

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored; Unity uses it to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception)
        {
            Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
            output?.WriteLine("[Exception] " + exception);
        }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }

        static void Write(LogType type, object message)
        {
            string text = message != null ? message.ToString() : "Null";
            // The stack trace is costly, so it is taken only when someone listens.
            if (Application.hasLogListeners) Application.Report(text, Environment.StackTrace, type);
            output?.WriteLine("[" + type + "] " + text);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum SystemLanguage { Arabic = 1, Belarusian = 3, Chinese = 6, Danish = 8, English = 10, German = 15, Greek = 16, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        static string s_root = AppContext.BaseDirectory;
        // Paths and platform are set by the host.
        public static string dataPath { get; set; } = Path.Combine(s_root, "Data");
        public static string streamingAssetsPath { get; set; } = Path.Combine(s_root, "StreamingAssets");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string temporaryCachePath { get; set; } = Path.GetTempPath();
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform { get; set; }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "DALRITRO";
        public static string identifier { get; set; } = "com.dalritro";
        // The machine's language, from its culture (LANG on Linux); Unknown for one the enum lacks.
        public static SystemLanguage systemLanguage { get; set; } = LanguageOf(System.Globalization.CultureInfo.CurrentUICulture);
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Set when the game asks to quit; the host stops its loop.
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Only raises quitRequested for the host to see; Unity shuts the player down.
        /// </summary>
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// Does nothing, whereas Unity opens the URL in the system browser.
        /// </summary>
        public static void OpenURL(string url) { }

        // The neutral culture's English name is the member's name (German, Japanese, Chinese...).
        static SystemLanguage LanguageOf(System.Globalization.CultureInfo culture)
        {
            SystemLanguage language;
            string name = culture.Name.Length == 0 ? "" : new System.Globalization.CultureInfo(culture.TwoLetterISOLanguageName).EnglishName;
            return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
        }

        internal static bool hasLogListeners { get { return logMessageReceived != null || logMessageReceivedThreaded != null; } }
        internal static void Report(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    // Player preferences: kept in memory and saved as lines under persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_path;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                // Another persistent folder is another device's store.
                if (s_values != null && s_path == FilePath) return s_values;
                s_values = new Dictionary<string, object>();
                s_path = FilePath;
                try
                {
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] p = line.Split(new[] { '\t' }, 3);
                            if (p.Length < 3) continue;
                            if (p[1] == "i") s_values[p[0]] = int.Parse(p[2]);
                            else if (p[1] == "f") s_values[p[0]] = float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture);
                            else s_values[p[0]] = p[2].Replace("\\n", "\n");
                        }
                    }
                }
                catch (Exception) { }
                return s_values;
            }
        }

        // Forgets unsaved values (a fresh start reads the saved file again).
        internal static void Reload() { s_values = null; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>
        /// Preferences reach disk only through this call, while Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, object> kv in Values)
                {
                    string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string text = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString().Replace("\n", "\\n");
                    lines.Add(kv.Key + "\t" + kind + "\t" + text);
                }
                File.WriteAllLines(FilePath, lines);
            }
            catch (IOException) { }
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    // Layers: the built-in names, and every other name gets the next free index when first asked.
    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        int m_mask;

        public int value { get { return m_mask; } set { m_mask = value; } }
        public static implicit operator int(LayerMask m) { return m.m_mask; }
        public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_mask = i; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = s_names.IndexOf(layerName);
            if (i >= 0) return i;
            // Unity returns -1 for any name not defined in the project; this stub instead gives an
            // unknown name the next free index, up to 32 layers.
            if (s_names.Count >= 32) return -1;
            s_names.Add(layerName);
            return s_names.Count - 1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Count ? s_names[layer] : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int i = NameToLayer(n);
                if (i >= 0) mask |= 1 << i;
            }
            return mask;
        }
    }
}
