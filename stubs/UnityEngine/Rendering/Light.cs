// Stand-in for Unity's Light and ReflectionProbe: they keep the settings the game gives them.
namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowBias { get; set; } = 0.05f;
    }

    public sealed class ReflectionProbe : Behaviour
    {
    }
}
