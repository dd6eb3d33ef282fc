/*
 * Shows a water spray and looping sound while the car is inside one or more triggers. It also
 * raises the rigidbody's drag unless dontSlowDownWater is set. enterCount tracks overlapping
 * triggers, so effects start on the first entry and stop on the last exit.
 */
using UnityEngine;

public class CarSprayOfWaterTrigger : MonoBehaviour {

	
	[SerializeField] private GameObject sprayOfWater_Prefab;	//噴水Prefab

	[SerializeField] private AudioClip audioClip2;

	[SerializeField] private bool dontSlowDownWater;

	private int enterCount;

	private Transform sprayOfWater;

	private bool isPlaying;

	private AudioController audioController;

	[SerializeField]
	private Rigidbody myRig;

	void OnTriggerEnter()
	{		
		// Play runs before the increment, so its zero test matches only the first trigger.
		Play ();

		enterCount ++;
	}
	
	void OnTriggerExit()
	{		
		// The decrement comes first, so Stop acts only after the last trigger is left.
		enterCount --;

		Stop ();
	}
	
	void Play ()
	{
		if (enterCount == 0) {
			
			if(!dontSlowDownWater)
			{
				myRig.drag = 3;
			}
			
			GameObject go = Instantiate(sprayOfWater_Prefab,transform.position,transform.rotation)as GameObject;
			sprayOfWater = go.transform;
			sprayOfWater.parent = transform;
			
			audioController = AudioManager.PlayAudioClip_LoopAsChild (audioClip2, transform, 1, 100, 0.5f, 1).gameObject.AddComponent<AudioController>();
		}
	}
	
	void Stop()
	{
		if (enterCount == 0) {
			
			if(!dontSlowDownWater)
			{
				myRig.drag = 0.1f;
			}
			
			sprayOfWater.parent = null;

			// Detached, then destroyed after one second.
			Destroy(sprayOfWater.gameObject,1);
			
			Destroy(audioController.gameObject);
		
		}
	}

}
