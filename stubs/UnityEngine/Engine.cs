// Stand-in for the Unity engine (UnityEngine): the player loop, scenes, time, input, randomness and the log.
// The class Engine is the host side that Unity keeps to itself: the console player and the tests use it to
// register scene builders, advance time in fixed frames and set the input.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame here lasts exactly 1/32 s, so Time.deltaTime never varies, unlike Unity,
        /// which measures each frame's real duration.
        /// </summary>
        public const float frameTime = 1f / 32;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pendingScene;
        internal static string activeScene = "";
        internal static int frameCount { get; private set; }

        public static void RegisterScene(string sceneName, Action build) { builders[sceneName] = build; }

        // Empties the world and starts time again, as a new run of the player.
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) root.DestroyHierarchy();
            pendingScene = null;
            activeScene = "";
            frameCount = 0;
            Time.time = 0;
            Input.Clear();
        }

        // A builder's object that stays out of the scene, as a prefab asset does: it is only cloned.
        public static GameObject Prefab(GameObject gameObject)
        {
            roots.Remove(gameObject);
            return gameObject;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += frameTime) Step();
        }

        public static void Step()
        {
            frameCount++;
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            PressButton(Input.pressedObject);

            StartNew();
            List<MonoBehaviour> behaviours = ActiveBehaviours();
            // Only Start and Update are sent each frame here: no FixedUpdate, LateUpdate, OnEnable
            // or OnDisable, which Unity also sends.
            foreach (MonoBehaviour behaviour in behaviours)
                if (IsRunning(behaviour)) behaviour.SendMessage("Update");
            // A behaviour whose enabled is false has its routines paused here, and an inactive
            // object's routines resume when it is active again. In Unity, turning enabled off
            // leaves coroutines running, and deactivating the object stops them for good.
            foreach (MonoBehaviour behaviour in behaviours)
                if (IsRunning(behaviour)) behaviour.RunRoutines();

            Input.Clear();
            if (pendingScene != null) LoadNow();
        }

        // Start, before the first Update, for every behaviour that has not had it, those that Start adds too.
        static void StartNew()
        {
            List<MonoBehaviour> behaviours;
            do
            {
                behaviours = ActiveBehaviours();
                behaviours.RemoveAll(b => b.started);
                foreach (MonoBehaviour behaviour in behaviours)
                    if (IsRunning(behaviour))
                    {
                        behaviour.started = true;
                        behaviour.SendMessage("Start");
                    }
            } while (behaviours.Count > 0);
        }

        static void PressButton(GameObject pressed)
        {
            UI.Button button = pressed != null ? pressed.GetComponent<UI.Button>() : null;
            if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
        }

        static bool IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in ActiveObjects())
                foreach (Component component in gameObject.components)
                    if (component is MonoBehaviour behaviour && behaviour.enabled) behaviours.Add(behaviour);
            return behaviours;
        }

        // The objects of the world that are active in the hierarchy, parents before children.
        public static List<GameObject> ActiveObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) CollectActive(root, found);
            return found;
        }

        static void CollectActive(GameObject gameObject, List<GameObject> found)
        {
            if (!gameObject.activeSelf) return;
            found.Add(gameObject);
            foreach (Transform child in gameObject.transform.children.ToArray()) CollectActive(child.gameObject, found);
        }

        // Kept with DontDestroyOnLoad: not a part of the scene.
        public static bool IsKeptOnLoad(GameObject gameObject)
        {
            Transform root = gameObject.transform;
            while (root.parent != null) root = root.parent;
            return root.gameObject.keepOnLoad;
        }

        // The first active object with that name, or at that path of names "a/b/c".
        public static GameObject Find(string nameOrPath)
        {
            foreach (GameObject gameObject in ActiveObjects())
                if (PathMatches(gameObject.transform, nameOrPath.Split('/'))) return gameObject;
            return null;
        }

        static bool PathMatches(Transform transform, string[] names)
        {
            for (int i = names.Length - 1; i >= 0; i--, transform = transform.parent)
                if (transform == null || transform.name != names[i]) return false;
            return true;
        }

        internal static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
            if (frameCount == 0) LoadNow();
        }

        static void LoadNow()
        {
            string sceneName = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Console.WriteLine("Scene '" + sceneName + "' couldn't be loaded: it is not built here");
                return;
            }
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad) root.DestroyHierarchy();
            activeScene = sceneName;
            Console.WriteLine("scene: " + sceneName);
            build();
            StartNew();
        }

        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject clone = CloneObjects(source, clones);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in clones)
                if (pair.Key is Component component) CopyFields(component, (Component)pair.Value, clones);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // Awake goes to every cloned behaviour here, those on inactive objects too, while
            // Unity holds Awake back until the object becomes active.
            foreach (Object copy in clones.Values)
                (copy as MonoBehaviour)?.SendMessage("Awake");
            return (T)clones[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> clones)
        {
            GameObject clone = new GameObject(source.name);
            clone.SetActive(source.activeSelf);
            clones[source] = clone;
            clones[source.transform] = clone.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                clones[component] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneObjects(child.gameObject, clones).transform.parent = clone.transform;
            return clone;
        }

        // Copies the field values, pointing references inside the cloned hierarchy at their clones.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> clones)
        {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied even without SerializeField. Unity's cloning
                    // copies only serialized fields. Fields marked NonSerialized and delegates are
                    // skipped in both.
                    if (Attribute.IsDefined(field, typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    object value = field.GetValue(from);
                    if (value is Object reference && clones.TryGetValue(reference, out Object clone)) value = clone;
                    field.SetValue(to, value);
                }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        static KeyCode? keyDown;
        static GameObject pointer, pressed;

        // Host side: the object under the pointer, the object pressed this frame, the key pressed this frame.
        // An object that is inactive or of size zero in the world is not under the pointer.
        public static GameObject pointerObject { get { return Hit(pointer); } }
        public static GameObject pressedObject { get { return Hit(pressed); } }

        static GameObject Hit(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return null;
            for (Transform transform = target.transform; transform != null; transform = transform.parent)
                if (transform.localScale.x == 0 || transform.localScale.y == 0) return null;
            return target;
        }

        public static void MovePointer(GameObject target) { pointer = target; }

        public static void Press(GameObject target)
        {
            pointer = target;
            pressed = target;
        }

        public static void PressKey(KeyCode key) { keyDown = key; }

        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }

        internal static void Clear()
        {
            pressed = null;
            keyDown = null;
        }
    }

    public enum KeyCode { UpArrow, RightArrow, DownArrow, LeftArrow }

    public static class Random
    {
        static System.Random source = new System.Random();

        /// <summary>
        /// This seeds a System.Random, so one seed yields other numbers here than in Unity.
        /// </summary>
        public static void InitState(int seed) { source = new System.Random(seed); }

        // The int range excludes max; the float range includes it.
        public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
        public static float Range(float min, float max) { return min + source.Next(0, (1 << 24) + 1) / (float)(1 << 24) * (max - min); }
        public static float value { get { return Range(0f, 1f); } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Loads at the end of the frame: the old scene's objects go, but for those kept with DontDestroyOnLoad.
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
