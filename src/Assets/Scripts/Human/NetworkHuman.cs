/*
 * For the local human, NeedSync compares position, look direction and horizontal movement with
 * what was last sent. A remote copy takes targets through the Sync overloads or SetPosition. Its
 * Update extrapolates by the move direction for up to maxPredictTime and eases toward the target.
 * Facing is applied right away through HumanControl.Look rather than lerped. Update does nothing
 * for the local human.
 */
using UnityEngine;

/// <summary>
/// 人物的网络同步：自己的人物上报位置和方向（SycManager 发出），别人的人物按收到的数据平滑移动
/// </summary>
public class NetworkHuman : MonoBehaviour
{
    [HideInInspector]
    public Vector3 lastSycPosition;
    [HideInInspector]
    public Vector3 lastSycLookDirection;
    [HideInInspector]
    public Vector3 lastSycMoveDirection;

    [SerializeField]
    private float lerpSpeed = 10f;

    //超过这个时间没收到同步就不再按移动方向预测
    [SerializeField]
    private float maxPredictTime = 0.5f;

    private Human human;
    private HumanControl humanControl;

    private bool hasSyncData;
    private Vector3 targetPosition;
    private Vector3 moveDirection;
    private float lastSyncTime;

    private void Awake()
    {
        human = GetComponent<Human>();
        humanControl = GetComponent<HumanControl>();
        lastSycPosition = transform.position;
    }

    /// <summary>
    /// 位置、朝向或移动方向变了才需要同步
    /// </summary>
    public bool NeedSync()
    {
        // Thresholds: position moves over 0.001 units, and direction changes over 0.01 (the square
        // root of 0.0001).
        return (transform.position - lastSycPosition).sqrMagnitude > 0.000001f
            || (humanControl.lookDirection - lastSycLookDirection).sqrMagnitude > 0.0001f
            || (GetMoveDirection() - lastSycMoveDirection).sqrMagnitude > 0.0001f;
    }

    /// <summary>
    /// 记下要发出去的数据
    /// </summary>
    public void UpdateLocalData()
    {
        lastSycPosition = transform.position;
        lastSycLookDirection = humanControl.lookDirection;
        lastSycMoveDirection = GetMoveDirection();
    }

    //水平移动速度
    private Vector3 GetMoveDirection()
    {
        // y is dropped, so falling or jumping alone does not count as a movement change.
        return new Vector3(humanControl.realMoveDirection.x, 0, humanControl.realMoveDirection.z);
    }

    /// <summary>
    /// 近处：位置、朝向、移动方向
    /// </summary>
    public void Sync(Vector3 position, Vector3 lookDirection, Vector3 moveDirection)
    {
        SetTarget(position, moveDirection);
        humanControl.Look(lookDirection);
    }

    /// <summary>
    /// 远处：只有位置
    /// </summary>
    public void Sync(Vector3 position)
    {
        // A zero direction means far humans are not extrapolated.
        SetTarget(position, Vector3.zero);
    }

    /// <summary>
    /// 直接放到这个位置（上下车）
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        transform.position = position;
        // Resetting the target stops Update from pulling the human back to the old target after a
        // teleport.
        SetTarget(position, Vector3.zero);
    }

    private void SetTarget(Vector3 position, Vector3 _moveDirection)
    {
        hasSyncData = true;
        targetPosition = position;
        moveDirection = _moveDirection;
        lastSyncTime = Time.time;
    }

    private void Update()
    {
        if (human.isMine || !hasSyncData) return;

        //按移动方向预测，再平滑靠近
        if (Time.time - lastSyncTime < maxPredictTime)
        {
            // With moveDirection (2,0,0) and 0.5 s of prediction, the target drifts at most 1 unit
            // past the last sync.
            targetPosition += moveDirection * Time.deltaTime;
        }
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * lerpSpeed);
    }
}
