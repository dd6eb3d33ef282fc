/*
 * Plans the supply drops at scene start and launches each one on schedule. Awake builds one
 * AirDropInfo for each of poison gas steps 1 and 3. Each plan holds the plane path, a landing
 * point inside that step's area, the start time of every phase, and loot that is created at once
 * but kept hidden. Update instantiates the AirDrop prefab and passes it the next plan once the
 * shared clock reaches that plan's plane start time. It disables itself after the last plan.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirDropSystem : MonoBehaviour
{
	[SerializeField]
	private PoisonGas poisonGas;

	[SerializeField]
	private CreateManager createManager;

	[SerializeField]
	private WeaponsAndItemsDepot weaponsAndItemsDepot;

	[SerializeField]
	private GameCamera gameCamera;

	[SerializeField]
	private Vector3 mapCenterPoint;

	public AirDropZone[] airDropZones;

	private int nowIndex;

	[SerializeField]
	private AirDrop airDrop_Prefab;

	private GameSyncTimer gameSyncTimer;

	[SerializeField]
	private int airplaneMoveSpeed = 56;

	[SerializeField]
	private int fallSpeed = 10;

	private List<AirDropInfo> airDropInfos = new List<AirDropInfo>();

	private void Awake()
	{
		gameSyncTimer = GameObject.FindWithTag("GameSyncTimer").GetComponent<GameSyncTimer>();
		Initialized();
	}

	private void Update()
	{
		// Plans are launched strictly in list order, at most one per frame, so a plan waits behind
		// the one before it.
		if (gameSyncTimer.totalPassTime >= airDropInfos[nowIndex].airplaneStartTime)
		{
			AirDrop airDrop = Object.Instantiate(airDrop_Prefab).GetComponent<AirDrop>();
			airDrop.Initialized(airDropInfos[nowIndex], poisonGas);
			nowIndex++;
			if (nowIndex >= airDropInfos.Count)
			{
				enabled = false;
			}
		}
	}

	public void Initialized()
	{
		AddAirDropInfo(1);
		AddAirDropInfo(3);
	}

	private void AddAirDropInfo(int index)
	{
		AirDropInfo airDropInfo = new AirDropInfo();
		airDropInfo.airplaneStartPoint = mapCenterPoint + MyRandom.BetweenTwoCubesRandomPoint2D(2000f, 2000f);
		airDropInfo.airplaneStartPoint.y = 100f;
		// Integer Random.Range excludes the top, so the plane starts 0 to 29 seconds before that
		// step's safe-area start time.
		airDropInfo.airplaneStartTime = poisonGas.safeAreaStartTimeOfStep[index] - Random.Range(0, 30);
		// The radius is size × 200 × 0.5, so a step size of 5 searches 500 units around the step's
		// target position.
		airDropInfo.itemsCreateStartPoint = FindAirDropPoint(poisonGas.targetPositionOfStep[index], poisonGas.sizeOfStep[index] * 200f * 0.5f);
		airDropInfo.airDropObjAndSignStartPoint = airDropInfo.itemsCreateStartPoint;
		airDropInfo.airDropObjAndSignStartPoint.y = 100f;
		// The drop starts when the plane is above the landing point: 2000 units away at speed 56
		// is about 35.7 s after plane start. Loot appears after the fall: from height 100 to a
		// landing point at height 0, at speed 10, that is 10 s later.
		airDropInfo.airDropObjAndSignStartTime = airDropInfo.airplaneStartTime + (airDropInfo.airDropObjAndSignStartPoint - airDropInfo.airplaneStartPoint).magnitude / (float)airplaneMoveSpeed;
		airDropInfo.itemsCreateStartTime = airDropInfo.airDropObjAndSignStartTime + (airDropInfo.itemsCreateStartPoint - airDropInfo.airDropObjAndSignStartPoint).magnitude / (float)fallSpeed;
		// The end point is 6000 units from the start along the line through the drop point, so the
		// plane passes over the drop and beyond it.
		airDropInfo.airplaneEndPoint = airDropInfo.airplaneStartPoint + (airDropInfo.airDropObjAndSignStartPoint - airDropInfo.airplaneStartPoint).normalized * 6000f;
		airDropInfo.airplaneMoveSpeed = airplaneMoveSpeed;
		airDropInfo.airDropFallSpeed = fallSpeed;
		// Integer ranges exclude the top: 6–9 equipment, 3–6 medical, 3–6 weapons and 1–2 cars.
		// Each item is placed around the landing point, hidden and registered with createManager,
		// then shown by AirDrop at itemsCreateStartTime.
		int count = Random.Range(6, 10);
		airDropInfo.gameItemList = new List<GameItem>();
		for (int i = 0; i < count; i++)
		{
			GameItem equipmentItem = weaponsAndItemsDepot.GetRandomAirDropEquipmentVirtualItems(airDropInfo.itemsCreateStartPoint + MyRandom.BetweenTwoSpheresRandomPoint2D(2.5f, 20f) + Vector3.one, Quaternion.identity).GetComponent<GameItem>();
			equipmentItem.Initialized(gameCamera);
			equipmentItem.CloseGameObject();
			createManager.LoginItem(equipmentItem);
			airDropInfo.gameItemList.Add(equipmentItem);
		}
		count = Random.Range(3, 7);
		for (int j = 0; j < count; j++)
		{
			GameItem medicalItem = weaponsAndItemsDepot.GetRandomMedicalVirtualItems(airDropInfo.itemsCreateStartPoint + MyRandom.BetweenTwoSpheresRandomPoint2D(2.5f, 20f) + Vector3.one, Quaternion.identity).GetComponent<GameItem>();
			medicalItem.Initialized(gameCamera);
			medicalItem.CloseGameObject();
			createManager.LoginItem(medicalItem);
			airDropInfo.gameItemList.Add(medicalItem);
		}
		count = Random.Range(3, 7);
		for (int k = 0; k < count; k++)
		{
			GameItem weaponItem = weaponsAndItemsDepot.GetRandomWeaponVirtualItems(airDropInfo.itemsCreateStartPoint + MyRandom.BetweenTwoSpheresRandomPoint2D(2.5f, 20f) + Vector3.one, Quaternion.identity).GetComponent<GameItem>();
			weaponItem.Initialized(gameCamera);
			weaponItem.CloseGameObject();
			createManager.LoginItem(weaponItem);
			airDropInfo.gameItemList.Add(weaponItem);
		}
		count = Random.Range(1, 3);
		airDropInfo.carList = new List<Car>();
		for (int l = 0; l < count; l++)
		{
			Car car = createManager.InstantiateAirDropRandomCar(airDropInfo.itemsCreateStartPoint + MyRandom.BetweenTwoSpheresRandomPoint2D(2.5f, 20f) + Vector3.one * 0.1f);
			// Cars stay asleep until AirDrop calls Active on them.
			car.Sleep();
			airDropInfo.carList.Add(car);
		}
		airDropInfos.Add(airDropInfo);
	}

	/// <summary>
	/// Returns the first sampled point whose x and z lie inside any zone. After 201 misses it
	/// returns the last sample even though it lies outside every zone, which is also the result
	/// when airDropZones is empty.
	/// </summary>
	private Vector3 FindAirDropPoint(Vector3 centerPoint, float radius)
	{
		bool found = false;
		int tries = 0;
		while (!found)
		{
			Vector3 point = centerPoint + MyRandom.BetweenTwoSpheresRandomPoint2D(0f, radius);
			for (int i = 0; i < airDropZones.Length; i++)
			{
				if (!IsOutRange(point, airDropZones[i]))
				{
					found = true;
					return point;
				}
			}
			tries++;
			if (tries > 200)
			{
				return point;
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Bounds are inclusive, with .x as minimum and .y as maximum of each range. Height is ignored.
	/// </summary>
	private bool IsOutRange(Vector3 position, AirDropZone airDropZone)
	{
		if (position.x < airDropZone.rangeX.x || position.x > airDropZone.rangeX.y)
		{
			return true;
		}
		if (position.z < airDropZone.rangeZ.x || position.z > airDropZone.rangeZ.y)
		{
			return true;
		}
		return false;
	}
}
