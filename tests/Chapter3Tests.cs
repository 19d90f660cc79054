/*
 * Plays the counting scenes cap3game1, cap3game2 and cap3game3. In each round the test reads the
 * amount from the scene, marks that many items, and presses OK. In the first round it first
 * answers wrongly to check that a life is lost.
 */
using System.Linq;
using Xunit;

public class Chapter3Tests : PlayTest
{
    [Fact]
    public void SylabeCountOpensAFlowerForEachSyllable()
    {
        Load("cap3game1");
        for (int round = 0; round < 5; round++)
        {
            // The shown image name holds its syllable count from the fourth character on.
            int syllables = int.Parse(Shown("image").Substring(3));
            // The object named after the image shows the same value as the last sound played.
            Assert.Equal(LastSound(), Shown(Shown("image")));
            if (round == 0)
            {
                Click("okButton");
                AssertLifeLost();
            }
            for (int flower = 1; flower <= syllables; flower++) Click("flower" + flower);
            Click("okButton");
            Wait(1.1f);
        }
        AssertWon("cap3game1");
    }

    [Fact]
    public void CountEggsSplitsTheNestBetweenTheRows()
    {
        Load("cap3game2");
        for (int round = 0; round < 4; round++)
        {
            int top = int.Parse(Shown("top")), bottom = int.Parse(Shown("bottom"));
            Assert.Equal(top + bottom, int.Parse(Shown("total")));
            if (round == 0)
            {
                // Pressing OK with no eggs placed is not a bad click.
                Click("okButton");
                Assert.DoesNotContain("Bad click!", Output);
                Click("topEgg1");
                Click("okButton");
                // One top egg and then OK is wrong. It costs a life and sets topEgg1 back to
                // "egg".
                AssertLifeLost();
                Assert.Equal("egg", Shown("topEgg1"));
            }
            for (int egg = 1; egg <= top; egg++) Click("topEgg" + egg);
            for (int egg = 1; egg <= bottom; egg++) Click("bottomEgg" + egg);
            Click("okButton");
            Wait(1.1f);
        }
        AssertWon("cap3game2");
    }

    [Fact]
    public void FindTheAnimalsMarksEveryAnimalOfEachKind()
    {
        Load("cap3game3");
        for (int round = 0; round < 3; round++)
        {
            string kind = Shown("animals");
            if (round == 0)
            {
                Click("okButton");
                AssertLifeLost();
            }
            // Turns the shown word into a count: "two" gives 2. A word not in the list gives 0
            // clicks.
            int count = new[] { "one", "two", "three" }.ToList().IndexOf(Shown(kind)) + 1;
            // TrimEnd drops every trailing 's', so "bears" gives bear1, bear2, and so on.
            for (int animal = 1; animal <= count; animal++) Click(kind.TrimEnd('s') + animal);
            Click("okButton");
            Wait(3);
        }
        AssertWon("cap3game3");
    }
}
