// Unity engine stand-in (core): Debug: each message is a line on standard output (warnings start "Warning: ", errors
// "Error: "; an exception gives its type, message and stack).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }
    }
}
