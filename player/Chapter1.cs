/*
 * Builds the three chapter-one game scenes by creating their objects with the Scenes helpers and
 * wiring them into the fields of each game component. Each builder first calls Game to get the
 * component with its shared parts. It then fills arrays whose indices carry meaning, such as one
 * scoop sequence per level of the cone or one number sequence per hive.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Child order of every scoop sequence and of the moving scoop, so a flavour index means the
    /// same flavour in both.
    /// </summary>
    static readonly string[] flavours = { "vanilla", "chocolate", "strawberry" };

    // cap1game1: four children each ask for 1 to 3 scoops.
    static void IcecreamMachineScene()
    {
        IcecreamMachine game = Game<IcecreamMachine>();
        // Parent of the child, bubble and number sequences, so moving this one transform moves all
        // three together.
        GameObject childWithNumber = Obj("childWithNumber", -5, 0);
        game.childWithNumberTransform = childWithNumber.transform;
        game.child = Seq("child", childWithNumber, "child1", "child2", "child3", "child4");
        game.childBubble = Seq("bubble", childWithNumber, "bubbleLeft", "bubbleRight");
        // Numbers(1, 3) gives children "1", "2" and "3", so child index n-1 shows n scoops.
        game.childNumber = Seq("scoopsAsked", childWithNumber, Numbers(1, 3));
        // Same x as the child at -5, two units higher.
        game.childHeadPosition = new Vector3(-5, 2, 0);

        SpriteRenderer icecream = Sprite("icecream", null, 1.15f, -2);
        game.icecreamTransform = icecream.transform;
        game.icecreamRenderer = icecream;
        game.icecreamGlobes = new ObjectSequence[3];
        for (int i = 0; i < 3; i++)
        {
            game.icecreamGlobes[i] = Seq("scoop" + (i + 1), icecream.gameObject, flavours);
            // Local to the cone, the three scoops stack upwards at y 1, 1.6 and 2.2, so scoop i
            // sits above scoop i-1.
            game.icecreamGlobes[i].transform.localPosition = new Vector3(0, 1 + 0.6f * i, 0);
        }

        // Same x of 1.15 as the cone, starting high above it at y 7.
        game.spoon = Seq("spoon", 1.15f, 7, "spoonEmpty", "spoonServing");
        // A child of the spoon, so the scoop it carries moves with it.
        game.movingGlobe = Seq("movingScoop", game.spoon.gameObject, flavours);
        game.spoonRotation = new Vector3(0, 0, -60);
        game.icecreamMachine = Sprite("icecreamMachine", null, 8, 0).gameObject;
        game.okButtonRenderer = Sprite("okButton", null, 6, -4);
        // Both fields point to the same object, once as its renderer and once as the object.
        game.okButton = game.okButtonRenderer.gameObject;
    }

    // cap1game2: four bees carry the numbers of the four hives that hide theirs.
    static void BeehiveScene()
    {
        Beehive game = Game<Beehive>();
        game.arrow = Seq("arrow", 0, 4, "ascending", "descending");
        game.beehives = new GameObject[5];
        game.beehiveShadows = new GameObject[5];
        game.beehiveNumbers = new ObjectSequence[5];
        for (int i = 0; i < 5; i++)
        {
            // Hives sit at x -4, -2, 0, 2 and 4 along y 2, and each gets a shadow that starts
            // hidden and a number sequence of 1 to 5.
            game.beehives[i] = Sprite("hive" + i, null, 2 * i - 4, 2).gameObject;
            game.beehiveShadows[i] = Hidden("shadow", game.beehives[i]);
            game.beehiveNumbers[i] = Seq("number", game.beehives[i], Numbers(1, 5));
        }
        game.bees = new GameObject[4];
        game.beeShadows = new GameObject[4];
        game.beeNumbers = new ObjectSequence[4];
        for (int i = 0; i < 4; i++)
        {
            // Bees sit at x -3, -1, 1 and 3 along y -3, halfway between neighbouring hives.
            game.bees[i] = Sprite("bee" + i, null, 2 * i - 3, -3).gameObject;
            game.beeShadows[i] = Hidden("shadow", game.bees[i]);
            game.beeNumbers[i] = Seq("number", game.bees[i], Numbers(1, 5));
        }
    }

    // cap1game3: three coloured frames, one a shape; two levels of shapes to colour like their frames.
    static void ColorizeFormsScene()
    {
        ColorizeForms game = Game<ColorizeForms>();
        game.colors = new[] { red, yellow, blue };
        FormTypeEnum[] types = { FormTypeEnum.Circle, FormTypeEnum.Square, FormTypeEnum.Triangle };
        game.cadruForms = new GameObject[3];
        game.cadruFormRenderers = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            // The lowered enum name gives the sprite name, so Circle becomes "circleFrame" at x
            // -2.
            game.cadruFormRenderers[i] = Sprite(types[i].ToString().ToLower() + "Frame", null, 2 * i - 2, 3);
            game.cadruForms[i] = game.cadruFormRenderers[i].gameObject;
            game.cadruForms[i].AddComponent<FormType>().formType = types[i];
        }
        // Row l lists the shapes of level l+1 from left to right, each naming one of the three
        // frame types in lower case.
        string[][] levels = { new[] { "circle", "square", "triangle", "circle" }, new[] { "square", "triangle", "square", "circle" } };
        GameObject level = Obj("level");
        game.forms = new MultiDimensionalGameObjectArray[2];
        for (int l = 0; l < 2; l++)
        {
            GameObject holder = Obj("level" + (l + 1), level);
            game.forms[l] = new MultiDimensionalGameObjectArray { elements = new GameObject[4] };
            for (int i = 0; i < 4; i++)
            {
                // Shape names carry their place, for example "triangle3" at x 1, inside the holder
                // of their level.
                GameObject shape = Sprite(levels[l][i] + (i + 1), holder, 2 * i - 3, -1).gameObject;
                // Maps the lower-case name back to its enum value by the same ToString().ToLower()
                // rule used for the frames, so a shape and a frame of one type get equal FormType
                // values.
                shape.AddComponent<FormType>().formType = System.Array.Find(types, t => t.ToString().ToLower() == levels[l][i]);
                game.forms[l].elements[i] = shape;
            }
        }
        // Its children are the two level holders, level1 then level2, in the same order as forms.
        game.level = level.AddComponent<ObjectSequence>();
    }
}
