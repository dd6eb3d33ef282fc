/*
 * Runs a shrinking, moving gas circle on a fixed timeline read from the shared GameSyncTimer.
 * Awake seeds the random generator with GameManager.gameRandomSeed and places the gas near
 * centerPosition. It then precomputes, for every stage in sizeOfStep, a target center, the second
 * that stage's shrink starts and the second its safe circle appears. Update turns those times into
 * stage and safe-circle changes and posts the countdown messages. FixedUpdate derives size,
 * position and texture scrolling from elapsed time, and stage changes are passed on to two
 * PoisonGasTextures objects.
 */
using System;
using UnityEngine;

public class PoisonGas : Photon.PunBehaviour
{
    /// <summary>
    /// Moved onto the gas center, at height 1.5, every physics step by SafePointFollowPoisonGas.
    /// </summary>
    [SerializeField]
    private SafePoint safePoint;

    //圆心位置
    [SerializeField]
    private Vector3 centerPosition;
    //记录自己的transform
    private Transform myTransform;
    //现在存储的大小
    private float nowSize;
    //最大的游走范围
    [SerializeField]
    private Vector2 moveRangeX;
    //随机出来的目标圆心位置
    [SerializeField]
    private Vector3 targetPosition;
    //默认毒雾最大缩放值
    [SerializeField]
    private float maxSize = 25; 
    //默认毒雾最小缩放值
    [SerializeField]
    private float minSize = 1;
    //毒雾到最小值所需要的时间
    public float toMinimumSizeUsedTime_Minute;
    //毒雾的缩小速度
    public float reduceSpeedPerSecond;
    //是否被激活
    private bool active;
    //默认毒雾的材质
    [SerializeField]
    private Material myMaterial;
    //初始毒雾的缩放值
    [SerializeField]
    private float textureScale;
    //缩放率(这个是用来计算出现在材质的缩放值的)
    private float textureScaleRate;
    private bool needUpdateData;
    //毒雾准备开始缩小的时间
    [SerializeField]
    private int startTime = 30;
    //现在所处的毒雾阶段
    [SerializeField]
    private int step;
    //移动速度
    [SerializeField]
    private float moveSpeed = 1;
    //现在安全区的位置
    [SerializeField]
    private int safeAreaStep;
    //每一阶段安全区的大小
    public float[] sizeOfStep;
    //每一阶段受到毒雾的伤害
    [SerializeField]
    private float[] damagePercentOfStep;
    //每一阶段移动停留的时间
    [SerializeField]
    public float[] pauseTimeOfStep;
    //保存每一阶段的min毒雾移动目标点
    public Vector3[] targetPositionOfStep;
    //保存每一阶段min毒雾开始移动的时间
    public float[] startTimeOfStep;
    //保存每一阶段安全区的时间
    public float[] safeAreaStartTimeOfStep;

    //安全区物体
    [SerializeField]
    private Transform poisonGas_SafeTexture;
    //记录毒雾在这次移动中的总距离
    private float totalDistanceOfNowStep;
    //现在的毒雾处于停顿移动状态的总时间
    private float totalPausePassTime;

