// Stand-in for UnityEngine's player services: Time, Input (fed by the host), Screen, Application,
// PlayerPrefs (kept in a file), SystemInfo and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        static float frameDelta;
        internal static bool inFixed;
        internal static void Reset() { time = 0; frameDelta = 0; frameCount = 0; timeScale = 1f; }
        internal static void BeginFrame(float realDelta)
        {
            frameDelta = realDelta * timeScale;
            time += frameDelta;
            frameCount++;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public enum KeyCode
    {
        None = 0, M = 109, Keypad2 = 258, Keypad4 = 260, Keypad5 = 261, Keypad8 = 264,
        RightControl = 305, LeftControl = 306, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
    }

    /// <summary>Input as the host feeds it: the mouse in screen pixels (origin at the bottom left, as Unity's),
    /// its buttons, the keys held by their Unity names, and the wheel. A press and its release show in
    /// separate frames.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Queue<(string key, bool press)> pending = new Queue<(string, bool)>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly Queue<(int button, bool press)> pendingMouse = new Queue<(int, bool)>();
        static Vector3 mouse, prevMouse, nextMouse;
        static float wheel, nextWheel;
        internal static string typed = string.Empty;
        static string nextTyped = string.Empty;

        public static Vector3 mousePosition => mouse;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => up.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(KeyName(key));
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(KeyName(key));
        public static bool GetMouseButton(int button) => mouseHeld[button];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];

        public static float GetAxis(string axis) => axis switch
        {
            "Mouse X" => (mouse.x - prevMouse.x) * 0.1f,
            "Mouse Y" => (mouse.y - prevMouse.y) * 0.1f,
            "Mouse ScrollWheel" => wheel,
            _ => 0f,
        };

        static string KeyName(KeyCode key) => key switch
        {
            KeyCode.LeftControl => "left ctrl",
            KeyCode.RightControl => "right ctrl",
            KeyCode.LeftCommand => "left cmd",
            KeyCode.RightCommand => "right cmd",
            KeyCode.Keypad2 => "[2]",
            KeyCode.Keypad4 => "[4]",
            KeyCode.Keypad5 => "[5]",
            KeyCode.Keypad8 => "[8]",
            _ => key.ToString().ToLowerInvariant(),
        };

        // The host's side.
        public static void HostMoveMouse(float x, float y) => nextMouse = new Vector3(x, y, 0);
        public static void HostMouseButton(int button, bool press) => pendingMouse.Enqueue((button, press));
        public static void HostKey(string name, bool press) => pending.Enqueue((name, press));
        public static void HostWheel(float delta) => nextWheel += delta;
        public static void HostType(string text) => nextTyped += text;
        public static bool HostIdle => pending.Count == 0 && pendingMouse.Count == 0 && nextTyped.Length == 0;

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pending.Clear(); pendingMouse.Clear();
            Array.Clear(mouseHeld); Array.Clear(mouseDown); Array.Clear(mouseUp);
            typed = nextTyped = string.Empty; wheel = nextWheel = 0;
        }

        // Applies the host's input, one press or release of each key and button a frame.
        internal static void BeginFrame()
        {
            prevMouse = mouse;
            mouse = nextMouse;
            wheel = nextWheel; nextWheel = 0;
            typed = nextTyped; nextTyped = string.Empty;
            var changed = new HashSet<string>();
            int n = pending.Count;
            for (int i = 0; i < n; i++)
            {
                var (key, press) = pending.Peek();
                if (changed.Contains(key)) break;
                pending.Dequeue();
                changed.Add(key);
                if (press && held.Add(key)) down.Add(key);
                if (!press && held.Remove(key)) up.Add(key);
            }
            var changedButtons = new HashSet<int>();
            n = pendingMouse.Count;
            for (int i = 0; i < n; i++)
            {
                var (b, press) = pendingMouse.Peek();
                if (changedButtons.Contains(b)) break;
                pendingMouse.Dequeue();
                changedButtons.Add(b);
                if (press && !mouseHeld[b]) { mouseHeld[b] = true; mouseDown[b] = true; }
                if (!press && mouseHeld[b]) { mouseHeld[b] = false; mouseUp[b] = true; }
            }
        }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            Array.Clear(mouseDown); Array.Clear(mouseUp);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXDashboardPlayer = 4, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
    }

    public enum SystemLanguage { English = 10 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName => UnityStandIn.Runtime.LoadedLevel;
        public static void LoadLevel(string name) => UnityStandIn.Runtime.LoadLevel(name);
        /// <summary>Asks to close: the player sends OnApplicationQuit at the end of the frame.</summary>
        public static void Quit() => UnityStandIn.Runtime.quitAsked = true;
        public static void CancelQuit() => UnityStandIn.Runtime.quitCancelled = true;
        public static void OpenURL(string url) => UnityStandIn.Runtime.Log("[openurl] " + url);
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>Reachable through the local network, unless UNITY_NETWORK_REACHABILITY names another state (NotReachable).</summary>
        public static NetworkReachability internetReachability =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_NETWORK_REACHABILITY"), out NetworkReachability r) ? r : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The folder of the game's data: UNITY_DATA_PATH, else a Data folder beside the game.</summary>
        public static string dataPath => Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Data");
        public static string persistentDataPath => PlayerPrefs.Folder;
    }

    /// <summary>The player's preferences, kept as lines "type key value" in prefs.txt of the folder that
    /// UNITY_PREFS_DIR names (else ~/.config/unity3d/Billiards).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> prefs;
        internal static string Folder => Environment.GetEnvironmentVariable("UNITY_PREFS_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Billiards");
        static string FilePath => Path.Combine(Folder, "prefs.txt");

        static Dictionary<string, (char, string)> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, (char, string)>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length == 3) prefs[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
                    }
                return prefs;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s) => System.Text.RegularExpressions.Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value switch { "n" => "\n", "t" => "\t", "r" => "\r", var c => c });

        /// <summary>Forgets what was read, so that the next read takes the file again (a new start of the player).</summary>
        public static void Reload() => prefs = null;

        public static void SetInt(string key, int value) => Prefs[key] = ('i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Prefs[key] = ('f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Prefs[key] = ('s', value ?? string.Empty);
        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) && v.Item1 == 'i' ? int.Parse(v.Item2, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) && v.Item1 == 'f' ? float.Parse(v.Item2, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out var v) && v.Item1 == 's' ? v.Item2 : defaultValue;

        public static void Save()
        {
            if (prefs == null) return;
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Value.Item1 + "\t" + Escape(p.Key) + "\t" + Escape(p.Value.Item2)));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                using var sha = System.Security.Cryptography.SHA1.Create();
                return Convert.ToHexString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class Debug
    {
        public static void Log(object message) => UnityStandIn.Runtime.Log("[log] " + message);
        public static void LogError(object message) => UnityStandIn.Runtime.Log("[error] " + message);
    }
}
