/*
 * Builds and refreshes a scrollable friends list panel from the friend list held by ChatHandler.
 * Opening the menu or any change to friend names or status leads to InitializedFriendsList, which
 * rebuilds the list in a fixed order. It destroys the old rows, resets the scroll view and
 * culling, creates one row per friend grouped by status, repositions the grid, and then starts the
 * culling component after a short delay. The friendInfoUIList field tracks the rows created since
 * the last clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsListMenu : MonoBehaviour
{
    public GameObject uiPanel;

    [SerializeField]
    private FriendInfoUI friendInfoUI_Prefab;

    [SerializeField]
    private Transform friendListRoot;

    [SerializeField]
    private UIGrid uiGrid;

    [SerializeField]
    private UILabel myID_UILabel;

    [SerializeField]
    private UIPanel scrollView_UIPanel;

    [SerializeField]
    private UICullContent uiCullContent;

    /// <summary>
    /// Rows created by OnlineSorting since the last ClearFriendsInfoUIs, in display order (online
    /// first, then playing, then offline).
    /// </summary>
    List<FriendInfoUI> friendInfoUIList = new List<FriendInfoUI>();

    public void OpenMenu()
    {
        uiPanel.SetActive(true);
        // Every opening rebuilds the rows, so the panel always reflects ChatHandler's current
        // friend list and statuses.
        InitializedFriendsList();
    }

    public void CloseMenu()
    {
        uiPanel.SetActive(false);
    }

    public void SetMyID()
    {
        myID_UILabel.text = Localization.Get("YOUR ID") + " : " + PlayerInformation.GetPlayerNetworkID();
    }

    /// <summary>
    ///  名稱與狀態會更新
    /// </summary>
    public void RefreshFriendsStatus(string _id, int _status)
    {
        // Rebuilds the whole list from ChatHandler instead of patching one row, so a changed
        // status also moves the friend into its new sort group.
        InitializedFriendsList();
    }

    public void UpdateLocalPlayerName(string _playersStr)
    {
        // Expects comma-separated "id|name" entries, for example "a1|Tom,b2|Ann"; a friend whose
        // stored name differs from the given one is removed and re-added under the new name.
        bool isUpDate = false;
        string[] players = _playersStr.Split(',');
        for (int i = 0; i < players.Length; i++)
        {
            string[] player = players[i].Split('|');
            for (int j = 0; j < ChatHandler.Instance.GetFriendList().Count; j++)
            {
                if (player[0] == ChatHandler.Instance.GetFriendList()[j].Id && player[1] != ChatHandler.Instance.GetFriendList()[j].Name)
                {
                    isUpDate = true;
                    ChatHandler.Instance.RemoveFriend(player[0]);
                    ChatHandler.Instance.AddFriend(player[0], player[1]);
                }
            }
        }

        // Rebuilds only when at least one name actually changed, which avoids needless row churn.
        if (isUpDate)
        {
            InitializedFriendsList();
        }
    }

    /// <summary>
    /// Order matters: old rows are cleared before new ones are added, because OnlineSorting appends
    /// and does not clear.
    /// </summary>
    public void InitializedFriendsList()
    {
        ClearFriendsInfoUIs();
        uiCullContent.Reset();

        // Moves the scroll view back to its top, so the rebuilt list is not shown at the old
        // scroll offset.
        scrollView_UIPanel.transform.localPosition = Vector3.zero;
        scrollView_UIPanel.clipOffset = Vector2.zero;

        OnlineSorting();
        uiGrid.Reposition();
        //delay
        uiCullContent.Invoke("Initialize", 0.1f);
    }

    /// <summary>
    /// 排序好友 Online -> Playing -> Offline
    /// </summary>
    public void OnlineSorting()
    {
        // Buckets friends by readable status; a friend whose status maps to Invisible, Away, DND,
        // LFG or an empty string matches no case and gets no row.
        List<ChatFriend> onlines = new List<ChatFriend>();
        List<ChatFriend> playings = new List<ChatFriend>();
        List<ChatFriend> offlines = new List<ChatFriend>();
        for (int i = 0; i < ChatHandler.Instance.GetFriendList().Count; i++)
        {
            switch (GetReadableFriendStatus(ChatHandler.Instance.GetFriendList()[i].Status))
            {
                case "Online":
                    onlines.Add(ChatHandler.Instance.GetFriendList()[i]);
                    break;
                case "Playing":
                    playings.Add(ChatHandler.Instance.GetFriendList()[i]);
                    break;
                case "Offline":
                    offlines.Add(ChatHandler.Instance.GetFriendList()[i]);
                    break;
            }
        }
        for (int i = 0; i < onlines.Count; i++)
        {
            // Parenting under friendListRoot lets ClearFriendsInfoUIs find this row as a child and
            // destroy it on the next rebuild.
            friendInfoUIList.Add(Instantiate(friendInfoUI_Prefab, Vector3.zero, Quaternion.identity, friendListRoot));
            friendInfoUIList[friendInfoUIList.Count - 1].Initialized(this, onlines[i].Name, onlines[i].Id, "Online");
        }

        for (int i = 0; i < playings.Count; i++)
        {
            friendInfoUIList.Add(Instantiate(friendInfoUI_Prefab, Vector3.zero, Quaternion.identity, friendListRoot));
            friendInfoUIList[friendInfoUIList.Count - 1].Initialized(this, playings[i].Name, playings[i].Id, "Playing");
        }

        for (int i = 0; i < offlines.Count; i++)
        {
            friendInfoUIList.Add(Instantiate(friendInfoUI_Prefab, Vector3.zero, Quaternion.identity, friendListRoot));
            friendInfoUIList[friendInfoUIList.Count - 1].Initialized(this, offlines[i].Name, offlines[i].Id, "Offline");
        }
    }

    private void ClearFriendsInfoUIs()
    {
        // Destroys every child of the root, not only the tracked rows, walking backwards so
        // indices stay valid.
        for (int i = friendListRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(friendListRoot.GetChild(i).gameObject);
        }
        friendInfoUIList.Clear();
    }

    /// <summary>
    /// Maps ChatUserStatus constants to names; any other value gives an empty string.
    /// </summary>
    private string GetReadableFriendStatus(int status)
    {
        switch (status)
        {
            case ChatUserStatus.Offline:
                return "Offline";
            case ChatUserStatus.Invisible:
                return "Invisible";
            case ChatUserStatus.Online:
                return "Online";
            case ChatUserStatus.Away:
                return "Away";
            case ChatUserStatus.DND:
                return "DND";
            case ChatUserStatus.LFG:
                return "LFG";
            case ChatUserStatus.Playing:
                return "Playing";
        }
        return string.Empty;
    }
}
