using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Interface;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Plays scenes built by the player's own builders, through the player's own commands, on a fresh world.
public abstract class PlayTest : IDisposable
{
    /// <summary>
    /// Kept at construction so Dispose can put the real console back.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    static PlayTest()
    {
        Scenes.Register();
    }

    protected PlayTest()
    {
        // Each test gets its own writer, so Output and Count see only this test's lines.
        Console.SetOut(output);
        Engine.Reset();
        MainInterface.ownsGame = false;
        // A fixed seed makes random draws repeat on every run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected string Output { get { return output.ToString(); } }

    protected int Count(string text)
    {
        // There is one more piece than matches: "ab" in "xabyab" gives three pieces, so 2.
        return Output.Split(text).Length - 1;
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    protected static void Click(string name) { Do("click " + name); }

    /// <summary>
    /// Invariant culture writes 3.5 as "3.5", never "3,5".
    /// </summary>
    protected static void Wait(float seconds) { Do("wait " + seconds.ToString(CultureInfo.InvariantCulture)); }

    protected static GameObject Find(string nameOrPath) { return Engine.Find(nameOrPath); }

    protected static T Find<T>(string nameOrPath) { return Engine.Find(nameOrPath).GetComponent<T>(); }

    // The name of the shown child of a sequence: what the child sees there.
    protected static string Shown(string nameOrPath)
    {
        return Find<EduUtils.Visual.ObjectSequence>(nameOrPath).CurrentChild.name;
    }

    protected static int Lives() { return Find("lifeHUD").GetComponentsInChildren<SpriteRenderer>().Length; }

    // What the child heard last: the clip's name.
    protected string LastSound()
    {
        string output = Output;
        // The + 2 skips the marker and its space; Trim drops a trailing '\r'.
        int start = output.LastIndexOf("♪ ") + 2;
        return output.Substring(start, output.IndexOf('\n', start) - start).Trim();
    }

    protected void AssertLifeLost()
    {
        Assert.Contains("Bad click!", Output);
        Assert.Equal(2, Lives());
    }

    // The good outro is configured and the video player comes, then the menu.
    protected void AssertWon(string scene)
    {
        // Uses the fourth and ninth characters, so the scene name needs at least nine.
        string outro = "c" + scene[3] + "o" + scene[8] + "g.mp4";
        Wait(3.5f);
        Assert.Contains("END GAME GOOD!", Output);
        // Dropping '\r' lets the match hold under either line ending.
        Assert.Contains("scene: VideoPlayer\nmovie: " + outro, Output.Replace("\r", ""));
        Assert.Equal("Interface", SceneManager.GetActiveScene().name);
    }
}
