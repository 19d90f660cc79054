/*
 * Builds the three chapter-five game scenes: number buttons and clouds, grapes for the fox, and
 * leaves for the toad. Number sequences come from Numbers, so a child's index is its number minus
 * the first number of the range.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;

public static partial class Scenes
{
    // cap5game1: the sun shows 1 to 5; its neighbours go into the two clouds, from the rainbow of 0 to 6.
    static void RainbowNumbersScene()
    {
        RainbowNumbers game = Game<RainbowNumbers>();
        // An empty array rather than null, because this scene has no voice clips.
        game._clips = new AudioClip[0];
        game.sunNumber = Seq("sun", 0, 4, Numbers(1, 5));
        // Seven colours in rainbow order, one per number button from 0 to 6.
        Color[] rainbow = { red, new Color(1, 0.5f, 0), yellow, green, new Color(0, 1, 1), blue, new Color(0.5f, 0, 1) };
        game.colors = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            // Buttons "number0" to "number6" at x -6 to 6 along y -4.
            SpriteRenderer button = Sprite("number" + i, null, 2 * i - 6, -4);
            button.color = rainbow[i];
            game.colors[i] = button.gameObject;
        }
        game.clouds = new ObjectSequence[2];
        game.cloudNumbers = new ObjectSequence[2];
        game.cloudRenderers = new SpriteRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            game.clouds[i] = Seq("cloud" + (i + 1), 6 * i - 3, 2, "cloudEmpty", "cloudFilled");
            // The renderer sits on the cloud object itself, beside its empty and filled children.
            game.cloudRenderers[i] = game.clouds[i].gameObject.AddComponent<SpriteRenderer>();
            // Numbers(0, 6) starts at 0, so here the child index equals the number, while in the
            // sun's 1-to-5 sequence the index is the number minus one.
            game.cloudNumbers[i] = Seq("number", game.clouds[i].gameObject, Numbers(0, 6));
        }
        game.cloudBlinkColor = new Color(0.6f, 0.6f, 1);
    }

    // cap5game2: the fox asks for 1 to 5 grapes.
    static void FoxEatsGrapesScene()
    {
        FoxEatsGrapes game = Game<FoxEatsGrapes>();
        // Clip i asks for i+1 grapes.
        game._clips = Clips("1-grape", "2-grapes", "3-grapes", "4-grapes", "5-grapes");
        game.fox = Seq("fox", -5, 0, "foxWaiting", "foxHappy", "foxSad");
        game.foxMouthPosition = Obj("foxMouth", -4.5f, 1).transform;
        game.grapes = new ObjectSequence[5];
        // Grapes at x 0 to 4, with y alternating 2, 1, 2, 1, 2 from 2 - i % 2.
        for (int i = 0; i < 5; i++) game.grapes[i] = Seq("grape" + (i + 1), i, 2 - i % 2, "grape", "pickedGrape");
        game.okButton = Sprite("okButton", null, 6, -4).gameObject;
        game.relistenButton = Sprite("relistenButton", null, -8, -4).gameObject;
    }

    // cap5game3: six leaves with 1 to 3 flowers; the toad jumps onto the three leaves of the asked number.
    static void JumpingToadScene()
    {
        JumpingToad game = Game<JumpingToad>();
        // Clip i asks for the number i+1.
        game._clips = Clips("where-is-1", "where-is-2", "where-is-3");
        game.numbers = new ObjectSequence[6];
        game.flowers = new MultiDimensionalGameObjectArray[6];
        for (int i = 0; i < 6; i++)
        {
            // Two rows of three leaves, at x -3, 0 or 3 and y 2 or -1.
            game.numbers[i] = Seq("leaf" + (i + 1), 3 * (i % 3) - 3, 2 - 3 * (i / 3), Numbers(1, 3));
            game.flowers[i] = new MultiDimensionalGameObjectArray { elements = new GameObject[3] };
            // The flowers are added under the leaf after its number sprites, so the leaf's
            // children are "1", "2", "3", then flower1 to flower3.
            for (int j = 0; j < 3; j++) game.flowers[i].elements[j] = Sprite("flower" + (j + 1), game.numbers[i].gameObject).gameObject;
        }
        game.toad = Seq("toad", -7, -3, "toadIdle", "toadHappy", "toadSad");
        // Same spot as the toad, at (-7, -3).
        game.grass = Sprite("grass", null, -7, -3).gameObject;
        game.relistenButton = Sprite("relistenButton", null, -8, -4).gameObject;
    }
}
