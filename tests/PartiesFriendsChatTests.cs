/*
 * Plays the other players as second ChatClients that speak the game's chat commands. Meanwhile the
 * player's game runs in the main menu, the waiting room or the big world. Commands are
 * slash-separated text beginning with '#'. Member lists are comma-separated entries of
 * id|name|ready|character, such as 20001|Bob|False|1. Each User records what the others sent it.
 * The tests send through a User, wait half a second, then check both the player's menus and what
 * the User got back.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Xunit;

// J5 Parties, J6 Friends, J7 Chat: the other players are chat users (second ChatClients) speaking the game's own messages.
public class PartiesFriendsChatTests : GameTest
{
    // Another chat user and what it got from the others ("text" private, "channel: text" on a channel).
    class User : IChatClientListener
    {
        public readonly ChatClient client;
        public readonly string id;
        readonly List<string> got = new List<string>();

        public User(string id)
        {
            this.id = id;
            // Connects in the constructor and services the client once. Later Got calls service it
            // again, so incoming messages reach the listener methods below.
            client = new ChatClient(this);
            client.Connect("app", "1", new AuthenticationValues(id));
            client.Service();
        }

        /// <summary>
        /// Tell sends only to the player, Me.
        /// </summary>
        public void Tell(string text) { client.SendPrivateMessage(Me, text); Wait(0.5f); }
        /// <summary>
        /// Say subscribes before each publish, which is also how a User comes to get that channel's
        /// later messages, as Dan does in the leaving test.
        /// </summary>
        public void Say(string channel, string text) { client.Subscribe(new[] { channel }); client.PublishMessage(channel, text); Wait(0.5f); }
        public List<string> Got() { client.Service(); return got; }
        /// <summary>
        /// Returns the newest message starting with the prefix, or null if there is none. Channel
        /// messages carry their "channel: " prefix.
        /// </summary>
        public string Got(string start) { return Got().LastOrDefault(m => m.StartsWith(start)); }

        /// <summary>
        /// Messages whose sender is this user are left out, so the list holds only what others
        /// sent.
        /// </summary>
        public void OnPrivateMessage(string sender, object message, string channelName) { if (sender != id) got.Add(message.ToString()); }
        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            for (int i = 0; i < senders.Length; i++) if (senders[i] != id) got.Add(channelName + ": " + messages[i]);
        }
        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
        public void OnChatStateChange(ChatState state) { }
        public void OnConnected() { }
        public void OnDisconnected() { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
    }

    static string Me { get { return PlayerInformation.GetPlayerNetworkID(); } }

    // The main menu with the ID, the servers and chat connected.
    static void Start()
    {
        Load("MainMenu");
        Wait(10);
        Assert.True(ChatHandler.Instance.IsConnected());
        // The name is set after connecting, and the player's messages checked in these tests carry
        // Ann.
        PlayerInformation.MyName = "Ann";
    }

    static T Field<T>(Object o, string name) { return (T)Blanks.Get(o, name); }
    static GameObject[] Players { get { return Field<GameObject[]>(Find<GamePartyMenu>(), "players"); } }
    static TeammateInfoUI[] Slots { get { return Field<TeammateInfoUI[]>(Find<GamePartyMenu>(), "teammateInfoUIs"); } }
    /// <summary>
    /// The slot's character is the name of its first child, e.g. Character2(Clone) for character 2.
    /// </summary>
    static string Character(int slot) { return Players[slot].transform.GetChild(0).name; }
    static string Message { get { return Field<UILabel>(Find<MessageWindow>(), "message_UILabel").text; } }
    static string ChatText { get { return Field<UILabel>(Find<ChatWindow>(), "chatMessage_UILabel").text; } }

    /// <summary>
    /// Every tap is followed by half a second so replies can arrive before the next check.
    /// </summary>
    static void Tap(System.Action tap) { tap(); Wait(0.5f); }

    // A friend request from the user, accepted by the player.
    static void BefriendedBy(User user, string name)
    {
        // The request is #FriendRequests/sender id/sender name.
        user.Tell("#FriendRequests/" + user.id + "/" + name);
        Tap(Find<RequestsWindowsManager>().Accept);
    }

    // The user invites the player into its party (the user leads); the player accepts and gets the team.
    static void JoinPartyOf(User leader, string name, string team, string others = "")
    {
        // The request carries the leader's id and name, then the id twice more. The Accept tap
        // must send a reply with the player's id, the name Ann and character 0.
        leader.Tell("#InviteParty_Request/" + leader.id + "/" + name + "/" + leader.id + "/" + leader.id);
        Assert.Contains(name + "(" + leader.id + ") 邀请你加入队伍", Screen());
        Tap(Find<RequestsWindowsManager>().Accept);
        Assert.Equal("#InviteParty_Reply/" + Me + "/Ann/0", leader.Got("#InviteParty_Reply"));
        // The team reply gives True, the team id twice as team and channel, then the member list:
        // the leader first with character 1, then the player. The others string starts with a
        // comma and adds more members.
        leader.Tell("#InviteParty_TeamReply/True/" + team + "/" + team + "/" + leader.id + "|" + name + "|False|1," + Me + "|Ann|False|0" + others);
    }

    // ---------------------------------------------------------------- J5 Parties

    [Fact]
    public void PartyLedByThePlayerFollowsReadyAndCharacterThenFastMatchReservesTheTeammates()
    {
        Start();
        User bob = new User("20001");
        BefriendedBy(bob, "Bob");
        Find<FriendsListMenu>().OpenMenu();
        Wait(0.5f);
        Tap(Find<FriendInfoUI>().InviteParty);
        // Tapping the friend row sends the invite to Bob with the player's id first.
        Assert.StartsWith("#InviteParty_Request/" + Me + "/", bob.Got("#InviteParty_Request"));

        // Bob answers with character 2, so slot 1 shows Character2(Clone).
        bob.Tell("#InviteParty_Reply/20001/Bob/2");
        string[] reply = bob.Got("#InviteParty_TeamReply").Split('/');
        // Fields 1 to 3 of the team reply are True, the team id and the team channel.
        Assert.Equal(new[] { "True", PlayerInformation.MyTeamID, PlayerInformation.MyTeamChannel }, reply.Skip(1).Take(3));
        Assert.Equal("Bob", Slots[1].playerName);
        Assert.Equal("Character2(Clone)", Character(1));

        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerReady/20001/Bob");
        Assert.True(Slots[1].isReady);
        // The fast match button stays hidden while the player is not ready, even with Bob ready.
        Assert.False(Field<GameObject>(Find<GamePartyMenu>(), "fastMatch_Team_Button").activeSelf);
        Tap(Find<GamePartyMenu>().Ready);
        // The player's ready goes out on the team channel Bob is on.
        Assert.Equal(PlayerInformation.MyTeamChannel + ": #Party_PlayerReady/" + Me + "/Ann", bob.Got(PlayerInformation.MyTeamChannel));
        Assert.True(Field<GameObject>(Find<GamePartyMenu>(), "fastMatch_Team_Button").activeSelf);
        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerChangeCharacter/20001/1");
        Assert.Equal("Character1(Clone)", Character(1));

        Find<GameMainMenu>().FastMatch_FourPlayerPerTeamMode();
        Wait(3);
        Assert.Equal("WaittingRoom", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The fast match reserves Bob's id in the room's expected users.
        Assert.Equal(new[] { "20001" }, PhotonNetwork.room.ExpectedUsers);
    }

    [Fact]
    public void LeaderAnswersInviteRepliesAndKeepsReadyStatesWhenSomeoneJoins()
    {
        Start();
        User bob = new User("20001"), dan = new User("20003");
        BefriendedBy(bob, "Bob");
        Find<FriendsListMenu>().OpenMenu();
        Wait(0.5f);
        bob.Tell("#InviteParty_Reply/20001/Bob/1");
        // A reply when no party exists gets Null in place of True.
        Assert.StartsWith("#InviteParty_TeamReply/Null/", bob.Got("#InviteParty_TeamReply"));   // no party yet

        Tap(Find<FriendInfoUI>().InviteParty);
        bob.Tell("#InviteParty_Reply/20001/Bob/1");
        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerReady/20001/Bob");
        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerChangeCharacter/20001/2");
        dan.Tell("#InviteParty_Reply/20003/Dan/0");
        // Dan's team reply lists Bob as ready with character 2, as set over the channel before
        // Dan's reply.
        Assert.EndsWith(",20001|Bob|True|2,20003|Dan|False|0", dan.Got("#InviteParty_TeamReply"));
        Assert.True(Slots[1].isReady);
        Assert.Equal("Character2(Clone)", Character(1));

        new User("20004").Tell("#InviteParty_Reply/20004/Eve/0");
        User fay = new User("20005");
        fay.Tell("#InviteParty_Reply/20005/Fay/0");
        // Eve makes the fourth member, so Fay's reply gets Full and the team stays at 4.
        Assert.StartsWith("#InviteParty_TeamReply/Full/", fay.Got("#InviteParty_TeamReply"));
        Assert.Equal(4, TeamInfosManager.myTeamInfo.teammateInfoList.Count);
    }

    [Fact]
    public void MemberSeesTheLeadersReadyAndFollowsItIntoItsRoom()
    {
        Start();
        User bob = new User("20001");
        JoinPartyOf(bob, "Bob", "20001T");
        Assert.True(Field<GameObject>(Find<GamePartyMenu>(), "leaveParty_Button").activeSelf);
        Assert.Equal("Bob", Slots[1].playerName);

        bob.Say("20001T", "#Party_PlayerReady/20001/Bob");
        Assert.True(Slots[1].isReady);
        Tap(Find<GamePartyMenu>().Ready);
        Assert.Equal("20001T: #Party_PlayerReady/" + Me + "/Ann", bob.Got("20001T"));

        // Bob's client creates a room named leader id/1/RoomVersion, and the player joins it
        // within 4 s.
        PhotonServer.CreateRoom(PhotonServer.AddPlayer("Bob", "20001"), "20001/1/" + PlayerInformation.RoomVersion);
        Wait(4);
        Assert.Equal("WaittingRoom", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("20001/1/" + PlayerInformation.RoomVersion, PhotonNetwork.room.Name);
    }

    [Fact]
    public void ABatchOfChannelMessagesIsReadToItsEndPastACommand()
    {
        Start();
        User bob = new User("20001");
        JoinPartyOf(bob, "Bob", "20001T");
        // The chat service hands over what came on a channel together, as one batch.
        ChatHandler.Instance.OnGetMessages("20001T", new[] { "20001", "20001" },
            new object[] { "#Party_PlayerReady/20001/Bob", "#Message|Bob|20001|20001T|ready" });
        // Both messages in the batch are handled: the ready flag from the first and the chat line
        // from the second.
        Assert.True(Slots[1].isReady);
        Assert.EndsWith("Bob：[ffffff]ready", ChatText);
    }

    [Fact]
    public void LeaversSlotsHideAndTheSecondTakesOverFromALeavingLeader()
    {
        Start();
        User bob = new User("20001"), dan = new User("20003");
        JoinPartyOf(bob, "Bob", "20001T", ",20003|Dan|False|2");
        Assert.Equal(new[] { "Bob", "Dan" }, new[] { Slots[1].playerName, Slots[2].playerName });

        dan.Say("20001T", "#LeaveParty/20003/Dan");
        Assert.False(Slots[2].gameObject.activeSelf);
        Assert.True(TeamInfosManager.IsMyTeam("20003"));              // only the leader removes a member who leaves
        bob.Say("20001T", "#LeaveParty/20001/Bob");
        Assert.False(Slots[1].gameObject.activeSelf);
        Assert.True(TeamInfosManager.IsLeader(Me));
        // With Bob gone the player leads and publishes the new member list on the team channel:
        // the player, then Dan with character 2. Dan gets it because his Say subscribed him.
        Assert.Equal("20001T: #SyncTeamPlayerList/" + Me + "|Ann|False|0,20003|Dan|False|2", dan.Got("20001T: #Sync"));
    }

    // A fast match of the 4-player mode alone: the waiting room, with its room channel.
    static string WaittingRoomAlone()
    {
        Start();
        Find<GameMainMenu>().FastMatch_FourPlayerPerTeamMode();
        Wait(3);
        Assert.Equal("WaittingRoom", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The room name doubles as the room's chat channel.
        return PhotonNetwork.room.Name;
    }

    [Fact]
    public void InTheWaittingRoomAPlayerAloneAsksToJoinAPartyThatNeedsPlayers()
    {
        string room = WaittingRoomAlone();
        User bob = new User("20001");
        bob.Say(room, "#Party_NeedPlayer/20001");
        // The player answers Bob's need on the room channel by asking to join with character 0.
        Assert.Equal("#JoinParty_Request/" + Me + "/Ann/0", bob.Got("#JoinParty_Request"));
        bob.Tell("#JoinParty_Reply/20001T/20001T/20001|Bob|False|1," + Me + "|Ann|False|0");
        Assert.Equal("20001T", PlayerInformation.MyTeamID);
        Wait(10);
        Assert.Equal("20001T", PlayerInformation.MyTeamID);           // no own team made
        Assert.True(TeamInfosManager.IsLeader("20001"));
    }

    [Fact]
    public void InTheWaittingRoomAPlayerStillAloneMakesAPartyAndTakesWhoAsks()
    {
        string room = WaittingRoomAlone();
        User bob = new User("20001");
        bob.client.Subscribe(new[] { room });
        // Bob only subscribes and never publishes. After 11 s still alone, the player leads and
        // announces on the room channel.
        Wait(11);
        Assert.True(TeamInfosManager.IsLeader(Me));
        Assert.Equal(room + ": #Party_NeedPlayer/" + Me, bob.Got(room + ":"));
        bob.Tell("#JoinParty_Request/20001/Bob/1");
        // The reply lists the player first, then Bob with his character 1.
        Assert.Equal("#JoinParty_Reply/" + PlayerInformation.MyTeamID + "/" + PlayerInformation.MyTeamChannel + "/" + Me + "|Ann|False|0,20001|Bob|False|1",
            bob.Got("#JoinParty_Reply"));
    }

    // ---------------------------------------------------------------- J6 Friends

    static T Inactive<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T), true); }

    // The rows of a list (friends: "name status"; last teammates: "name").
    static string[] Rows(Transform root)
    {
        // Each row is its labels' texts joined by spaces, e.g. "Bob 在线" for name and status.
        return Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i))
            .Select(r => string.Join(" ", r.GetComponentsInChildren<UILabel>().Select(l => l.text))).ToArray();
    }

    [Fact]
    public void FriendRequestedByIDOrAcceptedIsListedBothSidesSortedByStatusAndRemovable()
    {
        Start();
        User bob = new User("20001"), carol = new User("20002"), dan = new User("20003");
        Inactive<LastTeammateMenu>().FriendRequests("20001");
        Assert.Equal("已发送好友申请，请等待对方回复", Message);
        Assert.Equal("#FriendRequests/" + Me + "/Ann", bob.Got("#FriendRequests"));
        bob.Tell("#FriendReply/True/20001/Bob");
        Assert.Equal("20001 已成为你的好友", Message);
        BefriendedBy(dan, "Dan");
        BefriendedBy(carol, "Carol");
        Assert.Equal("#FriendReply/True/" + Me + "/Ann", carol.Got("#FriendReply"));

        // Carol is set to playing and Dan disconnects, so the three rows show online, playing and
        // offline.
        carol.client.SetOnlineStatus(ChatUserStatus.Playing);
        dan.client.Disconnect();
        Find<FriendsListMenu>().OpenMenu();
        Wait(0.5f);
        Transform list = Field<Transform>(Find<FriendsListMenu>(), "friendListRoot");
        Assert.Equal(new[] { "Bob 在线", "Carol 游戏中", "Dan 离线" }, Rows(list));

        // Removes the second row, Carol. The saved FriendList is id/name pairs split by
        // semicolons.
        list.GetChild(1).GetComponent<FriendInfoUI>().RemoveFriend();
        Wait(0.5f);
        Assert.Equal(new[] { "Bob 在线", "Dan 离线" }, Rows(list));
        Assert.Equal("20001/Bob;20003/Dan", PlayerPrefs.GetString("FriendList"));
    }

    [Fact]
    public void FriendRequestRefusedForAnEmptyIDAFriendOrTooSoonAndARefusedRequestAddsNoOne()
    {
        Start();
        User bob = new User("20001"), carol = new User("20002");
        BefriendedBy(bob, "Bob");
        LastTeammateMenu menu = Inactive<LastTeammateMenu>();
        menu.FriendRequests("");
        Assert.Equal("ID不能为空", Message);
        Wait(1);
        menu.FriendRequests("20001");
        Assert.Equal("该ID已经是你的好友了", Message);
        Wait(1);
        // One-second waits separate the earlier tries, but these two calls have none between them.
        // The second is refused, so Carol gets one request.
        menu.FriendRequests("20002");
        menu.FriendRequests("20002");
        Assert.Equal("请勿频繁操作", Message);
        Assert.Single(carol.Got(), m => m.StartsWith("#FriendRequests"));

        carol.Tell("#FriendRequests/20002/Carol");
        Tap(Find<RequestsWindowsManager>().Refuse);
        Assert.Equal("#FriendReply/False/" + Me + "/Ann", carol.Got("#FriendReply"));
        // A refused request adds no one, so the friend list holds only Bob.
        Assert.Equal(new[] { "20001" }, ChatHandler.Instance.GetFriendList().Select(f => f.Id));
    }

    [Fact]
    public void LastTeammatesAreListedNewestFirstAndCanBeAskedToBeFriends()
    {
        Start();
        User dan = new User("20003");
        PlayerInformation.LastTeammate = "20001|Bob";
        PlayerInformation.LastTeammate = "20003|Dan";
        // Bob is set a second time after Dan, yet the list expected below has Dan ahead of Bob and
        // Bob only once.
        PlayerInformation.LastTeammate = "20001|Bob";
        LastTeammateMenu menu = Inactive<LastTeammateMenu>();
        menu.OpenMenu();
        Wait(0.5f);
        Transform list = Field<Transform>(menu, "lastTeammateListRoot");
        Assert.Equal(new[] { "Dan", "Bob" }, Rows(list));
        // Adding row 0, Dan, sends him a friend request from the player.
        list.GetChild(0).GetComponent<LastTeammateInfoUI>().AddFriend();
        Assert.Equal("#FriendRequests/" + Me + "/Ann", dan.Got("#FriendRequests"));
    }

    // ---------------------------------------------------------------- J7 Chat

    [Fact]
    public void PublicPrivateAndTeamMessagesShowWithTheSendersNameBothWays()
    {
        Start();
        User bob = new User("20001"), carol = new User("20002");
        // Public messages on the MainMenu channel leave the team field empty. The chat window
        // shows the name, a full-width colon and [ffffff] before the text.
        carol.Say("MainMenu", "#Message|Carol|20002||hello all");
        Assert.EndsWith("Carol：[ffffff]hello all", ChatText);

        BefriendedBy(bob, "Bob");
        Find<FriendsListMenu>().OpenMenu();
        Wait(0.5f);
        Tap(() => Find<FriendInfoUI>().SendChat("hi Bob"));
        Assert.Equal("#Message|Ann|" + Me + "||hi Bob", bob.Got("#Message"));
        // Own private lines get the 我 (me) prefix, and incoming ones get 悄悄话 (whisper).
        Assert.EndsWith("[我]Ann：[ffffff]hi Bob", ChatText);
        bob.Tell("#Message|Bob|20001||hi Ann");
        Assert.EndsWith("[悄悄话]Bob：[ffffff]hi Ann", ChatText);

        JoinPartyOf(bob, "Bob", "20001T");
        bob.Say("20001T", "#Message|Bob|20001|20001T|team up");
        Assert.EndsWith("Bob：[ffffff]team up", ChatText);
        ChatMenu chat = Find<ChatMenu>();
        // The input is filled as if typed, and it must be empty after sending.
        Field<UIInput>(chat, "uiInput").value = "ready";
        Tap(() => chat.SendChat("ready"));
        Assert.Equal("20001T: #Message|Ann|" + Me + "|20001T|ready", bob.Got("20001T"));
        Assert.EndsWith("Ann：[ffffff]ready", ChatText);
        Assert.Equal("", Field<UIInput>(chat, "uiInput").value);
    }

    [Fact]
    public void BlockedTextIsReplacedBeforeItIsSent()
    {
        Start();
        User bob = new User("20001");
        BefriendedBy(bob, "Bob");
        Find<FriendsListMenu>().OpenMenu();
        Wait(0.5f);
        Tap(() => Find<FriendInfoUI>().SendChat("you BASTARD"));
        // Blocked text is replaced as a whole by 喵喵喵?, both here in a private message and in the
        // team message below.
        Assert.Equal("#Message|Ann|" + Me + "||喵喵喵?", bob.Got("#Message"));
        JoinPartyOf(bob, "Bob", "20001T");
        // Bob has not spoken on the team channel, so he subscribes to get the player's message.
        bob.client.Subscribe(new[] { "20001T" });
        ChatMenu chat = Find<ChatMenu>();
        Field<UIInput>(chat, "uiInput").value = "傻 逼";
        Tap(() => chat.SendChat("傻 逼"));
        Assert.Equal("20001T: #Message|Ann|" + Me + "|20001T|喵喵喵?", bob.Got("20001T"));
    }

    [Fact]
    public void InTheWaittingRoomOnlyTeammatesMessagesShow()
    {
        string room = WaittingRoomAlone();
        User bob = new User("20001"), carol = new User("20002");
        bob.Say(room, "#Party_NeedPlayer/20001");
        bob.Tell("#JoinParty_Reply/20001T/20001T/20001|Bob|False|1," + Me + "|Ann|False|0");
        carol.Say(room, "#Message|Carol|20002|20002T|hello room");
        bob.Say("20001T", "#Message|Bob|20001|20001T|hello team");
        // Equal, not EndsWith: Carol's room message from another team adds no line, and Bob's team
        // line shows in the 549EFBFF colour.
        Assert.Equal("[549EFBFF]Bob：[ffffff]hello team", ChatText);
    }

    [Fact]
    public void ShortcutMessageInTheBigWorldGoesToTheRoom()
    {
        Start();
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        string room = PhotonNetwork.room.Name;
        User bob = new User("20001");
        bob.client.Subscribe(new[] { room });
        // Forcing the countdown starts the single-player match at once, and 10 s later the big
        // world is loaded.
        Find<GameStartCountdown>().ForceStart();
        Wait(10);
        Assert.Equal("BigWorld", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Tap(Find<GameItemButtonCenter>().Attack);
        // The Attack tap sends the shortcut line to the room channel with the player's team id.
        Assert.Equal(room + ": #Message|Ann|" + Me + "|" + PlayerInformation.MyTeamID + "|发现敌人！", bob.Got(room));
        Assert.EndsWith("Ann：[ffffff]发现敌人！", ChatText);
    }
}
