/*
 * Every 10 seconds, with the first check after a random 1 to 10 s, it tests whether the object has
 * drifted more than 200 units from its start (squared 40000). If so, it zeroes the Rigidbody's
 * motion and puts the object back at its starting position and rotation.
 */
using UnityEngine;

public class GameObjectRight : MonoBehaviour {
	public Vector3 originWorldPosition;
	public Vector3 originWorldEulerAngles;
	// Use this for initialization
	void Start () {
		originWorldPosition = this.transform.position;
		originWorldEulerAngles = this.transform.eulerAngles;
		InvokeRepeating("Right" , Random.Range(1f,10f) , 10);
	}
	
	void Right() {
		if((originWorldPosition - this.transform.position).sqrMagnitude > 40000) {
			this.GetComponent<Rigidbody>().velocity = Vector3.zero;
			this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			this.transform.position = originWorldPosition;
			this.transform.eulerAngles = originWorldEulerAngles;
		}
	}
}
