// Stand-in for UnityEngine's Animator (engine not available here): keeps the parameters set on it; animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// Any name is kept here, unlike Unity, which warns about a parameter the controller lacks
        /// and stores nothing.
        /// </summary>
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }
}
