// Stand-in for the Unity engine: log output (Log to standard output, warnings and errors to standard error)
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>A release player unless the setting UNITY_DEBUG_BUILD is 1.</summary>
        public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1"; } }

        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
    }
}
