// Stand-in for Unity's Terrain: a flat ground at the terrain's own height.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public float SampleHeight(Vector3 worldPosition) { return 0f; }
    }
}
