/*
 * Ticking test sends TestRPC to every client, the sender included, with the sender's
 * PhotonNetwork.time. Each receiver logs that time, the sender, the view ID, the message timestamp
 * and its own current network time, so send and arrival times can be compared.
 */
using UnityEngine;

public class TestPhotonMessageInfo : Photon.PunBehaviour
{
	public bool test;
	
	// Update is called once per frame
	void Update () 
    {
        if (test)
        {
            test = false;
            photonView.RPC("TestRPC", PhotonTargets.All, PhotonNetwork.time);
        }
	}

    [PunRPC]
    void TestRPC(double time, PhotonMessageInfo info)
    {
        Debug.Log("TestRPC");
        Debug.Log(string.Format("发送时间{0}，发送人{1}，发送PV{2}，发送时间戳{3}，现在时间{4}", time, info.sender, info.photonView.viewID, info.timestamp, PhotonNetwork.time));
    }
}
