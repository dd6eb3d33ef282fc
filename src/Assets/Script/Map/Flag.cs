/*
 * Drives an on-screen direction marker for one world object: once Initialize is called, each frame
 * Update measures the object's distance from the game camera, tests whether it is on screen, and
 * decides whether its pooled FlagUI should be shown. CheckState calls Show/Hide on the FlagUI only
 * when the decided state changes. While the marker is shown and the object is off screen,
 * LookAtTarget computes an angle, MoveAlongBorder places the marker on the screen edge along that
 * angle, and FixTextureAngle can keep the icon upright. RecycleFlagUI returns the marker to its
 * pool and stops all per-frame work.
 */
using UnityEngine;

public class Flag : MonoBehaviour
{
    [SerializeField]
    private FlagType flagType;

    /// <summary>
    /// Any value set in the inspector is replaced in Initialize by the transform tagged GameCamera,
    /// so distances are measured from the game camera.
    /// </summary>
    [SerializeField]
    private Transform target;       //玩家位置 或者是车门的位置

    private FlagUI flagUI;                //旗子在屏幕中的UI
    private Transform flagUITransform;   //旗子在画面中UI transform
    private Transform myTransform;       //旗子本身的位置

    /// <summary>
    /// Degrees counterclockwise from screen-up, in the range (0, 360]. LookAtTarget writes it and
    /// MoveAlongBorder reads it in the same frame.
    /// </summary>
    private float nowAngle;              //角度方向

    private Camera nguiCamera;
    private Camera mainCam;              //主相机

    private bool needFixTextureAngle;    //是否需要矫正 拉伸方向
    private bool visible = false;        //是否可见
    private bool active = false;         //是否被激活
    /// <summary>
    /// Set when the squared distance is above 90000, which is a distance above 300 units.
    /// </summary>
    private bool outRange;               //是否在300m以外
    private bool oldOutRange;            //上一秒的在300m以外
    /// <summary>
    /// Becomes true the first frame the object's position is inside the screen rectangle; that is
    /// when the real icon is swapped in.
    /// </summary>
    private bool discovered = false;     //玩家是否仍未发现这个旗子
    private int state;                   //这个旗子的目前状态
    /// <summary>
    /// Holds the state last pushed to the FlagUI, so Show or Hide runs once per change and not
    /// every frame.
    /// </summary>
    private int oldState;                //上一个的状态
    private const int hide = 0;          //这个旗子的目前状态是隐藏的
    private const int show = 1;          //这个旗子的目前状态是显示的

    private Camera gameCamera;           //镜头
    /// <summary>
    /// Captured once in Initialize from the screen size at that moment.
    /// </summary>
    private Rect screenRect;             //屏幕区域

    // Use this for initialization
    public void Initialize(FlagType flagType, bool needFixTextureAngle, bool isHideRealFlag)
    {
        this.flagType = flagType;
        this.needFixTextureAngle = needFixTextureAngle;
        // Update does nothing until this flag is set, so Initialize must run before the flag does
        // any work.
        active = true;

        // Needs scene objects tagged NGUICamera, FlagUIManager and GameCamera; if one is missing,
        // FindWithTag returns null and the following call throws.
        nguiCamera = GameObject.FindWithTag("NGUICamera").GetComponent<Camera>();

        flagUI = GameObject.FindWithTag("FlagUIManager").GetComponent<FlagUIManager>().InstantiateFlagUI(flagType,isHideRealFlag);
        flagUITransform = flagUI.transform;

        mainCam = Camera.main;
        target = GameObject.FindWithTag("GameCamera").transform;
        myTransform = transform;

        //初始化
        flagUITransform.gameObject.SetActive(false);
        // Starts as out of range and hidden, so if the first in-range frame is off screen,
        // CheckState sees oldOutRange true and plays the appear effect.
        outRange = true;
        oldOutRange = true;
        state = hide;
        oldState = state;
        discovered = false;
        visible = false;

        gameCamera = Camera.main;
        screenRect = new Rect(0, 0, Screen.width, Screen.height);
    }

    void Update()
    {
        if (active)
        {
            // These three checks run in this order because CheckState reads outRange and visible
            // from the same frame.
            CheckDistance();

            CheckVisible();

            CheckState();

            if (!visible && state == show)
            {
                // LookAtTarget must run first, because it sets nowAngle, which MoveAlongBorder
                // uses. It also rotates the marker, which FixTextureAngle then cancels for the
                // icon.
                LookAtTarget();

                MoveAlongBorder(nowAngle);

                if (needFixTextureAngle)
                {
                    FixTextureAngle();
                }
            }
        }
    }

