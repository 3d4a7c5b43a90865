// Stand-in for the Unity engine: AssetBundle, AssetBundleCreateRequest, AssetBundleRequest,
// AssetBundleManifest, Hash128. Plain replacement, not Unity's code.
// An asset bundle is a zip file whose entries are its assets, made as Resources makes them (see
// PlainAssets.cs): a .prefab entry is a prefab asset, .asset a ScriptableObject, a text entry
// (.txt .bytes .json .csv, or an unknown extension) a TextAsset, anything else a blank placeholder
// of the asked-for type. An asset is found by its entry path, its file name, or its file name
// without extension (case-insensitive). The bundle's name is the file name (without extension) it
// was loaded from, or the text of an optional entry ".name". A reference an entry makes to an asset
// its own bundle lacks is found, as Unity does, in the other bundles loaded at that time (its
// dependencies), else under Resources.
// The manifest bundle holds an entry named AssetBundleManifest (any extension), plain text, one
// bundle a line: `<bundle path> <hash: 32 hex digits> [<dependency path> ...]`, '#' starts a comment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        const string NameEntry = ".name";
        static readonly List<AssetBundle> Open = new List<AssetBundle>();
        readonly List<string> entries = new List<string>();
        readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] bytes, string fallbackName)
        {
            try
            {
                var b = new AssetBundle { name = fallbackName ?? "" };
                using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using var s = e.Open();
                        var ms = new MemoryStream();
                        s.CopyTo(ms);
                        if (e.FullName == NameEntry) { b.name = Encoding.UTF8.GetString(ms.ToArray()).Trim(); continue; }
                        b.entries.Add(e.FullName);
                        b.data[e.FullName] = ms.ToArray();
                    }
                Open.Add(b);
                return b;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + fallbackName + "'.");
                return null;
            }
        }

        internal static AssetBundle FromFile(string path)
        {
            if (File.Exists(path)) return FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary) => FromBytes(binary, null);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(FromBytes(binary, null));
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(FromFile(path));

        public string[] GetAllAssetNames() => entries.Select(e => e.ToLowerInvariant()).ToArray();

        string Find(string assetName)
        {
            if (data.ContainsKey(assetName)) return assetName;
            return entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), assetName, StringComparison.OrdinalIgnoreCase))
                ?? entries.FirstOrDefault(e => string.Equals(Path.GetFileNameWithoutExtension(e), assetName, StringComparison.OrdinalIgnoreCase));
        }

        Object Entry(string entry, Type type)
        {
            if (loaded.TryGetValue(entry, out var o) && o != null) return o;
            var stem = Path.GetFileNameWithoutExtension(entry);
            if (type == typeof(AssetBundleManifest) || stem == "AssetBundleManifest")
                o = AssetBundleManifest.Parse(Encoding.UTF8.GetString(data[entry]));
            else
                o = PlainAssets.Build(stem, Path.GetExtension(entry), data[entry], type, LoadReference, x => loaded[entry] = x);
            if (o != null) loaded[entry] = o;
            return o;
        }

        Object LoadReference(string path, Type type)
        {
            var entry = Find(path);
            if (entry != null) return PlainAssets.As(Entry(entry, type), type);
            var other = Open.FirstOrDefault(b => b != this && b.Find(path) != null);
            return other != null ? other.LoadAsset(path, type) : Resources.Load(path, type);
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            var entry = Find(name);
            return entry == null ? null : PlainAssets.As(Entry(entry, type), type ?? typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest(LoadAsset(name, type));

        public Object[] LoadAllAssets() => entries.Select(e => Entry(e, null)).Where(o => o != null).ToArray();

        public T[] LoadAllAssets<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var e in entries)
            {
                var o = Entry(e, null);
                if (o is T t) result.Add(t);
                else if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) && go.GetComponent(typeof(T)) is T c) result.Add(c);
                else if (o is Texture2D && typeof(T) == typeof(Sprite)) result.Add((T)PlainAssets.Placeholder(typeof(T), o.name));
            }
            return result.ToArray();
        }

        /// <summary>Frees the entries; with unloadAllLoadedObjects the assets made from them are destroyed.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in loaded.Values)
                    if (o != null) DestroyImmediate(o);
            loaded.Clear();
            entries.Clear();
            data.Clear();
            Open.Remove(this);
        }
    }

    /// <summary>AssetBundle.LoadFrom...Async; the bundle is read when the request is made.</summary>
    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; }

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            Complete();
        }
    }

    /// <summary>AssetBundle.LoadAssetAsync; the asset is made when the request is made.</summary>
    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; }

        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            Complete();
        }
    }

    public partial class AssetBundleManifest : Object
    {
        readonly Dictionary<string, (Hash128 hash, string[] deps)> bundles = new Dictionary<string, (Hash128, string[])>();

        AssetBundleManifest() { name = "AssetBundleManifest"; }

        internal static AssetBundleManifest Parse(string text)
        {
            var m = new AssetBundleManifest();
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                m.bundles[parts[0]] = (parts.Length > 1 ? Hash128.Parse(parts[1]) : new Hash128(), parts.Skip(2).ToArray());
            }
            return m;
        }

        public Hash128 GetAssetBundleHash(string assetBundleName) =>
            bundles.TryGetValue(assetBundleName, out var b) ? b.hash : new Hash128();

        /// <summary>Every bundle the named one needs, directly or through others, nearest first.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var queue = new Queue<string>();
            queue.Enqueue(assetBundleName);
            while (queue.Count > 0)
            {
                if (!bundles.TryGetValue(queue.Dequeue(), out var b)) continue;
                foreach (var d in b.deps)
                    if (d != assetBundleName && !result.Contains(d)) { result.Add(d); queue.Enqueue(d); }
            }
            return result.ToArray();
        }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong hi, lo;

        Hash128(ulong hi, ulong lo) { this.hi = hi; this.lo = lo; }

        public bool isValid => hi != 0 || lo != 0;

        /// <summary>Reads up to 32 hex digits (missing ones count as 0); anything else gives the invalid hash.</summary>
        public static Hash128 Parse(string hashString)
        {
            var s = (hashString ?? "").Trim().PadRight(32, '0');
            if (s.Length != 32 || !ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var h)
                || !ulong.TryParse(s.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var l)) return new Hash128();
            return new Hash128(h, l);
        }

        public override string ToString() => hi.ToString("x16") + lo.ToString("x16");
        public bool Equals(Hash128 other) => hi == other.hi && lo == other.lo;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => HashCode.Combine(hi, lo);
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }
}
