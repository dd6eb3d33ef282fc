/*
 * Value pair set through the constructor: a target's speed and its direction of movement.
 */
using UnityEngine;

//目标的速度（米/秒）与移动方向，用于提前量瞄准
public struct VelocityAndDirection
{
    public float velocity;
    public Vector3 direction;

    public VelocityAndDirection(float _velocity, Vector3 _direction)
    {
        velocity = _velocity;
        direction = _direction;
    }
}
