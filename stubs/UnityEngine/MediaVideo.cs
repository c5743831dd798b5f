// Stand-in for Unity: VideoClip and VideoPlayer (no decoder; time runs on the game clock).
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    /// <summary>A movie: its length, picture size and frame rate (read from the file header).</summary>
    public class VideoClip : Object
    {
        internal VideoClip(string name, double length, uint width, uint height, double frameRate, string originalPath)
        {
            this.name = name ?? "";
            this.length = length < 0 ? 0 : length;
            this.width = width;
            this.height = height;
            this.frameRate = frameRate > 0 ? frameRate : 30.0;
            this.originalPath = originalPath ?? "";
        }

        public double length { get; }
        public uint width { get; }
        public uint height { get; }
        public double frameRate { get; }
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
        public string originalPath { get; }
    }

    /// <summary>
    /// Plays a VideoClip. Preparing takes one frame; then the time follows the game clock.
    /// Passing the clip's end raises loopPointReached and stops, or wraps when isLooping.
    /// </summary>
    public class VideoPlayer : Behaviour, IMediaClocked
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;

        VideoClip clipValue;
        bool playing;           // Play called and not stopped or ended (may be paused)
        bool paused;
        bool preparing;
        bool prepared;
        double prepareStart;    // clock reading when preparing began
        PlayHead head;
        RenderTexture ownTexture;
        readonly Dictionary<ushort, AudioSource> targetAudio = new Dictionary<ushort, AudioSource>();
        readonly Dictionary<ushort, bool> audioTrackEnabled = new Dictionary<ushort, bool>();

        public bool isLooping;
        public bool playOnAwake = true;
        public float playbackSpeed = 1f;
        public VideoRenderMode renderMode = VideoRenderMode.CameraFarPlane;
        public Camera targetCamera;
        public RenderTexture targetTexture;
        public VideoAspectRatio aspectRatio = VideoAspectRatio.FitHorizontally;
        public VideoAudioOutputMode audioOutputMode = VideoAudioOutputMode.Direct;
        public ushort controlledAudioTrackCount = 1;

        public VideoPlayer()
        {
            MediaClock.Register(this);
        }

        double Now => MediaClock.Now;
        bool Running => playing && !paused && prepared;

        double CurrentPos() => head.At(Running, playbackSpeed);

        void Anchor(double pos) => head.Set(pos);

        void IMediaClocked.MediaSync() => Sync();

        // Runs every frame (the engine calls Update on components) so that events come on time.
        void Update() => Sync();

        // Disabling or deactivating the player stops it, as in Unity.
        void OnDisable()
        {
            if (playing || preparing || prepared) StopNow();
        }

        void OnEnable()
        {
            if (playOnAwake && clipValue != null && !playing) Play();
        }

        /// <summary>
        /// Finishes preparing (one frame after it began) and ends or wraps
        /// playback past the clip's end, raising loopPointReached.
        /// </summary>
        void Sync()
        {
            if (preparing && clipValue == null) { preparing = false; return; }
            if (preparing && Now > prepareStart)
            {
                preparing = false;
                prepared = true;
                prepareCompleted?.Invoke(this);
                if (this == null) return;
            }
            if (!Running) return;
            double len = clipValue.length;
            double pos = CurrentPos();
            if (pos < len) return;
            if (isLooping && len > 0)
            {
                Anchor(pos % len);
                loopPointReached?.Invoke(this);
            }
            else
            {
                playing = false;
                paused = false;
                Anchor(0);
                loopPointReached?.Invoke(this);
            }
        }

        void StopNow()
        {
            playing = false;
            paused = false;
            preparing = false;
            prepared = false;
            Anchor(0);
        }

        void BeginPrepare()
        {
            if (prepared || preparing) return;
            if (clipValue == null) return;
            preparing = true;
            prepareStart = Now;
        }

        /// <summary>Changing the clip stops the player.</summary>
        public VideoClip clip
        {
            get => clipValue;
            set
            {
                if (ReferenceEquals(value, clipValue)) return;
                StopNow();
                clipValue = value;
            }
        }

        public bool isPlaying { get { Sync(); return playing && !paused; } }
        public bool isPaused { get { Sync(); return paused; } }
        public bool isPrepared { get { Sync(); return prepared; } }

        /// <summary>Play position in seconds.</summary>
        public double time
        {
            get { Sync(); return CurrentPos(); }
            set
            {
                Sync();
                double len = clipValue != null ? clipValue.length : 0;
                Anchor(value < 0 ? 0 : value > len ? len : value);
            }
        }

        public long frame
        {
            get => clipValue != null ? (long)Math.Floor(time * clipValue.frameRate) : -1;
            set { if (clipValue != null) time = value / clipValue.frameRate; }
        }

        public ulong frameCount => clipValue != null ? clipValue.frameCount : 0;
        public double length => clipValue != null ? clipValue.length : 0;

        /// <summary>
        /// The picture being shown once prepared: targetTexture in RenderTexture mode, else the
        /// player's own (blank) texture of the clip's size. Null before preparing.
        /// </summary>
        public Texture texture
        {
            get
            {
                Sync();
                if (!prepared || clipValue == null) return null;
                if (renderMode == VideoRenderMode.RenderTexture && targetTexture != null) return targetTexture;
                int w = (int)Math.Max(1u, clipValue.width), h = (int)Math.Max(1u, clipValue.height);
                if (ownTexture == null || ownTexture.width != w || ownTexture.height != h)
                {
                    ownTexture = new RenderTexture(w, h, 0);
                    ownTexture.name = clipValue.name;
                    ownTexture.Create();
                }
                return ownTexture;
            }
        }

        public void Prepare()
        {
            Sync();
            BeginPrepare();
        }

        /// <summary>Starts or resumes playback; the clip is prepared first if needed.</summary>
        public void Play()
        {
            Sync();
            if (clipValue == null) return;
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Cannot Play a disabled VideoPlayer");
                return;
            }
            if (playing && !paused) return;
            double pos = head.Pos;
            playing = true;
            paused = false;
            BeginPrepare();
            Anchor(pos);
        }

        public void Pause()
        {
            Sync();
            if (clipValue == null) return;
            Anchor(CurrentPos());
            playing = true;
            paused = true;
            BeginPrepare();
        }

        public void Stop()
        {
            StopNow();
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            if (source == null) targetAudio.Remove(trackIndex);
            else targetAudio[trackIndex] = source;
        }

        public AudioSource GetTargetAudioSource(ushort trackIndex) =>
            targetAudio.TryGetValue(trackIndex, out var s) ? s : null;

        public void EnableAudioTrack(ushort trackIndex, bool enabled) => audioTrackEnabled[trackIndex] = enabled;

        public bool IsAudioTrackEnabled(ushort trackIndex) =>
            !audioTrackEnabled.TryGetValue(trackIndex, out var e) || e;

        internal override void OnObjectDestroyed()
        {
            StopNow();
            if (ownTexture != null) Destroy(ownTexture);
        }
    }
}
