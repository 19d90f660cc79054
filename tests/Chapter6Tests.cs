/*
 * Plays the three chapter-six scenes: a sudoku filled from the pieces on the right, a sum built
 * from three number rows, and a choice among four workers. Each test first makes one wrong move in
 * round one and checks that a life was lost. It then answers every round correctly and expects the
 * winning outro.
 */
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class Chapter6Tests : PlayTest
{
    [Fact]
    public void SudokuFillsTheHiddenCellsFromTheRight()
    {
        Load("cap6game1");
        for (int round = 0; round < 4; round++)
        {
            // Hidden cells are the cells among row1–3/cell1–3 whose shown child has its
            // SpriteRenderer disabled.
            string[] cells = Enumerable.Range(1, 3).SelectMany(r => Enumerable.Range(1, 3).Select(c => "row" + r + "/cell" + c))
                .Where(c => !Find<ObjectSequence>(c).CurrentChild.GetComponent<SpriteRenderer>().enabled).ToArray();
            // The four rounds hide 1, 2, 2 and 3 cells.
            Assert.Equal(new[] { 1, 2, 2, 3 }[round], cells.Length);
            foreach (string cell in cells)
            {
                string[] rights = Enumerable.Range(1, 3).Select(i => "right" + i).Where(r => Find(r) != null).ToArray();
                // The right piece is the one whose shown child has the same name as the hidden
                // cell's.
                string right = rights.First(r => Shown(r) == Shown(cell));
                if (round == 0)
                {
                    // Placing any other piece in the cell is the wrong move.
                    Click(rights.First(r => r != right));
                    Click(cell);
                    AssertLifeLost();
                }
                Click(right);
                Click(cell);
                // A correctly filled cell becomes visible.
                Assert.True(Find<ObjectSequence>(cell).CurrentChild.GetComponent<SpriteRenderer>().enabled);
                Wait(1.1f);
            }
        }
        AssertWon("cap6game1");
    }

    [Fact]
    public void CountChildrenAddsTheMiddleChildToTheLeftOnes()
    {
        Load("cap6game2");
        for (int round = 0; round < 5; round++)
        {
            // The left count is how many of leftChild1 to leftChild4 exist.
            int left = Enumerable.Range(1, 4).Count(i => Find("leftChild" + i) != null);
            if (round == 0)
            {
                // left % 4 + 1 differs from left for 1 to 4: 4 gives leftNumber1, 2 gives
                // leftNumber3.
                Click("leftNumber" + (left % 4 + 1));
                AssertLifeLost();
            }
            Click("leftNumber" + left);
            Click("middleNumber1");
            // The right row must hold left plus the single middle child, so with 3 on the left the
            // answer is rightNumber4.
            Click("rightNumber" + (left + 1));
            Assert.Null(Find("questionmark"));
            // A correct sum removes the question mark and shows left + 1 right children.
            Assert.Equal(left + 1, Enumerable.Range(1, 5).Count(i => Find("rightChild" + i) != null));
            Wait(1.1f);
        }
        AssertWon("cap6game2");
    }

    [Fact]
    public void EmotionalWorkersFindsTheWorkerWithTheAskedFeeling()
    {
        Load("cap6game3");
        for (int round = 0; round < 5; round++)
        {
            string[] asked = LastSound().Split('-');
            // The right worker shows the second part of the clip name, and its child of that name
            // shows the first part.
            int right = Enumerable.Range(1, 4).First(i => Shown("worker" + i) == asked[1] && Shown("worker" + i + "/" + asked[1]) == asked[0]);
            if (round == 0)
            {
                // right % 4 + 1 always names a different worker: 4 gives worker1.
                Click("worker" + (right % 4 + 1));
                AssertLifeLost();
            }
            Click("worker" + right);
            Wait(1.1f);
        }
        AssertWon("cap6game3");
    }
}
