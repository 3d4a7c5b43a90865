// Stand-in for the Adjust SDK (com.adjust.sdk): Adjust, AdjustConfig, AdjustEvent and their enums. Plain
// stand-in: it keeps the started configuration and the tracked events; nothing is sent.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }

    public enum AdjustLogLevel { Verbose, Debug, Info, Warn, Error, Assert, Suppress }

    public sealed class AdjustConfig
    {
        /// <summary>
        /// allowSuppressLogLevel is ignored here; the Adjust SDK keeps it so that the Suppress log
        /// level can take effect.
        /// </summary>
        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; }
        public AdjustEnvironment Environment { get; }
        public AdjustLogLevel LogLevel { get; private set; } = AdjustLogLevel.Info;

        public void setLogLevel(AdjustLogLevel logLevel) => LogLevel = logLevel;
    }

    public sealed class AdjustEvent
    {
        public AdjustEvent(string eventToken) => EventToken = eventToken;

        public string EventToken { get; }
        public double? Revenue { get; private set; }
        public string Currency { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            Revenue = amount;
            Currency = currency;
        }
    }

    public static class Adjust
    {
        static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

        public static AdjustConfig Config { get; private set; }
        public static IReadOnlyList<AdjustEvent> TrackedEvents => trackedEvents;

        public static void start(AdjustConfig adjustConfig) => Config = adjustConfig;

        public static void trackEvent(AdjustEvent adjustEvent) => trackedEvents.Add(adjustEvent);
    }
}
