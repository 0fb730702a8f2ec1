// Unity engine stand-in (core): Debug: the log goes to standard output, one line per message
// (warnings start "Warning: ", errors "Error: ", exceptions with their type and stack).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        public static void Log(object message) { Write(Text(message)); }
        public static void Log(object message, Object context) { Write(Text(message)); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(string.Format(format, args)); }

        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { Write("Warning: " + Text(message)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: " + string.Format(format, args)); }

        public static void LogError(object message) { Write("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { Write("Error: " + Text(message)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: " + string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { if (!condition) Write("Error: Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Error: Assertion failed: " + Text(message)); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        public static void Break() { }
    }
}
