// Stand-in for UnityEngine's Collider (engine not available here): a shape that is its box or sphere in world space.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        // Every collider made, for Physics to look through (fewer than all objects).
        internal static readonly System.Collections.Generic.List<Collider> made = new System.Collections.Generic.List<Collider>();

        public Collider() { made.Add(this); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World axis-aligned box around the shape.
        public Bounds bounds
        {
            get
            {
                Vector3 c, h; Quaternion r;
                if (!GetBox(out c, out r, out h)) return new Bounds(transform.position, Vector3.zero);
                Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
                Vector3 e = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(c, e * 2f);
            }
        }

        // Shape as an oriented box (world centre, rotation, half extents); false when the collider has no box.
        internal virtual bool GetBox(out Vector3 center, out Quaternion rotation, out Vector3 halfExtents)
        {
            center = transform.position; rotation = transform.rotation; halfExtents = Vector3.zero;
            return false;
        }

        // Whether raycasts and overlaps see this collider at all (wheels are rays of their own).
        internal virtual bool IsShape { get { return true; } }

        // Cast a sphere of the given radius (0: a ray) along a unit direction; distance to the first touch.
        internal virtual bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out float distance)
        {
            distance = 0f;
            Vector3 c, h; Quaternion r;
            if (!GetBox(out c, out r, out h)) return false;
            Quaternion inv = Quaternion.Inverse(r);
            Vector3 o = inv * (origin - c), d = inv * direction;
            h += new Vector3(radius, radius, radius);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z);
                float di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
                float hi = i == 0 ? h.x : (i == 1 ? h.y : h.z);
                if (Mathf.Abs(di) < 1e-8f)
                {
                    if (oi < -hi || oi > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) tMin = t1;
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            // Starting inside is not a hit, as in the engine.
            if (tMin < 0f || tMin > maxDistance) return false;
            distance = tMin;
            return true;
        }

        // Whether the shapes overlap: spheres exactly, everything else by bounds.
        internal static bool Overlaps(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa == null && sb == null) return a.bounds.Intersects(b.bounds);
            if (sa == null) { sa = sb; b = a; }
            Vector3 c = sa.WorldCenter;
            float r = sa.WorldRadius;
            SphereCollider s2 = b as SphereCollider;
            if (s2 != null) return (s2.WorldCenter - c).sqrMagnitude <= (r + s2.WorldRadius) * (r + s2.WorldRadius);
            Bounds bb = b.bounds;
            Vector3 mn = bb.min, mx = bb.max;
            Vector3 p = new Vector3(Mathf.Clamp(c.x, mn.x, mx.x), Mathf.Clamp(c.y, mn.y, mx.y), Mathf.Clamp(c.z, mn.z, mx.z));
            return (p - c).sqrMagnitude <= r * r;
        }

        // World scale of the transform (product of local scales up the hierarchy).
        internal Vector3 WorldScale
        {
            get { Vector3 s = transform.LossyScale(); return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }

        internal Vector3 WorldPoint(Vector3 local) { return transform.TransformPoint(local); }
    }
}
