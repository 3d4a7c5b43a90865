// Stand-in for the Unity engine: what Object.Instantiate does. Plain replacement, not Unity's code.
// A GameObject is copied with its whole tree; each component gets the values of its serialized fields (public or
// [SerializeField] fields of a serializable type; for the engine's own classes every such field), lists, arrays
// and serializable classes copied deeply, and references into the copied tree pointed at the copies. The copy
// goes live (Awake/OnEnable) only once it is complete. Any other asset is copied member by member.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.m_Id = ++s_NextId;
            o.m_Destroyed = o.m_Dying = false;
            return o;
        }
    }

    public partial class Transform
    {
        internal virtual void CopyFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition; m_LocalRotation = src.m_LocalRotation; m_LocalScale = src.m_LocalScale;
        }
    }

    public sealed partial class RectTransform
    {
        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            var r = (RectTransform)src;
            m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_Pivot = r.m_Pivot;
            m_AnchoredPosition = r.m_AnchoredPosition; m_SizeDelta = r.m_SizeDelta;
        }
    }

    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>(), s_Plain = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place = null)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src is null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            var root = CopyTree(src, null, map, made);
            root.name = src.name + "(Clone)";
            foreach (var kv in map)
            {
                if (kv.Key is Behaviour b) ((Behaviour)kv.Value).m_Enabled = b.m_Enabled;
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
            }

            var t = root.m_Transform;
            if (parent is not null)
            {
                t.SetParent(parent, false);
                if (worldStays) { t.position = src.m_Transform.position; t.rotation = src.m_Transform.rotation; }
            }
            place?.Invoke(t);
            root.m_IsAsset = false;
            if (!root.IsAsset)
            {
                foreach (var g in made) Engine.Register(g);
                Engine.SyncTree(root);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var g = GameObject.CreatePrefabAsset(src.name);
            g.m_IsAsset = parent is null;
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.layer = src.layer;
            g.hideFlags = src.hideFlags;
            made.Add(g);
            map[src] = g;
            if (src.m_Transform is RectTransform) g.AddComponent(typeof(RectTransform));
            g.m_Transform.CopyFrom(src.m_Transform);
            map[src.m_Transform] = g.m_Transform;
            if (parent is not null)
            {
                g.m_Transform.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(g.m_Transform);
            }
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var child in src.m_Transform.m_Children.ToArray()) CopyTree(child.m_GameObject, g, map, made);
            return g;
        }

        static Object CloneAsset(Object original)
        {
            var copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            for (var t = copy.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var v = f.GetValue(copy);
                    // Arrays and one- or two-argument generic collections get a new container that
                    // still shares its elements with the original, and every other reference
                    // field, nested serializable class instances included, is shared outright;
                    // Unity copies assets through serialization, so nested instances would be
                    // separate there.
                    if (v is Array a) f.SetValue(copy, a.Clone());
                    else if (v is ICollection && v.GetType() is { IsGenericType: true } vt && vt.GetGenericArguments() is { Length: 1 or 2 } args)
                    {
                        var from = (args.Length == 1 ? typeof(IEnumerable<>) : typeof(IDictionary<,>)).MakeGenericType(args);
                        if (vt.GetConstructor(new[] { from }) is ConstructorInfo ctor) f.SetValue(copy, ctor.Invoke(new[] { v }));
                    }
                }
            return copy;
        }

        /// <summary>Serialized fields of the type and its bases, below the engine's own base classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var list)) return list;
            var found = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.DeclaringType.Assembly != s_Engine && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializable(f.FieldType)) found.Add(f);
                }
            return s_Fields[type] = found.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (s_Serializable.TryGetValue(t, out var ok)) return ok;
            s_Serializable[t] = false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) ok = true;
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract && t.Assembly != s_Engine) ok = false;
            else if (t.IsArray) ok = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) ok = IsElement(t.GetGenericArguments()[0]);
            else if (t.Assembly == s_Engine) ok = true;
            else if (t.IsGenericType || (t.Namespace ?? "").StartsWith("System")) ok = false;
            else ok = t.IsDefined(typeof(SerializableAttribute), false);
            return s_Serializable[t] = ok;
        }

        /// <summary>A fresh instance: through the parameterless constructor when there is one.</summary>
        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsElement(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);

        /// <summary>Value types holding nothing but numbers copy as they are.</summary>
        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            if (s_Plain.TryGetValue(t, out var ok)) return ok;
            s_Plain[t] = true;
            ok = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!IsPlain(f.FieldType)) { ok = false; break; }
            return s_Plain[t] = ok;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, Convert(f.GetValue(src), map, depth));
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Convert(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives a null field
            // of a serializable class a fresh default instance, so code that relies on that sees
            // null here.
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            var t = v.GetType();
            if (IsPlain(t)) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Convert(a.GetValue(i), map, depth), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var r = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var e in src) r.Add(Convert(e, map, depth));
                return r;
            }
            if (depth > 8 || !IsSerializable(t)) return t.IsValueType ? v : null;
            object copy = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
