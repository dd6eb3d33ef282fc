/*
 * Plays looping background music and switches tracks with a fade out followed by a fade in.
 * PlayMenuBGM and PlayGameBGM check whether a clip is already playing. If one is, SwitchBGM fades
 * it to zero in VolumeDown, stops it, and calls the same Play method again through a delegate;
 * that call sees nothing playing, sets the clip and fades in with VolumeUp. The isVolumeUping and
 * isVolumeDowning flags let each fade cancel the other. Nothing plays unless GameOptions.BGM is 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameBGM : MonoBehaviour
{
    [SerializeField]
    AudioClip menuBGM;

    [SerializeField]
    AudioClip gameBGM;

    [SerializeField]
    AudioSource myAudioSource;

    /// <summary>
    /// Current fade level, shared by both fades and written to the audio source each frame.
    /// </summary>
    float volume;

    [SerializeField]
    bool isVolumeUping;

    [SerializeField]
    bool isVolumeDowning;

    [Range(0f, 1f)]
    [SerializeField]
    float maxVolume = 1f;

    public delegate void DelegatePlay();

    public void Play()
    {
        if (GameOptions.BGM == 1)
        {
            // Keeps a non-zero current volume as the fade level, so a later fade continues from
            // it.
            if (myAudioSource.volume != 0)
            {
                volume = myAudioSource.volume;
            }
            myAudioSource.loop = true;
            myAudioSource.Play();
        }
    }

    void Pause()
    {
        myAudioSource.Pause();
    }

    public void Stop()
    {
        myAudioSource.Stop();
    }

    public void SwitchBGM(DelegatePlay delegatePlay)
    {
        // Started by name so VolumeUp can stop it with StopCoroutine("VolumeDown").
        StartCoroutine("VolumeDown", delegatePlay);
    }

    public void PlayMenuBGM()
    {
        if (GameOptions.BGM == 1)
        {
            if (myAudioSource.isPlaying)
            {
                SwitchBGM(new DelegatePlay(PlayMenuBGM));
            }
            else
            {
                // A fade at this cap rises by Time.deltaTime per frame, so going from 0 to 0.5
                // takes about half a second.
                maxVolume = 0.5f;
                StartCoroutine("VolumeUp", maxVolume);
                myAudioSource.clip = menuBGM;
                myAudioSource.loop = true;
                myAudioSource.Play();
            }
        }
    }

    public void PlayGameBGM()
    {

        if (GameOptions.BGM == 1)
        {
            if (myAudioSource.isPlaying)
            {
                SwitchBGM(new DelegatePlay(PlayGameBGM));
            }
            else
            {
                maxVolume = 0.25f;
                StartCoroutine("VolumeUp", maxVolume);
                myAudioSource.clip = gameBGM;
                myAudioSource.loop = true;
                myAudioSource.Play();
            }
        }

    }

    /// <summary>
    /// Stops a running fade-out first, so the two fades never fight over the volume.
    /// </summary>
    IEnumerator VolumeUp(float _maxVolume)
    {
        if (isVolumeDowning)
        {
            isVolumeDowning = false;
            StopCoroutine("VolumeDown");
        }

        isVolumeUping = true;

        while (volume < _maxVolume)
        {
            volume += Time.deltaTime;
            if (volume > _maxVolume)
            {
                volume = _maxVolume;
            }
            myAudioSource.volume = volume;
            yield return null;

            // A fade-out started during this frame ends this fade-in early.
            if (isVolumeDowning)
            {
                break;
            }
        }

        isVolumeUping = false;
    }

    IEnumerator VolumeDown(DelegatePlay delegatePlay)
    {
        if (isVolumeUping)
        {
            isVolumeUping = false;
            StopCoroutine("VolumeUp");
        }

        isVolumeDowning = true;

        // The fade lasts as many seconds as the starting volume, for example 0.25 seconds from
        // 0.25.
        while (volume > 0f)
        {
            volume -= Time.deltaTime;
            if (volume < 0f)
            {
                volume = 0f;
            }
            myAudioSource.volume = volume;
            yield return null;

            if (isVolumeUping)
            {
                break;
            }
        }

        isVolumeDowning = false;

        // When a fade-in interrupted this fade-out, the delegate is skipped, so no track switch
        // happens.
        if (!isVolumeUping)
        {
            Stop();
            delegatePlay();
        }
    }

}
