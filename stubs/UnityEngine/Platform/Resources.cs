// Stand-in for the Unity engine: Resources, ResourceRequest, TextAsset. Plain replacement, not
// Unity's code. Resources.Load(path) reads <path>.prefab, <path>.asset, a text file <path>.txt /
// .bytes / .json / .csv (as TextAsset) or any other <path>.<ext> (a blank placeholder) under
// Resources.RootPath; the file formats are described in PlainAssets.cs. Loaded assets are cached
// per path. Asked-for art (Sprite, Texture2D, AudioClip, Material, ...) with no file is a blank
// placeholder with its name; any other missing asset is null (with a warning). Folder names match
// ignoring case, as Unity's Resources paths do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class Resources
    {
        static string rootPath;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The Resources folder: env IXVEVO_RESOURCES, else the nearest 001_Ixvevo/Resources.</summary>
        public static string RootPath
        {
            get => rootPath ??= FindRoot();
            set { rootPath = value; cache.Clear(); }
        }

        static string FindRoot()
        {
            var env = Environment.GetEnvironmentVariable("IXVEVO_RESOURCES");
            if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, "001_Ixvevo", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "001_Ixvevo", "Resources");
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            type ??= typeof(Object);
            var key = path.Replace('\\', '/').Trim('/');
            if (!cache.TryGetValue(key, out var obj) || obj == null)
            {
                obj = LoadFile(key, type);
                if (obj != null) cache[key] = obj;
            }
            var result = PlainAssets.As(obj, type);
            if (result != null) return result;
            if (obj == null && PlainAssets.IsPlaceholderType(type))
            {
                var pkey = key + "|" + type.FullName;
                if (!cache.TryGetValue(pkey, out result) || result == null)
                    cache[pkey] = result = PlainAssets.Placeholder(type, Path.GetFileName(key));
                return result;
            }
            if (obj == null) Debug.LogWarning("[Resources] not found: " + path);
            return null;
        }

        static Object LoadFile(string key, Type type)
        {
            var full = Path.Combine(RootPath, key);
            var dir = Path.GetDirectoryName(full);
            var name = Path.GetFileName(full);
            if ((dir = FindDir(dir)) == null) return null;
            string best = null, bestExt = null;
            int bestRank = int.MaxValue;
            foreach (var f in Directory.EnumerateFiles(dir, name + ".*"))
            {
                var ext = Path.GetFileName(f).Substring(name.Length);
                if (ext.LastIndexOf('.') != 0 || ext.Equals(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                int rank = ext == ".prefab" ? 0 : ext == ".asset" ? 1 : PlainAssets.IsText(ext) ? 2 : 3;
                if (rank < bestRank) { best = f; bestExt = ext; bestRank = rank; }
            }
            if (best == null) return null;
            return PlainAssets.Build(name, bestExt, File.ReadAllBytes(best), type, Load, o => cache[key] = o);
        }

        /// <summary>The folder, its names matched ignoring case as Unity matches a Resources path; null if there is none.</summary>
        static string FindDir(string dir)
        {
            if (Directory.Exists(dir)) return dir;
            var parent = Path.GetDirectoryName(dir);
            if (parent == null || (parent = FindDir(parent)) == null) return null;
            foreach (var d in Directory.EnumerateDirectories(parent))
                if (string.Equals(Path.GetFileName(d), Path.GetFileName(dir), StringComparison.OrdinalIgnoreCase)) return d;
            return null;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));

        /// <summary>Nothing is held outside the cache of loaded files; completes at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    /// <summary>A Resources.LoadAsync request; the asset is loaded when the request is made.</summary>
    public partial class ResourceRequest : AsyncOperation
    {
        public Object asset { get; }

        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
            Complete();
        }
    }

    public partial class TextAsset : Object
    {
        byte[] data;

        public TextAsset() : this(Array.Empty<byte>()) { }
        internal TextAsset(byte[] bytes) { data = bytes ?? Array.Empty<byte>(); }

        public byte[] bytes => data;

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public override string ToString() => text;
    }
}
