/*
 * Covers combat between the local human and a simulated second player in the big world. Remote
 * fire comes in as RPCs sent through PhotonServer. Local fire goes through Fire, which presses and
 * releases a weapon button and waits. Results are read from hp, backpack slots, status fields,
 * screen text, and the RPCHit and RPCOpenFire messages that Bob's player received. Button 0 is the
 * starting pistol, and button 1 is the slot that a picked-up weapon fills.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J17 Shooting and damage: fire at another player's human → bullets fly and hit, hp falls, ammo counts down, reload.
public class ShootingAndDamageTests : BigWorldTest
{
    [Fact]
    public void AnotherPlayersPistolShotsAtMyHumanAreJudgedHereAndKnockItDown()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(10, 0, 0));
        // The local client judges the damage done to its own human, so Bob's shots are resolved
        // here and not on his side.
        Assert.True(me.selfJudgmentDamage);
        // The loop stops once the human is knocked down, with at most 20 shots.
        for (int i = 0; i < 20 && !me.isFellDown; i++)
        {
            // Bob stands 10 units along +x, so the direction (-1, 0, 0) points at the local human.
            // The shot index i is sent with each shot.
            PhotonServer.RPC(Player("Bob"), bob.photonView.viewID, "RPCOpenFire", 0, me.photonView.viewID, "Human", new Vector3(-1, 0, 0), (int)GameItemName.Pistol, i);
            Wait(0.5f);
            // The assertion runs after every shot, so the very first pistol shot must already
            // land.
            Assert.True(me.humanProperty.nowHp < 100, "hp " + (int)me.humanProperty.nowHp);
        }
        // The local client reports the hit back to Bob, with Bob's id as the second argument.
        Assert.Contains(PhotonServer.Received(Player("Bob")), m => m.methodName == "RPCHit" && (string)m.args[1] == bob.id);
        Assert.Contains("你已被击倒，请等待队友救援", Screen());
    }

    [Fact]
    public void AnEmptiedClipReloadsForTheWeaponsReloadTime()
    {
        Human me = EnterBigWorld("Bob");
        Other("Bob", "BobTeam", me.transform.position + new Vector3(10, 0, 0));
        // Twelve shots empty the pistol's clip, which starts the reload and shows 0 of 99 reserve
        // rounds. After 1.5 seconds the clip is refilled to 12.
        for (int i = 0; i < 12; i++) Fire(0);
        Assert.True(me.backpack.gameBackpackItemInfos_Weapon[0].weapon.reloading);
        Assert.Contains("0/99", Screen());
        Wait(1.5f);
        Assert.Contains("12/99", Screen());
    }

    [Fact]
    public void PoisonAndIceBulletsPoisonAndSlowTheHumanHit()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(10, 0, 0));
        foreach (GameItemName bullets in new[] { GameItemName.MercuryBullets, GameItemName.ElectricShockBullets })
        {
            Drop(bob, bullets, 1, me.transform.position + new Vector3(-1, 0, 0));
            Find<GameItemButtonCenter>().PickItem();
            Wait(0.2f);
        }
        // Picking up both bullet types raises weapon attack to 120 percent.
        Assert.Equal(120, (int)me.humanProperty.weaponAtkPercent);
        Fire(0);
        PhotonMessage hit = PhotonServer.Received(Player("Bob")).Last(m => m.methodName == "RPCHit");
        Assert.True((int)hit.args[0] >= 12);
        // The hit carries 3 and 30 as its last two arguments, and 30 matches the slow-down percent
        // then set on Bob.
        Assert.Equal(new object[] { 3, 30 }, hit.args.Skip(3));
        Assert.Equal(30, bob.humanStatus.slowDownPercent);
    }

    [Fact]
    public void TheLastRocketHitsByItsBlastAndEmptiesItsSlot()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(10, 0, 0));
        Drop(bob, GameItemName.RPG, 1, me.transform.position + new Vector3(-1, 0, 0));
        Find<GameItemButtonCenter>().PickItem();
        Wait(0.2f);
        Fire(1);
        Assert.True(bob.humanProperty.nowHp <= 40, "hp " + (int)bob.humanProperty.nowHp);
        // Firing the only rocket clears weapon slot 1.
        Assert.Equal(GameItemName.None, me.backpack.gameBackpackItemInfos_Weapon[1].gameItemName);
    }

    [Fact]
    public void AnAK47BurstWithTwoRoundsLeftFiresTwoShotsAndEmptiesItsSlot()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(10, 0, 0));
        Drop(bob, GameItemName.AK47, 2, me.transform.position + new Vector3(-1, 0, 0));
        Find<GameItemButtonCenter>().PickItem();
        Wait(0.2f);
        Fire(1);
        // Only the two loaded rounds fire and hit, and the slot is then emptied with its ammo
        // count at 0.
        Assert.Equal(2, PhotonServer.Received(Player("Bob")).Count(m => m.methodName == "RPCHit"));
        Assert.Equal(GameItemName.None, me.backpack.gameBackpackItemInfos_Weapon[1].gameItemName);
        Assert.Equal(0, (int)me.backpack.gameBackpackItemInfos_Weapon[1].itemCountOrAmmo);
    }

    [Fact]
    public void WithOnlyATeammateAndItemsInRangeTheShotGoesStraightAndHurtsNoOne()
    {
        Human me = EnterBigWorld("Carl");
        // Giving Carl the local team ID makes him a teammate, so he is not a target.
        Human carl = Other("Carl", PlayerInformation.MyTeamID, me.transform.position + new Vector3(10, 0, 0));
        Drop(carl, GameItemName.Medkit, 1, me.transform.position + new Vector3(5, 0, 5));
        Fire(0);
        Assert.Equal(100, (int)carl.humanProperty.nowHp);
        PhotonMessage shot = PhotonServer.Received(Player("Carl")).Last(m => m.methodName == "RPCOpenFire");
        // The sent shot has only three arguments, so no target is named in it.
        Assert.Equal(3, shot.args.Length);
    }

    /// <summary>
    /// Press and release make a single tap. The half-second wait lets the shot, its hits and its
    /// RPCs finish before the caller checks them.
    /// </summary>
    static void Fire(int button)
    {
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        buttons.PressButton(button);
        buttons.ReleaseButton(button);
        Wait(0.5f);
    }
}
