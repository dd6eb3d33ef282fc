/*
 * Keeps a stack of inactive instances of one prefab. Awake pre-creates initializationCount of
 * them, Spawn pops the top one or makes a fresh one when empty, and Recycle pushes a returned
 * object back or destroys it when the array is full. index is both the number of stored objects
 * and the next free slot.
 */
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
	public GameObject objPrefab;
	public int initializationCount;
	/// <summary>
	/// Size of the storage array; initializationCount must not exceed it, or Awake writes past the
	/// end.
	/// </summary>
	public int maxInitializationCount;

	[SerializeField]
	GameObject[] gameObjects;
	[SerializeField]
	int index;
	GameObject tempObj;

	void Awake ()
	{
		gameObjects = new GameObject[maxInitializationCount];
		while (index < initializationCount) {
			tempObj = Instantiate (objPrefab);
			gameObjects [index++] = tempObj;
			tempObj.SetActive (false);
		}
	}

	public GameObject Spawn ()
	{
		if (index == 0) {
			tempObj = Instantiate (objPrefab);
			return tempObj;
		} else {
			// Pops the top entry and clears its slot. With 5 stored, index drops to 4 and slot 4
			// is returned.
			tempObj = gameObjects [--index];
			tempObj.SetActive (true);
			gameObjects [index] = null;
			return tempObj;
		}
	}

	public GameObject Spawn (Vector3 position, Quaternion rotation)
	{
		if (index == 0) {
			tempObj = Instantiate (objPrefab);
			// A fresh instance is deactivated and placed before activation, so its enable handling
			// already sees the requested position and rotation. Pooled objects get the same order.
			tempObj.SetActive (false);
			tempObj.transform.position = position;
			tempObj.transform.rotation = rotation;
			tempObj.SetActive (true);
			return tempObj;
		} else {
			tempObj = gameObjects [--index];

			tempObj.transform.position = position;
			tempObj.transform.rotation = rotation;
			tempObj.SetActive (true);

			gameObjects [index] = null;
			return tempObj;
		}
	}

	public GameObject Spawn (Vector3 position, Vector3 eulerAngles)
	{
		if (index == 0) {
			tempObj = Instantiate (objPrefab);
			tempObj.SetActive (false);
			tempObj.transform.position = position;
			tempObj.transform.eulerAngles = eulerAngles;
			tempObj.SetActive (true);
			return tempObj;
		} else {
			tempObj = gameObjects [--index];

			tempObj.transform.position = position;
			tempObj.transform.eulerAngles = eulerAngles;
			tempObj.SetActive (true);

			gameObjects [index] = null;
			return tempObj;
		}
	}

	public void Recycle (GameObject obj)
	{
		// When every slot holds an object, the returned one is destroyed instead of stored, so
		// objects made on an empty pool can still be stored later.
		if (index < gameObjects.Length) {
			gameObjects [index++] = obj;
			obj.SetActive (false);
		} else {
			Destroy (obj);
		}
	}
}
