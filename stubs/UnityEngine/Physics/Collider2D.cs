// Stand-in for Unity's Collider2D: a component the game only asks for its bounds; the stand-in has no 2D shapes.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
}
