/*
 * Shows a public/private toggle only to the master client of a custom room and writes the choice
 * into the room's IsPublic custom property.
 */
using ExitGames.Client.Photon;

using Hashtable = ExitGames.Client.Photon.Hashtable;

using UnityEngine;
using Photon;
public class PublicRoomButtons : MonoBehaviour {

    [SerializeField]
    private UIButtonEffect uiButtonEffect;

    private bool isPublic;
    //最后一次切换的时间，不能操作太快
    private float lastTime;

    //默认隐藏，定时检测
    void Awake() {
        gameObject.SetActive(false);
        // Check is requested after one second and every three seconds after that, since the object
        // starts hidden.
        InvokeRepeating("Check", 1, 3);
    }

    //检测
    public void Check() {
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.CustomProperties.ContainsKey("IsCustomRoom") && (bool)PhotonNetwork.room.CustomProperties["IsCustomRoom"]) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
        } else {
            if (gameObject.activeSelf) {
                gameObject.SetActive(false);
            }
        }
    }

    //公开与私有房间切换
    public void RoomSwitch()
    {
        // Switches at most once per 3 seconds; lastTime starts at 0, so presses in the first 3
        // seconds after start are also ignored.
        if (Time.time - lastTime >= 3)
        {
            lastTime = Time.time;
            // isPublic is local and starts false, so the first accepted press makes the room
            // public regardless of the room's current property.
            if (isPublic)
            {
                PrivateRoom();
            }
            else
            {
                PublicRoom();
            }
        }
    }

    //公开房间
    public void PublicRoom() {
        isPublic = true;
        uiButtonEffect.SetButtonState_On();
        Hashtable parametersHash = new Hashtable();
        parametersHash.Add("IsPublic", true);
        // No expected values are passed, so the property is overwritten without a compare.
        PhotonNetwork.room.SetCustomProperties(parametersHash, null, false);
    }

    //私有房间
    public void PrivateRoom()
    {
        isPublic = false;
        uiButtonEffect.SetButtonState_Off();
        Hashtable parametersHash = new Hashtable();
        parametersHash.Add("IsPublic", false);
        PhotonNetwork.room.SetCustomProperties(parametersHash, null, false);
    }
}
