// Stand-in for the Unity engine: Debug and LogType. Plain replacement, not Unity's code.
// Messages go to standard output and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        /// <summary>
        /// Fixed false here; Unity answers true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            // The stack trace is always empty here; Unity passes one unless its logging is off.
            Application.RaiseLog(text, string.Empty, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }
    }
}
