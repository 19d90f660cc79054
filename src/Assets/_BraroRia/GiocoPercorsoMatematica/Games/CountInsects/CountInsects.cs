/*
 * Runs a counting game in rounds. A voice clip names an insect kind and whether one or many are
 * wanted, and the player clicks the slot that shows it. Each slot is a nested sequence: the outer
 * child sets the insect kind, and that child's own sequence sets single or multiple. DoAsk places
 * the right answer, a decoy of the same kind with the other count, and random other kind and count
 * pairs in the remaining slots. A correct click waits for its particle effect before
 * GoodEffectDone counts the round and either ends at toAsk or asks again; wrong clicks cost a
 * life.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class CountInsects : FendeTo_MainGameScript
{

    public LifeHUD lifeHUD;

    /// <summary>
    /// Clip table indexed first by insect kind and then by the single-or-multiple choice. Start
    /// copies it into _soundClips with the same shape.
    /// </summary>
    public MultiDimensionalAudioclipArray[] _clips;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    /// <summary>
    /// bubu shows child 0 while waiting, child 1 after a right click and child 2 after a wrong one.
    /// </summary>
    public ObjectSequence bubu;
    public ObjectSequence[] insects;
    public GameObject relistenButton;

    [SerializeField] int asked;
    public int toAsk = 5;
    bool canClick;

    Randomizer rndInsect;
    Randomizer rndInsectToClick;
    Randomizer rndBadInsect;
    /// <summary>
    /// Slots of the right answer and of the decoy that has the same kind and the other count; the
    /// decoy loop keeps the two apart.
    /// </summary>
    int correctInsectIndex;
    int correctInsectBadIndex;

    int currentInsectIndex;
    /// <summary>
    /// 0 or 1, choosing which child of the inner sequence is asked. singleOrMultipleIndexBad is
    /// always the other value.
    /// </summary>
    int singleOrMultipleIndex;
    int singleOrMultipleIndexBad;

    List<ObjectSequence> alreadyClicked;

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
            _soundClips[i]=new SoundClip[_clips[i].Length];
            for (int j = 0; j < _soundClips[i].Length; j++)
            {
                _soundClips[i][j] = _sManager.addSound(_clips[i][j], "VOICE");
            }
        }
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
        for (int i = 0; i < insects.Length; i++)
        {
            insects[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += InsectClicked;
        }

        // rndInsect and rndBadInsect draw kinds from the first slot's children, and
        // rndInsectToClick draws slot indices from insects, so all slots must have the same kinds
        // in the same order.
        rndInsect = new Randomizer(insects[0].children);

        rndInsectToClick = new Randomizer(insects);
        rndBadInsect = new Randomizer(insects[0].children);

        DoAsk();
    }

    private void DoAsk()
    {
        bubu.setCurrentChildIndex(0);
        alreadyClicked = new List<ObjectSequence>();

        currentInsectIndex = rndInsect.getRandom();

        singleOrMultipleIndex = Random.Range(0, 2);

        singleOrMultipleIndexBad = singleOrMultipleIndex == 0 ? 1 : 0;

        // When the kind is 3 or 7, the right answer is limited to slots 0 and 1; any other kind
        // can go in any slot.
        do
        {
            correctInsectIndex = rndInsectToClick.getRandom();
        }
        while (correctInsectIndex > 1 && (currentInsectIndex == 3 || currentInsectIndex == 7));
        // The decoy redraws until it differs from the right slot and obeys the same slot limit for
        // kinds 3 and 7. It therefore needs at least two slots, and for those kinds both slots 0
        // and 1.
        do
        {
            correctInsectBadIndex = rndInsectToClick.getRandom();
        }
        while (correctInsectBadIndex == correctInsectIndex || (correctInsectBadIndex > 1 && (currentInsectIndex == 3 || currentInsectIndex == 7)));

        // Kind_count keys already on screen. For example, kind 4 asked as multiple gives "4_1",
        // and its decoy gives "4_0", so the filler slots never show kind 4 at all.
        List<string> insectsOrigRules = new List<string>();
        insectsOrigRules.Add(currentInsectIndex + "_" + singleOrMultipleIndex);
        insectsOrigRules.Add(currentInsectIndex + "_" + singleOrMultipleIndexBad);



        for (int i = 0; i < insects.Length; i++)
        {
            if (i == correctInsectIndex)
            {
                insects[i].setCurrentChildIndex(currentInsectIndex);
                // The inner sequence belongs to the current child, so the outer index must be set
                // first.
                ObjectSequence currentInsect = insects[i].CurrentChild.GetComponent<ObjectSequence>();
                currentInsect.setCurrentChildIndex(singleOrMultipleIndex);
                Debug.Log("Good insect: " + currentInsect.CurrentChild.name);
            }
            else if (i == correctInsectBadIndex)
            {
                insects[i].setCurrentChildIndex(currentInsectIndex);
                insects[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(singleOrMultipleIndexBad);
            }
            else
            {
                int rndInsectIndex;
                int rndMultipleIndex;
                string combo = string.Empty;
                int deadEndCounter = 0;
                // A filler slot draws a kind and count until the pair is unused and, for slots
                // after index 1, the kind is neither 3 nor 7. The counter stops the loop after
                // about a thousand tries, and then the last pair is used as drawn.
                do
                {
                    rndInsectIndex = rndBadInsect.getRandom();
                    rndMultipleIndex = Random.Range(0, 2);
                    combo = rndInsectIndex.ToString() + "_" + rndMultipleIndex.ToString();
                    deadEndCounter++;
                }
                while ((insectsOrigRules.Contains(combo)||(i>1 && (rndInsectIndex == 3 || rndInsectIndex == 7)))&&deadEndCounter<=1000);
                if (deadEndCounter >= 1000)
                {
                    Debug.Log("Forced exit do-while loop, infinite cycle detected");
                }
                insectsOrigRules.Add(combo);
                insects[i].setCurrentChildIndex(rndInsectIndex);
                insects[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(rndMultipleIndex);
            }
        }

        // Plays the clip for the same two indices that were used for the correct slot.
        _soundClips[currentInsectIndex][singleOrMultipleIndex].Play();
        canClick = true;
    }

    void InsectClicked(ObjectSequence target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.MOUSE_DOWN:
                if (canClick && !alreadyClicked.Contains(target))
                {
                    // Finds the slot by reference. Only the right slot wins; clicking the decoy
                    // counts as a miss.
                    if (System.Array.IndexOf(insects, target) == correctInsectIndex)
                    {
                        canClick = false;
                        Debug.Log("Good click!");
                        _goodFXSoundclip.Play();
                        bubu.setCurrentChildIndex(1);
                        ParticleSystemCleaner o = Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                        // The next round starts only when the effect completes, and clicks stay
                        // closed until then.
                        o.ParticleSystemDone += GoodEffectDone;
                    }
                    else
                    {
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
                            bubu.setCurrentChildIndex(2);
                            alreadyClicked.Add(target);
                        }
                    }
                    
                }
                break;
        }
    }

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
                    if (!_sManager.IsPlaying(_soundClips[currentInsectIndex][singleOrMultipleIndex]))
                    {
                        _soundClips[currentInsectIndex][singleOrMultipleIndex].Play();
                    }
                }

                break;
        }
    }

}
