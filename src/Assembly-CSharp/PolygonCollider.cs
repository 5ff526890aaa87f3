/*
 * Holds one object's polygon outline, wall height and boarding rectangle, with helpers that move
 * points between local spaces, build a wall MeshCollider and trace the union of two outlines.
 * ChangePolygonPivot does the shared conversion: it maps each point from one Transform's local
 * space through world space into another's. GetPolygonTransformed and
 * GetSmallestBoardingAreaAsPolygon use it so that two colliders' shapes can be compared in one
 * frame. BuildWallCollider adds a MeshCollider, and Clean removes one.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PolygonCollider : MonoBehaviour
{
	[SerializeField] private Vector3[] points;
	[SerializeField] private float wallHeight;
	[SerializeField] private Rect boardingArea;

	public void SetPoints(Vector3[] p)
	{
		points = p;
	}

	public Vector3[] GetPoints()
	{
		return points;
	}

	public Rect GetBoardingArea()
	{
		return boardingArea;
	}

	public Rect GetSmallestBoardingArea(Rect anotherArea)
	{
		// Only the heights are compared, and on a tie this object's own area is returned.
		if (boardingArea.height > anotherArea.height)
			return anotherArea;
		else
			return boardingArea;
	}

	public Vector3[] GetSmallestBoardingAreaAsPolygon(PolygonCollider anotherCollider)
	{
		// When the other area is shorter, its corners are re-expressed in this object's local
		// space, so both branches return points in the same frame.
		if (boardingArea.height > anotherCollider.GetBoardingArea().height)
		{
			Vector3[] boardingAreaTransformed = anotherCollider.GetBoardingAreaAsPolygon();
			PolygonCollider.ChangePolygonPivot(ref boardingAreaTransformed, anotherCollider.transform, transform);
			return boardingAreaTransformed;
		}
		else
			return GetBoardingAreaAsPolygon();
	}

	public Vector3[] GetBoardingAreaAsPolygon()
	{
		// The corners lie in the XZ plane with y = 0, in the order xMin/yMin, xMin/yMax,
		// xMax/yMax, xMax/yMin.
		Vector3[] polygon = new Vector3[4];

		Vector3 pos = new Vector3(boardingArea.x, 0, boardingArea.y);
		polygon[0] = pos + new Vector3(boardingArea.xMin, 0, boardingArea.yMin);
		polygon[1] = pos + new Vector3(boardingArea.xMin, 0, boardingArea.yMax);
		polygon[2] = pos + new Vector3(boardingArea.xMax, 0, boardingArea.yMax);
		polygon[3] = pos + new Vector3(boardingArea.xMax, 0, boardingArea.yMin);

		return polygon;
	}

	public static void ChangePolygonPivot(ref Vector3[] polygon, Transform orginalPivot, Transform newPivot)
	{
		// The array is changed in place, and the ref parameter is never reassigned.
		for (int point = 0; point < polygon.Length; point++)
			polygon[point] = newPivot.InverseTransformPoint(orginalPivot.TransformPoint(polygon[point]));
	}

	public Vector3[] GetPolygonTransformed(PolygonCollider newPivot)
	{
		// The points are copied first, so the serialized points stay in this object's space.
		Vector3[] transformedPoints = new Vector3[points.Length];
		points.CopyTo(transformedPoints, 0);
		ChangePolygonPivot(ref transformedPoints, transform, newPivot.transform);
		return transformedPoints;
	}

	/// <summary>
	/// Builds a closed band of quads around refPoints treated as a loop, reaching wallHeight above
	/// and below each point; refPoints must not be empty, since the closing edge indexes its last
	/// element.
	/// </summary>
	public void BuildWallCollider(Vector3[] refPoints)
	{
		Mesh polygonMesh = new Mesh();
		List<Vector3> vertices = new List<Vector3>(refPoints.Length * 2);
		Vector3 cachedPos = transform.position;
		for (int point = 0; point < refPoints.Length; point++)
		{
			// Point i gives the top vertex 2i and the bottom vertex 2i+1.
			vertices.Add(refPoints[point] + Vector3.up * wallHeight);
			vertices.Add(refPoints[point] - Vector3.up * wallHeight);
		}

		polygonMesh.SetVertices(vertices);
		// There are six indices per edge and one edge per point, counting the edge that closes the
		// loop.
		int[] triangles = new int[refPoints.Length * 2 * 3];

		for (int point = 0; point < refPoints.Length - 1; point++)
		{
			// For point 1, this writes the triangles (2,4,3) and (4,5,3), joining the top and
			// bottom of point 1 to those of point 2.
			triangles[point * 6] = 2 * point;
			triangles[point * 6 + 1] = 2 + 2 * point;
			triangles[point * 6 + 2] = 1 + 2 * point;
			triangles[point * 6 + 3] = 2 + 2 * point;
			triangles[point * 6 + 4] = 3 + 2 * point;
			triangles[point * 6 + 5] = 1 + 2 * point;
		}

		// The closing edge joins the last point back to point 0; with 3 points it writes (4,0,5)
		// and (0,1,5) at indices 12 to 17.
		int pointIndex = refPoints.Length - 1;
		int lastPoint = vertices.Count - 1;
		triangles[pointIndex * 6] = lastPoint - 1;
		triangles[pointIndex * 6 + 1] = 0;
		triangles[pointIndex * 6 + 2] = lastPoint;
		triangles[pointIndex * 6 + 3] = 0;
		triangles[pointIndex * 6 + 4] = 1;
		triangles[pointIndex * 6 + 5] = lastPoint;

		polygonMesh.SetTriangles(triangles, 0);
		// Each call adds another MeshCollider.
		MeshCollider col = gameObject.AddComponent<MeshCollider>();
		col.sharedMesh = polygonMesh;
	}

	public void Clean()
	{
		if (GetComponent<MeshCollider>() != null)
			Destroy(GetComponent<MeshCollider>());
	}

	/// <summary>
	/// Both arrays must be in the same space. The walk starts from the point with the least x
	/// across both polygons, then follows the current polygon's edges and switches polygons at the
	/// nearest crossing with the other one.
	/// </summary>
	public List<Vector3> FindPolygonUnion(Vector3[] otherPoints)
	{
		int currentObjectID = 0;
		int curPointIndex = 0;
		Vector3 startPoint = points[curPointIndex];

		for (int curObjectID = 0; curObjectID < 2; curObjectID++)
		{
			Vector3[] searchArray = curObjectID == 0 ? points : otherPoints;
			for (int point = 0; point < searchArray.Length; point++)
			{
				Vector3 comparePoint = searchArray[point];
				// A tie in x goes to the point with the larger z.
				if (comparePoint.x < startPoint.x || (comparePoint.x == startPoint.x && comparePoint.z > startPoint.z))
				{
					currentObjectID = curObjectID;
					curPointIndex = point;
					startPoint = searchArray[curPointIndex];
				}
			}
		}

		List<Vector3> unionPolygon = new List<Vector3>(points.Length);

		Vector3[] currentObjectPoints = currentObjectID == 0 ? points : otherPoints;
		Vector3[] otherObjectPoints = otherPoints;
		Vector3 curPoint = startPoint;
		Vector3 glStartPoint = curPoint;

		unionPolygon.Add(glStartPoint);

		while (true)
		{
			int nextPointID = (curPointIndex + 1) % currentObjectPoints.Length;
			Vector3 nextPoint = currentObjectPoints[nextPointID];

			int nextObjectID = (currentObjectID + 1) % 2;
			otherObjectPoints = nextObjectID == 0 ? points : otherPoints;

			// lastLength starts at 2 to mean no hit, so only a Ua below 2 is kept; a Ua must also
			// exceed 0.001 so that the crossing just left is not found again.
			Vector3 lastIntersectionPoint = new Vector3(0, 0);
			int lastDelatPonitID = -1;
			float lastLength = 2;

			for (int otherPoint = 0; otherPoint < otherObjectPoints.Length; otherPoint++)
			{
				int nextOtherPoint = (otherPoint + 1) % otherObjectPoints.Length;
				Vector3 A = otherObjectPoints[otherPoint];
				Vector3 B = otherObjectPoints[nextOtherPoint];
				bool linesParallel;
				bool onTheLine;
				Vector3 intersectionPoint;
				Vector3 normal;
				Vector3 collinearVector;
				float Ua;
				float Ub;

				FindIntersection(curPoint, nextPoint, A, B, out linesParallel, out onTheLine, out intersectionPoint, out normal, out collinearVector, out Ua, out Ub);
				if (!onTheLine)
					continue;

				if (Ua > 0.001 && Ua < lastLength)
				{
					if (Ua < lastLength)
					{
						lastLength = Ua;
						lastDelatPonitID = otherPoint;
						lastIntersectionPoint = intersectionPoint;
					}
				}
			}

			if (lastLength < 2)
			{
				unionPolygon.Add(lastIntersectionPoint);
				// The walk resumes at the crossed edge's first vertex, so the next step heads to
				// that edge's second vertex.
				curPointIndex = lastDelatPonitID;
				currentObjectID = (currentObjectID + 1) % 2;

				if (currentObjectID == 0)
					currentObjectPoints = points;
				else
					currentObjectPoints = otherPoints;

				curPoint = lastIntersectionPoint;
			}
			else
			{
				curPoint = nextPoint;
				curPointIndex = nextPointID;
				// The walk stops only when a vertex step lands exactly on the start point, which
				// is already the first entry of the list.
				if (curPoint == glStartPoint)
					break;
				else
					unionPolygon.Add(curPoint);
			}
		}

		return unionPolygon;
	}
}
