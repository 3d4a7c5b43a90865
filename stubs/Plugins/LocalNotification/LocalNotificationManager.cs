// Stand-in for the local notification plugin: LocalNotificationManager. Plain stand-in: it keeps the scheduled
// notifications and whether notifications are permitted (settable); nothing reaches the device.
using System.Collections.Generic;

public static class LocalNotificationManager
{
    static readonly List<(int delaySec, string message, string title)> scheduled = new List<(int, string, string)>();

    public static bool Initialized { get; private set; }
    public static bool Permitted { get; set; } = true;
    public static int AppSettingOpenCount { get; private set; }
    public static IReadOnlyList<(int delaySec, string message, string title)> Scheduled => scheduled;

    public static void Initialize() => Initialized = true;

    public static void Register(int delaySec, string message, string title) => scheduled.Add((delaySec, message, title));

    public static void CancelAll() => scheduled.Clear();

    // Removes delivered notifications from the notification centre; there is none here.
    public static void CleanNotifiedNotification() { }

    public static bool IsNotificationPermitted() => Permitted;

    public static void OpenAppSetting() => AppSettingOpenCount++;
}