    //显示部分
    //便签和显示部分依次为 大-中-小-最小
    //每 4个 实际是一套
    //毒雾便签
    [SerializeField]
    private PoisonGasTextures poisonGasTextures_Poison;
    //安全便签
    [SerializeField]
    private PoisonGasTextures poisonGasTextures_Safe;
    //广播栏
    private BroadcastSystem broadcastSystem;
    [SerializeField]
    private PoisonGasTimeRemainingMessageUI poisonGasTimeRemainingMessageUI_CN;
    [SerializeField]
    private PoisonGasTimeRemainingMessageUI poisonGasTimeRemainingMessageUI_EN;
    //每一个阶段是否应该有一次的告示
    private GameCamera gameCamera;
    /// <summary>
    /// Its totalPassTime is the only clock used: stage changes, size and position are all
    /// recomputed from it, so after Pause and Active the gas jumps to where the timeline says
    /// instead of resuming where it stopped.
    /// </summary>
    private GameSyncTimer gameSyncTimer;
    /// <summary>
    /// Each wasShow flag lets its countdown broadcast fire once per stage; true means that
    /// threshold is skipped, and SetNowStepSafeArea rearms them.
    /// </summary>
    private bool wasShow60;
    private bool wasShow45;
    private bool wasShow30;
    private bool wasShow15;
    private bool wasShowTimeRemainingMessage;
    //记录缩放值
    private Vector2 scaleVector2;
    //材质缩放所传入的值
    private Vector2 offsetVector2;
    //UV偏移所需速度
    [SerializeField]
    private Vector2 offsetVector2Speed;
    [SerializeField]
    private Renderer wuRenderer;
    [SerializeField]
    private Renderer wu2Renderer;
    [SerializeField]
    private float wu2Speed;
    private Vector2 wu2OffsetVector2;
    /// <summary>
    /// Lets Update call Active only on the first frame the timer reaches startTime; Reset sets it
    /// back.
    /// </summary>
    private bool once = true;

    /// <summary>
    /// Order matters: reduceSpeedPerSecond must be set and the start position chosen before
    /// InitializedData, because stage times divide by that speed and the first target is drawn
    /// around the current position.
    /// </summary>
    void Awake() {

        gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
        gameSyncTimer = GameObject.FindWithTag("GameSyncTimer").GetComponent<GameSyncTimer>();
        myTransform = transform;
        myMaterial.mainTextureScale = new Vector2(textureScale, textureScale);
        // Ratio of texture tiling to gas size, used by MaterialScale; e.g. textureScale 5 and
        // maxSize 25 give 0.2, so size 20 tiles at 4.
        textureScaleRate = textureScale / maxSize;
        nowSize = maxSize;
        gameObject.SetActive(true);
        //延迟1秒显示毒雾画面
        Invoke("ShowRenderer", 1);
        // Size units shrunk per second of shrinking; e.g. maxSize 25, minSize 1 and 8 minutes give
        // 24 / 480 = 0.05.
        reduceSpeedPerSecond = (maxSize - minSize) / (toMinimumSizeUsedTime_Minute * 60f);
        step = 0;
        // Seeding with the game seed makes every client that shares it draw the same start point
        // and stage targets.
        UnityEngine.Random.InitState(GameManager.gameRandomSeed);
        //在"y  = 圆心.y"的平面上随机生成一个xMove,zMove的范围在 !=> "0.5f * moveRangeX ~ 0.5f * moveRangeX" <= !"的平面范围内的 "new Vector3(xMove, 0, zMove)" 方向，该方向加上圆心点位置，作为起始点
        RandomStartPosition();
        InitializedData();
    }

    /// <summary>
    /// Builds the timeline: startTimeOfStep[i] is when shrink i begins, equal to the previous start
    /// plus the previous shrink's duration (size drop divided by reduceSpeedPerSecond) plus the
    /// previous pause; safeAreaStartTimeOfStep[i] is that start minus the previous pause, i.e. the
    /// moment the previous shrink ends.
    /// </summary>
    void InitializedData(){
        targetPositionOfStep = new Vector3[sizeOfStep.Length];
        startTimeOfStep = new float[sizeOfStep.Length];
        safeAreaStartTimeOfStep = new float[sizeOfStep.Length];
        for (int i = 0; i < targetPositionOfStep.Length; i++) {
            targetPositionOfStep[i] = GetRandomCenterPoint(i);
            if (i == 0) {
                startTimeOfStep[0] = startTime;
                safeAreaStartTimeOfStep[0] = startTime;
                continue;
            }
            //判断是要减去第一个的大小还是第二个的大小
            //减去第一个的大小
            if (i == 1) {
                // With speed 0.05, startTime 30, sizeOfStep[0] 20 and pauseTimeOfStep[0] 60: (25 -
                // 20) / 0.05 + 30 + 60 = 190, and the second safe circle appears at 190 - 60 =
                // 130.
                startTimeOfStep[i] = (maxSize - sizeOfStep[0]) / reduceSpeedPerSecond + startTimeOfStep[i-1] + pauseTimeOfStep[i-1];
                safeAreaStartTimeOfStep[i] = startTimeOfStep[i] - pauseTimeOfStep[i-1];
                continue;
            }
            //减去第二个的大小
            startTimeOfStep[i] = (sizeOfStep[i - 2] - sizeOfStep[i - 1]) / reduceSpeedPerSecond + startTimeOfStep[i-1] + pauseTimeOfStep[i-1];
            // From the third stage on, the drop is between the two preceding stage sizes, because
            // shrink i-1 takes the gas from sizeOfStep[i-2] to sizeOfStep[i-1].
            safeAreaStartTimeOfStep[i] = startTimeOfStep[i] - pauseTimeOfStep[i-1];
        }
    }

