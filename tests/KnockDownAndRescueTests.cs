/*
 * Drives the player's own human through being knocked down, rescued, killed and left to bleed out.
 * The other clients are faked by RPCs that PhotonServer sends in their players' names, and Wait
 * moves the clock on. Teammates get PlayerInformation.MyTeamID and enemies any other team, each
 * placed at a set distance from the player. Each test then asserts on the screen text, the human's
 * flags and the messages the other players received.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J21 Knock-down, rescue, death, observer: hp to 0 → knocked down; a teammate rescues → up; death → the kill line; observer mode.
public class KnockDownAndRescueTests : BigWorldTest
{
    [Fact]
    public void HpToZeroKnocksMeDownAndATeammatesRescueGetsMeUp()
    {
        Human me = EnterBigWorld("Bob", "Carl");
        Other("Bob", "BobTeam", me.transform.position + new Vector3(20, 0, 0));
        // Carl is 2 m away and on the player's team, and he is the one who sends the rescue RPCs
        // below.
        Other("Carl", PlayerInformation.MyTeamID, me.transform.position + new Vector3(2, 0, 0));
        KnockDown(me);
        Assert.True(me.isFellDown);
        Assert.Contains("你已被击倒，请等待队友救援", Screen());
        Assert.False(Controls.activeSelf);
        Wait(3);
        // After 3 s down, the fell-down hp is expected below 60, so it drains while the player
        // waits.
        Assert.True(me.humanProperty.fellDownNowHp < 60);
        // The rescue is announced with a 7 s length and the sending time, and the 7 s wait before
        // BeRescued covers that length.
        PhotonServer.RPC(Player("Carl"), me.photonView.viewID, "BeRescuing", 7f, (float)PhotonNetwork.time);
        Wait(0.2f);
        Assert.Contains("正在被治疗，请不要远离...", Screen());
        Wait(7);
        PhotonServer.RPC(Player("Carl"), me.photonView.viewID, "BeRescued");
        Wait(0.2f);
        Assert.False(me.isFellDown);
        // A finished rescue brings the human back with 20 hp and shows the controls again.
        Assert.Equal(20, (int)me.humanProperty.nowHp);
        Assert.True(Controls.activeSelf);
    }

    [Fact]
    public void IRescueAKnockedDownTeammateUnlessIMoveAway()
    {
        Human me = EnterBigWorld("Carl");
        Human carl = Other("Carl", PlayerInformation.MyTeamID, me.transform.position + new Vector3(20, 0, 0));
        PhotonServer.RPC(Player("Carl"), carl.photonView.viewID, "FellDown");
        Wait(0.2f);
        Assert.Contains("被击倒了，快去救他", Screen());
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        // Standing 1 m from the downed teammate is close enough for the rescue button to show.
        Walk(carl.transform.position + new Vector3(-1, 0, 0));
        Wait(0.2f);
        Assert.True(buttons.rescueButton.activeSelf);
        buttons.Rescue();
        Wait(2);
        // A touch in the lower left, where the stick is taken, is expected to cancel the rescue
        // under way and send CancelRescuing to Carl.
        Touch(new Vector2(100, 100), TouchPhase.Began);
        Touch(new Vector2(100, 100), TouchPhase.Ended);
        Wait(6);
        Assert.Contains(PhotonServer.Received(Player("Carl")), m => m.methodName == "CancelRescuing");
        Assert.True(carl.isFellDown);
        buttons.Rescue();
        // 7.5 s outlasts the 7 s rescue, so this second try finishes.
        Wait(7.5f);
        Assert.False(carl.isFellDown);
        // Carl's messages are filtered down to the rescue calls, skipping null names, so only
        // their order is checked: first try, its cancel, second try, its finish.
        Assert.Equal(new[] { "BeRescuing", "CancelRescuing", "BeRescuing", "BeRescued" },
            PhotonServer.Received(Player("Carl")).Select(m => m.methodName).Where(n => n != null && (n.StartsWith("BeRescu") || n == "CancelRescuing")));
    }

    [Fact]
    public void DyingShowsTheKillLineAndTheObserverStepsThroughLivingTeammates()
    {
        Human me = EnterBigWorld("Bob", "Carl", "Dan");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(20, 0, 0));
        Human carl = Other("Carl", PlayerInformation.MyTeamID, me.transform.position + new Vector3(30, 0, 0));
        Human dan = Other("Dan", PlayerInformation.MyTeamID, me.transform.position + new Vector3(40, 0, 0));
        KnockDown(me);
        PhotonServer.RPC(Player("Bob"), me.photonView.viewID, "Die", bob.id, (int)DeathCauses.AK47);
        Wait(0.2f);
        Assert.True(me.dead);
        Assert.Contains("被 Bob 用AK47击败了", Screen());
        GameObserverMenu observer = (GameObserverMenu)Object.FindObjectOfType(typeof(GameObserverMenu), true);
        Assert.True(observer.gameObject.activeSelf);
        GameCamera camera = Find<GameCamera>();
        // Bob is on another team and is not in the cycle. Only Carl and Dan are visited, in either
        // order, and a third step comes back to the first.
        observer.LookAtNextTeammate();
        Transform first = camera.player;
        observer.LookAtNextTeammate();
        Assert.True((first == carl.transform && camera.player == dan.transform) || (first == dan.transform && camera.player == carl.transform));
        observer.LookAtNextTeammate();
        Assert.Equal(first, camera.player);
    }

    [Fact]
    public void LeftAloneKnockedDownIBleedToDeathAndTheGameIsOver()
    {
        Human me = EnterBigWorld("Bob");
        Other("Bob", "BobTeam", me.transform.position + new Vector3(20, 0, 0));
        KnockDown(me);
        // Death is expected after more than 58 s down but by about 62 s, counting the 0.2 s wait
        // inside KnockDown.
        Wait(58);
        Assert.False(me.dead);
        Wait(4);
        Assert.True(me.dead);
        Assert.True(((GameOverMenu)Object.FindObjectOfType(typeof(GameOverMenu), true)).gameObject.activeSelf);
    }

    // Bob's hits take my hp to 0 and his client tells mine I fell down.
    static void KnockDown(Human me)
    {
        PhotonServer.RPC(Player("Bob"), me.photonView.viewID, "RPCHit", 100, "20001", false, 0, 0);
        PhotonServer.RPC(Player("Bob"), me.photonView.viewID, "FellDown");
        // The short wait lets both RPCs be handled before the caller checks the human.
        Wait(0.2f);
    }

    /// <summary>
    /// The playing menu's controlButtons object, which the tests expect hidden while the human is
    /// down.
    /// </summary>
    static GameObject Controls { get { return (GameObject)Blanks.Get(Find<GamePlayingMenu>(), "controlButtons"); } }
}
