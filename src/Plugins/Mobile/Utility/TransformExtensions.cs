/*
 * Extensions that set one local position axis while keeping the others, and queue destruction of
 * every child.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static void SetLocalPositionX (this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void SetLocalPositionZ (this Transform transform, float z)
	{
		Vector3 position = transform.localPosition;
		position.z = z;
		transform.localPosition = position;
	}

	public static void DestroyChildren (this Transform transform)
	{
		// Unity defers Destroy until the end of the frame, so the children remain until then.
		for (int i = transform.childCount - 1; i >= 0; i--) {
			Object.Destroy (transform.GetChild (i).gameObject);
		}
	}
}
