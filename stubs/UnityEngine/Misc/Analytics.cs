// Stand-in for Unity Analytics: CustomEvent records each event in memory instead of sending it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        InvalidData
    }

    public static class Analytics
    {
        public struct RecordedEvent
        {
            public string name;
            public Dictionary<string, object> data;
        }

        private static readonly List<RecordedEvent> recorded_events = new List<RecordedEvent>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // Unity throws ArgumentException for a null or empty event name; this stub returns
            // InvalidData instead.
            if (string.IsNullOrEmpty(customEventName))
                return AnalyticsResult.InvalidData;
            RecordedEvent recorded = new RecordedEvent();
            recorded.name = customEventName;
            recorded.data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            lock (recorded_events)
                recorded_events.Add(recorded);
            return AnalyticsResult.Ok;
        }
    }
}
