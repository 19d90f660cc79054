/*
 * Runs a colouring game on one butterfly. Its left-side parts are painted in random palette
 * colours, and the player picks a colour tube and clicks right-side parts to copy the matching
 * colour across. Start registers sounds and tube handlers, then DoAsk sets up the butterfly. A
 * right-side click compares the selected tube's position in colorTubes with the position in colors
 * of the matching left part's colour. A match paints the part, and when its particle effect
 * finishes, GoodEffectDone counts it and ends the game with a win once every part is done; a
 * mismatch costs a life.
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorizeButterfly : FendeTo_MainGameScript
{

    public LifeHUD lifeHUD;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    /// <summary>
    /// colorTubes, colorTubeShadows and colors are parallel: tube i shows shadow i when selected
    /// and stands for colors[i], so the three arrays need the same order.
    /// </summary>
    public GameObject[] colorTubes;
    public GameObject[] colorTubeShadows;
    public Color[] colors;

    List<string> usedCombo = new List<string>();

    bool canClick;
    public ObjectSequence butterfly;
    /// <summary>
    /// Indexed by butterfly index. Entry k holds the parts of butterfly k, and left and right parts
    /// are matched by element position.
    /// </summary>
    public MultiDimensionalSpriteRendererArray[] leftSideRenderers;
    public MultiDimensionalSpriteRendererArray[] rightSideRenderers;
    int currentButterflyIndex;
    Randomizer rndButterfly;
    Randomizer rndColor;

    /// <summary>
    /// The chosen tube, or null. Right-side clicks do nothing while it is null.
    /// </summary>
    GameObject selectedTube;
    /// <summary>
    /// Number of right-side parts painted correctly so far.
    /// </summary>
    int asked;
    /// <summary>
    /// Right-side parts already missed with the current tube. The list is cleared when a tube is
    /// clicked or a part is painted, so a missed part can be tried again with another colour.
    /// </summary>
    List<GameObject> alreadyClicked;

    SoundManager _sManager;
    SoundClip _goodFXSoundclip;
    SoundClip _badFXSoundclip;
    void Start()
    {
        // The first variable to set is this one.
        SoundManager.reset();

        _sManager = SoundManager.getInstance();

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
       _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        for (int i = 0; i < colorTubes.Length; i++)
        {
            colorTubes[i].AddComponent<MouseEventSystem>().MouseEvent += ColorTubeClicked;
        }

        rndButterfly = new Randomizer(butterfly.children);
        rndColor = new Randomizer(colors);

        DoAsk();
    }

    

    /// <summary>
    /// Picks a butterfly, paints each of its left parts and attaches a click handler to each of its
    /// right parts. Start calls it once per game.
    /// </summary>
    private void DoAsk()
    {
        alreadyClicked = new List<GameObject>();
        asked = 0;

        currentButterflyIndex = rndButterfly.getRandom();
        butterfly.setCurrentChildIndex(currentButterflyIndex);
        // The first two parts take any colour. Each later part redraws until its colour differs
        // from both of them, although later parts may share a colour with each other.
        int randomColorAlreadyGivenIndex1 = 0;
        int randomColorAlreadyGivenIndex2 = 0;
        for (int i = 0; i < leftSideRenderers[currentButterflyIndex].elements.Length; i++)
        {
            int colorIndex=0;
            if (i == 0)
            {
                randomColorAlreadyGivenIndex1 = rndColor.getRandom();
                leftSideRenderers[currentButterflyIndex][i].color = colors[randomColorAlreadyGivenIndex1];
            }
            else if(i==1)
            {
                randomColorAlreadyGivenIndex2 = rndColor.getRandom();
                leftSideRenderers[currentButterflyIndex][i].color = colors[randomColorAlreadyGivenIndex2];
            }
            else
            {
                // For this loop to finish, colors needs at least one entry other than the two
                // drawn for parts 0 and 1.
                do
                {
                    colorIndex = rndColor.getRandom();
                }
                while (colorIndex == randomColorAlreadyGivenIndex1 || colorIndex== randomColorAlreadyGivenIndex2);

                leftSideRenderers[currentButterflyIndex][i].color = colors[colorIndex];
            }
            // Handlers are added here, not in Start, so only the chosen butterfly's right parts
            // respond.
            rightSideRenderers[currentButterflyIndex][i].gameObject.AddComponent<MouseEventSystem>().MouseEvent += RightSideClicked;
        }
        canClick = true;
    }

    void RightSideClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick && selectedTube!=null && !alreadyClicked.Contains(target))
        {
            // Finds the clicked part by the position of its SpriteRenderer in the element array;
            // that same index addresses the matching left part.
            int targetIndex = Array.IndexOf(rightSideRenderers[currentButterflyIndex].elements, target.GetComponent<SpriteRenderer>());
            Debug.Log("targetIndex: " + targetIndex);

            // Recovers the palette index from the left part's colour by equality, so palette
            // colours must be distinct. For example, a left part painted colors[2] accepts only
            // tube 2.
            int colorIndex = Array.IndexOf(colors, leftSideRenderers[currentButterflyIndex][targetIndex].color);

            if (Array.IndexOf(colorTubes, selectedTube) == colorIndex)
            {
                if (asked >= rightSideRenderers[currentButterflyIndex].elements.Length)
                {
                    canClick = false;
                }
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                // Unsubscribing stops a painted part from being clicked again.
                target.GetComponent<MouseEventSystem>().MouseEvent -= RightSideClicked;
                rightSideRenderers[currentButterflyIndex][targetIndex].color = colors[colorIndex];
                ParticleSystemCleaner o = Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                // Progress is counted only when the effect finishes, in GoodEffectDone.
                o.ParticleSystemDone += GoodEffectDone;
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
                    // The missed part stays blocked until a tube is clicked or a part is painted.
                    alreadyClicked.Add(target);
                }
            }
        }
    }

    void ColorTubeClicked(GameObject target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.MOUSE_DOWN:
                if (canClick)
                {
                    // Any tube click clears the missed parts, because a different colour may now
                    // fit them.
                    alreadyClicked = new List<GameObject>();
                    int pos = Array.IndexOf(colorTubes, target);
                    // There are three cases: with no selection this tube is picked, the same tube
                    // deselects itself, and another tube moves the selection and its shadow.
                    if (selectedTube == null)
                    {
                        selectedTube = target;
                        colorTubeShadows[pos].SetActive(true);
                    }
                    else if (selectedTube == target)
                    {
                        colorTubeShadows[pos].SetActive(false);
                        selectedTube = null;
                    }
                    else
                    {
                        int prevPos = Array.IndexOf(colorTubes, selectedTube);
                        colorTubeShadows[prevPos].SetActive(false);
                        selectedTube = target;
                        colorTubeShadows[pos].SetActive(true);
                    }
                }
                break;
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        // For example, a butterfly with four parts wins when the fourth effect finishes.
        asked++;
        if (asked >= rightSideRenderers[currentButterflyIndex].elements.Length)
        {
            canClick = false;
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            alreadyClicked = new List<GameObject>();
            canClick = true;
        }
    }
}
