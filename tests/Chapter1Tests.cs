/*
 * Plays the first chapter's scenes cap1game1 and cap1game2 through the PlayTest helpers. Each test
 * loads a scene, clicks objects by name, lets game time pass with Wait, and then checks the
 * printed output, the lives and the active scene. The winning tests read each round's question
 * from the scene before answering, so they pass whatever numbers the game draws. Each one first
 * makes a wrong move to check the cost in lives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Visual;
using Xunit;

public class Chapter1Tests : PlayTest
{
    [Fact]
    public void CloseButtonGoesBackToTheMenuOnce()
    {
        Load("cap1game1");
        // The second click lands during Navigator's 0.5 s fade wait, before the first load has
        // finished, and must not start a second load.
        Click("closeButton");
        Click("closeButton");
        Wait(1);
        Assert.Equal(1, Count("scene: Interface"));
        Assert.Equal("Interface", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void IcecreamMachineServesEveryChild()
    {
        Load("cap1game1");
        Wait(1.5f);
        // Pressing OK before any scoop is served is a bad click, which leaves 2 lives.
        Click("okButton");
        Assert.Contains("Bad click!", Output);
        Assert.Equal(2, Lives());
        for (int round = 0; round < 4; round++)
        {
            // The number of scoops this child asks for is read from the scene, so the loop fits
            // whatever was drawn.
            int asked = int.Parse(Shown("scoopsAsked"));
            for (int i = 0; i < asked; i++)
            {
                Click("icecreamMachine");
                Wait(4.5f);
            }
            // In the first round, if there is room, one scoop too many is added. Clicking the one
            // below it leaves both, while clicking the top one removes it. For example, with 2
            // asked, scoop3 is added, scoop2 stays and scoop3 goes.
            if (round == 0 && asked < 3)
            {
                Click("icecreamMachine");
                Wait(4.5f);
                Assert.NotNull(Find("scoop" + (asked + 1)));
                Click("scoop" + asked);
                Assert.NotNull(Find("scoop" + asked));
                Click("scoop" + (asked + 1));
                Assert.Null(Find("scoop" + (asked + 1)));
            }
            Click("okButton");
            Wait(4);
        }
        // There is one good click per child; the extra-scoop detour adds none.
        Assert.Equal(4, Count("Good click!"));
        AssertWon("cap1game1");
    }

    [Fact]
    public void BeehiveMatchesBeesAndHivesInEitherOrder()
    {
        Load("cap1game2");
        for (int round = 0; round < 3; round++)
        {
            // The arrow alternates: rounds 0 and 2 are ascending and round 1 is descending.
            Assert.Equal(round % 2 == 0 ? "ascending" : "descending", Shown("arrow"));
            for (int bee = 0; bee < 4; bee++)
            {
                string hive = "hive" + HiveOf("bee" + bee);
                if (bee % 2 == 0) Click("bee" + bee);
                if (round == 0 && bee == 0)
                {
                    // Any hive still showing a number is a wrong hive, because the right one is
                    // the hive hiding this bee's number.
                    Click("hive" + Enumerable.Range(0, 5).First(i => Find("hive" + i + "/number") != null));
                    Assert.Contains("Bad click!", Output);
                    Assert.Equal(2, Lives());
                }
                if (bee % 2 == 0) Click(hive);
                else Do("click " + hive, "click bee" + bee);
                Wait(1.2f);
                Assert.Equal(Shown("bee" + bee + "/number"), Shown(hive + "/number"));
                if (round == 0 && bee == 0)
                {
                    // Matching bee0 again after it is placed must not count a second good click.
                    Do("click bee0", "click " + hive);
                    Assert.Equal(1, Count("Good click!"));
                }
            }
            Wait(1.5f);
        }
        AssertWon("cap1game2");
    }

    [Fact]
    public void LosingTheLastLifePlaysTheBadOutroOnce()
    {
        Load("cap1game2");
        Click("bee0");
        int right = HiveOf("bee0");
        // Clicks three wrong hives, skipping the right one, to use up every life. The direct
        // die(1) call afterwards must only warn, so the bad outro movie is printed once.
        for (int hive = 0, wrong = 0; wrong < 3; hive++)
            if (hive != right)
            {
                Click("hive" + hive);
                wrong++;
            }
        Find<Beehive>("Beehive").die(1);
        Wait(3.5f);
        Assert.Contains("END GAME BAD!", Output);
        Assert.Contains("warning: Cannot call die more than 1 time!!!", Output);
        Assert.Equal(1, Count("movie: "));
        Assert.Contains("movie: c1o2b.mp4", Output);
    }

    // The hive that hides the bee's number: the arrow says which way the numbers go.
    static int HiveOf(string bee)
    {
        // The hives are 0 to 4 and the numbers 1 to 5. Number 1 gives hive0 when ascending and
        // hive4 when descending, and number 3 gives hive2 either way.
        int number = int.Parse(Shown(bee + "/number"));
        return Shown("arrow") == "ascending" ? number - 1 : 5 - number;
    }
}
