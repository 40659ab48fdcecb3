// Plain stand-in for the Unity engine: Debug, logging to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Stand-in switch (tests may silence the log).
        public static bool quiet;

        private static void Write(string prefix, object message)
        {
            if (quiet) return;
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }
}
