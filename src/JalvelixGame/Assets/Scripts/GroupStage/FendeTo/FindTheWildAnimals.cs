/*
 * Runs a wild-animal spotting game. Each round fills the animals slots with random children of
 * their sequences, where indexes from wildAnimalIndexStart up are wild and lower ones are not. One
 * or two of the draws get wild children, and the player marks slots with crosshairs and presses
 * OK. The answer counts only when every marked slot is wild and the number marked equals
 * numberOfBadAnimals. Found wild animals are copied into the next free cadruAnimals slots and
 * tweened from their place to the slots' saved positions. CheckEnd then starts a fade to the next
 * round, or ends the game with an effect and die(1) once all cadru slots are filled.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.GameUtil;
using EduUtils.Sound;

public class FindTheWildAnimals : FendeTo_MainGameScript {

    public LifeHUD lifeHUD;

    public AudioClip[] _clips;

    public AudioClip _goodFXClip;
    public AudioClip _clickFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence[] animals, cadruAnimals;
    public GameObject[] crosshairs;
    public GameObject okButton;

    public Transform cadruTransform;
    public float moveTime = 0.6f;

    /// <summary>
    /// Boundary between the two child ranges: lower indexes are drawn by rndGoodAnimal and this
    /// index and above by rndBadAnimal.
    /// </summary>
    public int wildAnimalIndexStart = 13;

    private bool     canClick = false,
                     canOkClick = true;
    private Randomizer rndGoodAnimal, rndBadAnimal, 
                       rndAnimalIndex, rndSound;
    /// <summary>
    /// badAnimalsFound counts filled cadru slots across rounds and is the offset for the next copy.
    /// </summary>
    private int      numberOfBadAnimals,
                     badAnimalsFound;
    /// <summary>
    /// Slot indexes that received wild children this round; their count is what CheckEnd adds to
    /// badAnimalsFound.
    /// </summary>
    private List<int> savedBadAnimalIndexes;

    private FadeScreen FSCreen;

    /// <summary>
    /// Captured in Start before the cadru animals are hidden and used as the tween targets for each
    /// slot.
    /// </summary>
    private Vector3[] cadruAnimalsOriginalPositions;


    private SoundManager _sManager;

    private List<SoundClip> _soundClips;

    private SoundClip _goodFXSoundclip;
    private SoundClip _clickFXSoundclip;
    private SoundClip _badFXSoundclip;


    // Use this for initialization

    void Start () {
        // Sound manager
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _soundClips = _sManager.addSounds(_clips, "VOICE");

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _clickFXSoundclip = _sManager.addSound(_clickFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        
        // Objects init
        okButton.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(OkButtonClicked);

        // Random init
        rndGoodAnimal = new Randomizer(0, wildAnimalIndexStart - 1, true);
        // The wild range is read from the child count of animals[0], so every slot needs the same
        // child layout for the indexes to match.
        rndBadAnimal = new Randomizer(wildAnimalIndexStart, animals[0].children.Length - 1, true);

        rndAnimalIndex = new Randomizer(animals, true);
        rndSound = new Randomizer(_clips, true);

        for (int i = 0; i < animals.Length; i++) {
            animals[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += new GenericMouseEvent<ObjectSequence>.MouseDelegate(AnimalClicked);
        }

        // Moving animals
        cadruAnimalsOriginalPositions = new Vector3[cadruAnimals.Length];
        for (int i = 0; i < cadruAnimals.Length; i++) {
            cadruAnimalsOriginalPositions[i] = cadruAnimals[i].transform.position;
            if (cadruAnimals[i].gameObject.activeSelf) cadruAnimals[i].gameObject.SetActive(false);
        }

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += new FadeScreen.FadeDeleage(FSCreen_FadeEvent);

        // Start game
        DoAsk();
    }

    private void DoAsk() {
        savedBadAnimalIndexes = new List<int>();
        // Float Random.Range yields one wild animal if the roll exceeds 0.5 and two otherwise.
        numberOfBadAnimals = Random.Range(0, 1.0f) > 0.5f ? 1 : 2;
        // Keeps the cadru slots from overflowing: with 4 slots and 3 already filled, 3 + 2 > 4 so
        // only 1 wild animal is placed.
        if ((badAnimalsFound + numberOfBadAnimals) > cadruAnimals.Length) numberOfBadAnimals = 1;

        int randomNumber, k = 0;
        for (int i = 0; i < animals.Length; i++) {
            // The first numberOfBadAnimals draws get wild children and the rest get non-wild ones;
            // crosshairs are cleared as each slot is refilled.
            int animalIndex = rndAnimalIndex.getRandom(false);
            if (!animals[animalIndex].gameObject.activeSelf) animals[animalIndex].gameObject.SetActive(true);

            if (crosshairs[animalIndex].activeSelf) crosshairs[animalIndex].SetActive(false);
            if (k < numberOfBadAnimals) {
                randomNumber = rndBadAnimal.getRandom(false);
                savedBadAnimalIndexes.Add(animalIndex);
                k++;
            }
            else {
                randomNumber = rndGoodAnimal.getRandom(false);
            }

            animals[animalIndex].setCurrentChildIndex(randomNumber);
        }
        // Only the non-wild pool's rule is reset after each round; the wild pool is not reset
        // here.
        rndGoodAnimal.randomRule.Reset();

        canClick = true;
    }


    private void AnimalClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.MOUSE_DOWN) {
            if (canClick) {
                _clickFXSoundclip.Play();

                // Crosshairs are parallel to animals, so the clicked sequence's index selects its
                // crosshair.
                int index = System.Array.IndexOf(animals, target);
                crosshairs[index].SetActive(!crosshairs[index].activeSelf);

                // Clicking again re-enables OK after a wrong answer had locked it.
                canOkClick = true;
            }
        }
    }

    private void OkButtonClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.MOUSE_DOWN) {
            if (canClick && canOkClick) {
                if (OnlyBadAnimalsMarked(numberOfBadAnimals)) {
                    canClick = false;

                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();

                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                    // canClick stays false through the move and the fade until FSCreen_FadeEvent
                    // reports INVISIBLE.
                    MoveBadAnimalsUpToCadru();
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

    void MoveBadAnimalsUpToCadru() {
        float scaleXY;        
        for (int i = 0; i < savedBadAnimalIndexes.Count; i++) {
            // The wild animal showing child 13 shrinks to 0.15 and every other one to 0.23.
            if(animals[savedBadAnimalIndexes[i]].CurrentChildIndex == 13) {
                scaleXY = 0.15f;
            }
            else {
                scaleXY = 0.23f;
            }

            // Each copy starts at the found animal's position at full scale and fills slot
            // badAnimalsFound + i, so finds from earlier rounds keep their slots.
            cadruAnimals[badAnimalsFound + i].transform.position = animals[savedBadAnimalIndexes[i]].transform.position;
            cadruAnimals[badAnimalsFound + i].transform.localScale = Vector3.one;

            cadruAnimals[badAnimalsFound + i].setCurrentChildIndex(animals[savedBadAnimalIndexes[i]].CurrentChildIndex);
            cadruAnimals[badAnimalsFound + i].gameObject.SetActive(true);
            animals[savedBadAnimalIndexes[i]].gameObject.SetActive(false);

            cadruAnimals[badAnimalsFound + i].transform.DOScale(Vector3.one * scaleXY, moveTime).SetEase(Ease.Linear);
            cadruAnimals[badAnimalsFound + i].transform.DOMove(cadruAnimalsOriginalPositions[badAnimalsFound + i], moveTime).SetEase(Ease.Linear);
        }

        // CheckEnd is invoked by name just after the tweens finish, so renaming that method breaks
        // the call without a compile error.
        Invoke("CheckEnd", moveTime + 0.01f);
    }

    /// <summary>
    /// The parameter hides the field of the same name. A marked non-wild slot fails at once;
    /// otherwise the marked count must equal the expected one, so marking one of two wild animals
    /// returns false.
    /// </summary>
    private bool OnlyBadAnimalsMarked(int numberOfBadAnimals) {
        bool isGood = true;
        int countBadAnimals = 0;
        for(int i = 0; i < animals.Length; i++) {
            if (crosshairs[i].activeSelf) {
                if(animals[i].CurrentChildIndex < wildAnimalIndexStart) { 
                    isGood = false;
                    break;
                }

                countBadAnimals++;
            }
        }

        if (countBadAnimals != numberOfBadAnimals) isGood = false;
        return isGood;
    }

    void CheckEnd() {
        // badAnimalsFound advances only here, after the move, so the next DoAsk clamps against the
        // updated count.
        badAnimalsFound += savedBadAnimalIndexes.Count;
        if (badAnimalsFound < cadruAnimals.Length) {
            // A random voice clip plays between rounds while the fade runs.
            _soundClips[rndSound.getRandom(false)].Play();
            FSCreen.FadeInOut(0.4f, 0.7f);
        } 
        else {
            canClick = false;
            _goodFXSoundclip.Play();
            // The game ends only after the final effect finishes, via EndGame.
            Instantiate(goodEffect, cadruTransform.position, Quaternion.identity).ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(EndGame);
        }
    }

    void EndGame(ParticleSystemEvent target) {
        Debug.Log("END GAME GOOD!");
        die(1);
    }

    void FSCreen_FadeEvent(FadeScreen target, FadeState state) {
        if (state == FadeState.INVISIBLE) {
            canClick = true;
        }
        else if (state == FadeState.VISIBLE) {
            DoAsk();
        }
    }
}
