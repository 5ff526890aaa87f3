// Stand-in for Unity's Renderer and its kinds: they keep their materials and settings; `material` hands out a copy
// owned by this renderer, as Unity does, and bounds sit at the transform's position with no size.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = { new Material((Shader)null) };
        [NonSerialized] Material[] owned;
        [NonSerialized] MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// This is true whenever the renderer is enabled and its object is active, while in Unity
        /// it means some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        public Material material
        {
            get { return shared.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) Own(i);
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            if (owned == null || owned.Length != shared.Length) Array.Resize(ref owned, shared.Length);
            if (shared[i] != null && !ReferenceEquals(shared[i], owned[i]))
            {
                owned[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                shared[i] = owned[i];
            }
            return shared[i];
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties?.Copy(); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(block); }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public struct SortingLayer
    {
        /// <summary>
        /// Every name gives 0 here, while Unity gives each sorting layer its own id.
        /// </summary>
        public static int NameToID(string name) { return 0; }
    }
}
