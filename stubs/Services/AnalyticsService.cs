// Stand-in for the analytics back end (Unity Analytics, Firebase): it sends nothing and records each event it is given, with its parameters.
using System.Collections.Generic;

namespace Services
{
    public static class AnalyticsService
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void SendEvent(string name, Dictionary<string, object> parameters)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, parameters));
        }
    }
}
