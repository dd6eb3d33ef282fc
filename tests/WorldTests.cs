/*
 * Checks the big world's ambient light and its clouds from landing to the parachute fall. Light
 * reads the AmbientSystem's light objects, requires exactly one to be active and returns its
 * index. CameraCloud is the cloud held by the GameCamera, and Clouds leaves it out so only the
 * world's clouds are counted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J25 World.
public class WorldTests : LandedInBigWorldTest
{
    static Cloud CameraCloud { get { return (Cloud)Blanks.Get(Find<GameCamera>(), "cloud"); } }

    static Cloud[] Clouds() { return Object.FindObjectsOfType<Cloud>().Where(c => c != CameraCloud).ToArray(); }

    // The ambient light the room chose (AmbientSystem: morning, noon, sunset, night).
    static int Light()
    {
        GameObject[] lights = (GameObject[])Blanks.Get(Find<AmbientSystem>(), "ambientlLights");
        Assert.Single(lights, l => l.activeSelf);
        return System.Array.FindIndex(lights, l => l.activeSelf);
    }

    [Fact]
    public void CloudsComeAroundTheCameraUnderTheRoomsLightAndFadeAwayBelowTheParachute()
    {
        EnterBigWorld();
        // Light 3 sets a blue ambient colour, and every other light sets the same grey.
        Assert.Equal(Light() == 3 ? new Color(0.2274f, 0.3921f, 1f) : new Color(0.5451f, 0.5451f, 0.5451f), RenderSettings.ambientLight);
        Wait(10);
        Transform camera = Find<GameCamera>().transform;
        Assert.NotEmpty(Clouds());
        foreach (Cloud c in Clouds())
        {
            // Each world cloud sits at height 40, within 350 m of the point at that height below
            // the camera.
            Assert.Equal(40f, c.transform.position.y, 3);
            Assert.InRange((c.transform.position - new Vector3(camera.position.x, 40, camera.position.z)).magnitude, 0f, 350f);
        }
        Assert.False(CameraCloud.gameObject.activeSelf);

        Jump();
        // Steps one frame at a time, up to 3000, until the player is at or below 215; the camera
        // cloud must then be partly transparent.
        for (int i = 0; i < 3000 && me.transform.position.y > 215; i++) Engine.RunFrames(1);
        Assert.True(CameraCloud.gameObject.activeSelf);
        Assert.InRange(CameraCloud.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);   // fading in
        // Steps down to 199 plus one frame. By then the cloud system and the world clouds must be
        // gone, and the camera cloud hides within 2 s.
        for (int i = 0; i < 300 && me.transform.position.y > 199; i++) Engine.RunFrames(1);
        Engine.RunFrames(1);
        Assert.InRange(CameraCloud.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);   // fading out
        Assert.Null(Find<CloudSystem>());
        Assert.Empty(Clouds());
        Wait(2);
        Assert.False(CameraCloud.gameObject.activeSelf);
    }
}
