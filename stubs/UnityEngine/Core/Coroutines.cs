// Stand-in for Unity's coroutines and yield instructions, with the scheduler that resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The host's own scheduler steps these coroutines. Start runs a routine at once to its first
    /// yield. ResumeAll, called after Update, then steps each coroutine that yielded in an earlier
    /// frame once its wait is over, and WaitForSeconds counts on the Time.now clock. A coroutine
    /// keeps nested IEnumerators on its own stack, and one that throws is logged and ended.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Yielded, it runs as a nested coroutine that waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        internal Func<bool> ready;
        internal List<Coroutine> waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        // Runs at once up to the first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object yielded = top.Current;
                co.frame = Time.frameCount;
                co.ready = null;
                switch (yielded)
                {
                    case WaitForSeconds w:
                        double until = Time.now + w.seconds - 1e-6;
                        co.ready = () => Time.now >= until;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        (other.waiters ??= new List<Coroutine>()).Add(co);
                        co.ready = () => false;
                        return;
                    case AsyncOperation op:
                        co.ready = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        // Resumes, after Update, every coroutine that yielded in an earlier frame and whose wait is over.
        internal static void ResumeAll()
        {
            foreach (var co in running.ToArray())
                if (!co.done && co.frame < Time.frameCount && (co.ready == null || co.ready())) Advance(co);
            running.RemoveAll(c => c.done);
        }

        // A finished or stopped coroutine lets those that yielded it go on at once.
        static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            if (co.waiters == null) return;
            foreach (var w in co.waiters.ToArray())
                if (!w.done) Advance(w);
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null) Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in running.ToArray())
                if (co.owner == owner && co.routine == routine) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray())
                if ((object)co.owner == owner) Finish(co);
        }
    }
}
