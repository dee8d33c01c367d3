// Stand-in for the Unity engine: Time (simulated), Debug, Application, SystemInfo, Screen, Input, PlayerPrefs (in memory)
// and Social (no signed-in user; reports are kept).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled;

        /// <summary>
        /// Time moves only when the host calls Advance, unlike Unity, where it follows the real
        /// time between frames.
        /// </summary>
        public static float time { get { return (float)scaled; } }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static double timeD { get { return scaled; } }
        internal static double unscaledTime { get { return unscaled; } }

        internal static void Advance(float step)
        {
            unscaled += step;
            deltaTime = step * timeScale;
            scaled += deltaTime;
        }

        internal static void Reset() { scaled = unscaled = 0; deltaTime = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogError both write plainly to standard error, unlike Unity, which sends each to
        /// its log with its own log type.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message ?? "Null"); }
        public static void LogError(object message) { Console.Error.WriteLine(message ?? "Null"); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, Japanese = 22, Korean = 23,
        ChineseSimplified = 40, ChineseTraditional = 41
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>The last URL the game asked to open.</summary>
        public static string lastOpenedURL;
        /// <summary>Set when the game asked to quit.</summary>
        public static bool quitCalled;

        /// <summary>
        /// Platform, version and reachability are fixed values here, while Unity reads them from
        /// the device and build.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                // The language comes from GAME_LANGUAGE, falling back to English, while Unity asks
                // the operating system.
                return Enum.TryParse(s, true, out SystemLanguage l) && Enum.IsDefined(l) ? l : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url) { lastOpenedURL = url; Console.WriteLine("OpenURL " + url); }
        /// <summary>
        /// Quit only sets quitCalled, and the program goes on running, unlike Unity, which closes
        /// the player.
        /// </summary>
        public static void Quit() { quitCalled = true; }

        internal static void Reset() { lastOpenedURL = null; quitCalled = false; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = DefaultDeviceId();

        static string DefaultDeviceId()
        {
            string id = Environment.GetEnvironmentVariable("DEVICE_ID");
            return string.IsNullOrEmpty(id) ? "device-0001" : id;
        }

        internal static void Reset() { deviceUniqueIdentifier = DefaultDeviceId(); }
    }

    public static class Screen
    {
        // The size comes from the setting GAME_SCREEN ("width x height"); the game is played wide.
        public static int width { get { return Size(0, 1280); } }
        public static int height { get { return Size(1, 720); } }

        static int Size(int i, int fallback)
        {
            var parts = (System.Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "").Split('x');
            return parts.Length == 2 && int.TryParse(parts[i], out int v) ? v : fallback;
        }
    }

    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        /// <summary>
        /// Only keys given to PressKey read as down, and there are never touches, while Unity reads
        /// the real keyboard and screen.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        internal static void BeginFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { pressed.Clear(); down.Clear(); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        /// <summary>
        /// Save writes nothing, so prefs last only while the process runs, unlike Unity, which
        /// stores them on disk.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() { ints.Clear(); }
    }
}

namespace UnityEngine
{
    /// <summary>Unity's Social API with no signed-in user: every report is kept in reports and answers false.</summary>
    public static class Social
    {
        /// <summary>What was reported, in order: (achievement id, progress) or (board id, score).</summary>
        public static readonly List<KeyValuePair<string, double>> reports = new List<KeyValuePair<string, double>>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { reports.Add(new KeyValuePair<string, double>(achievementID, progress)); callback?.Invoke(false); }
        public static void ReportScore(long score, string board, Action<bool> callback) { reports.Add(new KeyValuePair<string, double>(board, score)); callback?.Invoke(false); }
        internal static void Reset() { reports.Clear(); }
    }
}
