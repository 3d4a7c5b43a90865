// Stand-in for the Unity engine: coroutines and what they can wait on (YieldInstruction, Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil, WaitWhile, CustomYieldInstruction, AsyncOperation) and the
// Invoke timers. Plain replacement, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Waits while keepWaiting is true; checked once a frame after Update.</summary>
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Real + waitTime;
                if (Time.s_Real < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>A started coroutine; yielding it waits until it has finished.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_ResumeAt;
        internal int m_ReadyFrame;
        internal bool m_Done;
        internal Coroutine() { }
    }

    /// <summary>An operation that completes later; yielding it waits until isDone. Subclasses call Complete.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_Done;
        public float progress => m_Done ? 1f : m_Progress;
        /// <summary>
        /// Stored only, and nothing in this class reads it; in Unity, setting it false on a scene
        /// load holds progress at 0.9 and isDone at false until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Called when the operation completes (at once when added after it has).</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        protected internal void SetProgress(float value) => m_Progress = value;

        protected internal void Complete()
        {
            if (m_Done) return;
            m_Done = true;
            var c = m_Completed;
            m_Completed = null;
            c?.Invoke(this);
        }
    }

    static class Scheduler
    {
        sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static bool s_InEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Root = routine };
            co.m_Stack.Push(routine);
            owner.m_Routines++;
            s_Routines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the routine until it waits on something or ends; nested enumerators run inside it.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_ReadyFrame = y is WaitForEndOfFrame && !s_InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                if (y is WaitForSeconds w) co.m_ResumeAt = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_Done || Time.frameCount < co.m_ReadyFrame) return false;
            if (co.m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= co.m_ResumeAt;
                case Coroutine c: return c.m_Done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            s_InEndOfFrame = endOfFrame;
            try
            {
                foreach (var co in s_Routines.ToArray())
                {
                    if (!co.m_Done && co.m_Owner.m_Destroyed) Finish(co);
                    else if (Ready(co, endOfFrame)) Advance(co);
                }
            }
            finally { s_InEndOfFrame = false; }
            s_Routines.RemoveAll(c => c.m_Done);
        }

        static void Finish(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_Owner.m_Routines--;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine, IEnumerator root, string method)
        {
            foreach (var co in s_Routines.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && (ReferenceEquals(co, routine) || (root != null && co.m_Root == root) || (method != null && co.m_Method == method)))
                    Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Routines == 0) return;
            foreach (var co in s_Routines.ToArray()) if (ReferenceEquals(co.m_Owner, owner)) Finish(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            s_Timers.Add(new Timer { owner = owner, method = method, due = Time.s_Time + time, repeat = repeat });

        internal static void TickInvokes()
        {
            foreach (var t in s_Timers.ToArray())
            {
                if (!s_Timers.Contains(t) || t.due > Time.s_Time) continue;
                if (t.repeat > 0f && !t.owner.m_Destroyed) t.due += t.repeat; else s_Timers.Remove(t);
                if (!t.owner.m_Destroyed) Engine.Call(t.owner, Engine.FindMethod(t.owner.GetType(), t.method, 0));
            }
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            s_Timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            s_Timers.Exists(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));

        internal static void Clear()
        {
            foreach (var co in s_Routines) co.m_Done = true;
            s_Routines.Clear();
            s_Timers.Clear();
        }
    }
}
