// Stand-in for the Unity engine: the player loop. Plain replacement, not Unity's code.
// Host and tests drive it: one Step is one frame of 1/60 s. Messages (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy) are found by name on any Component class, public or not, and a thrown
// exception is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Ticking = new List<Component>();
        static readonly List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        static double s_FixedTime;

        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, DimensionsChange;
            public bool Ticks => Start != null || FixedUpdate != null || Update != null || LateUpdate != null;
        }

        /// <summary>One frame: time, input, Start, FixedUpdate, Update, coroutines and Invokes, LateUpdate, end of frame, Destroy.</summary>
        static readonly List<System.Threading.Tasks.Task> s_PendingIO = new List<System.Threading.Tasks.Task>();

        /// <summary>Work outside the loop (network, files): while some is unfinished, a frame waits up to 1/60 s of real time for it.</summary>
        public static void TrackIO(System.Threading.Tasks.Task task)
        {
            lock (s_PendingIO) s_PendingIO.Add(task);
        }

        static void WaitForIO()
        {
            System.Threading.Tasks.Task[] pending;
            lock (s_PendingIO) { s_PendingIO.RemoveAll(t => t.IsCompleted); pending = s_PendingIO.ToArray(); }
            if (pending.Length > 0) System.Threading.Tasks.Task.WaitAny(pending, 17);
        }

        public static void Step()
        {
            WaitForIO();
            Time.Advance();
            Input.NextFrame();
            RunStarts();
            while (s_FixedTime + Time.FixedStep <= Time.s_Time)
            {
                s_FixedTime += Time.FixedStep;
                Time.s_InFixed = true;
                try { Tick(m => m.FixedUpdate); } finally { Time.s_InFixed = false; }
            }
            Tick(m => m.Update);
            Scheduler.Tick(false);
            Scheduler.TickInvokes();
            Tick(m => m.LateUpdate);
            Scheduler.Tick(true);
            RunDestroys();
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Ticking.RemoveAll(c => c.m_Destroyed);
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Steps until done() is true (checked before each frame); false when maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        /// <summary>The application quits (OnApplicationQuit on every live component), then every live object is
        /// destroyed (with OnDisable/OnDestroy) and Time and Input are reset.</summary>
        public static void Reset()
        {
            foreach (var g in s_Objects.ToArray())
                if (!g.m_Destroyed && !g.m_IsAsset)
                    foreach (var c in g.m_Components.ToArray()) if (c.m_Awoken) Call(c, FindMethod(c.GetType(), "OnApplicationQuit", 0));
            for (int pass = 0; pass < 4 && s_Objects.Count > 0; pass++)
            {
                foreach (var g in s_Objects.ToArray())
                    if (!g.m_Destroyed && g.m_Transform.m_Parent is null && !g.m_IsAsset) DestroyNow(g);
                s_Objects.RemoveAll(g => g.m_Destroyed || g.IsAsset);
            }
            s_Objects.Clear();
            s_Ticking.Clear();
            s_Destroys.Clear();
            Scheduler.Clear();
            s_FixedTime = 0;
            Time.Reset();
            Input.Reset();
        }

        internal static void Register(GameObject g) => s_Objects.Add(g);

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (var g in s_Objects.ToArray())
                if (!g.m_Destroyed && !g.IsAsset) yield return g;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var c in s_Ticking.ToArray())
                {
                    if (c.m_Started || c.m_Destroyed || !c.m_OnEnabled) continue;
                    c.m_Started = any = true;
                    Call(c, For(c.GetType()).Start);
                }
                if (!any) break;
            }
        }

        static void Tick(Func<Messages, MethodInfo> pick)
        {
            foreach (var c in s_Ticking.ToArray())
            {
                if (!c.m_Started || c.m_Destroyed || !c.m_OnEnabled) continue;
                var m = pick(For(c.GetType()));
                if (m != null) Call(c, m);
            }
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 8 && s_Destroys.Count > 0; pass++)
            {
                var due = s_Destroys.FindAll(d => d.due <= Time.s_Time);
                if (due.Count == 0) break;
                s_Destroys.RemoveAll(d => d.due <= Time.s_Time);
                foreach (var d in due) if (!d.obj.m_Destroyed) DestroyNow(d.obj);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) => s_Destroys.Add((obj, Time.s_Time + Math.Max(0f, t)));

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying) return;
            if (obj is GameObject g)
            {
                var tree = new List<GameObject>();
                Gather(g, tree);
                foreach (var x in tree) x.m_Dying = true;
                foreach (var x in tree) foreach (var c in x.m_Components.ToArray()) Sync(c);
                foreach (var x in tree) foreach (var c in x.m_Components.ToArray()) if (c.m_Awoken) Call(c, For(c.GetType()).OnDestroy);
                g.m_Transform.m_Parent?.m_Children.Remove(g.m_Transform);
                foreach (var x in tree)
                {
                    foreach (var c in x.m_Components) Kill(c);
                    x.m_Destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead."); return; }
                c.m_Dying = true;
                Sync(c);
                if (c.m_Awoken) Call(c, For(c.GetType()).OnDestroy);
                c.m_GameObject?.m_Components.Remove(c);
                Kill(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
        }

        static void Gather(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var t in g.m_Transform.m_Children) Gather(t.m_GameObject, into);
        }

        /// <summary>Brings one component's Awake/OnEnable/OnDisable state in line with its object and its enabled flag.</summary>
        internal static void Sync(Component c)
        {
            var g = c.m_GameObject;
            if (c.m_Destroyed || g is null) return;
            bool active = !c.m_Dying && g.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                var msgs = For(c.GetType());
                if (msgs.Ticks) s_Ticking.Add(c);
                Call(c, msgs.Awake);
                if (c.m_Destroyed) return;
                active = !c.m_Dying && g.activeInHierarchy;
            }
            if (!active && c is MonoBehaviour mb && mb.m_Routines > 0) Scheduler.StopAll(mb);
            bool want = active && c.m_Awoken && c.EnabledSelf;
            if (want == c.m_OnEnabled) return;
            c.m_OnEnabled = want;
            var m = For(c.GetType());
            Call(c, want ? m.OnEnable : m.OnDisable);
        }

        internal static void SyncTree(GameObject g)
        {
            if (g is null || g.m_Destroyed) return;
            foreach (var c in g.m_Components.ToArray()) Sync(c);
            foreach (var t in g.m_Transform.m_Children.ToArray()) SyncTree(t.m_GameObject);
        }

        internal static void SendDimensionsChange(GameObject g)
        {
            foreach (var c in g.m_Components.ToArray())
                if (c.m_OnEnabled) Call(c, For(c.GetType()).DimensionsChange);
        }

        static Messages For(Type t)
        {
            if (s_Messages.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                FixedUpdate = FindMethod(t, "FixedUpdate", 0), Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0),
                OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
                DimensionsChange = FindMethod(t, "OnRectTransformDimensionsChange", 0),
            };
            return s_Messages[t] = m;
        }

        /// <summary>The most derived instance method of that name and parameter count, public or not, below Component.</summary>
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) return m;
            return null;
        }

        internal static void Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, args);
                // Any message method that returns an IEnumerator starts as a coroutine here, so an
                // IEnumerator Update would start a new coroutine every frame; Unity allows this
                // for Start but rejects an Update written as a coroutine with a script error.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e) => Debug.LogError(e.ToString());
    }
}
