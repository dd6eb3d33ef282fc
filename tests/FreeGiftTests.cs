/*
 * Tests free-gift timing against a clock the tests control. The web API's Clock returns the field
 * now, so a test moves time by changing now before a Restart or a pause broadcast. FreeGiftTimer,
 * the gift menus and the login-day counters all take their time from it.
 */
using System;
using UnityEngine;
using Xunit;

// J9 Free gift: FreeGiftTimer (network time from the web API), GameGiftMenu, GameOverMenu's countdown, TimeTools,
// the login-day counters.
public class FreeGiftTests : MenuTest
{
    DateTime now = new DateTime(2026, 3, 2, 10, 0, 0);

    /// <summary>
    /// Set in the constructor so the clock is in place before any StartMenu.
    /// </summary>
    public FreeGiftTests() { WebApiServer.Clock = () => now; }

    [Fact]
    public void DueGiftAddsItsMoneyAndShowsIt()
    {
        StartMenu();
        Assert.True(Find<FreeGiftTimer>().canGetGift);
        GameGiftMenu gift = Any<GameGiftMenu>();
        gift.OpenMenu();
        gift.GetGift();
        Wait(1);
        int money = PlayerInformation.Money;
        // The gift is a random amount; the test accepts 150 to 399 and needs it shown once with a
        // plus sign and once alone on a line.
        Assert.InRange(money, 150, 399);
        Assert.Contains("+" + money, Screen());
        Assert.Contains("\n" + money + "\n", "\n" + Screen() + "\n");
    }

    [Fact]
    public void GiftTakenAtGameOverStartsAThreeHourCountdownKeptOverARestart()
    {
        StartMenu();
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        Find<GameStartCountdown>().ForceStart();
        Wait(10);
        Find<GameManager>().GameOver();
        Wait(2);
        Assert.Contains("Get gift", Screen());
        Any<GameOverMenu>().GetFreeGift();
        Wait(1.5f);
        // Three hours less the 1.5 seconds waited shows as 2:59:58 or 2:59:59.
        Assert.Matches("\n2:59:5[89]\n", "\n" + Screen() + "\n");

        now = now.AddHours(1);
        Restart();
        FreeGiftTimer timer = Find<FreeGiftTimer>();
        // One hour passes across the restart, leaving about 7200 seconds of the three hours.
        Assert.InRange(timer.leftSecond, 7180, 7200);
        Assert.False(timer.canGetGift);
    }

    [Fact]
    public void BackFromAPauseTheCountdownTakesTheNewNetworkTime()
    {
        // A gift time equal to now starts the three-hour wait; after three hours are added, the
        // pause message makes the timer take the new network time and allow the gift.
        PlayerInformation.SetFreeGiftTime(now.ToString());
        StartMenu();
        FreeGiftTimer timer = Find<FreeGiftTimer>();
        Assert.False(timer.canGetGift);
        now = now.AddHours(3);
        Engine.Broadcast("OnApplicationPause");
        Wait(2);
        Assert.True(timer.canGetGift);
    }

    [Fact]
    public void NewDayMovesTheLoginDayCounters()
    {
        StartMenu();
        Assert.Equal(1, PlayerInformation.TotalLoginDays);
        Restart();
        Assert.Equal(1, PlayerInformation.TotalLoginDays);
        // The same day keeps the total at 1; the next day raises total and continuous days to 2;
        // skipping a day raises the total to 3 and sets continuous days back to 1.
        now = now.AddDays(1);
        Restart();
        Assert.Equal(2, PlayerInformation.TotalLoginDays);
        Assert.Equal(2, PlayerInformation.ContinuousLoginDays);
        now = now.AddDays(2);
        Restart();
        Assert.Equal(3, PlayerInformation.TotalLoginDays);
        Assert.Equal(1, PlayerInformation.ContinuousLoginDays);
    }
}
