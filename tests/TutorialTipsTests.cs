/*
 * Checks the menu's small helpers. Tutorial steps in the waiting room are shown once and never
 * again after a restart, and the tips cycle wraps in both directions. Buttons open addresses,
 * which the test environment records as "OpenURL:" lines in Printed. ToWaitingRoom reaches the
 * waiting room through a single fast match, where the tutorial and the rate window are found.
 */
using Xunit;

// J12 Tutorial, tips and small menus: GameTutorial, Tutorial, GameTips, RateWindow, GameMainMenu.MoreGames/UpdateGame,
// GameOptionsMenu's rating, Live.
public class TutorialTipsTests : MenuTest
{
    static void ToWaitingRoom()
    {
        StartMenu();
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
    }

    [Fact]
    public void TutorialStepsShowUntilFinishedThenNotAgain()
    {
        ToWaitingRoom();
        Assert.Contains("教程 1", Screen());
        // Closing a step brings up the next one, and closing the second step leaves no tutorial
        // text at all.
        Find<Tutorial>().CloseTutorial();
        Wait(1);
        Assert.Contains("教程 2", Screen());
        Assert.DoesNotContain("教程 1", Screen());
        Find<Tutorial>().CloseTutorial();
        Assert.DoesNotContain("教程", Screen());

        // After Restart the finished tutorial stays hidden, so its completion has to outlast the
        // restart.
        Restart();
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        Assert.Equal("WaittingRoom", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("教程", Screen());
    }

    [Fact]
    public void TipsCycleBothWays()
    {
        StartMenu();
        GameTips tips = Find<GameTips>();
        Assert.Contains("Tip 1", Screen());
        // Previous from tip 1 wraps to tip 3, so there are three tips. The two Next calls then go
        // 3 → 1 → 2.
        tips.Previous();
        Assert.Contains("Tip 3", Screen());
        tips.Next();
        tips.Next();
        Assert.Contains("Tip 2", Screen());
    }

    [Fact]
    public void RateMoreGamesUpdateAndLiveOpenTheirAddresses()
    {
        StartMenu();
        Find<GameMainMenu>().MoreGames();
        Find<GameMainMenu>().UpdateGame();
        Any<GameOptionsMenu>().GameRating();
        // The live message holds an address and a caption split at '|'. Only the caption is shown,
        // and LiveURL opens the address.
        Find<Live>().newLiveMessage = "http://live.example/1|Live now";
        Wait(3);
        Assert.Contains("Live now", Screen());
        Find<Live>().LiveURL();
        // The three addresses must be printed in this order: more games, then update, then rating.
        Assert.Contains("OpenURL: http://www.3839.com/a/71956.htm\nOpenURL: http://www.3839.com/a/88190.htm\nOpenURL: market://details?id=com.example.carsbattle", Printed);
        Assert.Contains("OpenURL: http://live.example/1", Printed);

        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        // The rate window is opened in the waiting room, and Rate opens the store address.
        Any<RateWindow>().OpenMenu();
        Find<RateWindow>().Rate();
        Assert.Contains("OpenURL: market://details?id=com.ixvatix.carsbattle", Printed);
    }
}
