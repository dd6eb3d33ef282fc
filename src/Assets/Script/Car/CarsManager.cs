/*
 * Keeps a list of live cars, hands out ids and spawns car prefabs by model number.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarsManager : MonoBehaviour {

	private int idNum;

	private List<Car> cars = new List<Car>();

	private Car myCar;

	public CarInfo[] carInfo;

	//登記
	public int CarLogin(Car car,bool isMine)
	{
		cars.Add (car);

		if (isMine) {

			myCar = car;
		}

		// Post-increment: the first car gets 0, the next 1; ids are not reused after CarLogout.
		return idNum ++;
	}
	//登出
	public void CarLogout(Car car)
	{
		cars.Remove (car);
	}

	//取得玩家車子
	public Car GetMyCar()
	{
		return myCar;
	}

	//產生車子
	public GameObject InstantiateCar(int carNum,Vector3 position,Quaternion rotation)
	{
		// SelectCar gives null when no carInfo entry has this carNum.
		return Instantiate(SelectCar(carNum).gameObject,position,rotation)as GameObject;
	}
	//選擇要產生的車子
	private CarInfo SelectCar(int carNum)
	{
		for (int i = 0; i < carInfo.Length; i++) {
			if(carInfo [i].carNum == carNum)
			{
				return carInfo [i];
			}
		}

		return null;
	}
}
