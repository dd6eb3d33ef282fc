// Stand-in for UnityEngine's QualitySettings and RenderSettings (engine not available here): values kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private const int DefaultLevel = 2;
        private static int s_Level = DefaultLevel;

        /// <summary>
        /// Ignores applyExpensiveChanges, which Unity uses to decide whether expensive setting
        /// changes are applied at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_Level = index; }

        public static int GetQualityLevel() { return s_Level; }

        internal static void Reset() { s_Level = DefaultLevel; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = DefaultAmbient;

        private static Color DefaultAmbient { get { return new Color(0.212f, 0.227f, 0.259f, 1f); } }

        internal static void Reset() { ambientLight = DefaultAmbient; }
    }
}
