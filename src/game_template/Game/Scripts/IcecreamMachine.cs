/*
 * A counting round. A randomly chosen child with a number rises from below the screen. Each click
 * on the machine runs a spoon animation that adds the next globe to the cone, and clicking the top
 * globe removes it. OK compares the globe count with the shown number. canClick locks input while
 * tweens run, and canOkClick blocks repeating a wrong answer until the cone changes. A right
 * answer flies the ice cream to the child, sends the child away and starts the next round, or
 * calls die(1) once no children are left. Running out of lives calls die(0).
 */
using UnityEngine;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Events;
using DG.Tweening;

public class IcecreamMachine : FendeTo_MainGameScript
{
	public LifeHUD lifeHUD;

	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	/// <summary>
	/// Base duration of each tween step; the child and ice-cream flights use twice this value.
	/// </summary>
	public float moveTime = .6f;

	public ParticleSystemCleaner goodEffect;

	public Transform childWithNumberTransform;
	public ObjectSequence childBubble;
	public ObjectSequence childNumber;
	public ObjectSequence child;

	public Transform icecreamTransform;
	public SpriteRenderer icecreamRenderer;
	public ObjectSequence[] icecreamGlobes;
	public ObjectSequence movingGlobe;

	public ObjectSequence spoon;
	public GameObject icecreamMachine;
	public GameObject okButton;
	public SpriteRenderer okButtonRenderer;
	public Vector3 spoonRotation;
	public Vector3 globeOnSpoonLocalPos;
	public Vector3 childHeadPosition;

	/// <summary>
	/// Cleared while any animation runs; every click handler checks it first.
	/// </summary>
	private bool canClick = false;
	/// <summary>
	/// Cleared after a wrong answer and set again when a globe is added or removed.
	/// </summary>
	private bool canOkClick = true;

	private Randomizer rndNumber, rndChild, rndIcecreamGlobe;
	private int currentChildIndex, currentNumberIndex;
	/// <summary>
	/// Index of the topmost filled globe slot, -1 when the cone is empty. OK compares it directly
	/// with the number's child index.
	/// </summary>
	private int globeIndex;

	private Vector3 spoonOriginalPosition, childOriginalPosition, icecreamOriginalPosition, movingGlobeOriginalPosition;


	// ***** SOUND
	private SoundManager _sManager;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;

