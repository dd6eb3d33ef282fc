/*
 * Gets an HP bar from the HpUIManager found by tag, makes it follow this car, and passes percent
 * updates to it. InstantiateHpUI must run before SetHpPercent. RecycleHpUI returns the bar and
 * clears the reference, after which Show and Hide do nothing.
 */
using UnityEngine;

public class CarUIs : MonoBehaviour {

	HpUIManager hpUIManager;

	HpUI hpUI;

	[SerializeField] float hpUIHeight = 5;

	public void InstantiateHpUI(float hpPercent) 
	{
		hpUIManager = GameObject.FindWithTag ("HpUIManager").GetComponent<HpUIManager> ();
		hpUI = hpUIManager.InstantiateHpUI ();

		hpUI.Initialize (hpPercent, transform, hpUIHeight);
	}

	public void SetHpPercent(float hpPercent)
	{
		hpUI.SetHpPercent (hpPercent);
	}

	public void RecycleHpUI()
	{
		if (hpUI != null) {

			hpUIManager.RecycleHpUI(hpUI);
			
			hpUI = null;
		}
	}

	public void Show()
	{
		if (hpUI != null) {

			hpUI.gameObject.SetActive(true);
		}
	}
	public void Hide()
	{
		if (hpUI != null) {

			hpUI.gameObject.SetActive(false);
		}
	}
}
