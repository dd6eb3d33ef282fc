/*
 * A spawn point that, when asked, may place one car through the CarsManager and give it the
 * supplied Photon view ID.
 */
using System;
using UnityEngine;

public class RandomCarsCreatePoint : MonoBehaviour
{
    public bool hasItem;
    private float lastInstantaiteTime;
    private bool wasInitialized;
    [SerializeField]
    private int[] designatedCars;


    /// <summary>
    /// 生成物品
    /// </summary>
    public void InstantiateItem(int photonViewID) {
        wasInitialized = true;
        //可以出现车辆的情况下
        int random = UnityEngine.Random.Range(0, 100);
        // 75 of 100 draws spawn a car; otherwise nothing is created.
        if (random < 75) {
            //默认必须随机生成车辆
            if (designatedCars == null || designatedCars.Length == 0) {
                random = UnityEngine.Random.Range(0, 100);
                // Without a designated list the type is split 40/30/30 between car types 2, 18 and
                // 24, i.e. 30%, 22.5% and 22.5% of all calls.
                if (random < 40) {
                    GameObject car = GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>().InstantiateCar(2, transform.position, transform.rotation);
                    // The view ID is set on the new object's PhotonView before Car.Initialized
                    // receives the same ID.
                    car.GetPhotonView().viewID = photonViewID;
                    car.GetComponent<Car>().Initialized(photonViewID);
                } else if (random < 70) {
                    GameObject car = GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>().InstantiateCar(18, transform.position, transform.rotation);
                    car.GetPhotonView().viewID = photonViewID;
                    car.GetComponent<Car>().Initialized(photonViewID);
                } else {
                    GameObject car = GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>().InstantiateCar(24, transform.position, transform.rotation);
                    car.GetPhotonView().viewID = photonViewID;
                    car.GetComponent<Car>().Initialized(photonViewID);
                }
            } else {
                //随机产生出一辆车
                int index = designatedCars[UnityEngine.Random.Range(0, designatedCars.Length)];
                //编号8的车辆不生成
                if (index == 8) {
                    // The designated list is drawn from uniformly; drawing 8 returns without
                    // spawning, so repeating 8 in the list raises the chance of no car.
                    return;
                }
                //生成其他车辆
                GameObject car = GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>().InstantiateCar(index, transform.position, transform.rotation);
                car.GetPhotonView().viewID = photonViewID;
                car.GetComponent<Car>().Initialized(photonViewID);
            }
        }
    }
}
