// Stand-in for UnityEngine's BoxCollider (engine not available here): a box (centre, size) in local space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 halfExtents)
        {
            worldCenter = WorldPoint(center);
            rotation = transform.rotation;
            halfExtents = Vector3.Scale(size, WorldScale) * 0.5f;
            halfExtents = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z));
            return true;
        }
    }
}
