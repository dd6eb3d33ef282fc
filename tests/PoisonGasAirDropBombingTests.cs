/*
 * Drives timed big-world events from a fast match's start: the poison gas shrinking in steps, the
 * air drop plane and crate, and the bombing zones. StartBigWorld must run first, because it sets
 * the timer and human fields that WaitUntil, StandAt and the hp checks read. Times are absolute
 * sync times taken from each system's own schedule fields, so the tests follow whatever schedule
 * the match generates. Places are chosen relative to the gas's next centre so that the player is
 * either safely inside or surely outside.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J19 Poison gas, J20 Air drops and bombing: the big world's timed events, from a fast match's start.
public class PoisonGasAirDropBombingTests : GameTest
{
    /// <summary>
    /// The synced match clock that WaitUntil measures against; it is only set once StartBigWorld
    /// has run.
    /// </summary>
    GameSyncTimer timer;
    Human human;

    // MainMenu → fast match (another player joining, if given) → WaittingRoom → ForceStart → BigWorld; bombing off unless asked
    // (a stray bomb would blur the hp counts).
    void StartBigWorld(bool bombing = false, PhotonPlayer other = null)
    {
        Load("MainMenu");
        Wait(5);
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        if (other != null) PhotonServer.JoinRoom(other, PhotonNetwork.room.Name);
        Find<GameStartCountdown>().ForceStart();
        Wait(15);
        Find<BombingSystem>().enabled = bombing;
        timer = Find<GameSyncTimer>();
        human = Find<Human>();
    }

    /// <summary>
    /// Turns an absolute sync time into a relative wait: with totalPassTime at 40, WaitUntil(110)
    /// waits 70 seconds.
    /// </summary>
    void WaitUntil(double syncTime) { Wait((float)(syncTime - timer.totalPassTime)); }

    // The player walks to a place (x, z) on the ground.
    void StandAt(Vector3 p) { human.transform.position = new Vector3(p.x, 1, p.z); }

    /// <summary>
    /// Distance on the ground plane only, with heights ignored: (3, 9, 4) and (0, 0, 0) are 5
    /// apart.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return (a - b).magnitude; }

    [Fact]
    public void GasShrinksToItsNextCentreWarnsAndCostsHpOutside()
    {
        StartBigWorld();
        PoisonGas gas = Find<PoisonGas>();
        // The start and the first target are read before any shrinking, so the later distance
        // check can show that the centre has moved toward the target.
        Vector3 start = gas.transform.position, next = gas.targetPositionOfStep[0];
        WaitUntil(110);
        // Standing at the coming centre keeps the player inside the gas for the whole shrink, so
        // no hp is lost here.
        StandAt(next);
        WaitUntil(gas.startTimeOfStep[0] + 30);
        Assert.Equal(1, gas.GetnowStep());
        // Thirty seconds into step 0 the counter already reads 1 and the size is partway down,
        // below 39.9 but not under 36.
        Assert.InRange(gas.GetNowSize(), 36f, 39.9f);
        Assert.True(Flat(gas.transform.position, next) < Flat(start, next));
        Vector3 safe = Find<SafePoint>().transform.position; // the safe point follows the gas's centre
        Assert.True(Flat(safe, gas.transform.position) < 0.01f && safe.y == 1.5f);
        Assert.Contains("毒雾开始转移，请移动到地图白圈安全区域内", Screen());

        WaitUntil(gas.safeAreaStartTimeOfStep[1] + 5);
        // Once the step 1 safe pause has begun, the shrink is over: the size equals the step's
        // target and the centre sits within 1 unit of it.
        Assert.Equal(gas.sizeOfStep[0], gas.GetNowSize());
        Assert.True(Flat(gas.transform.position, next) < 1);
        Assert.Contains("距离下一次毒雾收缩还有60秒", Screen());
        Assert.DoesNotContain("你在毒雾中，请尽快离开", Screen());

        // The far corner is outside the shrunk circle (radius 100 × size).
        StandAt(new Vector3(next.x < 2000 ? 3990 : 10, 0, next.z < 2000 ? 3990 : 10));
        // The warning needs a couple of seconds after leaving the circle before it shows.
        Wait(2.5f);
        Assert.Contains("你在毒雾中，请尽快离开", Screen());
        int hp = human.humanProperty.nowHp;
        Wait(10);
        // Ten seconds outside cost 9 to 11 hp, about 1 hp per second with a tick of slack either
        // way.
        Assert.InRange(hp - human.humanProperty.nowHp, 9, 11);

        WaitUntil(gas.startTimeOfStep[1] - 5);
        // Five seconds before step 1 the countdown label has a format like 4.99秒: one digit, then
        // two decimals.
        Assert.Matches(@"^\d\.\d\d秒$", ((UILabel)Blanks.Get(Blanks.Get(gas, "poisonGasTimeRemainingMessageUI_CN"), "time_UILabel")).text);
    }

    /// <summary>
    /// Counts whole lines equal to the text, so each time a message is shown is counted on its own.
    /// </summary>
    static int Shown(string text) { return Screen().Split('\n').Count(l => l == text); }

    [Fact]
    public void EachStageWarnsAtTheMarksItsPauseLeavesAndAtNoneBeyondIt()
    {
        StartBigWorld();
        PoisonGas gas = Find<PoisonGas>();
        // Pauses of 60, 60 and 45 s: each is announced as it starts, then the 45, 30 and 15 s marks that fall inside it.
        WaitUntil(gas.startTimeOfStep[3] - 1);
        // The two 60-second pauses each show 60 once, which gives 2. The 45 mark is shown in both
        // of them and again at the start of the 45-second pause, which gives 3. The 30 and 15
        // marks come once in each of the three pauses.
        Assert.Equal(2, Shown("距离下一次毒雾收缩还有60秒"));
        Assert.Equal(3, Shown("距离下一次毒雾收缩还有45秒"));
        Assert.Equal(3, Shown("距离下一次毒雾收缩还有30秒"));
        Assert.Equal(3, Shown("距离下一次毒雾收缩还有15秒"));
    }

    [Fact]
    public void WinningStopsTheGasWhereItIs()
    {
        PhotonPlayer bob = PhotonServer.AddPlayer("Bob");
        StartBigWorld(false, bob);
        int bobHuman = PhotonServer.Instantiate(bob, "Human", new Vector3(2000, 1, 2000), Quaternion.identity);
        // Giving Bob an ID, team and name makes his human a rival, so killing it leaves the local
        // player as the last survivor.
        PhotonServer.RPC(bob, bobHuman, "SetIDAndName", "20000", "20000Team", "Bob");
        PoisonGas gas = Find<PoisonGas>();
        WaitUntil(gas.startTimeOfStep[0] + 30);
        // Bob's human dies to an AK47 shot credited to the local ID, which ends the match as a
        // win.
        PhotonServer.RPC(bob, bobHuman, "Die", "10000", (int)DeathCauses.AK47);
        Wait(2);
        float size = gas.GetNowSize();
        Wait(20);
        Assert.Contains("幸存成功", Screen());
        // The size read 2 seconds after the win still holds 20 seconds later, so the shrinking
        // stopped.
        Assert.Equal(size, gas.GetNowSize());
    }

    [Fact]
    public void BackInsideTheWarningGoesAndNoMoreHpIsLost()
    {
        StartBigWorld();
        PoisonGas gas = Find<PoisonGas>();
        // The corner is taken on the far side from the next centre on each axis: a centre at (500,
        // y, 3000) gives the corner (3990, 0, 10).
        Vector3 next = gas.targetPositionOfStep[0], corner = new Vector3(next.x < 2000 ? 3990 : 10, 0, next.z < 2000 ? 3990 : 10);
        WaitUntil(110);
        StandAt(next);
        WaitUntil(gas.safeAreaStartTimeOfStep[1] + 1);
        StandAt(corner);
        Wait(5.5f);
        StandAt(next);
        Wait(1.5f);
        int hp = human.humanProperty.nowHp;
        // About 5 seconds of damage at roughly 1 hp per second leaves 93 to 97 of the 100 hp.
        Assert.InRange(hp, 93, 97);
        Assert.DoesNotContain("你在毒雾中，请尽快离开", Screen());
        Wait(10);
        Assert.Equal(hp, (int)human.humanProperty.nowHp);
    }

    [Fact]
    public void PlaneCrossesAndDropsACrateWithItemsCarsAndItsSign()
    {
        StartBigWorld();
        // The first scheduled drop is read from the system's private list, so its times and
        // contents are known in advance.
        AirDropInfo info = ((List<AirDropInfo>)Blanks.Get(Find<AirDropSystem>(), "airDropInfos"))[0];
        Assert.InRange(info.gameItemList.Count, 12, 20);
        Assert.InRange(info.carList.Count, 1, 2);
        // The drop's items stay hidden until the crate lands.
        Assert.DoesNotContain(info.gameItemList, i => i.gameObject.activeSelf);

        WaitUntil(info.airplaneStartTime + 1);
        AirDrop drop = Find<AirDrop>();
        Transform crate = (Transform)Blanks.Get(drop, "airDropObj"), sign = (Transform)Blanks.Get(drop, "airDropSign");
        Assert.Contains("空投飞机正在接近，请留意小地图", Screen());
        Assert.False(crate.gameObject.activeSelf);

        WaitUntil(info.airDropObjAndSignStartTime + 5);
        Assert.Contains("飞机已投下物资", Screen());
        Assert.True(crate.gameObject.activeSelf && sign.gameObject.activeSelf);
        // Five seconds after the drop the crate is still in the air, between 1 and 99 units up,
        // while the sign already marks the landing x.
        Assert.InRange(crate.position.y, 1f, 99f);
        Assert.Equal(info.itemsCreateStartPoint.x, sign.position.x);

        WaitUntil(info.itemsCreateStartTime + 1);
        Assert.Equal(info.itemsCreateStartPoint, crate.position);
        // After landing, the crate rests exactly on the drop point and shows its opened parachute
        // box, and all its items and cars become active.
        Assert.True(((GameObject)Blanks.Get(drop, "parachuteBox_Open")).activeSelf);
        Assert.All(info.gameItemList, i => Assert.True(i.gameObject.activeSelf));
        Assert.All(info.carList, c => Assert.True(c.gameObject.activeSelf));
    }

    [Fact]
    public void BombsExplodeInTheRedZoneAndHurtWhoStandsThere()
    {
        StartBigWorld(true);
        BombingZone zone = ((List<BombingZone>)Blanks.Get(Find<BombingSystem>(), "bombingZoneList"))[1];
        WaitUntil(zone.startTime - 1);
        StandAt(zone.bombingPoints[0]);
        Wait(1.5f);
        Assert.Contains("红色区域正遭到轰炸，请留意小地图避开该区域", Screen());
        // Half a second into the zone the warning is shown, but no bomb has landed yet, so hp is
        // still full.
        Assert.Equal(100, (int)human.humanProperty.nowHp);

        // The first bomb falls 5 s after the zone starts and bursts 1.5 s later: 70 damage.
        WaitUntil(zone.bombTime[0] + 1.7);
        // 100 hp minus the 70 damage leaves 30.
        Assert.Equal(30, (int)human.humanProperty.nowHp);
    }
}
