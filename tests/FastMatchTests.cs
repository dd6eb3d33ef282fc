/*
 * Covers fast match from the main menu. The constructor loads MainMenu and waits for it. OtherRoom
 * puts other players' rooms on PhotonServer with the lobby properties that fast match filters on.
 * Each test then checks which room ends up joined or created and that the waiting room loads.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using Xunit;

// J3 Fast match: no fitting room → one is made and joined; a fitting room of another player → joined; a failed join is retried.
public class FastMatchTests : GameTest
{
    public FastMatchTests()
    {
        Load("MainMenu");
        Wait(6);
    }

    // Another player's room with the lobby properties the game's fast match reads.
    static void OtherRoom(string owner, string name, bool single, bool custom, byte max = 40)
    {
        // Both properties are listed for the lobby so the match can read them before joining; a
        // max of 1 with the owner already inside makes the room full.
        PhotonServer.CreateRoom(PhotonServer.AddPlayer(owner), name, new RoomOptions { maxPlayers = max,
            CustomRoomProperties = new Hashtable { { "IsSingle", single }, { "IsCustomRoom", custom } },
            CustomRoomPropertiesForLobby = new[] { "IsSingle", "IsCustomRoom" } });
    }

    [Fact]
    public void SingleWithNoRoomCreatesOneAndLoadsTheWaitingRoom()
    {
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(2);
        Assert.Equal("WaittingRoom", SceneManager.GetActiveScene().name);
        Room room = PhotonNetwork.room;
        Assert.Same(room, PhotonServer.rooms.Single());
        // Our own ID 10000 starts the name, and the last part, 1, is the room version that the
        // team-mode test treats as current.
        Assert.Matches("^10000/[0-9]+/1$", room.Name);
        Assert.Equal(40, room.MaxPlayers);
        Assert.Equal(true, room.CustomProperties["IsSingle"]);
        Assert.Equal(false, room.CustomProperties["IsCustomRoom"]);
    }

    [Fact]
    public void TeamModeJoinsTheOnlyFittingRoomOfAnotherPlayer()
    {
        // Only room E is version 1, neither custom nor single, and not full, so team mode must
        // pick it; five rooms on the server shows that no new room was made.
        OtherRoom("A", "20001/1/2", false, false);          // other room version
        OtherRoom("B", "20002/1/1", false, true);           // custom
        OtherRoom("C", "20003/1/1", true, false);           // single
        OtherRoom("D", "20004/1/1", false, false, 1);       // full
        OtherRoom("E", "20005/1/1", false, false);
        Find<GameMainMenu>().FastMatch_FourPlayerPerTeamMode();
        Wait(2);
        Assert.Equal("WaittingRoom", SceneManager.GetActiveScene().name);
        Assert.Equal("20005/1/1", PhotonNetwork.room.Name);
        Assert.Equal(5, PhotonServer.rooms.Count);
    }

    [Fact]
    public void AFailedJoinIsRetriedUntilTheRoomLetsItIn()
    {
        OtherRoom("E", "20005/1/1", true, false);
        // While the room is closed every join fails and the game stays in MainMenu; once it is
        // reopened, a retry gets in without a new room being made.
        PhotonServer.FindRoom("20005/1/1").IsOpen = false;
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(5);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        PhotonServer.FindRoom("20005/1/1").IsOpen = true;
        Wait(5);
        Assert.Equal("20005/1/1", PhotonNetwork.room.Name);
        Assert.Equal("WaittingRoom", SceneManager.GetActiveScene().name);
    }
}
