/*
 * Builds the three chapter-two game scenes. Each builder places objects and then fills
 * index-aligned arrays: clips with the pictures or kinds they name, balloons with their colour and
 * picture sequences, and left wing parts with right ones. An index in one array therefore means
 * the same item in its partner.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Child order of every picture sequence, and the index order of both clip arrays in the
    /// balloon scene.
    /// </summary>
    static readonly string[] pictures = { "apple", "ball", "car", "duck", "fish" };

    // cap2game1: Bubu's balloon shows a picture; the balloon with the same picture flies to Iris.
    static void BaloonsScene()
    {
        Baloons game = Game<Baloons>();
        string[] colours = { "red", "yellow", "green", "blue" };
        game.poofEffect = Effect("poofEffect");
        // Clip i names pictures[i], so index 2 gives "where-is-the-car" and "iris-gets-the-car".
        game._firstClips = new AudioClip[pictures.Length];
        game._secondClips = new AudioClip[pictures.Length];
        for (int i = 0; i < pictures.Length; i++)
        {
            game._firstClips[i] = Clip("where-is-the-" + pictures[i]);
            game._secondClips[i] = Clip("iris-gets-the-" + pictures[i]);
        }
        game.iris = Seq("iris", 6, -2, "irisWaiting", "irisHappy");
        // Two units above Iris at the same x.
        game.irisBaloonTransform = Obj("irisHand", 6, 0).transform;
        GameObject bubu = Obj("bubu", -6, -2);
        // Bubu's balloon and picture use the same colour and picture child order as the three
        // balloons, so their indices compare directly.
        game.bubuBaloon = Seq("balloon", bubu, colours);
        game.bubuBaloonImage = Seq("picture", bubu, pictures);
        game.baloonParents = new GameObject[3];
        game.baloons = new ObjectSequence[3];
        game.baloonImages = new ObjectSequence[3];
        for (int i = 0; i < 3; i++)
        {
            // Balloons at x -3, 0 and 3 along y 2.
            game.baloonParents[i] = Obj("baloon" + i, 3 * i - 3, 2);
            game.baloons[i] = Seq("colour", game.baloonParents[i], colours);
            game.baloonImages[i] = Seq("picture", game.baloonParents[i], pictures);
        }
        game.relistenButton = Sprite("relistenButton", null, -8, -4).gameObject;
    }

    // cap2game2: colour the right wings like the left ones, picking the colour tube first.
    static void ColorizeButterflyScene()
    {
        ColorizeButterfly game = Game<ColorizeButterfly>();
        string[] colours = { "red", "yellow", "green", "blue" };
        game.colors = new[] { red, yellow, green, blue };
        game.colorTubes = new GameObject[4];
        game.colorTubeShadows = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The tube sprite is named after its colour and tinted with the matching entry of
            // colors, so both arrays share index order.
            SpriteRenderer tube = Sprite(colours[i], null, 2 * i - 3, -4);
            tube.color = game.colors[i];
            game.colorTubes[i] = tube.gameObject;
            game.colorTubeShadows[i] = Hidden("shadow", tube.gameObject);
        }
        string[] parts = { "upperWing", "lowerWing", "spot" };
        GameObject butterflies = Obj("butterfly");
        game.leftSideRenderers = new MultiDimensionalSpriteRendererArray[2];
        game.rightSideRenderers = new MultiDimensionalSpriteRendererArray[2];
        for (int b = 0; b < 2; b++)
        {
            GameObject butterfly = Obj("butterfly" + (b + 1), butterflies);
            game.leftSideRenderers[b] = new MultiDimensionalSpriteRendererArray { elements = new SpriteRenderer[3] };
            game.rightSideRenderers[b] = new MultiDimensionalSpriteRendererArray { elements = new SpriteRenderer[3] };
            GameObject left = Obj("left", butterfly), right = Obj("right", butterfly);
            for (int i = 0; i < 3; i++)
            {
                // Left parts sit at x -1 and right parts at x 1, with the part index as y. Element
                // i of a left array is the same part as element i of the right one.
                game.leftSideRenderers[b].elements[i] = Sprite(parts[i], left, -1, i);
                game.rightSideRenderers[b].elements[i] = Sprite(parts[i], right, 1, i);
            }
        }
        // Its children are butterfly1 and butterfly2, one per butterfly.
        game.butterfly = butterflies.AddComponent<ObjectSequence>();
    }

    // cap2game3: four places with insects, one or many; the voice asks for one of them.
    static void CountInsectsScene()
    {
        CountInsects game = Game<CountInsects>();
        // Kinds 3 and 7 are the large ones, shown only in the first two places.
        string[] kinds = { "ant", "bee", "ladybird", "butterfly", "fly", "beetle", "snail", "dragonfly" };
        game._clips = new MultiDimensionalAudioclipArray[kinds.Length];
        for (int k = 0; k < kinds.Length; k++)
            game._clips[k] = new MultiDimensionalAudioclipArray { elements = new[] { Clip("one-" + kinds[k]), Clip("many-" + kinds[k]) } };
        game.bubu = Seq("bubu", -7, -3, "bubuNeutral", "bubuHappy", "bubuSad");
        game.insects = new ObjectSequence[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject place = Obj("insect" + i, 3 * i - 4, 1);
            // Every place holds all eight kinds in the order of kinds and the clip array, each
            // with a "one" and a "many" child.
            foreach (string kind in kinds) Seq(kind, place, "one", "many");
            // Added after the kind sequences, so its children are those eight kinds.
            game.insects[i] = place.AddComponent<ObjectSequence>();
        }
        game.relistenButton = Sprite("relistenButton", null, -8, -4).gameObject;
    }
}
