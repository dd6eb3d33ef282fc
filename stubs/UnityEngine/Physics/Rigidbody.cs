// Stand-in for UnityEngine's Rigidbody (engine not available here): moved by its velocity each fixed step unless kinematic; no gravity.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private const float AngularDrag = 0.05f;

        public Vector3 velocity;
        public Vector3 angularVelocity; // radians per second
        public bool isKinematic;
        public float drag;
        public Vector3 centerOfMass;

        // Mass is 1: a force changes velocity by force * dt, an impulse by itself.
        private static Vector3 Change(Vector3 force, ForceMode mode)
        {
            return mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Change(transform.rotation * new Vector3(x, y, z), mode);
        }

        // One fixed step of motion (Physics.Simulate).
        internal void Step(float dt)
        {
            if (isKinematic) return;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - AngularDrag * dt);
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }
}
