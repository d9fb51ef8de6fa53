// Stand-in for the engine's analytics service (UnityEngine.Analytics.AnalyticsEvent): records custom events, sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        // What the game sent, in order: the event name and its data.
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Recorded =
            new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Recorded.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
        }
    }
}
