// Stand-in for the Unity engine: Application, RuntimePlatform, NetworkReachability, SleepTimeout.
// Plain replacement, not Unity's code. The data folders live under one root: env IXVEVO_DATA_ROOT
// (default <system temp>/ixvevo-data) or Application.SetDataRoot.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        static string root;

        /// <summary>Raised by Debug for every message logged.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>The game is built for Android; settable so a run can take another branch.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>URLs passed to OpenURL, in order (nothing is opened).</summary>
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>Set by Quit; the host decides what to do with it.</summary>
        public static bool quitRequested { get; set; }

        public static string dataRoot
        {
            get
            {
                if (root == null)
                {
                    var env = Environment.GetEnvironmentVariable("IXVEVO_DATA_ROOT");
                    root = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "ixvevo-data") : env);
                }
                return root;
            }
        }

        public static void SetDataRoot(string path)
        {
            root = Path.GetFullPath(path);
        }

        static string Folder(string name)
        {
            var p = Path.Combine(dataRoot, name);
            Directory.CreateDirectory(p);
            return p;
        }

        public static string persistentDataPath => Folder("persistent");
        public static string temporaryCachePath => Folder("cache");
        public static string streamingAssetsPath => Folder("streaming");
        public static string dataPath => Folder("data");

        public static void OpenURL(string url) => openedURLs.Add(url);
        public static void Quit() => quitRequested = true;

        /// <summary>No advertising id here: answers false, as on a platform without one.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback) => false;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
