// Stand-in for the Unity engine: WWW and WWWForm. Plain replacement, not Unity's code.
// A WWW starts a real HTTP GET through HttpClient (or reads a file:// URL or a plain file path) on a
// worker thread when it is made; isDone turns true when that finishes, so callers poll it or yield
// it on the frame loop. LoadFromCacheOrDownload keeps downloaded bundles in Caching's folder under
// the data root, one file per URL and hash.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<(byte[] bytes, string error)> task;
        AssetBundle bundle;
        bool bundleRead;

        public string url { get; }

        public WWW(string url) : this(url, Fetch(url)) { }

        WWW(string url, Task<(byte[] bytes, string error)> task)
        {
            this.url = url;
            this.task = task;
            Engine.TrackIO(task);
        }

        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? task.Result.error : null;
        public byte[] bytes => isDone ? task.Result.bytes : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>The response read as an asset bundle (made once; null on error).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleRead && isDone)
                {
                    bundleRead = true;
                    if (error == null) bundle = AssetBundle.FromBytes(bytes, Path.GetFileNameWithoutExtension(new Uri(Absolute(url)).AbsolutePath));
                }
                return bundle;
            }
        }

        public void Dispose() { }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            var key = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))).Substring(0, 32).ToLowerInvariant();
            var file = Path.Combine(Caching.folder, key + "-" + hash);
            if (hash.isValid && File.Exists(file)) return new WWW(url, Task.FromResult((File.ReadAllBytes(file), (string)null)));
            return new WWW(url, Fetch(url).ContinueWith(t =>
            {
                if (t.Result.error == null && hash.isValid)
                {
                    Directory.CreateDirectory(Caching.folder);
                    File.WriteAllBytes(file, t.Result.bytes);
                }
                return t.Result;
            }, TaskScheduler.Default));
        }

        static string Absolute(string url) => url.Contains("://") ? url : "file://" + Path.GetFullPath(url);

        static Task<(byte[] bytes, string error)> Fetch(string url) => Task.Run(async () =>
        {
            try
            {
                var uri = new Uri(Absolute(url));
                if (uri.IsFile)
                {
                    var path = uri.LocalPath;
                    return File.Exists(path) ? (await File.ReadAllBytesAsync(path).ConfigureAwait(false), (string)null)
                        : (Array.Empty<byte>(), "Couldn't open file " + path);
                }
                if (uri.Scheme != "http" && uri.Scheme != "https") return (Array.Empty<byte>(), "Unsupported URL: " + url);
                using var response = await client.GetAsync(uri).ConfigureAwait(false);
                var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException || e is TaskCanceledException || e is UnauthorizedAccessException)
            {
                return (Array.Empty<byte>(), e.Message);
            }
        });
    }

    public partial class WWWForm
    {
        /// <summary>A new dictionary on every read, holding the form's content type.</summary>
        public Dictionary<string, string> headers =>
            new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }
}
