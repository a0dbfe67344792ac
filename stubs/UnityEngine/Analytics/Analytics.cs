// Stand-in for Unity's UnityEngine.Analytics.Analytics (not the real engine): nothing is sent anywhere; each custom
// event is recorded in SentEvents (host-side, not Unity's API) and logged.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Every custom event so far, oldest first, with a copy of its data (cleared by Host.Reset).</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        static Analytics()
        {
            Host.Resetting += () => SentEvents.Clear();
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = new Dictionary<string, object>(eventData);
            SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log("Analytics event '" + customEventName + "': " + string.Join(", ", parts));
        }
    }
}
