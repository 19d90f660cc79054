/*
 * Makes a chapter or game menu entry start its video, or show the buy box when the game is not
 * owned and the entry is not one of the two free ones. Start reads the entry's look first: with
 * any child SpriteRenderer it uses sprite mouse events, otherwise it uses the UI Button. Locked
 * sprite entries are greyed out with EDUGrayscale. OpenCap builds the movie name from the object's
 * name, fills MovieConfig and loads the VideoPlayer scene. The object named "intro" instead plays
 * intro.mp4 through a navigation start event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EduUtils;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Video;
using EduUtils.Interface.Events;

public class FendeTo_CapButton : MonoBehaviour
{
	MouseEventSystem mouseEventSystem;
	public bool isIntroOffline = false;
	MainInterface mainInterface;

	// Use this for initialization
	void Start ()
	{
		SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

		if( spriteRenderers.Length != 0)
		{
			// "cap1game1" and "cap1game2" stay playable even when MainInterface.ownsGame is false.
			if(MainInterface.ownsGame || name == "cap1game1" || name == "cap1game2")
			{
				mouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
				MouseEventProccessor.Instance.captureMouseMouveEvents = true;
				mouseEventSystem.MouseEvent += HandleMouseEvent; 

			}
			else
			{
				foreach (SpriteRenderer renderer in spriteRenderers)
				{
					renderer.gameObject.AddComponent<EDUGrayscale> ();
				}
				mouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
				MouseEventProccessor.Instance.captureMouseMouveEvents = true;
				mouseEventSystem.MouseEvent += ShowBuyBox; 

			}
		}
		else
		{	if(MainInterface.ownsGame || name == "cap1game1" || name == "cap1game2")
			GetComponent<Button>().onClick.AddListener(OpenCap);
			else
			{
				GetComponent<Button>().interactable = false;
				GetComponent<Button>().onClick.AddListener(delegate { ShowBuyBox(null,MouseEventType.CLICK); });
			}
		}
		mainInterface = FindObjectOfType<MainInterface>();

	}

	void ShowBuyBox(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK)
			mainInterface.showBuyBox(target,type);
	}

	void HandleMouseEvent (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK)
		{
			OpenCap();
		}

	}

	void OpenCap() {
		if(this.name != "intro")
		{
			string sceneName = this.gameObject.name;
			string showReplayName = "Interface";
			// Worked example: "cap1game2" becomes "12", so the movie is "c1i2.mp4". Only the first
			// two characters are read, so chapter and game must each be a single digit.
			string chapterAndGame = this.gameObject.name.Replace ("cap", "").Replace ("game", "");
			MovieConfig.Create(
				"c" + chapterAndGame[0] + "i" +chapterAndGame[1] + ".mp4",
				sceneName,
				showReplayName,
				true,
				true,
				true,
				false,
				false,
				MovieConfig.MovieType.NORMAL,
				true);
			Navigator.getInstance().LoadLevel("VideoPlayer");

		}
		else
		{

			MovieConfig.Create(
				"intro.mp4",
				"Interface",
				"Interface",
				true,
				true,
				false,
				false,
				false,
				MovieConfig.MovieType.NORMAL,
				false);
			NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, 
				NavigationEventParams.NavigationTargetType.MOVIE, ""));
		}
	}	
}
