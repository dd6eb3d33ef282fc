// Stand-in for UnityEngine's GUILayout (engine not available here): immediate-mode GUI draws nothing.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text)
        {
        }
    }
}
