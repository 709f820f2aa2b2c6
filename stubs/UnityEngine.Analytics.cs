// Stand-in for Unity Analytics standard events (UnityEngine.Analytics): each event is logged with its
// parameters (UnityEngine.Debug) and answers Ok; nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>The game only casts a raw number to it, so no names are declared.</summary>
    public enum AdvertisingNetwork
    {
    }

    public enum AnalyticsResult
    {
        Ok
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(string levelName, int levelIndex, IDictionary<string, object> eventData)
        {
            return Send("LevelStart", eventData, "levelName", levelName, "levelIndex", levelIndex);
        }

        public static AnalyticsResult LevelComplete(string levelName, int levelIndex, IDictionary<string, object> eventData)
        {
            return Send("LevelComplete", eventData, "levelName", levelName, "levelIndex", levelIndex);
        }

        public static AnalyticsResult LevelFail(string levelName, int levelIndex, IDictionary<string, object> eventData)
        {
            return Send("LevelFail", eventData, "levelName", levelName, "levelIndex", levelIndex);
        }

        public static AnalyticsResult AdComplete(bool rewarded, AdvertisingNetwork network, string placementId, IDictionary<string, object> eventData)
        {
            return Send("AdComplete", eventData, "rewarded", rewarded, "network", network, "placementId", placementId);
        }

        public static AnalyticsResult AdSkip(bool rewarded, AdvertisingNetwork network, string placementId, IDictionary<string, object> eventData)
        {
            return Send("AdSkip", eventData, "rewarded", rewarded, "network", network, "placementId", placementId);
        }

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData)
        {
            return Send(eventName, eventData);
        }

        /// <summary>Logs "Analytics: name a=1, b=2, ..." with the named arguments first, then the event data.</summary>
        private static AnalyticsResult Send(string eventName, IDictionary<string, object> eventData, params object[] namedArguments)
        {
            var parts = new List<string>();
            for (var i = 0; i + 1 < namedArguments.Length; i += 2)
            {
                parts.Add(namedArguments[i] + "=" + namedArguments[i + 1]);
            }
            if (eventData != null)
            {
                parts.AddRange(eventData.Select(pair => pair.Key + "=" + pair.Value));
            }
            Debug.Log("Analytics: " + eventName + " " + string.Join(", ", parts));
            return AnalyticsResult.Ok;
        }
    }
}
