/*
 * One row in the friends list. Initialized stores the friend's name and ID and applies an online
 * status. The invite and chat buttons follow that status. InviteParty creates a team when needed
 * and sends a throttled private invite message, RemoveFriend removes the friend and rebuilds the
 * list, and SendChat filters and sends a private chat message.
 */
using UnityEngine;

public class FriendInfoUI : MonoBehaviour
{
    [SerializeField]
    private UILabel name_UILabel;

    [SerializeField]
    private UILabel onlineStatus_UILabel;

    [SerializeField]
    private UIButton inviteFriends_UIButton;

    [SerializeField]
    private BoxCollider inviteFriendsButton_BoxCollider;

    [SerializeField]
    private UISprite inviteFriendsButton_UISprite;

    [SerializeField]
    private GameObject chatButton;

    public string playerID;
    public string playerName;

    private FriendsListMenu friendsListMenu;
    /// <summary>
    /// Time.time of the last invite sent; InviteParty uses it to allow at most one invite per two
    /// seconds.
    /// </summary>
    private float lastSendTime;

    public void Initialized(FriendsListMenu _friendsListMenu,string _name, string _id, string _status)
    {
        playerName = _name;
        playerID = _id;

        friendsListMenu = _friendsListMenu;

        name_UILabel.text = playerName;
        UpdateFriendInfoUI(_status);
    }

    //刷新好友信息界面
    public void UpdateFriendInfoUI(string status)
    {
        // Only "Offline", "Online" and "Playing" are handled; any other status string leaves the
        // row as it was.
        switch (status)
        {
            case "Offline":
                onlineStatus_UILabel.text = Localization.Get("Offline", true);
                onlineStatus_UILabel.GetComponent<UILabel>().color = new Color(0.5803922f, 0.5803922f, 0.5803922f);
                // Both the UIButton and its collider are disabled, so the invite button neither
                // reacts visually nor receives clicks.
                inviteFriends_UIButton.enabled = false;
                inviteFriendsButton_BoxCollider.enabled = false;
                inviteFriends_UIButton.normalSprite = "Button_Gray_Up";
                chatButton.SetActive(false);
                break;
            case "Online":
                onlineStatus_UILabel.text = Localization.Get("Online", true);
                onlineStatus_UILabel.GetComponent<UILabel>().color = new Color(0.13333334f, 0.8392157f, 0.16862746f);
                inviteFriends_UIButton.enabled = true;
                inviteFriendsButton_BoxCollider.enabled = true;
                inviteFriends_UIButton.normalSprite = "Button_Blue_Up";
                // Inviting is possible only for "Online"; chat is available for both "Online" and
                // "Playing".
                chatButton.SetActive(true);
                break;
            case "Playing":
                onlineStatus_UILabel.text = Localization.Get("Playing", true);
                onlineStatus_UILabel.GetComponent<UILabel>().color = new Color(0.13333334f, 0.8392157f, 0.16862746f);
                inviteFriends_UIButton.enabled = false;
                inviteFriendsButton_BoxCollider.enabled = false;
                inviteFriends_UIButton.normalSprite = "Button_Gray_Up";
                chatButton.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 发送组队邀请
    /// </summary>
    public void InviteParty()
    {
        // An empty team ID means no team yet. The team is created before the invite is sent,
        // because the message below reads the team's leaderID.
        if (PlayerInformation.MyTeamID == string.Empty)
        {
            TeamInfosManager.MyTeamInfo_Create();
            ChatHandler.Instance.JoinTeamChannel(PlayerInformation.MyTeamChannel);

            GameObject.FindWithTag("GamePartyMenu").GetComponent<GamePartyMenu>().OpenMenu();
        }
        Debug.Log("发送到组队邀请到指定ID : " + playerID);

        // Repeated clicks within two seconds are ignored after the team setup above has run.
        if(Time.time - lastSendTime > 2f)
        {
            lastSendTime = Time.time;
            // The invite fields are joined with '/' after the "#InviteParty_Request" prefix:
            // sender network ID, sender name, then the leader ID in both of the last two fields.
            ChatHandler.Instance.Client.SendPrivateMessage(playerID, "#InviteParty_Request/" + PlayerInformation.GetPlayerNetworkID() + "/" + PlayerInformation.MyName + "/" + TeamInfosManager.myTeamInfo.leaderID + "/" + TeamInfosManager.myTeamInfo.leaderID, false);
        }
    }
    public void RemoveFriend()
    {
        ChatHandler.Instance.RemoveFriend(playerID);
        // The list is rebuilt right away so that the removed friend's row is replaced.
        friendsListMenu.InitializedFriendsList();
    }

    public void SendChat(string message)
    {
        // Spaces are removed before the check, so blocked words split by spaces are still caught;
        // a flagged message is replaced as a whole, not censored in part.
        if(SenesitiveWord.HasBlockWords(SenesitiveWord.RemoveChar(message, new string[] { " " })))
        {
            if (Localization.language == "English")
            {
                message = "HAHA";
            }
            else
            {
                message = "喵喵喵?";
            }
        }
        // An empty message is not sent; the fields are joined with '|' after the "#Message"
        // prefix.
        if (message != string.Empty)
        {
            ChatHandler.Instance.Client.SendPrivateMessage(playerID, "#Message|" + PlayerInformation.MyName + "|" + PlayerInformation.GetPlayerNetworkID() + "|" + PlayerInformation.MyTeamID + "|" + message, false);
        }
    }
    
}
