/*
 * Runs a picture sudoku on a 3 by 3 grid in which each picture appears once in every row and every
 * column. Some cells are hidden, and the player fills each one by selecting one of three offered
 * pictures and then clicking the hidden cell. DoAsk counts the round, picks a picture set, lays
 * out the grid and hides one, two or three cells depending on the round. RightImageClicked keeps
 * the single selection and its shadow. SudokuImageClicked checks a hidden cell against that
 * selection, and GoodEffectDone waits for the particle effect before it continues the round,
 * starts a new one or ends the game. The canClick flag closes input while an effect plays and once
 * the game ends.
 */
using System.Collections.Generic;
using UnityEngine;

using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.GameUtil;

using EduUtils.Events;
using System;
/// <summary>
/// The way this works is that you go from left to right and from top to bottom if you see a picture you need to find that picture one matching pictures is enough,
/// if you find them you get a new picture.
/// </summary>
public class Sudoku : FendeTo_MainGameScript
{
    #region Properties
    public LifeHUD lifeHUD;

    public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    /// <summary>
    /// Because asked is raised at the start of DoAsk, a value of 4 plays rounds with 1, 2, 2 and 3
    /// hidden cells before die(1).
    /// </summary>
    public int toAsk = 4;

    /// <summary>
    /// Indexed as sudokuImages[row][column], and each cell's child index chooses its picture.
    /// </summary>
    public MultiDimensionalSpriteArray[] sudokuImages;
    /// <summary>
    /// The three pictures offered to the player. A matched one is deactivated, and DoAsk activates
    /// it again for the next round.
    /// </summary>
    public ObjectSequence[] rightImages;
    /// <summary>
    /// Highlights on the same indexes as rightImages that mark the selected picture.
    /// </summary>
    public GameObject[] rightImageShadows;
	#endregion

	#region CustomProperties
    /// <summary>
    /// Counts rounds started, not rounds solved, and chooses which hiding pattern DoAsk uses.
    /// </summary>
    [SerializeField] private int asked;
    /// <summary>
    /// This contains the flag that indicates whether the player can click or not.
    /// </summary>
    private bool canClick;

    private Randomizer rndSudokuType;
    /// <summary>
    /// The index of the sudoku type.
    /// </summary>
    private int currentSudokuTypeIndex;
    /// <summary>
    /// Null while no offered picture is selected.
    /// </summary>
    private ObjectSequence selectedImage;
    /// <summary>
    /// Cells that already cost a life under the current selection; they ignore clicks until the
    /// list is cleared.
    /// </summary>
    private List<ObjectSequence> alreadyUsed;
    /// <summary>
    /// Hidden cells still left to fill this round, counted down by correct clicks.
    /// </summary>
    private int numberOfImagesToFind;
    private SoundManager _sManager;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;
    #endregion

