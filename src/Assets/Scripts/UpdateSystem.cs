/*
 * Calls registered Humans' and Cars' update methods from one MonoBehaviour. Humans get
 * UnityFixedUpdate, UnityUpdate and UnityLateUpdate; Cars only get UnityLateUpdate, after the
 * Humans in the same LateUpdate. Entries that compare equal to null are dropped as they are met,
 * so destroyed objects need no explicit removal. There is no deregister, and registering an object
 * twice makes it run twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateSystem : MonoBehaviour {
    /*
     *主要用来管理物体的FixedUpdate、Update、LateUpdate的方法
     */
    private List<Human> humanList = new List<Human>();
    private List<Car> carList = new List<Car>();

    public void LoginHuman(Human human)
    {
        humanList.Add(human);
    }

    public void LoginCar(Car car)
    {
        carList.Add(car);
    }

    void FixedUpdate()
    {
        HumanFixedUpdate();
    }

    void Update()
    {
        HumanUpdate();
    }

    void LateUpdate()
    {
        HumanLateUpdate();
        CarLateUpdate();
    }

    void HumanFixedUpdate()
    {

        // Going backwards lets RemoveAt drop an entry without skipping the next one.
        for (int i = humanList.Count - 1; i >= 0; i--)
        {

            if (humanList[i] == null)
            {
                humanList.RemoveAt(i);
            }
            else
            {
                humanList[i].UnityFixedUpdate();
            }
        }
    }

    void HumanUpdate()
    {

        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            if (humanList[i] == null)
            {
                humanList.RemoveAt(i);
            }
            else
            {
                humanList[i].UnityUpdate();
            }
        }
    }

    void HumanLateUpdate()
    {
     
        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            if (humanList[i] == null)
            {
                humanList.RemoveAt(i);
            }
            else
            {
                humanList[i].UnityLateUpdate();
            }
        }
    }

    void CarLateUpdate()
    {

        for (int i = carList.Count - 1; i >= 0; i--)
        {
            if (carList[i] == null)
            {
                carList.RemoveAt(i);
            }
            else
            {
                carList[i].UnityLateUpdate();
            }
        }
    }
}
