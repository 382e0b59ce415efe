// Stand-in for UnityEngine.Analytics: CustomEvent records each event in Analytics.events (cleared by Engine.reset) and logs it.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        static Analytics() { Engine.reset += events.Clear; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            Debug.Log("Analytics event " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
