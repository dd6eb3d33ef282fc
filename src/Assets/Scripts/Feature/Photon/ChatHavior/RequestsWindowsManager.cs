/*
 * Queues friend requests and party invites, showing the oldest in the window. AddRequest drops a
 * repeat of the same kind from the same player and opens the window only when the queue was empty,
 * so later arrivals wait their turn. Accept and Refuse remove the head, act on it and call
 * ShowRequest, which shows the next request or closes the window. Accepting a friend adds them and
 * replies; accepting an invite may leave the current party before replying to the inviting leader.
 */
using System.Collections.Generic;
using UnityEngine;

//好友申请、组队邀请的请求窗口：收到的请求排队，一次显示一个，玩家选择同意或拒绝
public class RequestsWindowsManager : MonoBehaviour
{
    [SerializeField]
    private GameObject requestsWindow;

    [SerializeField]
    private UILabel content_UILabel;

    [SerializeField]
    private FriendsListMenu friendsListMenu;

    [SerializeField]
    private GamePartyMenu gamePartyMenu;

    private class Request
    {
        /// <summary>
        /// leaderID is set only for party invites.
        /// </summary>
        public bool isInviteParty;
        public string playerID;
        public string playerName;
        public string leaderID;
    }

    private List<Request> requests = new List<Request>();

    //收到好友申请
    public void AddFriendRequestsWindow(string playerID, string playerName)
    {
        AddRequest(new Request { isInviteParty = false, playerID = playerID, playerName = playerName });
    }

    //收到组队邀请（leaderID 为邀请方的队长）
    public void InvitePartyRequestsWindow(string playerID, string playerName, string leaderID)
    {
        AddRequest(new Request { isInviteParty = true, playerID = playerID, playerName = playerName, leaderID = leaderID });
    }

    //同意当前请求
    public void Accept()
    {
        if (requests.Count == 0)
        {
            return;
        }

        Request request = requests[0];
        // Removed before acting, so ShowRequest at the end moves on to the next request.
        requests.RemoveAt(0);

        if (request.isInviteParty)
        {
            //已经在别的队伍里，先离开
            if (PlayerInformation.MyTeamID != string.Empty && TeamInfosManager.myTeamInfo.leaderID != request.leaderID)
            {
                gamePartyMenu.LeaveParty();
            }
            // The reply is sent only if MyTeamID is empty at this point, so none goes out while on
            // the inviting leader's team.
            if (PlayerInformation.MyTeamID == string.Empty)
            {
                //告诉队长我同意加入，队长回复 #InviteParty_TeamReply 后进入队伍
                ChatHandler.Instance.Client.SendPrivateMessage(request.leaderID, "#InviteParty_Reply/" + PlayerInformation.GetPlayerNetworkID() + "/" + PlayerInformation.MyName + "/" + PlayerInformation.UsingCharacter);
            }
        }
        else
        {
            ChatHandler.Instance.AddFriend(request.playerID, request.playerName);
            ChatHandler.Instance.Client.SendPrivateMessage(request.playerID, "#FriendReply/True/" + PlayerInformation.GetPlayerNetworkID() + "/" + PlayerInformation.MyName);
            // The list is rebuilt only while its panel is open.
            if (friendsListMenu.uiPanel.activeSelf)
            {
                friendsListMenu.InitializedFriendsList();
            }
        }

        ShowRequest();
    }

    //拒绝当前请求
    public void Refuse()
    {
        if (requests.Count == 0)
        {
            return;
        }

        Request request = requests[0];
        requests.RemoveAt(0);

        // Refusing a party invite sends nothing to the inviter.
        if (!request.isInviteParty)
        {
            ChatHandler.Instance.Client.SendPrivateMessage(request.playerID, "#FriendReply/False/" + PlayerInformation.GetPlayerNetworkID() + "/" + PlayerInformation.MyName);
        }

        ShowRequest();
    }

    private void AddRequest(Request request)
    {
        //同一个人的同一种请求只保留一个
        for (int i = 0; i < requests.Count; i++)
        {
            // A second friend request from the same player is dropped, but an invite from that
            // player is still queued.
            if (requests[i].isInviteParty == request.isInviteParty && requests[i].playerID == request.playerID)
            {
                return;
            }
        }

        requests.Add(request);
        // A count of 1 means the queue was empty; otherwise the shown request stays until
        // answered.
        if (requests.Count == 1)
        {
            ShowRequest();
        }
    }

    //显示排在最前面的请求，没有请求就关闭窗口
    private void ShowRequest()
    {
        if (requests.Count == 0)
        {
            requestsWindow.SetActive(false);
            return;
        }

        Request request = requests[0];
        if (request.isInviteParty)
        {
            content_UILabel.text = request.playerName + "(" + request.playerID + ") 邀请你加入队伍";
        }
        else
        {
            content_UILabel.text = request.playerName + "(" + request.playerID + ") 请求添加你为好友";
        }
        requestsWindow.SetActive(true);
    }
}
