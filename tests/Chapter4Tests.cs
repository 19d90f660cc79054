/*
 * Plays the fourth chapter's scenes cap4game1, cap4game2 and cap4game3. The tests answer from what
 * the scene shows: which animals are wild, how many children sit on each side, and which maze is
 * drawn. The mazes are driven by arrow keys through Keys, or by clicking cells, with 0.7 s between
 * steps. One test loses all lives on thorns and follows the bad outro back to the menu.
 */
using System.Linq;
using Xunit;

public class Chapter4Tests : PlayTest
{
    [Fact]
    public void FindTheWildAnimalsFillsTheFrameWithTheWildOnes()
    {
        Load("cap4game1");
        string[] wildOnes = { "lion", "wolf", "bear" };
        int wildShown = 0;
        // Rounds run until the win is printed, but the assert caps them at four.
        for (int round = 0; !Output.Contains("END GAME GOOD!"); round++)
        {
            Assert.True(round < 4);
            string[] animals = Enumerable.Range(1, 6).Select(i => "animal" + i).ToArray();
            string[] wild = animals.Where(a => wildOnes.Contains(Shown(a))).ToArray();
            wildShown += wild.Length;
            if (round == 0)
            {
                // A farm animal marked and sent with OK costs a life. The second click unmarks it
                // before the wild ones are marked.
                string farm = animals.First(a => !wild.Contains(a));
                Click(farm);
                Click("okButton");
                AssertLifeLost();
                Click(farm);
            }
            foreach (string animal in wild) Click(animal);
            Click("okButton");
            Wait(2.5f);
        }
        // Across all rounds, four wild animals must have been shown.
        Assert.Equal(4, wildShown);
        AssertWon("cap4game1");
    }

    [Fact]
    public void CountLifesavingCollarsGivesEachChildACollar()
    {
        Load("cap4game2");
        for (int round = 0; round < 4; round++)
        {
            int left = Enumerable.Range(1, 4).Count(i => Find("leftKid" + i) != null);
            int right = Enumerable.Range(1, 4).Count(i => Find("rightKid" + i) != null);
            // The number of lights equals the number of children on both sides.
            Assert.Equal(left + right, Enumerable.Range(1, 5).Count(i => Find("light" + i) != null));
            if (round == 0)
            {
                // The wrong answer is one collar more than the children on a side that has fewer
                // than four. For example, 2 left children gives clicks on leftCollar1 to
                // leftCollar3. The collars are then back to "collar".
                string side = left < 4 ? "left" : "right";
                for (int collar = 1; collar <= (side == "left" ? left : right) + 1; collar++) Click(side + "Collar" + collar);
                AssertLifeLost();
                Assert.Equal("collar", Shown(side + "Collar1"));
            }
            for (int collar = 1; collar <= left; collar++) Click("leftCollar" + collar);
            for (int collar = 1; collar <= right; collar++) Click("rightCollar" + collar);
            Assert.Equal("happy", Shown("leftKid1/" + Shown("leftKid1")));
            if (round == 0)
            {
                // Two more clicks on a collar after the round is solved add no good click.
                Do("click leftCollar1", "click leftCollar1");
                Assert.Equal(1, Count("Good click!"));
            }
            Wait(1.1f);
        }
        AssertWon("cap4game2");
    }

    [Fact]
    public void LabyrinthLeadsBubuToTheExitOfEachMaze()
    {
        Load("cap4game3");
        for (int level = 0; level < 2; level++)
        {
            // The level1 maze is walked by keys along a path that steps on a thorn once. The other
            // maze is walked by clicking cells from 4_1 up to the exit 0_1.
            if (Shown("levels") == "level1")
            {
                Keys("Up Right Left Up Right Right Up Up");
                AssertLifeLost();
            }
            else
                foreach (string cell in "4_1 4_2 3_2 2_2 2_1 1_1 0_1".Split(' '))
                {
                    Click("cell_" + cell);
                    Wait(0.7f);
                }
            // One good click is counted per finished maze.
            Assert.Equal(level + 1, Count("Good click!"));
            Wait(1.6f);
        }
        AssertWon("cap4game3");
    }

    [Fact]
    public void LabyrinthIsLostOnTheThirdThorn()
    {
        Load("cap4game3");
        bool level1First = Shown("levels") == "level1";
        // Both thorns of the first maze, then its exit; then the first thorn of the other maze.
        Keys(level1First ? "Up Right Left Up Right Right Up Left Right Up" : "Right Up Down Right Up Up Left Left Right Up Up");
        // Two thorns leave one life.
        Assert.Equal(1, Lives());
        Wait(1.6f);
        // The first thorn of the second maze takes the last life. The bad outro then plays and
        // Navigator returns to the Interface scene.
        Keys(level1First ? "Right Up" : "Up Right");
        Wait(3.5f);
        Assert.Contains("END GAME BAD!", Output);
        Assert.Contains("movie: c4o3b.mp4", Output);
        Assert.Equal("Interface", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    static void Keys(string keys)
    {
        // "Up Right" sends "key UpArrow" and then "key RightArrow", with 0.7 s after each.
        foreach (string key in keys.Split(' '))
        {
            Do("key " + key + "Arrow");
            Wait(0.7f);
        }
    }
}
