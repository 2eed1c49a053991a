// Stand-in for the Umeng (Umeng.Analytics) and AppsFlyer analytics SDKs: events are printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// These calls only log, whereas the Umeng and AppsFlyer SDKs send events to their servers.
    /// </summary>
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Debug.Log("[Umeng] Start " + appKey + " " + channelId);
        public static void Event(string eventId) => Debug.Log("[Umeng] Event: " + eventId);
        public static void Event(string eventId, Dictionary<string, string> attributes) => Debug.Log("[Umeng] Event: " + eventId + " " + Fmt(attributes));

        internal static string Fmt(Dictionary<string, string> d) => "{" + string.Join(", ", (d ?? new Dictionary<string, string>()).Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }
}

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) => Debug.Log("[AppsFlyer] " + eventName + " " + Umeng.Analytics.Fmt(eventValues));
}
