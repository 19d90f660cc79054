/*
 * Registers one builder per scene name with Engine and supplies the helpers that every chapter
 * builder uses. Obj and Sprite create objects under an optional parent. Seq turns a list of names
 * into child sprites topped by an ObjectSequence, and Game adds the parts every game scene shares
 * before returning its component. Set assigns fields by name through reflection, so the strings
 * passed to it must match public fields of the target exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Interface.Video;
using EduUtils.Visual;

// The scenes as the Unity editor would have saved them: their objects, and the fields that the inspector sets.
// Art is a blank sprite named after what it shows; a clip is a name and a length.
public static partial class Scenes
{
    /// <summary>
    /// Plain colours shared by several scenes.
    /// </summary>
    static readonly Color red = new Color(1, 0, 0), yellow = new Color(1, 1, 0), green = new Color(0, 1, 0), blue = new Color(0, 0, 1);

    public static void Register()
    {
        // Program loads "Interface" first, so this name must stay registered.
        Engine.RegisterScene("Interface", Interface);
        // The video scene is a single object carrying a MoviePlayer.
        Engine.RegisterScene("VideoPlayer", () => Obj("VideoPlayer").AddComponent<MoviePlayer>());
        Engine.RegisterScene("cap1game1", IcecreamMachineScene);
        Engine.RegisterScene("cap1game2", BeehiveScene);
        Engine.RegisterScene("cap1game3", ColorizeFormsScene);
        Engine.RegisterScene("cap2game1", BaloonsScene);
        Engine.RegisterScene("cap2game2", ColorizeButterflyScene);
        Engine.RegisterScene("cap2game3", CountInsectsScene);
        Engine.RegisterScene("cap3game1", SylabeCountScene);
        Engine.RegisterScene("cap3game2", CountEggsScene);
        Engine.RegisterScene("cap3game3", FindTheAnimalsScene);
        Engine.RegisterScene("cap4game1", FindTheWildAnimalsScene);
        Engine.RegisterScene("cap4game2", CountLifesavingCollarsScene);
        Engine.RegisterScene("cap4game3", LabyrinthScene);
        Engine.RegisterScene("cap5game1", RainbowNumbersScene);
        Engine.RegisterScene("cap5game2", FoxEatsGrapesScene);
        Engine.RegisterScene("cap5game3", JumpingToadScene);
        Engine.RegisterScene("cap6game1", SudokuScene);
        Engine.RegisterScene("cap6game2", CountChildrenScene);
        Engine.RegisterScene("cap6game3", EmotionalWorkersScene);
    }

    static void Interface()
    {
        Obj("MainInterface").AddComponent<MainInterface>();
        GameObject mouseOver = Sprite("mouseOver").gameObject;
        List<Transform> buttons = new List<Transform>();
        // Eighteen buttons named cap1game1 to cap6game3, matching the registered scene names, each
        // with a picture child.
        for (int chapter = 1; chapter <= 6; chapter++)
            for (int game = 1; game <= 3; game++)
            {
                GameObject button = Sprite("cap" + chapter + "game" + game).gameObject;
                Sprite("picture", button);
                button.AddComponent<InterfaceClickableButton>();
                button.AddComponent<FendeTo_CapButton>();
                buttons.Add(button.transform);
            }
        // The intro entry is added after the eighteen game buttons, so it is index 18 in
        // _clickableButtons. It gets a Button instead of an InterfaceClickableButton.
        GameObject intro = Obj("intro");
        intro.AddComponent<Button>();
        intro.AddComponent<FendeTo_CapButton>();
        buttons.Add(intro.transform);

        InterfaceController controller = Obj("InterfaceController").AddComponent<InterfaceController>();
        controller._mouseOverClip = Clip("mouseOver", 0.3f);
        controller._mouseOverTarget = mouseOver.transform;
        controller._clickableButtons = buttons.ToArray();
        controller._focusTime = 3;
        controller._focusRepeatTime = 5;
        // The scene's pointer-enter trigger on the intro button.
        intro.AddComponent<MouseEventSystem>().MouseEvent += (target, type) =>
        {
            // Only ENTER events are passed on, and other mouse events are ignored.
            if (type == MouseEventType.ENTER) controller.OnPointerEnter();
        };
    }

    static GameObject Obj(string name, GameObject parent = null)
    {
        GameObject gameObject = new GameObject(name);
        // Parenting happens before any position is set, so later positions are local to the
        // parent.
        if (parent != null) gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    static GameObject Obj(string name, float x, float y, GameObject parent = null)
    {
        GameObject gameObject = Obj(name, parent);
        // Local to the parent, or world coordinates when there is no parent.
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static SpriteRenderer Sprite(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        // With no position given, the sprite sits at its parent's origin.
        return Obj(name, x, y, parent).AddComponent<SpriteRenderer>();
    }

    // A sprite that the game shows or hides: it starts hidden.
    static GameObject Hidden(string name, GameObject parent)
    {
        GameObject gameObject = Sprite(name, parent).gameObject;
        gameObject.SetActive(false);
        return gameObject;
    }

    // A sequence whose children are sprites named after what they show.
    static ObjectSequence Seq(string name, GameObject parent, params string[] shows)
    {
        GameObject gameObject = Obj(name, parent);
        // Child order follows shows, and the ObjectSequence is added only after its children
        // exist. Repeated names give separate children.
        foreach (string show in shows) Sprite(show, gameObject);
        return gameObject.AddComponent<ObjectSequence>();
    }

    static ObjectSequence Seq(string name, float x, float y, params string[] shows)
    {
        ObjectSequence sequence = Seq(name, null, shows);
        // With no parent, position and local position are the same.
        sequence.transform.position = new Vector3(x, y, 0);
        return sequence;
    }

    static string[] Numbers(int from, int to)
    {
        // Inclusive at both ends, so Numbers(1, 3) gives "1", "2", "3" and Numbers(0, 6) gives
        // seven strings.
        string[] numbers = new string[to - from + 1];
        for (int i = 0; i < numbers.Length; i++) numbers[i] = (from + i).ToString();
        return numbers;
    }

    /// <summary>
    /// Length defaults to 1 unless the caller gives one, like the 0.5 of the good and bad sounds.
    /// </summary>
    static AudioClip Clip(string name, float length = 1f)
    {
        return new AudioClip(name, length);
    }

    static AudioClip[] Clips(params string[] names)
    {
        AudioClip[] clips = new AudioClip[names.Length];
        // Every clip made here gets the default length.
        for (int i = 0; i < names.Length; i++) clips[i] = Clip(names[i]);
        return clips;
    }

    static ParticleSystemCleaner Effect(string name)
    {
        // The ParticleSystemCleaner goes on whatever Engine.Prefab returns for the new object.
        return Engine.Prefab(Obj(name)).AddComponent<ParticleSystemCleaner>();
    }

    // The game object with what every game has: the close button, three lives, the good and bad sounds and the
    // good effect, set by field name as the inspector does.
    static T Game<T>() where T : FendeTo_MainGameScript
    {
        // The close button sits at (8, 4.5) and the lives at (-8, 4.5), both created before the
        // game object.
        Sprite("closeButton", null, 8, 4.5f).gameObject.AddComponent<FendeTo_GameCloseButton>();
        GameObject lives = Obj("lifeHUD", -8, 4.5f);
        for (int i = 1; i <= 3; i++) Sprite("life" + i, lives);
        // The game object is named after its type, for example "Beehive".
        T game = Obj(typeof(T).Name).AddComponent<T>();
        // LifeHUD is added only after its three life sprites exist.
        Set(game, "lifeHUD", lives.AddComponent<LifeHUD>());
        Set(game, "_goodFXClip", Clip("goodFX", 0.5f));
        Set(game, "_badFXClip", Clip("badFX", 0.5f));
        Set(game, "goodEffect", Effect("goodEffect"));
        return game;
    }

    static void Set(object target, string field, object value)
    {
        // GetField with no binding flags finds only public fields, inherited ones included. A name
        // that matches none gives null, and the call then throws NullReferenceException, while a
        // value of the wrong type makes SetValue throw ArgumentException.
        target.GetType().GetField(field).SetValue(target, value);
    }
}
