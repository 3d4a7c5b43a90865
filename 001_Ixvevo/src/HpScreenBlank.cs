using System;
using UnityEngine;

/// <summary>
/// Blank Class.
/// 
/// Blank Class is created to use ScreenShortLoading.
/// For example, it will be used when you want to show a blank screen for a while after validating the transition destination screen.
/// </summary>
public class HpScreenBlank : MonoBehaviour
{
    /// <summary>
    /// Set by callers before this screen loads; cleared on destroy.
    /// </summary>
    private static System.Action s_OnLoadFinished = null;

    // The callback that was set when this screen started.
    private System.Action m_OnLoadFinished = null;

    // Start is called before the first frame update.
    void Start()
    {
        m_OnLoadFinished = s_OnLoadFinished;
        // Give it a suitable wait and call it.
        HpWait.WaitSeconds(0.3f, () => {
            // The callback runs 0.3 seconds after Start if one was set; with none, the blank
            // screen just stays.
            if (s_OnLoadFinished != null) {
                s_OnLoadFinished();
            }
        });
    }

    void OnDestroy()
    {
        // Cleared only if it is still this screen's callback, so it is not carried over to the next blank screen.
        if (s_OnLoadFinished == m_OnLoadFinished) {
            s_OnLoadFinished = null;
        }
    }

    /// <summary>
    /// This is preparing Action to be executed after the Load is finished.
    /// Please use this when you create your own custom  ScreenShortLoading.
    /// </summary>
    public static void SetOnLoadFinished(Action pFinished)
    {
        s_OnLoadFinished = pFinished;
    }
}
