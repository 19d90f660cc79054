// Stand-in for the Unity engine (UnityEngine): sprites, the animator, audio (no sound device here: a clip that
// plays is printed and counts as playing for its length) and the UI button (UnityEngine.UI).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class Animator : Behaviour
    {
        public string stateName { get; private set; } = "";

        public void Play(string stateName) { this.stateName = stateName; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] float endTime = -1;

        public bool isPlaying { get { return Time.time < endTime; } }

        public void Play()
        {
            Console.WriteLine("♪ " + clip.name);
            endTime = Time.time + clip.length;
        }

        public void Stop() { endTime = -1; }
    }
}

namespace UnityEngine.UI
{
    // A press on the button's object invokes onClick, unless the button is not interactable.
    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }
    }
}
