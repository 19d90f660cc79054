/*
 * Runs an egg-splitting counting game. Each round shows a random number of eggs together with that
 * total and its split into top and bottom numbers. The player toggles eggs in the top and bottom
 * rows (child index 1 is selected, 0 is unselected) and then presses OK. The answer is right when
 * the selected count in each row matches its number. Then the unselected eggs hide, an effect
 * plays, and the round counter advances when the effect finishes; after toAsk rounds the game ends
 * with die(1). A wrong answer costs a life and clears the selection, and running out of lives
 * calls die(0).
 */
using UnityEngine;

using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Sound;

public class CountEggs : FendeTo_MainGameScript {

    public LifeHUD lifeHUD;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence[] totalEggs;
    public ObjectSequence totalNumberSequence;

    public ObjectSequence[] topEggs;
    public ObjectSequence topNumberSequence;

    public ObjectSequence[] bottomEggs;
    public ObjectSequence bottomNumberSequence;

    public GameObject okButton;

    /// <summary>
    /// Number of correct rounds needed to win; asked counts them in GoodEffectDone.
    /// </summary>
    public int toAsk = 4;
    [SerializeField] private int asked = 0;

    /// <summary>
    /// canClick gates both egg toggling and OK, and canOkButtonClick is cleared after a correct
    /// answer so OK cannot score twice while the effect plays.
    /// </summary>
    private bool canClick = false,
                 canOkButtonClick = false;
    private Randomizer rndNumber;

    private int currentNumber;
    private int topNumber, bottomNumber;
    /// <summary>
    /// Starts at -1 so the first draw in DoAsk is never rejected as a repeat.
    /// </summary>
    private int lastNumber = -1;


    private SoundManager _sManager;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    // Use this for initialization
    void Start () {
        // Sound manager
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
                
        // Objects init
        okButton.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(DoOkButton);

        // Top and bottom rows are indexed together here and elsewhere, so bottomEggs needs at
        // least as many entries as topEggs.
        for (int i = 0; i < topEggs.Length; i++) {
            topEggs[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += new GenericMouseEvent<ObjectSequence>.MouseDelegate(EggClicked);
            bottomEggs[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += new GenericMouseEvent<ObjectSequence>.MouseDelegate(EggClicked);
        }

        // Random init
        rndNumber = new Randomizer(2, totalEggs.Length, true);

        // Start game
        DoAsk();
    }

    private void DoAsk() {
        // Clears the previous round's selections and re-shows eggs hidden by HideUnselectedEggs
        // before the new total is drawn.
        ResetEggs();

        // Redraws until the total differs from the previous round, so two rounds in a row never
        // ask the same count.
        do {
            currentNumber = rndNumber.getRandom(false);
        } while (currentNumber == lastNumber);

        lastNumber = currentNumber;
        // Shows exactly the first currentNumber eggs of totalEggs; with 5, entries 0 to 4 are
        // active and the rest are hidden.
        for (int i = 0; i < totalEggs.Length; i++) {
            if (i < currentNumber) {
                if (!totalEggs[i].gameObject.activeSelf) totalEggs[i].gameObject.SetActive(true);
            }
            else {
                if (totalEggs[i].gameObject.activeSelf) totalEggs[i].gameObject.SetActive(false);
            }
        }

        // Sequence children are zero-based, so a total of 5 shows child 4.
        totalNumberSequence.setCurrentChildIndex(currentNumber - 1);

        // Unity's integer Random.Range excludes its maximum, so topNumber lies between 1 and
        // currentNumber - 1 and bottomNumber is at least 1; with a total of 5 and topNumber 3, the
        // bottom shows 2.
        topNumber = Random.Range(1, currentNumber);
        Debug.Log("topNumber: " + topNumber);
        topNumberSequence.setCurrentChildIndex(topNumber - 1);

        bottomNumber = currentNumber - topNumber;
        Debug.Log("bottomNumber: " + bottomNumber);
        bottomNumberSequence.setCurrentChildIndex(bottomNumber - 1);
        
        canOkButtonClick = true;
        canClick = true;
    }

    private bool IsAteLeastOneEggClicked() {
        for(int i = 0; i < topEggs.Length; i++) {
            if (topEggs[i].CurrentChildIndex == 1) return true;
            if (bottomEggs[i].CurrentChildIndex == 1) return true;
        }

        return false;
    }

    void DoOkButton(GameObject target, MouseEventType type) {
        if (type == MouseEventType.MOUSE_DOWN) {
            if (canClick && canOkButtonClick) {
                // An OK press with no egg selected is ignored and costs no life.
                if (IsAteLeastOneEggClicked()) {
                    // Both rows must match exactly, so 3 top and 2 bottom fails if the player
                    // picks 2 top and 3 bottom, even though the total is right.
                    if (CountSelectedEggs(topEggs) == topNumber && CountSelectedEggs(bottomEggs) == bottomNumber) {
                        canOkButtonClick = false;

                        Debug.Log("Good click!");
                        _goodFXSoundclip.Play();

                        HideUnselectedEggs();

                        Instantiate(goodEffect, topNumberSequence.transform.position, Quaternion.identity);
                        // Only the second effect is subscribed, so GoodEffectDone runs once per
                        // correct answer.
                        Instantiate(goodEffect, bottomNumberSequence.transform.position, Quaternion.identity).ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(GoodEffectDone);                        
                    }
                    else {
                        // Decrease lifes
                        if (lifeHUD.decreaseLifes() <= 0) {
                            canClick = false;

                            Debug.Log("END GAME BAD!");
                            die(0);
                        }
                        else {
                            Debug.Log("Bad click!");
                            _badFXSoundclip.Play();

                            // After a wrong answer every egg returns to unselected and the player
                            // tries the same round again.
                            ResetEggs();
                        }
                    }
                }
            }
        }
    }

    private void HideUnselectedEggs() {
        for (int i = 0; i < topEggs.Length; i++) {
            if (topEggs[i].CurrentChildIndex == 0) topEggs[i].gameObject.SetActive(false);
            if (bottomEggs[i].CurrentChildIndex == 0) bottomEggs[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts the entries whose sequence shows child 1, the selected state set by EggClicked.
    /// </summary>
    private int CountSelectedEggs(ObjectSequence[] eggs) {
        int count = 0;
        for (int i = 0; i < eggs.Length; i++) {
            if (eggs[i].CurrentChildIndex == 1) count += 1;
        }

        return count;
    }

    /// <summary>
    /// Runs when the bottom number's effect finishes and either starts the next round or ends the
    /// game once toAsk correct rounds are reached.
    /// </summary>
    void GoodEffectDone(ParticleSystemEvent target) {
        asked += 1;
        if (asked < toAsk) {
            DoAsk();
        }
        else {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
    }

    private void ResetEggs() {
        for (int i = 0; i < topEggs.Length; i++) {
            if (!topEggs[i].gameObject.activeSelf) topEggs[i].gameObject.SetActive(true);
            if (topEggs[i].CurrentChildIndex != 0) topEggs[i].setCurrentChildIndex(0);

            if (!bottomEggs[i].gameObject.activeSelf) bottomEggs[i].gameObject.SetActive(true);
            if (bottomEggs[i].CurrentChildIndex != 0) bottomEggs[i].setCurrentChildIndex(0);
        }
    }

    private void EggClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.MOUSE_DOWN) {
            if (canClick) {
                // Flips between child 0 and child 1; any other index is set back to 0.
                int childIndex = target.CurrentChildIndex == 0 ? 1 : 0;
                target.setCurrentChildIndex(childIndex);
            }
        }
    }
}
