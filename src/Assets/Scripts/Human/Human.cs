/*
 * Runs one networked player character in a Photon room. Awake gathers the sibling components and
 * scene managers, and Initialized finishes setup differently for the owning client and for remote
 * copies. The class then handles health, knock-down, death, vehicles, item pickup, firing,
 * parachuting and the gas zone. Most changes follow one pattern: the deciding client changes its
 * own hp or state, updates the HP bar and floating numbers, then sends an RPC so other copies
 * apply the same amount. Deaths go out AllBuffered. Per-frame work runs through UnityUpdate,
 * UnityFixedUpdate and UnityLateUpdate, which the UpdateSystem calls after Awake registers the
 * object with it.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// These attributes make Unity add the listed components alongside this one, so the GetComponent
/// calls in Awake and Initialized find a component on the same object.
/// </summary>
[RequireComponent(typeof(HumanProperty))]
[RequireComponent(typeof(HumanStatus))]
[RequireComponent(typeof(HumanControl))]
[RequireComponent(typeof(Backpack))]
[RequireComponent(typeof(HumanAudio))]
[RequireComponent(typeof(HumanUIs))]
[RequireComponent(typeof(NetworkHuman))]
[RequireComponent(typeof(CharacterController))]
public class Human : Photon.PunBehaviour
{
    /// <summary>
    /// This field is assigned in the inspector, not looked up. Initialized sets it up for every
    /// copy, but only the owner's copy keeps its GameObject active.
    /// </summary>
    public HumanFireControlSystem humanFireControlSystem;
    private HumanUIs humanUIs;
    private HumanControl humanControl;
    [HideInInspector]
    public Backpack backpack;
    [HideInInspector]
    public HumanProperty humanProperty;
    [HideInInspector]
    public HumanStatus humanStatus;
    /// <summary>
    /// Set only by Initialized. Code that can run before Initialized has to rely on
    /// photonView.isMine instead.
    /// </summary>
    public bool isMine;
    public bool isAI;
    /// <summary>
    /// The player's network ID, set by SetIDAndName. Death and kill handling compare it with
    /// attacker IDs and with PlayerInformation.GetPlayerNetworkID().
    /// </summary>
    public string id;
    public string playerName;
    /// <summary>
    /// Starts empty. FindMyTeam treats an empty team on the owner's copy as having no team.
    /// </summary>
    public string teamID = string.Empty;
    bool waittingIDCallBack = true;
    bool canControl;
    bool isFreezeRig;

    /// <summary>
    /// The target point other humans aim at: RPCOpenFire resolves a "Human" target to this
    /// transform. It is deactivated while seated in a car and destroyed in Die.
    /// </summary>
    public Transform coreTrigger;
    /// <summary>
    /// Set only inside Die. Once true, every damage, heal and poison path returns early, so late or
    /// duplicate RPCs change nothing.
    /// </summary>
    public bool dead;
    [HideInInspector]
    public HumanAudio humanAudio;


    [HideInInspector]
    public GameManager gameManager;
    [SerializeField]
    Rigidbody myRig;
    CharacterController characterController;
    [SerializeField]
    private BoxCollider myBodyTrigger;
    public GameObject bodys;
    [HideInInspector]
    public HumanActionTrigger humanActionTrigger;
    /// <summary>
    /// The seat number inside nowCar. Seat 0 is the driver seat throughout the vehicle code.
    /// </summary>
    int seatIndex;
    CarSeatAndTurret nowCarSeatAndTurret;
    /// <summary>
    /// Non-null while this human sits in a car. CloseUI, OpenUI, the body renderer toggles and the
    /// gas check all skip their work while it is set.
    /// </summary>
    public Car nowCar;
    /// <summary>
    /// The owner gets the player sign and teammates get a teammate sign. For non-teammates
    /// FindMyTeam destroys the sign. UnityFixedUpdate moves whichever sign exists.
    /// </summary>
    [HideInInspector]
    public Transform miniMap_Sign_Player;
    GameTeamMatchSystem gameTeamMatchSystem;
    [HideInInspector]
    public NetworkHuman networkHuman;
    HumanPhotonVoice humanPhotonVoice;
    [HideInInspector]
    public CreateManager createManager;
    [HideInInspector]
    public GameCamera gameCamera;

    [HideInInspector]
    public BroadcastSystem broadcastSystem;
    [HideInInspector]
    public HumanPlayerControl humanPlayerControl;
    [SerializeField]
    GameObject parachute;
    TeammateManager teammateManager;
    [HideInInspector]
    public HumanAnimation humanAnimation;

    /// <summary>
    /// Looked up in Initialized, and only in the big world. The gas methods are only scheduled in
    /// that state.
    /// </summary>
    PoisonGas poisonGas;
    /// <summary>
    /// Records whether the repeating PoisonGas tick is running. Enter and Exit act only when this
    /// flag changes, so repeated checks from the same side do nothing.
    /// </summary>
    bool isEnterPoisionGas;

    /// <summary>
    /// A sync object from SycManager, parented to this human so it follows. Die detaches it, so it
    /// outlives this object's destruction.
    /// </summary>
    SycObj mySycObj;
    /// <summary>
    /// Refreshed by CheckVisible on remote copies and true otherwise. It gates the floating numbers
    /// raised by RPCs and the reopening of the UI after leaving a car.
    /// </summary>
    bool visible;
    /// <summary>
    /// The attacker of the most recent poisoning hit. It is credited when bleeding or poison on the
    /// knocked-down state ends in death.
    /// </summary>
    string lastPoison_AttackerID;

    /// <summary>
    /// Each tagged scene object looked up here must exist in the current scene, or GetComponent on
    /// the null result throws. The match system is needed only in the waiting room and the teammate
    /// manager only in the big world.
    /// </summary>
    void Awake()
    {        
        createManager = GameObject.FindWithTag("CreateManager").GetComponent<CreateManager>();

        if (GameManager.gameState == GameState.OnWaittingRoom)
            gameTeamMatchSystem = GameObject.FindWithTag("GameTeamMatchSystem").GetComponent<GameTeamMatchSystem>();
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        humanProperty = GetComponent<HumanProperty>();
        humanStatus = GetComponent<HumanStatus>();
        humanControl = GetComponent<HumanControl>();
        backpack = GetComponent<Backpack>();
        humanAudio = GetComponent<HumanAudio>();
        characterController = GetComponent<CharacterController>();
        networkHuman = GetComponent<NetworkHuman>();
        gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
        broadcastSystem = GameObject.FindWithTag("BroadcastSystem").GetComponent<BroadcastSystem>();

        //添加到更新
        GameObject.FindWithTag("UpdateSystem").GetComponent<UpdateSystem>().LoginHuman(this);

        // In any other state teammateManager stays null.
        if (GameManager.gameState == GameState.OnBigWorld)
        {
            teammateManager = GameObject.FindWithTag("TeammateManager").GetComponent<TeammateManager>();
        }

        // Remote copies set themselves up at once as non-owner, non-AI. The owning copy waits for
        // Initialized to be called with its own flags.
        if (!photonView.isMine) Initialized(false, false);

        // Registration with the GameManager comes last, after remote copies have finished
        // Initialized.
        gameManager.LoginHuman(this);
    }

    /// <summary>
    /// The order of steps matters. humanUIs is fetched and its HP bar created before SetIDAndName
    /// runs, because SetIDAndName writes the name onto it. The voice object must exist before
    /// FindMyTeam calls SetTeamVoice.
    /// </summary>
    public void Initialized(bool isMine, bool isAI)
    {
        this.isMine = isMine;
        this.isAI = isAI;

        if (isMine)
        {
            // The owner builds its own model here. InitializedCharactor also sends a buffered RPC
            // so every other client builds the same model.
            InitializedCharactor();

            // Created over the network only by the owner. FindMyTeam later switches it to team
            // voice.
            humanPhotonVoice = PhotonNetwork.Instantiate("HumanPhotonVoice", Vector3.zero, Quaternion.identity, 0).GetComponent<HumanPhotonVoice>();
            humanPhotonVoice.Initialized(this.isMine);
            gameObject.AddComponent<HCC>();
        }

        humanFireControlSystem.Initialize(this, isMine, false, 30);

        humanUIs = GetComponent<HumanUIs>();
        // The bar fill is hp divided by max. For example, with maxHp 100 and nowHp 80, (1/100)*80
        // gives 0.8. The same formula appears after every hp change below.
        humanUIs.InstantiateHpUI((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

        isShowUI = true;
        isShowBody = true;
        visible = true;

        // The returned sync object is placed at this human's position and parented to it, so it
        // moves with the character until Die detaches it.
        mySycObj = GameObject.FindWithTag("SycManager").GetComponent<SycManager>().Login(this);

        mySycObj.transform.position = transform.position;
        mySycObj.transform.parent = transform;

        gameObject.AddComponent<HumanRoofTrigger>().Initialized(isMine);

        if (isMine)
        {
            gameObject.name = "MyHuman";
            if (gameTeamMatchSystem) gameTeamMatchSystem.myHuman = this;
            if (GameManager.gameState == GameState.OnBigWorld)
            {
                // A team record is created when the player has none, so MyTeamID is filled before
                // SetIDAndName reads it a few lines down.
                if (PlayerInformation.MyTeamID == null || PlayerInformation.MyTeamID == string.Empty)
                {
                    TeamInfosManager.MyTeamInfo_Create();
                }
                miniMap_Sign_Player = GameObject.FindWithTag("MiniMapSystem").GetComponent<MiniMapSystem>().GetPlayerSign().transform;
                GameObject.FindWithTag("BackgroundManager").GetComponent<BackgroundManager>().LoginMyHuman(this);
                // Only the owner checks its height, once per second. Leaving the vertical band
                // counts as drowning.
                InvokeRepeating("CheckHeight", 1, 1);
            }
            // SetIDAndName also rebroadcasts the ID, team and name buffered, and calls FindMyTeam.
            SetIDAndName(PlayerInformation.GetPlayerNetworkID(), PlayerInformation.MyTeamID, PlayerInformation.MyName);
            humanPlayerControl = gameObject.AddComponent<HumanPlayerControl>();
            humanPlayerControl.Initialized(isMine);
            gameCamera.SetTarget(transform);

            gameObject.AddComponent<RoofCheck>();
            humanFireControlSystem.gameObject.SetActive(true);
            humanActionTrigger.gameObject.SetActive(true);
            
        }
        else
        {
            // Remote copies get their position from the network, so their CharacterController is
            // off. Their targeting and action triggers are inactive. CheckVisible starts a
            // self-rescheduling loop that keeps running after this call.
            characterController.enabled = false;
            humanFireControlSystem.gameObject.SetActive(false);
            humanActionTrigger.gameObject.SetActive(false);
            CheckVisible();
        }

        if (GameManager.gameState == GameState.OnBigWorld)
        {
            // In the big world every human starts attached to the airplane with its body hidden.
            // Parachuting shows the body again.
            GetOnPlane();
            CloseBodyRenderer();

            // The first call runs one second later, so poisonGas, assigned on the next line, is
            // set before the check first reads it.
            InvokeRepeating("CheckIsEnterPoisonGas", 1, 1);
            poisonGas = GameObject.FindWithTag("PoisonGas").GetComponent<PoisonGas>();
            
        }

        // Owner-only starting backpack. Slot 0 holds a pistol marked infinite with 99 ammo, and
        // slots 1 to 3 are empty. Fields not written here keep their default values.
        if (photonView.isMine)
        {
            GameBackpackItemInfo[] startItems = new GameBackpackItemInfo[4];
            startItems[0].gameItemName = GameItemName.Pistol;
            startItems[0].isInfinite = true;
            startItems[0].itemCountOrAmmo = 99;
            startItems[1].gameItemName = GameItemName.None;
            startItems[2].gameItemName = GameItemName.None;
            startItems[3].gameItemName = GameItemName.None;
            backpack.Initialized(isMine, startItems);
        }
    }

    /// <summary>
    /// Spawns the chosen character model under bodys. OthersBuffered keeps the RPC stored in the
    /// room, so players who join later build the same model for this human.
    /// </summary>
    void InitializedCharactor()
    {
        GetComponent<HumanCharactor>().InstantiateCharacter(PlayerInformation.UsingCharacter, bodys.transform);

        if (isMine)
        {
            photonView.RPC("RPCInitializedCharactor", PhotonTargets.OthersBuffered, PlayerInformation.UsingCharacter);
        }
    }
    /// <summary>
    /// Remote side of InitializedCharactor. It builds the model from the index the owner sent.
    /// </summary>
    [PunRPC]
    void RPCInitializedCharactor(int usingCharacter)
    {
        GetComponent<HumanCharactor>().InstantiateCharacter(usingCharacter, bodys.transform);
    }

    /// <summary>
    /// Each call schedules the next one. Polling is every 0.1 s while on screen and every 1 s while
    /// not, so it only needs to be started once.
    /// </summary>
    void CheckVisible()
    {
        visible = GameCommonlyMethod.CheckVisible(transform);
        Invoke("CheckVisible", (visible) ? 0.1f : 1f);
    }

    /// <summary>
    /// The owner runs this locally, then sends it buffered to others, whose copies take the else
    /// branch, so it is not relayed again. A remote teammate in the big world records itself as
    /// "id|name"; for example, ID 7 and name P give "7|P".
    /// </summary>
    [PunRPC]
    void SetIDAndName(string _id, string _teamID, string _playerName)
    {
        this.id = _id;
        this.teamID = _teamID;
        this.playerName = _playerName;
        humanUIs.SetName(playerName);
        humanUIs.ShowName();
        if (isMine)
        {
            photonView.RPC("SetIDAndName", PhotonTargets.OthersBuffered, this.id, this.teamID, this.playerName);
            FindMyTeam(teamID);
        }else if (GameManager.gameState == GameState.OnBigWorld && teamID == PlayerInformation.MyTeamID)
        {
            PlayerInformation.LastTeammate = id + "|" + playerName;
        }
    }

    /// <summary>
    /// Returns the current car's ID, or -1 when not seated.
    /// </summary>
    public int GetCarID()
    {
        if (nowCar)
            return nowCar.id;

        return -1;
    }

    /// <summary>
    /// On the owner, a non-empty team is stored, voice switches to team, the human joins the
    /// teammate manager, and the team is rebroadcast buffered. On other copies the team is compared
    /// with the local player's team. A match gives a blue bar and a teammate minimap sign. A
    /// mismatch gives a red bar and removes any sign.
    /// </summary>
    [PunRPC]
    public void FindMyTeam(string _teamID)
    {
        if (isMine)
        {
            if (_teamID != string.Empty)
            {
                teamID = _teamID;
                humanPhotonVoice.SetTeamVoice();
                if (GameManager.gameState == GameState.OnBigWorld)
                {
                    teammateManager.Login(this);
                }
                photonView.RPC("FindMyTeam", PhotonTargets.OthersBuffered, teamID);
            }
            else//waittingRoom 单排时会进入此处
            {
                Debug.Log("waittingRoom 单排时会进入此处");
            }
        }
        else
        {
            teamID = _teamID;
            if (teamID == PlayerInformation.MyTeamID)
            {
                humanUIs.hpUI.BlueColor();

                // The teammate sign is created only if none exists yet, so repeated FindMyTeam
                // calls do not stack signs.
                if (!miniMap_Sign_Player && GameManager.gameState == GameState.OnBigWorld)
                {
                    miniMap_Sign_Player = GameObject.FindWithTag("MiniMapSystem").GetComponent<MiniMapSystem>().GetTeammateSign().transform;
                }

                if (GameManager.gameState == GameState.OnBigWorld)
                {
                    teammateManager.Login(this);
                }
            }
            else
            {
                humanUIs.hpUI.RedColor();
                if (miniMap_Sign_Player) Destroy(miniMap_Sign_Player.gameObject);
            }
        }
    }

    //伤害
    public void BeHit(int damage, string attackerID, DeathCauses deathCauses,bool isCrit, int poison, int slowDownPercent)
    {
        // Exactly one client applies each hit, then sends RPCHit with the final amount so other
        // copies subtract it without applying defense again. Standing, reaching 0 hp in the big
        // world knocks the human down. Knocked down, reaching 0 on the knocked-down hp sends Die
        // to all.
        if (dead)
            return;

        // In self-judgment mode only the owner applies damage. Otherwise the client whose network
        // ID equals attackerID applies it, and other clients ignore the hit.
        if (selfJudgmentDamage)
        {
            //自己判定伤害
            if (photonView.isMine)
            {
                //没倒地时
                if (!isFellDown)
                {
                    if (humanAudio != null)
                        humanAudio.PlayBeHit();

                    // Defense is a percentage cut truncated to an int. For example, damage 50 with
                    // defensePercent 20 gives 50 - (int)(50*20*0.01) = 40.
                    damage = damage - (int)((damage * humanProperty.defensePercent) * 0.01f);

                    humanProperty.nowHp -= damage;

                    // Hp is clamped at 0, so the "== 0" check below is the only way into the
                    // knock-down path.
                    if (humanProperty.nowHp < 0)
                    {
                        humanProperty.nowHp = 0;
                    }

                    humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

                    //飘血（分网络端飘）
                    Vector2 randomPosition = Random.insideUnitCircle;
                    // Floating numbers appear at a random offset within one unit on the ground
                    // plane and one unit above the character.
                    GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Damage(damage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
                    
                    //中毒
                    if (poison != 0)
                    {
                        humanStatus.Poison(poison);
                        lastPoison_AttackerID = attackerID;
                    }

                    //减速
                    if (slowDownPercent != 0)
                    {
                        humanStatus.Ice(slowDownPercent);
                    }

                    //通知
                    photonView.RPC("RPCHit", PhotonTargets.Others, damage, attackerID, isCrit, poison, slowDownPercent);

                    //判定死亡
                    if (GameManager.gameState == GameState.OnBigWorld && humanProperty.nowHp == 0)
                    {
                        // Called locally first, then on others, because the RPC is sent to Others
                        // only.
                        FellDown();
                        photonView.RPC("FellDown", PhotonTargets.Others);
                    }
                }
                else//倒地状态
                {
                    if (humanAudio != null)
                        humanAudio.PlayBeHit();

                    // While knocked down, every hit deals the fixed FellDownDamage whatever the
                    // incoming damage, and no poison is applied.
                    damage = FellDownDamage;
                    humanProperty.fellDownNowHp -= damage;
                    if (humanProperty.fellDownNowHp < 0)
                    {
                        humanProperty.fellDownNowHp = 0;
                    }

                    humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);

                    //飘血（分网络端飘）
                    Vector2 randomPosition = Random.insideUnitCircle;
                    GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Damage(damage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
                    
                    //减速
                    if (slowDownPercent != 0)
                    {
                        humanStatus.Ice(slowDownPercent);
                    }

                    //通知
                    photonView.RPC("RPCHit", PhotonTargets.Others, FellDownDamage, attackerID, isCrit, poison, slowDownPercent);

                    //判定死亡
                    if (GameManager.gameState == GameState.OnBigWorld && humanProperty.fellDownNowHp == 0)
                    {
                        // AllBuffered includes this client, so death also runs here through the
                        // RPC, and late joiners receive it.
                        photonView.RPC("Die", PhotonTargets.AllBuffered, attackerID, (int)deathCauses);
                    }
                }
            }
        }
        else//主判定伤害
        {
            // Shooter-decided mode: only the client that fired applies the damage and informs the
            // rest, including the owner.
            if (attackerID == PlayerInformation.GetPlayerNetworkID())
            {

                //没倒地时
                if (!isFellDown)
                {
                    if (humanAudio != null)
                        humanAudio.PlayBeHit();

                    damage = damage - (int)((damage * humanProperty.defensePercent) * 0.01f);

                    humanProperty.nowHp -= damage;

                    if (humanProperty.nowHp < 0)
                    {
                        humanProperty.nowHp = 0;
                    }

                    humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

                    //飘血（分网络端飘）
                    Vector2 randomPosition = Random.insideUnitCircle;
                    GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Damage(damage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));

                    //中毒
                    if (poison != 0)
                    {
                        humanStatus.Poison(poison);
                        lastPoison_AttackerID = attackerID;
                    }

                    //减速
                    if (slowDownPercent != 0)
                    {
                        humanStatus.Ice(slowDownPercent);
                    }

                    //通知
                    photonView.RPC("RPCHit", PhotonTargets.Others, damage, attackerID, isCrit, poison, slowDownPercent);

                    //判定死亡
                    if (GameManager.gameState == GameState.OnBigWorld && humanProperty.nowHp == 0)
                    {
                        FellDown();
                        photonView.RPC("FellDown", PhotonTargets.Others);
                    }
                }
                else//倒地状态
                {
                    if (humanAudio != null)
                        humanAudio.PlayBeHit();

                    damage = FellDownDamage;//6
                    humanProperty.fellDownNowHp -= damage;
                    if (humanProperty.fellDownNowHp < 0)
                    {
                        humanProperty.fellDownNowHp = 0;
                    }

                    humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);

                    //飘血（分网络端飘）
                    Vector2 randomPosition = Random.insideUnitCircle;
                    GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Damage(damage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));

                    //减速
                    if (slowDownPercent != 0)
                    {
                        humanStatus.Ice(slowDownPercent);
                    }

                    //通知
                    photonView.RPC("RPCHit", PhotonTargets.Others, FellDownDamage, attackerID, isCrit, poison, slowDownPercent);

                    //判定死亡
                    if (GameManager.gameState == GameState.OnBigWorld && humanProperty.fellDownNowHp == 0)
                    {
                        photonView.RPC("Die", PhotonTargets.AllBuffered, attackerID, (int)deathCauses);
                    }
                }
            }
        }
        
    }
    
    /// <summary>
    /// Receiving side of BeHit. The damage arrives already reduced by defense, so it is subtracted
    /// as is. Poison status is applied only while standing. Floating numbers appear only when this
    /// copy is on screen.
    /// </summary>
    [PunRPC]
    public void RPCHit(int damage, string attackerID, bool isCrit, int poison, int slowDownPercent)
    {
        if (dead)
            return;

        //没倒地时
        if (!isFellDown)
        {
            if (humanAudio != null)
                humanAudio.PlayBeHit();

            humanProperty.nowHp -= damage;

            if (humanProperty.nowHp < 0)
            {
                humanProperty.nowHp = 0;
            }


            if (poison != 0)
            {
                humanStatus.Poison(poison);
                lastPoison_AttackerID = attackerID;
            }

            humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

            //飘血（分网络端飘）
            if (visible)
            {
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Damage(damage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
            }
        }
        else//倒地状态
        {
            if (humanAudio != null)
                humanAudio.PlayBeHit();

            humanProperty.fellDownNowHp -= damage;
            if (humanProperty.fellDownNowHp < 0)
            {
                humanProperty.fellDownNowHp = 0;
            }

            humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);

            //飘血（分网络端飘）
            if (visible)
            {
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Damage(damage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
            }
        }
    }

    #region 摔落伤害相关

    /// <summary>
    /// True between FellDown and BeRescued. While set, damage goes to fellDownNowHp instead of
    /// nowHp, and Heal does nothing.
    /// </summary>
    public bool isFellDown;
    /// <summary>
    /// Damage per hit while knocked down, used by both BeHit modes and sent as the RPCHit amount.
    /// </summary>
    const int FellDownDamage = 6;
    /// <summary>
    /// Refills the knocked-down hp and turns the bar orange. On the owner it also closes controls,
    /// cancels healing and starts a bleed of 1 point per second. Teammates get a broadcast naming
    /// the downed player. An occupant is first asked to leave the car.
    /// </summary>
    [PunRPC]
    void FellDown()
    {
        isFellDown = true;
        humanProperty.fellDownNowHp = humanProperty.fellDownMaxHp;

        humanUIs.hpUI.OrangeColor();

        // Leaving the car can call FellDown again through GetOffCar when nowHp is 0, which is why
        // the bleed timer below is cancelled before it is restarted.
        if (nowCar != null)
        {
            GetOffCar_Request();
        }

        if (isMine)
        {
            GameObject.FindWithTag("GamePlayingMenu").GetComponent<GamePlayingMenu>().CloseControlButton();
            humanPlayerControl.gameItemButtonCenter.ClearTouchingButton();
            backpack.CancelHealing();
            // Cancelling first means a second FellDown call restarts the bleed instead of running
            // two loops at once.
            CancelInvoke("FellDownContinuousInjury");
            InvokeRepeating("FellDownContinuousInjury", 1, 1);
            if (Localization.language == "English")
            {
                broadcastSystem.AddNewBroadcastMessage("[FFAE00FF]You have been knocked down, please wait for your teammates to rescue you");
            }
            else
            {
                broadcastSystem.AddNewBroadcastMessage("[FFAE00FF]你已被击倒，请等待队友救援");
            }
        }
        else if (teamID == PlayerInformation.MyTeamID)
        {
            HumanIdNameColor humanIdNameColor = teammateManager.FindHumanIdNameColorByID(id);
            if (humanIdNameColor != null)
            {
                if (Localization.language == "English")
                {
                    broadcastSystem.AddNewBroadcastMessage("[FFAE00FF]Your teammate " + humanIdNameColor.color + humanIdNameColor.name + " [FFAE00FF]has been knocked down, go and rescue him");
                }
                else
                {
                    broadcastSystem.AddNewBroadcastMessage("[FFAE00FF]你的队友 " + humanIdNameColor.color + humanIdNameColor.name + " [FFAE00FF]被击倒了，快去救他");
                }
            }
        }

    }
    //摔落持续伤害
    void FellDownContinuousInjury()
    {
        // Owner-only bleed tick. Each second removes 1 knocked-down hp and mirrors it to others.
        // At 0 it sends Die with the bleeding cause, crediting the last poisoner. For example,
        // with fellDownMaxHp 30 and no other damage, death comes on the 30th tick.
        if (dead)
            return;

        if (photonView.isMine)
        {
            humanProperty.fellDownNowHp -= 1;
            if (humanProperty.fellDownNowHp < 0)
            {
                humanProperty.fellDownNowHp = 0;
            }
            humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);
            photonView.RPC("RPCFellDownContinuousInjury", PhotonTargets.Others);
            if (GameManager.gameState == GameState.OnBigWorld && humanProperty.fellDownNowHp == 0)
                photonView.RPC("Die", PhotonTargets.AllBuffered, lastPoison_AttackerID, (int)DeathCauses.Bleeding);
        }

    }
    /// <summary>
    /// Mirrors one bleed tick on remote copies. It never triggers death itself; the owner sends
    /// Die.
    /// </summary>
    [PunRPC]
    void RPCFellDownContinuousInjury()
    {
        if (dead)
            return;

        humanProperty.fellDownNowHp -= 1;
        if (humanProperty.fellDownNowHp < 0)
        {
            humanProperty.fellDownNowHp = 0;
        }
        humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);

    }

    /// <summary>
    /// Shows the owner how much rescue time remains, measured from the network time the rescuer
    /// sent. For example, rescueTime 5, sent at 100 and received at 102 leaves 3.
    /// </summary>
    [PunRPC]
    public void BeRescuing(float rescueTime, float networkTime)
    {
        if (isMine)
        {
            float leftTime = 0;
            // A current time below the send time is taken as the clock having wrapped at
            // 4294967.295. For example, sent at 4294966.295 and received at 0.5 gives 1.5 elapsed,
            // so 5 leaves 3.5.
            if (PhotonNetwork.time - networkTime < 0)
            {
                leftTime = rescueTime - (4294967.295f - networkTime + (float)PhotonNetwork.time);
            }
            else
            {
                leftTime = rescueTime - ((float)(PhotonNetwork.time) - networkTime);
            }
            // Clamped so a late message never shows negative time.
            leftTime = leftTime < 0 ? 0 : leftTime;
            backpack.healing_ProgressBarUI.SetPercent_Auto(leftTime);
            broadcastSystem.AddNewBroadcastMessage("正在被治疗，请不要远离...");
        }
    }
    /// <summary>
    /// Owner-only: shows an interruption message and closes the rescue progress bar.
    /// </summary>
    [PunRPC]
    public void CancelRescuing()
    {
        if (isMine)
        {
            broadcastSystem.AddNewBroadcastMessage("治疗中断了...");
            backpack.healing_ProgressBarUI.Close();
        }
    }

    /// <summary>
    /// Runs on every copy. It ends the knocked-down state and stops the owner's bleed. The bar
    /// returns to green for the owner, blue for teammates and red for others. Hp restarts at 20;
    /// for example, with maxHp 100 the bar shows 0.2.
    /// </summary>
    [PunRPC]
    public void BeRescued()
    {
        isFellDown = false;
        if (isMine)
        {
            CancelInvoke("FellDownContinuousInjury");
            humanUIs.hpUI.GreenColor();
            backpack.healing_ProgressBarUI.Close();
        }
        else if (teamID == PlayerInformation.MyTeamID)
        {
            humanUIs.hpUI.BlueColor();
        }
        else
        {
            humanUIs.hpUI.RedColor();
        }
        humanProperty.nowHp = 20;
        humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);
        if (isMine)
        {
            GameObject.FindWithTag("GamePlayingMenu").GetComponent<GamePlayingMenu>().OpenControlButton();
        }
    }
    #endregion

    /// <summary>
    /// Remaining ticks and the per-tick percent for the running RepeatHeal sequence.
    /// </summary>
    int leftRepeatCount;
    int repeatHealValue;
    /// <summary>
    /// Starts a heal over time: the first tick runs at once, then one tick per second. A new call
    /// replaces any running sequence. For example, a count of 3 at 10 heals 10% of max hp at 0, 1
    /// and 2 seconds.
    /// </summary>
    public void RepeatHeal(int repeatCount, int healValue)
    {
        leftRepeatCount = repeatCount;
        repeatHealValue = healValue;
        CancelInvoke("RepeatHeal2");
        InvokeRepeating("RepeatHeal2", 0, 1);
    }
    /// <summary>
    /// Each tick counts down and heals. The timer stops when the count reaches exactly 0.
    /// </summary>
    void RepeatHeal2()
    {
        leftRepeatCount--;
        Heal(repeatHealValue);

        if (leftRepeatCount == 0)
        {
            CancelInvoke("RepeatHeal2");
        }
    }

    /// <summary>
    /// The heal is a percent of max hp. For example, maxHp 100 at 25 heals 25. Only the owner
    /// applies it and broadcasts the amount. Nothing happens when dead, knocked down or already at
    /// full hp, and the floating number shows the unclamped amount.
    /// </summary>
    public void Heal(int healValuePercent)
    {
        if (dead) return;

        if (isFellDown) return;

        int healValue = (int)((humanProperty.maxHp * healValuePercent) * 0.01f);

        if (photonView.isMine)
        {
            if (humanProperty.nowHp < humanProperty.maxHp)
            {
                humanProperty.nowHp += healValue;
                if (humanProperty.nowHp > humanProperty.maxHp) humanProperty.nowHp = humanProperty.maxHp;

                humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

                //飘血（分网络端飘）
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Heal(healValue, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));

                //通知
                photonView.RPC("RPCHeal", PhotonTargets.Others, healValue);
            }
        }
    }
    /// <summary>
    /// Adds the owner's amount and clamps at max hp the same way, so remote copies end at the
    /// owner's value.
    /// </summary>
    [PunRPC]
    public void RPCHeal(int healValue)
    {
        if (dead) return;

        humanProperty.nowHp += healValue;
        if (humanProperty.nowHp > humanProperty.maxHp) humanProperty.nowHp = humanProperty.maxHp;

        humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

        //飘血（分网络端飘）
        if (visible && isShowUI)
        {
            Vector2 randomPosition = Random.insideUnitCircle;
            GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Heal(healValue, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
        }
    }
    /// <summary>
    /// Owner-only direct damage, for example from the poison status. Standing at 0 hp inside a car
    /// only asks to leave the car, and GetOffCar then knocks the human down because nowHp is 0.
    /// Knocked down at 0 ends in Die with the poisoning cause.
    /// </summary>
    public void Poison(int poisonDamage)
    {
        if (dead)
            return;

        if (photonView.isMine)
        {
            if (!isFellDown)
            {
                humanProperty.nowHp -= poisonDamage;
                if (humanProperty.nowHp < 0)
                {
                    humanProperty.nowHp = 0;
                }

                humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

                //飘血（分网络端飘）
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));

                //通知
                photonView.RPC("RPCPoison", PhotonTargets.Others, poisonDamage);

                //判定死亡
                if (GameManager.gameState == GameState.OnBigWorld && humanProperty.nowHp == 0)
                {
                    if (nowCar != null)
                    {
                        GetOffCar_Request();
                    }
                    else
                    {
                        FellDown();
                        photonView.RPC("FellDown", PhotonTargets.Others);
                    }
                }
            }
            else//倒地状态
            {
                humanProperty.fellDownNowHp -= poisonDamage;
                if (humanProperty.fellDownNowHp < 0)
                {
                    humanProperty.fellDownNowHp = 0;
                }

                humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);

                //飘血（分网络端飘）
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
                photonView.RPC("RPCPoison", PhotonTargets.Others, poisonDamage);


                //判定死亡
                if (GameManager.gameState == GameState.OnBigWorld && humanProperty.fellDownNowHp == 0)
                    photonView.RPC("Die", PhotonTargets.AllBuffered, lastPoison_AttackerID, (int)DeathCauses.Poisoning);
            }
        }
    }
    /// <summary>
    /// Mirrors Poison on remote copies. It subtracts from whichever pool the current state uses and
    /// never decides death.
    /// </summary>
    [PunRPC]
    public void RPCPoison(int poisonDamage)
    {
        if (dead)
            return;

        if (!isFellDown)
        {
            humanProperty.nowHp -= poisonDamage;
            if (humanProperty.nowHp < 0)
            {
                humanProperty.nowHp = 0;
            }

            humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

            //飘血（分网络端飘）
            if (visible && isShowUI)
            {
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
            }
        }
        else//倒地状态
        {
            humanProperty.fellDownNowHp -= poisonDamage;
            if (humanProperty.fellDownNowHp < 0)
            {
                humanProperty.fellDownNowHp = 0;
            }

            humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);

            //飘血（分网络端飘）
            if (visible && isShowUI)
            {
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
            }
        }
    }

    /// <summary>
    /// Works only in the big world. It plays the splash and sound locally, then sends a buffered
    /// Die with attacker "-1" and the drowned cause.
    /// </summary>
    public void Drowned()
    {
        if (dead) return;
        if (GameManager.gameState != GameState.OnBigWorld) return;

        GamePool.sprayOfWaterPool.Spawn(transform.position, new Vector3(270,0,0)).GetComponent<ParticleControl>().Active();
        humanAudio.PlayFellIntoWater();

        photonView.RPC("Die", PhotonTargets.AllBuffered, "-1", (int)DeathCauses.Drowned);
    }

    #region 毒圈逻辑
    /// <summary>
    /// Every second, compares the horizontal distance to the gas centre with 100 times its current
    /// size. For example, size 2 gives a radius of 200, so a human 150 units away is inside the
    /// ring and takes no damage. The owner checks itself. For remote copies the master client
    /// checks, and only when damage is not self-judged. Humans in cars are skipped.
    /// </summary>
    void CheckIsEnterPoisonGas()
    {
        if (isMine)
        {
            if (nowCar == null)
            {
                if ((new Vector3(transform.position.x, 0, transform.position.z) - new Vector3(poisonGas.transform.position.x, 0, poisonGas.transform.position.z)).magnitude < 100 * poisonGas.GetNowSize())
                {
                    //不在毒圈内
                    ExitPoisonGas();
                }
                else
                {
                    //在毒圈内

                    EnterPoisonGas();
                }
            }
        }
        else
        {
            if (!selfJudgmentDamage && PhotonNetwork.isMasterClient)
            {
                if (nowCar == null)
                {
                    if ((new Vector3(transform.position.x, 0, transform.position.z) - new Vector3(poisonGas.transform.position.x, 0, poisonGas.transform.position.z)).magnitude < 100 * poisonGas.GetNowSize())
                    {
                        //不在毒圈内
                        ExitPoisonGas();
                    }
                    else
                    {
                        //在毒圈内

                        EnterPoisonGas();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Acts only on the transition into the gas: it shows the warning on the owner and starts the
    /// damage tick one second later.
    /// </summary>
    void EnterPoisonGas()
    {
        if (GameManager.gameState == GameState.OnBigWorld)
            if (!isEnterPoisionGas)
            {
                isEnterPoisionGas = true;
                if (isMine)
                {
                    gameManager.ShowWarning_LeaveThePoisonGas();
                }

                // Guards against a second repeating tick if one is already scheduled.
                if (!IsInvoking("PoisonGas"))
                    InvokeRepeating("PoisonGas", 1, 1);
            }
    }
    /// <summary>
    /// Acts only on the transition out of the gas: it stops the tick and hides the owner's warning.
    /// </summary>
    void ExitPoisonGas()
    {
        if (GameManager.gameState == GameState.OnBigWorld)
            if (isEnterPoisionGas)
            {
                isEnterPoisionGas = false;
                CancelInvoke("PoisonGas");
                if (isMine)
                {
                    gameManager.HideWarning_LeaveThePoisonGas();
                }

            }
    }

    /// <summary>
    /// One gas tick. Damage is a fraction of the current pool's max. For example, maxHp 100 with a
    /// step damage of 0.05 rounds to 5. The client that decides (the owner, or the master client
    /// for remote humans when damage is not self-judged) applies it, mirrors it, and handles
    /// knock-down or a buffered Die with attacker "-1".
    /// </summary>
    void PoisonGas()
    {
        if (dead)
            return;


        if (isMine)
        {
            if (!isFellDown)
            {
                //按百分比伤害
                int poisonDamage = Mathf.RoundToInt(humanProperty.maxHp * poisonGas.GetNowStepDamage());
                humanProperty.nowHp -= poisonDamage;
                if (humanProperty.nowHp < 0)
                {
                    humanProperty.nowHp = 0;
                }
                humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);
                //飘血（分网络端飘）
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
                //通知
                photonView.RPC("RPCPoisonGas", PhotonTargets.Others, poisonDamage);

                //判定死亡
                if (GameManager.gameState == GameState.OnBigWorld && humanProperty.nowHp == 0)
                {
                    FellDown();
                    photonView.RPC("FellDown", PhotonTargets.Others);
                }
            }
            else//倒地状态
            {
                //按百分比伤害
                int poisonDamage = Mathf.RoundToInt(humanProperty.fellDownMaxHp * poisonGas.GetNowStepDamage());
                humanProperty.fellDownNowHp -= poisonDamage;
                if (humanProperty.fellDownNowHp < 0)
                {
                    humanProperty.fellDownNowHp = 0;
                }

                humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);
                //飘血（分网络端飘）
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
                //通知
                photonView.RPC("RPCPoisonGas", PhotonTargets.Others, poisonDamage);

                //判定死亡
                if (GameManager.gameState == GameState.OnBigWorld && humanProperty.fellDownNowHp == 0)
                {
                    photonView.RPC("Die", PhotonTargets.AllBuffered, "-1", (int)DeathCauses.GasPoisoning);
                }
            }
        }
        else
        {
            if (!selfJudgmentDamage && PhotonNetwork.isMasterClient)
            {
                if (!isFellDown)
                {
                    //按百分比伤害
                    int poisonDamage = Mathf.RoundToInt(humanProperty.maxHp * poisonGas.GetNowStepDamage());
                    humanProperty.nowHp -= poisonDamage;
                    if (humanProperty.nowHp < 0)
                    {
                        humanProperty.nowHp = 0;
                    }
                    humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);
                    //飘血（分网络端飘）
                    Vector2 randomPosition = Random.insideUnitCircle;
                    GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
                    //通知
                    photonView.RPC("RPCPoisonGas", PhotonTargets.Others, poisonDamage);

                    //判定死亡
                    if (GameManager.gameState == GameState.OnBigWorld && humanProperty.nowHp == 0)
                    {
                        FellDown();
                        photonView.RPC("FellDown", PhotonTargets.Others);
                    }
                }
                else//倒地状态
                {
                    //按百分比伤害
                    int poisonDamage = Mathf.RoundToInt(humanProperty.fellDownMaxHp * poisonGas.GetNowStepDamage());
                    humanProperty.fellDownNowHp -= poisonDamage;
                    if (humanProperty.fellDownNowHp < 0)
                    {
                        humanProperty.fellDownNowHp = 0;
                    }

                    humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);
                    //飘血（分网络端飘）
                    Vector2 randomPosition = Random.insideUnitCircle;
                    GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
                    //通知
                    photonView.RPC("RPCPoisonGas", PhotonTargets.Others, poisonDamage);

                    //判定死亡
                    if (GameManager.gameState == GameState.OnBigWorld && humanProperty.fellDownNowHp == 0)
                        photonView.RPC("Die", PhotonTargets.AllBuffered, "-1", (int)DeathCauses.GasPoisoning);
                }
            }
        }

    }

    /// <summary>
    /// Mirrors a gas tick on remote copies, using the amount the deciding client computed.
    /// </summary>
    [PunRPC]
    public void RPCPoisonGas(int poisonDamage)
    {
        if (dead) return;

        if (!isFellDown)
        {
            humanProperty.nowHp -= poisonDamage;
            if (humanProperty.nowHp < 0)
            {
                humanProperty.nowHp = 0;
            }

            humanUIs.SetHpPercent((1.0f / humanProperty.maxHp) * humanProperty.nowHp);

            //飘血（分网络端飘）
            if (visible && isShowUI)
            {
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
            }

        }
        else
        {
            humanProperty.fellDownNowHp -= poisonDamage;
            if (humanProperty.fellDownNowHp < 0)
            {
                humanProperty.fellDownNowHp = 0;
            }

            humanUIs.SetHpPercent((1.0f / humanProperty.fellDownMaxHp) * humanProperty.fellDownNowHp);

            //飘血（分网络端飘）
            if (visible && isShowUI)
            {
                Vector2 randomPosition = Random.insideUnitCircle;
                GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>().Poison(poisonDamage, new Vector3(transform.position.x + randomPosition.x, transform.position.y + 1, transform.position.z + randomPosition.y));
            }
        }
    }

    #endregion 
    /// <summary>
    /// Chooses who decides damage: the owner when true, the attacker's client when false. It also
    /// lets the master client run gas damage for remote humans when false.
    /// </summary>
    public bool selfJudgmentDamage;
    /// <summary>
    /// The owner sets the mode and relays it to others, who apply it without relaying back. The
    /// relay is not buffered, so clients joining later do not receive it.
    /// </summary>
    [PunRPC]
    public void SetSelfJudgmentDamage(bool _selfJudgmentDamage)
    {
        selfJudgmentDamage = _selfJudgmentDamage;
        if (photonView.isMine)
        {
            photonView.RPC("SetSelfJudgmentDamage", PhotonTargets.Others, _selfJudgmentDamage);
        }
    }

    /// <summary>
    /// Guarded by dead so that duplicate or buffered calls run the teardown once. Teardown order:
    /// leave the parachute state, stop control and firing, remove the target trigger, minimap sign
    /// and HP bar, announce the kill, update counts, drop the backpack, detach the sync object,
    /// hide the body, then destroy after 3 seconds.
    /// </summary>
    [PunRPC]
    void Die(string attackerID, int deathCauses)
    {
        if (!dead)
        {
            dead = true;
            // Ground resets the body scale and removes the parachute, so a player killed in
            // mid-air does not keep the enlarged body.
            if(isParachuting) Ground();
            humanControl.Dead();
            humanFireControlSystem.Dead();

            // Destroying the trigger removes this human as a target for other humans' aiming.
            Destroy(coreTrigger.gameObject);

            if(miniMap_Sign_Player) Destroy(miniMap_Sign_Player.gameObject);

            humanUIs.RecycleHpUI();

            // A cause value of 0 skips the kill message. The branches colour the local killer
            // green and teammates in their own colours, and name everyone else by looking up their
            // IDs.
            if (deathCauses != 0)
            {
                if (attackerID == PlayerInformation.GetPlayerNetworkID())
                {
                    SendBroadcast((DeathCauses)deathCauses, "[00ff00]" + PlayerInformation.MyName + "[ffffff]", gameManager.FindHumanNameByID(id));
                }else if(teammateManager.IsMyTeammate(attackerID))
                {
                    HumanIdNameColor humanIdNameColor = teammateManager.FindHumanIdNameColorByID(attackerID);
                    SendBroadcast((DeathCauses)deathCauses, humanIdNameColor.color + humanIdNameColor.name + "[ffffff]", gameManager.FindHumanNameByID(id));
                }else if(teammateManager.IsMyTeammate(id))
                {
                    HumanIdNameColor humanIdNameColor = teammateManager.FindHumanIdNameColorByID(id);
                    SendBroadcast((DeathCauses)deathCauses, gameManager.FindHumanNameByID(attackerID), humanIdNameColor.color + humanIdNameColor.name + "[ffffff]");
                }
                else
                {
                    SendBroadcast((DeathCauses)deathCauses, gameManager.FindHumanNameByID(attackerID), gameManager.FindHumanNameByID(id));
                }
            }
            
            // Only the client whose player did the kill counts it.
            if (attackerID == PlayerInformation.GetPlayerNetworkID())
            {
                gameManager.PlayerKill();
            }
            gameManager.SurvivorDie(isMine, this);

            backpack.UnloadAll();

            // Detached before this object is destroyed so the sync object survives. The owner
            // moves its roof checks onto it so they keep working after the character is gone.
            if (mySycObj != null)
            {
                mySycObj.transform.parent = null;
                if (isMine)
                {
                    mySycObj.gameObject.AddComponent<HumanRoofTrigger>().Initialized(true);
                    mySycObj.gameObject.AddComponent<RoofCheck>();
                }
            }

            CloseBodyRenderer();

            // The 3-second delay leaves the dead character in the scene briefly before removal.
            Invoke("DelayDie", 3);
        }
    }

    /// <summary>
    /// The owner removes the networked object for everyone. Other clients only remove their local
    /// copy.
    /// </summary>
    void DelayDie()
    {
        if (photonView.isMine)
            PhotonNetwork.Destroy(gameObject);
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// In an intact car this only requests leaving the car and does not kill. If the car is already
    /// destroyed, or there is no car, a buffered Die with the unknown cause is sent.
    /// </summary>
    public void ForceDie()
    {
        if (nowCar != null)
        {
            if (!nowCar.beDestroy)
            {
                GetOffCar_Request();
            }
            else
            {
                photonView.RPC("Die", PhotonTargets.AllBuffered, "-1", (int)DeathCauses.Unknown);
            }
        }
        else
        {
            photonView.RPC("Die", PhotonTargets.AllBuffered, "-1", (int)DeathCauses.Unknown);
        }
    }

    #region 登出
    /// <summary>
    /// Local removal without recycling the HP bar. ForceDestroyObj recycles the bar first.
    /// </summary>
    void DestroyObj()
    {
        Destroy(gameObject);
    }

    public void ForceDestroyObj()
    {
        humanUIs.RecycleHpUI();
        Destroy(gameObject);
    }
    #endregion

    /// <summary>
    /// The last two parameters actually receive formatted display names. If no broadcast system is
    /// cached, it is looked up by tag and cached; if none exists, the message is dropped.
    /// </summary>
    void SendBroadcast(DeathCauses deathCauses, string attackerID, string deadID)
    {
        if (broadcastSystem)
        {
            broadcastSystem.AddNewBroadcastMessage(deathCauses, attackerID, deadID);
        }
        else
        {
            GameObject broadcastSystem = GameObject.FindWithTag("BroadcastSystem");
            if (broadcastSystem)
            {
                this.broadcastSystem = broadcastSystem.GetComponent<BroadcastSystem>();
                this.broadcastSystem.AddNewBroadcastMessage(deathCauses, attackerID, deadID);
            }
        }
    }

    /// <summary>
    /// The band is open at both ends. For example, y of -500 or 500, or anything beyond, counts as
    /// drowning.
    /// </summary>
    void CheckHeight()
    {
        if (transform.position.y <= -500 || transform.position.y >= 500)
            Drowned();
    }

    #region 上下载具部分
    /// <summary>
    /// Asks the nearest car for a seat, passing this human's view ID. The seat and car arrive
    /// through GetOnCar.
    /// </summary>
    public void GetOnCar_Request()
    {
        humanActionTrigger.nearestCar.GetComponent<Car>().GetOnCar_Request(photonView.viewID);
    }

    /// <summary>
    /// A seat index of -1 means no seat was given, so the request is ignored. It is also ignored
    /// when this human is knocked down or dead, or the car is marked destroyed.
    /// </summary>
    [PunRPC]
    public void GetOnCar(int _seatIndex, int carViewID)
    {
        if (isFellDown || dead) return;

        if (_seatIndex == -1) return;

        Car _nearestCar = PhotonView.Find(carViewID).GetComponent<Car>();
        if (_nearestCar.beDestroy) return;//服务器已经把车销毁了

        //关闭UI
        CloseUI();

        // CloseUI returns early once nowCar is set, so the UI has to be hidden before this
        // assignment.
        nowCar = _nearestCar;
        seatIndex = _seatIndex;
        nowCarSeatAndTurret = nowCar.GetCarSeatAndTurret(seatIndex);

        humanFireControlSystem.GetOnCar(nowCarSeatAndTurret.turret, nowCar.carCore);
        humanControl.GetOnCar(nowCarSeatAndTurret.turret);
        
        if (isMine)
        {
            characterController.enabled = false;
            _nearestCar.GetComponent<ItemDescription>().Hide();
        }
        bodys.SetActive(false);
        myBodyTrigger.enabled = false;
        humanControl.enabled = false;
        coreTrigger.gameObject.SetActive(false);
        // Seat 0 is the driver: the turret is hidden, the driver is marked online, and the owning
        // client takes ownership of the car's view so this client controls the car.
        if (nowCarSeatAndTurret.index == 0)
        {
            nowCarSeatAndTurret.turret.gameObject.SetActive(false);
            nowCar.DriverOnLine(isMine);

            if (photonView.isMine && nowCar.photonView.owner != PhotonNetwork.player)
            {
                nowCar.photonView.TransferOwnership(PhotonNetwork.player);
            }


        }
        else
        {
            nowCarSeatAndTurret.turret.gameObject.SetActive(true);
        }
        nowCar.GetOnCar(seatIndex, this);
        humanActionTrigger.CloseTrigger();

        // The human is parented to the seat so it rides with the car, and its body is zeroed
        // relative to the seat.
        transform.position = nowCarSeatAndTurret.seat.position;
        transform.parent = nowCarSeatAndTurret.seat;
        transform.localEulerAngles = nowCarSeatAndTurret.seat.localEulerAngles;
        bodys.transform.localEulerAngles = Vector3.zero;

        if (isMine)
        {
            HumanPlayerControl humanPlayerControl = GetComponent<HumanPlayerControl>();
            humanPlayerControl.gameItemButtonCenter.ShowGetOffCarButton();
            GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>().getOnCar = true;

            if (nowCarSeatAndTurret.index == 0)
            {
                humanPlayerControl.gameItemButtonCenter.DriverMode();
            }else
            {
                humanPlayerControl.gameItemButtonCenter.PassengerMode();
            }
        }

        // Stops any gas damage. The gas check skips humans in cars, so this is the only thing that
        // ends the tick.
        ExitPoisonGas();

        // Network position sync is off while seated, and its stored position is set to the seat.
        networkHuman.enabled = false;
        networkHuman.SetPosition(nowCarSeatAndTurret.seat.position);

        // The master client relays the seating buffered, so every client and late joiners place
        // this human in the same seat.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("GetOnCar", PhotonTargets.OthersBuffered, _seatIndex, carViewID);
    }

    /// <summary>
    /// Asks the car to free this human's seat. The result comes back through GetOffCar.
    /// </summary>
    public void GetOffCar_Request()
    {
        nowCar.GetOffCar_Request(seatIndex, photonView.viewID);
    }

    /// <summary>
    /// Ignored when not in a car, so repeated calls are harmless. The owner asks the car for a drop
    /// point, while other copies use the seat's fixed exit point. nowCar is cleared before OpenUI
    /// because OpenUI does nothing while in a car. The last check knocks the human down if its hp
    /// reached 0 while seated.
    /// </summary>
    [PunRPC]
    public void GetOffCar(int _seatIndex, int carViewID)
    {
        if (nowCar == null)
            return;

        seatIndex = _seatIndex;
        nowCar = PhotonView.Find(carViewID).GetComponent<Car>();
        nowCarSeatAndTurret = nowCar.GetCarSeatAndTurret(seatIndex);

        humanFireControlSystem.GetOffCar();
        humanControl.GetOffCar();
        if (nowCarSeatAndTurret.index == 0)
        {
            nowCar.DriverOffLine();
        }
        
        humanActionTrigger.OpenTrigger();

        Vector3 getOffPoint = Vector3.zero;
        if (isMine)
        {
            getOffPoint = nowCar.FindGetOffCarPoint(seatIndex);
        }
        else
        {
            getOffPoint = nowCarSeatAndTurret.getOffPoint.position;
        }

        transform.position = getOffPoint;
        transform.parent = null;
        transform.eulerAngles = Vector3.zero;

        if (isMine)
        {
            characterController.enabled = true;
        }
        bodys.SetActive(true);
        
        myBodyTrigger.enabled = true;
        humanControl.enabled = true;
        coreTrigger.gameObject.SetActive(true);

        if (isMine)
        {
            HumanPlayerControl humanPlayerControl = GetComponent<HumanPlayerControl>();
            humanPlayerControl.gameItemButtonCenter.HideGetOffCarButton();
            humanPlayerControl.gameItemButtonCenter.HumanMode();
            GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>().getOnCar = false;
        }
        nowCarSeatAndTurret.turret.gameObject.SetActive(true);
            
        nowCar.GetOffCar(seatIndex);
        nowCar = null;
        if (visible || isMine)
        {
            OpenUI();
        }

        networkHuman.enabled = true;
        networkHuman.SetPosition(getOffPoint);

        if (PhotonNetwork.isMasterClient)
            photonView.RPC("GetOffCar", PhotonTargets.OthersBuffered, _seatIndex, carViewID);

        //下车可能会导致玩家死亡
        if (GameManager.gameState == GameState.OnBigWorld && humanProperty.nowHp == 0)
            FellDown();
    }

    /// <summary>
    /// Same steps as GetOffCar, but with no check that the human is seated and no knock-down at the
    /// end. It relays to others only when sendRPC is true, and sends false so receivers do not
    /// relay again.
    /// </summary>
    [PunRPC]
    public void ForceGetOffCar(int _seatIndex, int carViewID, bool sendRPC)
    {
        seatIndex = _seatIndex;
        nowCar = PhotonView.Find(carViewID).GetComponent<Car>();
        nowCarSeatAndTurret = nowCar.GetCarSeatAndTurret(seatIndex);

        humanFireControlSystem.GetOffCar();
        humanControl.GetOffCar();
        if (nowCarSeatAndTurret.index == 0)
        {
            nowCar.DriverOffLine();
        }
        
        humanActionTrigger.OpenTrigger();

        Vector3 getOffPoint = Vector3.zero;
        if (isMine)
        {
            getOffPoint = nowCar.FindGetOffCarPoint(seatIndex);
        }
        else
        {
            getOffPoint = nowCarSeatAndTurret.getOffPoint.position;
        }

        transform.position = getOffPoint;
        transform.parent = null;
        transform.eulerAngles = Vector3.zero;

        if (isMine)
        {
            characterController.enabled = true;
        }
        bodys.SetActive(true);

        myBodyTrigger.enabled = true;
        humanControl.enabled = true;
        coreTrigger.gameObject.SetActive(true);

        if (isMine)
        {
            HumanPlayerControl humanPlayerControl = GetComponent<HumanPlayerControl>();
            humanPlayerControl.gameItemButtonCenter.HideGetOffCarButton();
            humanPlayerControl.gameItemButtonCenter.HumanMode();
            GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>().getOnCar = false;
        }
        nowCarSeatAndTurret.turret.gameObject.SetActive(true);

        nowCar.GetOffCar(seatIndex);
        nowCar = null;
        if (visible || isMine)
        {
            OpenUI();
        }

        networkHuman.enabled = true;
        networkHuman.SetPosition(getOffPoint);

        if (sendRPC)
            photonView.RPC("ForceGetOffCar", PhotonTargets.Others, _seatIndex, carViewID, false);
    }


    #endregion

    #region 拾取物品
    /// <summary>
    /// Checks capacity locally before asking the master client. Equipment needs room in the
    /// equipment backpack, weapons and grenades need a weapon slot, and medical items and drinks
    /// are always requested. Any other item name falls through the switch and nothing happens.
    /// </summary>
    public void PickItem_Request()
    {
        if (humanActionTrigger.nearestItem != null)
        {
            GameItem item = humanActionTrigger.nearestItem.GetComponent<GameItem>();

            if (item.equipment != null)
            {
                if (!backpack.EquipmentBackpackIsFull())
                {
                    PickItem_Request(item.id);
                }else
                {
                    GameObject.FindWithTag("GamePlayingMenu").GetComponent<GamePlayingMenu>().ShowTipsBackpackWasFull();
                }
            }else
            {
                switch (item.gameItemName)
                {
                    case GameItemName.Pistol:
                    case GameItemName.Shotgun:
                    case GameItemName.AK47:
                    case GameItemName.GatlingGun:
                    case GameItemName.Grenade:
                    case GameItemName.RPG:
                    case GameItemName.SniperRifle:
                        if (!backpack.WeapnBackpackIsFull(item.gameBackpackItemInfo))
                        {
                            PickItem_Request(item.id);
                        }
                        else
                        {
                            GameObject.FindWithTag("GamePlayingMenu").GetComponent<GamePlayingMenu>().ShowTipsWeaponWasFull();
                        }
                        break;
                    case GameItemName.Medkit:
                    case GameItemName.Bandage:
                    case GameItemName.EnergyDrink:
                        PickItem_Request(item.id);
                        break;
                }
            }

        
       
        }
    }
    /// <summary>
    /// Runs on the master client and, through the callback, on every other client. bePick is set
    /// first to block competing requests. If the backpack refuses, it is cleared again and the
    /// owner sees a tip. Picked equipment is only hidden, while other items are removed from the
    /// create manager.
    /// </summary>
    public void GetItem(int gameItemID)
    {
        GameItem item = createManager.FindGameItem(gameItemID);

        if (!item)
            return;

        item.bePick = true;//设置已被捡取
        if (item.equipment != null)
        {
            if (backpack.GetEquipment(item.equipment))
            {
                item.CloseGameObject();
            }else
            {
                item.bePick = false;
                if (isMine)
                    GameObject.FindWithTag("GamePlayingMenu").GetComponent<GamePlayingMenu>().ShowTipsBackpackWasFull();
            }
        }
        else
        {
            if (backpack.GetItem(item.gameBackpackItemInfo))
            {
                item.BePick();
                createManager.RemoveGameItem(gameItemID);
            }
            else
            {
                item.bePick = false;
                if (isMine)
                    GameObject.FindWithTag("GamePlayingMenu").GetComponent<GamePlayingMenu>().ShowTipsWeaponWasFull();
            }
        }
    }
    /// <summary>
    /// The master client handles pickups directly. Other clients forward the request to it.
    /// </summary>
    public void PickItem_Request(int gameItemID)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            photonView.RPC("PickItem_RequestToMasterClient", PhotonTargets.MasterClient, gameItemID);
        }else
        {
            PickItem_RequestToMasterClient(gameItemID);
        }

    }
    /// <summary>
    /// The master client runs the pickup once for the first request it receives, then tells the
    /// other clients to apply the same pickup.
    /// </summary>
    [PunRPC]
    public void PickItem_RequestToMasterClient(int gameItemID)
    {
        GameItem item = createManager.FindGameItem(gameItemID);

        if (item != null)
        {
            if (!item.bePick)//谁先发到主机上，谁是先执行方
            {
                GetItem(gameItemID);
                photonView.RPC("PickItem_RequestCallBack", PhotonTargets.Others, gameItemID);
            }
        }
    }

    /// <summary>
    /// Applies on this client a pickup the master client has already accepted.
    /// </summary>
    [PunRPC]
    public void PickItem_RequestCallBack(int gameItemID)
    {
        GetItem(gameItemID);
    }

    #endregion

    #region 开火
    /// <summary>
    /// Retargets first: with no target it picks the nearest enemy; with a target no longer visible
    /// it clears it and picks again. It then equips the weapon in slot index and fires only if the
    /// weapon is ready and not reloading. The owner sends one of two RPC versions: with a target,
    /// or with just a direction.
    /// </summary>
    public void OpenFire(int index)
    {
        if (dead) return;

        if (humanFireControlSystem.targetInfo.coreTrigger == null)
        {
            humanFireControlSystem.GetNearestEnemy();
        }
        else
        {
            if (!GameCommonlyMethod.CheckVisible(humanFireControlSystem.targetInfo.coreTrigger))
            {
                humanFireControlSystem.targetInfo.coreTrigger = null;
                humanFireControlSystem.GetNearestEnemy();
            }
        }

        humanFireControlSystem.ChangeWeapon(backpack.gameBackpackItemInfos_Weapon[index].weapon);

        if (humanFireControlSystem.weapon.CheckIsReady() && !humanFireControlSystem.weapon.reloading)
        {
            GameItemName usingWeaponName = backpack.gameBackpackItemInfos_Weapon[index].weapon.gameItemName;
            // The seed is 0 to 9999, since the int upper bound is exclusive. It is sent to other
            // clients so they can reproduce the same shot.
            int randomSeed = Random.Range(0,10000);        
            humanFireControlSystem.OpenFire(index, randomSeed);
            if (isMine)
            {
                if(humanFireControlSystem.targetInfo.coreTrigger)
                {
                    photonView.RPC("RPCOpenFire", PhotonTargets.Others, index,
                        humanFireControlSystem.targetInfo.targetRootPhotonView.viewID,
                        humanFireControlSystem.targetInfo.targetType,
                        humanControl.lookDirection, (int)usingWeaponName, randomSeed);
                }else if(!nowCar)
                {
                    // Without a target, the direction is the body's facing on foot and the
                    // turret's facing in a car.
                    photonView.RPC("RPCOpenFire", PhotonTargets.Others, index, humanFireControlSystem.body.forward, (int)usingWeaponName);
                }
                else
                {
                    photonView.RPC("RPCOpenFire", PhotonTargets.Others, index, humanFireControlSystem.turret.forward, (int)usingWeaponName);
                }
            }
        }
    }

    /// <summary>
    /// Direction-only fire on a remote copy. If this copy's slot has no weapon yet, one is created
    /// from the sent item name first. Then the human turns once and fires.
    /// </summary>
    [PunRPC]
    public void RPCOpenFire(int _index, Vector3 _lookDirection, int _gameItemName)
    {
        if (backpack.gameBackpackItemInfos_Weapon[_index].weapon == null)
        {
            backpack.gameBackpackItemInfos_Weapon[_index].weapon = backpack.InstantiateWeapon((GameItemName)_gameItemName, 6);
        }

        humanFireControlSystem.ChangeWeapon(backpack.gameBackpackItemInfos_Weapon[_index].weapon);

        humanControl.LookAtOnce(_lookDirection);
        humanFireControlSystem.OpenFire();
    }

    /// <summary>
    /// Targeted fire on a remote copy. The target type string "Car" resolves to the car core and
    /// "Human" to the human's core trigger. An unknown type or a missing view leaves the target
    /// null. The sent seed is passed on to OpenFire.
    /// </summary>
    [PunRPC]
    public void RPCOpenFire(int _index, int _targetViewID, string _targetType, Vector3 _lookDirection, int _gameItemName, int _randomSeed)
    {
        if (backpack.gameBackpackItemInfos_Weapon[_index].weapon == null)
        {
            backpack.gameBackpackItemInfos_Weapon[_index].weapon = backpack.InstantiateWeapon((GameItemName)_gameItemName, 6);
        }

        humanFireControlSystem.ChangeWeapon(backpack.gameBackpackItemInfos_Weapon[_index].weapon);

        Transform target = null;

        switch (_targetType)
        {
            case "Car":
                if (PhotonView.Find(_targetViewID))
                {
                    target = PhotonView.Find(_targetViewID).GetComponent<Car>().carCore;
                }
                break;
            case "Human":
                if (PhotonView.Find(_targetViewID))
                {
                    target = PhotonView.Find(_targetViewID).GetComponent<Human>().coreTrigger;
                }
                break;
        }


        humanControl.LookAtOnce(_lookDirection);
        humanFireControlSystem.OpenFire(target, _randomSeed);

    }
    #endregion
    #region 身体相关
    /// <summary>
    /// Tracks whether the body renderers are on, so the toggles below only loop when the state
    /// changes.
    /// </summary>
    public bool isShowBody;
    /// <summary>
    /// Does nothing while in a car. Otherwise it disables every renderer the
    /// GetComponentsInChildren call returns under bodys.
    /// </summary>
    public void CloseBodyRenderer()
    {
        if (nowCar) return;

        if (isShowBody)
        {
            isShowBody = false;

            Renderer[] renderers = bodys.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Refuses while on the plane, in a car or dead. Parachuting therefore clears onPlane before
    /// calling it.
    /// </summary>
    public void OpenBodyRenderer()
    {
        if (onPlane) return;

        if (nowCar) return;

        if (dead) return;

        if (!isShowBody)
        {
            isShowBody = true;
            Renderer[] renderers = bodys.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = true;
            }
        }
    }
    #endregion

    /// <summary>
    /// Tracks whether the name and HP UI are showing, so Hide and Show are called only on changes.
    /// </summary>
    public bool isShowUI;
    /// <summary>
    /// Does nothing while in a car. GetOnCar calls it before setting nowCar for that reason.
    /// </summary>
    public void CloseUI()
    {
        if (nowCar) return;

        if (isShowUI)
        {
            isShowUI = false;

            humanUIs.Hide();
        }
    }
    /// <summary>
    /// Does nothing while in a car or dead. GetOffCar clears nowCar before calling it.
    /// </summary>
    public void OpenUI()
    {
        if (nowCar) return;

        if (dead) return;

        if (!isShowUI)
        {
            isShowUI = true;

            humanUIs.Show();
        }
    }

    #region FixedUpdate
    /// <summary>
    /// Time of the last animation switch on a remote copy. Remote copies change animation at most
    /// every 0.1 s, while the owner switches every step.
    /// </summary>
    float lastAnimationTime;
    /// <summary>
    /// Movement is measured on the ground plane between fixed steps. A squared distance of at least
    /// 0.0001, which is 0.01 units, counts as running, with footsteps. Anything less, or any time
    /// in a car, counts as idle.
    /// </summary>
    public void UnityFixedUpdate()
    {
        humanControl.UnityFixedUpdate();

        flatPosition = transform.position;
        flatLastPosition = lastPosition;

        flatPosition.y = 0;
        flatLastPosition.y = 0;

        if (nowCar == null && (flatPosition - flatLastPosition).sqrMagnitude >= 0.0001f)
        {
            if (!isMine)
            {
                if (Time.time - lastAnimationTime > 0.1f)
                {
                    lastAnimationTime = Time.time;
                    if (humanAnimation != null)
                        humanAnimation.Run();
                }
            }else
            {
                if (humanAnimation != null)
                    humanAnimation.Run();
            }

            if (humanAudio != null)
                humanAudio.PlayFootsteps(isMine);
        }else
        {
            if (!isMine)
            {
                if (Time.time - lastAnimationTime > 0.1f)
                {
                    lastAnimationTime = Time.time;
                    if (humanAnimation != null)
                        humanAnimation.Idle();
                }
            }else
            {
                if (humanAnimation != null)
                    humanAnimation.Idle();
            }
            

            if (humanAudio != null)
                humanAudio.StopFootsteps();
        }

        // Saved after the comparison so the next step measures movement over exactly one step.
        lastPosition = transform.position;

        if (miniMap_Sign_Player) miniMap_Sign_Player.SetPositionAndRotation(transform.position, bodys.transform.rotation);

        // While falling, dropping below a height of 250 opens the parachute, and this repeats each
        // step while below. The body scale grows with height: at y 300, 0.0233333*300 + 1 gives 8,
        // and at y 0 or below it gives 1.
        if (isParachuting)
        {
            if (transform.position.y < 250)
            {
                isParachuting = true;
                OpenParachute();
            }
            bodys.transform.localScale = Vector3.one * (0.023333333f * (transform.position.y < 0 ? 0 : transform.position.y) + 1);
        }
    }
    #endregion



    #region Update
    /// <summary>
    /// Per-frame work for the fire control, status and property components, run in this order.
    /// </summary>
    public void UnityUpdate()
    {
        humanFireControlSystem.UnityUpdate();
        humanStatus.UnityUpdate();
        humanProperty.UnityUpdate();

    }
    #endregion

    #region 获得预估值
    /// <summary>
    /// Position snapshot taken in late update, used as the reference for GetVelocityAndDirection.
    /// </summary>
    Vector3 anticipationPosition;

    public void UnityLateUpdate()
    {
        anticipationPosition = transform.position;
    }

    /// <summary>
    /// Speed is the distance moved since the last late-update snapshot divided by the frame time.
    /// For example, 0.5 units over a 0.02 s frame gives 25. With no movement the direction comes
    /// out as a zero vector.
    /// </summary>
    public VelocityAndDirection GetVelocityAndDirection()
    {
        return new VelocityAndDirection((transform.position - anticipationPosition).magnitude * (1 / Time.deltaTime), (transform.position - anticipationPosition).normalized);
    }

    #endregion


    /// <summary>
    /// Only remote copies give up their minimap sign here; the owner's sign is kept.
    /// </summary>
    public void DestroyMiniMapSign()
    {
        if (!isMine)
        {
            if (miniMap_Sign_Player)
                Destroy(miniMap_Sign_Player.gameObject);
        }
    }

    /// <summary>
    /// Scratch and history positions used by UnityFixedUpdate to detect movement on the ground
    /// plane.
    /// </summary>
    Vector3 flatPosition, flatLastPosition;
    Vector3 lastPosition;

    /// <summary>
    /// True from GetOnPlane until Parachuting. While true, OpenBodyRenderer refuses and Say speaks
    /// through the airplane.
    /// </summary>
    public bool onPlane;
    /// <summary>
    /// Parents the human to the airplane at its position so it rides along. If no airplane is found
    /// it stays in place, but onPlane is still set.
    /// </summary>
    void GetOnPlane()
    {
        onPlane = true;

        GameObject airplane = GameObject.FindWithTag("Airplane");
        if (airplane)
        {
            Transform airplaneTransform = airplane.transform;
            transform.parent = airplaneTransform;
            transform.position = airplaneTransform.position;
        }
    }
    public bool isParachuting;
    /// <summary>
    /// The order matters: onPlane is cleared before OpenBodyRenderer, which refuses while on the
    /// plane. The owner switches to parachute controls, points the camera at itself, and sends the
    /// jump buffered with its current position so others detach the human at the same spot.
    /// </summary>
    public void Parachuting()
    {
        onPlane = false;
        isParachuting = true;
        transform.parent = null;
        OpenBodyRenderer();
        if (isMine)
        {
            GameItemButtonCenter gameItemButtonCenter = GameObject.FindWithTag("GameButtonCenter").GetComponent<GameItemButtonCenter>();
            gameItemButtonCenter.ParachuteMode();
            gameCamera.SetTarget(transform);
            photonView.RPC("RPCParachuting", PhotonTargets.OthersBuffered, id, transform.position);
        }
    }

    /// <summary>
    /// Remote side of a jump. It reactivates the object, detaches it at the sent position and shows
    /// the body. A broadcast appears only when the jumper is found among the teammates.
    /// </summary>
    [PunRPC]
    void RPCParachuting(string playerID, Vector3 position)
    {
        gameObject.SetActive(true);
        onPlane = false;
        isParachuting = true;
        transform.parent = null;
        transform.position = position;
        OpenBodyRenderer();

        HumanIdNameColor humanIdNameColor = teammateManager.FindHumanIdNameColorByID(playerID);
        if (humanIdNameColor != null)
        {
            if (Localization.language == "English")
            {
                broadcastSystem.AddNewBroadcastMessage("你的队友 " + humanIdNameColor.color + humanIdNameColor.name + " [ffffff]已经跳出飞机");
            }
            else
            {
                broadcastSystem.AddNewBroadcastMessage("你的队友 " + humanIdNameColor.color + humanIdNameColor.name + " [ffffff]已经跳出飞机");
            }
        }
    }


    /// <summary>
    /// Shows the parachute and switches the controls to parachuting movement.
    /// </summary>
    void OpenParachute()
    {
        parachute.SetActive(true);
        humanControl.ParachutingMode();
    }


    /// <summary>
    /// Ends parachuting on every copy: it restores the body scale and destroys the parachute
    /// object. Only the owner switches UI and camera and relays the call buffered. Receivers are
    /// not owners, so they do not relay again.
    /// </summary>
    [PunRPC]
    public void Ground()
    {
        isParachuting = false;

        bodys.transform.localScale = Vector3.one;

        if(parachute) Destroy(parachute);

        if (isMine)
        {
            GameItemButtonCenter gameItemButtonCenter = GameObject.FindWithTag("GameButtonCenter").GetComponent<GameItemButtonCenter>();
            gameItemButtonCenter.HumanMode();
            gameCamera.GroundMode();
            photonView.RPC("Ground", PhotonTargets.OthersBuffered);
        }
    }

    /// <summary>
    /// While on the plane the message goes through the airplane instead of this human's own UI.
    /// </summary>
    public void Say(string message)
    {
        if (!onPlane)
            humanUIs.SetMessage(message);
        else
            GameObject.FindWithTag("Airplane").GetComponent<Airplane>().Say(message);
    }

    public void InBackgroundElapsedTime(float elapsedTime)
    {
        elapsedTime = Mathf.FloorToInt(elapsedTime);
    }
}