    //随机生成一个毒雾位置中心点
    void RandomStartPosition(){
        // Half of each moveRangeX component is truncated to an int before being passed, so a range
        // of 101 becomes 50.
        myTransform.position = centerPosition + MyRandom.BetweenTwoCubesRandomPoint2D((int)(moveRangeX.x * 0.5f), (int)(moveRangeX.y * 0.5f));
    }

    //得到现在准备进行的步骤
    public int GetnowStep()
    {
        return step;
    }

    //得到现在毒雾的尺寸
    public float GetNowSize()
    {
        return nowSize;
    }

    //得到毒雾现在的伤害
    public float GetNowStepDamage()
    {
        // Damage for stage k is damagePercentOfStep[k-1]; stage 0 reuses the first entry and
        // stages past the array reuse the last, e.g. step 7 with 5 entries reads index 4.
        if (step - 1 < 0) {
            return damagePercentOfStep[0];
        }
        if (step - 1 < damagePercentOfStep.Length) {
            return damagePercentOfStep[step - 1];
        } else {
            return damagePercentOfStep[damagePercentOfStep.Length - 1];
        }
    }

    //暂停
    public void Pause()
    {
        active = false;
    }

    //激活，当第一次激活的时候，显示出地图白圈
    public void Active()
    {
        if (!active) {
            //激活后 设置显示地图白圈
            active = true;
            poisonGas_SafeTexture.gameObject.SetActive(true);
            // As a sibling of this object, the safe circle no longer takes this object's movement
            // or scale, so SetNowStepSafeArea can place and size it on its own.
            poisonGas_SafeTexture.parent = transform.parent;
        }
    }

    //重置 父物体 PoisonGasManager 下的 Reset
    public void Reset()
    {
        gameObject.SetActive(false);
        HideRenderer();
        once = true;
        active = false;
        CancelInvoke("ChangeCenterPoint");
    }

