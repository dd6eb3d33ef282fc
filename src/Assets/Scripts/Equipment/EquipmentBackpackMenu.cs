/*
 * Shows or hides the backpack panel and forwards per-slot updates to the matching
 * EquipmentBackpackUI.
 */
using UnityEngine;

public class EquipmentBackpackMenu : MonoBehaviour
{
	[SerializeField]
	private		GameItemButtonCenter	gameItemButtonCenter;
	[SerializeField]
	private		EquipmentBackpackUI[]	equipmentBackpackUIs;

	public void OpenMenu() {
		gameObject.SetActive(true);
	}

	public void CloseMenu() {
		gameObject.SetActive(false);
	}

	public void	SetEquipmentBackpackUI(int index, Equipment equipment) {
		equipmentBackpackUIs[index].SetEquipmentBackpackUI(equipment);
	}

	/// <summary>
	/// Closing a slot also unloads the equipment at the same index in GameItemButtonCenter.
	/// </summary>
	public void CloseEquipmentBackpackUI(int index) {
		equipmentBackpackUIs[index].Close();
		gameItemButtonCenter.UnloadEquipment(index);
	}
}