	// Use this for initialization
	void Start () 
	{
		SoundManager.reset ();
		_sManager = SoundManager.getInstance ();

		_goodFXSoundclip 	= _sManager.addSound (_goodFXClip,  "SFX");
		_badFXSoundclip 	= _sManager.addSound (_badFXClip,  "SFX");

		okButton.AddComponent<MouseEventSystem> ().MouseEvent += OkButtonClicked;
		icecreamMachine.AddComponent<MouseEventSystem> ().MouseEvent += IcecreamMachineClicked;

		for (int i = 0; i < icecreamGlobes.Length; i++)
		{
			icecreamGlobes[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += IcecreamGlobeClicked;
		}
		rndChild = new Randomizer(child.children, true);
		rndNumber = new Randomizer(childNumber.children, true);
		// The flavour randomizer is built from the first globe's children only, so every globe
		// must hold the same set of flavour children.
		rndIcecreamGlobe = new Randomizer(icecreamGlobes[0].children, true);

		spoonOriginalPosition = spoon.transform.position;
		childOriginalPosition = childWithNumberTransform.position;
		// Parks the child below the screen at y = -8; DoAsk tweens it back to its original
		// position.
		childWithNumberTransform.position = new Vector3 (childWithNumberTransform.position.x, -8.0f, childWithNumberTransform.position.z);

		icecreamOriginalPosition = icecreamTransform.position;

		movingGlobeOriginalPosition = movingGlobe.transform.position;

		DoAsk ();
	}

	void DoAsk()
	{
		globeIndex = -1;
		currentChildIndex = rndChild.getRandom(false);
		child.setCurrentChildIndex(currentChildIndex);

		// Child variants 0 to 2 use bubble 0 and all others use bubble 1.
		if(currentChildIndex <= 2)
		{
			childBubble.setCurrentChildIndex(0);
		}
		else
		{
			childBubble.setCurrentChildIndex(1);
		}

		currentNumberIndex = rndNumber.getRandom(false);
		childNumber.setCurrentChildIndex(currentNumberIndex);

		for (int i = 0; i < icecreamGlobes.Length; i++) 
		{
			if(icecreamGlobes[i].gameObject.activeSelf)
				icecreamGlobes[i].gameObject.SetActive(false);
			
			// Every slot is hidden and given a random flavour up front, so later scoops only
			// reveal the slots.
			icecreamGlobes [i].setCurrentChildIndex (rndIcecreamGlobe.getRandom(false));

		}

		// Resets the flavour rule after filling all the slots, before the next round draws again.
		rndIcecreamGlobe.randomRule.Reset ();

		childWithNumberTransform.DOMove (childOriginalPosition, moveTime*2).SetEase(Ease.Linear).OnComplete (() =>
		{
			canClick = true;
		});
	}

	void IcecreamMachineClicked (GameObject target, MouseEventType type)
	{
		// The cone is full. With 5 slots, globeIndex runs from -1 to 4, and at 4 further clicks
		// are ignored.
		if (globeIndex >= icecreamGlobes.Length-1) 
			return;

		if (type == MouseEventType.CLICK && canClick)
		{
			canClick = false;

			// The target slot is chosen before the tween chain starts, and every step of the chain
			// reads it.
			globeIndex++;

			// OK is dimmed to alpha 0.3 as a visual cue; clicks on it are actually blocked by
			// canClick, and the alpha goes back to 1 at the end of the chain.
			Color newColor = okButtonRenderer.color;	
			newColor.a = 0.3f;
			okButtonRenderer.color = newColor;

			if (spoon.CurrentChildIndex != 0)
				spoon.setCurrentChildIndex (0);

			if (movingGlobe.gameObject.activeSelf)
				movingGlobe.gameObject.SetActive (false);

			Vector3 endValue = new Vector3 (8.0f, spoon.transform.position.y, spoon.transform.position.z);
			// The chain moves the spoon right to x 8, tilts it, shows the target slot's flavour on
			// the moving globe and untilts. It then raises the spoon to y 3.66, moves it to x
			// 1.15, drops the globe into its slot and lifts the spoon off to y 7.
			spoon.transform.DOMove (endValue, moveTime).SetEase (Ease.Linear).OnComplete (() => 
			{
				spoon.transform.DORotate (spoonRotation, moveTime).SetEase (Ease.Linear).OnComplete (() => 
				{
					if(!movingGlobe.gameObject.activeSelf)
						movingGlobe.gameObject.SetActive (true);
					
					movingGlobe.setCurrentChildIndex (icecreamGlobes[globeIndex].CurrentChildIndex);

					spoon.transform.DORotate(Vector3.zero, moveTime).SetEase(Ease.Linear).OnComplete (() => 
					{
						Vector3 endValue2 = new Vector3 (spoon.transform.position.x, 3.66f, spoon.transform.position.z);
						spoon.transform.DOMove (endValue2, moveTime).SetEase (Ease.Linear).OnComplete (() => 
						{
							Vector3 endValue3 = new Vector3 (1.15f, spoon.transform.position.y, spoon.transform.position.z);
							spoon.transform.DOMove (endValue3, moveTime).SetEase (Ease.Linear).OnComplete (() => 
							{
								spoon.setCurrentChildIndex (1);

								// The globe is reparented to the cone so DOLocalMove can target
								// the slot's localPosition in the cone's own space.
								movingGlobe.transform.parent = icecreamTransform;
								movingGlobe.transform.DOLocalMove (icecreamGlobes[globeIndex].transform.localPosition, moveTime).SetEase (Ease.Linear).OnComplete (() => 
								{
									icecreamGlobes[globeIndex].gameObject.SetActive(true);
									movingGlobe.gameObject.SetActive (false);

									Vector3 endValue4 = new Vector3 (spoon.transform.position.x, 7.0f,  spoon.transform.position.z);
									spoon.transform.DOMove (endValue4, moveTime).SetEase (Ease.Linear).OnComplete (() => 
									{
										// Puts the spoon and moving globe back in place for the
										// next scoop.
										spoon.transform.position = spoonOriginalPosition;
										movingGlobe.transform.parent = spoon.transform;
										movingGlobe.transform.position = movingGlobeOriginalPosition;
										movingGlobe.gameObject.SetActive(true);

										newColor.a = 1;	
										okButtonRenderer.color = newColor;

										canOkClick = true;
										canClick = true;
									});
								});
							});
						});
					});
				});
			});
		}
	}

	void IcecreamGlobeClicked(ObjectSequence target, MouseEventType type) 
	{
		if (type == MouseEventType.CLICK && canClick) 
		{
			int targetIndex = System.Array.IndexOf (icecreamGlobes, target);
			// Only the topmost globe can be removed: the one in the last slot, or one whose next
			// slot is hidden. This keeps globeIndex equal to the filled count minus one.
			if(CanRemoveGlobe(targetIndex))
			{
				globeIndex--;

				target.gameObject.SetActive (false);

				canOkClick = true;
			}
		}
	}

	bool CanRemoveGlobe(int targetIndex)
	{
		bool canRemove = true;
		if (targetIndex < icecreamGlobes.Length - 1) 
		{
			if (icecreamGlobes [targetIndex + 1].gameObject.activeSelf)
				canRemove = false;
		}
		return canRemove;
	}

	void OkButtonClicked (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick && canOkClick) 
		{
			if(globeIndex == childNumber.CurrentChildIndex)
			{
				canClick = false;

				Debug.Log("Good click!");
				_goodFXSoundclip.Play();
				Instantiate(goodEffect, target.transform.position, Quaternion.identity);

				childBubble.gameObject.SetActive(false);
				childNumber.gameObject.SetActive(false);

				// The ice cream is drawn on a higher layer while it shrinks to zero and flies to
				// the child's head. After that, the child slides down to y = -8 and MoveDone runs.
				icecreamRenderer.sortingLayerName = "foreground4";
				icecreamTransform.DOScale (Vector3.zero, moveTime*2).SetEase (Ease.Linear);
				icecreamTransform.DOMove (childHeadPosition, moveTime*2).SetEase(Ease.Linear).OnComplete (() => 
				{
					Vector3 endValue = new Vector3(childWithNumberTransform.position.x, -8.0f, childWithNumberTransform.position.z);
					childWithNumberTransform.DOMove(endValue, moveTime*2).SetEase(Ease.Linear).OnComplete(MoveDone);
				});
			}
			else
			{
				// decreaseLifes returns the lives left. At zero or below, the game ends with state
				// 0.
				if (lifeHUD.decreaseLifes () <= 0)
				{
					canClick = false;
					Debug.Log("END GAME BAD!");
					die (0);
					return;
				}

				Debug.Log("Bad click!");
				_badFXSoundclip.Play();
				// Blocks OK until the cone changes, so the same wrong answer cannot cost another
				// life.
				canOkClick = false;
			}
		}
	}

	void MoveDone()
	{
		// The game ends with the good outcome once the child randomizer has no numbers left.
		if (!rndChild.randomRule.hasNumbersLeft ())
		{
			Debug.Log("END GAME GOOD!");
			die (1);
		}
		else
		{
			childBubble.gameObject.SetActive(true);
			childNumber.gameObject.SetActive(true);
			// Undoes the flight: the ice cream goes back to its layer and position and scales back
			// up before the next round.
			icecreamRenderer.sortingLayerName = "foreground2";
			icecreamTransform.position = icecreamOriginalPosition;
			icecreamTransform.DOScale (Vector3.one, moveTime).SetEase (Ease.Linear);

			DoAsk ();
		}
	}
}
