/*
 * Each frame, reads the on-screen joystick for the local player only and rotates the input by −45°
 * into world directions. It then drives HumanControl's movement and facing with it. While a search
 * is on, facing stays on the search direction, and the fire control system is told to search and
 * shows the aim ray. Car and pick-up actions are forwarded to Human as requests.
 */
using UnityEngine;

/// <summary>
/// 控制移动瞄准
/// 处理与外部功能型脚本的交互
/// </summary>
public class HumanPlayerControl : MonoBehaviour
{
    public bool canMove = true;//玩家是否能操控

    private Transform myTransform;
    public Human human;
    private HumanControl humanControl;    
    public MobileController mobileController;    //虚拟摇杆
    public GameItemButtonCenter gameItemButtonCenter;
    public Backpack backpack;

    private bool isSearchingEnemy;      //标记锁定敌人
    private Vector3 moveDirection;      //移动方向
    private Vector3 lookDirection;      //瞄准方向
    private bool isMine;                //标记玩家

    private void Awake()
    {
        myTransform = this.transform;
        // Human, HumanControl and Backpack must be on the same GameObject.
        human = GetComponent<Human>();
        humanControl = GetComponent<HumanControl>();
        backpack = GetComponent<Backpack>();
    }

    /// <summary>
    /// 控制初始化
    /// </summary>
    public void Initialized(bool _isMine)
    {
        this.isMine = _isMine;
        // Only the local player looks up the joystick and button center by tag. On other instances
        // Update does nothing, because isMine is false.
        if (isMine)
        {
            mobileController = GameObject.FindWithTag("MobileController").GetComponent<MobileController>();


            gameItemButtonCenter = GameObject.FindWithTag("GameButtonCenter").GetComponent<GameItemButtonCenter>();
            gameItemButtonCenter.Initialized(this);
        }
    }

    private void Update()
    {
        if(isMine)
        {
            if (mobileController.isTouchingJoystick)
            {
                // A forward stick input of (0, 0, 1) becomes (0.707, 0, 0.707) after the −45°
                // turn.
                moveDirection = DirectionRotate(mobileController.moveDirection, -45f);
                // When canMove is false the character stops, but facing is still updated below.
                if(canMove)
                    humanControl.Move(moveDirection, true);
                else
                    humanControl.Move(Vector3.zero, false);
                // While searching, facing stays locked on the search direction instead of
                // following movement.
                if (!isSearchingEnemy)
                {
                    lookDirection = moveDirection;
                    humanControl.Look(lookDirection);
                }
                else
                {
                    humanControl.LookAtOnce(lookDirection);
                }
            }
            else
            {
                humanControl.Move(Vector3.zero, false);
                if (isSearchingEnemy)
                {
                    humanControl.LookAtOnce(lookDirection);
                }
            }
        }
    }

    /// <summary>
    /// 锁定敌人
    /// </summary>
    public void SearchEnemy(Vector3 direction)
    {
        isSearchingEnemy = true;
        // Uses the same −45° turn as movement, so the fire control's 15° cone lines up with what
        // the stick points at.
        lookDirection = DirectionRotate(direction,-45f);
        human.humanFireControlSystem.SearchEnemy(lookDirection);
        humanControl.IsSearchEnemy(true);
        // The aim ray is shown only during a search, and UpdateWeaponAimRay draws only while it is
        // active.
        human.humanFireControlSystem.weaponAimRay.gameObject.SetActive(true);
    }

    /// <summary>
    /// 停止锁定敌人
    /// </summary>
    public void StopSearchEnemy()
    {
        isSearchingEnemy = false;
        human.humanFireControlSystem.StopSearchEnemy();
        humanControl.IsSearchEnemy(false);
        human.humanFireControlSystem.weaponAimRay.gameObject.SetActive(false);
    }

    /// <summary>
    /// 方向旋转
    /// </summary>
    /// <param name="inputDirection"></param>
    /// <param name="rotateAngle"></param>
    /// <returns></returns>
    private Vector3 DirectionRotate(Vector3 inputDirection, float rotateAngle)
    {
        Vector3 outputDirection = Vector3.zero;

        float angle = Mathf.Deg2Rad * rotateAngle;
        // This is a 2D rotation in the x–z plane. Input y is ignored and output y is always 0.
        outputDirection.x = inputDirection.x * Mathf.Cos(angle) - inputDirection.z * Mathf.Sin(angle);
        outputDirection.z = inputDirection.x * Mathf.Sin(angle) + inputDirection.z * Mathf.Cos(angle);
        return outputDirection;
    }


    /// <summary>
    /// 上车
    /// </summary>
    public void GetOnCar()
    {
        // Only sends a request to Human. Reparenting the weapon happens in
        // HumanFireControlSystem.GetOnCar.
        human.GetOnCar_Request();
    }

    /// <summary>
    /// 下车
    /// </summary>
    public void GetOffCar()
    {
        human.GetOffCar_Request();
    }

    public void PickItem()
    {
        human.PickItem_Request();
    }
}
