/*
 * Runs the weapon aiming and targeting for one character, and is active only on the client that
 * owns the parent PhotonView. Any collider entering the sphere trigger is added to enemyList.
 * UnityUpdate, which other code calls each frame, drops entries that are out of range, picks a
 * target by direction while a search is on, and moves the aim sprite and aim ray to match. A check
 * every 0.1 s drops a target that is no longer visible. The OpenFire overloads set or clear
 * targetInfo, aim through AimTarget and then fire the weapon. The weapon hangs on the hand or on
 * the car turret, and GetOnCar and GetOffCar move it between them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HumanFireControlSystem : Photon.PunBehaviour
{
    public Weapon weapon;
    /// <summary>
    /// Set to 105 in SetFireControlSystem, which also uses it as the trigger sphere radius, so
    /// enemies are collected out to this distance.
    /// </summary>
    private float range;        //子弹继续飞行的距离
    /// <summary>
    /// Always range + 10, so 115. An enemy picked up at 105 stays in the list until it is more than
    /// 115 away, so targets near the edge do not flicker in and out.
    /// </summary>
    private float outRange;     //超出锁定这个目标后脱离锁定的距离

    public SphereCollider sphereCollider;

    public Transform body;      //假如人物没有上车，应该转动的身体部分
    public Transform hand;      //假如人物没有上车，应该挂载武器的位置
    public Transform turret;    //假如人物上车了，应该转身的炮塔
    private bool isGetOnCar = false;  //标记人物有没有上车

    /// <summary>
    /// coreTrigger is the current target, and null means no target. Almost every method here tests
    /// or clears it.
    /// </summary>
    public TargetInfo targetInfo = new TargetInfo(null, string.Empty, null);     //目标信息
    /// <summary>
    /// Holds every transform whose collider entered the sphere, with no duplicates and no filtering
    /// by tag or team. Only the selection methods filter by team, tag and visibility.
    /// </summary>
    private List<Transform> enemyList = new List<Transform>();  //所有可射击目标
    /// <summary>
    /// x and y set a fixed ray thickness. z is overwritten with the raycast hit distance so the ray
    /// stretches to the first obstacle.
    /// </summary>
    private Vector3 weaponAimRayScale = new Vector3(0.04f, 0.04f, 0f);

    [SerializeField] private HumanControl humanControl;
    [SerializeField] private Transform aimUISprite;     //瞄准镜的图片

    private Transform myTransform;
    private PhotonView myPhotonView;
    private Human human;
    private bool beDestroy;
    /// <summary>
    /// lastReactionTime, discoverEnemy, wasReaction and reactionTime together form the reaction
    /// delay state handled by ReactionTime.
    /// </summary>
    private float lastReactionTime;     //上一次反应的时间
    private bool discoverEnemy;
    private bool wasReaction;           //是反应过程，不能开枪
    private float reactionTime;

    public WeaponAimRay weaponAimRay;   //武器瞄准的线，现在只用来做视觉表现
    private RaycastHit rayHit;

    /// <summary>
    /// 准备开枪
    /// </summary>
    private bool isWeaponReady;
    /// <summary>
    /// 是精确瞄准
    /// </summary>
    private bool isPreciseShot;
    private bool isAI;
    private int hitRate;
    private float targetMovingSpeed;
    private Vector3 lastTargetPosition;
    private float lastDeltaTime = 0f;
    private Transform lastTarget;
    private bool canFire;
    private bool isMine;
    private VelocityAndDirection velocityAndDirection;
    private bool isSearchEnemy;
    private Vector3 searchDirection;

    /// <summary>
    /// 现在骑着的车，子弹不能与它碰撞
    /// </summary>
    private Transform nowGetOn_CarCore;


    private void Awake()
    {
        myTransform = this.transform;
        // The PhotonView sits on the parent, so this component must live on a child of the
        // networked object.
        myPhotonView = myTransform.parent.GetComponent<PhotonView>();

        // Non-owners disable the component and never start the repeating visibility check.
        // UnityUpdate also returns early for them because isMine is false.
        if (!myPhotonView.isMine)
        {
            isMine = false;
            this.isAI = false;
            this.enabled = false;
            return;
        }
        // Starts 0.1 s after Awake and repeats every 0.1 s, on the owning client only.
        InvokeRepeating("CheckEnemyVisable", 0.1f, 0.1f);
    }

    /// <summary>
    /// 检测敌人的可视性
    /// </summary>
    private void CheckEnemyVisable()
    {
        if (targetInfo.coreTrigger != null)
        {
            // 如果当前目标不可见，就丢失目标
            if (!GameCommonlyMethod.CheckVisible(targetInfo.coreTrigger))
            {
                // Only the target is cleared and the list entry stays. A later directional search
                // can pick it again once it becomes visible.
                targetInfo.coreTrigger = null;
            }
        }
    }

    /// <summary>
    /// 这个方法在update里应用
    /// </summary>
    public void UnityUpdate()
    {
        // Stops for non-owners and after Dead(). Pruning runs before the search so that the
        // selection never sees an entry that is out of range.
        if (!isMine | beDestroy) return;

        CheckOutRangeEnemy();
        if (isSearchEnemy)
        {
            GetEnemyByDirection();
        }

        if (isMine)
        {
            SetAimUISprite();       //设置瞄准用的图片
            UpdateWeaponAimRay();   //更新瞄准线
        }
        
        // Runs last, so it records the position of whichever target this frame ended with.
        MarkTargetPosition();
    }


    private void UpdateWeaponAimRay()
    {
        // The ray is drawn only while its object is active, which HumanPlayerControl switches on
        // during an enemy search, and while a weapon is held.
        if (weaponAimRay.gameObject.activeSelf && weapon != null)
        {
            if (targetInfo.coreTrigger == null)
            {
                weaponAimRay.SetColor_Orange();
                Vector3 defaultAimEuler = weapon.firePoint.eulerAngles;
                // Zeroing the pitch keeps the idle ray level no matter how the fire point is
                // tilted.
                defaultAimEuler.x = 0;
                weaponAimRay.transform.SetPositionAndRotation(weapon.firePoint.position, Quaternion.Euler(defaultAimEuler));

                // Casts only against layers 0, 11 and 23, up to 200 units. If nothing is hit, the
                // scale keeps its previous length.
                if (Physics.Raycast(weaponAimRay.transform.position, weaponAimRay.transform.forward, out rayHit, 200f, 1 << 0 | 1 << 11 | 1 << 23))
                {
                    weaponAimRayScale.z = rayHit.distance;
                    weaponAimRay.transform.localScale = weaponAimRayScale;
                }
            }
            else
            {
                weaponAimRay.SetColor_Red();
                // Turns the ray from world forward toward the target, so it points straight from
                // the muzzle to the target.
                weaponAimRay.transform.SetPositionAndRotation(weapon.firePoint.position, Quaternion.FromToRotation(Vector3.forward, targetInfo.coreTrigger.position - weapon.firePoint.position));

                if (Physics.Raycast(weaponAimRay.transform.position, targetInfo.coreTrigger.position - weaponAimRay.transform.position, out rayHit, 200f, 1 << 0 | 1 << 11 | 1 << 23))
                {
                    weaponAimRayScale.z = rayHit.distance;
                    weaponAimRay.transform.localScale = weaponAimRayScale;
                }
            }
        }
    }

    /// <summary>
    /// Resets beDestroy and, through SetFireControlSystem, turns the trigger back on after Dead()
    /// had turned it off.
    /// </summary>
    public void Initialize(Human human,bool isMine,bool isAI,int hitRate)
    {
        this.isAI = isAI;
        this.human = human;
        this.hitRate = hitRate;
        this.isMine = isMine;
        if (isMine)
        {
            this.aimUISprite.gameObject.SetActive(true);
        }
        beDestroy = false;
        SetFireControlSystem();
    }

    /// <summary>
    /// 获取武器
    /// </summary>
    public void GetWeapon(GameItemName gameBackpackItem)
    {
        // Resets the reaction state so that a new weapon starts the reaction delay again.
        lastReactionTime = Time.time;
        discoverEnemy = false;
        wasReaction = false;

        InstantiateWeapon(gameBackpackItem);
        SetFireControlSystem();
    }

    /// <summary>
    /// 更换武器
    /// </summary>
    /// <param name="_weapon"></param>
    public void ChangeWeapon(Weapon _weapon)
    {
        // Passing the weapon already held does nothing. The old weapon is only hidden, not
        // destroyed.
        if (_weapon == null) return;

        if (weapon != _weapon)
        {
            if (weapon != null) weapon.gameObject.SetActive(false);

            weapon = _weapon;
            weapon.gameObject.SetActive(true);

            lastReactionTime = Time.time;
            discoverEnemy = false;
            wasReaction = false;

            if (!isGetOnCar)
                weapon.transform.parent = hand;
            else
                weapon.transform.parent = turret;

            // Zeroing the local pose snaps the weapon onto its mount point.
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localEulerAngles = Vector3.zero;
            SetFireControlSystem();
        }
    }

    /// <summary>
    /// 反应时间更新
    /// </summary>
    private void ReactionTime()
    {

        if (targetInfo.coreTrigger == null)
        {
            // While there is no target, the timer keeps being reset to now, so the delay counts
            // from the moment a target appears.
            lastReactionTime = Time.time;
            discoverEnemy = false;
            wasReaction = false;
        }
        else
        {
            if (!discoverEnemy)
            {
                // A random delay is drawn once per target acquisition: 0.25–1.1 s for players and
                // 0.25–2.1 s for AI.
                discoverEnemy = true;
                if (!isAI)
                {
                    reactionTime = Random.Range(0.25f, 1.1f);
                }
                else
                {
                    reactionTime = Random.Range(0.25f, 2.1f);
                }
            }

            // For example, with a delay of 0.8 s and a target first seen at t = 10.0, wasReaction
            // turns true on the first call after t = 10.8.
            if (!wasReaction && Time.time - lastReactionTime > reactionTime)
            {
                wasReaction = true;
            }

        }
    }

    private void InstantiateWeapon(GameItemName gameBackpackItem)
    {
        // Looks up the depot by tag on every call. The weapon is spawned at the origin and then
        // parented to the current mount.
        GameObject _weapon = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>().
            GetWeapon(gameBackpackItem, Vector3.zero, Quaternion.identity);

        if (!isGetOnCar)
            _weapon.transform.parent = hand;
        else
            _weapon.transform.parent = turret;

        _weapon.transform.localPosition = Vector3.zero;
        _weapon.transform.localEulerAngles = Vector3.zero;

        weapon = _weapon.GetComponent<Weapon>();
    }

    private void SetFireControlSystem()
    {
        // Every call restores 105/115 and turns the trigger on. isPreciseShot starts false until
        // the next hit roll.
        range = 105f;
        outRange = range + 10f;
        sphereCollider.radius = range;
        sphereCollider.enabled = true;

        isWeaponReady = true;
        isPreciseShot = false;
    }

    /// <summary>
    /// 指定种子的瞄准目标
    /// </summary>
    /// <param name="randomSeed"></param>
    public void AimTarget(int randomSeed)
    {
        // Seeds UnityEngine's shared Random, so clients given the same seed roll the same hit
        // result. Later Random calls anywhere also follow this seed.
        Random.InitState(randomSeed);
        AimTarget();
    }

    /// <summary>
    /// 瞄准目标
    /// </summary>
    public void AimTarget()
    {
        if (weapon != null)
        {
            if (targetInfo.coreTrigger != null)
            {
                //绑定 炮塔/身体 对目标
                if (!isGetOnCar)
                    body.LookAt(targetInfo.coreTrigger);
                else
                    turret.LookAt(targetInfo.coreTrigger);

                //绑定 武器 对目标
                if (isAI)
                {
                    weapon.LookAtCarCore(targetInfo.coreTrigger);
                }
                else
                {
                    //命中率 = 武器命中率 + 人物自身命中率
                    if (Random.Range(0, 100) < weapon.hitRatePercent + (int)human.humanProperty.hitRatePercent)
                    {
                        isPreciseShot = true;
                        velocityAndDirection = CalculateTargetVelocityAndDirection();
                        // Targets slower than 0.5 get no lead. This also keeps
                        // TrajectoryComputation from dividing by a near-zero target speed.
                        if (velocityAndDirection.velocity < 0.5f)
                        {
                            weapon.LookAtCarCore(targetInfo.coreTrigger);
                        }
                        else
                        {
                            weapon.LookAtPosition(TrajectoryComputation(targetInfo.coreTrigger, weapon.firePoint, velocityAndDirection.velocity, weapon.bulletSpeed, velocityAndDirection.direction));
                        }
                        
                    }
                    else
                    {
                        // On a failed roll the weapon aims at where the target is now, with no
                        // lead, so a moving target is likely missed.
                        isPreciseShot = false;
                        weapon.LookAtCarCore(targetInfo.coreTrigger);
                    }
                }
            }
            else
            {
                //没有目标，则让身体转正面
                if (!isGetOnCar)
                    weapon.LookAtFront(body.eulerAngles);
                else
                    weapon.LookAtFront(turret.eulerAngles);
            }
        }
    }

    /// <summary>
    /// 计算目标速度和方向
    /// </summary>
    /// <returns></returns>
    private VelocityAndDirection CalculateTargetVelocityAndDirection()
    {
        // The tag decides how the owner is found. A car trigger is a grandchild of its Car, and a
        // human trigger is a child of its Human. Any other tag reports zero speed, so AimTarget
        // aims directly.
        switch (targetInfo.coreTrigger.tag)
        {
            case "Car":
                //车 的标记点的目录下他应该挂在这个目标的车核
                return targetInfo.coreTrigger.parent.parent.GetComponent<Car>().GetVelocityAndDirection();
            case "Human":
                //人 的标记点的目录下他应该挂在Human这个脚本
                return targetInfo.coreTrigger.parent.GetComponent<Human>().GetVelocityAndDirection();
            default:
                return new VelocityAndDirection(0, Vector3.zero);
        }
    }

    /// <summary>
    /// 标记目标的位置
    /// </summary>
    private void MarkTargetPosition()
    {
        // Uses Unity's bool conversion for Transform, which is false for destroyed objects as well
        // as null.
        if (targetInfo.coreTrigger)
        {
            lastTargetPosition = targetInfo.coreTrigger.position;
            lastDeltaTime = Time.deltaTime;
        }
    }

    private bool IsSameTarget()
    {
        if (targetInfo.coreTrigger == lastTarget)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 开始开火的方法
    /// </summary>
    public void OpenFire(int buttonNum, int randomSeed)
    {
        //动画控制
        humanControl.OpenFire();

        //武器控制
        AimTarget(randomSeed);
        // Keeps the current target and calls weapon.Fire without a null check, so a weapon must
        // already be held.
        weapon.Fire(buttonNum);
    }

    public void OpenFire(Transform target, int randomSeed)
    {//用于点选地面，进行炮击
        // Overwrites the target with the given ground transform. The target stays set after the
        // shot.
        targetInfo.coreTrigger = target;

        humanControl.OpenFire();
        AimTarget(randomSeed);
        weapon.RPCFire();
    }

    /// <summary>
    /// 开始开火的方法
    /// </summary>
    public void OpenFire()
    {
        // Clears the target so the shot goes straight ahead. It uses the unseeded AimTarget.
        targetInfo.coreTrigger = null;
        //动画控制
        humanControl.OpenFire();

        //武器控制
        AimTarget();
        weapon.RPCFire();
    }

    /// <summary>
    /// 玩家用的开枪方法
    /// </summary>
    /// <param name="canFire"></param>
    public void FireControl(bool canFire)
    {
        if(this.canFire != canFire)
        {
            this.canFire = canFire;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Nothing is added after Dead(). Duplicates are rejected by the linear scan in
        // IsSameEnemy.
        if (!beDestroy)
        {
            if (!IsSameEnemy(other.transform))
            {
                enemyList.Add(other.transform);
            }
        }
    }

    private bool IsSameEnemy(Transform newEnemy)
    {
        if (enemyList.Count > 0)
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (enemyList[i] == newEnemy) return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 获取敌人
    /// </summary>
    private void GetEnemy()
    {
        // Takes the oldest list entry with no filtering, and calls SetTarget only when the target
        // changes.
        if (enemyList.Count > 0)
        {
            if (targetInfo.coreTrigger != enemyList[0])
                targetInfo.SetTarget(enemyList[0], enemyList[0].tag);
        }
        else
        {
            targetInfo.coreTrigger = null;
        }
    }

    public void SearchEnemy(Vector3 _searchDirection)
    {
        isSearchEnemy = true;
        searchDirection = _searchDirection;
    }
    
    public void StopSearchEnemy()
    {
        isSearchEnemy = false;
    }

    /// <summary>
    /// 按照方向获取敌人
    /// </summary>
    private void GetEnemyByDirection()
    {
        // An index of -1 means nothing found yet. The loop keeps the closest candidate by squared
        // distance: with candidates at 10 and 20 units, 100 < 400, so the first wins.
        int nearEnemyIndex = -1;
        float nearEnemyValue = -1f;
        Vector3 myPosition=myTransform.position;
        float valueTemp;
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i] != null)
            {
                myPosition.y = enemyList[i].position.y;
                // The angle is measured on the horizontal plane by raising this character's
                // position to the enemy's height. Only enemies within 15° of searchDirection that
                // are also visible qualify.
                if (Vector3.Angle(enemyList[i].position - new Vector3(myTransform.position.x,enemyList[i].position.y, myTransform.position.z), searchDirection) <= 15 && GameCommonlyMethod.CheckVisible(enemyList[i]))
                {
                    if (!enemyList[i].CompareTag("Car"))
                    {
                        Human tempHuman= enemyList[i].GetComponentInParent<Human>();
                        // A non-car entry needs a Human in its parents, must be alive and must be
                        // on another team.
                        if (!tempHuman.dead && tempHuman.teamID != human.teamID)
                        {
                            // Keeps humans who are on foot, or who ride a car other than the one
                            // this character rides.
                            if (tempHuman.humanFireControlSystem.nowGetOn_CarCore == null || (tempHuman.humanFireControlSystem.nowGetOn_CarCore != null && tempHuman.humanFireControlSystem.nowGetOn_CarCore != nowGetOn_CarCore))
                            {
                                valueTemp = (enemyList[i].position - myTransform.position).sqrMagnitude;
                                if (nearEnemyValue == -1 || valueTemp < nearEnemyValue)
                                {
                                    nearEnemyValue = valueTemp;
                                    nearEnemyIndex = i;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Car cores get no team check. Any car except the one this character rides
                        // can be chosen.
                        if (enemyList[i] != nowGetOn_CarCore)
                        {
                            valueTemp = (enemyList[i].position - myTransform.position).sqrMagnitude;
                            if (nearEnemyValue == -1 || valueTemp < nearEnemyValue)
                            {
                                nearEnemyValue = valueTemp;
                                nearEnemyIndex = i;
                            }
                        }
                    }

                }
            }
        }

        // Because this runs every frame while searching, the target is re-chosen each frame and
        // cleared when nothing qualifies.
        if (nearEnemyIndex != -1)
            targetInfo.SetTarget(enemyList[nearEnemyIndex], enemyList[nearEnemyIndex].tag);
        else
            targetInfo.coreTrigger = null;
    }

    /// <summary>
    /// 获取最近的敌人
    /// </summary>
    public void GetNearestEnemy()
    {
        int nearEnemyIndex = -1;
        float nearEnemyValue = -1f;
        Vector3 myPosition = myTransform.position;
        float valueTemp;

        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i] != null)
            {
                //检测敌人角色

                myPosition.y = enemyList[i].position.y;
                Human tempHuman = enemyList[i].GetComponentInParent<Human>();
                // Same nearest-first rule as the directional search, but with no angle limit and
                // cars excluded. The car tag is tested first in the && chain, so tempHuman is not
                // read for cars.
                if (!enemyList[i].CompareTag("Car") && !tempHuman.dead && tempHuman.teamID != human.teamID && GameCommonlyMethod.CheckVisible(enemyList[i]))
                {
                    if (tempHuman.humanFireControlSystem.nowGetOn_CarCore == null || (tempHuman.humanFireControlSystem.nowGetOn_CarCore != null && tempHuman.humanFireControlSystem.nowGetOn_CarCore != nowGetOn_CarCore))
                    {
                        valueTemp = (enemyList[i].position - myTransform.position).sqrMagnitude;
                        if (nearEnemyValue == -1 || valueTemp < nearEnemyValue)
                        {
                            nearEnemyValue = valueTemp;
                            nearEnemyIndex = i;
                        }
                    }
                }
            }
        }

        if (nearEnemyIndex != -1)
            targetInfo.SetTarget(enemyList[nearEnemyIndex], enemyList[nearEnemyIndex].tag);
        else
            targetInfo.coreTrigger = null;
    }

    /// <summary>
    /// 控制瞄准图片的角度
    /// </summary>
    private void SetAimUISprite()
    {
        if (targetInfo.coreTrigger != null)
        {
            if (!aimUISprite.gameObject.activeSelf)
            {
                aimUISprite.gameObject.SetActive(true);
            }
            // Floats the sprite 6 units above the target. The active state is changed only when it
            // differs.
            aimUISprite.position = targetInfo.coreTrigger.position + Vector3.up * 6f;
        }
        else
        {
            if (aimUISprite.gameObject.activeSelf)
            {
                aimUISprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 在List里检测敌人，删除超出范围、已销毁或已隐藏的敌人。
    /// </summary>
    private void CheckOutRangeEnemy()
    {
        //删除超出范围的敌人
        for (int i = 0; i < enemyList.Count; i++)
        {
            Transform enemyTransform = enemyList[i];
            // Compares squared distances: 115² = 13225, so an enemy at 116 (13456) is removed.
            // Destroyed or inactive entries are removed too.
            if (enemyTransform == null || !enemyTransform.gameObject.activeSelf || (myTransform.position - enemyTransform.position).sqrMagnitude > outRange * outRange)
            {
                enemyList.RemoveAt(i);
                // RemoveAt shifts the next element into slot i, so stepping i back stops it from
                // being skipped.
                i--;
            }
        }
    }

    public void Dead()
    {
        // Stops UnityUpdate and list additions, and turning the trigger off stops new contacts.
        // Initialize undoes both.
        beDestroy = true;
        sphereCollider.enabled = false;
    }

    /// <summary>
    /// 预判瞄准点算法
    /// </summary>
    /// <param name="target">要计算的目标</param>
    /// <param name="firePoint">子弹出現位置</param>
    /// <param name="targetVelocity">要计算目标的速度</param>
    /// <param name="bulletVelocity">子弹速度</param>
    /// <param name="_targetDirection">目标的移动方向</param>
    /// <returns></returns>
    private Vector3 TrajectoryComputation(Transform target, Transform firePoint, float targetVelocity, float bulletVelocity, Vector3 _targetDirection)
    {
        //===============================================
        //初始化变量
        //===============================================
        Vector3 fireTarget = Vector3.zero;  //子弹测试发射方向
        Vector3 targetPosition = target.position;   //要计算的物件的位置
        Vector3 distanceFromTargetToFirePoint = firePoint.position - targetPosition;    //目标和炮塔的距离
        Vector3 targetDirection = _targetDirection;                               //要计算物件的方向

        // θ is the angle between the target's heading and the line from the target to the fire
        // point, which the law of cosines needs.
        float AngleBetweenTheBulletsAndTheDistance = Vector3.Angle(distanceFromTargetToFirePoint, targetDirection);  //子弹和距离线的夹角
        float distanceBetweenTargetAndFirePoint = distanceFromTargetToFirePoint.magnitude;                          //目标和炮塔距离的数值

        //一元二次方程相关运算
        float aValue = 1 - Mathf.Pow(bulletVelocity / targetVelocity, 2);
        float bValue = -(2 * distanceBetweenTargetAndFirePoint * Mathf.Cos(AngleBetweenTheBulletsAndTheDistance * Mathf.Deg2Rad));
        float cValue = Mathf.Pow(distanceBetweenTargetAndFirePoint, 2);

        float disc = Mathf.Pow(bValue, 2) - 4 * aValue * cValue;
        if (disc >= 0)
        {
            float delat01 = (-bValue + Mathf.Sqrt(Mathf.Pow(bValue, 2) - 4 * aValue * cValue)) / (2 * aValue);
            float delat02 = (-bValue - Mathf.Sqrt(Mathf.Pow(bValue, 2) - 4 * aValue * cValue)) / (2 * aValue);

            //选出较大的值
            if (delat01 < delat02)
            {
                // When the bullet is faster, a < 0 and c > 0, so the roots have opposite signs and
                // the larger one lies ahead. For example, d = 10, θ = 90°, vt = 5, vb = 10 gives a
                // = −3, b = 0, c = 100 and roots ±5.77, so 5.77 is picked.
                delat01 = delat02;
            }

            //计算出 子弹方向 用于瞄准
            fireTarget = targetPosition + targetDirection * delat01;
        }
        // Stays Vector3.zero when the discriminant is negative.
        return fireTarget;
    }

    public void GetOnCar(Transform _turret,Transform _carCore)
    {
        this.isGetOnCar = true;
        // Remembering the car core lets both selection methods skip this car and anyone riding it.
        // The target is cleared so a new one is chosen from the turret.
        this.nowGetOn_CarCore = _carCore;
        this.turret = _turret;
        if (weapon)
        {
            weapon.transform.parent = turret;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localEulerAngles = Vector3.zero;
        }
        targetInfo.coreTrigger = null;
    }

    public void GetOffCar()
    {
        // Unlike GetOnCar, this keeps the current target.
        isGetOnCar = false;
        turret = null;
        nowGetOn_CarCore = null;
        if (weapon)
        {
            weapon.transform.parent = hand;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localEulerAngles = Vector3.zero;
        }
    }

}
