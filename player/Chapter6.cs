/*
 * Builds the three chapter-six game scenes. Grids and rows of sequences are filled so that each
 * place can show every picture, kind or feeling it might need, with the choice made by child
 * index. Clip arrays are ordered or flattened to match those child lists.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;

public static partial class Scenes
{
    // cap6game1: four kinds of three pictures; fill the hidden cells of the grid from the pictures on the right.
    static void SudokuScene()
    {
        Sudoku game = Game<Sudoku>();
        // Twelve pictures, giving the child order of every grid cell and of every picture on the
        // right.
        string[] pictures = { "sun", "moon", "star", "apple", "pear", "plum", "cat", "dog", "cow", "car", "bus", "boat" };
        game.sudokuImages = new MultiDimensionalSpriteArray[3];
        for (int row = 0; row < 3; row++)
        {
            // Rows at y 2, 0 and -2, with cells at local x -4, -2 and 0 in each row.
            GameObject line = Obj("row" + (row + 1), 0, 2 - 2 * row);
            game.sudokuImages[row] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[3] };
            for (int col = 0; col < 3; col++)
            {
                game.sudokuImages[row].elements[col] = Seq("cell" + (col + 1), line, pictures);
                game.sudokuImages[row].elements[col].transform.localPosition = new Vector3(2 * col - 4, 0, 0);
            }
        }
        game.rightImages = new ObjectSequence[3];
        game.rightImageShadows = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The three choices on the right sit at x 6 on the same y values as the grid rows, and
            // each has a shadow that starts hidden.
            game.rightImages[i] = Seq("right" + (i + 1), 6, 2 - 2 * i, pictures);
            game.rightImageShadows[i] = Hidden("shadow", game.rightImages[i].gameObject);
        }
    }

    // cap6game2: count the children on the left, add the one in the middle, and say how many there are.
    static void CountChildrenScene()
    {
        CountChildren game = Game<CountChildren>();
        string[] kinds = { "boy", "girl", "baby" };
        game.leftChildren = new ObjectSequence[4];
        // Left children sit at x -8 to -5, the middle child at -2 and the right children at x 2 to
        // 6, all at y 1.
        for (int i = 0; i < 4; i++) game.leftChildren[i] = Seq("leftChild" + (i + 1), i - 8, 1, kinds);
        game.middleChild = Seq("middleChild", -2, 1, kinds);
        game.rightChildren = new ObjectSequence[5];
        for (int i = 0; i < 5; i++) game.rightChildren[i] = Seq("rightChild" + (i + 1), i + 2, 1, kinds);
        // One value per right child, falling from 1.5 for the first to 0.3 for the fifth in steps
        // of 0.3.
        game.rightChildrenMoveAmounts = new[] { 1.5f, 1.2f, 0.9f, 0.6f, 0.3f };
        game.questionmark = Sprite("questionmark", null, 4, 1).gameObject;
        foreach (string side in new[] { "left", "middle", "right" })
        {
            // Four numbers on the left, three in the middle and five on the right.
            int count = side == "left" ? 4 : side == "middle" ? 3 : 5;
            ObjectSequence[] numbers = new ObjectSequence[count];
            SpriteRenderer[] renderers = new SpriteRenderer[count];
            for (int i = 0; i < count; i++)
            {
                numbers[i] = Seq(side + "Number" + (i + 1), null, Numbers(1, 5));
                // Left numbers sit at x -8 to -5, middle ones at -2 to 0 and right ones at 2 to 6,
                // all at y -3.
                numbers[i].transform.position = new Vector3(side == "left" ? i - 8 : side == "middle" ? i - 2 : i + 2, -3, 0);
                // Added on the sequence object itself, beside its number children.
                renderers[i] = numbers[i].gameObject.AddComponent<SpriteRenderer>();
            }
            // Fills leftNumbers, middleNumbers and rightNumbers and the matching NumberRenderers
            // fields by name.
            Set(game, side + "Numbers", numbers);
            Set(game, side + "NumberRenderers", renderers);
        }
    }

    // cap6game3: four workers, each angry, happy or busy; the voice asks for one worker with one feeling.
    static void EmotionalWorkersScene()
    {
        EmotionalWorkers game = Game<EmotionalWorkers>();
        string[] kinds = { "baker", "doctor", "painter", "farmer" }, feelings = { "angry", "happy", "busy" };
        game._clips = new AudioClip[kinds.Length * 3];
        for (int k = 0; k < kinds.Length; k++)
            for (int f = 0; f < 3; f++) game._clips[3 * k + f] = Clip(feelings[f] + "-" + kinds[k]);
        game.workers = new ObjectSequence[4];
        game.workerEmotions = new MultiDimensionalSpriteArray[4];
        for (int i = 0; i < 4; i++)
        {
            // Workers sit on a two-by-two grid at x -2 or 2 and y 2 or -2.
            GameObject worker = Obj("worker" + (i + 1), 4 * (i % 2) - 2, 2 - 4 * (i / 2));
            game.workerEmotions[i] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[kinds.Length] };
            // Element k of a worker's emotions is kind k's sequence, with children angry, happy
            // and busy.
            for (int k = 0; k < kinds.Length; k++) game.workerEmotions[i].elements[k] = Seq(kinds[k], worker, feelings);
            // Its children are the four kinds, so it picks the worker's job while workerEmotions
            // picks the feeling.
            game.workers[i] = worker.AddComponent<ObjectSequence>();
        }
        game.relistenButton = Sprite("relistenButton", null, -8, -4).gameObject;
    }
}
