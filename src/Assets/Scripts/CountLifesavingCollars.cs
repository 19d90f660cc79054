/*
 * Runs a counting round: a random number of collars is shown in the sky and split between kids on
 * two sides, and the player must click as many collars on each side as that side has kids. DoAsk
 * draws the total and the split and sets up the sky collars, kids and collar slots. CollarClicked
 * toggles a collar, lights or dims one sky collar, then calls CheckIfGood. Going over on a side,
 * or reaching the total with the wrong split, calls BadClick, which costs a life and clears the
 * clicks. A right split plays an effect whose end calls GoodEffectDone, which starts the next
 * round or ends the game after toAsk rounds; canClick blocks input in between.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;

public class CountLifesavingCollars : FendeTo_MainGameScript
{
    public LifeHUD lifeHUD;

    /// <summary>
    /// Number of correct rounds needed; GoodEffectDone calls die(1) once asked reaches it, and bad
    /// clicks never raise asked.
    /// </summary>
    public int toAsk = 4;
    [SerializeField] private int asked = 0;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    /// <summary>
    /// Sky collars act as lights: child 1 is dark and child 0 is lit. Each round only the first
    /// currentNumber entries are shown.
    /// </summary>
    public ObjectSequence[] totalCollars;
    /// <summary>
    /// Collar slots are clickable; child 0 is unclicked and child 1 is clicked, which is the state
    /// CountCollars counts. Start and ResetCollars index rightCollars with leftCollars' indices, so
    /// the right array needs at least as many entries.
    /// </summary>
    public ObjectSequence[] leftCollars;
    public ObjectSequence[] leftKids;
    public ObjectSequence[] rightCollars;
    public ObjectSequence[] rightKids;

    private bool canClick = false;

    private Randomizer rndNumber;
    private Randomizer rndKids;

    private int currentNumber;
    private int leftNumber;
    private int rightNumber;

    /// <summary>
    /// Clicked collars on both sides together. CollarClicked raises and lowers it, and DoAsk and
    /// ResetCollars set it back to zero.
    /// </summary>
    private int collarsClicked = 0;

    /// <summary>
    /// Count used in the previous round, so DoAsk never gives the same count twice in a row; -1
    /// lets the first draw through.
    /// </summary>
    private int lastNumber = -1;

    /// <summary>
    /// Example with five sky collars: for a total of 4 only indices 0 to 3 are shown, so the first
    /// click lights 5 - 1 - 1 = 3, the top shown collar, rather than the hidden index 4.
    /// </summary>
    private int leverage = 0; // add when number is 4 so ceiling bulb lights up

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

        for (int i = 0; i < leftCollars.Length; i++)
        {
            // Every left and right collar sends its mouse events to CollarClicked.
            leftCollars[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += CollarClicked;
            rightCollars[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += CollarClicked;
        }

        rndNumber = new Randomizer(4, 5, true);
        rndKids = new Randomizer(leftKids[0].children, true);

        DoAsk();
    }

	void DoAsk()
    {
        collarsClicked = 0;

        // Get random number of lifeguard collars (min 4);
        do
        {
            currentNumber = rndNumber.getRandom();
        }
        while (currentNumber == lastNumber);

        lastNumber = currentNumber;

        if (currentNumber == 4)
            leverage = 1;
        else
            leverage = 0;

        // Set and show all lifeguard collars in the air

        for (int i = 0; i < totalCollars.Length; i++)
        {
            if (i < currentNumber)
            {
                if (!totalCollars[i].gameObject.activeSelf)
                    totalCollars[i].gameObject.SetActive(true);
            }
            else
            {
                if (totalCollars[i].gameObject.activeSelf)
                    totalCollars[i].gameObject.SetActive(false);
            }

            // Every sky collar, shown or hidden, starts the round dark.
            totalCollars[i].setCurrentChildIndex(1);
        }

        // Set kids and collars for left
        leftNumber = Random.Range(1, currentNumber);

        // Unity's integer Random.Range excludes its upper bound, so leftNumber runs from 1 to
        // currentNumber - 1 and the right side always has at least one kid; a total of 5 gives
        // splits from 1+4 to 4+1.
        for (int i = 0; i < leftKids.Length; i++)
        {
            // Collars hidden after the last correct round are shown again; every slot is visible
            // even if its side has fewer kids.
            if (!leftCollars[i].gameObject.activeSelf)
                leftCollars[i].gameObject.SetActive(true);

            if (i < leftNumber)
            {
                if (!leftKids[i].gameObject.activeSelf)
                    leftKids[i].gameObject.SetActive(true);
            }
            else
            {
                if (leftKids[i].gameObject.activeSelf)
                    leftKids[i].gameObject.SetActive(false);
            }

            leftKids[i].setCurrentChildIndex(rndKids.getRandom());

            // Sets the chosen kid's face back to child 0 if an earlier DoHappyFaces left it on
            // child 1.
            ObjectSequence os = leftKids[i].CurrentChild.GetComponent<ObjectSequence>();
            if (os.CurrentChildIndex == 1)
                os.setCurrentChildIndex(0);

            leftCollars[i].setCurrentChildIndex(0);
        }

        // The right side takes the rest, so leftNumber + rightNumber always equals currentNumber.
        rightNumber = currentNumber - leftNumber;

        for (int i = 0; i < rightKids.Length; i++)
        {
            if (!rightCollars[i].gameObject.activeSelf)
                rightCollars[i].gameObject.SetActive(true);

            if (i < rightNumber)
            {
                if (!rightKids[i].gameObject.activeSelf)
                    rightKids[i].gameObject.SetActive(true);
            }
            else
            {
                if (rightKids[i].gameObject.activeSelf)
                    rightKids[i].gameObject.SetActive(false);
            }

            rightKids[i].setCurrentChildIndex(rndKids.getRandom());

            ObjectSequence os = rightKids[i].CurrentChild.GetComponent<ObjectSequence>();
            if (os.CurrentChildIndex == 1)
                os.setCurrentChildIndex(0);

            rightCollars[i].setCurrentChildIndex(0);
        }

        rndKids.randomRule.Reset();

        // Let player start clicking
        canClick = true;
    }

    void CollarClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            if (target.CurrentChildIndex == 0)
            {
                target.setCurrentChildIndex(1);
                collarsClicked++;

                // Let light go on
                int index = totalCollars.Length - collarsClicked - leverage;
                // With more clicks than there are sky collars the index would go below zero, so it
                // is held at the first one.
                if (index < 0)
                    index = 0;

                totalCollars[index].setCurrentChildIndex(0);
            }
            else
            {
                // The index is worked out before collarsClicked is lowered, so this dims the same
                // sky collar the matching click lit: with five sky collars, leverage 0 and two
                // clicks, both the second click and this undo use index 3.
                target.setCurrentChildIndex(0);

                // Let light go out
                int index = totalCollars.Length - collarsClicked - leverage;
                if (index < 0)
                    index = 0;

                totalCollars[index].setCurrentChildIndex(1);

                collarsClicked--;
            }

            CheckIfGood();
        }
    }

    /// <summary>
    /// Going over either side's count fails at once. Nothing else is judged until the total clicked
    /// reaches currentNumber; then both sides must match exactly.
    /// </summary>
    void CheckIfGood()
    {
        if (CountCollars(leftCollars) > leftNumber)
        {
            BadClick();
            return;
        }
        else if (CountCollars(rightCollars) > rightNumber)
        {
            BadClick();
            return;
        }

        if (collarsClicked == currentNumber)
        {
            if (CountCollars(leftCollars) == leftNumber && CountCollars(rightCollars) == rightNumber)
            {
                // Input stays off until GoodEffectDone starts the next round.
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                DoHappyFaces();

                // Hide and reset all collars
                for (int i = 0; i < leftCollars.Length; i++)
                {
                    // Unclicked collars are hidden, so only the chosen ones stay on screen during
                    // the effect; DoAsk shows them again.
                    if (leftCollars[i].CurrentChildIndex == 0)
                        leftCollars[i].gameObject.SetActive(false);
                }

                for (int i = 0; i < rightCollars.Length; i++)
                {
                    if (rightCollars[i].CurrentChildIndex == 0)
                        rightCollars[i].gameObject.SetActive(false);
                }

                ParticleSystemCleaner ps = Instantiate(goodEffect, Vector3.zero, Quaternion.identity);
                ps.ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                BadClick();
            }
        }
    }
    
    void BadClick()
    {
        // A result of zero or less ends the game with die(0). Otherwise every click is undone and
        // the player tries the same split again.
        if (lifeHUD.decreaseLifes() <= 0)
        {
            // Final fail state
            canClick = false;

            Debug.Log("END GAME BAD!");
            die(0); // fail
        }
        else
        {
            Debug.Log("Bad click!");
            _badFXSoundclip.Play();

            ResetCollars();
        }
    }

    void DoHappyFaces()
    {
        // The loop runs over leftKids' length and also indexes rightKids, so both arrays need the
        // same size.
        for (int i = 0; i < leftKids.Length; i++)
        {
            if (leftKids[i].gameObject.activeSelf)
                leftKids[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(1);

            if (rightKids[i].gameObject.activeSelf)
                rightKids[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(1);
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            DoAsk();
        }
    }

    /// <summary>
    /// Undoes all clicks but keeps the drawn numbers. Lit sky collars go dark, clicked collars are
    /// unclicked and the counter goes to zero, so the next click lights the top sky collar again.
    /// </summary>
    void ResetCollars()
    {
        for (int i = 0; i < totalCollars.Length; i++)
        {
            if (totalCollars[i].CurrentChildIndex == 0)
                totalCollars[i].setCurrentChildIndex(1);
        }

        for (int i = 0; i < leftCollars.Length; i++)
        {
            if (leftCollars[i].CurrentChildIndex == 1)
            {
                leftCollars[i].setCurrentChildIndex(0);
            }

            if (rightCollars[i].CurrentChildIndex == 1)
            {
                rightCollars[i].setCurrentChildIndex(0);
            }
        }

        collarsClicked = 0;
    }

    int CountCollars(ObjectSequence[] collars)
    {
        int count = 0;

        for (int i = 0; i < collars.Length; i++)
        {
            if (collars[i].CurrentChildIndex == 1)
                count++;
        }

        return count;
    }
}