    #region InheritedMethods
    /// <summary>
    /// This method is called once when the game starts;
    /// Here we initialize our sounds, our rndSudokuType and
    /// give each item in our sudokuImages and rightImages arrays a mouse event. 
    /// </summary>
    private void Start()
	{
        SoundManager.reset();

        _sManager = SoundManager.getInstance();

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");

        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        for (int i = 0; i < sudokuImages.Length; i++)
        {
            for (int j = 0; j < sudokuImages[i].Length; j++)
            {
                sudokuImages[i][j].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += SudokuImageClicked;
            }
        }

        for (int i = 0; i < rightImages.Length; i++)
        {
            rightImages[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += RightImageClicked;
        }

        // Picks the picture set; set t uses child indexes 3t, 3t+1 and 3t+2.
        rndSudokuType = new Randomizer(0, 3, true);
        
        DoAsk();
    }
    #endregion

    #region CustomMethods
    /// <summary>
    ///  Each question will do the following actions.
    /// </summary>
    private void DoAsk()
    {
        alreadyUsed = new List<ObjectSequence>();

        // Raised before the round is built, so the first round sees 1.
        asked += 1;

        currentSudokuTypeIndex = rndSudokuType.getRandom(false);

        for (int i = 0; i < rightImageShadows.Length; i++)
        {
            if (rightImageShadows[i].activeSelf)
            {
                rightImageShadows[i].SetActive(false);
            }
        }

        //Set any sudoku image to another sudoku type.
        for(int i = 0; i < sudokuImages.Length; i++)
        {
            // Uses the row count as the column count, so the grid must be square. For set 2, row 0
            // becomes 6, 7, 8, row 1 becomes 7, 8, 6 and row 2 becomes 8, 6, 7, so each picture
            // appears once per row and once per column.
            sudokuImages[0][i].setCurrentChildIndex((3 * currentSudokuTypeIndex) + i);
        }

        sudokuImages[1][0].setCurrentChildIndex((3 * currentSudokuTypeIndex) + 1);
        sudokuImages[1][1].setCurrentChildIndex((3 * currentSudokuTypeIndex) + 2);
        sudokuImages[1][2].setCurrentChildIndex((3 * currentSudokuTypeIndex));

        sudokuImages[2][0].setCurrentChildIndex((3 * currentSudokuTypeIndex) + 2);
        sudokuImages[2][1].setCurrentChildIndex((3 * currentSudokuTypeIndex));
        sudokuImages[2][2].setCurrentChildIndex((3 * currentSudokuTypeIndex) + 1);

        // Round 1 hides one random cell, and its picture goes into rightImages[0].
        if (asked == 1)
        {
            numberOfImagesToFind = 1;

            int randomImageIndex = UnityEngine.Random.Range(0, 3);

            int randomImageIndex2 = UnityEngine.Random.Range(0, 3);

            if (!rightImages[0].gameObject.activeSelf)
            {
                rightImages[0].gameObject.SetActive(true);
            }

            int imageIndex = sudokuImages[randomImageIndex][randomImageIndex2].CurrentChildIndex;
            rightImages[0].setCurrentChildIndex(imageIndex);

            // Hides the cell by turning off the renderer on its current child; SudokuImageClicked
            // accepts only cells hidden this way.
            sudokuImages[randomImageIndex][randomImageIndex2].CurrentChild.GetComponent<SpriteRenderer>().enabled = false;

            List<int> list = new List<int> {imageIndex};

            int row;
            int column;
            // Each picture fills three cells, so these draws end on the set's other two pictures,
            // which are offered as distractors.
            do
            {
                row = UnityEngine.Random.Range(0, 3);
                column = UnityEngine.Random.Range(0, 3);
            } while (list.Contains(sudokuImages[row][column].CurrentChildIndex));

            list.Add(sudokuImages[row][column].CurrentChildIndex);
            rightImages[1].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);

            do
            {
                row = UnityEngine.Random.Range(0, 3);
                column = UnityEngine.Random.Range(0, 3);
            } while (list.Contains(sudokuImages[row][column].CurrentChildIndex));

            list.Add(sudokuImages[row][column].CurrentChildIndex);
            rightImages[2].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);
        }
        else if (asked == 2 || asked == 3)
        {
            List<int> list = new List<int>();
            // Rounds 2 and 3 hide a corner cell and the centre.
            numberOfImagesToFind = 2;

            // The corner is either (0,0) or (2,2). These cells hold offsets 0 and 1 and the centre
            // holds offset 2, so the two hidden pictures always differ.
            int row = UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f ? 0 : 2;
            int column = row == 0 ? 0 : 2;

            if (!rightImages[0].gameObject.activeSelf)
            {
                rightImages[0].gameObject.SetActive(true);
            }

            rightImages[0].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);
            list.Add(sudokuImages[row][column].CurrentChildIndex);
            sudokuImages[row][column].CurrentChild.GetComponent<SpriteRenderer>().enabled = false;

            row = 1;
            column = 1;

            if (!rightImages[1].gameObject.activeSelf)
            {
                rightImages[1].gameObject.SetActive(true);
            }

