// Stand-in for the LctNavMesh path-finding library: a course on the world map from a start point to an end point around
// the islands' polygons, found by A* over a visibility graph of the polygons' corners, grown by the clearance asked.
// Points are on the map's grid plane: a polygon's vertices and the path's points use x and z (y is 0).
using System;
using System.Collections.Generic;
using UnityEngine;

public class LctNavMesh
{
    const float Epsilon = 0.001f;

    class Obstacle
    {
        public Vector2[] grown;
        public Vector2[] outward; // outward normal of each grown edge (i to i+1)
        public Rect bounds;
    }

    Rect domain;
    readonly List<Vector2[]> polygons = new List<Vector2[]>();
    readonly List<Obstacle> obstacles = new List<Obstacle>();
    readonly List<Vector2> nodes = new List<Vector2>();
    readonly List<List<int>> visible = new List<List<int>>();
    float grownBy = -1f;

    public void CleanUp()
    {
        domain = new Rect();
        polygons.Clear();
        obstacles.Clear();
        nodes.Clear();
        visible.Clear();
        grownBy = -1f;
    }

    public void createDomain(Rect rect)
    {
        domain = rect;
        grownBy = -1f;
    }

    public void CreateMesh(List<List<Vector3>> polygonList)
    {
        foreach (List<Vector3> polygon in polygonList)
        {
            List<Vector2> points = new List<Vector2>();
            foreach (Vector3 v in polygon)
            {
                Vector2 p = new Vector2(v.x, v.z);
                if (points.Count == 0 || (points[points.Count - 1] - p).sqrMagnitude > 1e-10f) points.Add(p);
            }
            if (points.Count > 1 && (points[0] - points[points.Count - 1]).sqrMagnitude <= 1e-10f) points.RemoveAt(points.Count - 1);
            if (points.Count >= 3) polygons.Add(points.ToArray());
        }
        grownBy = -1f;
    }

    // agent: the library's agent kind (ships are the only one here). radius: the clearance kept from the islands.
    // snapDistance: how far an end that lies inside a grown island may be moved out of it (the caller's 90 can't be a
    // clearance: the map is 140 cells wide). cornerArcs: the library rounds the corners with arcs; here they stay sharp.
    // The path starts at the start point and ends at the end point; none found gives an empty array.
    public Vector3[] GetPath(int agent, float x1, float y1, float x2, float y2, float radius, float snapDistance, bool cornerArcs)
    {
        if (radius != grownBy) Grow(radius);

        Vector2 start = new Vector2(x1, y1), end = new Vector2(x2, y2);
        Vector2 from, to;
        if (!FreePoint(start, snapDistance, out from) || !FreePoint(end, snapDistance, out to)) return new Vector3[0];

        List<Vector2> corners = Search(from, to);
        if (corners == null) return new Vector3[0];

        List<Vector3> path = new List<Vector3> { new Vector3(start.x, 0f, start.y) };
        if (from != start) path.Add(new Vector3(from.x, 0f, from.y));
        foreach (Vector2 c in corners) path.Add(new Vector3(c.x, 0f, c.y));
        if (to != end) path.Add(new Vector3(to.x, 0f, to.y));
        path.Add(new Vector3(end.x, 0f, end.y));
        return path.ToArray();
    }