    //判断应该执行的帧数
    void Update() {
        // Activation and the first stage happen on the same frame: startTimeOfStep[0] equals
        // startTime, so the check below moves step to 1 at once, which FixedUpdate relies on when
        // it indexes step - 1.
        if (once && gameSyncTimer.totalPassTime >= startTime) {
            once = false;
            Active();
        }
        if (active && step < startTimeOfStep.Length) {
            if (gameSyncTimer.totalPassTime >= startTimeOfStep[step]) {
                SetNowStep(step + 1);
            }
            // Scans from the last safe circle down so the latest one whose time has passed wins;
            // index 0's time is startTime, so the first circle shows on activation.
            for (int i = safeAreaStartTimeOfStep.Length -1 ; i >= 0; i--) {
                if (gameSyncTimer.totalPassTime >= safeAreaStartTimeOfStep[i]) {
                    SetNowStepSafeArea(i + 1);
                    break;
                }
            }
            // startTimeOfStep[step] is when the next shrink starts; once step reaches the array
            // length there is no next shrink and no countdown.
            if (step != 0 && step < startTimeOfStep.Length) {
                //毒雾收缩时间提示
                if (!wasShowTimeRemainingMessage && startTimeOfStep[step] - gameSyncTimer.totalPassTime	<= 10) {
                    wasShowTimeRemainingMessage = true;
                    if (Localization.language == "English") {
                        poisonGasTimeRemainingMessageUI_EN.Initialized(10);
                    } else {
                        poisonGasTimeRemainingMessageUI_CN.Initialized(10);
                    }
                }
                //毒雾收缩时间广播，是否开启
                if (!wasShow60 && startTimeOfStep[step] - gameSyncTimer.totalPassTime <= 60) {
                    Debug.Log("if(!wasShow60 && startTimeOfStep[step] - totalPassTime <= 60){");
                    wasShow60 = true;
                    if (Localization.language == "简体中文") {
                        SendBroadcast("距离下一次毒雾收缩还有60秒");
                    } else {
                        SendBroadcast("Next Gas shrink in 60 seconds");
                    }
                }
                if (!wasShow45 && startTimeOfStep[step] - gameSyncTimer.totalPassTime <= 45) {
                    wasShow45 = true;
                    if (Localization.language == "简体中文") {
                        SendBroadcast("距离下一次毒雾收缩还有45秒");
                    } else {
                        SendBroadcast("Next Gas shrink in 45 seconds");
                    }
                }
                if (!wasShow30 && startTimeOfStep[step] - gameSyncTimer.totalPassTime <= 30) {
                    wasShow30 = true;
                    if (Localization.language == "简体中文") {
                        SendBroadcast("距离下一次毒雾收缩还有30秒");
                    } else {
                        SendBroadcast("Next Gas shrink in 30 seconds");
                    }
                }
                if (!wasShow15 && startTimeOfStep[step] - gameSyncTimer.totalPassTime <= 15) {
                    wasShow15 = true;
                    if (Localization.language == "简体中文") {
                        SendBroadcast("距离下一次毒雾收缩还有15秒");
                    } else {
                        SendBroadcast("Next Gas shrink in 15 seconds");
                    }
                }
            }
        }
    }

    //设置现在即将毒雾缩小目标的大小
    void SetNowStep(int _step) {
        // Runs once per stage change: records the straight distance to the new target for Move,
        // and totalPausePassTime = startTime + the pauses of all earlier stages, which FixedUpdate
        // subtracts from elapsed time to get the time spent shrinking.
        if (step != _step) {
            step = _step;
            totalDistanceOfNowStep = (targetPositionOfStep[step - 1] - transform.position).magnitude;
            // E.g. step 3 with pauses 60 and 40: 30 + 60 + 40 = 130.
            totalPausePassTime = startTime;
            for (int i = 1; i < step; i++) {
                totalPausePassTime += pauseTimeOfStep[i-1];
            }
            //设置毒雾的缩放位置
            poisonGasTextures_Poison.SetStep(step -1);
            //广播
            if (Localization.language == "简体中文") {
                SendBroadcast("[FF00C3FF]毒雾开始转移，请移动到地图白圈安全区域内");
            } else {
                SendBroadcast("[FF00C3FF]The Gas starts moving, please move into the white safe circle on the map");
            }
        }
    }

