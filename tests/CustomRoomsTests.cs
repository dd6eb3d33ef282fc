/*
 * Tests the custom-room flow. Start saves a friend list in PlayerPrefs before MainMenu loads and
 * then opens the create-room menu. The tests type into its name input, create or join rooms, and
 * check the scene, the room's name and custom properties, and the cooldown on the public/private
 * switch.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J4 Custom rooms: the create-room menu (3 friends, name checked), a custom room made or joined by name, its public/private switch.
public class CustomRoomsTests : GameTest
{
    /// <summary>
    /// Friends are "id/name" pairs separated by semicolons; three of them open the menu, two leave
    /// it closed.
    /// </summary>
    void Start(string friends)
    {
        PlayerPrefs.SetString("FriendList", friends);
        Load("MainMenu");
        Wait(6);
        Menu().OpenMenu();
        Engine.RunFrames(1);
    }

    /// <summary>
    /// Passing true also finds the menu while its object is inactive, so the fewer-friends test can
    /// see that it stayed closed.
    /// </summary>
    static CreateRoomMenu Menu() { return (CreateRoomMenu)Object.FindObjectOfType(typeof(CreateRoomMenu), true); }

    static UIInput RoomNameInput() { return (UIInput)Blanks.Get(Menu(), "roomName_UIInput"); }

    [Fact]
    public void ThreeFriendsUnlockACustomRoomThatIsMadeJoinedAndSwitchedPublic()
    {
        Start("20001/Ann;20002/Bob;20003/Cid");
        Assert.True(Menu().gameObject.activeSelf);
        // The input starts with the player's own ID, 10000, which is also stored as the room's
        // CreaterName.
        Assert.Equal("10000", RoomNameInput().value);
        RoomNameInput().value = "Fun";
        Menu().CreateRoom();
        Wait(5);
        Assert.Equal("WaittingRoom", SceneManager.GetActiveScene().name);
        Room room = PhotonNetwork.room;
        // The room's name is the typed name, then a number, then 1.
        Assert.Matches("^Fun/[0-9]+/1$", room.Name);
        Assert.Equal(true, room.CustomProperties["IsCustomRoom"]);
        Assert.Equal(true, room.CustomProperties["IsSingle"]);
        Assert.Equal("10000", room.CustomProperties["CreaterName"]);

        PublicRoomButtons buttons = (PublicRoomButtons)Object.FindObjectOfType(typeof(PublicRoomButtons), true);
        Assert.True(buttons.gameObject.activeSelf);
        buttons.RoomSwitch();
        Assert.Equal(true, room.CustomProperties["IsPublic"]);
        // A second switch within three seconds is ignored; after the three-second wait the next
        // switch makes the room private again.
        buttons.RoomSwitch();                               // within 3 s: ignored
        Assert.Equal(true, room.CustomProperties["IsPublic"]);
        Wait(3);
        buttons.RoomSwitch();
        Assert.Equal(false, room.CustomProperties["IsPublic"]);
    }

    [Fact]
    public void FewerThanThreeFriendsGetTheUnlockMessage()
    {
        Start("20001/Ann;20002/Bob");
        Assert.False(Menu().gameObject.activeSelf);
        Assert.Contains("好友达到3个或以上解锁房间功能", Screen());
    }

    [Fact]
    public void ABlockedRoomNameIsRefused()
    {
        Start("20001/Ann;20002/Bob;20003/Cid");
        RoomNameInput().value = "big shit room";
        Menu().CreateRoom();
        Wait(2);
        Assert.Contains("房间名含有敏感词", Screen());
        // The refused name never reaches the server, so no room exists there.
        Assert.Empty(PhotonServer.rooms);
    }

    [Fact]
    public void AnotherPlayersCustomRoomIsJoinedByName()
    {
        Start("");
        // Another player's room, with a name in the same name/number/1 form, marked custom and
        // single.
        PhotonServer.CreateRoom(PhotonServer.AddPlayer("20001"), "Ann/1/1", new RoomOptions { maxPlayers = 40,
            CustomRoomProperties = new Hashtable { { "IsCustomRoom", true }, { "IsSingle", true } } });
        Find<GameMainMenu>().JoinRoom("Ann/1/1");
        Wait(2);
        Assert.Equal("WaittingRoom", SceneManager.GetActiveScene().name);
        // Two players: the owner and us. The public buttons stay hidden because we are not the
        // master.
        Assert.Equal(2, PhotonNetwork.room.PlayerCount);
        Assert.False(((PublicRoomButtons)Object.FindObjectOfType(typeof(PublicRoomButtons), true)).gameObject.activeSelf);    // not the master
    }

    [Fact]
    public void JoiningAMissingRoomByNameGivesUpAfterFiveRetries()
    {
        Start("");
        Find<GameMainMenu>().JoinRoom("Gone/1/1");
        // Thirty seconds is enough for the five retries; after them the game stays in MainMenu and
        // shows the join failure.
        Wait(30);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Contains("加入房间失败", Screen());
    }
}
