using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;

using EduUtils.Events;
using System;

/// <summary>
/// The <c>JumpingToad</c> is a <c>EduUtils.MainGameScript</c> that is just a game mode.
/// While its easier to show instead of explaining how this game works,
/// the basic idea is that there is a toad sitting on a leaf while asking the question "Where is the number _ leaf?".
///	There are 6 leaf's with different int's.
/// 
///		* Three leafs show the number that is asked.
///		* The other leafs show random numbers that differ from the number that is asked.
///
/// Every round this is the structure, there are six different options/leaf's, and the numbers are randomised.
/// </summary>
public class JumpingToad : FendeTo_MainGameScript
{
    #region Properties

    /// <summary>
    /// The time it takes for the toad to jump to the leaf.
    /// Equal to the time that is given in the DoJump function of DOTween. 
    /// </summary>
    public float jumpTime = 0.6f;

    /// <summary>
    /// The number of tries the character has before losing.
    /// </summary>
    public LifeHUD lifeHUD;

    public AudioClip[] _clips;

    public AudioClip _goodFXClip;

    public AudioClip _badFXClip;

    /// <summary>
    /// The reference to the good effect that is getting instantiated every time the toad is standing on the right leaf.
    /// </summary>
    public ParticleSystemCleaner goodEffect;
    /// <summary>
    /// The holder for the correct answer, each child is a different answer and is holding multiple flowers.
    /// Every flower has a number which relates to the childIndex of this array and is deactivated or activated
    /// based on the answer.
    /// </summary>
    public MultiDimensionalGameObjectArray[] flowers;
    /// <summary>
    /// There are numbers.Length amount of leafs in this game.
    /// Every leaf handles the amount of flowers that is on that leaf, with the sequence we are able to
    /// make the difference in flowers show.
    /// </summary>
    public ObjectSequence[] numbers;
    /// <summary>
    /// The toad object which has three sequences, toadIdle, toadHappy and toadSad.
    /// </summary>
    public ObjectSequence toad;
    /// <summary>
    /// The grass object which is a soft cloth over the toad and disappers when the toad jumps to the first leaf.
    /// </summary>
    public GameObject grass;
    /// <summary>
    /// Replays the current question when there is no sound playing and it is allowed to click.
    /// </summary>
    public GameObject relistenButton;

    /// <summary>
    /// Contains the flag that indicates whether the player is currently allowed to click or not.
    /// </summary>
    private bool canClick;
    /// <summary>
    /// Contains the randomised values for the numbers that will be asked.
    /// </summary>
    private Randomizer rndAskedNumber;
    /// <summary>
    /// Contains the randomised values for the number of flowers that is adressed to a specific leaf.
    /// </summary>
    private Randomizer rndNumber;
    /// <summary>
    /// Contains the randomised values for each leaf.
    /// </summary>
    private Randomizer rndLeaf;

    /// <summary>
    /// int that contains the number that is currently being asked.
    /// </summary>
    private int currentNumberIndex;
    /// <summary>
    /// int that contains the number of good jumps the toad did.
    /// </summary>
    private int numberOfJumps;
    /// <summary>
    /// The fully black overlay that returns at the InvisBlack state after the current set of numbers is gone,
    /// reset all the values and do an ask again.
    /// </summary>
    private FadeScreen FSCreen;
    /// <summary>
    /// List that contains the number of wrong leaf's already clicked to disable it
    /// to get a lifes decrease.
    /// </summary>
    private List<ObjectSequence> alreadyClicked;

    private SoundManager _sManager;
    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    /// <summary>
    /// The first numberOfGoodLeafs leaves filled each round carry the asked number, and the round
    /// ends after that many correct jumps. This must not exceed the leaves filled per round
    /// (numbers.Length - 1 after the first round), or the round can never be finished.
    /// </summary>
    public int numberOfGoodLeafs = 3;
    /// <summary>
    /// Stays -1 until the first round is finished. Once non-negative, leaf 5 is left out of filling
    /// and clicks, and the toad starts each round on it. Only the sign is tested; the stored index
    /// is only logged.
    /// </summary>
    int usedLeafIndex = -1;
    #endregion

    #region UnityMethods
    #endregion

    #region CustomMethods

