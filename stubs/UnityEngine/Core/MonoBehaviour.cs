// Stand-in for UnityEngine's MonoBehaviour (engine not available here): Invoke and coroutines, run by the Engine loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;      // Awake called
        internal bool m_Started;     // Start called
        internal bool m_EnableSent;  // OnEnable called, OnDisable not yet

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public bool IsInvoking() { return Engine.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutineByName(this, methodName, new object[0]); }

        // As in the engine, a null value means no argument.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            return Engine.StartCoroutineByName(this, methodName, value == null ? new object[0] : new[] { value });
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (ReferenceEquals(c.owner, this) && ReferenceEquals(c.routine, routine)) c.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (ReferenceEquals(c.owner, this) && c.methodName == methodName) c.done = true;
        }
    }
}
