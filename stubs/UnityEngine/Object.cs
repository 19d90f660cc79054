// Stand-in for the Unity engine (UnityEngine): objects, components, the hierarchy and the MonoBehaviour messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, position, rotation);
        }

        // Only whole objects are destroyed here: the object with its children and components.
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).DestroyHierarchy();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in Engine.ActiveObjects())
                foreach (Component component in gameObject.components)
                    if (component is T found) return found;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.roots.Add(this);
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelf && (parent == null ? Engine.roots.Contains(this) : parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Only the flag changes here: Unity also sends Awake on first activation and OnEnable or
        /// OnDisable.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            // Awake follows at once here even when the object is inactive, while Unity delays it
            // until the object becomes active.
            Attach(component);
            (component as MonoBehaviour)?.SendMessage("Awake");
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found) return found;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
                if (component is T match) found.Add(match);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found)
        {
            if (!activeSelf) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
                child.gameObject.CollectInChildren(found);
        }

        internal void DestroyHierarchy()
        {
            transform.parent = null;
            Engine.roots.Remove(this);
            MarkDestroyed();
        }

        void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component component in components) component.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public IEnumerator steps;
            public float wakeTime;
            public int wakeFrame;
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Invoking(methodName, time, -1));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(Invoking(methodName, time, repeatRate));
        }

        IEnumerator Invoking(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                SendMessage(methodName);
                if (repeatRate < 0) yield break;
                yield return new WaitForSeconds(repeatRate);
            }
        }

        // Runs the routine to its first yield at once, as Unity does.
        public void StartCoroutine(IEnumerator routine)
        {
            Routine started = new Routine { steps = routine };
            routines.Add(started);
            Advance(started);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(r => r.steps == routine);
        }

        internal void RunRoutines()
        {
            foreach (Routine routine in routines.ToArray())
                if (!destroyed && routines.Contains(routine) && Engine.frameCount >= routine.wakeFrame
                    && Time.time >= routine.wakeTime - 0.0001f)
                    Advance(routine);
        }

        void Advance(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            // Any other yielded value, a nested IEnumerator too, only waits one frame here; Unity
            // runs a yielded IEnumerator to its end before resuming.
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.wakeFrame = Engine.frameCount + 1;
            routine.wakeTime = Time.time + (wait != null ? wait.seconds : 0);
        }

        // Calls a message such as Awake, Start or Update, private or not, the way Unity finds it by name.
        internal void SendMessage(string methodName)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // The world position is the parent's plus the local offset, so the parent's rotation
            // and scale are ignored, unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// The parent's rotation is not combined here, as it is in Unity.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                else Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else if (!destroyed) Engine.roots.Add(gameObject);
                position = world;
            }
        }

        public void SetParent(Transform newParent) { parent = newParent; }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }
}
