/*
 * Plays weapon sounds as one-shot clips attached to this object through AudioManager. Each reload
 * sequence is a set of timed steps scheduled with Invoke, and every step reads the shared volume
 * field. The matching Stop method cancels whichever steps are still pending. Start caches the
 * transform the step methods play from.
 */
using UnityEngine;

public class WeaponAudio : MonoBehaviour
{
    [SerializeField]
    private AudioClip fire;
    [SerializeField]
    private AudioClip dryFire;
    [SerializeField]
    private AudioClip clipOut;
    [SerializeField]
    private AudioClip clipIn;
    [SerializeField]
    private AudioClip slidePull;
    [SerializeField]
    private AudioClip slideRelease;
    [SerializeField]
    private AudioClip chain;
    Transform myTransform;
    float volume;

    void Start()
    {
        myTransform = transform;
    }

    // 1、枪声
    public void PlayFire()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(fire, myTransform, 2, 500, 0.8f, 1);
    }
    // 2、投掷物
    public void PlayThrowGrenade()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(fire, myTransform, 1, 100, 0.8f, 1);
    }

    // 3、手枪换弹
    public void PlayPistolReload(float volume)
    {
        // A later Play call overwrites volume, which also changes the level of steps still pending
        // from an earlier sequence. A volume of 0 schedules nothing.
        this.volume = volume;
        if (volume != 0)
        {
            // Pistol sequence: five steps one second apart, from 0.5 s to 4.5 s.
            Invoke("PlayDryFire", 0.5f);
            Invoke("PlayClipOut", 1.5f);
            Invoke("PlayClipIn", 2.5f);
            Invoke("PlaySlidePull", 3.5f);
            Invoke("PlaySlideRelease", 4.5f);
        }
    }
    public void StopPistolReload()
    {
        CancelInvoke("PlayDryFire");
        CancelInvoke("PlayClipOut");
        CancelInvoke("PlayClipIn");
        CancelInvoke("PlaySlidePull");
        CancelInvoke("PlaySlideRelease");
    }
    // 4、机枪换弹
    public void PlayMachineGunReload(float volume)
    {
        this.volume = volume;
        if (volume != 0)
        {
            // Adds the chain step; after the first gap of one second the steps are two seconds
            // apart, ending at 9.5 s.
            Invoke("PlayDryFire", 0.5f);
            Invoke("PlayClipOut", 1.5f);
            Invoke("PlayClipIn", 3.5f);
            Invoke("PlayChain", 5.5f);
            Invoke("PlaySlidePull", 7.5f);
            Invoke("PlaySlideRelease", 9.5f);
        }
    }
    public void StopMachineGunReload()
    {
        CancelInvoke("PlayDryFire");
        CancelInvoke("PlayClipOut");
        CancelInvoke("PlayClipIn");
        CancelInvoke("PlayChain");
        CancelInvoke("PlaySlidePull");
        CancelInvoke("PlaySlideRelease");
    }
    // 5、霰弹枪换弹
    public void PlayShotgunReload(float volume)
    {
        this.volume = volume;
        if (volume != 0)
        {
            // The shotgun sequence has no slide pull and ends at 3 s.
            Invoke("PlayDryFire", 0.5f);
            Invoke("PlayClipOut", 1f);
            Invoke("PlayClipIn", 2f);
            Invoke("PlaySlideRelease", 3f);
        }
    }
    public void StopShotgunReload()
    {
        CancelInvoke("PlayDryFire");
        CancelInvoke("PlayClipOut");
        CancelInvoke("PlayClipIn");
        CancelInvoke("PlaySlideRelease");
    }
    // 6、火箭筒换弹
    public void PlayRPGReload(float volume)
    {
        this.volume = volume;
        if (volume != 0)
        {
            // The RPG reload is a single step at 0.5 s.
            Invoke("PlaySlideRelease", 0.5f);
        }
    }
    public void StopRPGReload()
    {
        CancelInvoke("PlaySlideRelease");
    }



    // 3.1, 空枪声
    void PlayDryFire()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(dryFire, myTransform, 1, 50, volume, 1);
    }
    // 3.2，取弹夹声
    void PlayClipOut()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(clipOut, myTransform, 1, 50, volume, 1);
    }
    // 3.3, 装弹夹声
    void PlayClipIn()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(clipIn, myTransform, 1, 50, volume, 1);
    }
    // 3.4, 拉枪机声
    void PlaySlidePull()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(slidePull, myTransform, 1, 50, volume, 1);
    }
    // 3.5, 放枪机声
    void PlaySlideRelease()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(slideRelease, myTransform, 1, 50, volume, 1);
    }

    // 4.1，机枪声
    void PlayChain()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(chain, myTransform, 1, 50, volume, 1);
    }
}
