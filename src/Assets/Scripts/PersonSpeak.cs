/*
 * Plays the kill voice clips through one AudioSource in turn, going back to the first after the
 * last; with no clips it plays nothing.
 */
using UnityEngine;

//角色语音（场景里标记为 PersonSpeak 的物体）
public class PersonSpeak : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip[] killClips;

    private int killClipIndex;

    //播放一句击杀语音，几句轮流播
    public void PlayKill()
    {
        if (killClips.Length == 0)
        {
            return;
        }

        audioSource.clip = killClips[killClipIndex];
        audioSource.Play();
        killClipIndex = (killClipIndex + 1) % killClips.Length;
    }
}
