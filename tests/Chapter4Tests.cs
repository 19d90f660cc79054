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
        for (int round = 0; !Output.Contains("END GAME GOOD!"); round++)
        {
            Assert.True(round < 4);
            string[] animals = Enumerable.Range(1, 6).Select(i => "animal" + i).ToArray();
            string[] wild = animals.Where(a => wildOnes.Contains(Shown(a))).ToArray();
            wildShown += wild.Length;
            if (round == 0)
            {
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
        Assert.Equal(4, wildShown);
        AssertWon("cap4game1");
    }
}
