// Stand-in for UnityEngine's Debug (engine not available here): log lines to standard output; exceptions also kept in Engine.exceptions.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Write(Text(message)); }

        public static void LogWarning(object message) { Engine.Write(Text(message)); }

        public static void LogError(object message) { Engine.Write(Text(message)); }

        public static void LogException(Exception exception) { Engine.LogException(exception); }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
