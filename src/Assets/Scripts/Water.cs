/*
 * Trigger volume that calls Drowned on a Car or Human entering it, chosen by the collider's tag
 * and found through its attached Rigidbody; other tags are ignored, and a tagged collider needs an
 * attached Rigidbody.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "Car":
                Car car = other.attachedRigidbody.GetComponent<Car>();
                car.Drowned();
                break;
            case "Human":
                Human human = other.attachedRigidbody.GetComponent<Human>();
                human.Drowned();
                break;
        }        
    }
}
