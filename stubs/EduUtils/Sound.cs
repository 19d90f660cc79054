// Replacement of the maker's EduUtils library (EduUtils.Sound), which cannot be had: clips played through the
// engine's audio stand-in, and the notice when one has played out.
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    public class SoundManager : MonoBehaviour
    {
        static SoundManager instance;
        readonly List<AudibleSound> playing = new List<AudibleSound>();

        // Drops the manager with its clips; the next getInstance makes a new one.
        public static void reset()
        {
            if (instance != null) Destroy(instance.gameObject);
            instance = null;
        }

        public static SoundManager getInstance()
        {
            if (instance == null) instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            return instance;
        }

        // The group (SFX, VOICE) is a mixer channel in Unity; there is no mixing here.
        public SoundClip addSound(AudioClip clip, string group)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            return new SoundClip(this, source);
        }

        public List<SoundClip> addSounds(AudioClip[] clips, string group)
        {
            List<SoundClip> added = new List<SoundClip>();
            foreach (AudioClip clip in clips) added.Add(addSound(clip, group));
            return added;
        }

        public bool IsPlaying(SoundClip clip) { return clip.source.isPlaying; }

        // Stops every sound that is playing.
        public void CleanUp()
        {
            foreach (AudibleSound sound in playing) sound.clip.source.Stop();
            playing.Clear();
        }

        internal void Playing(AudibleSound sound) { playing.Add(sound); }

        void Update()
        {
            foreach (AudibleSound sound in playing.ToArray())
                if (!sound.clip.source.isPlaying)
                {
                    playing.Remove(sound);
                    sound.Complete();
                }
        }
    }

    public class SoundClip
    {
        readonly SoundManager manager;
        internal readonly AudioSource source;

        internal SoundClip(SoundManager manager, AudioSource source)
        {
            this.manager = manager;
            this.source = source;
        }

        public AudibleSound Play()
        {
            source.Play();
            AudibleSound sound = new AudibleSound(this);
            manager.Playing(sound);
            return sound;
        }
    }

    // One play of a clip.
    public class AudibleSound
    {
        public delegate void SoundCompleteDelegate(AudibleSound sound);
        public event SoundCompleteDelegate SoundComplete;
        internal readonly SoundClip clip;

        internal AudibleSound(SoundClip clip) { this.clip = clip; }

        internal void Complete()
        {
            if (SoundComplete != null) SoundComplete(this);
        }
    }
}
