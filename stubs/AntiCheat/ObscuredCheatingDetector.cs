// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredCheatingDetector: calls back when an obscured value's plain copy no longer matches its hidden value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public static class ObscuredCheatingDetector
    {
        private static readonly List<Action> callbacks = new List<Action>();

        static ObscuredCheatingDetector()
        {
            Engine.onReset += callbacks.Clear;
        }

        // Every caller's callback is kept until a detection (then the detection stops, as the toolkit's does).
        public static void StartDetection(Action callback)
        {
            if (callback != null && !callbacks.Contains(callback))
                callbacks.Add(callback);
        }

        // Called by ObscuredInt/ObscuredFloat when a read finds the plain copy changed; nothing happens unless detection runs.
        internal static void OnCheatingDetected()
        {
            if (callbacks.Count == 0)
                return;
            Action[] toCall = callbacks.ToArray();
            callbacks.Clear();
            foreach (Action callback in toCall)
            {
                // a callback of a destroyed component is not called
                UnityEngine.Object target = callback.Target as UnityEngine.Object;
                if (callback.Target is UnityEngine.Object && target == null)
                    continue;
                callback();
            }
        }
    }
}
