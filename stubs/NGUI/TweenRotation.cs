// Stand-in for NGUI's TweenRotation (NGUI not available here): tweens the local Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = Vector3.Lerp(from, to, factor);
    }
}
