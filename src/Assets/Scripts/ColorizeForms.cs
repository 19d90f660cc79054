/*
 * Runs a coloring game: the player selects one of the tinted cadruForms shapes and then clicks the
 * level's shapes of the same kind to paint them with its color. Start hooks clicks on the
 * cadruForms and builds randomizers for levels and colors. DoAsk then shows a random level, tints
 * each cadruForms shape and hooks clicks on that level's forms. CadruFormClicked holds the
 * selection, FormClicked paints matching forms or costs a life, and every paint effect calls
 * GoodEffectDone, which moves to ChangeLevel or EndGame once AllFormsColored holds.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Visual;
using DG.Tweening;

public class ColorizeForms : FendeTo_MainGameScript
{
    #region Variables

    #region External variables
    public LifeHUD lifeHUD;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    /// <summary>
    /// Parallel to cadruForms: a clicked shape's index picks the renderer whose color is read,
    /// dimmed and restored.
    /// </summary>
    public GameObject[] cadruForms;
    public SpriteRenderer[] cadruFormRenderers;
    public ObjectSequence level;
    /// <summary>
    /// forms[i] holds the shapes to color while level child i is shown.
    /// </summary>
    public MultiDimensionalGameObjectArray[] forms;
    public Color[] colors;

    public int toAsk = 2;

    [SerializeField]
    private int asked = 0;
    private bool canClick;
    #endregion

    #region Internal variables
    private int currentLevelIndex;

    private FormTypeEnum selectedFormType;
    /// <summary>
    /// Copied before the renderer is dimmed, so painted forms get the undimmed alpha.
    /// </summary>
    private Color selectedFormColor;

    private Randomizer rndLevel;
    private Randomizer rndColor;

    private GameObject selectedForm;

    private List<GameObject> alreadyClicked;

    /// <summary>
    /// Set when the level is complete so that later effect completions return early in
    /// GoodEffectDone; ChangeLevel clears it.
    /// </summary>
    private bool isEndGame;
    #endregion

    // Sound variables
    private EduUtils.Sound.SoundManager _sManager;
    private EduUtils.Sound.SoundClip _goodFXSoundclip;
    private EduUtils.Sound.SoundClip _badFXSoundclip;
    #endregion

    #region Methods

    // Use this for initialization
    void Start()
    {
        EduUtils.Sound.SoundManager.reset();
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        for (int i = 0; i < cadruForms.Length; i++)
        {
            cadruForms[i].AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(CadruFormClicked);
        }

        rndLevel = new Randomizer(level.children, true);
        rndColor = new Randomizer(colors, true);

        DoAsk();
    }

    /// <summary>
    /// Metoda pentru alegerea unui nivel si apoi alegerea culorilor dreptunghiurilor, precum si pentru ascultarea evenimentelor pe forme.
    /// </summary>
    private void DoAsk()
    {
        // Counted when a round starts: with toAsk 2, finishing the first level finds asked 1 and
        // calls ChangeLevel, and finishing the second finds 2 and calls EndGame.
        asked++;

        alreadyClicked = new List<GameObject>();
        // The recoloring below also replaces any dimmed alpha left on a previously selected shape.
        selectedForm = null;
        currentLevelIndex = rndLevel.getRandom(false);
        level.setCurrentChildIndex(currentLevelIndex);
        for (int i = 0; i < cadruForms.Length; i++)
        {
            cadruFormRenderers[i].color = colors[rndColor.getRandom(false)];
        }

        for (int i = 0; i < forms[currentLevelIndex].elements.Length; i++)
        {
            // Handlers go only on the current level's forms; FormClicked removes one once its form
            // is painted.
            forms[currentLevelIndex][i].AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(FormClicked);
        }

        canClick = true;
    }
    /// <summary>
    /// Metoda pentru gestionarea click-urilor pe dreptunghiurile cu culoare
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    private void CadruFormClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            int targetIndex = System.Array.IndexOf(cadruForms, target);
            // A first click selects and dims to 0.3, a second click on the same shape restores
            // alpha 1 and deselects, and a click on another shape moves the selection.
            if (selectedForm == null)
            {
                selectedForm = target;
                selectedFormColor = cadruFormRenderers[targetIndex].color;
                ChangeAlpha(targetIndex, 0.3f);

                // Each cadruForms object needs a FormType component, whose kind decides which
                // forms the selection can paint.
                selectedFormType = selectedForm.GetComponent<FormType>().formType;
            }
            else
            {
                if (selectedForm == target)
                {
                    ChangeAlpha(targetIndex, 1);
                    selectedForm = null;
                }
                else
                {
                    int selectedIndex = System.Array.IndexOf(cadruForms, selectedForm);
                    ChangeAlpha(selectedIndex, 1);
                    selectedForm = target;
                    selectedFormColor = cadruFormRenderers[targetIndex].color;
                    ChangeAlpha(targetIndex, 0.3f);

                    selectedFormType = selectedForm.GetComponent<FormType>().formType;
                }
            }
        }
    }
    /// <summary>
    /// Metoda pentru gestionarea click-urilor pe formele care trebuiesc colorate
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    private void FormClicked(GameObject target, MouseEventType type)
    {
        // Nothing happens until a shape is selected, and the selection stays after a good click,
        // so several forms can be painted with it.
        if (type == MouseEventType.CLICK && canClick && selectedForm != null && !alreadyClicked.Contains(target))
        {
            FormType currentFormType = target.GetComponent<FormType>();
            if (selectedFormType == currentFormType.formType)
            {
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                // remove MouseEvent
                target.GetComponent<MouseEventSystem>().MouseEvent -= FormClicked;
                target.GetComponent<SpriteRenderer>().color = selectedFormColor;
                currentFormType.isColored = true;
                // canClick stays true, so several paint effects may run at once, and each calls
                // GoodEffectDone.
                ParticleSystemCleaner readyParticle = Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                readyParticle.ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(GoodEffectDone);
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
                    // Ignored until the next paint effect finishes and GoodEffectDone clears the
                    // list.
                    alreadyClicked.Add(target);
                }
            }
        }
    }
    /// <summary>
    /// Metoda pentru efectul de sters dreptunghiul apoi al formei
    /// </summary>
    /// <param name="targetIndex"></param>
    /// <param name="alphaValue"></param>
    private void ChangeAlpha(int targetIndex, float alphaValue)
    {
        // Color is a struct, so it is copied, changed and assigned back for the renderer to take
        // the new alpha.
        Color newColor = cadruFormRenderers[targetIndex].color;
        newColor.a = alphaValue;
        cadruFormRenderers[targetIndex].color = newColor;
    }
    /// <summary>
    /// Metoda locala pentru apelarea EndGame
    /// </summary>
    /// <param name="target"></param>
    private void GoodEffectDone(EduUtils.Events.ParticleSystemEvent target)
    {
        // Later completions after the level is found complete are skipped, so only one transition
        // effect is spawned.
        if (isEndGame)
            return;

        if (AllFormsColored())
        {
            canClick = false;
            isEndGame = true;
            if (asked >= toAsk)
            {
                _goodFXSoundclip.Play();
                ParticleSystemCleaner readyParticle = Instantiate(goodEffect, Vector3.zero, Quaternion.identity);
                readyParticle.ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(EndGame);
            }
            else
            {
                ParticleSystemCleaner readyParticle = Instantiate(goodEffect, Vector3.zero, Quaternion.identity);
                readyParticle.ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(ChangeLevel);
            }
        }

        alreadyClicked = new List<GameObject>();
    }
    /// <summary>
    /// Metoda pentru schimbarea nivelului
    /// </summary>
    /// <param name="target"></param>
    private void ChangeLevel(EduUtils.Events.ParticleSystemEvent target)
    {
        // Clears the guard before DoAsk so that GoodEffectDone reacts to the next level's
        // completion.
        isEndGame = false;
        DoAsk();
    }
    /// <summary>
    /// Metoda pentru incheierea jocului
    /// </summary>
    /// <param name="target"></param>
    private void EndGame(EduUtils.Events.ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD!");
        die(1);
    }
    /// <summary>
    /// Metoda pentru verificarea efectului de piese colorate pe nivelul curent
    /// </summary>
    /// <returns></returns>
    private bool AllFormsColored()
    {
        // Checks only the current level's forms, and a level with no forms counts as complete.
        bool allFound = true;

        for (int i = 0; i < forms[currentLevelIndex].elements.Length; i++)
            if (!forms[currentLevelIndex][i].GetComponent<FormType>().isColored)
            {
                allFound = false;
                break;
            }

        return allFound;
    }
    #endregion
}
/// <summary>
/// Compared by kind between a selected shape and a form; isColored is set when a form is painted
/// and read by AllFormsColored.
/// </summary>
public class FormType: MonoBehaviour
{
    public FormTypeEnum formType;
    public bool isColored;
}
public enum FormTypeEnum
{
    Circle,
    Square,
    Triangle
}
