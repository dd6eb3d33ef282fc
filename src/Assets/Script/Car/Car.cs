/*
 * Runs one networked vehicle. Awake caches sibling components, sets HP from CarInfo and registers
 * with GameResetSystem; Initialized must follow, with a view ID shared by all clients, to register
 * with CarsManager, UpdateSystem and SycManager. Boarding and leaving are decided on the master
 * client, and damage on the attacker's client (or the owner's, with no attacker), which then RPCs
 * the result to the others. Destruction forces riders off and removes the object five seconds
 * later, unregistering only if Initialized ran. UnityLateUpdate stores the position that
 * GetVelocityAndDirection measures movement from.
 */
using UnityEngine;

[RequireComponent(typeof(NetworkCar))]
[RequireComponent(typeof(SimpleCarController))]
[RequireComponent(typeof(CarRigidbodyIsKinematicControl))]
[RequireComponent(typeof(CarUIs))]
[RequireComponent(typeof(CarAudio))]
[RequireComponent(typeof(CarInfo))]
[RequireComponent(typeof(ItemDescription))]
public class Car : Photon.PunBehaviour
{
	/// <summary>
	/// Assigned by CarsManager.CarLogin in Initialized.
	/// </summary>
	public int id;

	public bool hasDriver;

	/// <summary>
	/// Set in BeDestroy and not cleared in this class; most entry points return early once it is
	/// true.
	/// </summary>
	public bool beDestroy;

	//車核（被瞄準的目標）
	public Transform carCore;

	[HideInInspector]
	public NetworkCar networkCar;

	[SerializeField]
	private CarType carType;

	//座位，0號是司機
	[SerializeField]
	private CarSeatAndTurret[] carSeatAndTurrets;

	//每個座位上的人
	private Human[] riders;

	/// <summary>
	/// The HP ratio is (1/maxHp)*nowHp: 50 of 200 shows 0.25.
	/// </summary>
	private int maxHp;
	private int nowHp;

	private SimpleCarController simpleCarController;
	private CarRigidbodyIsKinematicControl carRigidbodyIsKinematicControl;
	private CarUIs carUIs;
	private CarAudio carAudio;
	private ItemDescription itemDescription;
	private CarsManager carsManager;
	private SycManager sycManager;
	private SycObj mySycObj;
	private MobileController mobileController;

	/// <summary>
	/// Guards ClearObj, so unregistering happens once and is skipped for cars never Initialized.
	/// </summary>
	private bool wasInitialized;
	private bool isPlayerControl;
	private bool isPlayingEngineSound;
	private string originTag;

	private Vector3 anticipationPosition;
	private RaycastHit rayHit;

	void Awake()
	{
		networkCar = GetComponent<NetworkCar>();
		simpleCarController = GetComponent<SimpleCarController>();
		carRigidbodyIsKinematicControl = GetComponent<CarRigidbodyIsKinematicControl>();
		carUIs = GetComponent<CarUIs>();
		carAudio = GetComponent<CarAudio>();
		itemDescription = GetComponent<ItemDescription>();

		// Rider slot i matches seat i; slot 0 is the driver.
		riders = new Human[carSeatAndTurrets.Length];
		maxHp = GetComponent<CarInfo>().hp;
		nowHp = maxHp;
		anticipationPosition = transform.position;

		GameResetSystem.AddNewCar(this);
	}

	//登記（所有客戶端用同樣的viewID生成同一輛車）
	public void Initialized(int _viewID)
	{
		if (photonView.viewID != _viewID)
			photonView.viewID = _viewID;

		carsManager = GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>();
		id = carsManager.CarLogin(this, false);

		GameObject.FindWithTag("UpdateSystem").GetComponent<UpdateSystem>().LoginCar(this);

		sycManager = GameObject.FindWithTag("SycManager").GetComponent<SycManager>();
		mySycObj = sycManager.Login(this);
		mySycObj.transform.position = transform.position;
		// Parenting keeps the sync object moving with the car.
		mySycObj.transform.parent = transform;

		carUIs.InstantiateHpUI((1.0f / maxHp) * nowHp);
		itemDescription.Initialized(carType);

		wasInitialized = true;
	}

	//空投的車先隱藏，落地時再出現
	public void Sleep()
	{
		gameObject.SetActive(false);
		carUIs.Hide();
	}

	public void Active()
	{
		gameObject.SetActive(true);
		carUIs.Show();
	}

	void Update()
	{
		// mobileController is set only in ActivePlayerControl, which also sets isPlayerControl.
		if (isPlayerControl && !beDestroy)
		{
			simpleCarController.Drive(mobileController.motorInput, mobileController.steerInput);
		}
	}

	#region 上下車
	//返回第一個空座位的編號，沒有空位返回 -1
	public int HasEnptySeat()
	{
		if (beDestroy)
			return -1;

		for (int i = 0; i < riders.Length; i++)
		{
			// Dead riders count as free seats, and seat 0 is checked first: riders [alive, null,
			// dead] give 1.
			if (riders[i] == null || riders[i].dead)
				return i;
		}
		return -1;
	}

