// Stand-in for Unity's Collider and its 3D kinds: nothing collides; each works out world bounds from its shape and transform for Physics' queries.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledValue = true;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        /// <summary>
        /// Unlike Unity, which gives an empty box for a disabled collider or an inactive object,
        /// this stub works the bounds out from shape and transform whenever a GameObject is
        /// attached, and enabled is not checked here.
        /// </summary>
        public Bounds bounds { get { return gameObject == null ? new Bounds() : WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
        internal static float MaxOf(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Vector3 h = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return b;
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds()
        {
            Vector3 s = Abs(transform.lossyScale);
            int d = Mathf.Clamp(direction, 0, 2);
            Vector3 axis = d == 0 ? Vector3.right : d == 1 ? Vector3.up : Vector3.forward;
            float axisScale = d == 0 ? s.x : d == 1 ? s.y : s.z;
            float r = Math.Abs(radius) * (d == 0 ? Math.Max(s.y, s.z) : d == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y));
            float half = Math.Max(Math.Abs(height) * axisScale * 0.5f, r) - r;
            Vector3 c = transform.TransformPoint(center), along = transform.rotation * axis * half;
            Bounds b = new Bounds(c + along, Vector3.one * (2f * r));
            b.Encapsulate(new Bounds(c - along, Vector3.one * (2f * r)));
            return b;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// The box is centred on the transform and sized by its absolute lossy scale, as if the
        /// mesh were a unit cube; sharedMesh is not read, whereas Unity bounds the assigned mesh.
        /// </summary>
        internal override Bounds WorldBounds() { return new Bounds(transform.position, Abs(transform.lossyScale)); }
    }
}
