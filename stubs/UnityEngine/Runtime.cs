// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application and Debug.
// Time and Input are set by StandIn.Loop (the host's part); Debug writes to standard error and raises
// Application.logMessageReceivedThreaded, as the engine's console does.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum SystemLanguage { English, French }

    public enum RuntimePlatform { WindowsEditor, LinuxEditor }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, End = 279, F2 = 283,
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));

        /// <summary>Key names as the engine gives them: "a", "1", "space", "`"...</summary>
        internal static KeyCode KeyFromName(string name)
        {
            if (name == "space") return KeyCode.Space;
            if (name.Length == 1)
            {
                char c = name[0];
                if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
                if ((c >= '0' && c <= '9') || "`',-./".IndexOf(c) >= 0) return (KeyCode)c;
            }
            // Only "space", lowercase letters, digits and the punctuation marks above are known
            // here. Unity also accepts names such as "up" or "left shift".
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed defaults here, and they can be set. In Unity, Screen.width and
        /// Screen.height are read-only and report the real screen or window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
        public static string consoleLogPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "StandIn", "Player.log");

        /// <summary>No browser here: the address is kept in StandIn.Loop.OpenedUrls.</summary>
        public static void OpenURL(string url) => StandIn.Loop.OpenedUrls.Add(url);

        internal static void Raise(string condition, LogType type)
        {
            string stackTrace = new StackTrace(3, true).ToString();
            Console.Error.WriteLine(type + ": " + condition);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Raise(Text(message), LogType.Log);
        /// <summary>
        /// Every overload that takes a context object drops it here; in Unity the context selects
        /// that object when the message is clicked in the Editor console.
        /// </summary>
        public static void Log(object message, Object context) => Application.Raise(Text(message), LogType.Log);
        public static void LogWarning(object message) => Application.Raise(Text(message), LogType.Warning);
        public static void LogWarning(object message, Object context) => Application.Raise(Text(message), LogType.Warning);
        public static void LogError(object message) => Application.Raise(Text(message), LogType.Error);
        public static void LogError(object message, Object context) => Application.Raise(Text(message), LogType.Error);
        public static void LogException(Exception exception) => Application.Raise(Text(exception), LogType.Exception);
        public static void LogException(Exception exception, Object context) => Application.Raise(Text(exception), LogType.Exception);
        public static void LogFormat(string format, params object[] args) => Application.Raise(string.Format(format, args), LogType.Log);
        public static void LogFormat(Object context, string format, params object[] args) => Application.Raise(string.Format(format, args), LogType.Log);
        public static void LogWarningFormat(string format, params object[] args) => Application.Raise(string.Format(format, args), LogType.Warning);
        public static void LogWarningFormat(Object context, string format, params object[] args) => Application.Raise(string.Format(format, args), LogType.Warning);
        public static void LogErrorFormat(string format, params object[] args) => Application.Raise(string.Format(format, args), LogType.Error);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Application.Raise(string.Format(format, args), LogType.Error);

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
