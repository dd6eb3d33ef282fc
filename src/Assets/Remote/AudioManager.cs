/*
 * Static helpers that create a temporary GameObject carrying a fully 3D AudioSource, placed at a
 * world position or parented to a transform, then start playback and return the source. The
 * one-shot variants schedule the object's destruction for when the clip finishes. The looping
 * variant leaves that lifetime to the caller or to the parent's destruction.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	public static AudioSource PlayAudioClip_OneShot( AudioClip clip , Vector3 position ,
		float minDistance , float maxDistance , float volume , float pitch = 1.0f)
	{
		GameObject newAudio_go = new GameObject("One shot audio");
		newAudio_go.transform.position = position;

		AudioSource newAudio = newAudio_go.AddComponent<AudioSource>() ;
		newAudio.clip = clip;
		newAudio.minDistance = minDistance;
		newAudio.maxDistance = maxDistance;
		newAudio.volume = volume;
		// Pitch also sets the destroy delay below, clip length divided by absolute pitch: a 2 s
		// clip at pitch 2 is removed after 1 s.
		newAudio.pitch = pitch;
		// A blend of 1 makes the source fully 3D, so minDistance and maxDistance control its
		// falloff.
		newAudio.spatialBlend = 1.0f;
		
		// Audio Routine
		newAudio.Play();
		
		// Kill it after playin
		Destroy(newAudio_go, clip.length / Mathf.Abs(pitch));
		return newAudio;
	}

	public static AudioSource PlayAudioClip_OneShotAsChild( AudioClip clip , Transform father,
		float minDistance , float maxDistance , float  volume , float pitch = 1.0f)
	{
		// Unity's object truthiness also treats a destroyed transform as missing, so the method
		// returns null.
		if (father) {
			GameObject newAudio_go = new GameObject ("One shot audio");
			newAudio_go.transform.position = father.position;
			// Parenting makes the sound follow the transform and be destroyed along with it.
			newAudio_go.transform.parent = father;

			AudioSource newAudio = newAudio_go.AddComponent<AudioSource> ();
			newAudio.clip = clip;
			newAudio.minDistance = minDistance;
			newAudio.maxDistance = maxDistance;
			newAudio.volume = volume;
			newAudio.pitch = pitch;
			newAudio.spatialBlend = 1.0f;
		
			// Audio Routine
			newAudio.Play ();
		
			// Kill it after playin
			Destroy (newAudio_go, clip.length / Mathf.Abs(pitch));
			return newAudio;
		}
		return null;
	}

	public static AudioSource PlayAudioClip_LoopAsChild( AudioClip clip , Transform father,
		float minDistance , float maxDistance , float volume , float pitch = 1.0f)
	{
		if (father) {
			GameObject newAudio_go = new GameObject ("One shot audio");
			newAudio_go.transform.position = father.position;
			newAudio_go.transform.parent = father;

			AudioSource newAudio = newAudio_go.AddComponent<AudioSource> ();
			newAudio.clip = clip;
			newAudio.minDistance = minDistance;
			newAudio.maxDistance = maxDistance;
			newAudio.volume = volume;
			newAudio.pitch = pitch;
			// No Destroy is scheduled, so the sound keeps playing until stopped or until its
			// parent is destroyed.
			newAudio.loop = true;
			newAudio.spatialBlend = 1.0f;
		
			// Audio Routine
			newAudio.Play ();

			return newAudio;
		}
		return null;
	}
}
