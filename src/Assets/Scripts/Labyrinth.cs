/*
 * Runs a maze game: each level is a grid of cell objects, and a character moves one cell at a time
 * toward an exit, driven by clicks on neighboring cells or by the arrow keys. DoAsk picks a random
 * level and connects its cells to CellClicked. Both kinds of input call the Go methods, which
 * check the grid edge, the current cell's direction flags and whether the target is active. They
 * then tween the character and update the position only when the tween ends. Landing on a good or
 * bad image gives a reward or costs a life. Reaching an exit fades to another level, or ends the
 * game with success when none are left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;

/// <summary>
/// Per-cell data set in the scene: whether the cell is an exit, which sides the character may leave
/// through, and an optional good or bad image that is used up the first time the character lands
/// there.
/// </summary>
public class CellController : MonoBehaviour
{
    public GameObject goodImage;
    public GameObject badImage;

    public bool isExit;
    public bool canGoUp;
    public bool canGoRight;
    public bool canGoDown;
    public bool canGoLeft;
}

/// <summary>
/// One level's grid stored as an array of rows; grid[level][row][column] gives a cell's GameObject.
/// </summary>
[System.Serializable]
public class GridRep
{
    public MultiDimensionalGameObjectArray[] elements;

    public MultiDimensionalGameObjectArray this[int index] { get { return elements[index]; } }
    public int Length { get { return elements.Length; } }
}

public class Labyrinth : FendeTo_MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner badEffect;

    /// <summary>
    /// Seconds for one cell-to-cell tween.
    /// </summary>
    public float moveTime = 0.6f;

    /// <summary>
    /// Holds one child per level, and DoAsk shows the chosen one. grid, bubuTransform and
    /// bubuAnimator are indexed by the same level number, so all four need the same order and
    /// count.
    /// </summary>
    public ObjectSequence levels;
    public GridRep[] grid;
    public Transform[] bubuTransform;
    public Animator[] bubuAnimator;

    private bool canClick = false;

    /// <summary>
    /// playerX is the row, the first grid index, and playerY is the column; up and down change X,
    /// left and right change Y.
    /// </summary>
    private int playerX;
    private int playerY;

    private Randomizer rndLevel;

    private int currentLevelIndex;

    private FadeScreen FSCreen;

    private List<ObjectSequence> alreadyClicked;

    // AUDIO
    private SoundManager _sManager;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;
    // END OF AUDIO

    void Start()
    {
        SoundManager.reset();

        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        // Levels are drawn from this randomizer; EndLevel asks its rule whether any are left.
        rndLevel = new Randomizer(levels.children, false);

        // The fade screen covers the level change, and its events drive FSCreen_FadeEvent.
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        DoAsk();
    }


    void DoAsk()
    {
        // Set random level active
        currentLevelIndex = rndLevel.getRandom();
        levels.setCurrentChildIndex(currentLevelIndex);

        // Create MouseEventSystem for each cel
        for (int i = 0; i < grid[currentLevelIndex].Length; i++)
        {
            // Every cell of the chosen level sends its mouse events to CellClicked.
            for (int j = 0; j < grid[currentLevelIndex][i].Length; j++)
            {
                MouseEventSystem mouseEvents = grid[currentLevelIndex][i][j].AddComponent<MouseEventSystem>();
                mouseEvents.MouseEvent += CellClicked;
            }
        }

        // Player in always starting at x = lowest point
        // Only y coordinate is needed because with the player traveling the path,
        // X should always be the lowest possible point in the grid
        playerX = 4;
        // The start is row 4, column 0, so every level's grid needs at least five rows.
        playerY = 0;
        canClick = true;
    }

    /// <summary>
    /// Moves only when the clicked cell is one step away along a row or a column; the current cell,
    /// diagonal cells and farther cells are ignored.
    /// </summary>
    void CellClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            // Get cell coordinates from name
            string[] nameParts = target.name.Split('_');

            // Cell names must have the form prefix_row_column with whole numbers, or int.Parse
            // throws. With the player at 4,0, a cell named Cell_3_0 counts as one row up.
            int tempX = int.Parse(nameParts[1]);
            int tempY = int.Parse(nameParts[2]);

            // Check if folowing x,y coordinates are the possible options
            if (tempX == playerX - 1 && tempY == playerY) // Move Up only
            {
                GoUp();
            }
            else if (tempX == playerX + 1 && tempY == playerY) // Move Down only
            {
                GoDown();
            }
            else if (tempY == playerY + 1 && tempX == playerX) // Move Right only
            {
                GoRight();
            }
            else if (tempY == playerY - 1 && tempX == playerX) // Move Left only
            {
                GoLeft();
            }
        }
    }

    /// <summary>
    /// Runs when the character lands on an exit, so canClick is already false.
    /// </summary>
    void EndLevel()
    {
        if (rndLevel.randomRule.hasNumbersLeft())
        {
            // Input stays off during the fade. FSCreen_FadeEvent swaps the level while the screen
            // is fully covered and turns input back on once the screen is clear.
            FSCreen.FadeInOut(0.4f, 0.7f);
        }
        else
        {
            // Final success state
            canClick = false;

            Debug.Log("END GAME GOOD!");
            die(1); // success
        }
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if (state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
        else if (state == FadeState.VISIBLE)
        {
            DoAsk();
        }
    }

    /// <summary>
    /// The arrow keys use the same Go methods as clicks, at most one move per frame, and only while
    /// canClick is set, so no key can start a move during a tween or a fade.
    /// </summary>
    void Update()
    {
        if (canClick)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
                GoUp();
            else if (Input.GetKeyDown(KeyCode.RightArrow))
                GoRight();
            else if (Input.GetKeyDown(KeyCode.DownArrow))
                GoDown();
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
                GoLeft();
        }
    }

    /// <summary>
    /// Each Go method checks the grid edge first, then needs the target cell active and the current
    /// cell's flag for that direction; only the flag of the cell being left is checked.
    /// </summary>
    void GoUp()
    {
        if (playerX - 1 < 0)
            return;

        CellController cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();

        if (grid[currentLevelIndex][playerX - 1][playerY].activeSelf && cellController.canGoUp)
        {
            canClick = false;
            // Setting parent keeps the world position, so the character now sits away from the new
            // cell and the tween to local zero carries it onto that cell's center.
            bubuTransform[currentLevelIndex].parent = grid[currentLevelIndex][playerX - 1][playerY].transform;
            Quaternion toRotate = Quaternion.identity;
            // Rotations about z are 0 for down, 90 for right, 180 for up and 270 for left.
            toRotate.eulerAngles = new Vector3(0f, 0f, 180f);
            bubuTransform[currentLevelIndex].rotation = toRotate;
            bubuAnimator[currentLevelIndex].Play("bubuAnimation");
            bubuTransform[currentLevelIndex].DOLocalMove(Vector3.zero, moveTime, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                bubuAnimator[currentLevelIndex].Play("idle");
                // The position changes only when the tween ends; until then playerX and playerY
                // still point to the cell being left.
                playerX--;
                cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();
                // On an exit canClick stays false, and the fade turns it back on.
                if (cellController.isExit) EndLevel();
                else
                {
                    canClick = true;
                    CheckForGoodOrBadImageOnCell(cellController);
                }
            });
        }
    }

    void GoRight()
    {
        // The limit is the current row's own length, so rows may differ in width.
        if (playerY + 1 >= grid[currentLevelIndex][playerX].elements.Length)
            return;

        CellController cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();

        if (grid[currentLevelIndex][playerX][playerY + 1].activeSelf && cellController.canGoRight)
        {
            canClick = false;
            bubuTransform[currentLevelIndex].parent = grid[currentLevelIndex][playerX][playerY + 1].transform;
            Quaternion toRotate = Quaternion.identity;
            toRotate.eulerAngles = new Vector3(0f, 0f, 90f);
            bubuTransform[currentLevelIndex].rotation = toRotate;
            bubuAnimator[currentLevelIndex].Play("bubuAnimation");
            bubuTransform[currentLevelIndex].DOLocalMove(Vector3.zero, moveTime, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                bubuAnimator[currentLevelIndex].Play("idle");
                playerY++;
                cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();

                if (cellController.isExit) EndLevel();
                else
                {
                    canClick = true;
                    CheckForGoodOrBadImageOnCell(cellController);
                }
            });
        }
    }

    void GoDown()
    {
        // Down is limited by the number of rows in the level.
        if (playerX + 1 >= grid[currentLevelIndex].Length)
            return;

        CellController cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();

        if (grid[currentLevelIndex][playerX + 1][playerY].activeSelf && cellController.canGoDown)
        {
            canClick = false;
            bubuTransform[currentLevelIndex].parent = grid[currentLevelIndex][playerX + 1][playerY].transform;
            Quaternion toRotate = Quaternion.identity;
            toRotate.eulerAngles = new Vector3(0f, 0f, 0f);
            bubuTransform[currentLevelIndex].rotation = toRotate;
            bubuAnimator[currentLevelIndex].Play("bubuAnimation");
            bubuTransform[currentLevelIndex].DOLocalMove(Vector3.zero, moveTime, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                bubuAnimator[currentLevelIndex].Play("idle");
                playerX++;
                cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();
                if (cellController.isExit) EndLevel();
                else
                {
                    canClick = true;
                    CheckForGoodOrBadImageOnCell(cellController);
                }
            });
        }
    }

    void GoLeft()
    {
        if (playerY - 1 < 0)
            return;

        CellController cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();

        if (grid[currentLevelIndex][playerX][playerY - 1].activeSelf && cellController.canGoLeft)
        {
            canClick = false;
            bubuTransform[currentLevelIndex].parent = grid[currentLevelIndex][playerX][playerY - 1].transform;
            Quaternion toRotate = Quaternion.identity;
            toRotate.eulerAngles = new Vector3(0f, 0f, 270f);
            bubuTransform[currentLevelIndex].rotation = toRotate;
            bubuAnimator[currentLevelIndex].Play("bubuAnimation");
            bubuTransform[currentLevelIndex].DOLocalMove(Vector3.zero, moveTime, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                bubuAnimator[currentLevelIndex].Play("idle");
                playerY--;
                cellController = grid[currentLevelIndex][playerX][playerY].GetComponent<CellController>();

                if (cellController.isExit) EndLevel();
                else
                {
                    canClick = true;
                    CheckForGoodOrBadImageOnCell(cellController);
                }
            });
        }
    }

    /// <summary>
    /// If a cell has both images, the good one wins. Each image is removed from the controller
    /// after use, so coming back to the cell does nothing; on the last life the bad image is left
    /// because the game ends.
    /// </summary>
    void CheckForGoodOrBadImageOnCell(CellController cellController)
    {
        if (cellController.goodImage != null)
        {
            cellController.goodImage.SetActive(false);
            cellController.goodImage = null;

            Debug.Log("Good click!");
            _goodFXSoundclip.Play();

            // Show particle effect
            Instantiate(goodEffect, cellController.transform.position, Quaternion.identity);
        }
        else if (cellController.badImage != null)
        {
            // The result counts as lives left; zero or less ends the game with die(0).
            if (lifeHUD.decreaseLifes() <= 0)
            {
                // Final fail state
                canClick = false;

                Debug.Log("END GAME BAD!");
                die(0); // fail
            }
            else
            {
                cellController.badImage.SetActive(false);
                cellController.badImage = null;

                Debug.Log("Bad click!");
                _badFXSoundclip.Play();

                // Show particle effect
                Instantiate(badEffect, cellController.transform.position, Quaternion.identity);
            }
        }
    }
}
