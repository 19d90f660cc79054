/*
 * Plays the three chapter-five scenes round by round through clicks and waits. Each test reads
 * what is on screen from each sequence's current child, and what was asked from the last sound
 * line in the captured output. It makes one wrong move in the first round only and checks that a
 * life was lost. It then answers every round correctly and expects the winning outro.
 */
using System.Linq;
using Xunit;

public class Chapter5Tests : PlayTest
{
    [Fact]
    public void RainbowNumbersPutsTheSunsNeighboursInTheClouds()
    {
        Load("cap5game1");
        for (int round = 0; round < 3; round++)
        {
            // The sun's value is the name of its shown child, so the answers are its neighbours: a
            // sun of 4 sends number5 to cloud1 and number3 to cloud2.
            int sun = int.Parse(Shown("sun"));
            if (round == 0)
            {
                // Clicking the sun's own number is the deliberate mistake, which leaves two lives.
                Click("number" + sun);
                AssertLifeLost();
            }
            Click("number" + (sun + 1));
            Assert.Equal((sun + 1).ToString(), Shown("cloud1/number"));
            Click("number" + (sun - 1));
            Assert.Equal((sun - 1).ToString(), Shown("cloud2/number"));
            Wait(1.1f);
        }
        AssertWon("cap5game1");
    }

    [Fact]
    public void FoxEatsGrapesFeedsTheFoxAsManyAsItAsks()
    {
        Load("cap5game2");
        for (int round = 0; round < 4; round++)
        {
            // The asked count is the part of the last clip name before its first dash.
            int asked = int.Parse(LastSound().Split('-')[0]);
            if (round == 0)
            {
                Click("okButton");
                Assert.DoesNotContain("Bad click!", Output);
                // asked % 5 + 1 never equals a positive asked, so this gives a wrong amount: asked
                // 3 clicks four grapes, asked 5 clicks one.
                for (int grape = 1; grape <= asked % 5 + 1; grape++) Click("grape" + grape);
                Click("okButton");
                AssertLifeLost();
                Assert.Equal("foxSad", Shown("fox"));
                Wait(1.1f);
                // After the sad fox, grape1 shows plain grape again, so the correct attempt starts
                // over.
                Assert.Equal("grape", Shown("grape1"));
            }
            for (int grape = 1; grape <= asked; grape++) Click("grape" + grape);
            Click("okButton");
            Assert.Equal("foxHappy", Shown("fox"));
            Wait(1.2f);
        }
        AssertWon("cap5game2");
    }

    [Fact]
    public void JumpingToadJumpsOntoTheLeavesOfTheAskedNumber()
    {
        Load("cap5game3");
        for (int round = 0; round < 3; round++)
        {
            Wait(0.8f);
            string asked = LastSound().Split('-')[2];
            // Only the leaves among leaf1 to leaf6 that exist in this round.
            string[] leaves = Enumerable.Range(1, 6).Select(i => "leaf" + i).Where(l => Find(l) != null).ToArray();
            string[] right = leaves.Where(l => Shown(l) == asked).ToArray();
            // Each round shows exactly three leaves with the asked number.
            Assert.Equal(3, right.Length);
            if (round == 0)
            {
                Click(leaves.First(l => !right.Contains(l)));
                AssertLifeLost();
                Assert.Equal("toadSad", Shown("toad"));
            }
            foreach (string leaf in right)
            {
                Click(leaf);
                Wait(0.7f);
            }
            Wait(1.6f);
        }
        AssertWon("cap5game3");
    }
}
