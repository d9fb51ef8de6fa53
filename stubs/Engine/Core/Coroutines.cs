// Stand-in for the engine's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitUntil, AsyncOperation, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done, endOfFrame;
        internal object waitFor;
        internal double resumeAt;
        internal int lastFrame = -1;
        internal Coroutine child;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Coroutines.Advance has no case for this type, so a coroutine yielding it resumes on the next
    /// frame after Update, not after the next FixedUpdate as in Unity.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Time.realtime + time; }
        public override bool keepWaiting => Time.realtime + 1e-5 < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        bool doneFlag;
        public bool isDone => doneFlag;
        static readonly List<(AsyncOperation op, Func<bool> done)> watched = new List<(AsyncOperation, Func<bool>)>();

        // Stand-ins in this assembly finish an operation with SetDone, or with FinishWhen(condition), which the loop
        // checks at the start of every frame (so a request done on another thread completes on the main loop).
        internal void FinishWhen(Func<bool> done) => watched.Add((this, done));
        internal static void Poll()
        {
            foreach (var w in watched.ToArray())
            {
                bool done;
                try { done = w.done(); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (!done) continue;
                watched.Remove(w);
                w.op.SetDone();
            }
        }
        internal static void ClearWatched() => watched.Clear();

        internal void SetDone()
        {
            if (doneFlag) return;
            doneFlag = true;
        }
    }
}

namespace UnityEngine.Host
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null || owner == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.waitFor = null; co.endOfFrame = false; co.resumeAt = 0;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e, co.owner); more = false; }
            if (!more || co.done)
            {
                Finish(co);
                // Coroutines waiting for this one go on in the same frame, as in the engine.
                foreach (var waiting in running.FindAll(c => c.waitFor == co))
                    if (waiting.owner != null && waiting.owner.gameObject.activeInHierarchy) Advance(waiting);
                return;
            }
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.resumeAt = Time.gameTime + w.seconds; break;
                case WaitForEndOfFrame _: co.endOfFrame = true; break;
                case CustomYieldInstruction c: co.waitFor = c; break;
                case Coroutine c: co.waitFor = c; break;
                case AsyncOperation op: co.waitFor = op; break;
                case IEnumerator e:
                    co.child = Start(co.owner, e, null);
                    co.waitFor = co.child;
                    break;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            if (co.child != null && !co.child.done) Finish(co.child);
        }

        static bool Ready(Coroutine co, bool endPhase)
        {
            if (co.endOfFrame) return endPhase;
            if (endPhase || co.lastFrame == Time.frameCount) return false;
            if (co.resumeAt > 0 && Time.gameTime + 1e-5 < co.resumeAt) return false;
            switch (co.waitFor)
            {
                case Coroutine c: return c.done;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
            }
            return true;
        }

        // Resumes every coroutine whose wait is over (endPhase: those waiting for the end of the frame).
        internal static void Run(bool endPhase)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                bool ready;
                try { ready = Ready(co, endPhase); }
                catch (Exception e) { Debug.LogException(e, co.owner); Finish(co); continue; }
                if (ready) Advance(co);
            }
        }

        internal static void Stop(Coroutine co) { if (co != null && !co.done) Finish(co); }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine) =>
            running.FindAll(c => c.owner == owner && c.routine == routine).ForEach(Finish);
        internal static void Stop(MonoBehaviour owner, string method) =>
            running.FindAll(c => c.owner == owner && c.method == method).ForEach(Finish);
        internal static void StopAll(MonoBehaviour owner) =>
            running.FindAll(c => ReferenceEquals(c.owner, owner)).ForEach(Finish);
        internal static void StopAll(GameObject go) =>
            running.FindAll(c => ReferenceEquals(c.owner.gameObject, go)).ForEach(Finish);
        internal static void Clear() => running.Clear();
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string method; public double at; public float rate; }
        static readonly List<Entry> list = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate) =>
            list.Add(new Entry { owner = owner, method = method, at = Time.gameTime + Math.Max(0f, time), rate = rate });
        internal static void Cancel(MonoBehaviour owner, string method) =>
            list.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        internal static bool Has(MonoBehaviour owner, string method) =>
            list.Exists(e => ReferenceEquals(e.owner, owner) && e.method == method);
        internal static void Clear() => list.Clear();

        internal static void Run()
        {
            foreach (var e in list.ToArray())
            {
                if (!list.Contains(e) || Time.gameTime + 1e-5 < e.at) continue;
                if (e.owner == null) { list.Remove(e); continue; }
                if (e.rate > 0) e.at += e.rate; else list.Remove(e);
                if (e.owner.gameObject.activeInHierarchy) Messages.Send(e.owner, e.method, null);
            }
        }
    }
}
