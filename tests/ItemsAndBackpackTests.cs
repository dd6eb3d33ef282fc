/*
 * Tests picking up, using, wearing and dropping items once the player has landed in the big world.
 * EnterBigWorld from BigWorldTest does the landing, and Other puts Bob's human nearby. Drop and
 * Pick make Bob throw items at the player's feet through the master-client RPC; Pick then presses
 * the pick button. The tests then read the backpack's weapon, heal and equipment lists, the
 * player's hp, the item buttons and the tips on screen. Each Pick waits 0.2 seconds so the item is
 * placed and picked before the next one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J16 Items and backpack: walk to an item → pick button → backpack and its button; medkit → hp up; equip → stats; drop; full → tips.
public class ItemsAndBackpackTests : BigWorldTest
{
    [Fact]
    public void WalkingToAnItemShowsThePickButtonAndPickingPutsItInTheBackpack()
    {
        Human me = EnterBigWorld();
        // Right after landing the nearest item is one lying on the map; the pick button must stay
        // hidden until the walk reaches it.
        GameItem item = NearestItem();
        GameItemName name = item.gameItemName;
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        Assert.False(buttons.pickItemButton.activeSelf);
        Walk(item.transform.position);
        Wait(0.2f);
        Assert.True(buttons.pickItemButton.activeSelf);
        buttons.PickItem();
        Wait(0.2f);
        // A picked item is either destroyed or deactivated; both pass.
        Assert.True(item == null || !item.gameObject.activeSelf);
        Assert.True(Holds(me, name), name + " not in the backpack");
        Assert.False(buttons.pickItemButton.activeSelf);
    }

    [Fact]
    public void AMedkitPickedUpHealsAfterItsUseTimeAndItsButtonGoesWhenUsedUp()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(30, 0, 0));
        Drop(bob, GameItemName.Medkit, 1, me.transform.position + new Vector3(1, 0, 0));
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        buttons.PickItem();
        Wait(0.2f);
        // In this test the medkit button is slot 4 of gameItemButtons.
        GameItemButton medkit = buttons.gameItemButtons[4];
        Assert.True(medkit.gameObject.activeSelf);
        // Bob hits for 80, taking hp from 100 to 20.
        PhotonServer.RPC(Player("Bob"), me.photonView.viewID, "RPCHit", 80, "20001", false, 0, 0);
        Wait(0.2f);
        Assert.Equal(20, (int)me.humanProperty.nowHp);
        buttons.PressButton(4);
        buttons.ReleaseButton(4);
        // Hp is still 20 after 6 seconds and 95 after 7.5, so the medkit heals 75 once its use
        // time ends; its button hides because the only medkit is used up.
        Wait(6);
        Assert.Equal(20, (int)me.humanProperty.nowHp);
        Wait(1.5f);
        Assert.Equal(95, (int)me.humanProperty.nowHp);
        Assert.False(medkit.gameObject.activeSelf);
    }

    [Fact]
    public void EquipmentRaisesTheStatsWhileWornAndDroppingItPutsItBackOnTheGround()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(30, 0, 0));
        GameItem clothing = Drop(bob, GameItemName.Lv2_Clothing, 1, me.transform.position + new Vector3(1, 0, 0));
        Find<GameItemButtonCenter>().PickItem();
        Wait(0.2f);
        // Lv2 clothing adds 20 to max hp and raises current hp with it, so both are 120.
        Assert.Equal(120, (int)me.humanProperty.maxHp);
        Assert.Equal(120, (int)me.humanProperty.nowHp);
        Assert.False(clothing.gameObject.activeSelf);
        EquipmentBackpackMenu menu = Find<GameItemButtonCenter>().equipmentBackpackMenu;
        menu.OpenMenu();
        Assert.Contains("生命值+20", Screen());
        // Closing slot 0 of the equipment backpack takes the clothing off: max hp goes back to
        // 100, and the same item object shows on the ground again.
        menu.CloseEquipmentBackpackUI(0);
        Wait(0.2f);
        Assert.Equal(100, (int)me.humanProperty.maxHp);
        Assert.True(clothing.gameObject.activeSelf);
        Assert.DoesNotContain("生命值+20", Screen());
    }

    [Fact]
    public void AFullWeaponRowOrEquipmentBackpackRefusesTheItemWithItsTip()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(30, 0, 0));
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        // The starting pistol already fills the first weapon slot, so the row holds four weapons.
        // The second AK47 adds its 10 to the first AK47, giving 20, and the Gatling gun, a fifth
        // weapon, is refused with the full-row tip and stays on the ground.
        foreach (GameItemName weapon in new[] { GameItemName.Shotgun, GameItemName.AK47, GameItemName.RPG, GameItemName.AK47, GameItemName.GatlingGun })
            Pick(bob, weapon, 10);
        Assert.Equal(new[] { GameItemName.Pistol, GameItemName.Shotgun, GameItemName.AK47, GameItemName.RPG },
            me.backpack.gameBackpackItemInfos_Weapon.Select(i => i.gameItemName));
        Assert.Equal(20, (int)me.backpack.gameBackpackItemInfos_Weapon[2].itemCountOrAmmo);
        Assert.Contains("武器栏已满", Screen());
        Assert.True(NearestItem().gameItemName == GameItemName.GatlingGun);
        // Seven shoes go to a six-slot equipment backpack; the seventh is refused with the
        // full-backpack tip.
        for (int i = 0; i < 7; i++) Pick(bob, GameItemName.Lv1_Shoes, 1);
        Assert.Equal(6, me.backpack.equipments.Count(e => e != null));
        Assert.Contains("背包已满", Screen());
    }

    [Fact]
    public void DraggingAWeaponButtonOntoTheTrashThrowsAClipOfItDown()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(30, 0, 0));
        Pick(bob, GameItemName.AK47, 30);
        // The touch starts on the AK47's button (weapon index 1) and ends on the trash: 30 rounds
        // less a thrown clip of 12 leaves 18.
        Touch(new Vector2(820, 72), TouchPhase.Began);
        Touch(new Vector2(928, 540), TouchPhase.Ended);
        Wait(0.2f);
        Assert.Equal(18, (int)me.backpack.gameBackpackItemInfos_Weapon[1].itemCountOrAmmo);
        GameItem thrown = NearestItem();
        Assert.Equal(GameItemName.AK47, thrown.gameItemName);
        Assert.Equal(12, (int)thrown.gameBackpackItemInfo.itemCountOrAmmo);
    }

    [Fact]
    public void ATouchTheSystemCancelsOnAWeaponButtonLeavesTheButtonsToTheNextTouch()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(30, 0, 0));
        Pick(bob, GameItemName.AK47, 30);
        Touch(new Vector2(820, 72), TouchPhase.Began);
        // The canceled touch must let go of the button, so the next finger, id 1, can start its
        // own drag; that drag throws the AK47 down and leaves isTouching false.
        Touch(new Vector2(820, 72), TouchPhase.Canceled);
        Wait(1);
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(820, 72), phase = TouchPhase.Began });
        Engine.RunFrames(1);
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(928, 540), phase = TouchPhase.Ended });
        Wait(0.2f);
        Assert.False(Find<GameItemButtonCenter>().isTouching);
        Assert.Equal(GameItemName.AK47, NearestItem().gameItemName);
    }

    [Fact]
    public void AnItemMadeWithTheMastersIdDoesNotShareItsIdWithTheNextOne()
    {
        Human me = EnterBigWorld("Bob");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(30, 0, 0));
        // An item the master client made, with the id it gave it, lies by Bob; then Bob throws a medkit at my feet.
        PhotonServer.RPC(Player("Bob"), bob.photonView.viewID, "InstantiateItem_Clinet", 500, (int)GameItemName.Lv2_Clothing, 1, bob.transform.position);
        Wait(0.2f);
        GameItem medkit = Drop(bob, GameItemName.Medkit, 1, me.transform.position + new Vector3(1, 0, 0));
        Assert.Equal(GameItemName.Medkit, medkit.gameItemName);
        Find<GameItemButtonCenter>().PickItem();
        Wait(0.2f);
        Assert.True(Holds(me, GameItemName.Medkit));
        Assert.False(Holds(me, GameItemName.Lv2_Clothing));
    }

    // Another player throws the item at my feet and I pick it up.
    static void Pick(Human other, GameItemName item, int count)
    {
        // One metre from the player, close enough to pick the item without walking.
        Drop(other, item, count, Me.transform.position + new Vector3(1, 0, 0));
        Find<GameItemButtonCenter>().PickItem();
        Wait(0.2f);
    }
}
