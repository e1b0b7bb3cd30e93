// Stand-in for UnityEngine's Application, Screen, Input, Time, Debug and SystemInfo, with their enums
// (the Unity engine is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { German = 12, English = 10, Unknown = 42 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, LeftShift = 304 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Application
    {
        static string dataPath;

        /// <summary>Set by the start, as the Unity player settings would.</summary>
        public static string bundleIdentifier { get; set; } = "com.example.app";
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Always LinuxPlayer, whatever the machine.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>The folder in APP_DATA, else ~/.appdata; created on first use.</summary>
        public static string persistentDataPath {
            get {
                var env = Environment.GetEnvironmentVariable("APP_DATA");
                var path = !string.IsNullOrEmpty(env) ? env
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".appdata");
                if (path != dataPath) { Directory.CreateDirectory(path); dataPath = path; }
                return path;
            }
        }

        public static SystemLanguage systemLanguage {
            get {
                // The language is read from the LANG variable and limited to German or English,
                // while Unity asks the operating system.
                var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("de", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.German : SystemLanguage.English;
            }
        }

        /// <summary>
        /// The URL is only printed, not opened.
        /// </summary>
        public static void OpenURL(string url) { Player.Output.WriteLine("Open URL: " + url); }
        public static void Quit() { Player.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, unlike Unity, which reports the actual screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Time
    {
        static float now;
        static float delta = 0.02f;
        public static float deltaTime { get { return delta; } }
        public static float time { get { return now; } }
        internal static void Advance(float dt) { delta = dt; now += dt; }
        internal static void ResetClock() { now = 0; delta = 0.02f; }
    }

    public struct Touch
    {
        internal Touch(int id, Vector2 pos, Vector2 delta, TouchPhase phase) { fingerId = id; position = pos; deltaPosition = delta; this.phase = phase; }
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Keys and touches come from the text screen's commands; a key lasts one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> current = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];

        public static bool GetKey(KeyCode key) { return current.Contains(key); }
        /// <summary>
        /// GetKeyDown is the same as GetKey here, and GetKeyUp is never true. In Unity, GetKey
        /// stays true while a key is held, and GetKeyUp is true in the frame the key is released.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return current.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void QueueKey(KeyCode key) { queued.Add(key); }
        internal static bool HasQueued() { return queued.Count > 0; }
        internal static void SetTouches(params Touch[] t) { touches = t; }
        internal static void BeginFrame() { current.Clear(); current.UnionWith(queued); queued.Clear(); }
        internal static void EndFrame() { current.Clear(); }
        internal static void ResetState() { queued.Clear(); current.Clear(); touches = new Touch[0]; }
    }

    /// <summary>Log lines go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }
}
