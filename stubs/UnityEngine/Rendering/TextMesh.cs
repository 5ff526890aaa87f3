// Stand-in for Unity's TextMesh: keeps its text and character size.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;
    }
}
