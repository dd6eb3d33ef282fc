/*
 * Seeds the shared random generator from the room name, then spawns the level's items and cars
 * from their spawn points. Items get sequential IDs from itemsID, and cars get view IDs counting
 * up from 1000. Later item spawns, air-drop cars and externally created items are registered
 * through the same counters. FindGameItem and RemoveGameItem look items up in gameItemList by ID.
 * Initialized must run first, since it sets gameCamera and the seed that spawning depends on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateManager : MonoBehaviour {

    //
    // Random Items Fields
    //
    public RandomItemsCreatePoint[]	        randomItemsCreatePoints;
    public RandomCarsCreatePoint[]          randomCarsCreatePoints;
    private int							    itemsID						    =	    0;

    //
    // Create Cars Fields
    //
    private int                             carsViewID                      =       1000;
    private GameCamera					    gameCamera;
    private List<GameItem>                  gameItemList                    =       new List<GameItem>();

    [SerializeField]
    private GameObject                      test;

    public void Initialized() {
		gameCamera						=	GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
		StartCoroutine(WaitForRandomSeedInitialized());
	}

	private IEnumerator WaitForRandomSeedInitialized() {
		GameManager.wasInitializedRandomSeed	=	true;
		// The seed is the second '/'-separated part of the room name, so "name/1234" gives 1234. A
		// name without '/' throws on the index, and a non-numeric part throws in int.Parse.
		GameManager.gameRandomSeed				=	int.Parse(PhotonNetwork.room.Name.Split('/')[1]);
		Random.InitState(GameManager.gameRandomSeed);
        // StartCoroutine runs each routine up to its first yield at once, so all items and then
        // all cars are created, in seeded order, before Initialized returns.
        StartCoroutine(InstantiateAllItems());
        StartCoroutine(InstantiateAllCars());
		yield return null;
	}

    private IEnumerator InstantiateAllItems() {
		for (int i = 0; i < randomItemsCreatePoints.Length; i++) {
			// With itemsID starting at 0, items get IDs 0, 1, 2 and so on in spawn-point order.
			gameItemList.Add(randomItemsCreatePoints[i].InstantiateItem(gameCamera));
			gameItemList[gameItemList.Count - 1].id			=	itemsID++;
		}
        yield return null;
    }

	private IEnumerator InstantiateAllCars() {
		for (int i = 0; i < randomCarsCreatePoints.Length; i++) {
            randomCarsCreatePoints[i].InstantiateItem(carsViewID++);
		}
		yield return null;
	}

    public GameItem InstantiateItem(GameItemName gameItemName, Vector3 position) {
        gameItemList.Add(GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>().
			GetVirtualItems(gameItemName, position, Quaternion.identity).GetComponent<GameItem>());
        gameItemList[gameItemList.Count - 1].id     =   itemsID++;
        return gameItemList[gameItemList.Count - 1];
    }

	public GameItem InstantiateItem(int gameItemId, GameItemName gameItemName, Vector3 position) {
        // Resets the counter to the given ID, so this item gets gameItemId and the next automatic
        // ID is gameItemId + 1.
        itemsID                     =   gameItemId;
        gameItemList.Add(GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>().GetVirtualItems(gameItemName, position, Quaternion.identity).GetComponent<GameItem>());
        gameItemList[gameItemList.Count - 1].id     =   itemsID++;
        return gameItemList[gameItemList.Count - 1];
    }

    public Car InstantiateAirDropRandomCar(Vector3 position) {
        int             randomInt   =       Random.Range(0, 100);
        // Random.Range(0, 100) yields 0 to 99, so InstantiateCar receives 2 for 70 values out of
        // 100 and 18 for the rest.
        if (randomInt < 70) {
            Car         car         =       GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>().InstantiateCar(2, position, Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0))).
			GetComponent<Car>();
            // The photon view ID and the car's Initialized argument share one value, and the
            // counter then advances for the next car.
            car.photonView.viewID   =       carsViewID;
            car.Initialized(carsViewID++);
			return			car;
        } else {
            Car         car         =       GameObject.FindWithTag("CarsManager").GetComponent<CarsManager>().InstantiateCar(18, position, Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0))).
			GetComponent<Car>();
            car.photonView.viewID   =       carsViewID;
            car.Initialized(carsViewID++);
			return			car;
        }
    }

    public GameItem FindGameItem(int id) {
        for (int i = 0; i < gameItemList.Count; i++) {
            if (gameItemList[i].id == id) {
                // Returns the first item with that ID, or null after the loop if none matches.
                return gameItemList[i];
            }
        }
        return null;
    }

    public void RemoveGameItem(int id) {
        // Iterates backwards so that every entry with a matching ID is removed without skipping
        // the entry after it.
        for (int i = gameItemList.Count - 1; i >= 0; i--) {
            if (gameItemList[i].id == id) {
                gameItemList.RemoveAt(i);
            }
        }
    }

    public void LoginItem(GameItem gameItem) {
        gameItemList.Add(gameItem);
        // Overwrites any ID the item already had with the next counter value.
        gameItemList[gameItemList.Count - 1].id     =   itemsID++;
    }
}
