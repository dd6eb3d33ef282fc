/*
 * While canControl is set, Update checks each frame which side of the car the mobile controller's
 * move direction lies on. DirectionRotate turns a vector about the vertical axis.
 */
using UnityEngine;

public class CarPlayerController : MonoBehaviour 
{
    public bool canControl;
    private SimpleCarController simpleCarController;
    private MobileController mobileController;
    private Transform myTransform;


    private float motorInput;                                                                   //对载具发出的电机指令(你让载具往前走的力)
    [SerializeField]
    private float motorInputSpeed = 10;                                                         //接近input电机指令的速度(直接转向后退, 会有一个停顿的时间转为后退指令)

    void Awake()
    {
        myTransform = transform;
        simpleCarController = GetComponent<SimpleCarController>();
        // Awake throws if no object has the MobileController tag, because FindWithTag then returns
        // null.
        mobileController = GameObject.FindWithTag("MobileController").GetComponent<MobileController>();
    }

    void Update()
    {
        if(canControl)
        {
            // The y of Cross(forward, dir) is positive when dir is to the right. For example,
            // forward (0,0,1) and dir (1,0,0) give 1. Parallel or opposite directions give 0 and
            // match neither branch.
            if(Vector3.Cross(myTransform.forward, mobileController.moveDirection).y < 0)                   //左转
            {
            }
            else if(Vector3.Cross(myTransform.forward, mobileController.moveDirection).y > 0)               //右转
            {
            }
        }
    }

    /// <summary>
    /// Rotates in the XZ plane and always returns y = 0. For example, (0,0,1) at 90 degrees becomes
    /// (-1,0,0).
    /// </summary>
    private Vector3 DirectionRotate(Vector3 inputDirection, float rotateAngle)
    {
        Vector3 rotatorDirection = Vector3.zero;
        float angle = Mathf.Deg2Rad * rotateAngle;         //单位弧度

        rotatorDirection.x = inputDirection.x * Mathf.Cos(angle) - inputDirection.z * Mathf.Sin(angle);
        rotatorDirection.z = inputDirection.x * Mathf.Sin(angle) + inputDirection.z * Mathf.Cos(angle);

        return rotatorDirection;
    }
}
