// Stand-in for UnityEngine's Physics (engine not available here): ray and sphere casts against collider shapes; per fixed step, rigidbody motion and trigger/collision messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"
        internal const int AllLayers = ~0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, null, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, null, out hitInfo);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, null, out hitInfo);
        }

        // The layer collision matrix (project settings): pairs of layers whose colliders never meet (triggers neither).
        private static readonly bool[,] ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        // Every collider along the ray, in no particular order (as the engine).
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return hits.ToArray();
            foreach (Collider c in Colliders())
            {
                float d;
                if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Cast(origin, dir, 0f, maxDistance, out d))
                    hits.Add(MakeHit(c, origin, dir, 0f, d));
            }
            return hits.ToArray();
        }

        // The nearest hit; with `self`, its own body's colliders and triggers are skipped (controllers, wheels).
        internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, Collider self, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;
            object selfBody = self != null ? Body(self) : null;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (self != null && (ReferenceEquals(c, self) || c.isTrigger || (selfBody != null && ReferenceEquals(Body(c), selfBody)))) continue;
                float d;
                if (c.Cast(origin, dir, radius, best, out d) && (!found || d < best))
                {
                    found = true;
                    best = d;
                    hitInfo = MakeHit(c, origin, dir, radius, d);
                }
            }
            return found;
        }

        private static RaycastHit MakeHit(Collider c, Vector3 origin, Vector3 dir, float radius, float distance)
        {
            RaycastHit hit = new RaycastHit();
            hit.m_Collider = c;
            hit.m_Distance = distance;
            // The point is taken on the cast line, one radius beyond the sphere's centre at the
            // hit. In Unity, a sphere cast reports the actual contact point on the collider's
            // surface, which can lie off that line.
            hit.m_Point = origin + dir * (distance + radius);
            return hit;
        }

        // Enabled colliders on active live objects that have a shape.
        private static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            int kept = 0;
            for (int i = 0; i < Collider.made.Count; i++)
            {
                Collider c = Collider.made[i];
                if (c.m_Destroyed || (c.gameObject is not null && c.gameObject.m_Destroyed)) continue;
                Collider.made[kept++] = c;
                if (c.enabled && c.IsShape && Engine.IsLive(c.gameObject) && c.gameObject.activeInHierarchy) list.Add(c);
            }
            Collider.made.RemoveRange(kept, Collider.made.Count - kept);
            return list;
        }

        // What moves a collider: its Rigidbody, or itself when it is a CharacterController.
        private static object Body(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null) return rb;
            if (c is CharacterController) return c;
            return null;
        }

        // ---- the fixed step ----

        private struct Pair
        {
            public Collider a, b;
            public bool trigger;
        }

        private sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y)
            {
                return (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            }

            public int GetHashCode(Pair p) { return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b); }
        }

        private static readonly PairComparer comparer = new PairComparer();
        private static List<Pair> touching = new List<Pair>();

        // Engine.Reset: forget who touches whom.
        internal static void Reset() { touching = new List<Pair>(); }

        // Called by the loop every fixed step.
        internal static void Simulate(float dt)
        {
            // Bodies move here with no collision response, so two solid bodies that overlap pass
            // through each other and only get the enter messages below. Unity's physics pushes
            // overlapping bodies apart.
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);

            List<Collider> all = Colliders();
            int n = all.Count;
            object[] body = new object[n];
            bool[] moving = new bool[n];
            Bounds[] box = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                body[i] = Body(all[i]);
                Rigidbody rb = body[i] as Rigidbody;
                moving[i] = rb != null && !rb.isKinematic;
                box[i] = all[i].bounds;
            }
            List<Pair> now = new List<Pair>();
            HashSet<Pair> seen = new HashSet<Pair>(comparer);
            for (int i = 0; i < n; i++)
            {
                if (body[i] == null) continue;
                for (int j = 0; j < n; j++)
                {
                    if (i == j || ReferenceEquals(body[i], body[j])) continue;
                    Collider d = all[i], c = all[j];
                    if (ignoredLayers[d.gameObject.layer, c.gameObject.layer]) continue;
                    Pair p = new Pair { a = d, b = c, trigger = d.isTrigger || c.isTrigger };
                    if (!p.trigger && !moving[i] && !moving[j]) continue;
                    if (!box[i].Intersects(box[j]) || seen.Contains(p) || !Collider.Overlaps(d, c)) continue;
                    seen.Add(p);
                    now.Add(p);
                }
            }

            HashSet<Pair> before = new HashSet<Pair>(touching, comparer);
            List<Pair> previous = touching;
            touching = now;

            // Only trigger pairs get an exit message here. Unity also sends OnCollisionExit when a
            // collision ends, and it sends OnTriggerStay and OnCollisionStay on each step while a
            // pair keeps touching; this stub sends none of these.
            foreach (Pair p in previous)
            {
                if (seen.Contains(p) || !p.trigger || !Valid(p.a) || !Valid(p.b)) continue;
                Send(p.a, "OnTriggerExit", p.b);
                Send(p.b, "OnTriggerExit", p.a);
            }
            foreach (Pair p in now)
            {
                if (before.Contains(p)) continue;
                if (p.trigger)
                {
                    Send(p.a, "OnTriggerEnter", p.b);
                    Send(p.b, "OnTriggerEnter", p.a);
                }
                else
                {
                    Send(p.a, "OnCollisionEnter", MakeCollision(p.a, p.b));
                    Send(p.b, "OnCollisionEnter", MakeCollision(p.b, p.a));
                }
            }
        }

        private static bool Valid(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static Collision MakeCollision(Collider self, Collider other)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            // Only the other collider and the relative velocity are filled in here. In Unity, a
            // Collision also reports the contact points and the impulse.
            Collision collision = new Collision();
            collision.m_Collider = other;
            collision.m_RelativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero);
            return collision;
        }

        // To the collider's object and, when elsewhere, its Rigidbody's object.
        private static void Send(Collider to, string message, object arg)
        {
            if (!Valid(to)) return;
            GameObject go = to.gameObject;
            Rigidbody rb = to.attachedRigidbody;
            GameObject rbObject = rb != null ? rb.gameObject : null;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rbObject != null && !ReferenceEquals(rbObject, go) && rbObject.activeInHierarchy)
                rbObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
