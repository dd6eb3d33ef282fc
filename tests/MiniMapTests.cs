/*
 * Checks the mini-map signs and which nearby objects are shown. Other players are spawned through
 * PhotonServer as their own clients would spawn them. The test then lands, moves the player and
 * reads sign colours, active flags and the humans' show flags.
 */
using UnityEngine;
using Xunit;

// J23 Mini-map and markers.
public class MiniMapTests : LandedInBigWorldTest
{
    // Another player's human, named and in a team as its own client announces it.
    static Human Other(PhotonPlayer p, string id, string teamID)
    {
        // Spawns at the origin. The two RPCs that follow name the human and put it in a team, and
        // the two frames let them run before the Human is fetched by its view ID.
        int view = PhotonServer.Instantiate(p, "Human", Vector3.zero, Quaternion.identity);
        PhotonServer.RPC(p, view, "SetIDAndName", id, teamID, p.NickName);
        PhotonServer.RPC(p, view, "FindMyTeam", teamID);
        Engine.RunFrames(2);
        return PhotonView.Find(view).GetComponent<Human>();
    }

    static Color SignColor(Human h) { return h.miniMap_Sign_Player.GetComponent<SpriteRenderer>().color; }

    [Fact]
    public void SignsShowThePlayerAndTeammatesInTheirColoursAndFollowThem()
    {
        PhotonPlayer bob = PhotonServer.AddPlayer("Bob"), eve = PhotonServer.AddPlayer("Eve");
        EnterBigWorld(bob, eve);
        Human mate = Other(bob, "20000", PlayerInformation.MyTeamID), enemy = Other(eve, "30000", "30000Team1");

        // The player's sign is white and a teammate's is (1, 206/255, 0). An enemy gets no sign,
        // so only two signs exist.
        Assert.Equal(new Color(1, 1, 1), SignColor(me));
        Assert.Equal(new Color(1, 206 / 255f, 0), SignColor(mate));
        Assert.Null(enemy.miniMap_Sign_Player);
        Assert.Equal(2, Find<MiniMapSystem>().GetComponentsInChildren<MiniMap_Sign>().Length);

        JumpAndLand();
        // After landing, the sign matches the player's position and the body's rotation.
        Assert.Equal(me.transform.position, me.miniMap_Sign_Player.position);
        Assert.Equal(me.bodys.transform.rotation, me.miniMap_Sign_Player.rotation);
    }

    [Fact]
    public void FarObjectsAreHiddenNearOnesShownAndAKnockedObjectGoesBack()
    {
        PhotonPlayer bob = PhotonServer.AddPlayer("Bob"), eve = PhotonServer.AddPlayer("Eve");
        EnterBigWorld(bob, eve);
        Human near = Other(bob, "20000", "20000Team1"), far = Other(eve, "30000", "30000Team1");
        Wait(15);
        GameObjectRight[] barrels = Find<MapsManager>().GetComponentsInChildren<GameObjectRight>(true);
        Assert.NotEmpty(barrels);
        foreach (GameObjectRight b in barrels) Assert.False(b.gameObject.activeSelf);   // none seen from the plane

        JumpAndLand();
        GameObjectRight barrel = TileAt(me.transform.position).GetComponentsInChildren<GameObjectRight>(true)[0];
        // The player is put 20 m from a barrel on its own tile. Bob's human is sent to a spot 30 m
        // from there and Eve's to one 150 m away, so only the near one is expected shown.
        me.transform.position = barrel.transform.position + new Vector3(20, 1, 0);
        PhotonServer.RPC(bob, near.photonView.viewID, "RPCParachuting", "20000", me.transform.position + new Vector3(30, 0, 0));
        PhotonServer.RPC(eve, far.photonView.viewID, "RPCParachuting", "30000", me.transform.position + new Vector3(150, 0, 0));
        Wait(8);
        foreach (GameObjectRight b in Find<MapsManager>().GetComponentsInChildren<GameObjectRight>(true))
            Assert.Equal(b == barrel, b.gameObject.activeSelf);
        Assert.True(near.isShowBody && near.isShowUI);
        Assert.False(far.isShowBody || far.isShowUI);

        // a barrel knocked 200 m away is put back where it stood
        Vector3 place = barrel.transform.position;
        // Moves the barrel 250 m off with some speed. Within 11 s it must be back in place and at
        // rest.
        barrel.transform.position = place + new Vector3(250, 0, 0);
        barrel.GetComponent<Rigidbody>().velocity = Vector3.forward;
        Wait(11);
        Assert.Equal(place, barrel.transform.position);
        Assert.Equal(Vector3.zero, barrel.GetComponent<Rigidbody>().velocity);
    }
}
