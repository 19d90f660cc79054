/*
 * Checks the menu scene's button animations, hover feedback and what clicking free, locked and
 * intro buttons loads. Output is read through the counted "scene:", "movie:" and sound lines.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Interface;
using Xunit;

public class MenuTests : PlayTest
{
    /// <summary>
    /// The two-second wait lets the buttons finish popping in, so they start at unit scale.
    /// </summary>
    void Menu()
    {
        Load("Interface");
        Wait(2);
    }

    [Fact]
    public void ChapterButtonsPopInPulseAndTiltUnderThePointer()
    {
        Menu();
        Assert.Equal(Vector3.one, Find("cap6game3").transform.localScale);
        float largest = 0;
        // Samples 64 frames and keeps the largest x scale, so a pulse above 1.01 is caught even if
        // it ends between samples.
        for (int frame = 0; frame < 64; frame++)
        {
            Wait(Engine.frameTime);
            largest = Mathf(largest, Find("cap2game1").transform.localScale.x);
        }
        Assert.True(largest > 1.01f, "the buttons pulse on the focus timer");
        Wait(2);
        Assert.Equal(Vector3.one, Find("cap2game1").transform.localScale);

        Do("hover cap1game2");
        Wait(0.5f);
        // Hovering moves the mouseOver object under the hovered button and tilts it by about 10
        // degrees, checked to three decimals.
        Assert.Equal(Find("cap1game2").transform, Find("mouseOver").transform.parent);
        Assert.Equal(10, System.Math.Abs(Find("cap1game2").transform.rotation.eulerAngles.z), 3);
        // Each hover plays the mouseOver sound once, so the count rises to two after the second
        // hover.
        Assert.Equal(1, Count("♪ mouseOver"));

        Do("hover intro");
        Wait(0.5f);
        // Hovering another button returns the first one's tilt to zero.
        Assert.Equal(0, Find("cap1game2").transform.rotation.eulerAngles.z, 3);
        Assert.Equal(2, Count("♪ mouseOver"));
    }

    static float Mathf(float a, float b) { return a > b ? a : b; }

    [Fact]
    public void FreeGamesPlayTheirIntroMovieThenLoad()
    {
        Menu();
        Click("cap1game2");
        Wait(3);
        Assert.Contains("movie: c1i2.mp4", Output);
        Assert.Equal("cap1game2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LockedGamesAreGreyAndShowTheBuyBox()
    {
        Menu();
        // Locked games are tinted a colour other than white; the free one stays white.
        Assert.NotEqual(Color.white, Find("cap2game1").GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.white, Find("cap1game1").GetComponent<SpriteRenderer>().color);
        Click("cap2game1");
        Click("intro");
        Wait(3);
        Assert.Contains("buy box shown for cap2game1", Output);
        Assert.DoesNotContain("movie:", Output);
        // Only the first menu load appears as a scene line, so neither click leaves the menu.
        Assert.Equal(1, Count("scene: "));
    }

    [Fact]
    public void IntroPlaysItsMovieAndComesBackOnceOwned()
    {
        // Set after the constructor, which clears ownership, and before the menu loads.
        MainInterface.ownsGame = true;
        Menu();
        Click("intro");
        Wait(3.5f);
        Assert.Contains("movie: intro.mp4", Output);
        // A second Interface line shows that the menu loaded again after the movie.
        Assert.Equal(2, Count("scene: Interface"));
    }
}
