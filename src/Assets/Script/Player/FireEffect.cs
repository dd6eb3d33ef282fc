/*
 * Collects the particle systems under this object on Awake so that Play and Stop can start or stop
 * all of them together.
 */
using UnityEngine;

public class FireEffect : MonoBehaviour
{
    public ParticleSystem[] particleSystems;


    void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }
    
    public void Play()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }

    public void Stop()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }
    }
}