            rightImages[1].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);
            list.Add(sudokuImages[row][column].CurrentChildIndex);
            sudokuImages[row][column].CurrentChild.GetComponent<SpriteRenderer>().enabled = false;

            // The draw ends on the one picture not yet offered, which becomes the distractor.
            do
            {
                row = UnityEngine.Random.Range(0, 3);
                column = UnityEngine.Random.Range(0, 3);
            } while (list.Contains(sudokuImages[row][column].CurrentChildIndex));

            list.Add(sudokuImages[row][column].CurrentChildIndex);
            rightImages[2].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);
        }
        else
        {
            // From round 4 on, the main diagonal is hidden. Its cells hold offsets 0, 2 and 1, so
            // each offered picture matches exactly one hidden cell.
            numberOfImagesToFind = 3;

            int row = 0;
            int column = 0;
            if (!rightImages[0].gameObject.activeSelf)
            {
                rightImages[0].gameObject.SetActive(true);
            }

            rightImages[0].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);
            sudokuImages[row][column].CurrentChild.GetComponent<SpriteRenderer>().enabled = false;

            row = 1;
            column = 1;

            if (!rightImages[1].gameObject.activeSelf)
            {
                rightImages[1].gameObject.SetActive(true);
            }

            rightImages[1].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);
            sudokuImages[row][column].CurrentChild.GetComponent<SpriteRenderer>().enabled = false;

            row = 2;
            column = 2;

            if (!rightImages[2].gameObject.activeSelf)
            {
                rightImages[2].gameObject.SetActive(true);
            }

            rightImages[2].setCurrentChildIndex(sudokuImages[row][column].CurrentChildIndex);
            sudokuImages[row][column].CurrentChild.GetComponent<SpriteRenderer>().enabled = false;
        }

        canClick = true;
    }

    /// <summary>
    /// Method that handles every right image clicked.
    /// </summary>
    /// <param name="target">The current target.</param>
    /// <param name="type">The mouse event type.</param>
    private void RightImageClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                int index = Array.IndexOf(rightImages, target);
                // Clicking with nothing selected selects the picture, clicking the selected
                // picture clears the selection, and clicking another picture moves the highlight
                // to it.
                if (selectedImage == null)
                {
                    selectedImage = target;
                    rightImageShadows[index].SetActive(true);
                }
                else if (selectedImage == target)
                {
                    selectedImage = null;
                    rightImageShadows[index].SetActive(false);
                }
                else
                {
                    int selectedIndex = Array.IndexOf(rightImages, selectedImage);

                    rightImageShadows[selectedIndex].SetActive(false);

                    selectedImage = target;

                    rightImageShadows[index].SetActive(true);
                }

                // Any change of selection clears the cells marked wrong, so they can be tried
                // again.
                alreadyUsed = new List<ObjectSequence>();
            }
        }
    }

    /// <summary>
    /// Method that handles every sudoku image clicked.
    /// </summary>
    /// <param name="target">The current target.</param>
    /// <param name="type">The mouse event type.</param>
    private void SudokuImageClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            // Needs an open input, a selected picture and a cell that has not failed under the
            // current selection.
            if (canClick && selectedImage != null && !alreadyUsed.Contains(target))
            {
                SpriteRenderer sr = target.CurrentChild.GetComponent<SpriteRenderer>();
                // A visible cell is not a blank, so the click is ignored.
                if (sr.enabled)
                    return;

                if (target.CurrentChildIndex == selectedImage.CurrentChildIndex)
                {
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    int index = Array.IndexOf(rightImages, selectedImage);
                    rightImageShadows[index].SetActive(false);
                    // The matched picture is removed from the offer until the next DoAsk.
                    selectedImage.gameObject.SetActive(false);
                    selectedImage = null;
                    sr.enabled = true;
                    numberOfImagesToFind--;
                    // Keeps input closed until the effect reports that it is done.
                    canClick = false;
                    
                    // GoodEffectDone runs when this effect raises ParticleSystemDone.
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                }
                else
                {
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        canClick = false;
                        Debug.Log("END GAME BAD!");

                        die(0);
                    }
                    else
                    {
                        Debug.Log("Bad click!");
                        _badFXSoundclip.Play();
                        // The cell stays blocked until the selection changes or a good match
                        // clears the list.
                        alreadyUsed.Add(target);
                    }
                }
            }
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        // When every hidden cell is filled, the game either ends or starts a new round; otherwise
        // input opens again for the remaining blanks.
        if (numberOfImagesToFind <= 0)
        {
            canClick = false;
            if(asked >= toAsk)
            {
                Debug.Log("END GAME GOOD!");
                die(1);
            }
            else
            {
                DoAsk();
            }
        }
        else
        {
            // Clears wrong marks from the previous selection before input opens again.
            alreadyUsed = new List<ObjectSequence>();
            canClick = true;
        }
    }  
    #endregion
}
