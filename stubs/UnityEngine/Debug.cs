// Stand-in for UnityEngine.Debug: logs print to the console; the drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>When false, Log and LogWarning stay silent (errors still print).</summary>
        public static bool verbose = Environment.GetEnvironmentVariable("GAME_LOG") != "errors";

        public static void Log(object message) { if (verbose) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (verbose) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
