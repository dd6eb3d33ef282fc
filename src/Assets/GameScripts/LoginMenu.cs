/*
 * Restores a saved player name into the Photon player name at start. When a name is submitted, it
 * saves the name, opens the main menu and hides itself.
 */
using UnityEngine;

public class LoginMenu : Photon.PunBehaviour
{
    [SerializeField]
    private GameMainMenu gameMainMenu;
    [SerializeField]
    private UILabel edtNickname;
    [SerializeField]
    private UILabel messages;

    private void Start()
    {
        string str = string.Empty;
        if((edtNickname != null) && PlayerPrefs.HasKey("PlayerName"))
        {
            str = PlayerPrefs.GetString("PlayerName");
            Debug.Log(str);
            edtNickname.text = str;
        }
        PhotonNetwork.playerName = str;
    }

    public void SetPlayerName(string value)
    {
        // The network name gets a trailing space but the saved value does not: 'Ann' becomes 'Ann
        // ' online and is stored as 'Ann'.
        PhotonNetwork.playerName = value + " ";
        PlayerPrefs.SetString("PlayerName", value);
        gameMainMenu.OpenMenu();
        this.gameObject.SetActive(false);
    }
}
