// Stand-in for UnityEngine's Rigidbody (engine not available here): moved by its velocity each fixed step unless kinematic; no gravity; grounded wheels drive and steer it.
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
        public float mass = 1f;

        // A force changes velocity by force / mass * dt, an impulse by itself / mass; acceleration and velocity change ignore mass.
        private Vector3 Change(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return force * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                case ForceMode.Impulse: return force / mass;
                default: return force;
            }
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
            Roll(dt);
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - AngularDrag * dt);
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }

        // Wheels on the ground carry the body: it rests on them and rolls along its forward, pushed by their motor
        // torque, held back by their brake torque (force = torque / radius), turned by their steer angle over the
        // distance between the front and back wheels; it does not slide sideways.
        private void Roll(float dt)
        {
            Vector3 forward = transform.forward;
            forward.y = 0f;
            forward = forward.normalized;
            float push = 0f, brake = 0f, steer = 0f, front = float.MinValue, back = float.MaxValue;
            int grounded = 0, steered = 0;
            foreach (WheelCollider wheel in GetComponentsInChildren<WheelCollider>())
            {
                if (wheel.attachedRigidbody != this || !wheel.isGrounded) continue;
                grounded++;
                push += wheel.motorTorque / wheel.radius;
                brake += wheel.brakeTorque / wheel.radius;
                if (wheel.steerAngle != 0f) { steer += wheel.steerAngle; steered++; }
                float along = Vector3.Dot(wheel.transform.position - transform.position, forward);
                front = Mathf.Max(front, along);
                back = Mathf.Min(back, along);
            }
            if (grounded == 0) return;
            float speed = Vector3.Dot(velocity, forward) + push / mass * dt;
            speed = Mathf.MoveTowards(speed, 0f, brake / mass * dt);
            velocity = forward * speed;
            if (steered > 0 && front - back > 0.1f)
            {
                float turn = speed * Mathf.Tan(steer / steered * Mathf.Deg2Rad) / (front - back) * dt * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
            }
        }
    }
}