    /// <summary>
    /// The method that handles each initialization where we add all the events, initialize the FadeScreen
    /// and access the SoundManager for the game to be able to play sounds.
    /// </summary>
    private void Start()
    {

        SoundManager.reset();


        _sManager = SoundManager.getInstance();

        _soundClips = _sManager.addSounds(_clips, "VOICE");

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");

        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        // rndAskedNumber is drawn once per round and is not reset in this class, so its
        // hasNumbersLeft in JumpDone decides when the game ends. rndNumber and rndLeaf are reset
        // at the end of every DoAsk.
        rndAskedNumber = new Randomizer(numbers[0].children, false);
        rndNumber = new Randomizer(numbers[0].children, true);
        rndLeaf = new Randomizer(numbers, true);

        //LeafClicked event for each leaf.
        for(int i = 0; i < numbers.Length; i++)
        {
            numbers[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += LeafClicked;
        }

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");

        FSCreen.FadeEvent += FSCreen_FadeEvent;

        DoAsk();
    }

    /// <summary>
    /// Resets all the required variables and introduce a new number to ask by random.
    /// </summary>
    private void DoAsk()
    {
        //Reset values
        numberOfJumps = 0;
        toad.setCurrentChildIndex(0);
        alreadyClicked = new List<ObjectSequence>();

        //Set the asked number.
        currentNumberIndex = rndAskedNumber.getRandom(false);

        // From the second round on, the grass is hidden, leaf 5's flowers are cleared and the toad
        // is placed on leaf 5 facing right. After the first round DoAsk runs while the fade screen
        // is VISIBLE, so these jumps happen behind it.
        if(usedLeafIndex >= 0)
        {
            grass.SetActive(false);

            for (int i = 0; i < flowers[5].elements.Length; i++)
            {
                if (flowers[5][i].activeSelf)
                {
                    flowers[5][i].SetActive(false);
                }
            }

            toad.transform.localScale = new Vector3(1,1,1);
            toad.transform.position = numbers[5].transform.position;
        }

	    // The first round fills every leaf. Later rounds skip leaf 5, so with 6 leaves they fill
	    // 5.
	    bool useLeafIndex5 = usedLeafIndex == -1;

        //Initialize for each leaf a number of flowers
        for (int i = 0; i < (useLeafIndex5 ? numbers.Length : numbers.Length - 1); i++)
        {
            int randomLeaf;
            if (usedLeafIndex >= 0)
            {
                // Leaf 5 is rerolled away because it is kept for the toad.
                do
                {
                    randomLeaf = rndLeaf.getRandom(false);
                } while(randomLeaf == 5);
            }
            else
            {
                randomLeaf = rndLeaf.getRandom(false);
            }

            // A leaf hidden after being jumped on in the previous round is shown again here.
            if (!numbers[randomLeaf].gameObject.activeSelf)
            {
                numbers[randomLeaf].gameObject.SetActive(true);
            }

            int randomNumbers;
            // With 6 leaves and 3 good leaves, round one puts the asked number on 3 leaves and
            // other numbers on 3. Later rounds use 3 and 2.
            if (i < numberOfGoodLeafs)
            {
                randomNumbers = currentNumberIndex;
            }
            else
            {
                // Wrong leaves never show the asked number. This relies on rndNumber being able to
                // return another value.
                do
                {
                    randomNumbers = rndNumber.getRandom(false);
                } while (randomNumbers == currentNumberIndex);
            }

            numbers[randomLeaf].setCurrentChildIndex(randomNumbers);

            //Set active flowers up the random that is determined above.
            //Sets all others to inactive.
            //Because of the custom getter in the MultiDimensionalGameObjectArray
            //we are not able to specify the int of the array as we normally would
            //with mutlidimensional arrays, however the syntax when accessing the 
            //inner array is the same as with normal arrays.
            for (int j = 0; j < flowers[randomLeaf].elements.Length; j++)
            {
                // Flowers 0 through randomNumbers are shown, so number index 2 shows 3 flowers.
                if (j <= randomNumbers)
                {
                    flowers[randomLeaf][j].SetActive(true);
                }
                else
                {
                    flowers[randomLeaf][j].SetActive(false);
                }
            }
        }

        // Leaf 5 stays hidden for the round, and the toad sits on its position instead.
        if(usedLeafIndex >= 0)
        {
            numbers[5].gameObject.SetActive(false);
        }

        //Reset randomisers
        rndLeaf.randomRule.Reset();
        rndNumber.randomRule.Reset();

        //Invoke the SayNumber method to play the questioning audio.
        Invoke("SayNumber", 0.7f);
        // Clicks open right away, before the question is played 0.7 s later by name through
        // Invoke.
        canClick = true;
    }

    /// <summary>
    /// Plays the current question during a certain point of the current round.
    /// </summary>
    private void SayNumber()
    {
        _soundClips[currentNumberIndex].Play();
    }

    /// <summary>
    /// The method that handles every click on a leaf
    /// and checks whether the leaf has been clicked previously
    /// or if the click has the correct answer.
    /// 
    /// If it has the correct answer then the toad will jump to the leaf,
    /// else the player will have a decrease in lifes.
    /// 
    /// Depending on the number of jumps from the toad we decide whether a new
    /// set of leafs will appear or if we must stop the game because there are no more
    /// numbers to ask.
    /// </summary>
    /// <param name="target">The target which was clicked.</param>
    /// <param name="type">The mouse event type.</param>
    private void LeafClicked(ObjectSequence target, MouseEventType type)
    {
        if(type == MouseEventType.MOUSE_DOWN)
        {
            //Make sure the player isn't already doing stuff,
            //and prevent leaf's already been clicked don't get clicked twice.
            if (canClick && !alreadyClicked.Contains(target))
            {
                // Needed both to ignore leaf 5 and to tell JumpDone which leaf the toad landed on.
                int targetIndex = Array.IndexOf(numbers, target);
                if (usedLeafIndex >= 0 && targetIndex == 5)
                {
                    return;
                }
                //The current clicked leaf is the one with the number that was asked.
                if (target.CurrentChildIndex == currentNumberIndex)
                {
                    canClick = false;

                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();

                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                    // Hiding the leaf as the toad jumps means it cannot be clicked again this
                    // round.
                    numbers[targetIndex].gameObject.SetActive(false);

                    toad.setCurrentChildIndex(1);

                    numberOfJumps++;

	                // Turns the toad toward the target: normal scale when the leaf is to its right
	                // or level, mirrored on x otherwise.
	                if (target.transform.position.x >= toad.transform.position.x)
	                {
		                toad.transform.localScale = new Vector3(1, 1, 1);
	                }
	                else
	                {
		                toad.transform.localScale = new Vector3(-1, 1, 1);
	                }
	                // A single jump of height 1 lasting jumpTime. JumpDone runs on landing, and
	                // clicks stay off until then.
	                toad.transform.DOJump(target.transform.position, 1, 1, jumpTime)
		                .SetEase(Ease.Linear)
		                .OnComplete
		                (
			                delegate { JumpDone(targetIndex); }
	                );

				}
                else
                {
                    // A wrong leaf keeps clicks enabled; only losing the last life locks them.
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

                        toad.setCurrentChildIndex(2);

                        // Clicking the same wrong leaf again costs no further life until the next
                        // correct jump clears this list.
                        alreadyClicked.Add(target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Method that handles when the toad has jumped on the leaf.
    /// </summary>
    private void JumpDone(int targetIndex)
    {
        // A round ends after numberOfGoodLeafs correct jumps. The game ends when rndAskedNumber
        // has no numbers left; otherwise the screen fades and the next round is built behind it.
        if (numberOfJumps >= numberOfGoodLeafs)
        {
            if (!rndAskedNumber.randomRule.hasNumbersLeft())
            {
                canClick = false;
                Debug.Log("END GAME GOOD!");

                die(1);
            }
            else
            {
                usedLeafIndex = targetIndex;
                Debug.Log("usedLeafIndex: " + usedLeafIndex);
                // FadeInOut raises VISIBLE, which calls DoAsk, then INVISIBLE, which re-enables
                // clicks.
                FSCreen.FadeInOut(0.4f, 0.7f);
            }
        }
        else
        {
            toad.setCurrentChildIndex(0);
            // Wrong leaves from before this jump become clickable again and can cost a life again.
            alreadyClicked = new List<ObjectSequence>();

            canClick = true;
        }
    }

    /// <summary>
    /// Relistens to the current number.
    /// </summary>
    /// <param name="target">The target, most likely the relistenButton</param>
    /// <param name="type">The mouse event type.</param>
    private void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            // Replays only when the question is not already playing, so it does not play over
            // itself.
            if (canClick && !_sManager.IsPlaying(_soundClips[currentNumberIndex]))
            {
                _soundClips[currentNumberIndex].Play();
            }
        }
    }

    /// <summary>
    /// Method that handles every FadeEvent of the FadeScreen.
    /// FadeInOut will make sure the state turns from INVISIBLE to VISIBLE and back
    /// to INVISIBLE again, when the state just turned from INVISIBLE to VISIBLE we
    /// are able to do the new ask and the state turned back to INVISIBLE again enabling
    /// us to click once again. 
    /// </summary>
    /// <param name="target">The FadeScreen which is currently getting faded.</param>
    /// <param name="state">The current state.</param>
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
    #endregion
}
