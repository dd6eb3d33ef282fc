/*
 * On-screen joystick made of a base (joystick_Texture1) and a knob (joystick_Texture2).
 * Initialized records the base's start position. A touch start moves the base toward the touch and
 * the knob onto it, while touch moves shift only the knob. The knob stays within 0.2 units of the
 * base, and their offset is returned as a direction whose screen x and y become world x and z.
 */
using UnityEngine;

public class Joystick : MonoBehaviour 
{
    [SerializeField]
    private Camera nguiCamera;              //摇杆相机
    public Transform joystick_Texture1;     //摇杆的第一个纹理(底部的那个)
    public Transform joystick_Texture2;     //摇杆的第二个纹理(顶部的那个)
    /// <summary>
    /// Set from the base's position in Initialized. It serves as home for ResetPosition and as the
    /// anchor for the 0.2 limit on touch start.
    /// </summary>
    public Vector3 originPosition;          //摇杆初始位置

    private Vector3 direction;              //移动方向
    private bool lockDirection;             //锁定方向 (主要是为了操作方便)
    public bool isInitialized;               //是否已经被初始化

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialized()
    {
        isInitialized = true;
        originPosition = joystick_Texture1.position;
        ResetPosition();
    }

    /// <summary>
    /// 显示摇杆
    /// </summary>
    public void Show()
    {
        joystick_Texture1.gameObject.SetActive(true);
        joystick_Texture2.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏摇杆
    /// </summary>
    public void Hide()
    {
        joystick_Texture1.gameObject.SetActive(false);
        joystick_Texture2.gameObject.SetActive(false);
    }


    /// <summary>
    /// 更新摇杆位置(触摸点起始)
    /// </summary>
    /// <param name="screenToWorldPoint">触摸点坐标</param>
    /// <returns>移动方向</returns>
    public Vector3 UpdateJoystick_Began(Vector3 screenToWorldPoint)
    {
        Vector3 pointPosition = screenToWorldPoint;


        Vector3 startPointPosition = pointPosition;
        // The base may move at most 0.2 from originPosition: a touch at originPosition + (0.5, 0)
        // puts it at originPosition + (0.2, 0).
        if ((startPointPosition - originPosition).magnitude > 0.2f)                                        //起始触摸点越界
        {
            startPointPosition = originPosition + (startPointPosition - originPosition).normalized * 0.2f;
        }

        SetPosition(startPointPosition, pointPosition);

        if ((joystick_Texture2.position - joystick_Texture1.position).magnitude > 0.2f)
        {
            // The knob offset is clamped to 0.2: (0.3, 0.4), length 0.5, becomes (0.12, 0.16),
            // giving direction (0.6, 0, 0.8).
            joystick_Texture2.position = joystick_Texture1.position + (joystick_Texture2.position - joystick_Texture1.position).normalized * 0.2f;
        }

        Vector3 dir = joystick_Texture2.position - joystick_Texture1.position;
        direction.x = dir.x;
        // direction.y is never written and stays 0, so results lie flat in the XZ plane.
        direction.z = dir.y;
        return direction.normalized;
    }

    /// <summary>
    /// 更新摇杆位置(触摸点移动)
    /// </summary>
    
    public Vector3 UpdateJoystick_Moved(Vector3 screenToWorldPoint)
    {
        Vector3 pointPosition = screenToWorldPoint;

        SetPosition(pointPosition);

        if((joystick_Texture2.position - joystick_Texture1.position).magnitude > 0.05f)                     //锁定方向
        {
            lockDirection = false;
        }

        if ((joystick_Texture2.position - joystick_Texture1.position).magnitude > 0.2f)                           //触摸点越界
        {
            joystick_Texture2.position = joystick_Texture1.position + (joystick_Texture2.position - joystick_Texture1.position).normalized * 0.2f;
        }

        if (!lockDirection)
        {
            Vector3 dir = joystick_Texture2.position - joystick_Texture1.position;
            direction.x = dir.x;
            direction.z = dir.y;
            return direction.normalized;
        }
        else
        {
            return direction;
        }

        
    }


    //设置位置
    private void SetPosition(Vector2 startPointPosition, Vector2 nowPointPosition)
    {
        joystick_Texture1.position = startPointPosition;
        joystick_Texture2.position = nowPointPosition;
    }

    private void SetPosition(Vector2 nowPointPosition)
    {
        joystick_Texture2.position = nowPointPosition;
    }



    /// <summary>
    /// 复位摇杆
    /// </summary>
    public void ResetPosition()
    {
        joystick_Texture1.position = originPosition;
        joystick_Texture2.position = originPosition;
        lockDirection = false;
    }
}