	public CarSeatAndTurret GetCarSeatAndTurret(int seatIndex)
	{
		return carSeatAndTurrets[seatIndex];
	}

	//上車請求，由主客戶端分配座位
	public void GetOnCar_Request(int humanViewID)
	{
		// One client picks seats, so two players asking for the last seat get one answer.
		if (PhotonNetwork.isMasterClient)
			GetOnCar_RequestToMasterClient(humanViewID);
		else
			photonView.RPC("GetOnCar_RequestToMasterClient", PhotonTargets.MasterClient, humanViewID);
	}

	[PunRPC]
	void GetOnCar_RequestToMasterClient(int humanViewID)
	{
		PhotonView humanPhotonView = PhotonView.Find(humanViewID);
		if (beDestroy || humanPhotonView == null)
			return;

		Human human = humanPhotonView.GetComponent<Human>();
		// A human already in a car is not seated again.
		if (human.nowCar != null)
			return;

		int seatIndex = HasEnptySeat();
		if (seatIndex != -1)
		{
			//Human.GetOnCar 在主客戶端執行後再通知其他人
			human.GetOnCar(seatIndex, photonView.viewID);
		}
	}

	//下車請求，由主客戶端處理
	public void GetOffCar_Request(int seatIndex, int humanViewID)
	{
		if (PhotonNetwork.isMasterClient)
			GetOffCar_RequestToMasterClient(seatIndex, humanViewID);
		else
			photonView.RPC("GetOffCar_RequestToMasterClient", PhotonTargets.MasterClient, seatIndex, humanViewID);
	}

	[PunRPC]
	void GetOffCar_RequestToMasterClient(int seatIndex, int humanViewID)
	{
		PhotonView humanPhotonView = PhotonView.Find(humanViewID);
		if (humanPhotonView == null)
			return;

		Human human = humanPhotonView.GetComponent<Human>();
		// Stale requests, where the seat no longer holds this human, are ignored.
		if (human.nowCar == this && riders[seatIndex] == human)
		{
			human.GetOffCar(seatIndex, photonView.viewID);
		}
	}

	public void GetOnCar(int seatIndex, Human human)
	{
		riders[seatIndex] = human;
	}

	public void GetOffCar(int seatIndex)
	{
		riders[seatIndex] = null;
	}

	//找下車點：先用自己座位的，下面不是地面時依次試其他座位的
	public Vector3 FindGetOffCarPoint(int seatIndex)
	{
		for (int i = 0; i < carSeatAndTurrets.Length; i++)
		{
			// Seats are tried in a wrapping order: seat 2 of 4 tries 2, 3, 0, 1.
			Transform getOffPoint = carSeatAndTurrets[(seatIndex + i) % carSeatAndTurrets.Length].getOffPoint;
			// The ray starts 5 units above the point and reaches 5 below it.
			if (Physics.Raycast(getOffPoint.position + Vector3.up * 5, Vector3.down, out rayHit, 10))
			{
				switch (rayHit.collider.tag)
				{
					case "Road":
					case "Lawn":
					case "Desert":
					case "Sandbeach":
					case "Mountain":
						return rayHit.point;
				}
			}
		}
		return carSeatAndTurrets[seatIndex].getOffPoint.position;
	}

	//把車上的人都放下來（只在本地執行）
	void ForceAllGetOff()
	{
		for (int i = 0; i < riders.Length; i++)
		{
			if (riders[i] != null && !riders[i].dead)
			{
				riders[i].ForceGetOffCar(i, photonView.viewID, false);
			}
			// Every slot is cleared, dead riders included.
			riders[i] = null;
		}
	}
	#endregion

	#region 駕駛
	public void DriverOnLine(bool isMine)
	{
		hasDriver = true;

		carAudio.PlayEngineStart();
		// The start sound plays each time, but the engine loop starts only once because of the
		// flag.
		if (!isPlayingEngineSound)
		{
			isPlayingEngineSound = true;
			carAudio.PlayEngineSound();
		}

		// Only the local driver takes control; other clients use the non-owner rigidbody mode.
		if (isMine)
		{
			carRigidbodyIsKinematicControl.DriverGetOn();
			ActivePlayerControl();
		}
		else
		{
			carRigidbodyIsKinematicControl.DriverGetOn_NoMine();
		}
	}

	public void DriverOffLine()
	{
		hasDriver = false;

		StopPlayerControl();

		if (isPlayingEngineSound)
		{
			isPlayingEngineSound = false;
			carAudio.StopEngineSound();
		}

		carRigidbodyIsKinematicControl.DriverGetOff();
	}

	//玩家開始操控這輛車（搖桿/方向鍵）
	public void ActivePlayerControl()
	{
		// Repeated calls would otherwise overwrite originTag with "Player".
		if (isPlayerControl)
			return;

		isPlayerControl = true;
		mobileController = GameObject.FindWithTag("MobileController").GetComponent<MobileController>();

		//TurboButton 用 Player 標籤找玩家的車
		originTag = gameObject.tag;
		gameObject.tag = "Player";
	}

