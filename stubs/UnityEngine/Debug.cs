// Plain stand-in for the Unity engine: Debug, logging to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }
}
