// Stand-in for UnityEngine's WheelHit (engine not available here): where a wheel touches the ground.
namespace UnityEngine
{
    public struct WheelHit
    {
        public Vector3 point;
    }
}
