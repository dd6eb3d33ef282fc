/*
 * Checks the player name from three entry points: the main menu's rename, the login menu's name,
 * and the name's survival across a restart. Each test starts the menu, acts through the public
 * menu methods, then reads the result from on-screen text, the saved prefs, private UI fields read
 * through Blanks.Get, or the Photon player name.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// J2 Player name: GameMainMenu.ChangeName, LoginMenu.SetPlayerName, SenesitiveWord and its word list.
public class PlayerNameTests : MenuTest
{
    [Fact]
    public void NameIsSavedShownAndUsedAfterARestart()
    {
        StartMenu();
        Find<GameMainMenu>().ChangeName("Bob");
        Engine.RunFrames(1);
        Assert.Contains("改名成功", Screen());
        Assert.Contains("Bob", Screen());
        // The name must also be written to the encrypted store under MyName, because that is what
        // the restart below reads it back from.
        Assert.Equal("Bob", ObscuredPrefs.GetString("MyName", ""));

        Restart();
        Assert.Equal("Bob", ((UILabel)Blanks.Get(Find<TeammateInfoUI>(), "playerName_UILabel")).text);
    }

    [Theory]
    [InlineData("   ", "昵称不能为空")]
    [InlineData("傻 逼", "昵称含有敏感词")]     // a blocked word split by a space
    public void EmptyOrBlockedNameFallsBackToTheID(string name, string message)
    {
        StartMenu();
        GameMainMenu menu = Find<GameMainMenu>();
        // A valid name is set first, so the fallback to the ID is a real change away from Bob and
        // not just the starting value.
        menu.ChangeName("Bob");
        menu.ChangeName(name);
        Engine.RunFrames(1);
        Assert.Contains(message, Screen());
        Assert.Equal(PlayerInformation.GetPlayerNetworkID(), PlayerInformation.MyName);
        Assert.Equal("10000", ((UIInput)Blanks.Get(menu, "playerName_UIInput")).value);
    }

    [Fact]
    public void LoginNameGoesToPhotonAndIsShownNextTime()
    {
        StartMenu();
        Find<LoginMenu>().SetPlayerName("Carol");
        Assert.Equal("Carol ", PhotonNetwork.playerName);
        // After the name is set, Find no longer returns a LoginMenu, so the menu is expected to
        // have closed itself.
        Assert.False(Find<LoginMenu>() != null);

        Restart();
        Assert.Equal("Carol", ((UILabel)Blanks.Get(Any<LoginMenu>(), "edtNickname")).text);
        Assert.Equal("Carol", PhotonNetwork.playerName);
    }
}
