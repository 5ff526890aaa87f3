/*
 * GameObject helpers: a prefab check by scene build index, world corners from a RectTransform or
 * else from Renderer or Collider2D bounds, a rect built from those corners, and
 * active-in-hierarchy.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static bool IsPrefabRuntime (this GameObject gameObject)
	{
		// Any object whose scene has a negative build index counts, which includes prefab assets.
		return gameObject.scene.buildIndex < 0;
	}

	public static Vector3[] GetWorldCorners (this GameObject gameObject)
	{
		var corners = new Vector3[4];

		var rectTransform = gameObject.GetComponent<RectTransform> ();
		if (rectTransform) {
			rectTransform.GetWorldCorners (corners);
		} else {
			Bounds bounds = new Bounds ();
			Renderer rend = gameObject.GetComponent<Renderer> ();
			if (rend) {
				bounds = rend.bounds;
			} else {
				var coll = gameObject.GetComponent<Collider2D> ();
				if (coll) {
					bounds = coll.bounds;
				}
			}
			// If no bounds were found, or they equal the default, every corner stays Vector3.zero.
			if (bounds != new Bounds ()) {
				// Same order as RectTransform corners: bottom-left, top-left, top-right,
				// bottom-right, all at max z.
				corners [0] = new Vector3 (bounds.min.x, bounds.min.y, bounds.max.z);
				corners [1] = new Vector3 (bounds.min.x, bounds.max.y, bounds.max.z);
				corners [2] = new Vector3 (bounds.max.x, bounds.max.y, bounds.max.z);
				corners [3] = new Vector3 (bounds.max.x, bounds.min.y, bounds.max.z);
			}
		}

		return corners;
	}

	public static Rect GetWorldRect (this GameObject gameObject)
	{
		var corners = GetWorldCorners (gameObject);

		// Corners (0,0), (0,5), (10,5) give Rect(0, 0, 10, 5).
		return new Rect (corners [0].x, corners [0].y, corners [2].x - corners [1].x, corners [1].y - corners [0].y);
	}

	public static bool GetActive (this GameObject target)
	{
		return target.activeInHierarchy;
	}
}