    /// <summary>
    /// 检查自己是否在屏幕可视范围内
    /// </summary>
    void CheckVisible()
    {
        Vector3 point = mainCam.WorldToScreenPoint(myTransform.position);

        // z below zero means the point is behind the camera; the rectangle test alone could accept
        // such a point because its projected x and y can still fall on screen.
        if (point.z < 0 || !screenRect.Contains(point))
        {
            visible = false;
        }
        else
        {
            visible = true;

            if (discovered == false) //这个旗子第一次被发现
            {
                discovered = true;
                flagUI.ShowRealFlag();  //显示真正的图标
            }
        }
    }

    /// <summary>
    /// 检查玩家与旗子的距离
    /// </summary>
    void CheckDistance()
    {
        // If target is null, outRange keeps its last value, which is true right after Initialize.
        if (target)
        {
            if ((target.position - myTransform.position).sqrMagnitude > 90000f)
            {
                outRange = true;
            }
            else
            {
                outRange = false;
            }
        }
    }

    /// <summary>
    /// 检查目前旗子需要是显示还是隐藏
    /// </summary>
    void CheckState()
    {
        // Outside the End state the marker shows only when the object is within range and off
        // screen. It hides when the object is out of range or already visible on screen.
        if (GameManager.gameState != GameState.End)
        {
            if (outRange)   //旗子过远
            {
                state = hide;
            }
            else //旗子在300m以内
            {
                if (visible)  //旗子在屏幕内
                {
                    state = hide;
                }
                else  //旗子在屏幕外
                {
                    state = show;

                    // True only on the first frame after coming into range, so the effect plays
                    // once per entry and not every frame while shown.
                    if (oldOutRange)
                    {
                        flagUI.ShowEffect();
                    }

                }
            }

            // Updated on every frame, whatever the state, so a later entry into range is detected
            // against the previous frame.
            oldOutRange = outRange;

            if (oldState != state)
            {
                oldState = state;

                if (oldState == show)
                {
                    flagUI.Show();
                }
                else
                {
                    flagUI.Hide();
                }
            }
        }
        else
        {
            // In the End state the marker is forced hidden, again only calling Hide when the state
            // actually changes.
            state = hide;

            if (oldState != state)
            {
                oldState = state;
                flagUI.Hide();
            }
        }
    }

    /// <summary>
    /// 矫正旗子的角度，因为旗子的角度会随着旗子旋转
    /// </summary>
    void FixTextureAngle()
    {
        // Passed through to the FlagUI, which zeroes the icon's world rotation after LookAtTarget
        // turned the marker.
        flagUI.FixTextureAngle();
    }

    /// <summary>
    /// 盯着目标（车，武器，补给等..）
    /// </summary>
    void LookAtTarget()
    {
        Vector3 worldPoint = WorldToUI(myTransform.position);
        Vector3 worldPointIn2DPlane = worldPoint - new Vector3(0, 1000, 0);
        Vector3 upDirection = Vector3.up;
        // The normal is forward, so the angle grows counterclockwise from up: a point to the left
        // gives 90, below gives 180, to the right gives 270.
        nowAngle = SignedAngleBetween(upDirection, worldPointIn2DPlane, Vector3.forward);

        //让旗子指向目标
        flagUITransform.eulerAngles = new Vector3(0, 0, nowAngle);
    }

