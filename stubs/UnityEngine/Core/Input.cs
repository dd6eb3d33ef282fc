// Stand-in for UnityEngine's Input (engine not available here): keys and touches that the host or a test sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_PreviousKeys = new HashSet<KeyCode>();
        private static Touch[] s_PendingTouches;
        private static Touch[] s_Touches = new Touch[0];

        // ---- set by the host / tests; seen from the next frame ----

        // Held until set up again.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_PendingKeys.Add(key);
            else s_PendingKeys.Remove(key);
        }

        // The touches of the next frame. Afterwards Began/Moved ones stay as Stationary, Ended/Canceled ones go.
        public static void SetTouches(params Touch[] touches) { s_PendingTouches = touches ?? new Touch[0]; }

        internal static void NextFrame()
        {
            s_PreviousKeys = s_Keys;
            s_Keys = new HashSet<KeyCode>(s_PendingKeys);
            if (s_PendingTouches != null)
            {
                s_Touches = s_PendingTouches;
                s_PendingTouches = null;
            }
            else
            {
                List<Touch> left = new List<Touch>();
                foreach (Touch t in s_Touches)
                {
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                    Touch s = t;
                    s.phase = TouchPhase.Stationary;
                    left.Add(s);
                }
                s_Touches = left.ToArray();
            }
        }

        internal static void Reset()
        {
            s_PendingKeys.Clear();
            s_Keys = new HashSet<KeyCode>();
            s_PreviousKeys = new HashSet<KeyCode>();
            s_PendingTouches = null;
            s_Touches = new Touch[0];
        }

        // ---- read by the scripts ----

        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_PreviousKeys.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !s_Keys.Contains(key) && s_PreviousKeys.Contains(key); }

        // A touch device: no mouse button is ever pressed.
        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    // The keys the scripts read (engine values).
    public enum KeyCode
    {
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        D = 100,
        F = 102,
        H = 104,
        P = 112,
        Q = 113,
        S = 115,
        W = 119
    }
}
