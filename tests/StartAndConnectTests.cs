/*
 * Drives the main menu's start through its outcomes against the test servers. The outcomes are a
 * fresh start that gets an ID from the web API, joins the lobby and chat and shows the buttons; a
 * game version the web API doesn't list; an ID over the server's limit; and a web API that is down
 * and then comes back. Each case loads the MainMenu scene and lets game time run with Wait. It
 * then reads saved prefs, player information, network state and which named objects exist.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Xunit;

// J1 Start and connect: ID, version check, PUN lobby "2v2", chat, progress bar and buttons; and the start's error paths.
public class StartAndConnectTests : GameTest
{
    /// <summary>
    /// Searches every Transform for the first object with exactly this name, or returns null.
    /// FindObjectsOfType only returns active objects, so a hidden menu counts as absent for
    /// Assert.Null.
    /// </summary>
    static GameObject Named(string name) { return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name); }

    [Fact]
    public void FreshStartGetsAnIdConnectsAndShowsTheButtons()
    {
        Load("MainMenu");
        Wait(6);
        // With nothing saved yet, the first ID handed out is 10000. It is stored under NetworkID
        // and also becomes the player's name.
        Assert.Equal("10000", ObscuredPrefs.GetString("NetworkID", ""));
        Assert.Equal("10000", PlayerInformation.MyName);
        Assert.Equal("1", PlayerInformation.RoomVersion);
        Assert.Equal("2v2", PhotonNetwork.lobby.Name);
        Assert.True(ChatHandler.Instance.IsConnected());
        Assert.NotNull(Named("buttons"));
        // The progress bar has been removed by the time the start has finished.
        Assert.Null(Find<ProgressBarUI>());

        // A second chat client with its own ID posts a '|'-separated line to the MainMenu channel.
        // The menu's chat must then show the text from its last field.
        ChatClient other = new ChatClient(new Listener());
        other.Connect("app", "1", new AuthenticationValues("20001"));
        other.Service();
        other.Subscribe(new[] { "MainMenu" });
        other.PublishMessage("MainMenu", "#Message|Ann|20001||hello all");
        Wait(1);
        Assert.Contains("hello all", Screen());
    }

    [Fact]
    public void GameVersionNotListedShowsTheWarningMenuAndStops()
    {
        // The web API lists only version 2, so the check fails and the start stops before
        // connecting to Photon.
        WebApiServer.GameVersions = new System.Collections.Generic.Dictionary<string, string> { { "2", "2" } };
        Load("MainMenu");
        Wait(10);
        Assert.NotNull(Named("warnningMenu"));
        Assert.Null(Named("buttons"));
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void IdOverTheLimitShowsTheIdLimitMessageAndStops()
    {
        // A limit of 9999 is one below the first ID handed out, 10000, so the new ID is over the
        // limit.
        WebApiServer.IDLimit = 9999;
        Load("MainMenu");
        Wait(10);
        Assert.NotNull(Named("idLimitMessage"));
        Assert.Null(Named("buttons"));
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void NoWebApiKeepsTheButtonsHiddenAndRetriesUntilItAnswers()
    {
        // The finally block restarts the web API even if an assertion fails. The waits after it
        // check that the menu retries by itself and then gets 10000 and the buttons.
        WebApiServer.Stop();
        try
        {
            Load("MainMenu");
            Wait(15);
            Assert.Null(Named("buttons"));
            // No ID is stored while the web API doesn't answer.
            Assert.Equal("", PlayerInformation.GetPlayerNetworkID());
        }
        finally { WebApiServer.Start(); }
        Wait(12);
        Assert.Equal("10000", PlayerInformation.GetPlayerNetworkID());
        Assert.NotNull(Named("buttons"));
    }

    // Another chat user's ears: nothing to hear for these tests.
    class Listener : IChatClientListener
    {
        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
        public void OnChatStateChange(ChatState state) { }
        public void OnConnected() { }
        public void OnDisconnected() { }
        public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
        public void OnPrivateMessage(string sender, object message, string channelName) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
    }
}
