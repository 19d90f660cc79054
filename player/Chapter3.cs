/*
 * Builds the three chapter-three game scenes, laying out words, eggs and animals so that an array
 * index carries a count. The word set at index i has i+1 syllables, and the animal variant at
 * index i shows i+1 animals. Clips come from the same name lists, so they line up with the
 * pictures.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;

public static partial class Scenes
{
    // cap3game1: words of one, two and three syllables; open a flower for each syllable.
    static void SylabeCountScene()
    {
        SylabeCount game = Game<SylabeCount>();
        // Row i holds words of i+1 syllables, matching a count of i+1 flowers.
        string[][] words = { new[] { "sun", "cat" }, new[] { "apple", "tiger" }, new[] { "banana", "butterfly" } };
        GameObject image = Obj("image", 0, 2);
        game.imageParts = new ObjectSequence[words.Length];
        game._clips = new MultiDimensionalAudioclipArray[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            game.imageParts[i] = Seq("set" + (i + 1), image, words[i]);
            // Clip names equal the words, so clip j of set i belongs to picture j of that set.
            game._clips[i] = new MultiDimensionalAudioclipArray { elements = Clips(words[i]) };
        }
        game.image = image.AddComponent<ObjectSequence>();
        game.flowers = new ObjectSequence[3];
        // Flowers at x -2, 0 and 2, each with a "bud" and a "bloom" child.
        for (int i = 0; i < 3; i++) game.flowers[i] = Seq("flower" + (i + 1), 2 * i - 2, -2, "bud", "bloom");
        game.okButton = Sprite("okButton", null, 6, -4).gameObject;
        game.relistenButton = Sprite("relistenButton", null, -8, -4).gameObject;
    }

    // cap3game2: five eggs in the nest; split them between the two rows as the numbers say.
    static void CountEggsScene()
    {
        CountEggs game = Game<CountEggs>();
        game.totalEggs = new ObjectSequence[5];
        // Five nest eggs at x -2 to 2 along y 3, each a sequence with a single child.
        for (int i = 0; i < 5; i++) game.totalEggs[i] = Seq("nestEgg" + (i + 1), i - 2, 3, "egg");
        game.totalNumberSequence = Seq("total", 4, 3, Numbers(1, 5));
        game.topEggs = new ObjectSequence[4];
        game.bottomEggs = new ObjectSequence[4];
        for (int i = 0; i < 4; i++)
        {
            // The top and bottom rows have four places each at x -2 to 1, at y 0 and y -2.
            game.topEggs[i] = Seq("topEgg" + (i + 1), i - 2, 0, "egg", "markedEgg");
            game.bottomEggs[i] = Seq("bottomEgg" + (i + 1), i - 2, -2, "egg", "markedEgg");
        }
        game.topNumberSequence = Seq("top", 4, 0, Numbers(1, 4));
        game.bottomNumberSequence = Seq("bottom", 4, -2, Numbers(1, 4));
        game.okButton = Sprite("okButton", null, 6, -4).gameObject;
    }

    // cap3game3: one, two or three animals of a kind in the field; mark them all.
    static void FindTheAnimalsScene()
    {
        FindTheAnimals game = Game<FindTheAnimals>();
        string[] kinds = { "cow", "pig", "goat" };
        GameObject animals = Obj("animals");
        game.animalNumbers = new ObjectSequence[kinds.Length];
        game._clips = new MultiDimensionalAudioclipArray[kinds.Length];
        for (int k = 0; k < kinds.Length; k++)
        {
            // Fields are named in the plural, for example "cows".
            GameObject field = Obj(kinds[k] + "s", animals);
            for (int count = 1; count <= 3; count++)
            {
                GameObject variant = Obj(new[] { "one", "two", "three" }[count - 1], field);
                // Variant "two" holds cow1 and cow2 at x -2 and 0, and each animal sprite gets its
                // own shadow that starts hidden.
                for (int i = 1; i <= count; i++) Hidden("shadow", Sprite(kinds[k] + i, variant, 2 * i - 4, 0).gameObject);
            }
            // Its children are one, two and three, so index i shows i+1 animals.
            game.animalNumbers[k] = field.AddComponent<ObjectSequence>();
            // Three spoken prompts for the kind, in the order find, where, mark.
            game._clips[k] = new MultiDimensionalAudioclipArray { elements = Clips("find-the-" + kinds[k] + "s", "where-are-the-" + kinds[k] + "s", "mark-the-" + kinds[k] + "s") };
        }
        game.animals = animals.AddComponent<ObjectSequence>();
        game.okButton = Sprite("okButton", null, 6, -4).gameObject;
        game.relistenButton = Sprite("relistenButton", null, -8, -4).gameObject;
    }
}
