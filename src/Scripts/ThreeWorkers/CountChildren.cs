using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using DG.Tweening;

/// <summary>
/// Each question is a three-stage counting sum: the left count, then the fixed "+1" in the middle,
/// then the total. Each stage unlocks the next. After toAsk questions die(1) is called, and running
/// out of lives calls die(0).
/// </summary>
public class CountChildren : FendeTo_MainGameScript
{
    public int toAsk = 5;

    public LifeHUD lifeHUD;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    // De linker dieren   
    public ObjectSequence[] leftChildren;
    public ObjectSequence[] leftNumbers;
    public SpriteRenderer[] leftNumberRenderers;

    // Het middelste getal
    public ObjectSequence middleChild;
    public ObjectSequence[] middleNumbers;
    public SpriteRenderer[] middleNumberRenderers;

    // De rechter dieren   
    public ObjectSequence[] rightChildren;
    public ObjectSequence[] rightNumbers;
    public SpriteRenderer[] rightNumberRenderers;

    // Het vraagteken in het rekensommetje
    public GameObject questionmark;

    // De hoeveelheden waarmee de rechterdieren verplaatst worden na het goede antwoord
    public float[] rightChildrenMoveAmounts;

    /// <summary>
    /// Counts fully answered questions. Only the final stage's effect callback increments it.
    /// </summary>
    [SerializeField]
    private int asked = 0;

    /// <summary>
    /// This is the global gate. It is false while the final effect plays and after the game ends,
    /// so no side reacts even if its own flag is set.
    /// </summary>
    private bool canClick;

    // Omdat er 2 sommen gedaan moeten worden, moet je pas als eerste toestemming hebben om te klikken op de linkse kant, en pas daarna op de rechterkant.
    private bool canLeftSideClick = false;
    private bool canMiddleSideClick = false;
    private bool canRightSideClick = false;

    // Kiest het aantal dieren en het getal, gebaseerd op de aangemaakte sommen
    private Randomizer rndNumber;
    private Randomizer rndChildren;

    private int leftNumber;
    private int correctLeftNumberIndex;

    private int resultNumber;
    private int correctRightNumberIndex;

    /// <summary>
    /// Holds the wrong buttons of the current stage. A listed button is ignored, so clicking the
    /// same wrong button again costs only one life.
    /// </summary>
    private List<ObjectSequence> alreadyClicked;

    /// <summary>
    /// Buttons and right-hand animals are moved on a correct answer. DoAsk restores them from these
    /// arrays so moves don't add up across questions.
    /// </summary>
    private Vector3[] leftNumberOriginalPositions;
    private Vector3[] middleNumberOriginalPositions;
    private Vector3[] rightNumberOriginalPositions;
    private Vector3[] rightChildrenOriginalPositions;

    private SoundManager _sManager;

    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;

    private void Start()
    {
        // Initalize je audio instellingen
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        // Standaard waardes opslaan
        leftNumberOriginalPositions = new Vector3[leftNumbers.Length];
        for (int i = 0; i < leftNumbers.Length; i++)
        {
            leftNumberOriginalPositions[i] = leftNumbers[i].transform.position;
            leftNumbers[i].gameObject.AddComponent<SequenceMouseEvent>();
            leftNumbers[i].gameObject.GetComponent<SequenceMouseEvent>().MouseEvent += LeftNumberClicked;
        }

        middleNumberOriginalPositions = new Vector3[middleNumbers.Length];
        for (int i = 0; i < middleNumbers.Length; i++)
        {
            middleNumberOriginalPositions[i] = middleNumbers[i].transform.position;
            middleNumbers[i].gameObject.AddComponent<SequenceMouseEvent>();
            middleNumbers[i].gameObject.GetComponent<SequenceMouseEvent>().MouseEvent += MiddleNumberClicked;
        }

        rightNumberOriginalPositions = new Vector3[rightNumbers.Length];
        for (int i = 0; i < rightNumbers.Length; i++)
        {
            rightNumberOriginalPositions[i] = rightNumbers[i].transform.position;
            rightNumbers[i].gameObject.AddComponent<SequenceMouseEvent>();
            rightNumbers[i].gameObject.GetComponent<SequenceMouseEvent>().MouseEvent += RightNumberClicked;
        }

        rightChildrenOriginalPositions = new Vector3[rightChildren.Length];
        for (int i = 0; i < rightChildren.Length; i++)
            rightChildrenOriginalPositions[i] = rightChildren[i].transform.position;

        // All animal sequences (left, middle and the right copies) are set with indexes from this
        // randomizer. They must list the same animals in the same child order as leftChildren[0],
        // and leftChildren must not be empty.
        rndChildren = new Randomizer(leftChildren[0].children, true);
        // The drawn value is used as a zero-based index: a draw n shows n + 1 animals on the left
        // and n + 2 in the result.
        rndNumber = new Randomizer(0, 3, true);

        DoAsk();
    }

