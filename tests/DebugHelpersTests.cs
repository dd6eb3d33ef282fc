/*
 * Puts every debug helper on one new object in a room joined by fast match, sets the fields that
 * make each one act, waits 1.5 seconds, and then checks the printed lines, the GUILayout labels
 * and the text list.
 */
using UnityEngine;
using Xunit;

// J28 Debug helpers: BebugRoom, DebugDouble, DebugNetworkTime, DebugTargetTag, DebugTeamInfo, Test, TestList,
// TestPhotonMessageInfo, CheckInt, dropped by a developer onto an object of a running scene (a room joined).
public class DebugHelpersTests : MenuTest
{
    [Fact]
    public void HelpersOnARoomSceneLogAndShowWhatTheyWatch()
    {
        StartMenu();
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        GameObject dev = new GameObject("Debug");
        PhotonView view = dev.AddComponent<PhotonView>();
        // The fixed view ID 990 is the one TestPhotonMessageInfo reports as the sending view in
        // its line.
        view.viewID = 990;
        dev.AddComponent<BebugRoom>();
        dev.AddComponent<DebugDouble>();
        dev.AddComponent<DebugNetworkTime>();
        dev.AddComponent<DebugTargetTag>().tag = "GameManager";
        dev.AddComponent<DebugTeamInfo>();
        dev.AddComponent<Test>();
        UITextList list = dev.AddComponent<UITextList>();
        list.textLabel = dev.AddComponent<UILabel>();
        TestList testList = dev.AddComponent<TestList>();
        testList.message = "hello";
        testList.send = true;
        dev.AddComponent<TestPhotonMessageInfo>().test = true;
        CheckInt check = dev.AddComponent<CheckInt>();
        // "12a" is not all digits, so CheckInt reports False.
        check.str = "12a";
        check.test = true;
        Wait(1.5f);

        Assert.Contains("房间可视：True  房间打开：True", Printed);
        Assert.Contains("6.2E+25", Printed);
        Assert.Contains("------\nGameManager\n------", Printed);
        Assert.Contains(PhotonNetwork.time.ToString(), Printed);
        // A single match has no team, so DebugTeamInfo shows only its no-team label.
        Assert.Equal(new[] { "没有队伍" }, GUILayout.labels);
        Assert.Equal("hello", list.textLabel.text);
        Assert.Matches("TestRPC\n发送时间[0-9.]+，发送人#01，发送PV990，发送时间戳[0-9.]+，现在时间", Printed);
        Assert.Contains("是否纯数字：False", Printed);
    }
}
