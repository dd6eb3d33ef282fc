using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The way into the big world for J14/J15/J23/J25: a fast match from the main menu joins a room and loads the waiting
// room, whose countdown then loads "BigWorld" (loaded here at once).
public abstract class LandedInBigWorldTest : GameTest
{
    protected Human me;

    // Other players (added on the stand-in server) join the room while it is still open, in the waiting room.
    protected void EnterBigWorld(params PhotonPlayer[] others)
    {
        Load("MainMenu");
        Wait(3);
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(1);
        Assert.Equal("WaittingRoom", SceneManager.GetActiveScene().name);
        // Joins must happen now, while the room is still open in the waiting room.
        foreach (PhotonPlayer p in others) Assert.True(PhotonServer.JoinRoom(p, PhotonNetwork.room.Name));
        // Loaded at once instead of waiting out the countdown.
        Load("BigWorld");
        // me stays null if no human of this client exists.
        foreach (Human h in Object.FindObjectsOfType<Human>()) if (h.isMine) me = h;
    }

    protected GameObject JumpButton { get { return (GameObject)Blanks.Get(Find<Airplane>(), "parachutingButton"); } }

    // Waits until the plane is over the map (its jump button shown) and jumps as the button does.
    protected void Jump()
    {
        // At most 60 s for the plane to reach the map; Parachuting is called even if the button
        // never shows.
        for (int i = 0; i < 60 && !JumpButton.activeSelf; i++) Wait(1);
        Find<GameItemButtonCenter>().Parachuting();
    }

    protected void JumpAndLand()
    {
        Jump();
        // At most 60 s of falling; the caller checks that the player landed.
        for (int i = 0; i < 60 && me.isParachuting; i++) Wait(1);
    }

    // The map tile (MapsManager) under a point.
    protected static Map TileAt(Vector3 p) { return Find<MapsManager>().map2DArray[(int)(p.x / 1000)].maps[(int)(p.z / 1000)]; }
}

// J14 Drop in.
public class DropInTests : LandedInBigWorldTest
{
    [Fact]
    public void RidesThePlaneJumpsParachutesAndLandsWithTheCameraFollowing()
    {
        EnterBigWorld();
        GameCamera camera = Find<GameCamera>();
        Assert.Equal(GameCamera.airplaneMode, camera.CameraMode);
        Assert.True(me.onPlane);
        Assert.Same(Find<Airplane>().transform, me.transform.parent);
        Wait(5);
        // Still hidden after 5 s, as the plane starts outside the map.
        Assert.False(JumpButton.activeSelf);   // the plane comes in from outside the map

        Jump();
        Assert.Equal(GameCamera.parachutingMode, camera.CameraMode);
        Assert.Null(me.transform.parent);
        Assert.False(JumpButton.activeSelf);
        Wait(3);
        Assert.True(me.isParachuting && ((GameObject)Blanks.Get(me, "parachute")).activeSelf);
        for (int i = 0; i < 60 && me.isParachuting; i++) Wait(1);

        Assert.Equal(GameCamera.groundMode, camera.CameraMode);
        Assert.InRange(me.transform.position.y, 0f, 1.5f);
        // The == of Unity objects is also true for a destroyed parachute.
        Assert.True((GameObject)Blanks.Get(me, "parachute") == null);
        Assert.True(((GameObject)Blanks.Get(Find<GameItemButtonCenter>(), "humanItemButtons")).activeSelf);
        Assert.InRange((camera.transform.position - me.transform.position).magnitude, 0f, 2f);
        // the map tile under the camera is shown with its objects, a far one hidden
        Vector3 at = me.transform.position;
        // The far tile lies in the opposite quadrant: 3500 when the player is below 2000, else
        // 500, for x and z each.
        Map near = TileAt(at), far = TileAt(new Vector3(at.x < 2000 ? 3500 : 500, 0, at.z < 2000 ? 3500 : 500));
        Assert.True(near.gameObject.activeSelf && near.wasInstantiated);
        Assert.False(far.gameObject.activeSelf);
    }

    [Fact]
    public void ThePlaneDropsWhoeverStaysAboardNearTheEndOfItsLine()
    {
        EnterBigWorld();
        Vector3 end = Find<Airplane>().endJumpPosition;
        // At most 90 s aboard; the plane drops the player on its own.
        for (int i = 0; i < 90 && me.onPlane; i++) Wait(1);
        Assert.True(me.isParachuting);
        Assert.Equal(GameCamera.parachutingMode, Find<GameCamera>().CameraMode);
        // Distance on the ground only (y taken from the end point) from endJumpPosition.
        Assert.InRange((new Vector3(me.transform.position.x, end.y, me.transform.position.z) - end).magnitude, 240f, 300f);
    }
}
