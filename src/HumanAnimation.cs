/*
 * Sets the human's Animator parameters for idle, running, weapon type, shooting and reloading, and
 * registers itself on the Human two levels up. Each call is ignored while visible is false, and
 * CheckVisible refreshes that flag on a timer that reschedules itself and runs less often at
 * greater camera distance. The isIdle, isRun and isWeapon flags stop repeated calls from resetting
 * the parameters. Idle and Run clear isWeapon so that the next SetWeaponType applies again. Shot
 * and Reloading raise bools that StopShot and Reloaded lower after a delay.
 */
using UnityEngine;

public class HumanAnimation : MonoBehaviour {
	[SerializeField] Animator animator;
	[SerializeField] bool isRun;
	[SerializeField] bool isIdle;
	[SerializeField] bool isWeapon;
	GameCamera gameCamera;
	bool visible;

	void Awake () {
		// The animated model sits two levels below the Human object.
		transform.parent.parent.GetComponent<Human>().humanAnimation = this;
		gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
		// visible still holds its default false at this point, so this Idle call changes nothing
		// until CheckVisible has run.
		Idle();
		CheckVisible();
	}

	//是否在摄像机范围内
	void CheckVisible () {
		visible = GameCommonlyMethod.CheckVisible(transform);
		// The delay is the distance divided by 110, floored and clamped to 1–3 seconds. At 30
		// units it gives 0, raised to 1. At 250 units it gives 2. At 500 units it gives 4, capped
		// at 3.
		Invoke("CheckVisible", Mathf.Clamp(Mathf.FloorToInt((gameCamera.transform.position - transform.position).magnitude / 110f), 1, 3));
	}

	public void Idle () {
		if (visible && !isIdle) {
			isIdle = true;
			isRun = false;
			isWeapon = false;
			animator.SetInteger("Animation_int", 0);
			animator.SetInteger("WeaponType_int", 1);
			animator.SetFloat("Speed_f", 0);
		}
	}

	public void SetWeaponType (GameItemName gameItemName) {
		// isWeapon is set before the switch, so a weapon with no case still blocks further calls
		// until Idle or Run.
		if (visible && !isWeapon) {
			isWeapon = true;
			switch (gameItemName) {
				case GameItemName.Pistol:
					animator.SetInteger("WeaponType_int", 1);
					break;
				case GameItemName.Shotgun:
					animator.SetInteger("WeaponType_int", 4);
					break;
				case GameItemName.AK47:
					animator.SetInteger("WeaponType_int", 2);
					break;
				case GameItemName.RPG:
					animator.SetInteger("WeaponType_int", 8);
					break;
				case GameItemName.GatlingGun:
					animator.SetInteger("WeaponType_int", 9);
					break;
			}
		}
	}

	public void Run () {
		if (visible && !isRun) {
			isRun = true;
			isIdle = false;
			isWeapon = false;
			animator.SetInteger("WeaponType_int", 1);
			animator.SetFloat("Speed_f", 1);
		}
	}

	/// <summary>
	/// Each shot restarts the one-second StopShot timer, so steady fire keeps Shoot_b true until a
	/// second after the last shot. Every weapon except the pistol also turns the head and body.
	/// </summary>
	public void Shot (GameItemName gameItemName) {
		if (visible) {
			switch (gameItemName) {
				case GameItemName.Pistol:
					animator.SetInteger("WeaponType_int", 1);
					animator.SetBool("Shoot_b", true);
					if (IsInvoking("StopShot")) {
						CancelInvoke("StopShot");
					}
					Invoke("StopShot",  1);
					break;
				case GameItemName.Shotgun:
					animator.SetInteger("WeaponType_int", 4);
					animator.SetFloat("Head_Horizontal_f", -0.9f);
					animator.SetFloat("Body_Horizontal_f", 0.6f);
					animator.SetBool("Shoot_b", true);
					if (IsInvoking("StopShot")) {
						CancelInvoke("StopShot");
					}
					Invoke("StopShot",  1);
					break;
				case GameItemName.AK47:
					animator.SetInteger("WeaponType_int", 2);
					animator.SetFloat("Head_Horizontal_f", -0.9f);
					animator.SetFloat("Body_Horizontal_f", 0.6f);
					animator.SetBool("Shoot_b", true);
					if (IsInvoking("StopShot")) {
						CancelInvoke("StopShot");
					}
					Invoke("StopShot",  1);
					break;
				case GameItemName.RPG:
					animator.SetInteger("WeaponType_int", 8);
					animator.SetFloat("Head_Horizontal_f", -0.9f);
					animator.SetFloat("Body_Horizontal_f", 0.6f);
					animator.SetBool("Shoot_b", true);
					if (IsInvoking("StopShot")) {
						CancelInvoke("StopShot");
					}
					Invoke("StopShot",  1);
					break;
				case GameItemName.GatlingGun:
					animator.SetInteger("WeaponType_int", 9);
					animator.SetFloat("Head_Horizontal_f", -0.9f);
					animator.SetFloat("Body_Horizontal_f", 0.6f);
					animator.SetBool("Shoot_b", true);
					if (IsInvoking("StopShot")) {
						CancelInvoke("StopShot");
					}
					Invoke("StopShot",  1);
					break;
			}
		}
	}

	/// <summary>
	/// StopShot runs only while visible. If the human is out of view when the timer fires, the
	/// shooting parameters stay as they were.
	/// </summary>
	void StopShot () {
		if (visible) {
			animator.SetFloat("Head_Horizontal_f", 0);
			animator.SetFloat("Body_Horizontal_f", 0);
			animator.SetBool("Shoot_b", false);
		}
	}

	public void Reloading (GameItemName gameItemName, float reloadingTime) {
		if (visible) {
			switch (gameItemName) {
				case GameItemName.Pistol:
					animator.SetInteger("WeaponType_int", 1);
					animator.SetBool("Reload_b", true);
					break;
				case GameItemName.Shotgun:
					animator.SetInteger("WeaponType_int", 4);
					animator.SetBool("Reload_b", true);
					break;
				case GameItemName.AK47:
					animator.SetInteger("WeaponType_int", 2);
					animator.SetBool("Reload_b", true);
					break;
				case GameItemName.RPG:
					animator.SetInteger("WeaponType_int", 8);
					animator.SetBool("Reload_b", true);
					break;
				case GameItemName.GatlingGun:
					animator.SetInteger("WeaponType_int", 9);
					animator.SetBool("Reload_b", true);
					break;
			}
			// A new reload restarts the timer, so Reload_b drops reloadingTime seconds after the
			// latest call.
			if (IsInvoking("Reloaded")) {
				CancelInvoke("Reloaded");
			}
			Invoke("Reloaded", reloadingTime);
		}
	}

	public void Reloaded () {
		if (visible) {
			animator.SetBool("Reload_b", false);
		}
	}
}
