// Stand-in for UnityEngine's SphereCollider (engine not available here): a sphere (centre, radius) in local space.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return WorldPoint(center); } }

        internal float WorldRadius
        {
            get { Vector3 s = WorldScale; return Mathf.Abs(radius) * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); }
        }

        internal override bool GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 halfExtents)
        {
            worldCenter = WorldCenter;
            rotation = Quaternion.identity;
            float r = WorldRadius;
            halfExtents = new Vector3(r, r, r);
            return true;
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out float distance)
        {
            distance = 0f;
            float r = WorldRadius + radius;
            Vector3 m = origin - WorldCenter;
            float c = Vector3.Dot(m, m) - r * r;
            if (c <= 0f) return false; // starting inside is not a hit
            float b = Vector3.Dot(m, direction);
            if (b > 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            return distance <= maxDistance;
        }
    }
}