	void StopPlayerControl()
	{
		if (!isPlayerControl)
			return;

		isPlayerControl = false;
		// Zero inputs, so the car stops receiving drive input.
		simpleCarController.Drive(0f, 0f);
		gameObject.tag = originTag;
	}
	#endregion

	#region 傷害
	//受到傷害：由攻擊者的客戶端判定（沒有攻擊者時由車的主人判定），再通知其他人
	public void BeHit(int damage, string attackerID, bool isCrit)
	{
		if (beDestroy)
			return;

		// Only one client applies the hit and sends it on, so damage is not counted twice.
		if (attackerID == PlayerInformation.GetPlayerNetworkID() || (attackerID == "-1" && photonView.isMine))
		{
			Damage(damage, isCrit);

			photonView.RPC("RPCBeHit", PhotonTargets.Others, damage, isCrit);

			if (nowHp == 0)
			{
				// Buffered, so players joining later also see the car destroyed.
				photonView.RPC("Explode", PhotonTargets.AllBuffered);
			}
		}
	}

	[PunRPC]
	void RPCBeHit(int damage, bool isCrit)
	{
		if (beDestroy)
			return;

		Damage(damage, isCrit);
	}

	void Damage(int damage, bool isCrit)
	{
		nowHp -= damage;
		// Clamped, so the HP bar never goes below zero.
		if (nowHp < 0)
		{
			nowHp = 0;
		}

		carUIs.SetHpPercent((1.0f / maxHp) * nowHp);

		//飄血
		Vector2 randomPosition = Random.insideUnitCircle;
		// A random point within 1 unit on the XZ plane, 2 units above the car.
		Vector3 position = new Vector3(transform.position.x + randomPosition.x, transform.position.y + 2, transform.position.z + randomPosition.y);
		HpChangeValueText hpChangeValueText = GamePool.hpChangeValueText.Spawn().GetComponent<HpChangeValueText>();
		if (isCrit)
			hpChangeValueText.CritDamage(damage, position);
		else
			hpChangeValueText.Damage(damage, position);
	}

	//爆炸
	[PunRPC]
	void Explode()
	{
		if (beDestroy)
			return;

		BeDestroy();

		GamePool.explosionPool.Spawn(transform.position, new Vector3(270, 0, 0)).GetComponent<ParticleControl>().Active();
		carAudio.PlayExplosion();
	}

	//掉進水裡（氣墊船可以在水上走）
	public void Drowned()
	{
		if (beDestroy)
			return;

		if (carType == CarType.Hovercraft)
			return;

		GamePool.sprayOfWaterPool.Spawn(transform.position, new Vector3(270, 0, 0)).GetComponent<ParticleControl>().Active();
		carAudio.PlayFellIntoWater();

		// Only the owner sends the RPC; all clients, the owner included, run RPCDrowned.
		if (photonView.isMine)
		{
			photonView.RPC("RPCDrowned", PhotonTargets.AllBuffered);
		}
	}

	[PunRPC]
	void RPCDrowned()
	{
		if (beDestroy)
			return;

		// Copied first because BeDestroy's ForceAllGetOff clears riders.
		Human[] drownedRiders = (Human[])riders.Clone();

		BeDestroy();

		//車上的人一起淹死（由各自的主人判定）
		for (int i = 0; i < drownedRiders.Length; i++)
		{
			if (drownedRiders[i] != null && drownedRiders[i].isMine)
			{
				drownedRiders[i].Drowned();
			}
		}
	}

	//被摧毀：乘客下車，殘骸過一會兒消失
	void BeDestroy()
	{
		beDestroy = true;

		ForceAllGetOff();

		simpleCarController.BeDestroy();
		carUIs.RecycleHpUI();
		itemDescription.Hide();

		// ForceDestroyObj cancels this timer before destroying at once.
		Invoke("DestroyObj", 5);
	}
	#endregion

	#region 登出
	void DestroyObj()
	{
		ClearObj();
		Destroy(gameObject);
	}

	public void ForceDestroyObj()
	{
		CancelInvoke("DestroyObj");
		ForceAllGetOff();
		ClearObj();
		Destroy(gameObject);
	}

	void ClearObj()
	{
		carUIs.RecycleHpUI();

		// The flag is cleared first, so a second call skips unregistering.
		if (wasInitialized)
		{
			wasInitialized = false;
			itemDescription.DestroyUI();
			carsManager.CarLogout(this);
			sycManager.Logout(mySycObj);
		}
	}
	#endregion

	#region 獲得預估值
	public void UnityLateUpdate()
	{
		anticipationPosition = transform.position;
	}

	public VelocityAndDirection GetVelocityAndDirection()
	{
		// Speed is the distance moved since that position divided by deltaTime: 0.5 units at 0.02
		// s gives 25.
		return new VelocityAndDirection((transform.position - anticipationPosition).magnitude * (1 / Time.deltaTime), (transform.position - anticipationPosition).normalized);
	}
	#endregion
}
