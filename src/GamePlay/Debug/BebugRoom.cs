/*
 * Once a second, starting after one second, logs whether the current Photon room is visible and
 * open while connected and in a room.
 */
using UnityEngine;

public class BebugRoom : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        InvokeRepeating("RoomStatus", 1, 1);
	}

    void RoomStatus()
    {
        if (PhotonNetwork.connected == true && PhotonNetwork.room != null)
        {
            Debug.Log("房间可视：" + PhotonNetwork.room.IsVisible + "  房间打开：" + PhotonNetwork.room.IsOpen);
        }
    }
}
