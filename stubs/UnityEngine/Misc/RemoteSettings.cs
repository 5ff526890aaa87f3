// Stand-in for Unity's RemoteSettings: there is no server, so Updated never fires and every lookup gives its default.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated { add { } remove { } }

        public static string GetString(string key, string defaultValue = "") { return defaultValue; }
        public static bool GetBool(string key, bool defaultValue = false) { return defaultValue; }
    }
}
