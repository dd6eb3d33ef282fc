/*
 * On Start, closes the current Photon room to joining and hides it, then does the same again 5
 * seconds later.
 */
using UnityEngine;

public class CloseRoom : Photon.PunBehaviour
{
    private void Start()
    {
        CloseRoom2();

        Invoke("CloseRoom2", 5);
    }

    public void CloseRoom2()
    {
        PhotonNetwork.room.IsOpen = false;
        PhotonNetwork.room.IsVisible = false;
    }
}
