using UnityEngine;

public partial class PolygonCollider
{
	// Пересечение отрезка p1-p2 с отрезком A-B в плоскости палубы (x, z).
	// Ua, Ub - доли длины первого и второго отрезка до точки пересечения прямых;
	// onTheLine - точка лежит на обоих отрезках. Параллельные (и совпадающие) - без точки.
	// normal - нормаль к A-B в плоскости, collinearVector - направление A-B.
	public static void FindIntersection(Vector3 p1, Vector3 p2, Vector3 A, Vector3 B, out bool linesParallel, out bool onTheLine, out Vector3 intersectionPoint, out Vector3 normal, out Vector3 collinearVector, out float Ua, out float Ub)
	{
		float d1x = p2.x - p1.x;
		float d1z = p2.z - p1.z;
		float d2x = B.x - A.x;
		float d2z = B.z - A.z;

		collinearVector = new Vector3(d2x, 0f, d2z).normalized;
		normal = new Vector3(-d2z, 0f, d2x).normalized;

		float denom = d2z * d1x - d2x * d1z;
		if (Mathf.Abs(denom) < 1e-7f)
		{
			linesParallel = true;
			onTheLine = false;
			intersectionPoint = Vector3.zero;
			Ua = 0f;
			Ub = 0f;
			return;
		}

		linesParallel = false;
		Ua = (d2x * (p1.z - A.z) - d2z * (p1.x - A.x)) / denom;
		Ub = (d1x * (p1.z - A.z) - d1z * (p1.x - A.x)) / denom;
		intersectionPoint = p1 + (p2 - p1) * Ua;
		onTheLine = Ua >= 0f && Ua <= 1f && Ub >= 0f && Ub <= 1f;
	}
}
