using UnityEngine;

//车的一个座位：index 0 为司机位，其余座位有炮塔
[System.Serializable]
public class CarSeatAndTurret
{
    public int index;
    public Transform seat;
    public Transform turret;
    //下车的位置
    public Transform getOffPoint;
}
