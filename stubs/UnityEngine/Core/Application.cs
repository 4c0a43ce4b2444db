// Stand-in for Unity's Application and Debug: data folders from settings, OpenURL recorded, log kept and raised.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Each Debug call is added to UnityHost.Log and raised to logMessageReceived at once, and any
    /// context object passed to Debug is ignored.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Unlike Unity's platform folders, these come from an environment setting, else a folder
        /// under the temp path, and are created on each read.
        /// </summary>
        public static string persistentDataPath => Folder("UNITY_PERSISTENT_DATA_PATH", "game-persistent");
        public static string streamingAssetsPath => Folder("UNITY_STREAMING_ASSETS_PATH", "game-streaming");

        static string Folder(string setting, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), fallback);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Unity opens the URL, but this only records it and logs it.
        /// </summary>
        public static void OpenURL(string url)
        {
            lock (UnityHost.OpenedURLs) UnityHost.OpenedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void Reset() => logMessageReceived = null;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        public static void LogException(Exception exception, Object context) => LogException(exception);

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static string Format(string format, object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message?.ToString() ?? "Null";
            string line = type + ": " + text;
            lock (UnityHost.Log) UnityHost.Log.Add(line);
            if (Environment.GetEnvironmentVariable("UNITY_LOG_CONSOLE") == "1") Console.WriteLine(line);
            Application.Raise(text, stackTrace ?? "", type);
        }
    }
}
