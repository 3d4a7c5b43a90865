/*
 * Reads device, locale and package details from an Android Java plugin through AndroidJavaClass,
 * and forwards advertising ID requests to Unity. Each public getter calls its Android helper
 * directly, so it depends on running on Android. Every helper opens the plugin class named by the
 * shared prefix plus a class name, calls one static method with a field key, and disposes the
 * class object.
 */
using UnityEngine;

namespace Daybreak
{
    public class DeviceInfo
    {

        public DeviceInfo()
        {
        }



        /// <summary>
        /// Package prefix that each helper joins with a class name such as BuildInfo.
        /// </summary>
        public const string ANDROID_DEVICEINFO_IDENTIFIER = "com.aldeto.deviceinfo_android.";

        private static string GetDeviceModelForAndroid()
        {
            // The using block disposes the Java class reference after its single static call.
            using (var buildInfo = new AndroidJavaClass(ANDROID_DEVICEINFO_IDENTIFIER + "BuildInfo"))
            {
                return buildInfo.CallStatic<string>("GetBuildInfo", "MODEL");
            }
        }

        private static string GetUUIDForAndroid()
        {
            using (var androidId = new AndroidJavaClass(ANDROID_DEVICEINFO_IDENTIFIER + "SecureInfo"))
            {
                return androidId.CallStatic<string>("GetSecureInfo", "ANDROID_ID");
            }
        }

        private static string GetCountryForAndroid()
        {
            using (var localeInfo = new AndroidJavaClass(ANDROID_DEVICEINFO_IDENTIFIER + "LocaleInfo"))
            {
                return localeInfo.CallStatic<string>("GetLocaleInfo", "COUNTRY");
            }
        }

        private static string GetCurrencyCodeForAndroid()
        {
            using (var currencyInfo = new AndroidJavaClass(ANDROID_DEVICEINFO_IDENTIFIER + "CurrencyInfo"))
            {
                // Unlike the other helpers, this plugin method takes no field key.
                return currencyInfo.CallStatic<string>("GetCurrencyCode");
            }
        }

        private static string GetVersionForAndroid()
        {
            using (var packageInfo = new AndroidJavaClass(ANDROID_DEVICEINFO_IDENTIFIER + "PackageInfo"))
            {
                // The version name and the build number come from the same method, selected by
                // different keys.
                return packageInfo.CallStatic<string>("GetPackageInfo", "VERSIONNAME");
            }
        }

        private static string GetBuildForAndroid()
        {
            using (var packageInfo = new AndroidJavaClass(ANDROID_DEVICEINFO_IDENTIFIER + "PackageInfo"))
            {
                return packageInfo.CallStatic<string>("GetPackageInfo", "VERSIONCODE");
            }
        }



        /**************************************************

            広告IDを取得する

        ***************************************************/
        public static bool RequestAdvertisingIdAsync(Application.AdvertisingIdentifierCallback onComplete)
        {
            // Returns false when the platform cannot make the request; otherwise the result
            // arrives later through onComplete.
            return Application.RequestAdvertisingIdentifierAsync(onComplete);
        }

        public static string GetDeviceModel()
        {
            return GetDeviceModelForAndroid();
        }

        public static string GetUUID()
        {
            return GetUUIDForAndroid();
        }

        public static string GetCountry()
        {
            return GetCountryForAndroid();
        }

        public static string GetCurrencyCode()
        {
            return GetCurrencyCodeForAndroid();
        }

        public static string GetVersion()
        {
            return GetVersionForAndroid();
        }

        public static string GetBuild()
        {
            return GetBuildForAndroid();
        }
    }

}
