// Stand-in for Unity: coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// A yielded WaitForFixedUpdate falls to the default case in Coroutine.Step and resumes after
    /// the next frame's Update, unlike Unity, which resumes it right after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal int doneFrame = int.MaxValue;
        public bool isDone => done;
        /// <summary>
        /// Progress here is only 0 or 1, while Unity reports partial progress as a load goes on.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public int priority { get; set; }
        /// <summary>
        /// This flag is stored but never read, so setting it false does not hold a scene load back
        /// as in Unity, where the load stops at 0.9 progress until the flag is set.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else onDone += value; }
            remove { onDone -= value; }
        }
        Action<AsyncOperation> onDone;
        internal void Finish()
        {
            if (done) return;
            done = true;
            var a = onDone; onDone = null;
            try { a?.Invoke(this); } catch (Exception e) { Engine.Report(e); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, Async, Routine }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        Wait wait;
        int waitFrame;
        double until;
        bool eofSkip;
        AsyncOperation op;
        Coroutine other;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        // Runs the routine until it yields something that has to wait.
        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); End(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { End(); return; }
                    continue;
                }
                object y = top.Current;
                waitFrame = Time.frameCount;
                switch (y)
                {
                    case null: wait = Wait.Frame; return;
                    case WaitForSeconds w: wait = Wait.Seconds; until = Engine.ScaledTime + w.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; eofSkip = Engine.InEndOfFrame; return;
                    case AsyncOperation a: wait = Wait.Async; op = a; return;
                    case Coroutine c:
                        if (c.done || c == this) continue;
                        wait = Wait.Routine; other = c; c.waiters.Add(this); return;
                    case IEnumerator e: stack.Push(e); continue;
                    default: wait = Wait.Frame; return;
                }
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.EndOfFrame: return endOfFrame && (waitFrame < Time.frameCount || !eofSkip);
                case Wait.Routine: return !endOfFrame && other.done;
                case Wait.Async: return !endOfFrame && waitFrame < Time.frameCount && op.isDone;
                case Wait.Seconds: return !endOfFrame && waitFrame < Time.frameCount && Engine.ScaledTime >= until - 1e-6;
                default: return !endOfFrame && waitFrame < Time.frameCount;
            }
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.routines.Remove(this);
        }

        void End()
        {
            Stop();
            foreach (var w in waiters.ToArray())
                if (!w.done && w.wait == Wait.Routine && w.other == this) w.Step();
            waiters.Clear();
        }
    }
}
