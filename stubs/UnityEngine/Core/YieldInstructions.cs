// Stand-in for UnityEngine's yield instructions (engine not available here): what a coroutine can wait for.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    // A running coroutine; `yield return` it to wait until it ends.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;   // when started by name
        internal bool done;
        internal object wait;         // what it yielded last
        internal int waitFrame;       // frame it yielded in
        internal double resumeAt;     // for WaitForSeconds, game time
        internal Coroutine parent;    // a coroutine waiting for this one

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
}
