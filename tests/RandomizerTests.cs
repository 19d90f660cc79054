using System.Linq;
using EduUtils.GameUtil;
using Xunit;

// The rule that the games' rounds and endings rest on: no number comes twice until all have come.
public class RandomizerTests
{
    [Fact]
    public void DrawsEachNumberOnceThenRefillsOnlyWhenAllowed()
    {
        // Both bounds count, giving four numbers.
        Randomizer range = new Randomizer(2, 5);
        Assert.Equal(new[] { 2, 3, 4, 5 }, Enumerable.Range(0, 4).Select(_ => range.getRandom()).OrderBy(n => n));
        Assert.False(range.randomRule.hasNumbersLeft());
        // Drawing from an empty pool refills it, so numbers remain afterwards.
        range.getRandom();
        Assert.True(range.randomRule.hasNumbersLeft());

        Randomizer indexes = new Randomizer(new[] { "a", "b", "c" }, false);
        indexes.getRandom();
        indexes.randomRule.Reset();
        // After Reset, each of the three indexes comes exactly once.
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 3).Select(_ => indexes.getRandom(false)).OrderBy(n => n));
        Assert.False(indexes.randomRule.hasNumbersLeft());
    }
}
