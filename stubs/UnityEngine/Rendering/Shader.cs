// Stand-in for Unity's Shader: an empty asset that materials refer to.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
    }
}
