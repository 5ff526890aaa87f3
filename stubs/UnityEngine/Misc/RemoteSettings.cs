using System.Collections.Generic;

// Stand-in for Unity's RemoteSettings: there is no server, so every lookup gives its default unless a value was
// put in with SetRemoteValue, which is not Unity's: it plays the service delivering a key and raises Updated.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return values.TryGetValue(key, out object v) && v is bool b ? b : defaultValue;
        }

        // Not Unity: the remote service sends a value.
        public static void SetRemoteValue(string key, object value)
        {
            values[key] = value;
            if (Updated != null) Updated();
        }

        internal static void Reset() { values.Clear(); Updated = null; }
    }
}
