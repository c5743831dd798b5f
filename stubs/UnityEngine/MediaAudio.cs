// Stand-in for Unity: AudioClip, AudioSource, AudioMixer and AudioMixerGroup (no sound device; time runs on the game clock).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>Sound data: only its shape (samples, channels, frequency) is kept.</summary>
    public class AudioClip : Object
    {
        int sampleCount;
        int channelCount;
        int sampleRate;

        internal AudioClip(string name, int lengthSamples, int channels, int frequency)
        {
            this.name = name ?? "";
            sampleCount = Math.Max(0, lengthSamples);
            channelCount = Math.Max(1, channels);
            sampleRate = Math.Max(1, frequency);
        }

        /// <summary>Length in seconds.</summary>
        public float length => (float)((double)sampleCount / sampleRate);
        /// <summary>Samples per channel.</summary>
        public int samples => sampleCount;
        public int channels => channelCount;
        public int frequency => sampleRate;
    }

    /// <summary>
    /// Plays a clip: keeps clip, volume, loop and the play position. The position follows the
    /// game clock while playing; playback ends when it passes clip.length, or wraps when loop is
    /// set. Every Play and PlayOneShot is noted in PlayLog.
    /// </summary>
    public class AudioSource : Behaviour, IMediaClocked
    {
        /// <summary>"object name:clip name" for every Play and PlayOneShot, oldest first.</summary>
        public static readonly List<string> PlayLog = new List<string>();

        static AudioSource()
        {
            MediaClock.OnReset(() => { lock (PlayLog) PlayLog.Clear(); });
        }

        AudioClip clipValue;
        float volumeValue = 1f;
        float pitchValue = 1f;
        bool playing;       // started and not stopped or ended (may be paused)
        bool paused;
        PlayHead head;

        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>Name of the clip last given to PlayOneShot.</summary>
        public string lastOneShotClipName { get; private set; }

        public AudioSource()
        {
            MediaClock.Register(this);
        }

        bool Running => playing && !paused;

        double CurrentPos() => head.At(Running, pitchValue);

        void Anchor(double pos) => head.Set(pos);

        void IMediaClocked.MediaSync() => Sync();

        // Ends or wraps playback that has run past the clip's end; stops a source whose object
        // went inactive or was destroyed.
        void Sync()
        {
            if (!playing) return;
            if (clipValue == null || !isActiveAndEnabled)
            {
                StopNow();
                return;
            }
            if (paused) return;
            double pos = CurrentPos();
            double len = clipValue.length;
            if (pos >= len)
            {
                if (loop && len > 0)
                    Anchor(pos % len);
                else
                    StopNow();
            }
        }

        void StopNow()
        {
            playing = false;
            paused = false;
            Anchor(0);
        }

        /// <summary>Changing the clip stops the source.</summary>
        public AudioClip clip
        {
            get => clipValue;
            set
            {
                if (ReferenceEquals(value, clipValue)) return;
                if (playing) StopNow();
                clipValue = value;
                Anchor(0);
            }
        }

        public float volume
        {
            get => volumeValue;
            set => volumeValue = value < 0 ? 0 : value > 1 ? 1 : value;
        }

        public float pitch
        {
            get => pitchValue;
            set { Sync(); Anchor(CurrentPos()); pitchValue = value; }
        }

        public bool isPlaying
        {
            get { Sync(); return Running; }
        }

        /// <summary>Play position in seconds.</summary>
        public float time
        {
            get { Sync(); return (float)CurrentPos(); }
            set
            {
                Sync();
                double len = clipValue != null ? clipValue.length : 0;
                double v = value < 0 ? 0 : value;
                if (clipValue == null) v = 0;
                else if (v > len) v = len;
                Anchor(v);
            }
        }

        bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        static void Note(AudioSource src, AudioClip c)
        {
            string obj = src.gameObject != null ? src.gameObject.name : "";
            lock (PlayLog) PlayLog.Add(obj + ":" + (c != null ? c.name : ""));
        }

        /// <summary>
        /// Starts the clip: from the beginning if it was already playing, else from the current
        /// time (0 after Stop or the end; where Pause left it; or where time was set).
        /// </summary>
        public void Play()
        {
            if (!CanPlay()) return;
            Sync();
            if (clipValue == null) return;
            Note(this, clipValue);
            Anchor(Running ? 0 : head.Pos);
            playing = true;
            paused = false;
            if (head.Pos >= clipValue.length) Anchor(0);
        }

        /// <summary>Plays a clip once over whatever plays; it does not change clip or isPlaying.</summary>
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay()) return;
            lastOneShotClipName = clip.name;
            Note(this, clip);
        }

        public void Stop()
        {
            StopNow();
        }

        public void Pause()
        {
            Sync();
            if (!Running) return;
            Anchor(CurrentPos());
            paused = true;
        }

        public void UnPause()
        {
            Sync();
            if (!paused) return;
            paused = false;
            Anchor(head.Pos);
        }

        // Unity starts a source that plays on awake when it becomes active.
        void OnEnable()
        {
            if (playOnAwake && clipValue != null && !playing) Play();
        }

        // Disabling or deactivating a source stops it.
        void OnDisable()
        {
            if (playing) StopNow();
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer: named groups and exposed float parameters (volumes in dB).</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public AudioMixer(string name)
        {
            this.name = name ?? "";
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>Sets an exposed parameter. Always accepted (there is no mixer asset listing them).</summary>
        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name)) return false;
            parameters[name] = value;
            return true;
        }

        /// <summary>False, with value 0, for a parameter never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            if (name != null && parameters.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
    }

    /// <summary>A group of a mixer that audio sources send to.</summary>
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; }

        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name ?? "";
            mixer?.groups.Add(this);
        }
    }
}
