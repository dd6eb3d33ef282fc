/*
 * Opens the options menu on a fresh menu launch and toggles frame rate, music and shadows. It
 * checks that each takes effect at once and again after a restart with the saved data.
 */
using UnityEngine;
using Xunit;

// J11 Options: GameOptionsMenu, GameOptions, GameFrameSetting, GameResolutionSetting, ChooseSystemLanguage, GameBGM.
public class OptionsTests : MenuTest
{
    static AudioSource Music() { return (AudioSource)Blanks.Get(Find<GameBGM>(), "myAudioSource"); }

    [Fact]
    public void BgmShadowsAndFrameRateAreSavedAndAppliedNextLaunch()
    {
        StartMenu();
        GameOptionsMenu options = Any<GameOptionsMenu>();
        options.OpenMenu();
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.True(Music().isPlaying);

        // Each button flips one setting: 30 to 60 fps, quality level 0 to 2, and music from
        // playing to stopped. One frame lets the labels update.
        options.FrameButton();
        options.BGMButton();
        options.ShadowButton();
        Engine.RunFrames(1);
        Assert.Contains("帧率已设置为 60", Screen());
        Assert.Contains("60 FPS", Screen());
        Assert.Contains("BGM off", Screen());
        Assert.Contains("Shadows off", Screen());
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.False(Music().isPlaying);

        Restart();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.False(Music().isPlaying);
        Any<GameOptionsMenu>().OpenMenu();
        Assert.Contains("BGM off", Screen());
    }

}
