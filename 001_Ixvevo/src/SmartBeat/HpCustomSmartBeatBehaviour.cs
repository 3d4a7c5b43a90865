using UnityEngine;

namespace SmartBeat
{
    /**
     * @brief Default behavior of SmartBeat Unity SDK.
     */
    public class HpCustomSmartBeatBehaviour : MonoBehaviour
    {
        private const string c_SMARTBEAT_PRODUCTION_SETTINGS = "SmartBeat/SmartBeat_Production";

        private const string c_SMARTBEAT_DEVELOPMENT_SETTINGS = "SmartBeat/SmartBeat_Development";

        private void Awake()
        {
            var prefs = GetSmartBeatPreferences();
            Initialize(prefs);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            SmartBeat.onPause(pauseStatus);
        }

        private SmartBeatPreferences GetSmartBeatPreferences()
        {
            // For debugging.
            string lpPath = c_SMARTBEAT_DEVELOPMENT_SETTINGS;

#if UNITY_EDITOR
#else
            lpPath = c_SMARTBEAT_PRODUCTION_SETTINGS;
#endif
            return Resources.Load(lpPath) as SmartBeatPreferences;
        }

        private void Initialize(SmartBeatPreferences prefs)
        {
            if (prefs == null)
            {
                return;
            }

            InitializeAndroid(prefs);
            DontDestroyOnLoad(gameObject);
        }

        private void InitializeIos(SmartBeatPreferences prefs)
        {
            SmartBeat.init(prefs.iosApiKey, true);

            if (prefs.iosScreenshot)
            {
                SmartBeat.enableScreenshot();
            }

            if (prefs.iosLog)
            {
                SmartBeat.enableLog();
            }

            if (prefs.iosDebugLog)
            {
                SmartBeat.enableDebugLog("Tag");
            }

            if (prefs.iosLogRedirect != null && prefs.iosLogRedirect.Length > 0)
            {
                SmartBeat.enableLogRedirect(prefs.iosLogRedirect);
            }
        }

        private void InitializeAndroid(SmartBeatPreferences prefs)
        {
            SmartBeat.init(prefs.androidApiKey, true);

            if (prefs.androidScreenshot)
            {
                SmartBeat.enableScreenshot();
            }

            if (prefs.androidLog)
            {
                SmartBeat.enableLog();
            }

            if (prefs.androidDebugLog != null && prefs.androidDebugLog.Length > 0)
            {
                SmartBeat.enableDebugLog(prefs.androidDebugLog);
            }

            if (prefs.androidLogRedirect != null && prefs.androidLogRedirect.Length > 0)
            {
                SmartBeat.enableLogRedirect(prefs.androidLogRedirect);
            }
        }
    }
}
