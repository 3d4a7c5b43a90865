// Stand-in for the Unity engine: the loader of plain asset files behind Resources and AssetBundle.
// Plain replacement, not Unity's code.
//
// A prefab file (<path>.prefab) is plain text, one statement a line; '#' starts a comment line.
//   component Full.Or.Short.TypeName     add a component (type looked up in all loaded assemblies)
//   child A/B                            make the child path A/B (a path with spaces goes in quotes)
//   child A/B <statement>                apply any statement below to the child A/B instead of the root
//   active false                         SetActive on the object
//   field Type.member = @Res/Path        point a field (or writable property) at another asset loaded
//                                        through Resources (a GameObject, or the field's component
//                                        type found on that prefab's root, or an asset of that type)
//   field Type.member = A/B              point it at the object A/B of this prefab ('.' = the root)
//   field Type.member = @X, A/B, ...     a list of references fills an array or List field
//   set Type.member = value              a string, number, bool or enum value; a|b|c for an array/List
//   array Type.member 3                  give an array or List field that many (empty) elements
//   set Type.member[i].field = value     (or field ...) a member of the i-th element of an array or List field
//   set Type.member.field = value        (or field ...) a member of a [Serializable] class held in a field
//                                        (also Type.member.list[i].field, e.g. a Button's onClick persistent call:
//                                        Button.m_OnClick.m_PersistentCalls[0].methodName)
// Type is the component's type name on that object. An .asset file is a ScriptableObject: its first
// statement is `type Full.TypeName`, then field/set/array lines name that type. An .anim file is an
// AnimationClip whose set lines give what Unity's clip asset holds, e.g. `set AnimationClip.m_Length = 2`
// and `set AnimationClip.wrapMode = Loop` (an empty one is a clip of no length).
// Afterwards every serialized field (public, or [SerializeField]; declared in a game or plugin type)
// still null is filled as Unity's deserializer leaves it: a GameObject or component type gets a fresh
// child object named after the field carrying that type (recursively, to a depth limit, never a type
// already being filled on the same path); an asset type (Sprite, Texture2D, Material, AudioClip,
// Font, ...) gets a blank placeholder named after the field, a ScriptableObject type a blank instance
// filled by the same rules; strings become "", arrays and Lists empty, [Serializable] classes new
// instances (filled by the same rules); null elements of arrays and Lists are filled too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PlainAssets
    {
        const int MaxDepth = 3;
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly string[] textExts = { ".txt", ".bytes", ".json", ".csv" };

        public static bool IsText(string ext) => textExts.Contains(ext.ToLowerInvariant());

        public static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var t)) return t;
                var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
                }).ToList();
                t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.FullName == "UnityEngine." + name) ?? all.FirstOrDefault(x => x.Name == name);
                return types[name] = t;
            }
        }

        /// <summary>The type an entry holds when no type is asked for, from its extension.</summary>
        public static Type NaturalType(string ext)
        {
            switch (ext.ToLowerInvariant())
            {
                case ".prefab": return typeof(GameObject);
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": return typeof(Texture2D);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".mat": return typeof(Material);
                case ".anim": return typeof(AnimationClip);
                case ".ttf": case ".otf": return typeof(Font);
                default: return typeof(TextAsset);
            }
        }

        /// <summary>An asset type that may stand as a blank placeholder (art, not data).</summary>
        public static bool IsPlaceholderType(Type t) =>
            t != null && typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object) && t != typeof(GameObject)
            && !typeof(Component).IsAssignableFrom(t) && !typeof(TextAsset).IsAssignableFrom(t)
            && !typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(AssetBundle).IsAssignableFrom(t)
            && !typeof(AssetBundleManifest).IsAssignableFrom(t);

        public static Object Placeholder(Type t, string name)
        {
            try
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            catch (Exception e) when (e is MissingMethodException || e is TargetInvocationException || e is MemberAccessException)
            {
                return null;
            }
        }

        /// <summary>Makes the object an entry holds. load resolves '@' references.</summary>
        public static Object Build(string name, string ext, byte[] bytes, Type requested, Func<string, Type, Object> load, Action<Object> register)
        {
            if (ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase))
                return BuildPrefab(name, Lines(bytes), load, register);
            if (ext.Equals(".asset", StringComparison.OrdinalIgnoreCase))
                return BuildScriptable(name, Lines(bytes), load, register);
            if (ext.Equals(".anim", StringComparison.OrdinalIgnoreCase) && (requested == null || requested.IsAssignableFrom(typeof(AnimationClip))))
                return BuildClip(name, Lines(bytes), load, register);
            var natural = NaturalType(ext);
            if (natural == typeof(TextAsset)) return new TextAsset(bytes) { name = name };
            var t = requested != null && IsPlaceholderType(requested) ? requested : natural;
            return Placeholder(t, name);
        }

        /// <summary>The object as the requested type (a prefab gives its root's component).</summary>
        public static Object As(Object o, Type type)
        {
            if (o == null || type == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return IsPlaceholderType(type) && !(o is GameObject) ? Placeholder(type, o.name) : null;
        }

        static IEnumerable<string> Lines(byte[] bytes) =>
            Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#');

        static GameObject BuildPrefab(string name, IEnumerable<string> lines, Func<string, Type, Object> load, Action<Object> register)
        {
            var root = GameObject.CreatePrefabAsset(name);
            var statements = new List<(GameObject node, string word, string arg)>();
            foreach (var line in lines)
            {
                var node = root;
                var rest = line;
                if (rest.StartsWith("child ", StringComparison.Ordinal))
                {
                    rest = rest.Substring(6).TrimStart();
                    string path;
                    if (rest.StartsWith("\""))
                    {
                        int q = rest.IndexOf('"', 1);
                        path = rest.Substring(1, q - 1);
                        rest = rest.Substring(q + 1).Trim();
                    }
                    else
                    {
                        int sp = rest.IndexOf(' ');
                        path = sp < 0 ? rest : rest.Substring(0, sp);
                        rest = sp < 0 ? "" : rest.Substring(sp + 1).Trim();
                    }
                    node = Node(root, path, true);
                    if (rest.Length == 0) continue;
                }
                int s = rest.IndexOf(' ');
                var word = s < 0 ? rest : rest.Substring(0, s);
                var arg = s < 0 ? "" : rest.Substring(s + 1).Trim();
                if (word == "component")
                {
                    var t = FindType(arg);
                    if (t == null) Debug.LogWarning("[Resources] unknown component type " + arg + " in " + name);
                    else if (node.GetComponent(t) == null) node.AddComponent(t);
                }
                else statements.Add((node, word, arg));
            }
            register(root);
            foreach (var (node, word, arg) in statements)
            {
                if (word == "active") node.SetActive(bool.Parse(arg));
                else Apply(node, word, arg, name, root, load);
            }
            FillTree(root);
            return root;
        }

        static ScriptableObject BuildScriptable(string name, IEnumerable<string> lines, Func<string, Type, Object> load, Action<Object> register)
        {
            ScriptableObject asset = null;
            foreach (var line in lines)
            {
                int s = line.IndexOf(' ');
                var word = s < 0 ? line : line.Substring(0, s);
                var arg = s < 0 ? "" : line.Substring(s + 1).Trim();
                if (asset == null)
                {
                    var t = word == "type" ? FindType(arg) : null;
                    if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t))
                    {
                        Debug.LogWarning("[Resources] " + name + ".asset does not start with a known ScriptableObject type");
                        return null;
                    }
                    asset = (ScriptableObject)Activator.CreateInstance(t, true);
                    asset.name = name;
                    register(asset);
                }
                else Apply(asset, word, arg, name, null, load);
            }
            if (asset == null) return null;
            Fill(asset, null, 0, new HashSet<Type> { asset.GetType() });
            Engine.Call(asset, Engine.FindMethod(asset.GetType(), "Awake", 0));
            Engine.Call(asset, Engine.FindMethod(asset.GetType(), "OnEnable", 0));
            return asset;
        }

        static AnimationClip BuildClip(string name, IEnumerable<string> lines, Func<string, Type, Object> load, Action<Object> register)
        {
            var clip = new AnimationClip { name = name };
            register(clip);
            foreach (var line in lines)
            {
                int s = line.IndexOf(' ');
                Apply(clip, s < 0 ? line : line.Substring(0, s), s < 0 ? "" : line.Substring(s + 1).Trim(), name, null, load);
            }
            return clip;
        }

        static GameObject Node(GameObject root, string path, bool create)
        {
            var node = root;
            if (path == "." || path.Length == 0) return node;
            foreach (var part in path.Split('/'))
            {
                var found = node.transform.Find(part);
                if (found == null)
                {
                    if (!create) return null;
                    var child = GameObject.CreatePrefabAsset(part);
                    child.transform.SetParent(node.transform, false);
                    node = child;
                }
                else node = found.gameObject;
            }
            return node;
        }

        static void Apply(object holder, string word, string arg, string file, GameObject root, Func<string, Type, Object> load)
        {
            int eq = arg.IndexOf('=');
            int open = arg.IndexOf('['), close = arg.IndexOf("].", StringComparison.Ordinal);
            string head = open > 0 ? arg.Substring(0, open).Trim() : "";
            // Type.member.list[i].field (a list inside a [Serializable] member) is left to the member's branch below.
            if (word != "array" && open > 0 && close > open && (eq < 0 || close < eq) && head.LastIndexOf('.') > 0 && FindType(head.Substring(0, head.LastIndexOf('.'))) != null)
            {
                // Type.member[i].field: the field of the i-th element of an array or List field (made if empty).
                var owner = arg.Substring(0, open).Trim();
                int d = owner.LastIndexOf('.');
                var ot = d > 0 ? FindType(owner.Substring(0, d)) : null;
                object comp = ot == null ? null : holder is GameObject g ? g.GetComponent(ot) : ot.IsInstanceOfType(holder) ? holder : null;
                var om = comp == null ? null : Member(comp.GetType(), owner.Substring(d + 1));
                var seq = om == null ? null : (om is FieldInfo of ? of.GetValue(comp) : ((PropertyInfo)om).GetValue(comp)) as IList;
                int i = int.Parse(arg.Substring(open + 1, close - open - 1), CultureInfo.InvariantCulture);
                if (seq == null || i >= seq.Count)
                {
                    Debug.LogWarning("[Resources] cannot apply '" + word + " " + arg + "' in " + file);
                    return;
                }
                var elem = seq[i] ?? Activator.CreateInstance(ElementType(seq.GetType()), true);
                Apply(elem, word, elem.GetType().FullName + "." + arg.Substring(close + 2), file, root, load);
                seq[i] = elem;
                return;
            }
            var spec = word == "array" ? arg.Substring(0, Math.Max(arg.LastIndexOf(' '), 0)).Trim() : eq < 0 ? arg : arg.Substring(0, eq).Trim();
            int dot = spec.LastIndexOf('.');
            object target = null;
            if (dot > 0)
            {
                var t = FindType(spec.Substring(0, dot));
                if (holder is GameObject go) target = t == null ? null : go.GetComponent(t);
                else if (t != null && t.IsInstanceOfType(holder)) target = holder;
            }
            if (target == null && dot > 0 && spec.IndexOf('.') < dot)
            {
                // Type.member.field: the field of a [Serializable] member (made if null).
                int d = spec.IndexOf('.'), d2 = spec.IndexOf('.', d + 1);
                var ot = FindType(spec.Substring(0, d));
                object comp = ot == null ? null : holder is GameObject g ? g.GetComponent(ot) : ot.IsInstanceOfType(holder) ? holder : null;
                var om = comp == null ? null : Member(comp.GetType(), spec.Substring(d + 1, d2 - d - 1));
                if (om != null)
                {
                    var sub = (om is FieldInfo of ? of.GetValue(comp) : ((PropertyInfo)om).GetValue(comp)) ?? Activator.CreateInstance(MemberType(om), true);
                    Apply(sub, word, sub.GetType().Name + arg.Substring(d2), file, root, load);
                    SetValue(om, comp, sub);
                    return;
                }
            }
            var member = dot > 0 ? spec.Substring(dot + 1) : spec;
            var m = target == null ? null : Member(target.GetType(), member);
            if (m == null || (word != "array" && eq < 0))
            {
                Debug.LogWarning("[Resources] cannot apply '" + word + " " + arg + "' in " + file);
                return;
            }
            var type = MemberType(m);
            var value = eq < 0 ? "" : arg.Substring(eq + 1).Trim();
            object v;
            if (word == "array")
            {
                int n = int.Parse(arg.Substring(arg.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture);
                v = MakeSequence(type, n, null);
            }
            else if (word == "field")
            {
                var elem = ElementType(type);
                var refs = value.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0)
                    .Select(x => Reference(x, elem ?? type, root, load)).ToList();
                v = elem != null ? MakeSequence(type, refs.Count, refs) : refs.FirstOrDefault();
            }
            else if (word == "set")
            {
                var elem = ElementType(type);
                if (elem != null)
                {
                    var parts = value.Split('|').Select(x => Scalar(x.Trim(), elem)).ToList();
                    v = MakeSequence(type, parts.Count, parts);
                }
                else v = Scalar(value, type);
            }
            else
            {
                Debug.LogWarning("[Resources] unknown statement '" + word + "' in " + file);
                return;
            }
            SetValue(m, target, v);
        }

        static Object Reference(string text, Type type, GameObject root, Func<string, Type, Object> load)
        {
            if (text.StartsWith("@")) return As(load(text.Substring(1), type), type);
            var node = root == null ? null : Node(root, text, false);
            if (node == null) return null;
            if (type == typeof(GameObject) || type == typeof(Object)) return node;
            return typeof(Component).IsAssignableFrom(type) ? node.GetComponent(type) : null;
        }

        static object Scalar(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }

        static MemberInfo Member(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
                if (f != null) return f;
                var p = t.GetProperty(name, Inst | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static Type MemberType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;

        static void SetValue(MemberInfo m, object target, object v)
        {
            if (m is FieldInfo f) f.SetValue(target, v);
            else ((PropertyInfo)m).SetValue(target, v);
        }

        static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object MakeSequence(Type type, int n, IList items)
        {
            var elem = ElementType(type);
            if (elem == null) return null;
            if (type.IsArray)
            {
                var a = Array.CreateInstance(elem, n);
                for (int i = 0; items != null && i < n; i++) a.SetValue(items[i], i);
                return a;
            }
            var list = (IList)Activator.CreateInstance(type);
            for (int i = 0; i < n; i++) list.Add(items != null ? items[i] : elem.IsValueType ? Activator.CreateInstance(elem) : null);
            return list;
        }

        // ---- filling null serialized references ----

        static void FillTree(GameObject root)
        {
            var all = new List<Component>();
            void Walk(Transform t)
            {
                all.AddRange(t.gameObject.GetComponents<Component>());
                for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i));
            }
            Walk(root.transform);
            foreach (var c in all) Fill(c, c.gameObject, 0, new HashSet<Type> { c.GetType() });
        }

        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            var engine = typeof(Object).Assembly;
            for (; t != null && t != typeof(object) && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System")
            && t.GetConstructor(Inst, null, Type.EmptyTypes, null) != null;

        static bool IsSerializableType(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)
            || (t.IsValueType && !t.IsGenericType);

        static void Fill(object target, GameObject owner, int depth, HashSet<Type> path)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var ft = f.FieldType;
                var v = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((v as Object) == null) f.SetValue(target, Make(ft, f.Name, owner, depth, path));
                }
                else if (ft == typeof(string))
                {
                    if (v == null) f.SetValue(target, "");
                }
                else if (ElementType(ft) is Type elem)
                {
                    if (!IsSerializableType(elem)) continue;
                    if (v == null) f.SetValue(target, v = MakeSequence(ft, 0, null));
                    var list = (IList)v;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (typeof(Object).IsAssignableFrom(elem))
                        {
                            if ((list[i] as Object) == null) list[i] = Make(elem, f.Name + i, owner, depth, path);
                        }
                        else if (IsSerializableClass(elem) && depth < MaxDepth && !path.Contains(elem))
                            list[i] = FillClass(list[i] ?? Activator.CreateInstance(elem, true), owner, depth, path);
                    }
                }
                else if (IsSerializableClass(ft) && depth < MaxDepth && !path.Contains(ft))
                {
                    if (v == null) v = Activator.CreateInstance(ft, true);
                    f.SetValue(target, FillClass(v, owner, depth, path));
                }
            }
        }

        static object FillClass(object v, GameObject owner, int depth, HashSet<Type> path)
        {
            var t = v.GetType();
            path.Add(t);
            Fill(v, owner, depth + 1, path);
            path.Remove(t);
            return v;
        }

        static Object Make(Type t, string name, GameObject owner, int depth, HashSet<Type> path)
        {
            if (IsPlaceholderType(t)) return Placeholder(t, name);
            if (depth >= MaxDepth || path.Contains(t)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(ScriptableObject))
            {
                var so = Placeholder(t, name);
                if (so != null) FillClass(so, null, depth, path);
                return so;
            }
            if (owner == null) return null;
            if (t == typeof(GameObject))
            {
                var go = GameObject.CreatePrefabAsset(name);
                go.transform.SetParent(owner.transform, false);
                return go;
            }
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t.ContainsGenericParameters) return null;
            var child = GameObject.CreatePrefabAsset(name);
            child.transform.SetParent(owner.transform, false);
            var c = child.GetComponent(t) ?? child.AddComponent(t);
            path.Add(t);
            foreach (var each in child.GetComponents<Component>()) Fill(each, child, depth + 1, path);
            path.Remove(t);
            return c;
        }
    }
}
