// Stand-in for the Umeng analytics SDK: each call is recorded in Events and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Record("start:" + channelId, null);
        /// <summary>
        /// Does nothing here; the SDK switches its own log output with it.
        /// </summary>
        public static void SetLogEnabled(bool value) { }
        public static void Event(string eventId) => Record(eventId, null);
        public static void Event(string eventId, Dictionary<string, string> attributes) => Record(eventId, attributes);
        internal static void Record(string id, Dictionary<string, string> attributes)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, string>>(id, attributes == null ? null : new Dictionary<string, string>(attributes)));
            Debug.Log("Umeng event " + id);
        }
    }

    public static class GA
    {
        public static void StartLevel(string level) => Analytics.Record("startLevel:" + level, null);
    }
}
