/*
 * Plays the human's sounds through AudioManager and registers itself on the Human two levels up.
 * One-shot clips attach to this transform, except the hit sound, which plays at the current
 * position with two values picked at random between 0.8 and 1. Footsteps reuse one looping source
 * that is created on first play and then paused or resumed, guarded by isPlayingFootsteps.
 */
using UnityEngine;

public class HumanAudio : MonoBehaviour {
	[SerializeField] AudioClip getItem;
	[SerializeField] AudioClip getWeapon;
	[SerializeField] AudioClip footsteps;
	[SerializeField] AudioClip fellIntoWater;
	[SerializeField] AudioClip beHit;

	AudioSource footsteps_AudioSource;
	bool isPlayingFootsteps;

	void Awake () {
		transform.parent.parent.GetComponent<Human>().humanAudio = this;
	}

	public void PlayGetItem () {
		AudioManager.PlayAudioClip_OneShotAsChild(getItem, transform, 1f, 5, 0.5f, 1f);
	}
	public void PlayGetWeapon () {
		AudioManager.PlayAudioClip_OneShotAsChild(getWeapon, transform, 1f, 5, 0.5f, 1f);
	}

	public void PlayFellIntoWater () {
		AudioManager.PlayAudioClip_OneShotAsChild(fellIntoWater, transform, 1f, 10, 1f, 1f);
	}

	public void PlayFootsteps (bool isMine) {
		if (!isPlayingFootsteps) {
			isPlayingFootsteps = true;
			if (!footsteps_AudioSource) {//第一次播放
				// isMine picks 0.3 or 1 for this argument only when the source is created. Later
				// resumes keep that value.
				footsteps_AudioSource = AudioManager.PlayAudioClip_LoopAsChild(footsteps, transform, 1f, 10f, isMine ? 0.3f : 1, 1f);
			} else {
				footsteps_AudioSource.Play();
			}
		}
	}

	public void StopFootsteps () {
		if (isPlayingFootsteps) {
			isPlayingFootsteps = false;
			if (footsteps_AudioSource) {
				// Pausing keeps the same source for the next Play.
				footsteps_AudioSource.Pause();
			}
		}
	}

	public void PlayBeHit () {
		AudioManager.PlayAudioClip_OneShot(beHit, transform.position, 1f, 100f, Random.Range(0.8f, 1f), Random.Range(0.8f, 1f));
	}
}
