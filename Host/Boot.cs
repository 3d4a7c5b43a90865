/*
 * Prepares a headless run of the game. It sets the data root and the screen size, copies the
 * shipped StreamingAssets into the streaming assets path, and picks the port and the state folder.
 * If something already listens on that port, it only reads the key modulus from the state folder;
 * otherwise it starts a server in this process whose clock follows real time. The server URL and
 * modulus are handed to the game before the Boot prefab is instantiated, and Stop disposes only a
 * server this process started.
 */
using System;
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Host
{
    /// <summary>What the Unity player and the boot scene do: settings, the server, the managers, the first screen.</summary>
    public static class Boot
    {
        /// <summary>The server stand-in started in this process (null when one was already listening).</summary>
        public static GameServer.Server Server;
        public static int Port;
        public static string StateDir;

        /// <summary>Settings from the arguments, else IXVEVO_DATA_ROOT / IXVEVO_SERVER_PORT / IXVEVO_SERVER_STATE (IXVEVO_SERVER_DATE: the server clock set to that date), else defaults.</summary>
        public static void Start(string dataRoot = null, int port = 0)
        {
            if (dataRoot != null) Application.SetDataRoot(dataRoot);
            Screen.width = 1136;
            Screen.height = 640;
            // Files are overwritten on every start, so the copies match the shipped ones.
            var shipped = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            foreach (var f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var dest = Path.Combine(Application.streamingAssetsPath, Path.GetRelativePath(shipped, f));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(f, dest, true);
            }
            // A port given as an argument wins over the environment. int.Parse throws if the
            // variable is not a number.
            Port = port > 0 ? port : int.Parse(Environment.GetEnvironmentVariable("IXVEVO_SERVER_PORT") ?? "18080");
            StateDir = Environment.GetEnvironmentVariable("IXVEVO_SERVER_STATE") ?? Path.Combine(Application.dataRoot, "server");
            string url = "http://127.0.0.1:" + Port + "/", modulus;
            if (Listening(Port)) modulus = GameServer.Server.ReadModulusHex(StateDir);
            else
            {
                // The server clock counts seconds from the UTC time at startup and advances with
                // the engine's real time since startup.
                long start = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (long)Time.realtimeSinceStartup;
                GameServer.Server.Clock = () => start + (long)Time.realtimeSinceStartup;
                Server = GameServer.Server.Start(Port, StateDir);
                url = Server.BaseUrl;
                modulus = Server.ModulusHex;
            }
            // ClockShift is the gap between the requested date and the clock now, so the server
            // clock then reads that date and runs on from it.
            if (DateTimeOffset.TryParse(Environment.GetEnvironmentVariable("IXVEVO_SERVER_DATE"), out var date)) GameServer.Server.ClockShift = date.ToUnixTimeSeconds() - GameServer.Server.Clock();
            HpAPIDef.s_SERVER[0] = url;
            Environment.SetEnvironmentVariable("IXVEVO_RSA_MODULUS", modulus);
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Boot")).name = "Boot";
        }

        public static void Stop()
        {
            Server?.Dispose();
            Server = null;
        }

        /// <summary>
        /// A successful connect means a server is already up. Only a SocketException counts as not
        /// listening.
        /// </summary>
        static bool Listening(int port)
        {
            try
            {
                using var c = new TcpClient();
                c.Connect("127.0.0.1", port);
                return true;
            }
            catch (SocketException) { return false; }
        }
    }
}
