/*
 * Builds the three chapter-four game scenes. The wild-animal scene gives every place all sixteen
 * pictures, so any animal can be shown anywhere. The collar scene sets its side arrays by field
 * name from a loop over "left" and "right". The maze scene parses one text per level into the open
 * sides and items of a grid of five rows and three columns.
 */
using UnityEngine;
using EduUtils.GameUtil;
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
            // Two rows of three: x is -3, 0 or 3 from i % 3, and y is -1 or -4 from i / 3, so
            // animal 4 sits at x 0, y -4.
            game.animals[i] = Seq("animal" + (i + 1), 3 * (i % 3) - 3, -1 - 3 * (i / 3), farmAndWild);
            // Each animal's crosshair starts hidden.
            game.crosshairs[i] = Hidden("crosshair", game.animals[i].gameObject);
        }
        // The frame's four slots sit at local x -3, -1, 1 and 3, and each slot can show any of the
        // sixteen pictures.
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

    // cap4game2: four or five collars for the children on the two sides of the boat.
    static void CountLifesavingCollarsScene()
    {
        CountLifesavingCollars game = Game<CountLifesavingCollars>();
        string[] kids = { "boy", "girl", "baby", "grandpa" };
        game.totalCollars = new ObjectSequence[5];
        // Five lights at x -4 to 4 along y 4, each with a lit and an unlit child.
        for (int i = 0; i < 5; i++) game.totalCollars[i] = Seq("light" + (i + 1), 2 * i - 4, 4, "lit", "unlit");
        foreach (string side in new[] { "left", "right" })
        {
            ObjectSequence[] sideKids = new ObjectSequence[4], collars = new ObjectSequence[4];
            for (int i = 0; i < 4; i++)
            {
                // Left kids sit at x -7 to -4 and right kids at x 4 to 7, and their collars share
                // those x values at y -3.
                GameObject kid = Obj(side + "Kid" + (i + 1), side == "left" ? -7 + i : 4 + i, 0);
                // Each place holds all four kinds of child, each with a sad and a happy child, and
                // the place's own sequence chooses the kind.
                foreach (string k in kids) Seq(k, kid, "sad", "happy");
                sideKids[i] = kid.AddComponent<ObjectSequence>();
                collars[i] = Seq(side + "Collar" + (i + 1), side == "left" ? -7 + i : 4 + i, -3, "collar", "collarOn");
            }
            // Fills leftKids, leftCollars, rightKids and rightCollars by name, so those public
            // fields must exist on the game.
            Set(game, side + "Kids", sideKids);
            Set(game, side + "Collars", collars);
        }
    }

    // cap4game3: two mazes of five rows; each cell says which sides are open ("URDL"), a star (*), a thorn (!)
    // or the exit (E). Bubu starts at the bottom left.
    static void LabyrinthScene()
    {
        Labyrinth game = Game<Labyrinth>();
        game.badEffect = Effect("badEffect");
        string[] mazes =
        {
            "4_0:U 3_0:UDR 3_1:L! 2_0:DR 2_1:LR* 2_2:LU 1_2:DUL 1_1:R! 0_2:DE",
            "4_0:R 4_1:LRU 3_1:D! 4_2:LU 3_2:DU* 2_2:DL 2_1:RUL 2_0:R! 1_1:DU 0_1:DE",
        };
        GameObject levels = Obj("levels");
        game.grid = new GridRep[2];
        game.bubuTransform = new Transform[2];
        game.bubuAnimator = new Animator[2];
        for (int l = 0; l < 2; l++)
        {
            GameObject level = Obj("level" + (l + 1), levels);
            game.grid[l] = new GridRep { elements = new MultiDimensionalGameObjectArray[5] };
            for (int row = 0; row < 5; row++)
            {
                game.grid[l].elements[row] = new MultiDimensionalGameObjectArray { elements = new GameObject[3] };
                for (int col = 0; col < 3; col++)
                {
                    // Row 0 is the top at y 4 and row 4 the bottom at y -4, and columns sit at x
                    // -2, 0 and 2.
                    GameObject cell = Sprite("cell_" + row + "_" + col, level, 2 * col - 2, 4 - 2 * row).gameObject;
                    game.grid[l].elements[row].elements[col] = cell;
                    CellController controller = cell.AddComponent<CellController>();
                    // Finds this cell's token by its "row_col:" prefix. A cell with no token is
                    // skipped, so its controller keeps whatever it starts with and gets no star or
                    // thorn.
                    string open = System.Array.Find(mazes[l].Split(' '), c => c.StartsWith(row + "_" + col + ":"));
                    if (open == null) continue;
                    // Flags are tested on the whole token, prefix included, but the prefix holds
                    // only digits, '_' and ':', so it cannot match a flag by chance. For example,
                    // "3_0:UDR" opens up, down and right.
                    controller.canGoUp = open.Contains('U');
                    controller.canGoRight = open.Contains('R');
                    controller.canGoDown = open.Contains('D');
                    controller.canGoLeft = open.Contains('L');
                    controller.isExit = open.Contains('E');
                    // In the first maze, "2_1:LR*" adds a star sprite as a child of that cell.
                    if (open.Contains('*')) controller.goodImage = Sprite("star", cell).gameObject;
                    if (open.Contains('!')) controller.badImage = Sprite("thorn", cell).gameObject;
                }
            }
            // Bubu is a child of row 4, column 0, at that cell's origin, and each level gets its
            // own Bubu and Animator.
            GameObject bubu = Sprite("bubu", game.grid[l].elements[4].elements[0]).gameObject;
            game.bubuTransform[l] = bubu.transform;
            game.bubuAnimator[l] = bubu.AddComponent<Animator>();
        }
        // Its children are level1 and level2, indexed like grid and the Bubu arrays.
        game.levels = levels.AddComponent<ObjectSequence>();
    }
}
