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
            client = new ChatClient(this);
            client.Connect("app", "1", new AuthenticationValues(id));
            client.Service();
        }

        public void Tell(string text) { client.SendPrivateMessage(Me, text); Wait(0.5f); }
        public void Say(string channel, string text) { client.Subscribe(new[] { channel }); client.PublishMessage(channel, text); Wait(0.5f); }
        public List<string> Got() { client.Service(); return got; }
        public string Got(string start) { return Got().LastOrDefault(m => m.StartsWith(start)); }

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
    }

    static T Field<T>(Object o, string name) { return (T)Blanks.Get(o, name); }
    static GameObject[] Players { get { return Field<GameObject[]>(Find<GamePartyMenu>(), "players"); } }
    static TeammateInfoUI[] Slots { get { return Field<TeammateInfoUI[]>(Find<GamePartyMenu>(), "teammateInfoUIs"); } }
    static string Character(int slot) { return Players[slot].transform.GetChild(0).name; }
    static string ChatText { get { return Field<UILabel>(Find<ChatWindow>(), "chatMessage_UILabel").text; } }

    static void Tap(System.Action tap) { tap(); Wait(0.5f); }

    // A friend request from the user, accepted by the player.
    static void BefriendedBy(User user, string name)
    {
        user.Tell("#FriendRequests/" + user.id + "/" + name);
        Tap(Find<RequestsWindowsManager>().Accept);
    }

    // The user invites the player into its party (the user leads); the player accepts and gets the team.
    static void JoinPartyOf(User leader, string name, string team, string others = "")
    {
        leader.Tell("#InviteParty_Request/" + leader.id + "/" + name + "/" + leader.id + "/" + leader.id);
        Assert.Contains(name + "(" + leader.id + ") 邀请你加入队伍", Screen());
        Tap(Find<RequestsWindowsManager>().Accept);
        Assert.Equal("#InviteParty_Reply/" + Me + "/" + PlayerInformation.MyName + "/0", leader.Got("#InviteParty_Reply"));
        leader.Tell("#InviteParty_TeamReply/True/" + team + "/" + team + "/" + leader.id + "|" + name + "|False|1," + Me + "|" + Me + "|False|0" + others);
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
        Assert.StartsWith("#InviteParty_Request/" + Me + "/", bob.Got("#InviteParty_Request"));

        bob.Tell("#InviteParty_Reply/20001/Bob/2");
        string[] reply = bob.Got("#InviteParty_TeamReply").Split('/');
        Assert.Equal(new[] { "True", PlayerInformation.MyTeamID, PlayerInformation.MyTeamChannel }, reply.Skip(1).Take(3));
        Assert.Equal("Bob", Slots[1].playerName);
        Assert.Equal("Character2(Clone)", Character(1));

        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerReady/20001/Bob");
        Assert.True(Slots[1].isReady);
        Assert.False(Field<GameObject>(Find<GamePartyMenu>(), "fastMatch_Team_Button").activeSelf);
        Tap(Find<GamePartyMenu>().Ready);
        Assert.Equal(PlayerInformation.MyTeamChannel + ": #Party_PlayerReady/" + Me + "/" + PlayerInformation.MyName, bob.Got(PlayerInformation.MyTeamChannel));
        Assert.True(Field<GameObject>(Find<GamePartyMenu>(), "fastMatch_Team_Button").activeSelf);
        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerChangeCharacter/20001/1");
        Assert.Equal("Character1(Clone)", Character(1));

        Find<GameMainMenu>().FastMatch_FourPlayerPerTeamMode();
        Wait(3);
        Assert.Equal("WaittingRoom", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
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
        Assert.StartsWith("#InviteParty_TeamReply/Null/", bob.Got("#InviteParty_TeamReply"));   // no party yet

        Tap(Find<FriendInfoUI>().InviteParty);
        bob.Tell("#InviteParty_Reply/20001/Bob/1");
        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerReady/20001/Bob");
        bob.Say(PlayerInformation.MyTeamChannel, "#Party_PlayerChangeCharacter/20001/2");
        dan.Tell("#InviteParty_Reply/20003/Dan/0");
        Assert.EndsWith(",20001|Bob|True|2,20003|Dan|False|0", dan.Got("#InviteParty_TeamReply"));
        Assert.True(Slots[1].isReady);
        Assert.Equal("Character2(Clone)", Character(1));

        new User("20004").Tell("#InviteParty_Reply/20004/Eve/0");
        User fay = new User("20005");
        fay.Tell("#InviteParty_Reply/20005/Fay/0");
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
        Assert.Equal("20001T: #Party_PlayerReady/" + Me + "/" + PlayerInformation.MyName, bob.Got("20001T"));

        PhotonServer.CreateRoom(PhotonServer.AddPlayer("Bob", "20001"), "20001/1/" + PlayerInformation.RoomVersion);
        Wait(4);
        Assert.Equal("WaittingRoom", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("20001/1/" + PlayerInformation.RoomVersion, PhotonNetwork.room.Name);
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
        Assert.Equal("20001T: #SyncTeamPlayerList/" + Me + "|" + Me + "|False|0,20003|Dan|False|2", dan.Got("20001T: #Sync"));
    }
}