    // ---- the islands grown by the clearance, and their convex corners as the graph's nodes ----
    void Grow(float radius)
    {
        grownBy = radius;
        obstacles.Clear();
        nodes.Clear();
        visible.Clear();
        List<Vector2> candidates = new List<Vector2>();
        foreach (Vector2[] poly in polygons)
        {
            int n = poly.Length;
            float area = 0f;
            for (int i = 0; i < n; i++) area += Cross(poly[i], poly[(i + 1) % n]);
            float side = area >= 0f ? 1f : -1f;

            Vector2[] grown = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 prev = poly[(i + n - 1) % n], v = poly[i], next = poly[(i + 1) % n];
                Vector2 e1 = Unit(v - prev), e2 = Unit(next - v);
                Vector2 n1 = Outward(e1, side), n2 = Outward(e2, side);
                Vector2 bisector = (n1 + n2).sqrMagnitude > 1e-8f ? Unit(n1 + n2) : n1;
                // the miter keeps the grown edges at the clearance; very sharp corners are cut short
                float miter = radius / Mathf.Max(Dot(bisector, n1), 0.35f);
                grown[i] = v + bisector * miter;
                if (Cross(e1, e2) * side > 1e-6f) candidates.Add(v + bisector * (miter + Epsilon));
            }

            Obstacle o = new Obstacle { grown = grown, outward = new Vector2[n] };
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < n; i++)
            {
                o.outward[i] = Outward(Unit(grown[(i + 1) % n] - grown[i]), side);
                minX = Mathf.Min(minX, grown[i].x); maxX = Mathf.Max(maxX, grown[i].x);
                minY = Mathf.Min(minY, grown[i].y); maxY = Mathf.Max(maxY, grown[i].y);
            }
            o.bounds = Rect.MinMaxRect(minX, minY, maxX, maxY);
            obstacles.Add(o);
        }

        bool hasDomain = domain.width > 0f && domain.height > 0f;
        foreach (Vector2 c in candidates)
            if ((!hasDomain || domain.Contains(c)) && !InsideAny(c))
            {
                nodes.Add(c);
                visible.Add(null);
            }
    }

    // A point outside every grown island as it is, or moved to the nearest point just outside one.
    bool FreePoint(Vector2 p, float snapDistance, out Vector2 free)
    {
        free = p;
        if (!InsideAny(p)) return true;
        float best = float.MaxValue;
        foreach (Obstacle o in obstacles)
        {
            int n = o.grown.Length;
            for (int i = 0; i < n; i++)
            {
                Vector2 q = ClosestOnSegment(p, o.grown[i], o.grown[(i + 1) % n]) + o.outward[i] * Epsilon;
                float d = (q - p).sqrMagnitude;
                if (d < best && !InsideAny(q))
                {
                    best = d;
                    free = q;
                }
            }
        }
        return best <= snapDistance * snapDistance;
    }

    // ---- A* over the corners ----
    List<Vector2> Search(Vector2 from, Vector2 to)
    {
        if (!Blocked(from, to)) return new List<Vector2>();

        int count = nodes.Count, startId = count, endId = count + 1;
        Vector2 At(int id) => id == startId ? from : id == endId ? to : nodes[id];
        float[] cost = new float[count + 2];
        int[] parent = new int[count + 2];
        bool[] done = new bool[count + 2];
        for (int i = 0; i < cost.Length; i++) { cost[i] = float.MaxValue; parent[i] = -1; }
        cost[startId] = 0f;
        PriorityQueue<int, float> open = new PriorityQueue<int, float>();
        open.Enqueue(startId, Length(to - from));

        while (open.Count > 0)
        {
            int id = open.Dequeue();
            if (done[id]) continue;
            done[id] = true;
            if (id == endId) break;

            Vector2 p = At(id);
            List<int> next = id == startId ? VisibleFrom(from) : VisibleOf(id);
            if (!Blocked(p, to)) Relax(id, endId);
            foreach (int j in next) Relax(id, j);

            void Relax(int a, int b)
            {
                if (done[b]) return;
                float c = cost[a] + Length(At(b) - At(a));
                if (c >= cost[b]) return;
                cost[b] = c;
                parent[b] = a;
                open.Enqueue(b, c + Length(to - At(b)));
            }
        }
        if (!done[endId]) return null;

        List<Vector2> corners = new List<Vector2>();
        for (int id = parent[endId]; id != startId; id = parent[id]) corners.Add(nodes[id]);
        corners.Reverse();
        return corners;
    }

    List<int> VisibleOf(int id)
    {
        if (visible[id] == null) visible[id] = VisibleFrom(nodes[id]);
        return visible[id];
    }

    List<int> VisibleFrom(Vector2 p)
    {
        List<int> seen = new List<int>();
        for (int j = 0; j < nodes.Count; j++)
            if (nodes[j] != p && !Blocked(p, nodes[j])) seen.Add(j);
        return seen;
    }

    // ---- geometry ----
    bool Blocked(Vector2 a, Vector2 b)
    {
        Rect box = Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        foreach (Obstacle o in obstacles)
        {
            if (!o.bounds.Overlaps(box)) continue;
            int n = o.grown.Length;
            for (int i = 0; i < n; i++)
                if (SegmentsMeet(a, b, o.grown[i], o.grown[(i + 1) % n])) return true;
        }
        return false;
    }

    bool InsideAny(Vector2 p)
    {
        foreach (Obstacle o in obstacles)
            if (o.bounds.Contains(p) && Inside(p, o.grown)) return true;
        return false;
    }

    static bool Inside(Vector2 p, Vector2[] poly)
    {
        bool inside = false;
        for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            if ((poly[i].y > p.y) != (poly[j].y > p.y)
                && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                inside = !inside;
        return inside;
    }

    static bool SegmentsMeet(Vector2 a, Vector2 b, Vector2 p, Vector2 q)
    {
        float d1 = Cross(q - p, a - p), d2 = Cross(q - p, b - p);
        float d3 = Cross(b - a, p - a), d4 = Cross(b - a, q - a);
        if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f))) return true;
        return (d1 == 0f && OnSegment(a, p, q)) || (d2 == 0f && OnSegment(b, p, q))
            || (d3 == 0f && OnSegment(p, a, b)) || (d4 == 0f && OnSegment(q, a, b));
    }

    static bool OnSegment(Vector2 x, Vector2 p, Vector2 q)
    {
        return x.x >= Mathf.Min(p.x, q.x) && x.x <= Mathf.Max(p.x, q.x) && x.y >= Mathf.Min(p.y, q.y) && x.y <= Mathf.Max(p.y, q.y);
    }

    static Vector2 ClosestOnSegment(Vector2 x, Vector2 p, Vector2 q)
    {
        Vector2 d = q - p;
        float t = d.sqrMagnitude > 0f ? Mathf.Clamp01(Dot(x - p, d) / d.sqrMagnitude) : 0f;
        return p + d * t;
    }

    static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
    static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
    static float Length(Vector2 v) { return (float)Math.Sqrt(v.sqrMagnitude); }
    static Vector2 Unit(Vector2 v) { float l = Length(v); return l > 0f ? v / l : Vector2.zero; }

    // the right of the direction for a counter-clockwise polygon (side 1), the left for a clockwise one
    static Vector2 Outward(Vector2 e, float side) { return side > 0f ? new Vector2(e.y, -e.x) : new Vector2(-e.y, e.x); }
}
