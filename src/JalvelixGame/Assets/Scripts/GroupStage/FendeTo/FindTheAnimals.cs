/*
 * Runs an animal-finding game. Each round draws an animal type and one of three group variants,
 * shows them, and plays that pairing's voice clip. The children of the shown group are wired as
 * clickable animals, and clicking one toggles its shadow, where an active shadow marks it
 * selected. OK is correct only when every animal in the group is selected. A correct answer plays
 * an effect and, once the effect finishes, either ends the game when rndAnimal reports no numbers
 * left or fades the screen. The fade asks the next question at full cover and re-enables clicks
 * when it clears, while a wrong answer costs a life.
 */
using System;
using UnityEngine;

using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.GameUtil;
using EduUtils.Sound;

public class FindTheAnimals : FendeTo_MainGameScript {

    public LifeHUD lifeHUD;

    /// <summary>
    /// Indexed [animal][variant] in Start, so each entry must supply at least three clips.
    /// </summary>
    public MultiDimensionalAudioclipArray[] _clips;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence animals;
    public ObjectSequence[] animalNumbers;
    public GameObject okButton;
    public GameObject relistenButton;

    /// <summary>
    /// canOkClick is cleared after a wrong OK and set again by the next animal click, so the player
    /// must change the selection before another life can be lost.
    /// </summary>
    private bool     canClick = false,
                    canOkClick = true;
    private Randomizer rndAnimal,
                       rndAnimalNumber;
    private int      currentAnimalIndex,
                     animalNumbersIndex;

    private GameObject[] totalAnimals, 
                         animalShadows;

    private FadeScreen FSCreen;

    private SoundManager _sManager;

    private SoundClip[][] _soundClips;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;


    // Use this for initialization

    void Start () {
        // Sound manager
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _soundClips = new SoundClip[_clips.Length][];
        for (int i = 0; i < _soundClips.Length; i++) {
            // Three voice clips per animal type, matching the variant indexes drawn by
            // rndAnimalNumber.
            _soundClips[i] = new SoundClip[3];

            for (int j = 0; j < _soundClips[i].Length; j++) {
                _soundClips[i][j] = _sManager.addSound(_clips[i][j], "VOICE");
            }
        }

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        // Objects init
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(DoRelisten);
        okButton.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(OkButtonClicked);

        // Random init
        rndAnimal = new Randomizer(animals.children, false);
        rndAnimalNumber = new Randomizer(0, 2, true);
        
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += new FadeScreen.FadeDeleage(FSCreen_FadeEvent);

        // Start game
        DoAsk();
    }

    private void DoAsk() {
        currentAnimalIndex = rndAnimal.getRandom(false);
        animals.setCurrentChildIndex(currentAnimalIndex);

        animalNumbersIndex = rndAnimalNumber.getRandom(false);
        animalNumbers[currentAnimalIndex].setCurrentChildIndex(animalNumbersIndex);

        // The chosen variant's direct children are the clickable animals, and each one's first
        // child is its shadow.
        GameObject obj = animalNumbers[currentAnimalIndex].CurrentChild;
        totalAnimals = new GameObject[obj.transform.childCount];
        animalShadows = new GameObject[totalAnimals.Length];
        for (int i = 0; i < totalAnimals.Length; i++) {
            totalAnimals[i] = obj.transform.GetChild(i).gameObject;
            // Adds a fresh MouseEventSystem each time the group is shown, so a group shown again
            // gains another handler.
            totalAnimals[i].AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(AnimalClicked);

            animalShadows[i] = totalAnimals[i].transform.GetChild(0).gameObject;
        }

        // Plays the clip matching both the animal type and the variant just drawn; DoRelisten
        // replays the same pairing.
        _soundClips[currentAnimalIndex][animalNumbersIndex].Play();
        canClick = true;
    }


    private void AnimalClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.MOUSE_DOWN) {
            if (canClick) {
                // Maps the clicked object back to its slot so the matching shadow in the parallel
                // array is toggled.
                int index = Array.IndexOf(totalAnimals, target);
                animalShadows[index].SetActive(!animalShadows[index].activeSelf);

                canOkClick = true;
            }
        }
    }

    private void OkButtonClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.MOUSE_DOWN) {
            if (canClick && canOkClick) {
                // Every animal of the shown group must be selected; selecting fewer counts as a
                // wrong answer.
                if (GetSelectedAnimalsCount() == totalAnimals.Length) {
                    // Clicks stay locked through the effect and the fade until FSCreen_FadeEvent
                    // reports INVISIBLE.
                    canClick = false;

                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(GoodEffectDone);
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
                        canOkClick = false;
                    }
                }
            }
        }
    }

    private int GetSelectedAnimalsCount() {
        int count = 0;

        for(int i = 0; i < animalShadows.Length; i++) {
            if (animalShadows[i].activeSelf) count++;
        }

        return count;
    }

    private void GoodEffectDone(ParticleSystemEvent target) {
        // Ends the game when the animal randomizer has no draws left, so the number of rounds
        // follows the number of animal children.
        if (rndAnimal.randomRule.hasNumbersLeft() == false) {
            canClick = false;

            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else {
            FSCreen.FadeInOut(0.4f, 0.7f);
        }
    }

    void FSCreen_FadeEvent(FadeScreen target, FadeState state) {
        if (state == FadeState.INVISIBLE) {
            canClick = true;
        }
        else if (state == FadeState.VISIBLE) {
            // The next question is set up while the screen is fully covered, hiding the swap of
            // animal and group.
            DoAsk();
        }
    }

    void DoRelisten(GameObject target, MouseEventType type) {
        if (type == MouseEventType.MOUSE_DOWN) {
            // Skips the replay while the clip is still playing, so presses cannot stack the voice.
            if(canClick && !_sManager.IsPlaying(_soundClips[currentAnimalIndex][animalNumbersIndex])) {
                _soundClips[currentAnimalIndex][animalNumbersIndex].Play();
            }
        }
    }
}
