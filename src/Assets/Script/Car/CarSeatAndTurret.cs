/*
 * Inspector-set data for one car seat; Car indexes seats as rider slots.
 */
using UnityEngine;

//車的一個座位：index 0 為司機位，其餘座位有炮塔
[System.Serializable]
public class CarSeatAndTurret
{
	public int index;
	public Transform seat;
	public Transform turret;
	//下車的位置
	public Transform getOffPoint;
}
