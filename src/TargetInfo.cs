/*
 * Holds a target's core trigger, its type string and its root PhotonView.
 */
using UnityEngine;

[System.Serializable]
public struct TargetInfo {
	public Transform coreTrigger;
	public string targetType;
	public PhotonView targetRootPhotonView;
	public TargetInfo (Transform _coreTrigger, string _targetType, PhotonView _targetRootPhotonView) {
		coreTrigger = _coreTrigger;
		targetType = _targetType;
		targetRootPhotonView = _targetRootPhotonView;
	}
	/// <summary>
	/// The PhotonView is found two levels above a "Car" trigger and one above a "Human" trigger.
	/// Any other type keeps the previous view.
	/// </summary>
	public void SetTarget (Transform _coreTrigger, string _targetType) {
		coreTrigger = _coreTrigger;
		targetType = _targetType;
		switch (targetType) {
			case "Car":
				targetRootPhotonView = coreTrigger.parent.parent.GetComponent<PhotonView>();
				break;
			case "Human":
				targetRootPhotonView = coreTrigger.parent.GetComponent<PhotonView>();
				break;
		}
	}
}
