// Stand-in for UnityEngine's Collision (engine not available here): what OnCollisionEnter receives.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider m_Collider;
        internal Vector3 m_RelativeVelocity;

        public Collider collider { get { return m_Collider; } }
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
    }
}
