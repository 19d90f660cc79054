using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    // Pictures 0 to 12 are farm animals, 13 and on wild ones.
    static readonly string[] farmAndWild = { "cow", "pig", "sheep", "goat", "horse", "hen", "duck", "goose", "rabbit",
        "donkey", "turkey", "cat", "dog", "lion", "wolf", "bear" };

    // cap4game1: six animals a round; mark the wild ones, which go into the frame until it is full.
    static void FindTheWildAnimalsScene()
    {
        FindTheWildAnimals game = Game<FindTheWildAnimals>();
        game._clickFXClip = Clip("clickFX", 0.2f);
        game._clips = Clips("bravo", "well-done", "great");
        game.animals = new ObjectSequence[6];
        game.crosshairs = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            game.animals[i] = Seq("animal" + (i + 1), 3 * (i % 3) - 3, -1 - 3 * (i / 3), farmAndWild);
            game.crosshairs[i] = Hidden("crosshair", game.animals[i].gameObject);
        }
        GameObject frame = Obj("frame", 0, 4);
        game.cadruTransform = frame.transform;
        game.cadruAnimals = new ObjectSequence[4];
        for (int i = 0; i < 4; i++)
        {
            game.cadruAnimals[i] = Seq("slot" + (i + 1), frame, farmAndWild);
            game.cadruAnimals[i].transform.localPosition = new Vector3(2 * i - 3, 0, 0);
        }
        game.okButton = Sprite("okButton", null, 6, -4).gameObject;
    }
}
