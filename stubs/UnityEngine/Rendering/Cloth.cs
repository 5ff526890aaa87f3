// Stand-in for Unity's Cloth: only whether it is enabled.
namespace UnityEngine
{
    public sealed class Cloth : Component
    {
        public bool enabled { get; set; } = true;
    }
}
