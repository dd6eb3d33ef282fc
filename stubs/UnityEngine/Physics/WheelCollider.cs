// Stand-in for UnityEngine's WheelCollider (engine not available here): keeps its settings; ground contact is a ray down from the wheel.
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;

        internal override bool IsShape { get { return false; } }

        public bool isGrounded { get { WheelHit hit; return GetGroundHit(out hit); } }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!enabled || !gameObject.activeInHierarchy) return false;
            RaycastHit rayHit;
            Vector3 down = transform.rotation * Vector3.down;
            if (!Physics.Cast(WorldPoint(center), down, 0f, radius + suspensionDistance, Physics.AllLayers, this, out rayHit)) return false;
            hit.point = rayHit.point;
            return true;
        }
    }
}
