/*
 * Runs a listening quiz: each round a voice clip names one worker with one emotion, and the player
 * must click the button slot that shows exactly that pairing among decoys. Start registers the
 * sounds and click handlers, builds the randomizers and calls DoAsk, which fills the correct slot
 * and the decoy slots and plays the clip. WorkerClicked either costs a life or, on the correct
 * slot, hides the other buttons and spawns an effect whose done event reaches GoodEffectDone.
 * GoodEffectDone ends the game after toAsk rounds or resets two randomizers and calls DoAsk again.
 */
using System.Collections.Generic;
using UnityEngine;

using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.GameUtil;

public class EmotionalWorkers : FendeTo_MainGameScript
{
    public int toAsk = 5;

    public LifeHUD lifeHUD;
    public AudioClip[] _clips; // Dit zijn de opnames. In de volgorde: boos, blij, lekker bezig
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence[] workers;

    public MultiDimensionalSpriteArray[] workerEmotions;

    public GameObject relistenButton;

    [SerializeField]
    private int asked = 0;

    private bool canClick;

    private Randomizer rndWorkerButtons;
    private Randomizer rndWorker;
    private Randomizer rndWorkerEmotion;

    private int correctIndex;

    private int currentGoodWorkerIndex;
    private int currentBadWorkerIndex;
    private int currentGoodWorkerEmotionIndex;
    private int currentBadWorkerEmotionIndex;

    private List<ObjectSequence> alreadyClicked;

    /// <summary>
    /// Holds "worker_emotion" keys of pairings already asked; it is never cleared, so a pairing is
    /// asked at most once per game.
    /// </summary>
    private List<string> usedCombo = new List<string>();

    private SoundManager _sManager;
    private List<SoundClip> _soundClips;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    private void Start()
    {
        // Initalize je audio instellingen
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        // The relisten button replays the current round's clip through DoRelisten.
        relistenButton.AddComponent<MouseEventSystem>();
        relistenButton.GetComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        for (int i = 0; i < workers.Length; i++)
        {
            workers[i].gameObject.AddComponent<SequenceMouseEvent>();
            workers[i].gameObject.GetComponent<SequenceMouseEvent>().MouseEvent += WorkerClicked;
        }

        rndWorkerButtons = new Randomizer(workers, true);
        rndWorker = new Randomizer(workers[0].children, true);
        // Emotion indices for every worker are drawn from the emotions of the first worker in the
        // first slot.
        rndWorkerEmotion = new Randomizer(workerEmotions[0].elements[0].children, true);

        DoAsk();
    }

    private void DoAsk()
    {
        // Reset opnieuw alles
        for (int i = 0; i < workers.Length; i++)
        {
            if (!workers[i].gameObject.activeSelf)
                workers[i].gameObject.SetActive(true);
        }

        alreadyClicked = new List<ObjectSequence>();

        currentGoodWorkerIndex = rndWorker.getRandom();

        string emotieIndex;

        // Redraws until the pairing is new and the decoy emotion differs from the asked one, so no
        // decoy can show the correct answer.
        do
        {
            currentGoodWorkerEmotionIndex = rndWorkerEmotion.getRandom();
            currentBadWorkerEmotionIndex = rndWorkerEmotion.getRandom();

            emotieIndex = currentGoodWorkerIndex + "_" + currentGoodWorkerEmotionIndex;
        }
        while (usedCombo.Contains(emotieIndex) || currentGoodWorkerEmotionIndex == currentBadWorkerEmotionIndex);

        usedCombo.Add(emotieIndex);

        correctIndex = rndWorkerButtons.getRandom();

        workers[correctIndex].setCurrentChildIndex(currentGoodWorkerIndex);
        // workerEmotions is indexed by slot, then by worker, to reach that worker's emotion
        // sprites in that slot.
        workerEmotions[correctIndex][currentGoodWorkerIndex].setCurrentChildIndex(currentGoodWorkerEmotionIndex);

        // Nu hebben we een foute worker nodig
        int rndWorkerIndex;

        // Picks the slot for the decoy with the right worker and wrong emotion, redrawing in the
        // two emotion/slot combinations tested below.
        while (true)
        {
			rndWorkerIndex = rndWorkerButtons.getRandom();
            if (currentGoodWorkerEmotionIndex == 1 && rndWorkerIndex == 3)
                continue;

            if (currentGoodWorkerEmotionIndex == 3 && rndWorkerIndex == 1)
                continue;

			break;
        }

		workers[rndWorkerIndex].setCurrentChildIndex(currentGoodWorkerIndex);
		workerEmotions[rndWorkerIndex][currentGoodWorkerIndex].setCurrentChildIndex(currentBadWorkerEmotionIndex);
        
        // Nu hebben we een foute worker nodig
        currentBadWorkerIndex = rndWorker.getRandom();

        // This decoy shows another worker with the asked emotion, so matching the emotion alone is
        // not enough.
        rndWorkerIndex = rndWorkerButtons.getRandom();
        workers[rndWorkerIndex].setCurrentChildIndex(currentBadWorkerIndex);
        workerEmotions[rndWorkerIndex][currentBadWorkerIndex].setCurrentChildIndex(currentGoodWorkerEmotionIndex);

		// Nu hebben we een foute worker nodig
		rndWorkerIndex = rndWorkerButtons.getRandom();
		workers[rndWorkerIndex].setCurrentChildIndex(currentBadWorkerIndex);
		workerEmotions[rndWorkerIndex][currentBadWorkerIndex].setCurrentChildIndex(currentBadWorkerEmotionIndex);

        // Clips are stored three per worker, so worker 2 with emotion 1 plays clip 3 * 2 + 1 = 7.
        _soundClips[(3 * currentGoodWorkerIndex) + currentGoodWorkerEmotionIndex].Play();

        canClick = true;
    }

    private void WorkerClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            // The slot's position in workers is compared with correctIndex chosen in DoAsk.
            int index = System.Array.IndexOf(workers, target);

            if (index == correctIndex)
            {
                // Clicked on the right button
                canClick = false;

                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                for (int i = 0; i < workers.Length; i++)
                {
                    if (i != index)
                        workers[i].gameObject.SetActive(false);
                }

                // The next round starts only when this effect reports it is done.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                // decreaseLifes returns the lives left; at zero the game ends with die(0).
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
                    // A wrong slot is remembered so clicking it again in this round costs no
                    // further life.
                    alreadyClicked.Add(target);
                }
            }
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            // Reaching toAsk correct rounds ends the game with die(1).
            die(1);
        }
        else
        {
            // Deze moeten gereset worden, anders kan de 2e ronde al een goede combiniatie niet meer gevonden worden
            rndWorkerEmotion.randomRule.Reset();
            rndWorkerButtons.randomRule.Reset();

            DoAsk();
        }
    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
			// Ignores the click while the clip is still playing, so replays never overlap.
			if (_sManager.IsPlaying(_soundClips[(3 * currentGoodWorkerIndex) + currentGoodWorkerEmotionIndex]))
				return;

            _soundClips[(3 * currentGoodWorkerIndex) + currentGoodWorkerEmotionIndex].Play();
        }
    }
}
