// Stand-in for the UnityNativeDeviceInfo plugin: DeviceInfo. Plain stand-in with no device: the vendor id is
// made once per run, the identifier is kept in memory (as the device keychain would keep it), the platform
// follows Application.platform, and the app version and model are asked of the same Android package-info
// classes that Daybreak's DeviceInfo asks, so both report the same values.
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace UnityNativeDeviceInfo
{
    public sealed class DeviceInfo
    {
        const string JavaPrefix = "com.aldeto.deviceinfo_android.";
        readonly string udid = Guid.NewGuid().ToString().ToUpperInvariant();
        string identifier;

        public static DeviceInfo Instance { get; } = new DeviceInfo();

        public string UDIDSecret { get; set; }
        public string IdentifierSecret { get; set; }

        public string UDIDForVendor() => udid;
        public string Device() => AskJava("BuildInfo", "GetBuildInfo", "MODEL");
        public string DeviceName() => System.Environment.MachineName;
        public string Platform() => Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
        public string OSVersion() => RuntimeInformation.OSDescription;
        public string AppVersionCode() => AskJava("PackageInfo", "GetPackageInfo", "VERSIONCODE");
        public string AppVersionName() => AskJava("PackageInfo", "GetPackageInfo", "VERSIONNAME");

        public string GetIdentifier() => identifier ?? string.Empty;
        public bool HasIdentifier() => !string.IsNullOrEmpty(identifier);

        public bool SetIdentifier(string value)
        {
            identifier = value;
            return true;
        }

        public bool DeleteIdentifier()
        {
            bool had = HasIdentifier();
            identifier = null;
            return had;
        }

        static string AskJava(string className, string method, string key)
        {
            using var javaClass = new AndroidJavaClass(JavaPrefix + className);
            return javaClass.CallStatic<string>(method, key) ?? string.Empty;
        }
    }
}
