/*
 * Starts and restarts a match's world systems. ActiveAll switches on the systems that run once the
 * map exists. ResetAll first destroys every registered car and item, then resets the gas,
 * spawners, camera and broadcasts and deactivates the helicopter. Cars and items are tracked
 * through the static Add methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResetSystem : MonoBehaviour
{
	[SerializeField]
	private PoisonGas poisonGas;
	[SerializeField]
	private ItemCreater itemCreater;
	[SerializeField]
	private CarCreater carCreater;
	[SerializeField]
	private GameCamera gameCamera;
	[SerializeField]
	private BroadcastSystem broadcastSystem;
	[SerializeField]
	private TurboButton turboButton;
	[SerializeField]
	private Helicopter helicopter;

	/// <summary>
	/// Static lists, so every GameResetSystem instance shares the same registrations.
	/// </summary>
	static List<Car> cars = new List<Car> ();
	static List<GameItem> gameItems = new List<GameItem> ();

	//所有需要在一開始生成地圖後立刻啟動的物件
	public void ActiveAll ()
	{
		poisonGas.Active ();
		itemCreater.Active ();
		carCreater.Active ();
		turboButton.Active ();
	}

	public void ResetAll ()
	{
		ClearAllObj ();
		poisonGas.Reset ();
		itemCreater.Reset ();
		carCreater.Reset ();
		gameCamera.Reset ();
		broadcastSystem.Reset ();
		helicopter.Unactive ();
	}

	public static void AddNewCar (Car car)
	{
		cars.Add (car);
	}

	public static void AddNewGameItem (GameItem gameItem)
	{
		gameItems.Add (gameItem);
	}

	public static void ClearAllObj ()
	{
		if (cars.Count > 0) {
			foreach (Car car in cars) {
				// Unity's boolean check skips entries already destroyed, so an object removed
				// earlier does not break the sweep.
				if (car)
					car.ForceDestroyObj ();
			}
		}
		if (gameItems.Count > 0) {
			foreach (GameItem gameItem in gameItems) {
				if (gameItem)
					gameItem.DestroyObj ();
			}
		}
	}
}
