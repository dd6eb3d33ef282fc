/*
 * Fades the volume of this object's AudioSource at one unit per second of frame time. Starting a
 * fade stops any fade running the other way. A request in the same direction while one runs is
 * ignored, even with a new target.
 */
using System.Collections;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	private AudioSource myAudioSource;

	private bool isVolumeUping;

	private bool isVolumeDowning;

	private Coroutine volumeUpCoroutine;

	private Coroutine volumeDownCoroutine;

	private void Awake()
	{
		myAudioSource = GetComponent<AudioSource>();
	}

	public void VolumeUpToMax(float maxVolume)
	{
		if (!isVolumeUping)
		{
			volumeUpCoroutine = StartCoroutine(VolumeUpToMax2(maxVolume));
		}
	}

	public void VolumeDownToMin(float minVolume, bool finishedToDestroy)
	{
		if (!isVolumeDowning)
		{
			volumeDownCoroutine = StartCoroutine(VolumeDownToMin2(minVolume, finishedToDestroy));
		}
	}

	private IEnumerator VolumeUpToMax2(float maxVolume)
	{
		if (isVolumeDowning)
		{
			if (volumeDownCoroutine != null)
			{
				StopCoroutine(volumeDownCoroutine);
			}
			isVolumeDowning = false;
		}
		float currentVolume = myAudioSource.volume;
		isVolumeUping = true;
		while (currentVolume < maxVolume)
		{
			currentVolume += Time.deltaTime;
			// Clamped so the final step lands exactly on maxVolume.
			currentVolume = ((!(currentVolume > maxVolume)) ? currentVolume : maxVolume);
			myAudioSource.volume = currentVolume;
			yield return null;
		}
		isVolumeUping = false;
	}

	private IEnumerator VolumeDownToMin2(float minVolume, bool finishedToDestroy)
	{
		if (isVolumeUping)
		{
			if (volumeUpCoroutine != null)
			{
				StopCoroutine(volumeUpCoroutine);
			}
			isVolumeUping = false;
		}
		float currentVolume = myAudioSource.volume;
		isVolumeDowning = true;
		// Also stops at zero. When finishedToDestroy is set, the object is destroyed after the
		// fade ends.
		while (currentVolume > 0f && currentVolume > minVolume)
		{
			currentVolume -= Time.deltaTime;
			currentVolume = ((!(currentVolume < minVolume)) ? currentVolume : minVolume);
			myAudioSource.volume = currentVolume;
			yield return null;
		}
		isVolumeDowning = false;
		if (finishedToDestroy)
		{
			Object.Destroy(gameObject);
		}
	}
}
