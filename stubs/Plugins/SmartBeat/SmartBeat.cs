// Stand-in for the SmartBeat crash-report SDK: SmartBeat and SmartBeatPreferences. Plain stand-in: it keeps the
// settings it is given; nothing is reported.
using UnityEngine;

namespace SmartBeat
{
    public static class SmartBeat
    {
        public static string ApiKey { get; private set; }
        public static bool Enabled { get; private set; }
        public static bool ScreenshotEnabled { get; private set; }
        public static bool LogEnabled { get; private set; }
        public static string DebugLogTag { get; private set; }
        public static string LogRedirect { get; private set; }
        public static string UserId { get; private set; }
        public static bool Paused { get; private set; }

        public static void init(string apiKey, bool enabled)
        {
            ApiKey = apiKey;
            Enabled = enabled;
        }

        public static void enableScreenshot() => ScreenshotEnabled = true;
        public static void enableLog() => LogEnabled = true;
        public static void enableDebugLog(string tag) => DebugLogTag = tag;
        public static void enableLogRedirect(string tag) => LogRedirect = tag;
        public static void onPause(bool pause) => Paused = pause;
        public static void setUserId(string userId) => UserId = userId;
    }

    public class SmartBeatPreferences : ScriptableObject
    {
        public string iosApiKey = string.Empty;
        public bool iosScreenshot;
        public bool iosLog;
        public bool iosDebugLog;
        public string iosLogRedirect = string.Empty;
        public string androidApiKey = string.Empty;
        public bool androidScreenshot;
        public bool androidLog;
        public string androidDebugLog = string.Empty;
        public string androidLogRedirect = string.Empty;
    }
}
