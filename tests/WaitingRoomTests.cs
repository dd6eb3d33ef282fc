/*
 * Runs the waiting room from a fast single match to the BigWorld scene, with further players and
 * rooms made on the Photon test server. The constructor loads the main menu, waits for the start
 * and sets English, so the "Players not enough" text matches. The tests cover a lone player's
 * forced start, a second player starting and stopping the countdown, and a non-master asking the
 * master to start. They also cover the game timer synced from the master's time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J13 Waiting room and start: own Human, "Players not enough" while alone, ForceStart or a second player → countdown → "BigWorld".
public class WaitingRoomTests : GameTest
{
    public WaitingRoomTests()
    {
        Load("MainMenu");
        Wait(6);
        Localization.language = "English";
    }

    static string Scene() { return SceneManager.GetActiveScene().name; }

    [Fact]
    public void AloneTheOwnHumanWaitsUntilForceStartCountsDownToTheBigWorld()
    {
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(10);
        Assert.Equal("WaittingRoom", Scene());
        // Exactly one Human exists, and it belongs to this client.
        Assert.True(Object.FindObjectsOfType<Human>().Single().photonView.isMine);
        Assert.Contains("Players not enough(2Player)", Screen());

        Find<GameStartCountdown>().ForceStart();
        Wait(2);
        Assert.Contains("秒后游戏正式开始", Screen());
        Wait(4);
        Assert.Equal("BigWorld", Scene());
        Assert.False(PhotonNetwork.room.IsOpen);            // CloseRoom
        Assert.False(PhotonNetwork.room.IsVisible);
    }

    [Fact]
    public void ASecondPlayerStartsTheCountdownAndLeavingStopsIt()
    {
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(6);
        PhotonPlayer bob = PhotonServer.AddPlayer("20001");
        // A joining player starts the countdown. The pattern accepts 50–59 seconds left, which
        // allows for the time the join and the wait take.
        PhotonServer.JoinRoom(bob, PhotonNetwork.room.Name);
        Wait(3);
        Assert.Matches("5[0-9]秒后游戏正式开始", Screen());
        // The countdown start also reaches the other player.
        Assert.Contains(PhotonServer.Received(bob), m => m.methodName == "StartCountDown");
        PhotonServer.LeaveRoom(bob);
        Wait(2);
        Assert.Contains("Players not enough(2Player)", Screen());

        PhotonServer.JoinRoom(bob, PhotonNetwork.room.Name);
        // After 52 s the room must already be hidden, and 10 s later the scene has changed.
        Wait(52);
        Assert.False(PhotonNetwork.room.IsVisible);         // hidden from the lobby for the last 10 s
        Wait(10);
        Assert.Equal("BigWorld", Scene());
        Assert.Contains(PhotonServer.Received(bob), m => m.methodName == "LoadBigWorld");
    }

    [Fact]
    public void NotTheMasterForceStartAsksTheMasterAndItsLoadBigWorldIsFollowed()
    {
        PhotonPlayer ann = PhotonServer.AddPlayer("20001");
        // The other player's room is made first with the properties a single fast match looks for.
        // This client then joins it instead of making its own, leaving the other player as master.
        PhotonServer.CreateRoom(ann, "20001/1/1", new RoomOptions { maxPlayers = 40, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable {
            { "IsSingle", true }, { "IsCustomRoom", false } }, CustomRoomPropertiesForLobby = new[] { "IsSingle", "IsCustomRoom" } });
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(6);
        Assert.Contains("Players not enough(2Player)", Screen());   // only the master counts
        GameStartCountdown countdown = Find<GameStartCountdown>();
        countdown.ForceStart();
        Wait(1);
        // ForceStart from a non-master only asks the master by RPC. The scene changes when the
        // master's LoadBigWorld arrives.
        Assert.Contains(PhotonServer.Received(ann), m => m.methodName == "ForceStart_MasterClient");
        PhotonServer.RPC(ann, countdown.photonView.viewID, "LoadBigWorld");
        Wait(2);
        Assert.Equal("BigWorld", Scene());
    }

    // A client's game time starts from the master's, near zero: its own clock a little behind the master's (the time
    // reaching it after its clock is fixed, or before, for its delayed sync), or the master's just before it wraps round.
    [Theory]
    [InlineData(1.0, 5f, false)]
    [InlineData(8.0, 0f, false)]
    [InlineData(0.0, 5f, true)]
    public void AClientsGameTimeStartsFromTheMastersClock(double masterAhead, float wait, bool wrap)
    {
        PhotonPlayer ann = PhotonServer.AddPlayer("20001");
        PhotonServer.CreateRoom(ann, "20001/1/1", new RoomOptions { maxPlayers = 40, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable {
            { "IsSingle", true }, { "IsCustomRoom", false } }, CustomRoomPropertiesForLobby = new[] { "IsSingle", "IsCustomRoom" } });
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(1);
        Assert.Equal("WaittingRoom", Scene());
        Wait(wait);
        GameSyncTimer timer = Find<GameSyncTimer>();
        // The rows cover a master 1 s ahead sent after 5 s, a master 8 s ahead sent at once, and
        // 4294967.0 sent after 5 s. In each case the timer must read 0..60 s five seconds later.
        PhotonServer.RPC(ann, timer.photonView.viewID, "RPCSyncNetworkTime", wrap ? 4294967.0 : PhotonNetwork.time + masterAhead);
        Wait(5);
        Assert.InRange(timer.totalPassTime, 0, 60);
    }
}
