// Stand-in for UnityEngine.SceneManagement (engine not available here): the active scene and LoadScene through the placeholder scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public static class SceneManager
    {
        // Set by the host / tests: builds the named placeholder scene (Awake/OnEnable wait until it returns).
        public static Action<string> sceneBuilder;

        private static string s_Active = "";
        private static readonly List<string> s_Indices = new List<string>();

        public static Scene GetActiveScene() { return new Scene(s_Active); }

        // Destroys the scene's objects (not DontDestroyOnLoad ones) and builds the named one; from a frame, at its end.
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, false); }

        internal static void SetActive(string name) { s_Active = name; }

        // A stable number per scene name, for OnLevelWasLoaded.
        internal static int IndexOf(string name)
        {
            int i = s_Indices.IndexOf(name);
            if (i >= 0) return i;
            s_Indices.Add(name);
            return s_Indices.Count - 1;
        }

        internal static void Reset() { s_Active = ""; }
    }
}
