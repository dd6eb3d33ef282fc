/*
 * Drives the landed player's human through faked touches: a touch begins in the lower left to take
 * the stick, and a move sets its direction. The tests then check distance, direction, animation
 * flags, footstep audio, the camera and the mini-map. Parachute drift and two ways of drowning are
 * covered as well.
 */
using UnityEngine;
using Xunit;

// J15 Move and look.
public class MoveAndLookTests : LandedInBigWorldTest
{
    static void Touch(float x, float y, TouchPhase phase)
    {
        // Every call uses one finger with id 0, and the frame run lets the game read the touch
        // before the next step.
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase });
        Engine.RunFrames(1);
    }

    // Takes the stick (its place is the screen's middle; a touch starts it in the lower left) and pushes it toward
    // the way to go on the ground (the stick's up-right is the ground's +x).
    static void Stick(Vector3 way)
    {
        way = way.normalized;
        Touch(100, 100, TouchPhase.Began);
        // Worked example: a way of +x puts the touch at (852, 572), up and right of the middle
        // (640, 360). For (1, 0, 1) normalised, x - z is 0 and x + z about 1.414, giving (640,
        // 660), straight up. Any flat unit way ends about 300 px from the middle.
        Touch(640 + 212 * (way.x - way.z), 360 + 212 * (way.x + way.z), TouchPhase.Moved);
    }

    [Fact]
    public void TheStickMovesTheHumanThatWayRunningWithFootstepsAndTheCameraFollows()
    {
        EnterBigWorld();
        JumpAndLand();
        Wait(2);
        GameCamera camera = Find<GameCamera>();
        HumanAnimation animation = me.GetComponentsInChildren<HumanAnimation>()[0];
        Vector3 start = me.transform.position, cameraStart = camera.transform.position;

        Vector3 way = new Vector3(2000, 0, 2000) - start;   // toward the middle of the map
        way.y = 0;
        Stick(way);
        Wait(2);
        Vector3 moved = me.transform.position - start;
        moved.y = 0;
        Assert.InRange(moved.magnitude, 14f, 17f);   // 8 m/s
        // The path and the body's facing must both lie within 5° of the stick's way.
        Assert.InRange(Vector3.Angle(moved, way), 0f, 5f);
        Assert.InRange(Vector3.Angle(moved, me.bodys.transform.forward), 0f, 5f);
        Assert.True((bool)Blanks.Get(animation, "isRun"));
        Assert.True(((AudioSource)Blanks.Get(me.humanAudio, "footsteps_AudioSource")).isPlaying);
        Assert.InRange(Vector3.Angle(camera.transform.position - cameraStart, moved), 0f, 10f);
        // The mini-map x label shows the camera's x cut to a whole number.
        Assert.Equal(((int)camera.transform.position.x).ToString(), ((UILabel)Blanks.Get(Find<MiniMapSystem>(), "x_UILabel")).text);

        // Lifting the finger is the Ended phase, and the place where it ends does not matter.
        Touch(0, 0, TouchPhase.Ended);
        Vector3 stop = me.transform.position;
        Wait(1);
        // Within a second of release the human moves no more than 0.3 m.
        Assert.InRange((me.transform.position - stop).magnitude, 0f, 0.3f);
        Assert.True((bool)Blanks.Get(animation, "isIdle"));
        Assert.False(((AudioSource)Blanks.Get(me.humanAudio, "footsteps_AudioSource")).isPlaying);
    }

    [Fact]
    public void OnlyATouchInTheLowerLeftTakesTheStickAndNobodyWalksOnThePlane()
    {
        EnterBigWorld();
        Wait(5);
        Touch(100, 100, TouchPhase.Began);
        Wait(1);
        // On the plane the stick is taken, yet the human stays parented to the airplane at its
        // local origin.
        Assert.True(Find<MobileController>().isTouchingJoystick);
        Assert.Same(Find<Airplane>().transform, me.transform.parent);
        Assert.Equal(Vector3.zero, me.transform.localPosition);
        Touch(100, 100, TouchPhase.Ended);

        JumpAndLand();
        Vector3 start = me.transform.position;
        // Touches in the lower right and upper left do not take the stick.
        foreach (Vector2 p in new[] { new Vector2(1000, 100), new Vector2(100, 600) })
        {
            Touch(p.x, p.y, TouchPhase.Began);
            Wait(1);
            Assert.False(Find<MobileController>().isTouchingJoystick);
            Touch(p.x, p.y, TouchPhase.Ended);
        }
        Assert.InRange((me.transform.position - start).magnitude, 0f, 0.3f);
    }

    [Fact]
    public void TheParachuteSteeredWestDriftsAtMost30MetresASecondAsEastward()
    {
        EnterBigWorld();
        Jump();
        Stick(-Vector3.right);
        Wait(5);
        Assert.True(me.isParachuting);
        float x = me.transform.position.x;
        Wait(1);
        // In the one second measured the human moves 25 to 30.5 m west.
        Assert.InRange(x - me.transform.position.x, 25f, 30.5f);
    }

    [Fact]
    public void WalkingIntoTheLakeDrowns()
    {
        EnterBigWorld();
        JumpAndLand();
        // set down on the west shore of the lake of the tile it landed on, then walk east into it
        Map tile = TileAt(me.transform.position);
        Wait(7);
        Water lake = tile.GetComponentsInChildren<Water>()[0];
        // The human is set 24 m west of the lake object's position and 1 m up. Standing still
        // there for a second does not drown it, but two seconds walking east do.
        me.transform.position = lake.transform.position + new Vector3(-24, 1, 0);
        Wait(1);
        Assert.False(me.dead);
        Stick(Vector3.right);
        Wait(2);
        Assert.True(me.dead);
        // The death line names the player and ends with the words for drowned.
        Assert.Contains(Screen().Split('\n'), l => l.Contains(PlayerInformation.MyName) && l.EndsWith(" 溺水了"));
    }

    [Fact]
    public void FallingOutOfTheWorldDrowns()
    {
        EnterBigWorld();
        Jump();
        // y = -501 puts the human below the world during the jump, and within two seconds the same
        // drowning line is shown.
        me.transform.position = new Vector3(me.transform.position.x, -501, me.transform.position.z);
        Wait(2);
        Assert.True(me.dead);
        Assert.Contains(Screen().Split('\n'), l => l.Contains(PlayerInformation.MyName) && l.EndsWith(" 溺水了"));
    }
}
