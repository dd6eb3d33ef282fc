/*
 * Tracks the nearest car, pickup item and downed teammate that enter or leave the local human's
 * trigger volume, and Update turns the matching buttons on gameItemButtonCenter on or off. The
 * isShowing flags make most show and hide calls fire only when a state changes, while the rescue
 * button is set on every frame. OpenTrigger and CloseTrigger switch the whole trigger object, and
 * OpenTrigger stamps the time that delays the get-on-car button.
 */
using UnityEngine;

public class HumanActionTrigger : MonoBehaviour {
	public Human human;

	public Car nearestCar;
	bool isShowingGetOnCarButton;
	bool isShowingCarWasFullButton;

	public Transform nearestItem;
	bool isShowingPickItemButton;

	public Human nearestTeammate;
	bool isShowingRescueButton;

	float lastGetOffCarTime;

	HumanPlayerControl humanPlayerControl;

	/// <summary>
	/// On remote copies Update is switched off here, but Unity still delivers trigger messages to a
	/// disabled component, so each handler checks isMine again.
	/// </summary>
	void Start () {
		if (human.isMine) {
			humanPlayerControl = human.GetComponent<HumanPlayerControl>();
		} else {
			enabled = false;
		}
	}

	void OnTriggerEnter (Collider other) {
		if (human.isMine) {
			switch (other.tag) {
				case "CarBody":
					// The car's collider hangs under the rigidbody that carries the Car component.
					Car _car = other.attachedRigidbody.GetComponent<Car>();
					if (!_car.beDestroy) {
						// Only the latest car entered keeps a visible description. After entering
						// car A and then car B, A is hidden, and leaving A later does nothing
						// because the exit check compares against nearestCar.
						if (nearestCar != null) {
							nearestCar.GetComponent<ItemDescription>().Hide();
						}
						nearestCar = _car;
						ItemDescription _itemDescription = nearestCar.GetComponent<ItemDescription>();
						_itemDescription.UpdatePosition();
						_itemDescription.Show(human.gameCamera.size * 0.2166f);
					}
					break;
				case "Item":
					if (nearestItem) {
						nearestItem.GetComponent<ItemDescription>().Hide();
					}
					nearestItem = other.transform;
					nearestItem.GetComponent<ItemDescription>().Show(human.gameCamera.size * 0.2166f);
					break;
				case "Human":
					// The first downed, living teammate is kept until it leaves. Others that enter
					// meanwhile are ignored.
					if (nearestTeammate == null) {
						Human _human = other.attachedRigidbody.GetComponent<Human>();
						if (!_human.dead && _human.isFellDown) {
							nearestTeammate = _human;
						}
					}
					break;
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (human.isMine) {
			switch (other.tag) {
				case "CarBody":
					// The car is matched through its rigidbody transform, the same object that
					// entry resolved the Car from.
					if (nearestCar != null && other.attachedRigidbody.transform == nearestCar.transform) {
						nearestCar.GetComponent<ItemDescription>().Hide();
						nearestCar = null;
					}
					break;
				case "Item":
					if (other.transform == nearestItem) {
						nearestItem.GetComponent<ItemDescription>().Hide();
						nearestItem = null;
					}
					break;
				case "Human":
					if (nearestTeammate != null && other.attachedRigidbody.transform == nearestTeammate.transform) {
						nearestTeammate = null;
					}
					break;
			}
		}
	}

	public void Update () {
		if (human.isMine) {
			if (nearestCar != null) {
				if (!nearestCar.beDestroy) {
					if (nearestCar.HasEnptySeat() != -1) {
						// The button waits two seconds after OpenTrigger: opened at t=10, it can
						// first show at t=12.
						if (!isShowingGetOnCarButton && Time.time - lastGetOffCarTime >= 2) {
							isShowingGetOnCarButton = true;
							isShowingCarWasFullButton = false;
							human.humanPlayerControl.gameItemButtonCenter.ShowGetOnCarButton();
						}
					} else {
						if (!isShowingCarWasFullButton) {
							isShowingCarWasFullButton = true;
							isShowingGetOnCarButton = false;
							human.humanPlayerControl.gameItemButtonCenter.ShowCarWasFullButton();
						}
					}
				}
			} else {
				if (isShowingGetOnCarButton) {
					isShowingGetOnCarButton = false;
					human.humanPlayerControl.gameItemButtonCenter.HideGetOnCarButton();
				}
				if (isShowingCarWasFullButton) {
					isShowingCarWasFullButton = false;
					human.humanPlayerControl.gameItemButtonCenter.HideCarWasFullButton();
				}
			}

			if (nearestItem != null && nearestItem.gameObject.activeSelf) {
				if (!isShowingPickItemButton) {
					isShowingPickItemButton = true;
					human.humanPlayerControl.gameItemButtonCenter.ShowPickItemButton();
				}
			} else {
				if (isShowingPickItemButton) {
					isShowingPickItemButton = false;
					human.humanPlayerControl.gameItemButtonCenter.HidePickItemButton();
				}
			}

			// This has no flag, so the show or hide call goes out on every frame.
			if (nearestTeammate != null && !nearestTeammate.dead && nearestTeammate.isFellDown) {
				human.humanPlayerControl.gameItemButtonCenter.ShowRescueButton();
			} else {
				human.humanPlayerControl.gameItemButtonCenter.HideRescueButton();
			}
		}
	}

	public void CloseTrigger () {
		// Clearing this flag lets the get-on button show again the next time a car is near.
		isShowingGetOnCarButton = false;
		gameObject.SetActive(false);
	}

	public void OpenTrigger () {
		lastGetOffCarTime = Time.time;
		gameObject.SetActive(true);
	}
}
