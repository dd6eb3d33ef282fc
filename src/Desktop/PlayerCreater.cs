/*
 * Spawns and replaces the player's car. CreatePlayer records a spawn point and PlayerCarChange
 * reuses it. Both destroy the current car before InstantiateCar asks the object tagged
 * "CarsManager" for a new one of the saved car number. FindInstantiatePoint runs a coroutine that
 * samples random points, one per frame, until a downward raycast lands on lawn, desert or road. It
 * then hands that point to the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCreater : MonoBehaviour
{
    [SerializeField] GameObject[] car_Prefabs;
    [SerializeField]
    public Car nowCar;
    public Vector3 instantiatePoint;
    [SerializeField] MapsManager mapsManager;
    [SerializeField] GameCamera gameCamera;
    RaycastHit rayHit;
    [SerializeField] LayerMask layer;
    [SerializeField] Vector2 instantiateRangeX = new Vector2(100, 2900), instantiateRangeZ = new Vector2(100, 2900), mapSizeX = new Vector2(0, 4000), mapSizeZ = new Vector2(0, 4000);

    public void ActivePlayerControl()
    {
        nowCar.ActivePlayerControl();
    }

    public void PlayerCarChange()
    {
        if (nowCar)
            nowCar.ForceDestroyObj();
        InstantiateCar();
    }

    public void CreatePlayer(Vector3 _position)
    {
        instantiatePoint = _position;

        if (nowCar)
            nowCar.ForceDestroyObj();
        InstantiateCar();
    }

    void InstantiateCar()
    {
        Vector3 carPosition = instantiatePoint;
        // Spawns one unit above the ground point, e.g. a hit at y=3.2 places the car at y=4.2.
        carPosition.y++;
        GameObject go = GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>().InstantiateCar(PlayerInformation.UsingCarNum, carPosition, Quaternion.identity);
        nowCar = go.GetComponent<Car>();
    }

    public void FindInstantiatePoint(Vector3 centerPosition,float range,  System.Action<Vector3> callBack)
    {
        StartCoroutine(FindInstantiatePoint2(centerPosition, range, callBack));
    }

    IEnumerator FindInstantiatePoint2(Vector3 centerPosition, float range, System.Action<Vector3> callBack)
    {
        Vector3 randomPosition = centerPosition;
        bool finish = false;
        while (!finish)
        {
            // Each axis is offset independently within range, so candidates fill a square around
            // the centre, not a circle.
            randomPosition.x = centerPosition.x + Random.Range(-range,range);
            randomPosition.y = 100;
            randomPosition.z = centerPosition.z + Random.Range(-range, range);
            // Casts from height 100 down 110 units, so only surfaces between y=100 and y=-10 on
            // the given layers count.
            if (Physics.Raycast(randomPosition, -(Vector3.up), out rayHit, 110, layer))
            {
                switch (rayHit.collider.tag)
                {
                    case "Lawn":
                    case "Desert":
                    case "Road":
                        if (Physics.Raycast(randomPosition, -Vector3.up, out rayHit, 110, layer))
                        {
                            randomPosition = rayHit.point;
                            finish = true;
                        }
                        break;
                }
            }
            // Waits one frame per attempt; the callback runs only once an accepted surface is hit.
            yield return null;
        }
        callBack(randomPosition);
    }
}
