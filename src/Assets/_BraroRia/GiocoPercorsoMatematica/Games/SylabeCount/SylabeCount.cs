/*
 * Runs a syllable-counting game in rounds. Each round shows a random image and one of its parts
 * and plays the matching clip; the player toggles flowers on or off and presses OK. The answer is
 * right when the number of flowers turned on equals the image index plus one, so images must be
 * ordered by that count. A correct answer waits for a particle effect, then GoodEffectDone counts
 * the round and either ends at toAsk or asks again. A wrong answer costs a life and locks OK until
 * a flower is toggled.
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class SylabeCount : FendeTo_MainGameScript
{

    public LifeHUD lifeHUD;

    /// <summary>
    /// Clips indexed by image and then by part, in the same shape as the image children and
    /// imageParts.
    /// </summary>
    public MultiDimensionalAudioclipArray[] _clips;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence image;
    /// <summary>
    /// One sequence per image, indexed by image index, whose children are the parts of that image.
    /// </summary>
    public ObjectSequence[] imageParts;
    public ObjectSequence[] flowers;
    public GameObject relistenButton;
    public GameObject okButton;

    [SerializeField] int asked;
    public int toAsk = 5;
    bool canClick;
    /// <summary>
    /// Blocks repeated OK presses after a wrong answer until the flower setup changes.
    /// </summary>
    bool canOkButtonClick;

    Randomizer rndImage;
    Randomizer rndImagePart;

    int currentImageIndex;
    int currentImagePartIndex;

    /// <summary>
    /// Image_part keys already asked. They are kept for the whole game, so no pair is asked twice.
    /// </summary>
    List<string> usedCombo=new List<string>();

    SoundManager _sManager;
    SoundClip[][] _soundClips;
    SoundClip _goodFXSoundclip;
    SoundClip _badFXSoundclip;


    void Start()
    {
        // The first variable to set is this one.
        SoundManager.reset();

        _sManager = SoundManager.getInstance();
        _soundClips = new SoundClip[_clips.Length][];
        for (int i = 0; i < _soundClips.Length; i++)
        {
            _soundClips[i] = new SoundClip[_clips[i].Length];
            for (int j = 0; j < _soundClips[i].Length; j++)
            {
                _soundClips[i][j] = _sManager.addSound(_clips[i][j], "VOICE");
            }
        }
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
        okButton.AddComponent<MouseEventSystem>().MouseEvent += OkButtonClicked;
        for (int i = 0; i < flowers.Length; i++)
        {
            flowers[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += FlowerClicked;
        }

        rndImage = new Randomizer(image.children);

        DoAsk();
    }

    private void DoAsk()
    {
        currentImageIndex = rndImage.getRandom();
        image.setCurrentChildIndex(currentImageIndex);

        // Rebuilt every round because the number of parts depends on the chosen image.
        rndImagePart = new Randomizer(imageParts[currentImageIndex].children);

        string combo = string.Empty;
        // Redraws the part until the image_part pair, for example "2_0" for image 2 and part 0, is
        // not yet in usedCombo.
        do
        {
            currentImagePartIndex = rndImagePart.getRandom();
            combo = currentImageIndex+"_"+ currentImagePartIndex;
        }
        while (usedCombo.Contains(combo));
        usedCombo.Add(combo);

        imageParts[currentImageIndex].setCurrentChildIndex(currentImagePartIndex);
        Debug.Log("Item asked: " + imageParts[currentImageIndex].CurrentChild.name);

        // Turns every flower back to child 0, the off state that GetClickedFlowers does not count.
        for (int i = 0; i < flowers.Length; i++)
        {
            if (flowers[i].CurrentChildIndex != 0)
            {
                flowers[i].setCurrentChildIndex(0);
            }
        }

        _soundClips[currentImageIndex][currentImagePartIndex].Play();
        canOkButtonClick = true;
        canClick = true;
    }

    void FlowerClicked(ObjectSequence target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.MOUSE_DOWN:
                if (canClick)
                {
                    // Toggles between child 0 and child 1. Any toggle reopens OK after a miss.
                    target.setCurrentChildIndex(target.CurrentChildIndex == 0 ? 1 : 0);
                    if (!canOkButtonClick)
                    {
                        canOkButtonClick = true;
                    }
                }
                break;
        }
    }

    void OkButtonClicked(GameObject target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.MOUSE_DOWN:
                if (canClick && canOkButtonClick)
                {
                    // For example, image index 2 needs exactly three flowers turned on.
                    if (GetClickedFlowers() == (currentImageIndex + 1))
                    {
                        canClick = false;
                        Debug.Log("Good click!");
                        _goodFXSoundclip.Play();
                        ParticleSystemCleaner o = Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                        o.ParticleSystemDone += GoodEffectDone;
                    }
                    else
                    {
                        // OK stays locked until a flower changes, so one wrong setup costs only
                        // one life.
                        canOkButtonClick = false;
                        if (lifeHUD.decreaseLifes() <= 0)
                        {
                            Debug.Log("END GAME BAD!");
                            die(0);
                        }
                        else
                        {
                            Debug.Log("Bad click!");
                            _badFXSoundclip.Play();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns how many flowers show child 1, the on state.
    /// </summary>
    int GetClickedFlowers()
    {
        int clicked = 0;
        for (int i = 0; i < flowers.Length; i++)
        {
            if (flowers[i].CurrentChildIndex == 1)
            {
                clicked+=1;
            }
        }
        return clicked;
    }

    /// <summary>
    /// Counts a correct round after its effect finishes and ends the game once toAsk rounds are
    /// done.
    /// </summary>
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

    void DoRelisten(GameObject target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.MOUSE_DOWN:
                if (canClick)
                {
                    // Replays the question only when it is not already playing.
                    if (!_sManager.IsPlaying(_soundClips[currentImageIndex][currentImagePartIndex]))
                    {
                        _soundClips[currentImageIndex][currentImagePartIndex].Play();
                    }
                }

                break;
        }
    }

}
