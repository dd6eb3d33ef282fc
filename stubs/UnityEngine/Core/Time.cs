// Stand-in for UnityEngine's Time (engine not available here): simulated game time, advanced only by the Engine loop.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;     // game time, kept in double
        internal static double realtime;  // unscaled time

        private static float s_TimeScale = 1f;

        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }

        // Unscaled simulated seconds since the start (never the wall clock).
        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeD = 0;
            realtime = 0;
            time = 0f;
            deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
