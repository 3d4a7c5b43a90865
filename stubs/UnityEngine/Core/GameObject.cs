// Stand-in for the Unity engine: GameObject (hierarchy node holding components; active state; prefab assets).
// Plain replacement, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        [ThreadStatic] static bool s_MakeAsset;
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_IsAsset;
        internal bool m_ActiveSelf = true;

        public GameObject() : this(null) { }

        public GameObject(string name)
        {
            this.name = name ?? "New Game Object";
            m_IsAsset = s_MakeAsset;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (!m_IsAsset) Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        /// <summary>
        /// A prefab asset: a GameObject that is not live. Components added to it or to its children get no
        /// Awake/OnEnable/Start/Update; Instantiate of it returns a live copy.
        /// </summary>
        public static GameObject CreatePrefabAsset(string name)
        {
            s_MakeAsset = true;
            try { return new GameObject(name); }
            finally { s_MakeAsset = false; }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for anything
        /// else.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => m_ActiveSelf;

        /// <summary>Active itself and through all parents, and part of the live scene (not a prefab asset).</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t is not null; t = t.m_Parent)
                {
                    var g = t.m_GameObject;
                    if (!g.m_ActiveSelf || g.m_Destroyed || g.m_Dying) return false;
                    if (t.m_Parent is null) return !g.m_IsAsset;
                }
                return false;
            }
        }

        /// <summary>True when this object is (under) a prefab asset or a copy still being built.</summary>
        internal bool IsAsset
        {
            get { var t = m_Transform; while (t.m_Parent is not null) t = t.m_Parent; return t.m_GameObject.m_IsAsset; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.SyncTree(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (type == typeof(RectTransform))
            {
                if (m_Transform is RectTransform existing) return existing;
                var rt = new RectTransform();
                rt.TakeOver(m_Transform);
                m_Components[0] = rt;
                rt.m_GameObject = this;
                m_Transform.m_Destroyed = true;
                m_Transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(this, typeof(T), list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy && !IsAsset) return null;
            return FindInTree(this, type, includeInactive);
        }

        static Component FindInTree(GameObject g, Type type, bool includeInactive)
        {
            var c = g.GetComponent(type);
            if (c is not null) return c;
            foreach (var child in g.m_Transform.m_Children.ToArray())
                if ((includeInactive || child.m_GameObject.m_ActiveSelf) && (c = FindInTree(child.m_GameObject, type, includeInactive)) is not null) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy || IsAsset) CollectTree(this, typeof(T), includeInactive, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        /// <summary>
        /// Searches every object up to the root, whether active or not; Unity's overload without
        /// includeInactive returns only components on active objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t is not null; t = t.m_Parent)
            {
                var c = t.m_GameObject.GetComponent(type);
                if (c is not null) return c;
            }
            return null;
        }

        static void Collect<T>(GameObject g, Type type, List<T> list)
        {
            foreach (var c in g.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add((T)(object)c);
        }

        static void CollectTree<T>(GameObject g, Type type, bool includeInactive, List<T> list)
        {
            Collect(g, type, list);
            foreach (var child in g.m_Transform.m_Children.ToArray())
                if (includeInactive || child.m_GameObject.m_ActiveSelf) CollectTree(child.m_GameObject, type, includeInactive, list);
        }
    }
}
