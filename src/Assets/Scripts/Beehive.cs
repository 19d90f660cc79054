/*
 * Runs a matching round in which numbered bees are paired with beehives whose numbers stay hidden,
 * except for one. Start hooks clicks on every hive and bee and stores the bee positions. DoAsk
 * then lays out a round: it alternates ascending and descending order, reveals one hive number and
 * deals random numbers to the bees. The player selects a bee or a hive first and then clicks the
 * other kind; BeeClicked and BeehiveClicked share selectedBee, selectedBeehive, alreadyClicked and
 * the canClick gate. A match flies the bee into the hive and reveals its number, and once
 * AllNumbersFound holds, an effect calls GoodEffectDone, which starts another round or ends the
 * game after toAsk rounds.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Visual;
using DG.Tweening;

public class Beehive : FendeTo_MainGameScript
{
    #region Variables

    #region External variables
    /// <summary>
    /// Each wrong match calls decreaseLifes, and the game ends with die(0) once the returned count
    /// is zero or below.
    /// </summary>
    public LifeHUD lifeHUD;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    /// <summary>
    /// bees, beeShadows and beeNumbers are parallel arrays: a bee's index in one is used to reach
    /// its shadow and number sequence in the others, so their order must agree.
    /// </summary>
    public GameObject[] bees;
    public GameObject[] beeShadows;
    public ObjectSequence[] beeNumbers;
    /// <summary>
    /// beehives, beehiveShadows and beehiveNumbers are parallel in the same way, and a hive's child
    /// index is compared directly with a bee's, so both kinds of sequence must list numbers in the
    /// same order.
    /// </summary>
    public GameObject[] beehives;
    public GameObject[] beehiveShadows;
    public ObjectSequence[] beehiveNumbers;
    /// <summary>
    /// Child 0 is shown for ascending rounds and child 1 for descending ones.
    /// </summary>
    public ObjectSequence arrow;

    public float moveTime = 1f;
    public int toAsk = 3;

    [SerializeField]
    private int asked = 0;
    /// <summary>
    /// Gates both click handlers; it is false while a match tween runs and after the game ends, and
    /// DoAsk sets it true again.
    /// </summary>
    private bool canClick;
    #endregion

    #region Internal variables
    /// <summary>
    /// Draws indices from the first bee's children, and each index is applied to every bee's
    /// sequence.
    /// </summary>
    private Randomizer rndBeeNumber;
    private bool isAscending;
    /// <summary>
    /// Child index of the single revealed hive; no bee is given this number.
    /// </summary>
    private int firstShownNumber;
    /// <summary>
    /// Targets rejected under the current selection; clicks on them are ignored until the selection
    /// changes or a new round starts.
    /// </summary>
    private List<GameObject> alreadyClicked;
    private Vector3[] beeOriginalPositions;
    /// <summary>
    /// Never set together with selectedBeehive, because a bee click while a hive is selected
    /// resolves a match instead of selecting.
    /// </summary>
    private ObjectSequence selectedBee;
    private ObjectSequence selectedBeehive;
    #endregion

    // Sound variables
    private EduUtils.Sound.SoundManager _sManager;
    private EduUtils.Sound.SoundClip _goodFXSoundclip;
    private EduUtils.Sound.SoundClip _badFXSoundclip;
    #endregion

    // Use this for initialization
    void Start()
    {
        EduUtils.Sound.SoundManager.reset();
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        for (int i = 0; i < beehives.Length; i++)
        {
            beehives[i].AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(BeehiveClicked);
        }

        beeOriginalPositions = new Vector3[bees.Length];
        for (int i = 0; i < bees.Length; i++)
        {
            bees[i].AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(BeeClicked);
            beeOriginalPositions[i] = bees[i].transform.position;
        }

        rndBeeNumber = new Randomizer(beeNumbers[0].children, true);
        // Starts false so the toggle in DoAsk makes the first round ascending.
        isAscending = false;
        DoAsk();
    }

    private void DoAsk()
    {
        isAscending = !isAscending;
        if (isAscending)
            arrow.setCurrentChildIndex(0);
        else
            arrow.setCurrentChildIndex(1);

        alreadyClicked = new List<GameObject>();

        int shownHive;
        // Integer Random.Range excludes the upper bound, so the revealed hive is one of 0, 1, 3 or
        // 4, and a draw of 2 is repeated.
        do
        {
            shownHive = Random.Range(0, 5);
        } while (shownHive == 2);

        // Alegere stup
        for (int i = 0; i < beehiveNumbers.Length; i++)
        {
            // Hive i shows i when ascending and Length-1-i when descending; with five hives, hive
            // 1 shows index 1 ascending and index 3 descending.
            if (isAscending)
                beehiveNumbers[i].setCurrentChildIndex(i);
            else
                beehiveNumbers[i].setCurrentChildIndex(beehiveNumbers.Length - 1 - i);

            // Only the revealed hive stays visible; the others are switched on one by one as bees
            // match, and AllNumbersFound checks for that.
            if (i == shownHive)
            {
                if (!beehiveNumbers[i].gameObject.activeSelf)
                    beehiveNumbers[i].gameObject.SetActive(true);

                firstShownNumber = beehiveNumbers[i].CurrentChildIndex;
            }
            else if (beehiveNumbers[i].gameObject.activeSelf)
                beehiveNumbers[i].gameObject.SetActive(false);
        }

        // Alegere albina
        int randomChildIndex;
        for (int i = 0; i < bees.Length; i++)
        {
            // Undoes the previous round's match tween, which moved the bee onto a hive and scaled
            // it to zero.
            if (bees[i].transform.position != beeOriginalPositions[i])
                bees[i].transform.position = beeOriginalPositions[i];

            if (bees[i].transform.localScale.x != 1f)
                bees[i].transform.localScale = Vector3.one;

            // Redraws until the number differs from the revealed one, so no bee carries a number
            // already in place.
            do
            {
                randomChildIndex = rndBeeNumber.getRandom(false);
            }
            while (randomChildIndex == firstShownNumber);

            beeNumbers[i].setCurrentChildIndex(randomChildIndex);
        }

        canClick = true;
    }

    /// <summary>
    /// With a hive already selected, a bee click resolves the match; otherwise it selects,
    /// deselects or switches the selected bee.
    /// </summary>
    private void BeeClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            int beeIndex = System.Array.IndexOf(bees, target);
            if (selectedBeehive != null)
            {
                // A match means the bee and the hive show the same child index.
                if (beeNumbers[beeIndex].CurrentChildIndex == selectedBeehive.CurrentChildIndex)
                {
                    // Clicks stay blocked until the tween completes, so the same selection cannot
                    // start a second match.
                    canClick = false;
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                    int selectedBeehiveIndex = System.Array.IndexOf(beehiveNumbers, selectedBeehive);
                    beehiveShadows[selectedBeehiveIndex].SetActive(false);
                    target.transform.DOScale(0, moveTime).SetEase(Ease.Linear);
                    target.transform.DOMove(selectedBeehive.transform.position, moveTime).SetEase(Ease.Linear).OnComplete(delegate ()
                    {
                        beehiveNumbers[selectedBeehiveIndex].gameObject.SetActive(true);
                        selectedBeehive = null;

                        // When every hive number is visible, canClick stays false and a centered
                        // effect calls GoodEffectDone once it finishes.
                        if (AllNumbersFound())
                        {
                            ParticleSystemCleaner readyParticle = Instantiate(goodEffect, Vector3.zero, Quaternion.identity);
                            readyParticle.ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(GoodEffectDone);
                        }
                        else
                            canClick = true;
                    });
                }
                else
                {
                    // A mismatch costs a life; if lives remain, the bee is recorded so repeated
                    // clicks on it cost nothing more.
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
                        alreadyClicked.Add(target);
                    }
                }
            }
            else
            {
                if (selectedBee == null)
                {
                    selectedBee = beeNumbers[beeIndex];
                    beeShadows[beeIndex].SetActive(true);
                }
                else
                {
                    if (selectedBee == beeNumbers[beeIndex])
                    {
                        beeShadows[beeIndex].SetActive(false);
                        selectedBee = null;
                    }
                    else
                    {
                        int selectedBeeIndex = System.Array.IndexOf(beeNumbers, selectedBee);
                        beeShadows[selectedBeeIndex].SetActive(false);

                        selectedBee = beeNumbers[beeIndex];
                        beeShadows[beeIndex].SetActive(true);
                    }
                }

                // Changing the selection clears the rejections, so targets refused under an
                // earlier selection can be tried again.
                alreadyClicked = new List<GameObject>();
            }
        }
    }

    /// <summary>
    /// Same as BeeClicked with the roles swapped: a selected bee plus a hive click resolves the
    /// match.
    /// </summary>
    private void BeehiveClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            int targetIndex = System.Array.IndexOf(beehives, target);
            if (selectedBee != null)
            {
                if (beehiveNumbers[targetIndex].CurrentChildIndex == selectedBee.CurrentChildIndex)
                {
                    canClick = false;
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                    int selectedBeeIndex = System.Array.IndexOf(beeNumbers, selectedBee);
                    beeShadows[selectedBeeIndex].SetActive(false);
                    // The selected bee shrinks and flies, and targetIndex is captured by the
                    // callback to reveal that hive's number.
                    bees[selectedBeeIndex].transform.DOScale(0, moveTime).SetEase(Ease.Linear);
                    bees[selectedBeeIndex].transform.DOMove(target.transform.position, moveTime).SetEase(Ease.Linear).OnComplete(delegate ()
                    {
                        beehiveNumbers[targetIndex].gameObject.SetActive(true);
                        selectedBee = null;

                        if (AllNumbersFound())
                        {
                            ParticleSystemCleaner readyParticle = Instantiate(goodEffect, Vector3.zero, Quaternion.identity);
                            readyParticle.ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(GoodEffectDone);
                        }
                        else
                            canClick = true;
                    });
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
                        alreadyClicked.Add(target);
                    }
                }
            }
            else
            {
                if (selectedBeehive == null)
                {
                    selectedBeehive = beehiveNumbers[targetIndex];
                    beehiveShadows[targetIndex].SetActive(true);
                }
                else
                {
                    if (selectedBeehive == beehiveNumbers[targetIndex])
                    {
                        beehiveShadows[targetIndex].SetActive(false);
                        selectedBeehive = null;
                    }
                    else
                    {
                        int selectedBeehiveIndex = System.Array.IndexOf(beehiveNumbers, selectedBeehive);
                        beehiveShadows[selectedBeehiveIndex].SetActive(false);

                        selectedBeehive = beehiveNumbers[targetIndex];
                        beehiveShadows[targetIndex].SetActive(true);
                    }
                }

                alreadyClicked = new List<GameObject>();
            }
        }
    }

    /// <summary>
    /// Also returns true for an empty beehiveNumbers array.
    /// </summary>
    private bool AllNumbersFound()
    {
        bool allFound = true;

        for (int i = 0; i < beehiveNumbers.Length; i++)
            if (!beehiveNumbers[i].gameObject.activeSelf)
            {
                allFound = false;
                break;
            }

        return allFound;
    }

    private void GoodEffectDone(EduUtils.Events.ParticleSystemEvent target)
    {
        asked++;

        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            // Resets the bee randomizer's rule before numbers are dealt for the next round.
            rndBeeNumber.randomRule.Reset();
            DoAsk();
        }
    }
}
