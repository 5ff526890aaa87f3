// Stand-in for Unity's Font: a blank placeholder (nothing is drawn).
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
