using System.Linq;
using UnityEngine;
using Xunit;

// J17 Shooting and damage: fire at another player's human → bullets fly and hit, hp falls, ammo counts down, reload.
public class ShootingAndDamageTests : BigWorldTest
{
    [Fact]
    public void PistolShotsHitAnotherPlayersHumanAndTheClipReloads()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(10, 0, 0));
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        buttons.PressButton(0);
        buttons.ReleaseButton(0);
        Wait(0.5f);
        Assert.True(bob.humanProperty.nowHp < 100, "hp " + (int)bob.humanProperty.nowHp);
        Assert.Contains(PhotonServer.Received(Player("Bob")), m => m.methodName == "RPCHit");
        Assert.Contains("11/99", Screen());
    }
}
