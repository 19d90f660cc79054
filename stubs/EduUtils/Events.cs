// Replacement of the maker's EduUtils library (EduUtils and EduUtils.Events), which cannot be had: mouse events
// from the engine's input, particle effects that report when they are done, and GetOrAddComponent.
using UnityEngine;
using EduUtils.Visual;

namespace EduUtils
{
    public static class GameObjectExtensions
    {
        // Returns the component already on the object, or adds one.
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T found = gameObject.GetComponent<T>();
            return found != null ? found : gameObject.AddComponent<T>();
        }
    }
}

namespace EduUtils.Events
{
    public enum MouseEventType
    {
        MOUSE_DOWN,
        CLICK,
        ENTER,
        EXIT
    }

    public abstract class GenericMouseEvent : MonoBehaviour
    {
        // The processor exists as soon as anything listens for mouse events.
        void Awake()
        {
            _ = MouseEventProccessor.Instance;
        }

        internal abstract void Dispatch(MouseEventType type);
    }

    public abstract class GenericMouseEvent<T> : GenericMouseEvent
    {
        public delegate void MouseDelegate(T target, MouseEventType type);
        public event MouseDelegate MouseEvent;

        protected abstract T Target { get; }

        internal override void Dispatch(MouseEventType type)
        {
            if (MouseEvent != null) MouseEvent(Target, type);
        }
    }

    public class MouseEventSystem : GenericMouseEvent<GameObject>
    {
        protected override GameObject Target { get { return gameObject; } }
    }

    // Its target is the ObjectSequence on the same object.
    public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
    {
        protected override ObjectSequence Target { get { return GetComponent<ObjectSequence>(); } }
    }

    // Turns the engine's input into mouse events for the components on the object under the pointer.
    public class MouseEventProccessor : MonoBehaviour
    {
        static MouseEventProccessor instance;
        public bool captureMouseMouveEvents;
        GameObject hovered;

        public static MouseEventProccessor Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject gameObject = new GameObject("MouseEventProccessor");
                    DontDestroyOnLoad(gameObject);
                    instance = gameObject.AddComponent<MouseEventProccessor>();
                }
                return instance;
            }
        }

        void Update()
        {
            GameObject pointed = Input.pointerObject;
            if (captureMouseMouveEvents && pointed != hovered)
            {
                if (hovered != null) Send(hovered, MouseEventType.EXIT);
                hovered = pointed;
                if (hovered != null) Send(hovered, MouseEventType.ENTER);
            }
            GameObject pressed = Input.pressedObject;
            if (pressed != null)
            {
                Send(pressed, MouseEventType.MOUSE_DOWN);
                Send(pressed, MouseEventType.CLICK);
            }
        }

        static void Send(GameObject target, MouseEventType type)
        {
            foreach (GenericMouseEvent receiver in target.GetComponents<GenericMouseEvent>())
                if (receiver.enabled) receiver.Dispatch(type);
        }
    }

    public class ParticleSystemEvent : MonoBehaviour
    {
        public delegate void ParticlySystemDoneDelegate(ParticleSystemEvent target);
        public event ParticlySystemDoneDelegate ParticleSystemDone;

        protected void Done()
        {
            if (ParticleSystemDone != null) ParticleSystemDone(this);
        }
    }

    // An effect that, once it has run, reports it and destroys its object.
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        public float duration = 1f;

        void Start()
        {
            Invoke("Clean", duration);
        }

        void Clean()
        {
            Done();
            Destroy(gameObject);
        }
    }
}
