// Stand-in for the GameAnalytics Unity SDK (outside Unity asset): only what the game's scripts call.
// Events are recorded in memory; nothing is sent or written out.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2
    }

    public enum GAResourceFlowType
    {
        Sink = 2
    }

    public enum GAErrorSeverity
    {
        Error = 4,
        Critical = 5
    }

    /// <summary>One recorded analytics event: its kind and the values it was given.</summary>
    public sealed class GARecordedEvent
    {
        public GARecordedEvent(string kind, params object[] values)
        {
            Kind = kind;
            Values = values;
        }

        public string Kind { get; }

        public object[] Values { get; }

        public override string ToString()
        {
            return Kind + "(" + string.Join(", ", Values) + ")";
        }
    }

    public static class GameAnalytics
    {
        private const int MaxRecorded = 1000;
        private static readonly object Lock = new object();
        private static readonly List<GARecordedEvent> Recorded = new List<GARecordedEvent>();

        /// <summary>Stand-in only: a copy of the most recent recorded events (up to 1000).</summary>
        public static List<GARecordedEvent> RecordedEvents
        {
            get
            {
                lock (Lock)
                {
                    return new List<GARecordedEvent>(Recorded);
                }
            }
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Record(new GARecordedEvent("Progression", progressionStatus, progression01, progression02));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record(new GARecordedEvent("Resource", flowType, currency, amount, itemType, itemId));
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Record(new GARecordedEvent("Error", severity, message));
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record(new GARecordedEvent("BusinessGooglePlay", currency, amount, itemType, itemId, cartType, receipt, signature));
        }

        internal static void Record(GARecordedEvent recordedEvent)
        {
            lock (Lock)
            {
                Recorded.Add(recordedEvent);
                // Only the newest 1000 events are kept: adding the 1001st removes the oldest, so
                // RecordedEvents never returns more than 1000. The real SDK keeps no such list.
                if (Recorded.Count > MaxRecorded)
                {
                    Recorded.RemoveAt(0);
                }
            }
        }
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        /// <summary>The build name last set.</summary>
        public static string Build { get; private set; }

        public static void SetBuild(string build)
        {
            Build = build;
        }
    }
}