    /// <summary>
    /// Sets up one question. For example, leftNumber 2 shows left animals 0..2 (three), the correct
    /// left button is index 2, the middle is always index 0, and resultNumber 3 needs right button
    /// 3 and shows right animals 0..3 (four). rightChildren, rightNumbers and
    /// rightChildrenMoveAmounts must each have more than resultNumber entries.
    /// </summary>
    private void DoAsk()
    {
        canMiddleSideClick = false;
        canRightSideClick = false;
        alreadyClicked = new List<ObjectSequence>();

        // Het aantal dieren stellen we links in
        leftNumber = rndNumber.getRandom();

        // Eindantwoord getal is het getal met 1 verschil
        resultNumber = leftNumber + 1;

        // Slots up to leftNumber are shown with a freshly drawn animal and higher slots are
        // hidden, so the visible count is leftNumber + 1.
        for (int i = 0; i < leftChildren.Length; i++)
        {
            if (i <= leftNumber)
            {
                if (!leftChildren[i].gameObject.activeSelf)
                    leftChildren[i].gameObject.SetActive(true);

                leftChildren[i].setCurrentChildIndex(rndChildren.getRandom());
            }
            else if (leftChildren[i].gameObject.activeSelf)
                leftChildren[i].gameObject.SetActive(false);
        }

        // Als eerste de getallen links.
        correctLeftNumberIndex = leftNumber;

        for (int i = 0; i < leftNumbers.Length; i++)
        {
            if (!leftNumbers[i].gameObject.activeSelf)
                leftNumbers[i].gameObject.SetActive(true);

            // Reset positie van objecten in het visual spel
            if (leftNumbers[i].transform.position != leftNumberOriginalPositions[i])
                leftNumbers[i].transform.position = leftNumberOriginalPositions[i];

            // Button i always shows child i, so a button's array index is the value the click
            // handlers compare with the answer.
            leftNumbers[i].setCurrentChildIndex(i);

            // Dit knopje moet 100% alpha hebben
            Color col = leftNumberRenderers[i].color;
            col.a = 1.0f;
            leftNumberRenderers[i].color = col;

            // En hierbij moeten ook alle child objecten geset worden.
            SpriteRenderer childRenderer = leftNumbers[i].CurrentChild.GetComponent<SpriteRenderer>();
            col = childRenderer.color;
            col.a = 1.0f;
            childRenderer.color = col;
        }

        // Als tweede het dier wat in het midden moet komen willen we zetten
        middleChild.setCurrentChildIndex(rndChildren.getRandom());

        for (int i = 0; i < middleNumbers.Length; i++)
        {
            if (!middleNumbers[i].gameObject.activeSelf)
                middleNumbers[i].gameObject.SetActive(true);

            // Reset positie van objecten in het visual spel
            if (middleNumbers[i].transform.position != middleNumberOriginalPositions[i])
                middleNumbers[i].transform.position = middleNumberOriginalPositions[i];

            middleNumbers[i].setCurrentChildIndex(i);

            // Nu gaan de knopjes op transparant
            Color col = middleNumberRenderers[i].color;
            // Dimmed to match the locked middle side. LeftNumberClicked restores full alpha on
            // both the button and its current child when this side unlocks.
            col.a = 0.4f;
            middleNumberRenderers[i].color = col;

            // En hierbij moeten ook alle child objecten geset worden.
            SpriteRenderer childRenderer = middleNumbers[i].CurrentChild.GetComponent<SpriteRenderer>();
            col = childRenderer.color;
            col.a = 0.4f;
            childRenderer.color = col;
        }

        // Als derde het dier wat rechts uiterst moet komen te staan zetten
        for (int i = 0; i < rightChildren.Length; i++)
        {
            // The right row rebuilds the finished sum: the left animals in the same slots, plus
            // the middle animal in slot resultNumber.
            if (i <= leftNumber)
                rightChildren[i].setCurrentChildIndex(leftChildren[i].CurrentChildIndex);

            if (i == resultNumber)
                rightChildren[i].setCurrentChildIndex(middleChild.CurrentChildIndex);

            // All right animals stay hidden until the final correct answer shows slots
            // 0..resultNumber.
            if (rightChildren[i].gameObject.activeSelf)
                rightChildren[i].gameObject.SetActive(false);

            // Reset positie van objecten in het visual spel
            if (rightChildren[i].transform.position != rightChildrenOriginalPositions[i])
                rightChildren[i].transform.position = rightChildrenOriginalPositions[i];
        }

        // Als vierde de getal knoppen
        correctRightNumberIndex = resultNumber;

        for (int i = 0; i < rightNumbers.Length; i++)
        {
            if (!rightNumbers[i].gameObject.activeSelf)
                rightNumbers[i].gameObject.SetActive(true);

            // Reset positie van objecten in het visual spel
            if (rightNumbers[i].transform.position != rightNumberOriginalPositions[i])
                rightNumbers[i].transform.position = rightNumberOriginalPositions[i];

            rightNumbers[i].setCurrentChildIndex(i);

            // Nu gaan de knopjes op transparant
            Color col = rightNumberRenderers[i].color;
            col.a = 0.4f;
            rightNumberRenderers[i].color = col;

            // En hierbij moeten ook alle child objecten geset worden.
            SpriteRenderer childRenderer = rightNumbers[i].CurrentChild.GetComponent<SpriteRenderer>();
            col = childRenderer.color;
            col.a = 0.4f;
            childRenderer.color = col;
        }

        // Bovenaan het vraagteken weer visueel maken
        if (!questionmark.activeSelf)
            questionmark.SetActive(true);

        // The middle and right flags were cleared at the top, so every new question starts on the
        // left side.
        canClick = true;
        canLeftSideClick = true;
    }

