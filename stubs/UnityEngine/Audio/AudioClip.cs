// Stand-in for Unity's AudioClip: a named sound with a length in seconds; it holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }

        public float length { get; internal set; }
    }
}
