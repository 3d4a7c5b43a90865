/*
 * Wraps the Adjust SDK. StartTracking configures the SDK for production with logging suppressed
 * and starts it, and each Send method builds an event from its own fixed token and passes it to
 * Adjust.trackEvent.
 */
using UnityEngine;

public class HpAdjustManager
{

    private const string c_APP_TOKEN = "YOUR_ADJUST_APP_TOKEN";

    private const string c_PURCHASE_EVENT_ID = "YOUR_PURCHASE_EVENT_TOKEN";

    private const string c_TUTORIAL_FINISH_EVENT_ID = "YOUR_TUTORIAL_FINISH_EVENT_TOKEN";



    public static void StartTracking()
    {
        com.adjust.sdk.AdjustEnvironment environment = com.adjust.sdk.AdjustEnvironment.Production;

        com.adjust.sdk.AdjustLogLevel logLevel = com.adjust.sdk.AdjustLogLevel.Suppress;

        // The true argument lets the SDK accept the Suppress log level that is set on the next
        // step.
        com.adjust.sdk.AdjustConfig adjustConfig = new com.adjust.sdk.AdjustConfig(c_APP_TOKEN, environment, true);

        adjustConfig.setLogLevel(logLevel);

        com.adjust.sdk.Adjust.start(adjustConfig);
    }


    public static void SendTutorialFinishEvent()
    {
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(c_TUTORIAL_FINISH_EVENT_ID);

        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }


    /// <summary>
    /// 課金イベント（価格を含む）を送信.
    /// </summary>
    public static void SendPurchaseEvent(int price)
    {
        // The revenue is the integer price in yen; a price of 480, for example, is reported as 480
        // JPY.
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(c_PURCHASE_EVENT_ID);

        //金額をセット
        adjustEvent.setRevenue(price, "JPY");

        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }
}
