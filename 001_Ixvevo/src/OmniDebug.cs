/*
 * Logging helpers over Unity's Debug log: PRINTF always logs, while WARNING and ASSERT log a
 * warning or an error only when their condition is false.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class OmniDebug  {
    public OmniDebug() {
        //empty
    }

    /// <summary>
    /// Conditional("DEBUG") removes each call, including its argument evaluation, from callers
    /// compiled without the DEBUG symbol.
    /// </summary>
    [Conditional("DEBUG")]
    public static void PRINTF(string pMsg) {
        Debug.Log(pMsg);
    }

    [Conditional("DEBUG")]
    public static void WARNING(bool bCond, string pMsg) {
        if (!bCond) {
            Debug.LogWarning(pMsg);
        }
    }

    [Conditional("DEBUG")]
    public static void ASSERT(bool bCong, string pMsg) {
        if (!bCong) {
            Debug.LogError(pMsg);
        }
    }
}
