/*
 * Plain data for one air drop: the airplane's route and timing, when and where the crate and map
 * sign appear and fall, and the items and cars placed after landing.
 */
using System.Collections.Generic;
using UnityEngine;

//一次空投的信息：飞机航线、投放时间与地点、箱子里的物品和车
public class AirDropInfo
{
	public Vector3 airplaneStartPoint;
	public Vector3 airplaneEndPoint;
	public float airplaneStartTime;
	public float airplaneMoveSpeed;

	//空投箱和地图标记出现的位置和时间
	public Vector3 airDropObjAndSignStartPoint;
	public float airDropObjAndSignStartTime;
	public float airDropFallSpeed;

	//箱子落地后物品出现的位置和时间
	public Vector3 itemsCreateStartPoint;
	public float itemsCreateStartTime;

	public List<GameItem> gameItemList;
	public List<Car> carList;
}
