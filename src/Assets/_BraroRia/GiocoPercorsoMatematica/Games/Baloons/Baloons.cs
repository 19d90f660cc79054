/*
 * Runs a listening game in rounds. Each round shows a target picture on a reference balloon, plays
 * a voice clip for it, and fills the clickable balloons with one matching picture and different
 * other pictures. Start registers sounds and click handlers once, then DoAsk sets up a round. A
 * click on the matching balloon hides the others, tweens it to the iris position, switches the
 * iris and plays the second clip; when that clip completes, ContinueGame runs one second later and
 * either ends the game after toAsk rounds or starts the next round. Wrong clicks cost a life, pop
 * that balloon and block it for the rest of the round.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class Baloons : FendeTo_MainGameScript
{

    /// <summary>
    /// Wrong clicks call decreaseLifes on it, and a returned value of zero or less ends the game.
    /// </summary>
    public LifeHUD lifeHUD;

    /// <summary>
    /// Both clip sets are indexed by the picture index chosen in DoAsk. The first set asks for the
    /// picture at the start of a round and on relisten, and the second plays after a correct
    /// answer, so each needs one clip per child of baloonImages[0].
    /// </summary>
    public AudioClip[] _firstClips;
    public AudioClip[] _secondClips;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner poofEffect;
    public ParticleSystemCleaner goodEffect;

    public ObjectSequence iris;
    public Transform irisBaloonTransform;
    public ObjectSequence bubuBaloon;
    public ObjectSequence bubuBaloonImage;

    /// <summary>
    /// baloonParents, baloons and baloonImages are parallel, so entry i of each belongs to the same
    /// balloon. Start indexes baloonParents and baloonOriginalPositions by the length of
    /// baloonImages, so baloonImages must not be longer than baloonParents.
    /// </summary>
    public GameObject[] baloonParents;
    public ObjectSequence[] baloons;
    public ObjectSequence[] baloonImages;

    public GameObject relistenButton;

    /// <summary>
    /// Counts rounds answered correctly; ContinueGame ends the game once it reaches toAsk.
    /// </summary>
    [SerializeField] int asked;
    public int toAsk = 5;
    /// <summary>
    /// Gates balloon and relisten clicks. It is true while a round waits for an answer, and false
    /// during the win tween and after a loss.
    /// </summary>
    bool canClick;

    Randomizer rndBaloon;
    Randomizer rndBaloonImage;
    Randomizer rndBadBaloonImage;
    /// <summary>
    /// Slot in baloonImages that holds the target picture, chosen uniformly each round with
    /// Random.Range over all balloons.
    /// </summary>
    int correctBaloonIndex;

    int currentBaloonImageIndex;

    /// <summary>
    /// Holds the balloons answered wrongly this round. DoAsk replaces the list, so those balloons
    /// become clickable again in the next round.
    /// </summary>
    List<ObjectSequence> alreadyClicked;

    public float moveTime = 1f;

    /// <summary>
    /// Start positions of the balloon parents. DoAsk restores them because the correct balloon is
    /// tweened away to the iris.
    /// </summary>
    Vector3[] baloonOriginalPositions;

    SoundManager _sManager;
    List<SoundClip> _firstSoundClips;
    List<SoundClip> _secondSoundClips;
    SoundClip _goodFXSoundclip;
    SoundClip _badFXSoundclip;

    void Start()
    {
        // The first variable to set is this one.
        SoundManager.reset();

        _sManager = SoundManager.getInstance();

        _firstSoundClips = _sManager.addSounds(_firstClips, "VOICE");
        _secondSoundClips = _sManager.addSounds(_secondClips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        // Handlers are attached once here, and every later round reuses them.
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        baloonOriginalPositions = new Vector3[baloonParents.Length];

        for (int i = 0; i < baloonImages.Length; i++)
        {
            baloonImages[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += BaloonClicked;
            baloonOriginalPositions[i] = baloonParents[i].transform.position;
        }

        // All three randomizers are built from the children of the first element, and the index
        // they return is applied to every balloon, so every balloon sequence needs the same
        // children.
        rndBaloon = new Randomizer(baloons[0].children);
        rndBaloonImage = new Randomizer(baloonImages[0].children);
        rndBadBaloonImage = new Randomizer(baloonImages[0].children);

        DoAsk();
    }

    /// <summary>
    /// Prepares one round. It restores the balloons, resets the iris, picks the target picture,
    /// places it in one random balloon and fills the rest with other pictures, then plays the
    /// question clip and opens clicks.
    /// </summary>
    private void DoAsk()
    {
        // Undoes the previous round, in which the other balloons were hidden and the correct one
        // was moved.
        for (int i = 0; i < baloonParents.Length; i++)
        {
            if (!baloonParents[i].activeSelf)
            {
                baloonParents[i].SetActive(true);       
            }
            if (baloonParents[i].transform.position != baloonOriginalPositions[i])
            {
                baloonParents[i].transform.position = baloonOriginalPositions[i];
            }
        }
        iris.setCurrentChildIndex(0);
        alreadyClicked = new List<ObjectSequence>();

        // This one index drives the reference balloon image, the correct balloon's image and both
        // voice clips.
        currentBaloonImageIndex = rndBaloonImage.getRandom();

        // rndBaloon picks a child of each balloon sequence independently of the pictures; only
        // baloonImages decides the answer.
        bubuBaloon.setCurrentChildIndex(rndBaloon.getRandom());
        bubuBaloonImage.setCurrentChildIndex(currentBaloonImageIndex);

        correctBaloonIndex = Random.Range(0, baloons.Length);

        // Picture indices in use this round. The list is seeded with the target, so no other
        // balloon repeats it.
        List<int> origIndices = new List<int>();
        origIndices.Add(currentBaloonImageIndex);

        for (int i = 0; i < baloons.Length; i++)
        {
            baloons[i].setCurrentChildIndex(rndBaloon.getRandom());
            if (i == correctBaloonIndex)
            {
                baloonImages[i].setCurrentChildIndex(currentBaloonImageIndex);
                Debug.Log("Good baloon: " + baloonImages[i].CurrentChild.name);
            }
            else
            {
                // Redraws until the picture index is not in origIndices. The counter stops the
                // loop after about a thousand draws, for example with three pictures and four
                // balloons, where the last balloon finds no free index; in that case the last draw
                // is used.
                int rndImgIndex;
                int deadEndCounter = 0;
                do
                {
                    rndImgIndex = rndBadBaloonImage.getRandom();
                    deadEndCounter++;
                }
                while (origIndices.Contains(rndImgIndex) && deadEndCounter <= 1000);
                if (deadEndCounter >= 1000)
                {
                    Debug.Log("Forced exit do-while loop, infinite cycle detected");
                }
                origIndices.Add(rndImgIndex);
                baloonImages[i].setCurrentChildIndex(rndImgIndex);
            }
        }
        // canClick is set only after the round is fully laid out.
        _firstSoundClips[currentBaloonImageIndex].Play();
        canClick = true;
    }

    void BaloonClicked(ObjectSequence target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.MOUSE_DOWN:
                // Ignores clicks outside a round and repeated clicks on a balloon already missed.
                if (canClick && !alreadyClicked.Contains(target))
                {
                    // Maps the clicked image back to its slot by reference; the same index
                    // addresses baloonParents.
                    int index = System.Array.IndexOf(baloonImages, target);
                    if (index == correctBaloonIndex)
                    {
                        // Closed first, so no further click counts while the balloon flies.
                        canClick = false;

                        Debug.Log("Good click!");
                        _goodFXSoundclip.Play();
                        Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                        for (int i = 0; i < baloonParents.Length; i++)
                        {
                            if (i != index)
                            {
                                baloonParents[i].SetActive(false);
                            }
                        }
                        // Linear tween of the whole balloon to the iris over moveTime seconds. On
                        // completion the iris shows its second child and the second clip plays,
                        // and that clip's SoundComplete event moves the game on.
                        baloonParents[index].transform.DOMove(irisBaloonTransform.position, moveTime).SetEase(Ease.Linear).OnComplete
                        (
                            () =>
                            {
                                iris.setCurrentChildIndex(1);
                                _secondSoundClips[currentBaloonImageIndex].Play().SoundComplete += SoundComplete;
                            }
                        );

                    }
                    else
                    {
                        // The remaining lives decide between ending the game with die(0) and
                        // giving the miss feedback.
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
                            Instantiate(poofEffect, target.transform.position, Quaternion.identity);
                            // Hides the balloon's parent; DoAsk re-enables it next round.
                            target.transform.parent.gameObject.SetActive(false);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs when the second clip finishes and waits one second before ContinueGame, which Invoke
    /// finds by name.
    /// </summary>
    private void SoundComplete(AudibleSound sound)
    {
        Invoke("ContinueGame", 1);
    }

    private void ContinueGame()
    {
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            // Only rndBaloon is reset between rounds; the picture randomizers keep their state.
            rndBaloon.randomRule.Reset();
            DoAsk();
        }
    }

    void DoRelisten(GameObject target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.MOUSE_DOWN:
                if (canClick)
                {
                    // Replays the question only when it is not already playing.
                    if (!_sManager.IsPlaying(_firstSoundClips[currentBaloonImageIndex]))
                    {
                        _firstSoundClips[currentBaloonImageIndex].Play();
                    }
                }

                break;
        }
    }

}
