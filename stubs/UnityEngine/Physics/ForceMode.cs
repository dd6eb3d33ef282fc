// Stand-in for UnityEngine's ForceMode (engine not available here): how AddForce/AddTorque apply.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }
}
