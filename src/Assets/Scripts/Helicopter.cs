/*
 * Flies a helicopter after the object tagged GameCamera. Each physics step turns the nose toward
 * the camera, speeds up or slows down to approach it, tilts the model to match speed and turning,
 * and bobs the height with Perlin noise around flyHeight.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour
{

    private Transform myTransform; //cache transform

    public Transform target; //target to aim for
    public float maxSpeed = 30f;
    public float stopMoveMinDistance = 10f;
    public float rotateSpeed = 30f;
    public Transform followPointRoot;
    public Transform followPoint;

    public float currentSpeed;
    public float targetSpeed;

    Vector3 direction;
    float distance;
    
    public float flyHeight;
    public float heightScale = 1;
    public float xScale = 1;
    public bool reverse = false;
    public Transform model;

    public void Active()
    {
        gameObject.SetActive(true);

        // Appears at the camera's position offset by MyRandom.SpheresSideRandomPoint2D(100f).
        myTransform.position = target.position + MyRandom.SpheresSideRandomPoint2D(100f);
    }
    public void Unactive()
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        myTransform = transform; //cache transform
        // Detaching followPointRoot means it no longer moves with the helicopter.
        followPointRoot.parent = null;
        FindTarget();
    }

    //直升机绑定摄像机听为目标物
    void FindTarget()
    {
        target = GameObject.FindWithTag("GameCamera").transform;
    }


    //上下浮动
    void UpDown()
    {
        // Perlin noise lies roughly in 0..1, so the height stays near flyHeight to flyHeight +
        // heightScale. reverse mirrors it within that band.
        float heightOffset = heightScale * Mathf.PerlinNoise(Time.time * xScale, 0);
        if (reverse)
        {
            heightOffset = heightScale - heightOffset;
        }
        Vector3 position = transform.position;
        position.y = flyHeight + heightOffset;
        transform.position = position;
    }

    //朝向目标物体
    public void MoveToTarget()
    {
        if (target)
        {   
            //水平平行化的位置
            Vector3 myPosition = myTransform.position;
            // Heights are flattened, so only horizontal distance sets the speed.
            myPosition.y = 0;
            Vector3 targetPosition = target.position;
            targetPosition.y = 0;
            
            direction = (targetPosition - myPosition).normalized;
            distance = (targetPosition - myPosition).magnitude;
            
            //目标匀加匀减速
            targetSpeed = maxSpeed / stopMoveMinDistance * (distance - stopMoveMinDistance < 0 ? 0 : distance - stopMoveMinDistance);
            // The line above maps distance d to maxSpeed / stopMoveMinDistance * (d -
            // stopMoveMinDistance). With 30 and 10: d ≤ 10 gives 0, d = 15 gives 15, and d ≥ 20
            // reaches the cap of 30.
            targetSpeed = targetSpeed > maxSpeed ? maxSpeed : (targetSpeed < 0 ? 0 : targetSpeed);

            //当前速度匀加匀减速
            if (currentSpeed < targetSpeed)
            {
                // The speed changes by 50 units per second each second. It can overshoot by one
                // step, and the next line clamps it.
                currentSpeed += Time.deltaTime * 50;
            }
            else
            {
                currentSpeed -= Time.deltaTime * 50;
            }
            
            currentSpeed = currentSpeed > maxSpeed ? maxSpeed : (currentSpeed < 0 ? 0 : currentSpeed);

            // Motion is along the current facing, not straight at the target, so it depends on
            // LookAtTarget turning the nose.
            myTransform.position += myTransform.forward * currentSpeed * Time.deltaTime;
        }
    }

    //直升机机头摆正
    public void LookAtTarget()
    {
        Vector3 CrossValue = Vector3.Cross(myTransform.forward, target.position - myTransform.position).normalized;
        
        // A positive y in the cross product means the target is to the right, and the positive yaw
        // turns toward it. The turn rate is at most rotateSpeed degrees per second.
        myTransform.Rotate(0, CrossValue.y * Time.deltaTime * rotateSpeed, 0);
    }

    //模拟动画
    public void SimulationAnimation()
    {
        //前后左右旋转角度
        Vector3 CrossValue = Vector3.Cross(model.forward, target.position - model.position).normalized;
        Vector3 modelAngles = Vector3.zero;
        // Pitch follows the speed, capped at 30°. Roll uses the turn side times the negative
        // speed. Both ease toward their values at 25 × deltaTime per step.
        modelAngles.x = Mathf.LerpAngle(model.localEulerAngles.x, Mathf.Clamp(currentSpeed, -30f, 30f), Time.deltaTime * 25f);
        modelAngles.z = Mathf.LerpAngle(model.localEulerAngles.z, CrossValue.y * Mathf.Clamp(-currentSpeed, -30f, 30f), Time.deltaTime * 25f);

        model.localEulerAngles = modelAngles;
    }

    void FixedUpdate()
    {
        // Order matters: the heading is set before the move, and the bob overrides the y that the
        // move produced.
        LookAtTarget();
        MoveToTarget();
        SimulationAnimation();

        UpDown();
    }
}
