/*
 * Plays short matches against one other player, Bob, joined on PhotonServer. StartMatchAgainstBob
 * takes the match into BigWorld and places Bob's human. BobDies and BobKillsMe send the Die RPC as
 * Bob, so the game handles the death as it would from the network. The tests check the result
 * screen, the money and saved stats, leaving the room, and the screenshot handed to ShareSystem.
 * bob and bobHuman are set by StartMatchAgainstBob and must be set before either death helper
 * runs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J22 Game end, J27 Screenshots and sharing: a one-to-one match against another player on the stand-in server.
public class GameEndShareTests : GameTest
{
    PhotonPlayer bob;
    int bobHuman;

    // MainMenu → a room (fast match, or a custom room) → Bob joins → ForceStart → BigWorld, where Bob's human lands too.
    void StartMatchAgainstBob(bool customRoom = false)
    {
        Load("MainMenu");
        Wait(5);
        if (customRoom) Find<GameMainMenu>().CreateCustomRoom("Mine");
        else Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        bob = PhotonServer.AddPlayer("Bob");
        PhotonServer.JoinRoom(bob, PhotonNetwork.room.Name);
        Find<GameStartCountdown>().ForceStart();
        Wait(15);
        // Bombing is turned off so that only the deaths the tests send end the match during the
        // long wait.
        Find<BombingSystem>().enabled = false;
        bobHuman = PhotonServer.Instantiate(bob, "Human", new Vector3(2000, 1, 2000), Quaternion.identity);
        // Bob's human gets the ID 20000, which BobKillsMe names as the killer; our own ID is
        // 10000.
        PhotonServer.RPC(bob, bobHuman, "SetIDAndName", "20000", "20000Team", "Bob");
        Wait(80);
    }

    /// <summary>
    /// Passing 10000, our own ID, as the killer counts the kill for us.
    /// </summary>
    void BobDies(string killer) { PhotonServer.RPC(bob, bobHuman, "Die", killer, (int)DeathCauses.AK47); Wait(1); }

    void BobKillsMe() { PhotonServer.RPC(bob, Find<Human>().photonView.viewID, "Die", "20000", (int)DeathCauses.AK47); Wait(5); }

    [Fact]
    public void KillingTheLastEnemyWinsThreeHundredThenBackToMainMenu()
    {
        StartMatchAgainstBob();
        int kills = PlayerInformation.totalKillsQuantity;
        BobDies("10000");
        Wait(6);
        Assert.Contains("幸存成功", Screen());
        // Money starts at 0 and is 301 after the one kill and the win.
        Assert.Equal(301, PlayerInformation.Money);
        Assert.Contains("301", Screen());
        Assert.Equal(kills + 1, PlayerPrefs.GetInt("TotalKillsQuantity"));
        Assert.Equal(1, PlayerInformation.TodayBestChiJiScore);
        // First place counts as a survival and as the best survive score, both 1.
        Assert.Equal(1, PlayerPrefs.GetInt("SurviveQuantity"));              // first place: a survival, and the best
        Assert.Equal(1, PlayerPrefs.GetInt("TheBestSurviveScore"));

        Find<GameManager>().Win2();
        Wait(5);
        Assert.Equal("1", ((UILabel)Blanks.Get(Find<GameOverMenu>(), "kill_UILabel")).text);
        // The winner's result screen has no rank text.
        Assert.DoesNotContain("名", Screen());
        Find<GameManager>().LeaveRoom();
        Wait(3);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DyingShowsRankKillsTimeAndMoneyAndKeepsTheStats()
    {
        StartMatchAgainstBob();
        BobKillsMe();
        string screen = Screen();
        // Two players, so dying first leaves us in 2nd place; the match time shows as
        // minutes:seconds on a line of its own.
        Assert.Contains("第2名", screen);
        Assert.Matches(@"\n\d+:\d\d\n", screen);
        GameOverMenu over = Find<GameOverMenu>();
        Assert.Equal("0", ((UILabel)Blanks.Get(over, "kill_UILabel")).text);
        Assert.Equal("0", ((UILabel)Blanks.Get(over, "getMoney_UILabel")).text);
        Assert.True(PlayerPrefs.HasKey("TotalKillsQuantity"));
        Assert.Equal(0, PlayerInformation.Money);
        Assert.Equal(GameState.End, GameManager.gameState);

        Find<GameManager>().LeaveRoom();
        Wait(3);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ACustomRoomWinPaysNothing()
    {
        StartMatchAgainstBob(true);
        BobDies("10000");
        Wait(6);
        Assert.Contains("幸存成功", Screen());
        // The same win in a custom room leaves the money at 0.
        Assert.Equal(0, PlayerInformation.Money);
    }

    [Fact]
    public void LeavingMidGameShowsTheLostConnectionResultButForceLeaveGoesStraightHome()
    {
        StartMatchAgainstBob();
        Find<GameManager>().LeaveRoom();
        Wait(1);
        // LeaveRoom during play shows the lost-connection result and stays in BigWorld; only
        // ForceLeaveRoom goes back to MainMenu.
        Assert.Contains("网络已断开", Screen());
        Assert.Equal("BigWorld", SceneManager.GetActiveScene().name);

        Find<GameManager>().ForceLeaveRoom();
        Wait(3);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheResultScreenshotIsTakenAndHandedToSharing()
    {
        // Deleted first so that the file existing afterwards proves this run wrote it.
        File.Delete("Screenshot.png");
        StartMatchAgainstBob();
        BobKillsMe();
        GameOverMenu over = Find<GameOverMenu>();
        over.ShareResult();
        // openWhenScreenshot is shown while the capture is taken; a second later it is hidden
        // again and closeWhenScreenshot is shown.
        Assert.True(((GameObject)Blanks.Get(over, "openWhenScreenshot")).activeSelf);
        Wait(1);
        Assert.True(File.Exists("Screenshot.png"));
        Assert.Equal("Screenshot.png", Find<ShareSystem>().lastSharedImage);
        Assert.False(((GameObject)Blanks.Get(over, "openWhenScreenshot")).activeSelf);
        Assert.True(((GameObject)Blanks.Get(over, "closeWhenScreenshot")).activeSelf);
    }
}
