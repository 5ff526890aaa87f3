// Stand-in for Unity's Terrain and TerrainData: the ground of the terrain data's heightmap (flat at the terrain's own
// height without one); heights are in the terrain's space, a position off the terrain takes the nearest edge's height.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData;

        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null) return 0f;
            Vector3 local = worldPosition - transform.position;
            return terrainData.Interpolated(local.x / terrainData.size.x, local.z / terrainData.size.z) * terrainData.size.y;
        }
    }

    public sealed class TerrainData : Object
    {
        float[,] heights = new float[1, 1];

        public Vector3 size = new Vector3(1000f, 600f, 1000f);
        public int heightmapResolution { get { return heights.GetLength(0); } set { heights = new float[value, value]; } }

        // heights[y, x], from 0 to 1 of size.y
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++)
                    heights[yBase + y, xBase + x] = values[y, x];
        }

        // the normalized height at (u, v), 0..1 across the terrain
        internal float Interpolated(float u, float v)
        {
            int last = heights.GetLength(0) - 1;
            float fx = Mathf.Clamp01(u) * last, fy = Mathf.Clamp01(v) * last;
            int x = Mathf.Min((int)fx, Mathf.Max(last - 1, 0)), y = Mathf.Min((int)fy, Mathf.Max(last - 1, 0));
            int x1 = Mathf.Min(x + 1, last), y1 = Mathf.Min(y + 1, last);
            float bottom = Mathf.Lerp(heights[y, x], heights[y, x1], fx - x);
            float top = Mathf.Lerp(heights[y1, x], heights[y1, x1], fx - x);
            return Mathf.Lerp(bottom, top, fy - y);
        }
    }
}
