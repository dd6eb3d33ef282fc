// Stand-in for UnityEngine's GUILayout (engine not available here): immediate-mode GUI draws nothing; the labels of the last GUI pass are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        // The texts the last OnGUI pass put on screen (a test reads them).
        public static readonly List<string> labels = new List<string>();

        public static void Label(string text)
        {
            labels.Add(text);
        }

        // Each frame's OnGUI pass draws anew.
        internal static void BeginPass()
        {
            labels.Clear();
        }
    }
}
