/*
 * Runs a counting round in which a spoken clip asks for a number of grapes, the player colours
 * grapes by clicking them, and the OK button checks the count. Start registers the sounds and
 * mouse handlers, stores each grape's starting position and calls DoAsk. DoAsk resets the board,
 * picks a new count and plays its clip. On a correct count the coloured grapes fly into the fox's
 * mouth, and FoxEatingDone either starts the next round or ends the game. A wrong count costs a
 * life, and the same question is asked again after Reset. The canClick flag blocks input between
 * these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;

using DG.Tweening;

using EduUtils.Sound;
using EduUtils.Visual;

using EduUtils.Events;

public class FoxEatsGrapes : FendeTo_MainGameScript
{
	#region Properties

	public LifeHUD lifeHUD;

    /// <summary>
    /// Used as a duration in seconds, not as a speed: it is the tween time for grapes flying to the
    /// mouth, and it also sets the delay before FoxEatingDone.
    /// </summary>
    public float grapeMoveSpeed = 1;

    /// <summary>
    /// The number of correct rounds needed before FoxEatingDone calls die(1).
    /// </summary>
    public int toAsk = 4;

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

	public ParticleSystemCleaner goodEffect;

    public ObjectSequence fox;
    public Transform foxMouthPosition;
    public ObjectSequence[] grapes;
	
	public GameObject okButton;

    public GameObject relistenButton;
    #endregion

    #region CustomProperties
    [SerializeField] private int asked;
    private bool canClick;
    private Randomizer rndGrape;
    private int currentGrapesToClick;
    /// <summary>
    /// Has the same indexes as grapes, and Reset uses it to put moved grapes back.
    /// </summary>
    private Vector3[] grapeOriginalPositions;
    /// <summary>
    /// Starts at -1 so that the repeat check in DoAsk never rejects the first pick.
    /// </summary>
    private int lastGrapesClicked = -1;
    private SoundManager _sManager;
    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;
    #endregion

    #region UnityMethods
    private void Start()
    {
		
        SoundManager.reset();


        _sManager = SoundManager.getInstance();

        _soundClips = _sManager.addSounds(_clips, "VOICE");

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");

        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        okButton.AddComponent<MouseEventSystem>().MouseEvent += DoOkButton;
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        grapeOriginalPositions = new Vector3[grapes.Length];


        for (int i = 0; i < grapes.Length; i++)
        {
            grapes[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += GrapeClicked;
            grapeOriginalPositions[i] = grapes[i].transform.position;
        }

        // Gives the grape index that DoAsk uses as the asked count minus one.
        rndGrape = new Randomizer(grapes, true);

        DoAsk();
    }

	private void DoRelisten(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_DOWN)
		{
			// Replays only while input is open and the clip is not already playing, so replays
			// never overlap.
			if (canClick && !_sManager.IsPlaying(_soundClips[currentGrapesToClick]))
			{
				_soundClips[currentGrapesToClick].Play();
			}
		}
	}
	#endregion

	#region CustomMethods
	#region Init


	private void DoAsk()
    {
        Reset();

        // Draws again until the pick differs from the previous round, so two rounds in a row never
        // ask for the same count.
        do
        {
            currentGrapesToClick = rndGrape.getRandom(false);
        } while(currentGrapesToClick == lastGrapesClicked);

		lastGrapesClicked = currentGrapesToClick;

        Debug.Log("Grapes asked: " + (currentGrapesToClick + 1));

        //Play grapes asked soundfile with currentGrapesToClick index
        _soundClips[currentGrapesToClick].Play();
        
        canClick = true;
    }
    #endregion

    #region JungleFox
    private void GrapeClicked(ObjectSequence target, MouseEventType type)
    {
        if(type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                int newIndex;
                // Toggles the grape between uncoloured (0) and coloured (1); any index other than
                // 0 goes back to 0.
                if (target.CurrentChildIndex == 0)
                {
                    newIndex = 1;
                }
                else
                {
                    newIndex = 0;
                }

                target.setCurrentChildIndex(newIndex);
            }
        }
    }

    private void DoOkButton(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                List<ObjectSequence> coloredGrapes = GetColoredGrapes();

                int coloredGrapesCount = coloredGrapes.Count;
                //If the new amount of grapes is 0, then we don't have to play an sound an stand.
                if (coloredGrapesCount == 0)
                {
                    // Leaves canClick set, so the player can keep colouring grapes.
                    return;
                }

                // Blocks input until FoxEatingDone, a Reset or die takes over.
                canClick = false;

                //If the amount of coloredGrapes is equal to the number in the array bounds we have a hit!
                //The fox does an animation of eating and we have to reset again.
                if (coloredGrapesCount == (currentGrapesToClick + 1))
                {
                    // The index is zero-based, so a currentGrapesToClick of 2 asks for three
                    // grapes and passes only when exactly three grapes are coloured.
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    fox.setCurrentChildIndex(1);
					// Here target is the OK button, so the effect spawns at the button.
					Instantiate(goodEffect, target.transform.position, Quaternion.identity);
					MoveGrapesToFoxMouth(coloredGrapes);
                }
                else
                {
                    fox.setCurrentChildIndex(2);
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!");
						die(0);
                    }
                    else
                    {
                        Debug.Log("Bad click!");
                        _badFXSoundclip.Play();
                        // After one second Reset clears the colouring and the fox pose and
                        // re-enables clicks; currentGrapesToClick is unchanged, so the same
                        // question stays.
                        Invoke("Reset", 1);
                    }
                }
            }
        }
    }

    private void MoveGrapesToFoxMouth(List<ObjectSequence> coloredGrapes)
    {
        foreach(ObjectSequence s in coloredGrapes)
        {
            Transform t = s.transform;

            // The shrink ends 0.05s before the move, so grapes vanish as they reach the mouth.
            t.DOScale(0, grapeMoveSpeed - 0.05f).SetEase(Ease.Linear);
            t.DOMove(foxMouthPosition.position, grapeMoveSpeed).SetEase(Ease.Linear);
        }

        // Adds a 0.1s margin so that both tweens have finished before the next round resets
        // positions.
        Invoke("FoxEatingDone", grapeMoveSpeed + 0.1f);
    }

    private void FoxEatingDone()
    {
        asked += 1;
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
    /// This will check if the counter is not already at 0.
    /// If this isn't the case it will reassing at zero,
    /// and also check if the grapes are still at the right position.
    /// </summary>
    private void Reset()
    {
		if (fox.CurrentChildIndex != 0)
                fox.setCurrentChildIndex(0);
		
        for (int i = 0; i < grapes.Length; i++)
        {
            if (grapes[i].CurrentChildIndex != 0)
                grapes[i].setCurrentChildIndex(0);

            if (grapes[i].transform.position != grapeOriginalPositions[i])
            {
                // Scale goes back to 1 through a short tween because MoveGrapesToFoxMouth shrank
                // moved grapes to zero.
                grapes[i].transform.DOScale(1, 0.01f).SetEase(Ease.Linear);
                grapes[i].transform.position = grapeOriginalPositions[i];
            }
        }

        canClick = true;
    }

    private List<ObjectSequence> GetColoredGrapes()
    {
        // This local list hides the field, which is why the loop reads this.grapes.
        List<ObjectSequence> grapes = new List<ObjectSequence>();
        foreach (ObjectSequence grape in this.grapes)
        {
            //if the counter is set on 1, add the grape to the grapesList.
            if (grape.CurrentChildIndex == 1)
            {
                grapes.Add(grape);
            }
        }

        //Return the grapes list to the caller function.
        return grapes;
    }
    #endregion
    #endregion
}