    //设置安全区域物体，在毒雾缩小前显示出
    void SetNowStepSafeArea(int _safeAreaStep) {
        // Places the next safe circle on its stage target at height 10 with that stage's size,
        // before the gas starts moving there.
        if (safeAreaStep != _safeAreaStep) {
            safeAreaStep = _safeAreaStep;
            wasShowTimeRemainingMessage = false;
            //设置安全区的缩放位置
            poisonGas_SafeTexture.transform.position = new Vector3(targetPositionOfStep[safeAreaStep - 1].x, 10, targetPositionOfStep[safeAreaStep - 1].z);
            poisonGas_SafeTexture.transform.localScale = new Vector3(sizeOfStep[safeAreaStep - 1], 1, sizeOfStep[safeAreaStep - 1]);
            poisonGasTextures_Safe.SetStep(safeAreaStep -1);
            //广播，根据停留时间跳过不需要的倒计时提示
            if (safeAreaStep != 1) {
                Debug.Log("safeAreaStep2 : " + safeAreaStep);
                if (pauseTimeOfStep[safeAreaStep - 2] > 60) {
                    Debug.Log("wasShow60 = false");
                    wasShow60 = false;
                } else {
                    Debug.Log("wasShow60 = true");
                    wasShow60 = true;
                }
                if (pauseTimeOfStep[safeAreaStep - 2] > 45) {
                    wasShow45 = false;
                } else {
                    wasShow45 = true;
                }
                if (pauseTimeOfStep[safeAreaStep - 2] > 30) {
                    wasShow30 = false;
                } else {
                    wasShow30 = true;
                }
                if (pauseTimeOfStep[safeAreaStep - 2] > 15) {
                    wasShow15 = false;
                } else {
                    wasShow15 = true;
                }
                // pauseTimeOfStep[safeAreaStep - 2] is the wait between this circle appearing and
                // the next shrink, since circle i+1 appears pauseTimeOfStep[i-1] seconds before
                // shrink i.
                SendBroadcast("距离下一次毒雾收缩还有" + pauseTimeOfStep[safeAreaStep - 2]  + "秒");
            }
        }
    }

    /// <summary>
    /// Finds the broadcast system by tag on first use and caches it; if none is found the message
    /// is dropped and the lookup is tried again on the next call.
    /// </summary>
    void SendBroadcast(string message) {
        if (broadcastSystem) {
            broadcastSystem.AddNewBroadcastMessage(message);
        } else {
            GameObject broadcastSystemGameObj = GameObject.FindWithTag("BroadcastSystem");
            if (broadcastSystemGameObj) {
                broadcastSystem = broadcastSystemGameObj.GetComponent<BroadcastSystem>();
                broadcastSystem.AddNewBroadcastMessage(message);
            }
        }
    }

    //因为需要移动 并且在方法中读取了transform，
    void FixedUpdate()
    {
        if (active)
        {
            //缩小
            nowSize = maxSize - (float)(((gameSyncTimer.totalPassTime - totalPausePassTime) * reduceSpeedPerSecond));
            // The size never goes below the current stage's floor, so during a pause it holds at
            // sizeOfStep[step-1].
            nowSize = (nowSize < sizeOfStep[step-1])?sizeOfStep[step-1]:nowSize;
            myTransform.localScale = new Vector3(nowSize, 2, nowSize);

            //移动
            Move();
            SafePointFollowPoisonGas();
            //调整材质
            MaterialScale();
            //当不是最小值的时候开始移动材质
            MaterialOffset();
            RotateWu();
        }
    }

    //随机到一个新的圆心点,计算原理是 现在的圆心点 + 自己所能移动的半径
    Vector3 GetRandomCenterPoint(int _step)
    {
        //初始情况下 新的中心点 = 自己的position + sizeOfStep[0]移动到自己的这个位置所需要的距离
        if (_step == 0) {
            // The distance passed is the first shrink's duration times moveSpeed, i.e. how far
            // Move travels during that shrink; e.g. (25 - 20) / 0.05 * 1 = 100. Draws repeat until
            // both x and z lie strictly between 0 and 4000.
            while (true) {
                //计算一个目标位置
                Vector3 targetPoint = myTransform.position + MyRandom.SpheresSideRandomPoint2D((maxSize - sizeOfStep[0]) / reduceSpeedPerSecond * moveSpeed);
                //保证坐标获取在 0到4000之间，
                if (targetPoint.x > 0 && targetPoint.x < 4000) {
                    if (targetPoint.z > 0 && targetPoint.z < 4000) {
                        return targetPoint;
                    }
                }    
            }
        } else {
            // Later stages draw around the previous target by the same rule, using the drop from
            // sizeOfStep[_step - 1] to sizeOfStep[_step].
            while (true) {
                //新的中心点 = 上一阶段的中心点targetPositionOfStep[_step - 1] + sizeOfStep[_step-1] - sizeOfStep[_step] 移动到自己的这个位置所需要的距离
                Vector3 targetPoint = targetPositionOfStep[_step - 1] + MyRandom.SpheresSideRandomPoint2D((sizeOfStep[_step - 1] - sizeOfStep[_step]) / reduceSpeedPerSecond * moveSpeed);
                //保证坐标获取在 0到4000之间，
                if (targetPoint.x > 0 && targetPoint.x < 4000) {
                    if (targetPoint.z > 0 && targetPoint.z < 4000) {
                        return targetPoint;
                    }
                }
            }
        }
    }

