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
        GameItem item = NearestItem();
        GameItemName name = item.gameItemName;
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        Assert.False(buttons.pickItemButton.activeSelf);
        Walk(item.transform.position);
        Wait(0.2f);
        Assert.True(buttons.pickItemButton.activeSelf);
        buttons.PickItem();
        Wait(0.2f);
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
        GameItemButton medkit = buttons.gameItemButtons[4];
        Assert.True(medkit.gameObject.activeSelf);
        PhotonServer.RPC(Player("Bob"), me.photonView.viewID, "RPCHit", 80, "20001", false, 0, 0);
        Wait(0.2f);
        Assert.Equal(20, (int)me.humanProperty.nowHp);
        buttons.PressButton(4);
        buttons.ReleaseButton(4);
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
        Assert.Equal(120, (int)me.humanProperty.maxHp);
        Assert.Equal(120, (int)me.humanProperty.nowHp);
        Assert.False(clothing.gameObject.activeSelf);
        EquipmentBackpackMenu menu = Find<GameItemButtonCenter>().equipmentBackpackMenu;
        menu.OpenMenu();
        Assert.Contains("生命值+20", Screen());
        menu.CloseEquipmentBackpackUI(0);
        Wait(0.2f);
        Assert.Equal(100, (int)me.humanProperty.maxHp);
        Assert.True(clothing.gameObject.activeSelf);
        Assert.DoesNotContain("生命值+20", Screen());
    }
}
