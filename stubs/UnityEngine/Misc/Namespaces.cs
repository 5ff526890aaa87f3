// Stand-in for the Unity namespaces the game names in using directives but takes nothing from; each holds one hidden type so it exists.
namespace UnityEngine.Assertions { static class NamespaceMarker { } }
namespace UnityEngine.Networking { static class NamespaceMarker { } }
namespace UnityEngine.Serialization { static class NamespaceMarker { } }
