/*
 * Plays a crash clip at this object's position when a collision's relative speed exceeds 2 and the
 * other collider carries one of the four listed tags. Every other tag stays silent.
 */
using UnityEngine;

public class CrashAudioTrigger : MonoBehaviour {

	[SerializeField]
	private AudioClip	crash;
	bool				isLock			=	false;
	[SerializeField]
	private float		volume			=	0.5f;
	[SerializeField]
	private float		minDistance		=	1f;
	[SerializeField]
	private float		maxDistance		=	100f;

	private void	OnCollisionEnter(Collision collision) {
		// relativeVelocity is in units per second, so contacts at 2 or slower make no sound.
		if (collision.relativeVelocity.magnitude > 2f) {
			Crash(collision.collider);
		}
	}

	private void	Crash(Collider other) {
		switch (other.tag) {
			case "Untagged":
			case "CarBody":
			case "Lawn":
			case "Desert":
				AudioManager.PlayAudioClip_OneShot(crash, transform.position, minDistance, maxDistance, volume, 1f);
				break;
		}
	}

	private void	Unlock() {
		isLock				=	false;
	}
}
