// Stand-in for UnityEngine's CharacterController (engine not available here): Move slides freely sideways and stops on ground below.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private const float SkinWidth = 0.08f;

        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        private bool m_IsGrounded;

        public bool isGrounded { get { return m_IsGrounded; } }

        internal override bool GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 halfExtents)
        {
            Vector3 s = WorldScale;
            float r = radius * Mathf.Max(s.x, s.z);
            worldCenter = WorldPoint(center);
            rotation = transform.rotation;
            halfExtents = new Vector3(r, Mathf.Max(height * 0.5f * s.y, r), r);
            return true;
        }

        /// <summary>
        /// This Move returns nothing; Unity's Move returns CollisionFlags, which tell which sides
        /// were touched during the move.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            transform.position += new Vector3(motion.x, 0f, motion.z);

            Vector3 c, h; Quaternion r;
            GetBox(out c, out r, out h);
            float dy = motion.y;
            m_IsGrounded = false;
            RaycastHit hit;
            if (Physics.Cast(c, Vector3.down, 0f, h.y + Mathf.Max(-dy, 0f) + SkinWidth, Physics.AllLayers, this, out hit))
            {
                float gap = hit.distance - h.y; // from the bottom down to the ground
                float step = Mathf.Max(dy, -gap);
                m_IsGrounded = dy <= 0f && gap + step <= SkinWidth;
                dy = step;
            }
            transform.position += new Vector3(0f, dy, 0f);
        }
    }
}
