// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent). Plain replacement, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call set up in a scene or prefab: a method of a target object, called by name.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;

        internal void Invoke(object[] args)
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // A prefab file points the target at an object; the method is then looked for on the object and its components.
            var owners = target is GameObject go ? new Object[] { go }.Concat(go.GetComponents<Component>()) : new[] { target };
            foreach (var owner in owners)
                foreach (var m in owner.GetType().GetMethods(flags))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == args.Length) { m.Invoke(owner, args); return; }
                    if (ps.Length == 0) { m.Invoke(owner, null); return; }
                }
        }
    }

    /// <summary>Common part of UnityEvent: persistent calls plus runtime listeners (delegates).</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Listeners = new List<Delegate>();

        public void RemoveAllListeners() => Listeners.Clear();

        private List<Delegate> Listeners => m_Listeners ??= new List<Delegate>();

        protected void AddDelegate(Delegate d) { if (d != null) Listeners.Add(d); }
        protected void RemoveDelegate(Delegate d) { int i = Listeners.LastIndexOf(d); if (i >= 0) Listeners.RemoveAt(i); }

        protected void InvokeAll(object[] args, Action<Delegate> call)
        {
            foreach (var p in m_PersistentCalls.ToArray()) p.Invoke(args);
            foreach (var d in Listeners.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() => InvokeAll(Array.Empty<object>(), d => ((UnityAction)d)());
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
