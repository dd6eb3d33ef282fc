/*
 * Drives the main menu's matchmaking through Photon PUN. Quick match filters the lobby room list
 * and joins a fitting room, or creates one when none fits. Custom rooms and named rooms follow
 * their own paths. PUN callbacks schedule retries and load the waiting-room scene once a room is
 * joined. matchMode and GameCommonProperties.MaxPlayersOfTeam are always set together.
 * isJoiningRoom blocks a second named join, and isJoinAssignRoom decides whether a failed join
 * retries the same name or searches again. The menu also renames the player after a blocked-word
 * check and opens store pages.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class GameMainMenu : Photon.PunBehaviour
{
    public GameObject node;
    public GameObject buttons;
    public GameObject messages;
    public GameObject waitingMenu;
    public GameObject warnningMenu;

    [SerializeField]
    private UILabel playerCount_UILabel;

    [SerializeField]
    private UILabel playerName_UILabel;

    [SerializeField]
    private UIInput playerName_UIInput;

    private bool isJoinRoom;
    public bool isJoiningRoom;
    [SerializeField]
    private string assignJoinRoomName;

    public GameNetworkInitialized gameNetworkInitialized;

    public GamePartyMenu gamePartyMenu;

    public MatchMode matchMode;

    [SerializeField]private MessageWindow messageWindow;

    private bool isJoinAssignRoom;
    private int joinRoomFailedRetryCount;

    /// <summary>
    /// Runs each time the menu scene loads. It restores four-per-team as the default mode, resets
    /// the time settings, clears the room and team channel and team ID, leaves both chat channel
    /// sets, and marks the random seed as not yet set.
    /// </summary>
    private void Awake()
    {
        matchMode = MatchMode.FourPlayerPerTeam;
        GameCommonProperties.MaxPlayersOfTeam = 4;

        Time.timeScale = 1;
        // 0.02 seconds per physics step means 50 fixed updates per second.
        Time.fixedDeltaTime = 0.02f;
        assignJoinRoomName = string.Empty;
        PlayerInformation.MyRoomChannel = string.Empty;
        PlayerInformation.MyTeamChannel = string.Empty;
        PlayerInformation.MyTeamID = string.Empty;
        ChatHandler.Instance.LeaveRoomChannels();
        ChatHandler.Instance.LeaveTeamChannels();
        GameManager.wasInitializedRandomSeed = false;
    }


    /// <summary>
    /// While isJoinRoom is true, the waiting menu closes as soon as PUN reports no current room.
    /// </summary>
    void Update()
    {
        if (isJoinRoom)
        {
            if (PhotonNetwork.room == null)
            {
                isJoinRoom = false;
                waitingMenu.SetActive(false);
            }
        }
    }

    public void OpenMenu()
    {
        node.SetActive(true);
    }

    public void CloseMenu()
    {
        node.SetActive(false);
    }

    /// <summary>
    /// Sets mode and team size before searching, so FindRoomAndJoin and a later retry see the same
    /// mode. If PUN is not connected, only the mode changes.
    /// </summary>
    public void FastMatch_OnePlayerPerTeamMode_Single()
    {
        matchMode = MatchMode.OnePlayerPerTeam;
        GameCommonProperties.MaxPlayersOfTeam = 1;

        if (PhotonNetwork.connected)
        {
            Debug.Log("没有队伍，随机加入房间");
            FindRoomAndJoin();
        }
    }

    public void FastMatch_FourPlayerPerTeamMode()
    {
        matchMode = MatchMode.FourPlayerPerTeam;
        GameCommonProperties.MaxPlayersOfTeam = 4;

        if (PhotonNetwork.connected)
        {
            Debug.Log("没有队伍，随机加入房间");
            FindRoomAndJoin();
        }
    }

    /// <summary>
    /// Picks a random fitting room from the lobby list and joins it, or creates a new room with
    /// lobby properties that later searches can read. The menu switches to its message view once
    /// either request has been sent, not when the server answers.
    /// </summary>
    public void FindRoomAndJoin()
    {
        if (PhotonNetwork.connected)
        {
            string roomName = string.Empty;
            bool find = false;

            RoomInfo[] rooms = PhotonNetwork.GetRoomList();
            Debug.Log("总房间数量:" + rooms.Length);
            List<RoomInfo> roomFilter = new List<RoomInfo>();
            for (int i = 0; i < rooms.Length; i++)
            {
				string[] roomInfos = rooms[i].Name.Split('/');
                // Keeps a room only if it is not full, is marked as a non-custom room, and has a
                // third '/'-part equal to RoomVersion. Names built by the CreateRoom calls below
                // have exactly that three-part shape.
                if (rooms[i].PlayerCount < rooms[i].MaxPlayers)
                {
                    if (rooms[i].CustomProperties.ContainsKey("IsCustomRoom") && (bool)rooms[i].CustomProperties["IsCustomRoom"] == false)
                    {
                        if(roomInfos[2] == PlayerInformation.RoomVersion)roomFilter.Add(rooms[i]);
                    }
                }
            }
            Debug.Log("打乱顺序");
            // Swaps each slot with a random slot from the whole list. The loop below takes the
            // first match, so the shuffle decides which fitting room a player lands in.
            for (int i = 0; i < roomFilter.Count; i++)
            {
                int ran = Random.Range(0, roomFilter.Count);
                RoomInfo temp = roomFilter[ran];
                roomFilter[ran] = roomFilter[i];
                roomFilter[i] = temp;
            }
            Debug.Log("过滤后房间数量:" + roomFilter.Count);
            for (int i = 0; i < roomFilter.Count; i++)
            {
                Debug.Log(roomFilter[i].Name);
                string[] roomInfos = roomFilter[i].Name.Split('/');
                // Solo mode needs a room flagged IsSingle. Team mode needs IsSingle false, and a
                // player with a team also needs a room holding at most 30 players. The cast reads
                // IsSingle without a key check, which relies on every non-custom room built here
                // setting it.
                if (matchMode == MatchMode.OnePlayerPerTeam)
                {
                    if ((bool)roomFilter[i].CustomProperties["IsSingle"] == true)
                    {
                        roomName = roomFilter[i].Name;
                        find = true;
                        break;
                    }
                }
                else if (matchMode == MatchMode.FourPlayerPerTeam)
                {
                    if (PlayerInformation.MyTeamID == null || PlayerInformation.MyTeamID == string.Empty)
                    {
                        if ((bool)roomFilter[i].CustomProperties["IsSingle"] == false)
                        {
                            roomName = roomFilter[i].Name;
                            find = true;
                            break;
                        }
                    }
                    else
                    {
                        if (roomFilter[i].PlayerCount <= 30 && (bool)roomFilter[i].CustomProperties["IsSingle"] == false)
                        {
                            roomName = roomFilter[i].Name;
                            find = true;
                            break;
                        }
                    }
                }
            }

            if (find)
            {
                Debug.Log("当找到合适的房间：" + roomName);
                if (PlayerInformation.MyTeamID == null || PlayerInformation.MyTeamID == string.Empty)
                {
                    PhotonNetwork.JoinRoom(roomName);
                }
                else
                {
                    // A team member joins with the team's player ID list passed along in the join
                    // call.
                    PhotonNetwork.JoinRoom(roomName, TeamInfosManager.myTeamInfo.PlayerIDListToString());
                }
            }
            else
            {
                Debug.Log("找不到合适房间");
                // IsSingle records the mode and IsCustomRoom false keeps the room visible to quick
                // match; both are listed below as lobby properties so that the filter above can
                // read them from GetRoomList.
                Hashtable roomProperties = new Hashtable();
                if (matchMode == MatchMode.OnePlayerPerTeam)
                {
                    roomProperties.Add("IsSingle", true);
                }
                else if (matchMode == MatchMode.FourPlayerPerTeam)
                {
                    roomProperties.Add("IsSingle", false);
                }
                roomProperties.Add("IsCustomRoom", false);

                if (PlayerInformation.MyTeamID == null || PlayerInformation.MyTeamID == string.Empty)
                {
                    // The name is the network ID, then the current millisecond and a random 0–9999
                    // joined as digits, then RoomVersion. For example, millisecond 345 and random
                    // 27 give "<id>/34527/<RoomVersion>". The byte cast keeps only the low 8 bits
                    // of MaxPlayersPerRoom.
                    PhotonNetwork.CreateRoom(PlayerInformation.GetPlayerNetworkID() + "/" + System.DateTime.Now.Millisecond + Random.Range(0, 10000) + "/" + PlayerInformation.RoomVersion, new RoomOptions() { maxPlayers = (byte)GameCommonProperties.MaxPlayersPerRoom, CustomRoomProperties = roomProperties, CustomRoomPropertiesForLobby = new string[] { "IsCustomRoom",  "IsSingle" } }, null);
                }
                else
                {
                    // The team's ID list without the leader is passed as the last CreateRoom
                    // argument. When it is null, the plain overload is used.
                    string[] names = TeamInfosManager.myTeamInfo.PlayerIDListToString_RemoveLeader();
                    if (names == null)
                    {
                        PhotonNetwork.CreateRoom(PlayerInformation.GetPlayerNetworkID() + "/" + System.DateTime.Now.Millisecond + Random.Range(0, 10000) + "/" + PlayerInformation.RoomVersion, new RoomOptions() { maxPlayers = (byte)GameCommonProperties.MaxPlayersPerRoom, CustomRoomProperties = roomProperties, CustomRoomPropertiesForLobby = new string[] { "IsCustomRoom",  "IsSingle" } }, null);
                    }
                    else
                    {
                        PhotonNetwork.CreateRoom(PlayerInformation.GetPlayerNetworkID() + "/" + System.DateTime.Now.Millisecond + Random.Range(0, 10000) + "/" + PlayerInformation.RoomVersion, new RoomOptions() { maxPlayers = (byte)GameCommonProperties.MaxPlayersPerRoom, CustomRoomProperties = roomProperties, CustomRoomPropertiesForLobby = new string[] { "IsCustomRoom",  "IsSingle" } }, null, names);
                    }


                }
            }
            isJoiningRoom = true;
            messages.SetActive(true);
            buttons.SetActive(false);
        }
    }

    /// <summary>
    /// Creates a room that quick match skips, because IsCustomRoom is true. Mode and team size
    /// follow whether the player has a team ID. CreaterName is added to the lobby properties so the
    /// creator's name is visible in room listings.
    /// </summary>
    public void CreateCustomRoom(string roomName)
    {
        Hashtable setProperty = new Hashtable();
        setProperty.Add("CreaterName", PlayerInformation.MyName);
        if (PlayerInformation.MyTeamID == string.Empty)
        {
            setProperty.Add("IsSingle", true);
            matchMode = MatchMode.OnePlayerPerTeam;
            GameCommonProperties.MaxPlayersOfTeam = 1;
        }
        else
        {
            setProperty.Add("IsSingle", false);
            matchMode = MatchMode.FourPlayerPerTeam;
            GameCommonProperties.MaxPlayersOfTeam = 4;
        }

        setProperty.Add("IsCustomRoom", true);

        if (PlayerInformation.MyTeamID == null || PlayerInformation.MyTeamID == string.Empty)
        {
            PhotonNetwork.CreateRoom(roomName + "/" + System.DateTime.Now.Millisecond + Random.Range(0, 10000) + "/" + PlayerInformation.RoomVersion, new RoomOptions() { maxPlayers = (byte)GameCommonProperties.MaxPlayersPerRoom, CustomRoomProperties = setProperty, CustomRoomPropertiesForLobby = new string[] { "IsCustomRoom", "CreaterName",  "IsSingle" } }, null);
        }
        else
        {
            string[] names = TeamInfosManager.myTeamInfo.PlayerIDListToString_RemoveLeader();
            if (names == null)
            {
                PhotonNetwork.CreateRoom(roomName + "/" + System.DateTime.Now.Millisecond + Random.Range(0, 10000) + "/" + PlayerInformation.RoomVersion, new RoomOptions() { maxPlayers = (byte)GameCommonProperties.MaxPlayersPerRoom, CustomRoomProperties = setProperty, CustomRoomPropertiesForLobby = new string[] { "IsCustomRoom", "CreaterName",  "IsSingle" } }, null);
            }
            else
            {
                PhotonNetwork.CreateRoom(roomName + "/" + System.DateTime.Now.Millisecond + Random.Range(0, 10000) + "/" + PlayerInformation.RoomVersion, new RoomOptions() { maxPlayers = (byte)GameCommonProperties.MaxPlayersPerRoom, CustomRoomProperties = setProperty, CustomRoomPropertiesForLobby = new string[] { "IsCustomRoom", "CreaterName",  "IsSingle" } }, null, names);
            }
        }

    }

    /// <summary>
    /// Ignored while any join is in progress. Otherwise it resets the retry count and marks the
    /// join as a named one, so a failure retries this same name rather than searching again.
    /// </summary>
    public void JoinRoom(string _assignJoinRoomName)
    {
        if (isJoiningRoom == false)
        {
            joinRoomFailedRetryCount = 0;
            this.assignJoinRoomName = _assignJoinRoomName;
            Debug.Log("正在加入指定房间：" + assignJoinRoomName);

            isJoinAssignRoom = true;
            isJoiningRoom = true;
            PhotonNetwork.JoinRoom(assignJoinRoomName);
        }
    }

    void JoinRoomRetry()
    {
        Debug.Log("重试加入房间：" + assignJoinRoomName);

        PhotonNetwork.JoinRoom(assignJoinRoomName);
    }
    #region PUN Callback
    public override void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster-----------------------------------------");
    }

    public override void OnDisconnectedFromPhoton()
    {
        Debug.LogWarning("OnDisconnectedFromPhoton-----------------------------------------");
        isJoiningRoom = false;
        messages.SetActive(false);
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.LogWarning("OnFailedToConnectToPhoton-----------------------------------------");
    }

    public override void OnLeftRoom()
    {
        Debug.LogWarning("OnLeftRoom-----------------------------------------");
    }

    public override void OnLeftLobby()
    {
        Debug.LogWarning("OnLeftLobby-----------------------------------------");
    }

    /// <summary>
    /// Waits a random 2.01–4.01 seconds before retrying, so clients that failed together do not all
    /// retry at the same instant.
    /// </summary>
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("OnPhotonJoinRoomFailed-----------------------------------------");
        this.Invoke("JoinRoomFailedRetry", Random.Range(2.01f, 4.01f));
    }
    /// <summary>
    /// A named join is retried while the count is below 5. The first failure retries at count 0 and
    /// the fifth at count 4, so one attempt plus five retries are made before giving up. Any other
    /// join goes back to a fresh room search.
    /// </summary>
    void JoinRoomFailedRetry()
    {
        Debug.Log("加入房间失败，重试");
        if (isJoinAssignRoom == true)
        {
            if (joinRoomFailedRetryCount < 5)
            {
                JoinRoomRetry();
                joinRoomFailedRetryCount++;
            }
            else
            {
                // Giving up clears both join flags and hides the message view. A team member who
                // is not the leader also leaves the party, and every player sees the failure
                // message.
                isJoinAssignRoom = false;
                isJoiningRoom = false;
                messages.SetActive(false);
                if (PlayerInformation.MyTeamID != string.Empty)
                {
                    if (TeamInfosManager.IsLeader(PlayerInformation.GetPlayerNetworkID()))
                    {
                        if (Localization.language == "English")
                        {
                            messageWindow.ShowMessage("加入房间失败");
                        }
                        else
                        {
                            messageWindow.ShowMessage("加入房间失败");
                        }
                    }
                    else
                    {
                        gamePartyMenu.LeaveParty();
                        if (Localization.language == "English")
                        {
                            messageWindow.ShowMessage("加入房间失败");
                        }
                        else
                        {
                            messageWindow.ShowMessage("加入房间失败");
                        }
                    }
                }
                else
                {
                    if (Localization.language == "English")
                    {
                        messageWindow.ShowMessage("加入房间失败");
                    }
                    else
                    {
                        messageWindow.ShowMessage("加入房间失败");
                    }
                }
            }
        }
        else
        {
            FindRoomAndJoin();
        }
    }

    /// <summary>
    /// Loads the next scene through PhotonNetwork.LoadLevel.
    /// </summary>
    public override void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom-----------------------------------------");
        PhotonNetwork.LoadLevel("WaittingRoom");
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("OnPhotonCreateRoomFailed-----------------------------------------");
        this.Invoke("CreateRoomFailedRetry", Random.Range(2.01f, 4.01f));
    }

    /// <summary>
    /// For a player in a team, a non-empty room on the first friend-list entry triggers a named
    /// join there. JoinRoom's isJoiningRoom check stops repeated list updates from starting a
    /// second join. The list must hold at least one entry.
    /// </summary>
    public override void OnUpdatedFriendList()
    {
        if (PlayerInformation.MyTeamID != string.Empty)
        {
            if (PhotonNetwork.Friends[0].Room != string.Empty)
            {
                Debug.Log("队长在这个房间：" + PhotonNetwork.Friends[0].Room);
                JoinRoom(PhotonNetwork.Friends[0].Room);
            }
        }
    }

    /// <summary>
    /// In a team, only the leader searches again, and that search may join an existing room instead
    /// of creating one; other members do nothing here. A solo player reruns quick match for the
    /// current mode, which proceeds only while connected.
    /// </summary>
    void CreateRoomFailedRetry()
    {
        Debug.Log("创建房间失败，重试");
        if (PlayerInformation.MyTeamID != string.Empty)
        {
            if (TeamInfosManager.IsLeader(PlayerInformation.GetPlayerNetworkID()) == true)
            {
                FindRoomAndJoin();
            }
        }
        else
        {
            switch (matchMode)
            {
                case MatchMode.OnePlayerPerTeam:
                    FastMatch_OnePlayerPerTeamMode_Single();
                    break;
                case MatchMode.FourPlayerPerTeam:
                    FastMatch_FourPlayerPerTeamMode();
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Accepts the name only if it is non-empty after trimming and passes the blocked-word check.
    /// An empty or rejected name is replaced by the network ID. In every case the input field is
    /// rewritten, so it shows the name actually stored.
    /// </summary>
    public void ChangeName(string name)
    {
        if (name != null && name != string.Empty && name.Trim().Length > 0)
        {
            Debug.Log("昵称不能为空");
            // Strips the listed characters before checking, so inserting them between letters does
            // not get a blocked word past the check.
            if (!SenesitiveWord.HasBlockWords(SenesitiveWord.RemoveChar(name, new string[] { " ", "丶" })))
            {
                Debug.Log("改名成功");
                PlayerInformation.MyName = name;
                playerName_UIInput.value = PlayerInformation.MyName;
                messageWindow.ShowMessage("改名成功");
            }
            else
            {
                Debug.Log("昵称含有敏感词");
                PlayerInformation.MyName = PlayerInformation.GetPlayerNetworkID();
                playerName_UIInput.value = PlayerInformation.MyName;
                messageWindow.ShowMessage("昵称含有敏感词");
            }
        }
        else
        {
            Debug.Log("昵称不能为空");
            PlayerInformation.MyName = PlayerInformation.GetPlayerNetworkID();
            playerName_UIInput.value = PlayerInformation.MyName;
            messageWindow.ShowMessage("昵称不能为空");
        }
    }

    /// <summary>
    /// On iPhone this opens a store link; on every other platform it opens a web page.
    /// </summary>
    public void MoreGames()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/id1076224914");
        }
        else
        {
            Application.OpenURL("http://www.3839.com/a/71956.htm");
        }
    }

    public void UpdateGame()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/id1271906610");
        }
        else
        {
            Application.OpenURL("http://www.3839.com/a/88190.htm");
        }
    }
}
