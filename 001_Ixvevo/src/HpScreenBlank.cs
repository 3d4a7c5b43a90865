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

    // Start is called before the first frame update.
    void Start()
    {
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
        // Cleared so a callback is not carried over to the next blank screen.
        s_OnLoadFinished = null;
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
