using System.Collections.Generic;

// Stand-in for Unity's RemoteSettings: there is no server, so every lookup gives its default unless a value was
// put in with SetRemoteValue, which is not Unity's: it plays the service delivering a key and raises Updated. As the
// service once a session has its settings, Updated is raised once at the end of the first frame (with no values).
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static bool fetched;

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

        // the engine stand-in's call at the end of each frame: the session's settings arrive after the first
        internal static void SessionFetched()
        {
            if (fetched) return;
            fetched = true;
            if (Updated != null) Updated();
        }

        internal static void Reset() { values.Clear(); Updated = null; fetched = false; }
    }
}
