// Stand-in for the engine's Debug and its logger: messages go to the console; errors are also kept for the host.
using System;
using UnityEngine.Host;

namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; internal set; } = new Logger();

        static void Write(string kind, object message)
        {
            if (kind == "Error" || kind == "Exception") EngineLoop.Errors.Add(kind + ": " + message);
            if (unityLogger.logEnabled) Console.WriteLine("[" + kind + "] " + message);
        }

        public static void Log(object message) => Write("Log", message);
        /// <summary>
        /// The context argument is dropped here, while Unity attaches it to the log entry so the
        /// editor can highlight that object.
        /// </summary>
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception", exception);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void ClearDeveloperConsole() { }
    }
}