    /// <summary>
    /// 让旗子出现在屏幕边缘
    /// </summary>
    /// <param name="nowAngle">目前旗子所在的角度</param>
    void MoveAlongBorder(float nowAngle)
    {
        //屏幕右上角与左上角的夹角
        float rightTopAndLeftTopAngle = Vector2.Angle(new Vector2(Screen.width, Screen.height), new Vector2(-Screen.width, Screen.height));

        //屏幕右上角与右下角的夹角
        float rightTopAndRightBottomAngle = Vector2.Angle(new Vector2(Screen.width, Screen.height), new Vector2(Screen.width, -Screen.height));

        // Half of each corner angle is the angle from screen-up to the top-left corner, and from
        // screen-left to the bottom-left corner. For example, at 1920x1080 these are about 60.6
        // and 29.4 degrees, and they always sum to 90.
        float rightTopAndLeftTopAngle_averlage = rightTopAndLeftTopAngle * 0.5f;

        float rightTopAndRightBottomAngle_averlage = rightTopAndRightBottomAngle * 0.5f;

        float triangleOfHeight = 0;
        Vector3 screenPosition = Vector3.zero;

        // Top edge, left of centre. For example, 30 degrees at 1920x1080 gives 540 * tan 30 ≈
        // 311.8, so x ≈ 960 - 311.8 = 648.2 and y = 1080.
        if (nowAngle >= 0 && nowAngle < rightTopAndLeftTopAngle_averlage)
        {
            triangleOfHeight = Screen.height * 0.5f * Mathf.Tan(Mathf.Deg2Rad * nowAngle);
            screenPosition = new Vector3((Screen.width * 0.5f - triangleOfHeight), Screen.height, 0);
        }
        else if (nowAngle > rightTopAndLeftTopAngle_averlage && nowAngle < 90f)
        {
            // Left edge, above centre; the offset is taken from the horizontal using 90 minus the
            // angle.
            triangleOfHeight = Screen.width * 0.5f * Mathf.Tan(Mathf.Deg2Rad * (90f - nowAngle));
            screenPosition = new Vector3(0, (Screen.height * 0.5f + triangleOfHeight), 0);
        }
        else if (nowAngle > 90f && nowAngle < (90f + rightTopAndRightBottomAngle_averlage))
        {
            triangleOfHeight = Screen.width * 0.5f * Mathf.Tan(Mathf.Deg2Rad * (90f + rightTopAndRightBottomAngle_averlage - nowAngle));
            screenPosition = new Vector3(0, (Screen.height * 0.5f - (Screen.height * 0.5f - triangleOfHeight)), 0);
        }
        else if (nowAngle > (90f + rightTopAndRightBottomAngle_averlage) && nowAngle < 180f)
        {
            triangleOfHeight = Screen.height * 0.5f * Mathf.Tan(Mathf.Deg2Rad * (180f - nowAngle));
            // Bottom edge, left of centre; the angle is measured back from 180.
            screenPosition = new Vector3((Screen.width * 0.5f - triangleOfHeight), 0, 0);
        }
        else if (nowAngle > 180f && nowAngle < (180f + rightTopAndLeftTopAngle_averlage))
        {
            triangleOfHeight = Screen.height * 0.5f * Mathf.Tan(Mathf.Deg2Rad * (nowAngle - 180f));
            // Bottom edge, right of centre.
            screenPosition = new Vector3((Screen.width * 0.5f + triangleOfHeight), 0, 0);
        }
        else if (nowAngle > (180f + rightTopAndLeftTopAngle_averlage) && nowAngle < 270f)
        {
            triangleOfHeight = Screen.width * 0.5f * Mathf.Tan(Mathf.Deg2Rad * Mathf.Abs(nowAngle - 270f));
            // Right edge, below centre, for angles just under 270.
            screenPosition = new Vector3(Screen.width, (Screen.height * 0.5f - triangleOfHeight), 0);
        }
        else if (nowAngle > 270f && nowAngle < (270f + rightTopAndRightBottomAngle_averlage))
        {
            triangleOfHeight = Screen.width * 0.5f * Mathf.Tan(Mathf.Deg2Rad * Mathf.Abs(nowAngle - 270f));
            screenPosition = new Vector3(Screen.width, (Screen.height * 0.5f + triangleOfHeight), 0);
        }
        else if (nowAngle > (270f + rightTopAndRightBottomAngle_averlage) && nowAngle < 360f)
        {
            triangleOfHeight = Screen.height * 0.5f * Mathf.Tan(Mathf.Deg2Rad * (360f - nowAngle));
            // Top edge, right of centre, for angles just under 360.
            screenPosition = new Vector3((Screen.width * 0.5f + triangleOfHeight), Screen.height, 0);
        }

        // The computed point is in screen pixels with z 0, and is turned into a position in the
        // NGUI camera's world so the marker can be placed there.
        Vector3 uiWorldPosition = nguiCamera.ScreenToWorldPoint(screenPosition);

        flagUITransform.position = uiWorldPosition;
    }

    /// <summary>
    /// 回收旗子自身的UI
    /// </summary>
    public void RecycleFlagUI()
    {
        // Guards against recycling the same FlagUI twice, and clearing active stops Update from
        // touching the returned object.
        if (active)
        {
            active = false;
            flagUITransform.GetComponent<FlagUI>().Recycle();
        }
    }

    /// <summary>
    /// 将世界坐标转换到NGUi天空平面上的坐标,Z永远设置为0，与2D平面同高
    /// </summary>
    /// <returns>世界坐标转换为NGUI不同分辨率平面上的坐标</returns>
    /// <param name="point">世界坐标</param>
    public Vector3 WorldToUI(Vector3 point)
    {
        //世界坐标转换到屏幕坐标
        Vector3 screenPoint = gameCamera.WorldToScreenPoint(point);

        //屏幕坐标转换到NGUI不同分辨率平面上的坐标
        Vector3 uiPoint = nguiCamera.ScreenToWorldPoint(screenPoint);

        //_z设置为0，与2D平面同高
        uiPoint.z = 0f;

        return uiPoint;
    }

    /// <summary>
    /// 返回从a到b的有符号角度，从0度到360度 
    /// </summary>
    /// <returns>返回从a到b的有符号角度.</returns>
    /// <param name="a">A.</param>
    /// <param name="b">B.</param>
    /// <param name="n">N.</param>
    public float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
    {
        // angle in [0,180]
        float angle = Vector3.Angle(a, b);
        float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));
        // Mathf.Sign gives 1 for zero, and a result of exactly 0 is mapped to 360, so the returned
        // range is (0, 360] rather than [0, 360).
        float signed_angle = angle * sign;
        // angle in [0,360]
        return signed_angle <= 0 ? 360 + signed_angle : signed_angle;
    }
}
