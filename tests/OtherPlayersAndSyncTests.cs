/*
 * Fakes other clients through PhotonServer to check sync both ways. Events 0 and 1 carry a human's
 * or a car's view ID and state. The player's own sends are read from what each other player
 * received, and leaving the room removes the leaver's human. Bob stands close and Carl far, so the
 * two receive different sends.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// J24 Other players and sync: another player's human appears, moves as its events say, is removed when it leaves; own
// position and car are sent; team voice group set.
public class OtherPlayersAndSyncTests : BigWorldTest
{
    [Fact]
    public void AnotherPlayersHumanMovesByItsEventsAndGoesWhenItLeaves()
    {
        Human me = EnterBigWorld("Bob", "Carl");
        Human bob = Other("Bob", "BobTeam", me.transform.position + new Vector3(20, 0, 0));
        Other("Carl", "CarlTeam", me.transform.position + new Vector3(300, 0, 0));
        int bobView = bob.photonView.viewID;
        Assert.Contains("Bob", Screen());
        Vector3 to = me.transform.position + new Vector3(30, 0, 5);
        // Event 0 for Bob's view moves his human within 0.1 m of the sent position in a second and
        // sets its look direction.
        PhotonServer.RaiseEvent(Player("Bob"), 0, new Hashtable { { "viewID", bobView }, { "position", to },
            { "lookDirection", -Vector3.right }, { "moveDirection", Vector3.zero } });
        Wait(1);
        Assert.True((bob.transform.position - to).magnitude < 0.1f, "at " + bob.transform.position);
        Assert.Equal(-Vector3.right, bob.GetComponent<HumanControl>().lookDirection);

        Walk(me.transform.position + new Vector3(0, 0, 8));
        Wait(0.5f);
        // The last event 0 Bob received carries the player's view ID and exact position.
        Hashtable sent = (Hashtable)PhotonServer.Received(Player("Bob")).Last(m => m.kind == PhotonMessage.Event && m.eventCode == 0).content;
        Assert.Equal(me.photonView.viewID, sent["viewID"]);
        Assert.Equal(me.transform.position, (Vector3)sent["position"]);
        // Carl, 300 m away, hears of it too, less often and only where.
        Walk(me.transform.position + new Vector3(0, 0, 8));
        Wait(7);
        Hashtable far = (Hashtable)PhotonServer.Received(Player("Carl")).Last(m => m.kind == PhotonMessage.Event && m.eventCode == 0).content;
        // The far client's event holds only position and viewID, with neither look nor move
        // direction.
        Assert.Equal(new[] { "position", "viewID" }, far.Keys.Cast<string>().OrderBy(k => k));
        // The voice group is the team ID's hash cast to a byte, which keeps its low 8 bits: a hash
        // of 0x1234 gives 0x34.
        Assert.Equal((byte)PlayerInformation.MyTeamID.GetHashCode(), PhotonVoiceNetwork.Client.GlobalAudioGroup);

        PhotonServer.LeaveRoom(Player("Bob"));
        Wait(4);
        // After leaving, Bob's human is destroyed, so Unity's == null on it is true, and his name
        // leaves the screen.
        Assert.True(bob == null);
        Assert.DoesNotContain("Bob", Screen());
        // A late event for the human gone is let go.
        PhotonServer.RaiseEvent(Player("Carl"), 0, new Hashtable { { "viewID", bobView }, { "position", to } });
        Wait(0.1f);
    }

    [Fact]
    public void OwnCarIsSentAnotherPlayersCarMovesByItsEventsAndItsDriverLeavingGetsOffThenGoes()
    {
        Human me = EnterBigWorld("Bob", "Carl");
        // Cars are sorted by distance from the player: the nearest is the player's, the next is
        // Bob's.
        Car mine = Cars(me.transform.position)[0], bobs = Cars(me.transform.position)[1];
        Human bob = Other("Bob", "BobTeam", mine.transform.position + new Vector3(20, 0, 0));
        Other("Carl", "CarlTeam", me.transform.position + new Vector3(300, 0, 0));
        Walk(mine.transform.position + new Vector3(3.5f, 0, 0));
        Find<GameItemButtonCenter>().GetOnCar();
        Find<MobileController>().ButtonDown_Up();
        Wait(1);
        // Event 1 carries the car's view and a position within 2 m of where the car is now, since
        // it keeps moving after the send.
        Hashtable sent = (Hashtable)PhotonServer.Received(Player("Bob")).Last(m => m.kind == PhotonMessage.Event && m.eventCode == 1).content;
        Assert.Equal(mine.photonView.viewID, sent["viewID"]);
        Assert.True(((Vector3)sent["position"] - mine.transform.position).magnitude < 2, "sent " + sent["position"]);

        PhotonServer.RPC(Player("Bob"), bobs.photonView.viewID, "GetOnCar_RequestToMasterClient", bob.photonView.viewID);
        // Bob boards in two steps: the request RPC to this client as master, then ownership of the
        // car passed to him. While he drives, the car's rigidbody is kinematic, so the event below
        // sets its place.
        PhotonServer.TransferOwnership(Player("Bob"), bobs.photonView.viewID, Player("Bob"));
        Wait(0.2f);
        Assert.Same(bobs, bob.nowCar);
        Assert.True(bobs.GetComponent<Rigidbody>().isKinematic);
        Vector3 to = bobs.transform.position + new Vector3(0, 0, 15);
        PhotonServer.RaiseEvent(Player("Bob"), 1, new Hashtable { { "viewID", bobs.photonView.viewID }, { "position", to },
            { "rotation", Quaternion.Euler(0, 90, 0) }, { "velocity", Vector3.zero } });
        Wait(1);
        Assert.True((bobs.transform.position - to).magnitude < 0.1f, "at " + bobs.transform.position);
        // Yaw is compared to 0 decimal places.
        Assert.Equal(90, bobs.transform.eulerAngles.y, 0);

        PhotonServer.LeaveRoom(Player("Bob"));
        Wait(0.5f);
        // Within half a second of Bob leaving he is off the car and it has no driver. His human
        // goes within the next 9 s.
        Assert.Null(bob.nowCar);
        Assert.False(bobs.hasDriver);
        Wait(9);
        Assert.True(bob == null);
    }

    static Car[] Cars(Vector3 near)
    {
        // Squared distance gives the same order as distance without a square root.
        return UnityEngine.Object.FindObjectsOfType<Car>().OrderBy(c => (c.transform.position - near).sqrMagnitude).ToArray();
    }
}
