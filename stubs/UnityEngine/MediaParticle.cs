// Stand-in for Unity: ParticleSystem (its settings and play state; no particles are simulated).
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>
    /// A particle emitter. Its module properties (main, emission) are structs that hold the
    /// system, so setting a value on a copy changes the system, as in Unity.
    /// </summary>
    public class ParticleSystem : Component
    {
        /// <summary>A value that is a constant or a random pick between two constants.</summary>
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode curveMode;
            float min, max;

            public MinMaxCurve(float constant)
            {
                curveMode = ParticleSystemCurveMode.Constant;
                min = constant; max = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                curveMode = ParticleSystemCurveMode.TwoConstants;
                this.min = min; this.max = max;
            }

            public ParticleSystemCurveMode mode { get => curveMode; set => curveMode = value; }
            /// <summary>
            /// Setting constant writes both min and max in this stub, while in Unity it sets
            /// constantMax only and leaves constantMin as it was.
            /// </summary>
            public float constant { get => max; set { max = value; min = value; } }
            public float constantMin { get => min; set => min = value; }
            public float constantMax { get => max; set => max = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
            public float rateOverTimeMultiplier
            {
                get => ps.rateOverTime.mode == ParticleSystemCurveMode.Constant ? ps.rateOverTime.constant : ps.rateOverTime.constantMax;
                set { var c = ps.rateOverTime; c.constant = value; ps.rateOverTime = c; }
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get => ps.durationValue; set => ps.durationValue = value; }
            public bool loop { get => ps.loopValue; set => ps.loopValue = value; }
            public bool playOnAwake { get => ps.playOnAwakeValue; set => ps.playOnAwakeValue = value; }
            public int maxParticles { get => ps.maxParticlesValue; set => ps.maxParticlesValue = Math.Max(0, value); }
            public MinMaxCurve startLifetime { get => ps.startLifetimeValue; set => ps.startLifetimeValue = value; }
            public MinMaxCurve startSpeed { get => ps.startSpeedValue; set => ps.startSpeedValue = value; }
            public MinMaxCurve startSize { get => ps.startSizeValue; set => ps.startSizeValue = value; }
        }

        // Settings; plain fields so that Instantiate copies them.
        internal bool emissionEnabled = true;
        internal MinMaxCurve rateOverTime = new MinMaxCurve(10f);
        internal float durationValue = 5f;
        internal bool loopValue = true;
        internal bool playOnAwakeValue = true;
        internal int maxParticlesValue = 1000;
        internal MinMaxCurve startLifetimeValue = new MinMaxCurve(5f);
        internal MinMaxCurve startSpeedValue = new MinMaxCurve(5f);
        internal MinMaxCurve startSizeValue = new MinMaxCurve(1f);

        // A system that plays on awake is playing from the start.
        bool playing = true;
        bool paused;

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;

        // Runs when the object is created in the scene; a system that does not play on awake waits for Play.
        void Awake()
        {
            if (!playOnAwakeValue) { playing = false; paused = false; }
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true;
            paused = false;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>
        /// The stop behavior changes nothing here beyond being passed on to child systems.
        /// isPlaying turns false at once, whereas in Unity a system stopped with StopEmitting keeps
        /// reporting isPlaying until its live particles have died.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false;
            paused = false;
            if (withChildren) ForChildren(p => p.Stop(false, stopBehavior));
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            if (playing) paused = true;
            if (withChildren) ForChildren(p => p.Pause(false));
        }

        void ForChildren(Action<ParticleSystem> act)
        {
            if (gameObject == null) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(p, this)) act(p);
        }
    }
}
