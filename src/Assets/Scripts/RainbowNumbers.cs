/*
 * Runs a neighbor game: the sun shows a number, and the player fills two clouds with the numbers
 * one below and one above it by clicking color objects. A color's position in colors is the number
 * it puts in the cloud. DoAsk picks the sun number, clears the clouds and starts CloudBlink on the
 * cloud that is waiting. ColorClicked checks each click, fills the cloud on a right answer and
 * moves the blink to the second cloud; a wrong color costs a life. After the second cloud, the end
 * of the effect calls GoodEffectDone, which starts another round or finishes after toAsk rounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;

public class RainbowNumbers : FendeTo_MainGameScript
{
    public LifeHUD lifeHUD;
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public float blinkTime = 0.2f;
    public int toAsk = 3;
    [SerializeField] private int asked = 0;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence[] clouds;
    public ObjectSequence[] cloudNumbers;
    public SpriteRenderer[] cloudRenderers;
    public GameObject[] colors;
    public ObjectSequence sunNumber;

    public Color cloudBlinkColor;

    private bool canClick = false;

    private Randomizer rndSunNumber;

    private int currentSunNumberIndex;
    private int cloudIndex;

    /// <summary>
    /// Colors already clicked wrongly for the current cloud; clicking them again costs nothing
    /// until the list is renewed for the next cloud or round.
    /// </summary>
    private List<GameObject> alreadyUsed;
    /// <summary>
    /// Handle of the running blink, kept so StopCoroutine can end it.
    /// </summary>
    private IEnumerator cloudBlink;

    // AUDIO
    private SoundManager _sManager;
    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;
    // END OF AUDIO

    void Start()
    {
        SoundManager.reset();

        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        for (int i = 0; i < colors.Length; i++)
        {
            colors[i].AddComponent<MouseEventSystem>().MouseEvent += ColorClicked;
        }

        rndSunNumber = new Randomizer(sunNumber.children, true);

        DoAsk();
    }


    void DoAsk()
    {
        alreadyUsed = new List<GameObject>();

        currentSunNumberIndex = rndSunNumber.getRandom();
        sunNumber.setCurrentChildIndex(currentSunNumberIndex);

        // Reset all clouds
        for (int i = 0; i < cloudNumbers.Length; i++)
        {
            if (cloudNumbers[i].gameObject.activeSelf)
                cloudNumbers[i].gameObject.SetActive(false);

            if (clouds[i].CurrentChildIndex != 0)
                clouds[i].setCurrentChildIndex(0);
        }

        cloudIndex = 0;
        canClick = true;

        // A new iterator each round; the good click that ended the last round stopped the old
        // blink.
        cloudBlink = CloudBlink();
        StartCoroutine(cloudBlink);
    }

    IEnumerator CloudBlink()
    {
        do
        {
            // Switches between white and cloudBlinkColor by an exact color match, so any other
            // starting color turns white first. cloudIndex is read on every step.
            Color targetColor = cloudRenderers[cloudIndex].color == Color.white ? cloudBlinkColor : Color.white;

            cloudRenderers[cloudIndex].color = targetColor;

            yield return new WaitForSeconds(blinkTime);
        }
        while (true);
    }

    void ColorClicked(GameObject target, MouseEventType type)
    {
        // Colors in alreadyUsed are skipped, so a wrong color can't cost a second life.
        if (type == MouseEventType.MOUSE_DOWN && canClick && !alreadyUsed.Contains(target))
        {
            // Example: sun child index 4 gives current 5, so the first cloud takes the color at
            // index 4 or 6 and shows that number.
            int current = sunNumber.CurrentChildIndex + 1;
            int index = System.Array.IndexOf(colors, target);

            int targetNumber = -1;

            // Do checks
            if (cloudIndex == 0) // First Cloud
            {
                // Check only if +1 or -1 of current sun number
                if (index == current - 1 || index == current + 1)
                    targetNumber = index;
            }
            else // Second Cloud
            {
                int firstNum = cloudNumbers[0].CurrentChildIndex;
                // The second cloud needs the other neighbor: with current 5, a first answer of 4
                // makes check 6, and a first answer of 6 makes it 4.
                int check = firstNum == current - 1 ? current + 1 : current - 1;

                if (index != firstNum && index == check)
                    targetNumber = check;
            }

            // if num > -1 End game with success
            if (targetNumber > -1)
            {
                // A targetNumber of 0 is a right answer, which is why the test compares with -1.
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();

                // The blink stops and the cloud is set back to white, so it doesn't stay on the
                // blink color.
                StopCoroutine(cloudBlink);

                if (cloudRenderers[cloudIndex].color != Color.white)
                    cloudRenderers[cloudIndex].color = Color.white;

                cloudNumbers[cloudIndex].setCurrentChildIndex(targetNumber);
                cloudNumbers[cloudIndex].gameObject.SetActive(true);
                clouds[cloudIndex].setCurrentChildIndex(1);

                if (cloudIndex == 0)
                {
                    // A new list lets colors that were wrong for the first cloud be tried for the
                    // second.
                    alreadyUsed = new List<GameObject>();

                    // Show particle effect
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                    cloudIndex++;

                    cloudBlink = CloudBlink();
                    StartCoroutine(cloudBlink);
                }
                else
                {
                    // Input stays off until the effect ends and GoodEffectDone starts the next
                    // round.
                    canClick = false;

                    // Show particle effect
                    ParticleSystemCleaner ps = Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                    ps.ParticleSystemDone += GoodEffectDone;
                }
            }
            else
            {
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    // faild            
                    Debug.Log("END GAME BAD!");
                    die(0); // faild            
                }
                else
                {
                    alreadyUsed.Add(target);

                    Debug.Log("Bad click!");
                    _badFXSoundclip.Play();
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
            die(1);
        }
        else
        {
            DoAsk();
        }
    }
}
