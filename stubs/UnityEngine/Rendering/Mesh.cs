// Stand-in for Unity's Mesh and MeshFilter: a mesh keeps its vertices and triangles; the filter keeps its mesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = (int[])triangles.Clone(); }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
