// Stand-in for Unity's Texture and Texture2D: a size and no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int widthValue, heightValue;
        public virtual int width { get { return widthValue; } }
        public virtual int height { get { return heightValue; } }
    }

    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { widthValue = width; heightValue = height; }
    }
}
