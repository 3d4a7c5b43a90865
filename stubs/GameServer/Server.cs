// Stand-in for the game's server: HTTP on 127.0.0.1 (HttpListener), the SECRET exchange (RSA) and the AES
// traffic the client's HpAPIEncryptor speaks, and the file downloads (master data, assets, asset bundles).
// Plain replacement. The endpoints themselves are in Api.cs, the user state and data in Store.cs.
using System;
using System.IO;
using System.Net;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly RSA rsa;
        readonly Store store;
        readonly Content content;
        readonly Api api;
        readonly bool log = Environment.GetEnvironmentVariable("IXVEVO_SERVER_LOG") == "1";

        /// <summary>Seconds the server's clock runs ahead of Clock (IXVEVO_SERVER_DATE, or a test's own call).</summary>
        public static long ClockShift;

        /// <summary>The clock the shift is added to: the wall clock, unless the one who starts the server sets another
        /// (the Host: the game's frame clock).</summary>
        public static Func<long> Clock = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>The server's time, Unix seconds.</summary>
        public static long Now => Clock() + ClockShift;

        public string BaseUrl { get; }
        public string ModulusHex { get; }

        Server(int port, string stateDir)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            rsa = LoadKey(stateDir, true);
            ModulusHex = Convert.ToHexString(rsa.ExportParameters(false).Modulus);
            string dataDir = FindDataDir();
            store = new Store(stateDir, dataDir);
            content = new Content(dataDir, store.Password);
            api = new Api(this, store, content);
            listener.Prefixes.Add(BaseUrl);
        }

        public static Server Start(int port, string stateDir)
        {
            var server = new Server(port, stateDir);
            server.listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public static string ReadModulusHex(string stateDir) =>
            Convert.ToHexString(LoadKey(stateDir, false).ExportParameters(false).Modulus);

        public static string DefaultStateDir()
        {
            string dir = Environment.GetEnvironmentVariable("IXVEVO_SERVER_STATE");
            if (!string.IsNullOrEmpty(dir)) return dir;
            string root = Environment.GetEnvironmentVariable("IXVEVO_DATA_ROOT");
            return Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "ixvevo-data") : root, "server");
        }

        public static int DefaultPort() =>
            int.TryParse(Environment.GetEnvironmentVariable("IXVEVO_SERVER_PORT"), out int p) ? p : 18080;

        public void Stop()
        {
            if (!listener.IsListening) return;
            listener.Stop();
            listener.Close();
            store.Save();
        }

        public void Dispose() => Stop();

        static RSA LoadKey(string stateDir, bool create)
        {
            string path = Path.Combine(stateDir, "rsa.xml");
            var key = RSA.Create();
            if (File.Exists(path)) { key.FromXmlString(File.ReadAllText(path)); return key; }
            if (!create) throw new FileNotFoundException("No server key in " + stateDir, path);
            key.KeySize = 2048;
            Directory.CreateDirectory(stateDir);
            File.WriteAllText(path, key.ToXmlString(true));
            return key;
        }

        internal static string FindDataDir()
        {
            string near = Path.Combine(AppContext.BaseDirectory, "GameServerData");
            if (Directory.Exists(near)) return near;
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "stubs", "GameServer", "data");
                if (Directory.Exists(candidate)) return candidate;
            }
            throw new DirectoryNotFoundException("stubs/GameServer/data not found");
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                var req = ctx.Request;
                string path = Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/');
                string method = req.Headers["X-HTTP-Method-Override"] ?? req.HttpMethod.ToUpperInvariant();
                byte[] body;
                using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
                var answer = path.StartsWith("files/", StringComparison.Ordinal)
                    ? content.Get(path.Substring(6))
                    : api.Handle(method, path, req.Headers, body);
                if (answer == null)
                {
                    Console.WriteLine("GameServer: not served: " + method + " /" + path);
                    answer = Answer.Error(404, "RETRY", "Not served: /" + path);
                }
                if (log) Console.WriteLine("GameServer: " + method + " /" + path + " -> " + answer.Status);
                var res = ctx.Response;
                res.StatusCode = answer.Status;
                res.ContentType = answer.ContentType;
                res.Headers["x-server-unix-time"] = Now.ToString();
                foreach (var h in answer.Headers) res.Headers[h.Key] = h.Value;
                res.ContentLength64 = answer.Body.Length;
                res.OutputStream.Write(answer.Body, 0, answer.Body.Length);
                res.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("GameServer: " + e);
                try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
            }
        }

        // SECRET request: the client encrypted with the public key (PKCS#1 v1.5).
        internal string DecryptRsa(byte[] body) =>
            Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(Encoding.UTF8.GetString(body)), RSAEncryptionPadding.Pkcs1));

        // SECRET answer: block 00 01 FF..FF 00 text, raised to the private exponent; the client raises it to the
        // public exponent and keeps what follows the first 00 after the FF run.
        internal byte[] EncryptRsaPrivate(string text)
        {
            var p = rsa.ExportParameters(true);
            int k = p.Modulus.Length;
            byte[] data = Encoding.UTF8.GetBytes(text);
            if (data.Length > k - 11) throw new InvalidOperationException("SECRET answer too long");
            byte[] block = new byte[k];
            block[1] = 1;
            for (int i = 2; i < k - data.Length - 1; i++) block[i] = 0xFF;
            data.CopyTo(block, k - data.Length);
            var n = new BigInteger(p.Modulus, true, true);
            var c = BigInteger.ModPow(new BigInteger(block, true, true), new BigInteger(p.D, true, true), n);
            byte[] raw = c.ToByteArray(true, true);
            byte[] outBytes = new byte[k];
            raw.CopyTo(outBytes, k - raw.Length);
            return Encoding.ASCII.GetBytes(Convert.ToBase64String(outBytes));
        }

        // AES-256-CBC, zero padding, the IV in front; base64 text both ways.
        internal static string DecryptAes(byte[] key, byte[] body)
        {
            byte[] all = Convert.FromBase64String(Encoding.UTF8.GetString(body));
            using var aes = Aes.Create();
            aes.Key = key;
            byte[] plain = aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16), PaddingMode.None);
            int len = plain.Length;
            while (len > 0 && plain[len - 1] == 0) len--;
            return Encoding.UTF8.GetString(plain, 0, len);
        }

        // The answer is padded with spaces to whole blocks, so the client's zero-padding decryptor gets plain JSON.
        internal static byte[] EncryptAes(byte[] key, string json)
        {
            int len = Encoding.UTF8.GetByteCount(json);
            if (len % 16 != 0) json += new string(' ', 16 - len % 16);
            using var aes = Aes.Create();
            aes.Key = key;
            byte[] iv = RandomNumberGenerator.GetBytes(16);
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(json), iv, PaddingMode.Zeros);
            byte[] all = new byte[16 + cipher.Length];
            iv.CopyTo(all, 0);
            cipher.CopyTo(all, 16);
            return Encoding.ASCII.GetBytes(Convert.ToBase64String(all));
        }
    }

    sealed class Answer
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body = Array.Empty<byte>();
        public readonly System.Collections.Generic.Dictionary<string, string> Headers = new System.Collections.Generic.Dictionary<string, string>();

        public static Answer Json(string json, int status = 200) => new Answer { Status = status, Body = Encoding.UTF8.GetBytes(json) };

        public static Answer Bytes(byte[] bytes) => new Answer { ContentType = "application/octet-stream", Body = bytes };

        public static Answer Error(int status, string action, string message, int code = 0) =>
            Json(UnityEngine.JsonUtility.ToJson(new HpAPIError { errorCode = code, action = action, message = message }), status);
    }
}
