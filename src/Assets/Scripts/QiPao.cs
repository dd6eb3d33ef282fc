/*
 * Plays its particle effect while a Car whose id is 0 is inside the trigger, and stops it when
 * that car leaves.
 */
using UnityEngine;

public class QiPao : MonoBehaviour
{


    [SerializeField]
    private ParticleSystem particleSystem;
    void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody.GetComponent<Car>().id == 0) {
            particleSystem.Play();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody.GetComponent<Car>().id == 0) {
            particleSystem.Stop();
        }
    }
}