    private void LeftNumberClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && canLeftSideClick && !alreadyClicked.Contains(target))
        {
            int index = Array.IndexOf(leftNumbers, target);

            // Button index equals the shown number, so the correct button is the one at
            // leftNumber.
            if (index == correctLeftNumberIndex)
            {
                // Clicked on the right button
                canLeftSideClick = false;

                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                // Naar de positie verplaatsen waarbij deze goed beschikbaar is.
                target.transform.position = new Vector3(-6.15f, target.transform.position.y, target.transform.position.z);

                // This effect has no completion handler. Only the last stage advances to the next
                // question.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                for (int i = 0; i < leftNumbers.Length; i++)
                {
                    if (i != index)
                        leftNumbers[i].gameObject.SetActive(false);
                }

                // Transparant knoppen weer visualiseren
                for (int i = 0; i < middleNumbers.Length; i++)
                {
                    Color col = middleNumberRenderers[i].color;
                    col.a = 1.0f;
                    middleNumberRenderers[i].color = col;

                    // En hierbij moeten ook alle child objecten geset worden.
                    SpriteRenderer childRenderer = middleNumbers[i].CurrentChild.GetComponent<SpriteRenderer>();
                    col = childRenderer.color;
                    col.a = 1.0f;
                    childRenderer.color = col;
                }

                alreadyClicked = new List<ObjectSequence>();
                canMiddleSideClick = true;
            }
            else
                BadClick(target);
        }
    }

    private void MiddleNumberClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && canMiddleSideClick && !alreadyClicked.Contains(target))
        {
            int index = Array.IndexOf(middleNumbers, target);

            // The middle term is always one added animal, so index 0 is always the correct button.
            if (index == 0)
            {
                // Clicked on the right button
                canMiddleSideClick = false;

                Debug.Log("Good click!");
				_goodFXSoundclip.Play();

                // Naar de positie verplaatsen waarbij deze goed beschikbaar is.
                target.transform.position = new Vector3(-0.85f, target.transform.position.y, target.transform.position.z);

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                for (int i = 0; i < middleNumbers.Length; i++)
                {
                    if (i != index)
                        middleNumbers[i].gameObject.SetActive(false);
                }

                // Transparant knoppen weer visualiseren
                for (int i = 0; i < rightNumbers.Length; i++)
                {
                    Color col = rightNumberRenderers[i].color;
                    col.a = 1.0f;
                    rightNumberRenderers[i].color = col;

                    // En hierbij moeten ook alle child objecten geset worden.
                    SpriteRenderer childRenderer = rightNumbers[i].CurrentChild.GetComponent<SpriteRenderer>();
                    col = childRenderer.color;
                    col.a = 1.0f;
                    childRenderer.color = col;
                }

                alreadyClicked = new List<ObjectSequence>();
                canRightSideClick = true;
            }
            else
                BadClick(target);
        }
    }

    private void RightNumberClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && canRightSideClick && !alreadyClicked.Contains(target))
        {
            int index = Array.IndexOf(rightNumbers, target);

            if (index == correctRightNumberIndex)
            {
                // Clicked on the right button
                canClick = false;

                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                // Naar de positie verplaatsen waarbij deze goed beschikbaar is.
                target.transform.position = new Vector3(5.3f, target.transform.position.y, target.transform.position.z);

                for (int i = 0; i < rightNumbers.Length; i++)
                {
                    if (i != index)
                        rightNumbers[i].gameObject.SetActive(false);
                }

                // Het vraagteken zet je uit, zodat je het resultaat kan zien
                questionmark.SetActive(false);

                // Shows resultNumber + 1 animals, all shifted by one amount chosen by
                // resultNumber. For example, resultNumber 3 moves four animals by
                // rightChildrenMoveAmounts[3].
                for (int i = 0; i <= resultNumber; i++)
                {
                    rightChildren[i].gameObject.SetActive(true);

                    // Verplaats het aantal dieren met afstand X naar rechts
                    Vector3 pos = rightChildren[i].transform.position;

                    rightChildren[i].transform.position = new Vector3( pos.x + rightChildrenMoveAmounts[resultNumber], pos.y, pos.z);
                }

                // Only this effect advances the game, and only once it has finished.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += ParticleSystemDone;
            }
            else
                BadClick(target);
        }
    }

    private void BadClick(ObjectSequence target)
    {
        // decreaseLifes returns the remaining lives. At zero or less the game ends and input stays
        // closed.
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
            // Blocking the button means clicking it again in this stage costs no further life.
            alreadyClicked.Add(target);
        }
    }

    private void ParticleSystemDone(ParticleSystemEvent target)
    {
        // After toAsk completed questions the game ends instead of asking again.
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            // The animal randomizer's rule state is reset before the next question draws from it
            // again.
            rndChildren.randomRule.Reset();
            DoAsk();
        }
    }
}
