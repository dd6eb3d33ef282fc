using UnityEngine;

public class DebugNetworkTime : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Logs the Photon network time every frame.
        Debug.Log(PhotonNetwork.time);
	}
}