    //计算应该移动的方向
    void Move()
    {
        //1.计算方向向量
        Vector3 normalDir = (myTransform.position - targetPositionOfStep[step-1]).normalized;
        //忽略高度方向
        normalDir.y = 0;
        //现在的缩圈走的距离需要减去停留的时间
        float curDistance = totalDistanceOfNowStep - (float)(gameSyncTimer.totalPassTime - startTimeOfStep[step - 1]) * moveSpeed;
        // The remaining distance shrinks by moveSpeed per second since the stage started and is
        // clamped at 0, so the gas stops on the target; the position is rebuilt along the
        // target-to-gas direction each step rather than moved incrementally.
        curDistance = (curDistance < 0)? 0 : curDistance;
        myTransform.position = targetPositionOfStep[step-1] + curDistance * normalDir;
        myTransform.position = new Vector3(myTransform.position.x, gameCamera.transform.position.y + 1, myTransform.position.z);
    }

    //让安全区物体跟随毒气
    void SafePointFollowPoisonGas() {
        Vector3 safePointPosition = myTransform.position;
        safePointPosition.y = 1.5f;
        safePoint.transform.position = safePointPosition;
    }

    //调整模型
    void MaterialScale()
    {
        // MaterialScale, MaterialOffset and RotateWu all stop updating once nowSize equals minSize
        // exactly.
        if (nowSize != minSize)
        {
            //计算缩放的值
            scaleVector2.x = textureScaleRate * nowSize;
            scaleVector2.y = textureScaleRate * nowSize;
            //给材质传过去
            myMaterial.mainTextureScale = scaleVector2;
        }
    }

    //调整材质
    void MaterialOffset()
    {
        // Offsets wrap to 0 as soon as they pass 1; inside FixedUpdate, Time.deltaTime is the
        // fixed step length.
        if (nowSize != minSize)
        {
            //用Time.deltaTime计算出偏移值
            offsetVector2.x += Time.deltaTime * offsetVector2Speed.x;
            offsetVector2.y += Time.deltaTime * offsetVector2Speed.y;
            //当到1的时候减少到0重新开始
            offsetVector2.x = (offsetVector2.x > 1) ? 0 : offsetVector2.x;
            offsetVector2.y = (offsetVector2.y > 1) ? 0 : offsetVector2.y;
            //给材质传过去
            myMaterial.mainTextureOffset = offsetVector2;
        }
    }

    //漩涡图片旋转
    void RotateWu()
    {
        if (nowSize != minSize)
        {
            wu2OffsetVector2.x += Time.deltaTime * wu2Speed;
            wu2OffsetVector2.x = (wu2OffsetVector2.x > 1) ? 0 : wu2OffsetVector2.x;
            wu2Renderer.material.mainTextureOffset = wu2OffsetVector2;
        }
    }

    //显示
    void ShowRenderer()
    {
        wuRenderer.enabled = true;
        wu2Renderer.enabled = true;
    }

    //隐藏
    void HideRenderer()
    {
        wuRenderer.enabled = false;
        wu2Renderer.enabled = false;
    }
}
