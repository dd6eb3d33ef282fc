/*
 * Sets HumanControl.inWater from trigger overlaps, counting enters and exits so that overlapping
 * several triggers keeps the flag on until the last one is left.
 */
using UnityEngine;

public class HumanSprayOfWaterTrigger : MonoBehaviour
{
    [SerializeField]
    private GameObject sprayOfWater_Prefab;

    [SerializeField]
    private AudioClip audioClip2;

    private int enterCount;
    private Transform sprayOfWater;
    private bool isPlaying;
    private AudioController audioController;

    [SerializeField]
    private HumanControl humanControl;

    private void OnTriggerEnter()
    {
        // Play runs before the increment and Stop after the decrement, so each sees zero only on
        // the first enter and the last exit. For example, entering A and B and then leaving A
        // keeps inWater true.
        Play();
        enterCount++;
    }

    private void OnTriggerExit()
    {
        enterCount--;
        Stop();
    }

    private void Play()
    {
        if (enterCount == 0)
        {
            humanControl.inWater = true;
        }
    }

    private void Stop()
    {
        if (enterCount == 0)
        {
            humanControl.inWater = false;
        }
    }
}
