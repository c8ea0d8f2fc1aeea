// Stands in for UnityEngine.Debug: lines go to the console (warnings prefixed "Warning: ", errors
// "Error: ") and to EngineHost.Logged.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(Text(message));

        public static void LogWarning(object message) => Write("Warning: " + Text(message));

        public static void LogError(object message) => Write("Error: " + Text(message));

        public static void LogException(Exception exception) => Write("Error: " + (exception != null ? exception.ToString() : "Null"));

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        private static void Write(string line)
        {
            Console.Out.WriteLine(line);
            EngineHost.RaiseLogged(line);
        }
    }
}
