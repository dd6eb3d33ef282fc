/*
 * Runs one supply drop from a prepared AirDropInfo. The plane flies its path, then a crate falls
 * straight down to the landing point, and the hidden loot is revealed. Each position is recomputed
 * every frame as (GameSyncTimer.totalPassTime minus a planned start time) × speed, so motion
 * follows the shared clock rather than frame steps. Boolean flags carry it through plane flight,
 * crate fall and landing in that order. After landing, a repeating check switches the smoke signal
 * on or off by distance to the game camera.
 */
using UnityEngine;

public class AirDrop : MonoBehaviour
{
	[SerializeField]
	private Transform airplane;

	[SerializeField]
	private Transform airplaneSign;

	[SerializeField]
	private Transform airDropObj;

	[SerializeField]
	private Transform airDropSign;

	[SerializeField]
	private ParticleSystem signelSmokeParticle;

	[SerializeField]
	private GameObject parachute;

	[SerializeField]
	private GameObject parachuteBox_Close;

	[SerializeField]
	private GameObject parachuteBox_Open;

	private AirDropInfo airDropInfo;

	private PoisonGas poisonGas;

	private float airplaneTotalMoveDistance;

	private float airDropObjTotalMoveDistance;

	private bool isAirplaneMove;

	private bool isAirDropObjMove;

	private bool isInstantiated;

	private bool isAirDropFinish;

	private GameCamera gameCamera;

	private BroadcastSystem broadcastSystem;

	private GameSyncTimer gameSyncTimer;

	/// <summary>
	/// Must run before the first Update, which reads airDropInfo and gameSyncTimer. The two total
	/// distances computed here are the thresholds that end the plane flight and the crate fall.
	/// </summary>
	public void Initialized(AirDropInfo _airDropInfo, PoisonGas _poisonGas)
	{
		broadcastSystem = GameObject.FindWithTag("BroadcastSystem").GetComponent<BroadcastSystem>();
		gameSyncTimer = GameObject.FindWithTag("GameSyncTimer").GetComponent<GameSyncTimer>();
		if (broadcastSystem)
		{
			if (Localization.language == "English")
			{
				broadcastSystem.AddNewBroadcastMessage("[FFCE00FF]The air drop plane is approaching, watch the mini map");
			}
			else
			{
				broadcastSystem.AddNewBroadcastMessage("[FFCE00FF]空投飞机正在接近，请留意小地图");
			}
		}
		gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
		this.airDropInfo = _airDropInfo;
		poisonGas = _poisonGas;
		airplaneTotalMoveDistance = (this.airDropInfo.airplaneEndPoint - this.airDropInfo.airplaneStartPoint).magnitude;
		airDropObjTotalMoveDistance = (this.airDropInfo.itemsCreateStartPoint - this.airDropInfo.airDropObjAndSignStartPoint).magnitude;
		airplane.rotation = Quaternion.FromToRotation(Vector3.forward, this.airDropInfo.airplaneEndPoint - this.airDropInfo.airplaneStartPoint);
		airplaneSign.rotation = airplane.rotation;
		isAirplaneMove = true;
	}

	private void Update()
	{
		// Loot is revealed once, at itemsCreateStartTime, by its own clock check rather than by
		// the crate's landing. Null list entries are skipped.
		if (!isInstantiated && gameSyncTimer.totalPassTime >= airDropInfo.itemsCreateStartTime)
		{
			isInstantiated = true;
			for (int i = 0; i < airDropInfo.gameItemList.Count; i++)
			{
				if (airDropInfo.gameItemList[i] != null)
				{
					airDropInfo.gameItemList[i].OpenGameObject();
				}
			}
			for (int j = 0; j < airDropInfo.carList.Count; j++)
			{
				if (airDropInfo.carList[j] != null)
				{
					airDropInfo.carList[j].Active();
				}
			}
		}
		if (isAirplaneMove)
		{
			AirplaneMove();
		}
		// Placed after the plane update, so the plane keeps flying to its end point after the
		// crate has landed.
		if (isAirDropFinish)
		{
			return;
		}
		if (isAirDropObjMove)
		{
			AirDropObjMove();
		}
		else if (gameSyncTimer.totalPassTime >= airDropInfo.airDropObjAndSignStartTime)
		{
			isAirDropObjMove = true;
			airDropObj.gameObject.SetActive(true);
			// The map sign goes straight to the landing point when the crate appears, not to the
			// crate's current height.
			airDropSign.position = airDropInfo.itemsCreateStartPoint;
			airDropSign.gameObject.SetActive(true);
			if (broadcastSystem)
			{
				if (Localization.language == "English")
				{
					broadcastSystem.AddNewBroadcastMessage("[FFCE00FF]The plane has dropped supplies");
				}
				else
				{
					broadcastSystem.AddNewBroadcastMessage("[FFCE00FF]飞机已投下物资");
				}
			}
		}
	}

	/// <summary>
	/// Distance is elapsed time since airplaneStartTime × speed, e.g. 10 s at speed 56 is 560 units
	/// along the path. Zeroing y keeps the plane at its start height, and the sign copy sits at y
	/// 0. Both are hidden once the start-to-end length is covered.
	/// </summary>
	private void AirplaneMove()
	{
		Vector3 direction = (airDropInfo.airplaneEndPoint - airDropInfo.airplaneStartPoint).normalized;
		direction.y = 0f;
		float distance = ((float)gameSyncTimer.totalPassTime - airDropInfo.airplaneStartTime) * airDropInfo.airplaneMoveSpeed;
		Vector3 position = airDropInfo.airplaneStartPoint + distance * direction;
		airplane.position = position;
		position.y = 0f;
		airplaneSign.position = position;
		if (distance >= airplaneTotalMoveDistance)
		{
			isAirplaneMove = false;
			airplane.gameObject.SetActive(value: false);
			airplaneSign.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// When the fall distance reaches the total, the crate snaps exactly onto the landing point,
	/// removing any overshoot. The parachute model gives way to the open box, and the smoke check
	/// repeats every second after a one-second delay.
	/// </summary>
	private void AirDropObjMove()
	{
		Vector3 direction = Vector3.down;
		float distance = ((float)gameSyncTimer.totalPassTime - airDropInfo.airDropObjAndSignStartTime) * airDropInfo.airDropFallSpeed;
		Vector3 position = airDropInfo.airDropObjAndSignStartPoint + distance * direction;
		airDropObj.position = position;
		if (distance >= airDropObjTotalMoveDistance)
		{
			isAirDropObjMove = false;
			isAirDropFinish = true;
			airDropObj.position = airDropInfo.itemsCreateStartPoint;
			signelSmokeParticle.Play();
			parachute.SetActive(value: false);
			parachuteBox_Close.SetActive(value: false);
			parachuteBox_Open.SetActive(value: true);
			InvokeRepeating("SignelSmokeParticleCheckDistance", 1f, 1f);
		}
	}

	private void SignelSmokeParticleCheckDistance()
	{
		// 12100 is 110 squared, so smoke plays only while the camera is within 110 units.
		// Comparing squared lengths avoids a square root.
		if ((signelSmokeParticle.transform.position - gameCamera.transform.position).sqrMagnitude > 12100f)
		{
			if (signelSmokeParticle.isPlaying)
			{
				signelSmokeParticle.Stop();
			}
		}
		else if (!signelSmokeParticle.isPlaying)
		{
			signelSmokeParticle.Play();
		}
	}
}
