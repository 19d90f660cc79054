/*
 * Gives the main menu its hover and attention effects. Every clickable button with a
 * SpriteRenderer gets a handler that tilts it and plays a hover sound on enter and untilts it on
 * exit. Buttons named "cap…" also pop in at start, pulse on a repeating timer and receive the
 * hover highlight as a child. All hover handling is skipped while the Navigator is loading a
 * scene.
 */
using UnityEngine;
using EduUtils;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Events;
using DG.Tweening;

public class InterfaceController : MonoBehaviour
{
	public AudioClip _mouseOverClip;

	public Transform _mouseOverTarget;
	public Transform[] _clickableButtons;
	public Ease _easeType = Ease.Linear;
	public float _focusTime;
	public float _focusRepeatTime;

	// ***** SOUND
	private SoundManager _sManager;
	private SoundClip _mouseOverSoundclip;

	// Use this for initialization
	void Start () 
	{
		_sManager = SoundManager.getInstance ();

		_mouseOverSoundclip = _sManager.addSound (_mouseOverClip, "SFX");

		// The highlight starts on the first button. Its local transform is reset so it sits
		// exactly on its parent.
		_mouseOverTarget.SetParent (_clickableButtons[0]);
		_mouseOverTarget.localPosition = Vector3.zero;
		_mouseOverTarget.localScale = Vector3.one;
		_mouseOverTarget.localRotation = Quaternion.Euler (Vector3.zero);

		// Starting at 3 staggers the pop-in: the first cap button starts after 0.15 s and each
		// next one 0.05 s later.
		int delayCounter = 3;
		foreach (Transform buttonTransform in _clickableButtons) 
		{
			if(buttonTransform.GetComponent<SpriteRenderer>() != null)
			{
				buttonTransform.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += HandleButton;
				if(buttonTransform.name.StartsWith ("cap"))
				{
					// Make the sprites "pop" in
					buttonTransform.transform.DOScale (1, 0.5f).From (0).SetEase (_easeType).SetDelay (delayCounter*.05f);
					delayCounter++;
				}
			}
		}

		// Calls DoFocus by name, first after _focusTime seconds and then every _focusRepeatTime
		// seconds.
		InvokeRepeating ("DoFocus", _focusTime, _focusRepeatTime);

		MouseEventProccessor.Instance.captureMouseMouveEvents = true;
	}

	public void OnPointerEnter()
	{
		_sManager.CleanUp ();
		_mouseOverSoundclip.Play ();
	}

	void DoFocus()
	{
		int delayCounter = 0;
		foreach (Transform buttonTransform in _clickableButtons)
		{
			if(buttonTransform.name.StartsWith ("cap"))
			{
				// Each cap button grows to 1.1 over 0.5 s, then a second tween starting 0.5 s
				// later returns it to 1. The buttons are staggered by 0.05 s.
				buttonTransform.transform.DOScale (1.1f, 0.5f).From (1).SetEase (_easeType).SetDelay (delayCounter*.05f);
				buttonTransform.transform.DOScale (1, 0.5f).SetDelay (delayCounter*.05f + 0.5f).SetEase (Ease.InOutBack);
				delayCounter++;
			}
		}
	}

	void HandleButton (GameObject target, MouseEventType type)
	{
		if (Navigator.getInstance ().isLoading)
			return;

		if (type == MouseEventType.ENTER) 
		{
			if(target.name.StartsWith ("cap"))
			{
				_mouseOverTarget.SetParent (target.transform);
				_mouseOverTarget.localPosition = Vector3.zero;
				_mouseOverTarget.localScale = Vector3.one;
				_mouseOverTarget.localRotation = Quaternion.Euler (Vector3.zero);
			}
			// Stops any running pop-in or pulse without completing it and snaps the scale to one,
			// so a half-finished pulse cannot leave the button enlarged.
			target.transform.DOKill (false);
			target.transform.localScale = Vector3.one;
			// Tilts left or right by 10 degrees, chosen at random.
			target.transform.DORotate (new Vector3(0, 0, UnityEngine.Random.value <= 0.5f ? -10 : 10), .25f).SetEase (Ease.OutExpo);
			_sManager.CleanUp ();
			_mouseOverSoundclip.Play ();

		} else if (type == MouseEventType.EXIT) 
		{
			// Kills the enter tilt and rotates the button back to upright.
			target.transform.DOKill (false);
			target.transform.DORotate (Vector3.zero, .25f).SetEase (Ease.OutExpo);
		}
	}
}
