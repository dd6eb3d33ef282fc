/*
 * Keeps one Photon Chat client alive for the whole game, calls its Service every frame, and turns
 * its callbacks into party, friend and chat actions on the current scene's UI. Other code reaches
 * it through Instance, which creates a "Chat" object on first use. Awake builds the ChatClient,
 * keeps the object across scene loads and looks up the scene's menus; OnLevelWasLoaded repeats
 * those lookups. Connect logs in with the player network id, and OnConnected then subscribes
 * channels, reloads the stored friend list and starts a repeating status push. Incoming channel
 * and private messages are text commands, split on '/' or '|' and dispatched by prefix and
 * GameManager.gameState.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon.Chat;

public class ChatHandler : MonoBehaviour, IChatClientListener
{
    /// <summary>
    /// Creates a GameObject named "Chat" with this component when none exists yet. AddComponent
    /// runs Awake at once, and Awake already stores the new instance, so the assignment here only
    /// repeats it.
    /// </summary>
    public static ChatHandler Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject chatGo = new GameObject("Chat");
                m_Instance = chatGo.AddComponent<ChatHandler>();
            }

            return m_Instance;
        }
    }

    public string RoomChannelName
    {
        get { return m_RoomChannelName; }
    }

    public string TeamChannelName
    {
        get { return m_TeamChannelName; }
    }

    /// <summary>
    /// Raw client for callers that send directly, as ChatSystem does with PublishMessage.
    /// </summary>
    public ChatClient Client
    {
        get { return m_ChatClient; }
    }

    void Awake()
    {
        // A second ChatHandler, for example one placed in a scene that is loaded again, destroys
        // its own GameObject. It returns before creating a client, so only the first instance
        // talks to the chat server.
        if (m_Instance != null && m_Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        // The client gets this object as its IChatClientListener, so OnConnected, OnGetMessages,
        // OnPrivateMessage and the other callbacks below are called on it.
        m_ChatClient = new ChatClient(this);

        m_Instance = this;

        // Kept across scene loads so the connection and subscriptions persist; runInBackground
        // keeps Update, and so Service, running while the application is not focused.
        DontDestroyOnLoad(this.gameObject);
        Application.runInBackground = true;

        // FindObjectOfType returns null for any component the current scene lacks.
        // OnLevelWasLoaded repeats these lookups after every scene load.
        friendsListMenu = FindObjectOfType<FriendsListMenu>();
        requestsWindowsManager = FindObjectOfType<RequestsWindowsManager>();
        messageWindow = FindObjectOfType<MessageWindow>();
        gameTeamMatchSystem = FindObjectOfType<GameTeamMatchSystem>();
        gamePartyMenu = FindObjectOfType<GamePartyMenu>();
        gameMainMenu = FindObjectOfType<GameMainMenu>();
        chatSystem = FindObjectOfType<ChatSystem>();

        // Outgoing operations are sent by a background worker rather than from inside Service.
        m_ChatClient.UseBackgroundWorkerForSending = true;
    }

    void Update()
    {
        if (m_ChatClient == null)
        {
            return;
        }

        // Service has to run regularly: it handles incoming data, and every listener callback in
        // this class fires from inside this call, on Unity's main thread.
        m_ChatClient.Service();
    }

    /// <summary>
    /// Null-checked variant used by the automatic status refreshes; it passes only a status code.
    /// </summary>
    public void SetMyOnlineStatus(int chatUserStatus)
    {
        if (m_ChatClient != null)
        {
            m_ChatClient.SetOnlineStatus(chatUserStatus);
        }
    }

    public void Connect()
    {
        // The region is set before Connect because the client uses it to choose the server. The
        // auth user id is the player network id, and OnGetMessages and OnPrivateMessage compare
        // senders against that same id to recognise this player's own messages.
        m_ChatClient.ChatRegion = "CN";
        m_ChatClient.Connect("YOUR_PHOTON_CHAT_APP_ID", PlayerInformation.RoomVersion, new AuthenticationValues(PlayerInformation.GetPlayerNetworkID()));
    }

    public void JoinRoomChannel(string channelName)
    {
        // Only one room channel at a time: while m_SubscribedToRoom is set, a call with any name
        // is ignored, so changing rooms needs LeaveRoomChannels first, as OnConnected does. The
        // flag is set when the subscribe is requested, not when the server confirms it.
        if (!m_SubscribedToRoom)
        {
            Debug.Log("已订阅房间频道：" + channelName);
            m_SubscribedToRoom = true;
            m_RoomChannelName = channelName;
            m_ChatClient.Subscribe(new string[] { m_RoomChannelName });
        }
    }

    /// <summary>
    /// Clears the flag and the name so that a later JoinRoomChannel subscribes again; a call while
    /// not subscribed does nothing.
    /// </summary>
    public void LeaveRoomChannels()
    {
        if (m_SubscribedToRoom)
        {
            Debug.Log("已取消订阅房间频道：" + m_RoomChannelName);
            m_SubscribedToRoom = false;
            m_ChatClient.Unsubscribe(new string[] { m_RoomChannelName });
            m_RoomChannelName = null;
        }
    }

    /// <summary>
    /// Same one-channel rule as the room channel, tracked with its own flag and name.
    /// </summary>
    public void JoinTeamChannel(string channelName)
    {
        if (!m_SubscribedToTeam)
        {
            Debug.Log("已订阅团队频道：" + channelName);
            m_SubscribedToTeam = true;
            m_TeamChannelName = channelName;
            m_ChatClient.Subscribe(new string[] { m_TeamChannelName });
        }
    }

    public void LeaveTeamChannels()
    {
        if (m_SubscribedToTeam)
        {
            Debug.Log("已取消队伍房间频道：" + m_TeamChannelName);
            m_SubscribedToTeam = false;
            m_ChatClient.Unsubscribe(new string[] { m_TeamChannelName });
            m_TeamChannelName = null;
        }
    }

    /// <summary>
    /// Unlike SetMyOnlineStatus, this also sends a status message and does not check the client for
    /// null.
    /// </summary>
    public void SetOnlineStatus(int status, string message)
    {
        m_ChatClient.SetOnlineStatus(status, message);
    }

    public bool IsConnected()
    {
        return m_Connected;
    }

    public void SendText(string text, string channel, bool isPrivateMessage)
    {
        // Only the exact empty string is skipped. For a private message, channel holds the target
        // user id rather than a channel name.
        if (text == string.Empty)
        {
            return;
        }

        if (isPrivateMessage)
        {
            m_ChatClient.SendPrivateMessage(channel, text);
        }
        else
        {
            m_ChatClient.PublishMessage(channel, text);
        }
    }

    public Queue<string> GetMessages()
    {
        return m_Messages;
    }

    /// <summary>
    /// Compares the name with the current team channel first and then the room channel; any other
    /// channel, such as "MainMenu", reads as "Global".
    /// </summary>
    public string GetReadableChannelName(string channel)
    {
        if (channel == TeamChannelName)
        {
            return "Team";
        }
        else if (channel == RoomChannelName)
        {
            return "Room";
        }
        else
        {
            return "Global";
        }
    }

    public string GetLastPrivateMessageSender()
    {
        return m_LastPrivateMessageSender;
    }

    /// <summary>
    /// The stored format is "id/name" entries joined by ';', as written by GetFriendListToString.
    /// An empty pref splits into a single empty entry, which the check below skips. Every entry
    /// goes through AddFriend, which also registers the id with the chat client and saves the pref
    /// again.
    /// </summary>
    private void LoadFriendList()
    {
        string friends = PlayerPrefs.GetString("FriendList", string.Empty);
        // Cleared first because OnConnected calls this on every connect, and AddFriend would
        // otherwise skip ids that are already listed.
        m_FriendList.Clear();
        string[] friendList = friends.Split(';');
        for (int i = 0; i < friendList.Length; i++)
        {
            if (friendList[i] != string.Empty)
            {
                // Each entry must contain a '/' because friend[1] is read, and text after a second
                // '/' is dropped. Example: "p1/Ann" gives id "p1" and name "Ann".
                string[] friend = friendList[i].Split('/');
                AddFriend(friend[0], friend[1]);
            }
        }

        //加载好友列表后，刷新好友列表
        if (GameManager.gameState == GameState.OnMainMenu)
        {
            if (friendsListMenu.uiPanel.activeSelf)
            {
                friendsListMenu.InitializedFriendsList();
            }
        }
    }

    /// <summary>
    /// Returns a result code: 0 for an empty id, 1 when the id is already a friend, 2 when
    /// SendPrivateMessage accepted the request and 3 when it returned false. The request text is
    /// "#FriendRequests/&lt;my id&gt;/&lt;my name&gt;", which the receiver's OnPrivateMessage
    /// splits on '/'.
    /// </summary>
    public int FriendRequests(string friendId)
    {
        //如果ID为空则不发送
        if (string.IsNullOrEmpty(friendId))
        {
            return 0;
        }

        //如果该ID已经是好友则不发送
        ChatFriend friend = m_FriendList.Find(item => item.Id == friendId);
        if (friend != null)
        {
            return 1;
        }

        //发送好友申请
        bool isSend = m_ChatClient.SendPrivateMessage(friendId, "#FriendRequests/" + PlayerInformation.GetPlayerNetworkID() + "/" + PlayerInformation.MyName);
        return isSend ? 2 : 3;
    }

    /// <summary>
    /// Empty ids and ids already in the list are ignored, so the list holds each id at most once.
    /// </summary>
    public void AddFriend(string friendId, string friendName)
    {
        //排除空ID
        if (string.IsNullOrEmpty(friendId))
        {
            Debug.Log("排除空ID");
            return;
        }

        //排除该ID已经是好友了
        ChatFriend friend = m_FriendList.Find(item => item.Id == friendId);
        if (friend != null)
        {
            Debug.Log("排除该ID已经是好友了");
            return;
        }

        //加入好友进入好友列表
        m_ChatClient.AddFriends(new string[] { friendId });
        // A new friend starts with status 0 and an empty status message until the first status
        // update arrives.
        m_FriendList.Add(new ChatFriend() { Id = friendId, Name = friendName, Status = 0, StatusMessage = string.Empty });
        // The whole list is serialized and saved again after every add, so the pref matches
        // m_FriendList.
        PlayerPrefs.SetString("FriendList", GetFriendListToString());
    }

    /// <summary>
    /// Removes by id and saves the new list; an id that is not listed leaves the list unchanged but
    /// is still passed to RemoveFriends.
    /// </summary>
    public void RemoveFriend(string friendId)
    {
        m_ChatClient.RemoveFriends(new string[] { friendId });
        m_FriendList.RemoveAll(item => item.Id == friendId);
        PlayerPrefs.SetString("FriendList", GetFriendListToString());
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see later status changes, and any
    /// change a caller makes skips the PlayerPrefs save.
    /// </summary>
    public List<ChatFriend> GetFriendList()
    {
        return m_FriendList;
    }

    private string GetFriendListToString()
    {
        // Example: friends (p1, Ann) and (p2, Bo) give "p1/Ann;p2/Bo" with no trailing ';'; an
        // empty list gives the empty string.
        string friends = string.Empty;
        for (int i = 0; i < m_FriendList.Count; i++)
        {
            friends += m_FriendList[i].Id + "/" + m_FriendList[i].Name;
            if (i != m_FriendList.Count - 1)
            {
                friends += ";";
            }
        }

        return friends;
    }

    public void OnApplicationQuit()
    {
        if (m_ChatClient == null)
        {
            return;
        }
        m_ChatClient.Disconnect();
    }

    /// <summary>
    /// Marks the handler as offline and reconnects at once with the same region and credentials.
    /// </summary>
    public void OnDisconnected()
    {
        m_Connected = false;
        Connect();
    }

    public void OnConnected()
    {
        m_Connected = true;

        // Subscribes to "MainMenu" on every connect and asks for the last 1 message of its
        // history.
        m_ChatClient.Subscribe(new string[] { "MainMenu" }, 1);

        // Status follows the game state: Online on the main menu, Playing in the waiting room or
        // the big world, and nothing is sent in other states. SetStatus repeats the same choice
        // later.
        if (GameManager.gameState == GameState.OnMainMenu)
        {
            SetMyOnlineStatus(ChatUserStatus.Online);
        }
        else if (GameManager.gameState == GameState.OnWaittingRoom || GameManager.gameState == GameState.OnBigWorld)
        {
            SetMyOnlineStatus(ChatUserStatus.Playing);
        }

        // Leave comes before join because the subscribed flags survive a disconnect. Without
        // resetting them, JoinRoomChannel and JoinTeamChannel would ignore the call and the
        // channels would not be subscribed again on the new connection.
        if (PhotonNetwork.room != null)
        {
            LeaveRoomChannels();
            JoinRoomChannel(PhotonNetwork.room.Name);
        }

        // An empty MyTeamChannel means the player has no team, so no team channel is joined.
        if (PlayerInformation.MyTeamChannel != string.Empty)
        {
            LeaveTeamChannels();
            JoinTeamChannel(PlayerInformation.MyTeamChannel);
        }

        // Friends are added again after each connect so the new session receives their status
        // updates.
        LoadFriendList();

        // CancelInvoke stops the timer left by an earlier connect, so a reconnect still leaves a
        // single repeat: the first SetStatus after 3 seconds, then one every 15.
        CancelInvoke("SetStatus");
        InvokeRepeating("SetStatus", 3, 15);
    }

    /// <summary>
    /// Sends the state-based status again at each tick, but only while connected.
    /// </summary>
    private void SetStatus()
    {
        if (IsConnected())
        {
            if (GameManager.gameState == GameState.OnMainMenu)
            {
                SetMyOnlineStatus(ChatUserStatus.Online);
            }
            else if (GameManager.gameState == GameState.OnWaittingRoom || GameManager.gameState == GameState.OnBigWorld)
            {
                SetMyOnlineStatus(ChatUserStatus.Playing);
            }
        }
    }

    public void OnChatStateChange(ChatState state)
    {
    }

    /// <summary>
    /// senders and messages are parallel arrays, so message i came from senders[i]. Messages from
    /// other players are first matched as commands by prefix for the current game state. A matched
    /// command ends with continue even when its UI is missing, so it never reaches the chat
    /// display. Unmatched messages, and all of this player's own messages, fall through to the
    /// "#Message" check at the end.
    /// </summary>
    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        for (int i = 0; i < senders.Length; i++)
        {
            if (senders[i] != PlayerInformation.GetPlayerNetworkID())
            {
                if (GameManager.gameState == GameState.OnMainMenu)//如果是在主菜单，对频道消息进行处理
                {
                    //处理队伍准备信息
                    if (messages[i].ToString().StartsWith("#Party_PlayerReady"))
                    {
                        if (gamePartyMenu)
                        {
                            Debug.Log("收到队友准备好了的信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            // Fields follow the prefix separated by '/', so info[1] is the first
                            // of them: "#Party_PlayerReady/x" yields "x". It is marked ready here
                            // and not ready by the cancel message below.
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            TeamInfosManager.TeammateIsReady(info[1], true);
                            gamePartyMenu.PlayerReady(info[1], true);
                        }
                        continue;
                    }
                    else if (messages[i].ToString().StartsWith("#Party_PlayerCancelReady"))
                    {
                        if (gamePartyMenu)
                        {
                            Debug.Log("收到队友取消准备的信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            TeamInfosManager.TeammateIsReady(info[1], false);
                            gamePartyMenu.PlayerReady(info[1], false);
                        }
                        continue;
                    }
                    //处理队伍离开信息
                    else if (messages[i].ToString().StartsWith("#LeaveParty"))
                    {
                        if (gamePartyMenu)
                        {
                            Debug.Log("收到离开队伍信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            gamePartyMenu.PlayerLeaveParty(info[1]);
                        }
                        continue;
                    }
                    else if (messages[i].ToString().StartsWith("#SyncTeamPlayerList"))
                    {
                        // Handled only while this player is in a team. The serialized list in
                        // info[1] updates the team data and the party menu, and is passed to
                        // UpdateLocalPlayerName.
                        if (PlayerInformation.MyTeamID != string.Empty)
                        {
                            Debug.Log("收到队伍列表同步信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            TeamInfosManager.MyTeamInfo_SyncTeamPlayerList(info[1]);
                            gamePartyMenu.UpdatePlayersStatus();
                            friendsListMenu.UpdateLocalPlayerName(info[1]);
                        }
                        continue;
                    }
                    else if (messages[i].ToString().StartsWith("#Party_JoinRoom"))
                    {
                        if (gameMainMenu && PlayerInformation.MyTeamID != string.Empty)
                        {
                            Debug.Log("收到队伍进入房间信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            // Joins the three fields after the prefix back into one string:
                            // "#Party_JoinRoom/a/b/c" passes "a/b/c", and any further fields are
                            // dropped.
                            gameMainMenu.JoinRoom(info[1] + "/" + info[2] + "/" + info[3]);
                        }
                        continue;
                    }
                    else if (messages[i].ToString().StartsWith("#Party_PlayerChangeCharacter"))
                    {
                        if (PlayerInformation.MyTeamID != string.Empty)
                        {
                            Debug.Log("收到队友改变了角色的信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            // info[2] must parse as an int; the same value goes to both
                            // TeamInfosManager and the party menu.
                            TeamInfosManager.TeammateIsChangeCharacter(info[1], int.Parse(info[2]));
                            gamePartyMenu.PlayerChangeCharacter(info[1], int.Parse(info[2]));
                        }
                        continue;
                    }
                }
                else if (GameManager.gameState == GameState.OnWaittingRoom)//如果是在等待房间，对频道消息进行处理
                {
                    if (messages[i].ToString().StartsWith("#Party_NeedPlayer"))
                    {
                        // Only a player without a team (empty MyTeamID) acts on these notices.
                        if (gameTeamMatchSystem && PlayerInformation.MyTeamID == string.Empty)
                        {
                            Debug.Log("收到队伍缺人信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            gameTeamMatchSystem.GetPartyNeedPlayerMessage(info[1]);
                        }
                        continue;
                    }
                    else if (messages[i].ToString().StartsWith("#SyncTeamPlayerList"))
                    {
                        // In the waiting room only the team data is synced; no menu is refreshed.
                        if (gameTeamMatchSystem && PlayerInformation.MyTeamID != string.Empty)
                        {
                            Debug.Log("收到队伍列表同步信息，发送人：" + senders[i] + " ，信息为：" + messages[i].ToString());
                            string[] info = messages[i].ToString().Split('/');//获取人物信息
                            TeamInfosManager.MyTeamInfo_SyncTeamPlayerList(info[1]);
                        }
                        continue;
                    }
                }
            }

            //处理公用消息
            if (messages[i].ToString().Contains("#Message"))//处理公共信息
            {
                if (chatSystem != null)
                {
                    string[] info = messages[i].ToString().Split(new char[] { '|' }, 5);

                    chatSystem.AddMessage_Public(info[1], info[2], info[3], info[4]);
                }
            }
        }
    }

    /// <summary>
    /// Private messages from others are matched as commands by prefix and game state, and each
    /// matched command returns early. Such commands neither reach the chat display nor update
    /// m_LastPrivateMessageSender. Other messages, and this player's own copies, reach the
    /// "#Message" handling and then record their sender.
    /// </summary>
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        if (sender != PlayerInformation.GetPlayerNetworkID())
        {
            if (GameManager.gameState == GameState.OnMainMenu)//如果是在主菜单，对私信进行处理
            {
                if (message.ToString().StartsWith("#FriendRequests"))//处理好友申请信息
                {
                    if (requestsWindowsManager)
                    {
                        Debug.Log("收到好友申请信息，发送人：" + sender + " ，信息为：" + message.ToString());
                        // Uses the "#FriendRequests/<id>/<name>" layout built by FriendRequests;
                        // the window receives the id and the name.
                        string[] info = message.ToString().Split('/');
                        requestsWindowsManager.AddFriendRequestsWindow(info[1], info[2]);
                    }
                    return;
                }
                else if (message.ToString().StartsWith("#FriendReply"))//处理好友申请回复信息
                {
                    if (messageWindow)
                    {
                        Debug.Log("收到好友申请回复信息，发送人：" + sender + " ，信息为：" + message.ToString());
                        string[] info = message.ToString().Split('/');
                        // Only a "True" answer adds the friend, with info[2] as id and info[3] as
                        // name; any other answer is dropped silently.
                        if (info[1] == "True")
                        {
                            messageWindow.ShowMessage(info[2] + Localization.Get("has become your friends"));
                            AddFriend(info[2], info[3]);
                            if (GameManager.gameState == GameState.OnMainMenu)//如果在主菜单则刷新好友列表
                            {
                                if (friendsListMenu.uiPanel.activeSelf)
                                {
                                    friendsListMenu.InitializedFriendsList();
                                }
                            }
                        }
                    }
                    return;
                }
                else if (message.ToString().StartsWith("#InviteParty_Request"))//处理队伍邀请信息
                {
                    if (requestsWindowsManager)
                    {
                        Debug.Log("收到队伍邀请信息，发送人：" + sender + " ，信息为：" + message.ToString());
                        string[] info = message.ToString().Split('/');
                        requestsWindowsManager.InvitePartyRequestsWindow(info[1], info[2], info[3]);
                    }
                    return;
                }
                else if (message.ToString().StartsWith("#InviteParty_Reply"))//处理队伍邀请同意回复信息
                {
                    if (gamePartyMenu)
                    {
                        Debug.Log("收到队伍邀请同意信息，发送人：" + sender + " ，信息为：" + message.ToString());
                        string[] info = message.ToString().Split('/');
                        // The player handling this message holds the team. With a team and free
                        // room, the player in info[1] (name info[2], int info[3]) is added and
                        // sent "#InviteParty_TeamReply/True/<team id>/<team channel>/<teammate
                        // list>". A full team sends "Full" and no team sends "Null", both without
                        // the list.
                        if (PlayerInformation.MyTeamID != string.Empty)
                        {
                            if (!TeamInfosManager.TeamIsFull())
                            {
                                TeamInfosManager.MyTeamInfo_AddPlayer(info[1], info[2], int.Parse(info[3]));
                                gamePartyMenu.UpdatePlayersStatus();
                                friendsListMenu.UpdateLocalPlayerName(TeamInfosManager.myTeamInfo.GetTeammateInfoListToString());
                                m_ChatClient.SendPrivateMessage(info[1], "#InviteParty_TeamReply/True/" + PlayerInformation.MyTeamID + "/" + PlayerInformation.MyTeamChannel + "/" + TeamInfosManager.myTeamInfo.GetTeammateInfoListToString());
                            }
                            else
                            {
                                m_ChatClient.SendPrivateMessage(info[1], "#InviteParty_TeamReply/Full/" + PlayerInformation.MyTeamID + "/" + PlayerInformation.MyTeamChannel);
                            }
                        }
                        else
                        {
                            m_ChatClient.SendPrivateMessage(info[1], "#InviteParty_TeamReply/Null/" + PlayerInformation.MyTeamID + "/" + PlayerInformation.MyTeamChannel);
                        }
                    }
                    return;
                }
                else if (message.ToString().StartsWith("#InviteParty_TeamReply"))//处理队伍邀请发送者获取到新队伍信息
                {
                    if (gamePartyMenu)
                    {
                        Debug.Log("收到队伍邀请同意信息，发送人：" + sender + " ，信息为：" + message.ToString());
                        string[] info = message.ToString().Split('/');
                        // info[1] picks the outcome sent by the team holder's #InviteParty_Reply
                        // handling. On "True" the team id and channel are stored before
                        // JoinTeamChannel reads MyTeamChannel, and the list in info[4] is then
                        // synced; any value not listed falls through without effect.
                        switch (info[1])
                        {
                            case "True":
                                PlayerInformation.MyTeamID = info[2];
                                PlayerInformation.MyTeamChannel = info[3];
                                // JoinTeamChannel ignores this call if a team channel is already
                                // subscribed.
                                ChatHandler.Instance.JoinTeamChannel(PlayerInformation.MyTeamChannel);
                                TeamInfosManager.MyTeamInfo_SyncTeamPlayerList(info[4]);
                                gamePartyMenu.OpenMenu();
                                gamePartyMenu.UpdatePlayersStatus();
                                break;
                            case "Full":
                                messageWindow.ShowMessage("队伍已满人");
                                break;
                            case "Null":
                                messageWindow.ShowMessage("队伍已解散");
                                break;
                        }
                    }
                    return;
                }
            }
            else if (GameManager.gameState == GameState.OnWaittingRoom)//如果是在等待房间，对私信进行处理
            {
                if (message.ToString().StartsWith("#JoinParty_Request"))//处理队伍加入请求信息
                {
                    if (gameTeamMatchSystem)
                    {
                        Debug.Log("收到加入队伍请求信息，发送人：" + sender + " ，信息为：" + message.ToString());
                        string[] info = message.ToString().Split('/');
                        // info[3] must parse as an int; all three fields go to the match system.
                        gameTeamMatchSystem.GetJoinPartyRequestMessage(info[1], info[2], int.Parse(info[3]));
                    }
                    return;
                }
                else if (message.ToString().StartsWith("#JoinParty_Reply"))//处理队伍允许加入队伍信息
                {
                    if (gameTeamMatchSystem)
                    {
                        // A player who already has a team sends "#JoinParty_Reject" back to the
                        // sender instead of passing the reply on.
                        if (PlayerInformation.MyTeamID == string.Empty)
                        {
                            Debug.Log("收到允许加入队伍信息，发送人：" + sender + " ，信息为：" + message.ToString());
                            string[] info = message.ToString().Split('/');
                            gameTeamMatchSystem.GetJoinPartyReplyMessage(info[1], info[2], info[3]);
                        }
                        else
                        {
                            ChatHandler.Instance.Client.SendPrivateMessage(sender, "#JoinParty_Reject");
                        }
                    }
                    return;
                }
                else if (message.ToString().StartsWith("#JoinParty_Reject"))//处理队伍拒绝加入队伍信息
                {
                    if (gameTeamMatchSystem)
                    {
                        gameTeamMatchSystem.GetJoinPartyRejectMessage(sender);
                    }
                    return;
                }
            }
        }

        //处理公共私信
        if (message.ToString().Contains("#Message"))//处理公共信息
        {
            if (chatSystem != null)
            {
                // Uses the same 5-part '|' split as channel messages. info[2] is the id written
                // inside the text, not the transport sender. When it is this player's id, the text
                // is shown as own speech under name info[1]; otherwise it is shown as a private
                // message from info[1].
                string[] info = message.ToString().Split(new char[] { '|' }, 5);
                if (info[2] == PlayerInformation.GetPlayerNetworkID())//如果是我发的消息
                {
                    chatSystem.AddMessage_ISay(info[1], info[4]);
                }
                else//否则就是别人发给我的
                {
                    chatSystem.AddMessage_Private(info[1], info[2], info[3], info[4]);
                }
            }
        }

        Debug.Log("收到私有信息，发送人：" + sender + " ，信息为：" + message.ToString());
        // Recorded for every message that reaches this point, including this player's own copies;
        // command messages returned earlier and are not recorded.
        m_LastPrivateMessageSender = sender;
    }

    /// <summary>
    /// Keeps only the 10 newest entries: enqueue first, then dequeue from the front until at most
    /// 10 remain, so the 11th call drops the first message.
    /// </summary>
    private void AddMessage(string message)
    {
        m_Messages.Enqueue(message);
        while (m_Messages.Count > 10)
        {
            m_Messages.Dequeue();
        }
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
    }

    public void OnUnsubscribed(string[] channels)
    {
    }

    /// <summary>
    /// Updates each listed friend whose id matches user; because AddFriend keeps ids unique, at
    /// most one entry changes.
    /// </summary>
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        for (int i = 0; i < m_FriendList.Count; i++)
        {
            if (user == m_FriendList[i].Id)
            {
                m_FriendList[i].Status = status;
                // The status message is kept only when gotMessage is true and message is non-null;
                // otherwise it is cleared. The friends menu is told only when it exists.
                if (gotMessage && message != null)
                {
                    m_FriendList[i].StatusMessage = message.ToString();
                }
                else
                {
                    m_FriendList[i].StatusMessage = string.Empty;
                }
                if (friendsListMenu)
                {
                    friendsListMenu.RefreshFriendsStatus(user, status);
                }
            }
        }
    }

    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
    }

    //重新获取聊天需要的组件，防止被销毁
    void OnLevelWasLoaded(int level)
    {
        // This runs after each scene load. Because the handler persists, the previous scene's UI
        // references are replaced with the new scene's objects, or with null where a component is
        // missing.
        friendsListMenu = FindObjectOfType<FriendsListMenu>();
        requestsWindowsManager = FindObjectOfType<RequestsWindowsManager>();
        messageWindow = FindObjectOfType<MessageWindow>();
        gameTeamMatchSystem = FindObjectOfType<GameTeamMatchSystem>();
        gamePartyMenu = FindObjectOfType<GamePartyMenu>();
        gameMainMenu = FindObjectOfType<GameMainMenu>();
        chatSystem = FindObjectOfType<ChatSystem>();

        //刷新好友状态显示
        if (GameManager.gameState == GameState.OnMainMenu)
        {
            SetMyOnlineStatus(ChatUserStatus.Online);
        }
        else if (GameManager.gameState == GameState.OnWaittingRoom || GameManager.gameState == GameState.OnBigWorld)
        {
            SetMyOnlineStatus(ChatUserStatus.Playing);
        }
    }

    public string ChatAppId;
    public string ChatUsername;

    /// <summary>
    /// Room channel in use, or null after LeaveRoomChannels; GetReadableChannelName compares
    /// against it.
    /// </summary>
    private string m_RoomChannelName;
    private string m_TeamChannelName;
    /// <summary>
    /// Set when a subscribe is requested and cleared on leave; these flags guard the one-channel
    /// rule of the join and leave methods.
    /// </summary>
    private bool m_SubscribedToRoom;
    private bool m_SubscribedToTeam;

    private ChatClient m_ChatClient;
    /// <summary>
    /// Set in OnConnected and cleared in OnDisconnected; IsConnected and SetStatus read it.
    /// </summary>
    private bool m_Connected;

    private Queue<string> m_Messages = new Queue<string>();
    /// <summary>
    /// In-memory copy of the PlayerPrefs "FriendList" entry, with at most one entry per id;
    /// OnStatusUpdate changes statuses in place.
    /// </summary>
    private List<ChatFriend> m_FriendList = new List<ChatFriend>();

    /// <summary>
    /// Empty until the first private message reaches the end of OnPrivateMessage.
    /// </summary>
    private string m_LastPrivateMessageSender = string.Empty;

    /// <summary>
    /// Serialized so these scene UI references can be set in the inspector, but Awake and
    /// OnLevelWasLoaded overwrite them with FindObjectOfType results.
    /// </summary>
    [SerializeField]
    private FriendsListMenu friendsListMenu;
    [SerializeField]
    private RequestsWindowsManager requestsWindowsManager;
    [SerializeField]
    private MessageWindow messageWindow;
    [SerializeField]
    private GameTeamMatchSystem gameTeamMatchSystem;
    [SerializeField]
    private GamePartyMenu gamePartyMenu;
    [SerializeField]
    private GameMainMenu gameMainMenu;
    [SerializeField]
    private ChatSystem chatSystem;

    /// <summary>
    /// Backing field for Instance, set by the Awake of the first handler.
    /// </summary>
    private static ChatHandler m_Instance;
}
