/*
 * Checks the leaderboards against the WebApiServer the tests run. Other players' scores are posted
 * straight to it as form fields, then a board is opened. The test then reads what the game sent to
 * the server and the rows it built. Boards are found by number in the engine's object list: the
 * tests use 0 for all-time survivals, 1 for week survivals and 2 for kills. Rows and labels are
 * fetched with Blanks.Get and a member name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// J10 Leaderboards: Leaderboard (survivals, week survivals, kills), LeaderboardPlayerInfo, GameLeaderboardMenu (today's
// best), ChiJiPerWeekPlayerInfoUI, GameNetwork's rank methods.
public class LeaderboardTests : MenuTest
{
    // Another player's score, sent to the web API as its game would.
    static void OtherPlayerSends(params string[] fields)
    {
        // Every post carries the hash field, and the pairs that follow can add fields or replace
        // it.
        Dictionary<string, string> form = new Dictionary<string, string> { { "hash", "hashcode" } };
        // Fields come as name, value pairs, so ("id", "20000") becomes form["id"] = "20000". An
        // odd count throws on the last name.
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        // .Result blocks until the post is answered, and EnsureSuccessStatusCode throws on a
        // non-success status, which fails the test.
        using (HttpClient http = new HttpClient())
            http.PostAsync(WebApiServer.Url, new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
    }

    // The scene's board of that number (its tab opens it: hidden till then).
    static Leaderboard Board(int num)
    {
        // Reads Engine's private static objects list by reflection, which reaches the board before
        // its tab is opened. First throws if no object has that name.
        List<GameObject> all = (List<GameObject>)typeof(Engine).GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return all.First(g => g.name == "Leaderboard" + num).GetComponent<Leaderboard>();
    }

    static List<LeaderboardPlayerInfo> Rows(Leaderboard board)
    {
        // Rows are the LeaderboardPlayerInfo children under the board's instantiatePoint, in
        // hierarchy order, which the tests take as rank order.
        return ((Transform)Blanks.Get(board, "instantiatePoint")).GetComponentsInChildren<LeaderboardPlayerInfo>().ToList();
    }

    static string Text(Component c, string label) { return ((UILabel)Blanks.Get(c, label)).text; }

    [Fact]
    public void OwnKillsAreSentAndRanksListedWithOwnRowMarked()
    {
        StartMenu();
        PlayerInformation.AddTotalKillsQuantity(7);
        OtherPlayerSends("method", "UpdateKilledEnemyRank", "id", "20000", "killedEnemy", "12");
        OtherPlayerSends("method", "UpdateKilledEnemyRank", "id", "20001", "killedEnemy", "3");
        Leaderboard board = Board(2);
        board.Open();
        Wait(1);
        // Opening the board sends the player's own total of 7 kills with UpdateKilledEnemyRank.
        Assert.Equal("7", WebApiServer.Received.Last(r => r["method"] == "UpdateKilledEnemyRank")["killedEnemy"]);

        List<LeaderboardPlayerInfo> rows = Rows(board);
        // The 12, 7 and 3 from the three senders come back highest first, so the player's 7 is
        // second.
        Assert.Equal(new[] { "12", "7", "3" }, rows.Select(r => Text(r, "count_UILabel")));
        // Only the player's own row has the yellow background colour.
        Assert.Equal(new[] { false, true, false }, rows.Select(r => ((UISprite)Blanks.Get(r, "bg")).color == new Color(1.0f, 1.0f, 0.2488f)));
        LeaderboardPlayerInfo mine = (LeaderboardPlayerInfo)Blanks.Get(board, "myLeaderboardPlayerInfo");
        // Second place shows the silver medal on the player's own summary row.
        Assert.Equal("SilverMedal", ((UISprite)Blanks.Get(mine, "num_UISprite")).spriteName);
        Assert.Equal("7", Text(mine, "count_UILabel"));
        Assert.DoesNotContain("连接中", Screen());
    }

    [Fact]
    public void ReopenedAfterTheCooldownTheBoardListsEachRankOnce()
    {
        StartMenu();
        PlayerInformation.AddTotalKillsQuantity(7);
        OtherPlayerSends("method", "UpdateKilledEnemyRank", "id", "20000", "killedEnemy", "12");
        Leaderboard board = Board(2);
        board.Open();
        Wait(1);
        board.Close();
        // The board stays closed for 10 s before reopening. The rows must still number two, not
        // the first load's rows plus a second copy.
        Wait(10);
        board.Open();
        Wait(1);
        Assert.Equal(new[] { "12", "7" }, Rows(board).Select(r => Text(r, "count_UILabel")));
    }

    [Fact]
    public void SurvivalsAreSentToTheAllTimeAndTheWeekBoards()
    {
        StartMenu();
        PlayerInformation.AddSurviveQuantity(2);
        Board(0).Open();
        Board(1).Open();
        Wait(1);
        Assert.Equal("2", WebApiServer.Received.Last(r => r["method"] == "UpdateSurvivedTimesRank")["survivedTimes"]);
        Assert.Equal("2", WebApiServer.Received.Last(r => r["method"] == "UpdateWeekSurvivedTimesRank")["weekSurvivedTimes"]);
        // Alone on the week board the player ranks first, so the gold medal shows.
        Assert.Equal("GoldMedal", ((UISprite)Blanks.Get(Blanks.Get(Board(1), "myLeaderboardPlayerInfo"), "num_UISprite")).spriteName);
    }

    [Fact]
    public void TodaysBestListsNamesIdsAndWins()
    {
        StartMenu();
        PlayerInformation.MyName = "Bob";
        PlayerInformation.TodayBestChiJiScore = 2;
        OtherPlayerSends("method", "GetTodayBestRank", "id", "20000", "name", "Ann", "chiji", "5");
        Any<GameLeaderboardMenu>().OpenMenu();
        Wait(1);
        ChiJiPerWeekPlayerInfoUI[] rows = Find<GameLeaderboardMenu>().GetComponentsInChildren<ChiJiPerWeekPlayerInfoUI>();
        // Each row reads rank, name, ID and wins. The player's row shows Bob, ID 10000 and today's
        // best of 2, ranked below Ann's 5.
        Assert.Equal(new[] { "1 Ann 20000 5", "2 Bob 10000 2" },
            rows.Select(r => string.Join(" ", new[] { "number_UILabel", "name_UILabel", "id_UILabel", "count_UILabel" }.Select(l => Text(r, l)))));
    }

    [Fact]
    public void WithoutAnIDTodaysBestGetsOneAndAFailedTryLetsTheNextThrough()
    {
        StartMenu();
        PlayerInformation.SetPlayerNetworkID(string.Empty);
        GameLeaderboardMenu menu = Any<GameLeaderboardMenu>();
        // With the server stopped the first open fails. The finally block starts it again even if
        // the open throws, so the rest of this test and later tests have it.
        WebApiServer.Stop();
        try
        {
            menu.OpenMenu();
            Wait(1);
        }
        finally { WebApiServer.Start(); }
        menu.OpenMenu();
        Wait(1);
        // The second open gets the ID 10001 from the server and stores it, and the row then shows
        // that ID in both the name and the ID label.
        Assert.Equal("10001", PlayerInformation.GetPlayerNetworkID());
        ChiJiPerWeekPlayerInfoUI row = menu.GetComponentsInChildren<ChiJiPerWeekPlayerInfoUI>().Single();
        Assert.Equal("10001 10001", Text(row, "name_UILabel") + " " + Text(row, "id_UILabel"));
    }

    [Fact]
    public void FailedAnswerShowsTheFailedState()
    {
        ObscuredPrefs.SetString("NetworkID", "10000");
        // The saved server string points the web API at a local port that gives no answer. Opening
        // the board then shows the failure message and builds no rows.
        ObscuredPrefs.SetString("SIs", "127.0.0.1|5055|http://127.0.0.1:9/");
        StartMenu();
        Board(2).Open();
        Wait(1);
        Assert.Contains("连接失败，请重试", Screen());
        Assert.Empty(Rows(Board(2)));
    }
}
