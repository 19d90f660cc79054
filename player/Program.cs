/*
 * Runs the game as a text program: it registers the scene builders, loads the "Interface" scene
 * and reads commands until standard input ends. Each command becomes a press, a pointer move, a
 * key press or a span of time handed to Engine, and a frame step follows every command. The show
 * command prints the active objects as a tree, with what looks different from a plain visible
 * object.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

// The Unity player's part: builds the scenes, runs the frame loop, turns typed commands into input and prints
// what a child would see and hear.
public static class Program
{
    public static void Main()
    {
        // UTF-8 lets the degree sign printed by Looks come out intact.
        Console.OutputEncoding = Encoding.UTF8;
        // Scene names are registered before the first LoadScene asks for "Interface".
        Scenes.Register();
        SceneManager.LoadScene("Interface");
        // One frame runs before the first command is read.
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
    }

    // show | click NAME | hover NAME | key KEYCODE | wait SECONDS; each command runs one frame after it.
    public static void Command(string line)
    {
        // Only the first word is split off, so a name containing spaces stays whole in the
        // argument. A blank line gives no words and falls to the empty case.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "show":
                Show();
                break;
            case "click":
            case "hover":
                GameObject target = Engine.Find(argument);
                // When nothing is found by that name, only this message is printed and no input is
                // sent.
                if (target == null) Console.WriteLine("nothing named " + argument + " is on screen");
                else if (words[0] == "click") Input.Press(target);
                else Input.MovePointer(target);
                break;
            case "key":
                // Enum.TryParse is case-sensitive here and also accepts a plain number. An unknown
                // name prints every KeyCode name instead.
                if (Enum.TryParse(argument, out KeyCode key)) Input.PressKey(key);
                else Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
                break;
            case "wait":
                // The invariant culture makes "0.5" parse the same on any locale, and text that
                // does not parse is ignored.
                if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    Engine.Run(seconds);
                break;
            case "":
                break;
            default:
                Console.WriteLine("commands: show, click NAME, hover NAME, key KEYCODE, wait SECONDS");
                break;
        }
        // Runs even after an empty, unknown or failed command, so every line advances exactly one
        // step.
        Engine.Step();
    }

    // The active objects of the scene, indented under their parents, with what a child sees of them.
    static void Show()
    {
        foreach (GameObject gameObject in Engine.ActiveObjects())
        {
            if (Engine.IsKeptOnLoad(gameObject)) continue;
            int depth = 0;
            // Counts ancestors, so a grandchild is indented four spaces.
            for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent) depth++;
            Console.WriteLine(new string(' ', 2 * depth) + gameObject.name + Looks(gameObject));
        }
    }

    static string Looks(GameObject gameObject)
    {
        StringBuilder looks = new StringBuilder();
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        // A disabled renderer is reported as hidden instead of its colour, and a white one adds
        // nothing.
        if (sprite != null && !sprite.enabled) looks.Append(" (hidden)");
        else if (sprite != null && sprite.color != Color.white) looks.Append(" " + sprite.color);
        Transform transform = gameObject.transform;
        // Each property is appended only when it differs, so a plain visible object prints just
        // its name.
        if (transform.localScale != Vector3.one) looks.Append(" scale " + transform.localScale);
        if (transform.rotation.eulerAngles.z != 0) looks.Append(" tilted " + transform.rotation.eulerAngles.z + "°");
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator != null) looks.Append(" animation " + animator.stateName);
        UnityEngine.UI.Button button = gameObject.GetComponent<UnityEngine.UI.Button>();
        if (button != null && !button.interactable) looks.Append(" (not interactable)");
        return looks.ToString();
    }
}
