// Stand-in for Unity: the clock and bookkeeping behind sound and video playback (there is no device).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Something whose playback state follows the media clock (AudioSource, VideoPlayer).
    internal interface IMediaClocked
    {
        // Brings the state up to the clock's now: advances time, ends or loops, raises events.
        void MediaSync();
    }

    // A player's position: where it stood at the clock reading of its last change, so the
    // current position follows from the clock (AudioSource, VideoPlayer).
    internal struct PlayHead
    {
        double time;    // clock reading when the position was Pos
        public double Pos { get; private set; }

        public void Set(double pos)
        {
            Pos = pos;
            time = MediaClock.Now;
        }

        public double At(bool running, float rate)
        {
            if (!running) return Pos;
            double now = MediaClock.Now;
            if (now < time) return Pos;
            return Pos + (now - time) * Math.Max(0f, rate);
        }
    }

    /// <summary>
    /// Playback time is computed from the game clock (Time.time): a player remembers the clock
    /// reading and position at its last change, so reading isPlaying or time is always current
    /// even if nobody ticks. The engine calls MediaTick once a frame so that players raise their
    /// events (VideoPlayer.loopPointReached) on time without being read; VideoPlayer also does
    /// this from its own Update.
    /// </summary>
    public static class MediaClock
    {
        static readonly List<WeakReference<IMediaClocked>> players = new List<WeakReference<IMediaClocked>>();
        static readonly List<Action> resetActions = new List<Action>();
        static bool hooked;

        static MediaClock()
        {
            HookHostReset();
        }

        /// <summary>Seconds on the media clock: the game clock.</summary>
        public static double Now => Time.time;

        internal static void Register(IMediaClocked player)
        {
            lock (players)
            {
                // Drop collected entries now and then so the list does not grow without bound.
                if (players.Count >= 64 && (players.Count & 63) == 0)
                    players.RemoveAll(w => !w.TryGetTarget(out var p) || IsGone(p));
                players.Add(new WeakReference<IMediaClocked>(player));
            }
        }

        /// <summary>Registers an action that clears media static state on a host reset.</summary>
        internal static void OnReset(Action action)
        {
            lock (resetActions) resetActions.Add(action);
        }

        /// <summary>
        /// Brings every live player up to date (raising their end-of-clip events). dt is not
        /// needed: time comes from the game clock; it is accepted so a host can pass its frame time.
        /// </summary>
        public static void MediaTick(float dt)
        {
            List<IMediaClocked> live = new List<IMediaClocked>();
            lock (players)
            {
                players.RemoveAll(w => !w.TryGetTarget(out var p) || IsGone(p));
                foreach (var w in players)
                    if (w.TryGetTarget(out var p)) live.Add(p);
            }
            foreach (var p in live)
            {
                if (IsGone(p)) continue;
                try { p.MediaSync(); }
                catch (Exception e) { Debug.Log(e.ToString()); }
            }
        }

        /// <summary>Clears all media static state (play log, registries, default assets).</summary>
        public static void ResetStatics()
        {
            lock (players) players.Clear();
            Action[] acts;
            lock (resetActions) acts = resetActions.ToArray();
            foreach (var a in acts) a();
        }

        static bool IsGone(IMediaClocked p) => p is Object o && o == null;

        // Host.Reset (a fresh start of the engine) clears the media statics too.
        static void HookHostReset()
        {
            if (hooked) return;
            hooked = true;
            Host.OnReset += ResetStatics;
        }
    }
}
