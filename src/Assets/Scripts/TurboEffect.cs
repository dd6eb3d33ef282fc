/*
 * Plays the visual and audio feedback for turbo. Play fires a particle burst, starts the main
 * particle once, plays a one-shot start sound, creates a looping turbo sound whose AudioController
 * fades it in, and triggers a character voice line. Stop halts the main particle and fades the
 * loop down. Awake needs an object tagged PersonSpeak that carries a PersonSpeak component.
 */
using UnityEngine;

public class TurboEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem mainTurboParticle;
    [SerializeField]
    private ParticleSystem[] turboParticles;
    [SerializeField]
    private AudioClip[] turboSounds;
    [SerializeField]
    private AudioClip turboStartSound;
    [SerializeField]
    private AudioClip turboSound;
    [SerializeField]
    private AudioClip turboStopSound;
    private AudioController turboAudioController;

    private int level;

    private bool isPlaying;
    private PersonSpeak personSpeak;
    void Awake()
    {
        personSpeak = GameObject.FindWithTag("PersonSpeak").GetComponent<PersonSpeak>();
    }

    public void Play()
    {
        //播放水花
        PlayTurboParticle();
        //播放主要水花
        PlayMainTurboParticle();
        //播涡轮氮气瓶开启声
        PlayStartTurboSound();
        //播放氮气喷射声
        PlayTurboSound();

        //角色语音开启
        personSpeak.PlayKill();
    }

    public void Stop()
    {
        
        //关闭主要水花
        StopMainTurboParticle();

        //关闭氮气瓶声
        StopTurboSound();
    }

    private void PlayMainTurboParticle()
    {
        // isPlaying makes repeated Play or Stop calls leave the main particle alone.
        if (!isPlaying)
        {
            isPlaying = true;
            mainTurboParticle.Play();
        }
    }

    private void StopMainTurboParticle()
    {
        if (isPlaying)
        {
            isPlaying = false;
            mainTurboParticle.Stop();
        }
    }

    private void PlayTurboParticle()
    {
        // Only the first element of turboParticles is played.
        turboParticles[0].Play();
    }

    private void PlayStartTurboSound()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(turboStartSound, transform, 1, 100, 0.5f, 1);
    }

    private void PlayTurboSound()
    {
        // The loop is created only while no controller is held, so repeated Play calls don't stack
        // loops.
        if (!turboAudioController)
        {
            turboAudioController = AudioManager.PlayAudioClip_LoopAsChild(turboSound, transform, 1, 100, 0.5f, 1).gameObject.AddComponent<AudioController>();
            turboAudioController.VolumeUpToMax(0.5f);
        }
    }

    private void StopTurboSound()
    {
        if (turboAudioController)
        {
            turboAudioController.VolumeDownToMin(0, true);
        }
    }

    private void PlayStopTurboSound()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(turboStopSound, transform, 1, 100, 0.25f, 1);
    }

    //停止或下一轮播放 重新计算的
    private void ResetLevel()
    {
        level = 0;
    }

    
}
