/*
 * Plays the car's sound effects through its own AudioSource and AudioManager helpers. The brake
 * loop lives on a source added to this object once, then paused or resumed. The engine and
 * breathing loops are separate objects returned by AudioManager and destroyed to stop them. Every
 * other sound is a one-shot, either attached to this transform or placed at its current position
 * so it stays where the event happened.
 */
using System;
using UnityEngine;

public class CarAudio : MonoBehaviour
{
	private void Start()
	{
	}

	public void PlayBrake()
	{
		// Unity's object check is false before the first call and after the source is destroyed,
		// so the source is added and configured lazily; later calls only resume it if it has
		// stopped.
		if (!this.brake_AudioSource)
		{
			this.brake_AudioSource = gameObject.AddComponent<AudioSource>();
			this.brake_AudioSource.clip = this.carBrake;
			this.brake_AudioSource.loop = true;
			this.brake_AudioSource.minDistance = 1f;
			this.brake_AudioSource.volume = 0.2f;
			this.brake_AudioSource.Play();
		}
		else if (!this.brake_AudioSource.isPlaying)
		{
			this.brake_AudioSource.Play();
		}
	}

	public void PlayEngineSound()
	{
		this.engine_AudioSource = AudioManager.PlayAudioClip_LoopAsChild(this.carEngine, transform, 1f, 10f, 0.5f, 1f);
	}

	public void StopEngineSound()
	{
		// Expects PlayEngineSound to have stored a source; destroying that source's game object
		// ends the loop.
		UnityEngine.Object.Destroy(this.engine_AudioSource.gameObject);
	}

	public void PlayBrakeStop()
	{
		this.brake_AudioSource.Stop();
	}

	public void PlayEngineStart()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(this.carEngineStart, transform, 1f, 10f, 0.2f, 1f);
	}

	public void PlayCrash()
	{
		AudioManager.PlayAudioClip_OneShot(this.carCrash, transform.position, 1f, 100f, 0.2f, 1f);
	}

	public void PlayExplosion()
	{
		AudioManager.PlayAudioClip_OneShot(this.carExplosion, transform.position, 1f, 500f, 1f, 1f);
	}

	public void PlayGetItem()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(this.getItem, transform, 1f, 5f, 0.5f, 1f);
	}

	public void PlayGetWeapon()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(this.getWeapon, transform, 1f, 5f, 0.5f, 1f);
	}

	public void PlayBreathe()
	{
		if (!this.breathe_AudioSource)
		{
			// The guard keeps a single breathing loop; once StopBreathe's destroy takes effect the
			// check fails again and a new loop can start.
			this.breathe_AudioSource = AudioManager.PlayAudioClip_LoopAsChild(this.breathe, transform, 1f, 5f, 1f, 1f);
		}
	}

	public void StopBreathe()
	{
		if (this.breathe_AudioSource)
		{
			UnityEngine.Object.Destroy(this.breathe_AudioSource.gameObject);
		}
	}

	public void PlayBeenPoison()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(this.beenPoison, transform, 1f, 30f, 0.5f, 1f);
	}

	public void PlayFellIntoWater()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(this.fellIntoWater, transform, 1f, 30f, 1f, 1f);
	}

	public void PlayBubbling()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(this.bubbling, transform, 1f, 5f, 1f, 1f);
	}

	[SerializeField]
	private AudioClip carEngineStart;

	[SerializeField]
	private AudioClip carEngine;

	[SerializeField]
	private AudioClip carBrake;

	[SerializeField]
	private AudioClip carCrash;

	[SerializeField]
	private AudioClip carExplosion;

	[SerializeField]
	private AudioClip getItem;

	[SerializeField]
	private AudioClip getWeapon;

	[SerializeField]
	private AudioClip breathe;

	[SerializeField]
	private AudioClip beenPoison;

	[SerializeField]
	private AudioClip fellIntoWater;

	[SerializeField]
	private AudioClip bubbling;

	private AudioSource engine_AudioSource;

	private AudioSource brake_AudioSource;

	private AudioSource breathe_AudioSource;
}
