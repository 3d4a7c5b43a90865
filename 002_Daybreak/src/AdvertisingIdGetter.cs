/*
 * Requests the device advertising ID through Unity and exposes it as a coroutine. The caller's
 * callbacks are stored in static fields, and Unity's completion handler invokes one of them. The
 * coroutine then waits on a static flag that the handler sets.
 */
using System;
using System.Collections;

public class AdvertisingIdGetter
{
    private static Action<string> onSuccess;
    private static Action<string> onFailure;

    private static bool hasAdvertisingId = false;

    public static IEnumerator RequestAdvertisingIdAsync(Action<string> onSuccessArg, Action<string> onFailureArg)
    {
        onSuccess = onSuccessArg;
        onFailure = onFailureArg;

        // A false return means Unity cannot make the request on this platform, so the failure
        // callback runs at once and the coroutine ends.
        bool canRequestAdvertisingId = UnityEngine.Application.RequestAdvertisingIdentifierAsync(OnCompleteGetAdvertisingId);
        if (!canRequestAdvertisingId)
        {
            if (onFailure != null)
            {
                onFailure("It is unable to get Advertising Id.");
            }
            yield break;
        }

        yield return new UnityEngine.WaitUntil(() => (hasAdvertisingId == true));
    }

    private static void OnCompleteGetAdvertisingId(string advertisingId, bool trackingEnabled, string error)
    {
        if (IsSuccess(error))
        {
            if (onSuccess != null)
            {
                onSuccess(advertisingId);
            }
        }
        else
        {
            if (onFailure != null)
            {
                onFailure(error);
            }
        }

        // Setting this after the callback has run is what releases the WaitUntil in
        // RequestAdvertisingIdAsync.
        hasAdvertisingId = true;
    }

    private static bool IsSuccess(string error)
    {
        return string.IsNullOrEmpty(error);
    }
}
