/*
 * Holds bottom-fit settings and a helper that turns a RectTransform corner into a screen
 * coordinate through the UI canvas camera. Start and Update are empty.
 */
using UnityEngine;

public class CanvasFitter : MonoBehaviour
{
	private enum FitPart
	{
		Top,
		Bottom,
		Left,
		Right
	}

	[SerializeField]
	private bool fitBottom;
	[SerializeField]
	private RectTransform bottomElement;
	[SerializeField]
	private FitPart bottomFit;
	[SerializeField]
	private float bottomAdditionalOffset = 0f;

	private void Start ()
	{
	}

	/// <summary>
	/// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so Top reads the
	/// top-left y and Right reads the bottom-right x.
	/// </summary>
	private float GetElementPosition (RectTransform elem, FitPart part)
	{
		Vector3[] worldCorners = new Vector3[4];
		bottomElement.GetWorldCorners (worldCorners);

		var camera = H_UI_Resizer.singletone.Canvas.worldCamera;
		// Returns 0 when the canvas has no world camera.
		if (camera != null) {
			switch (part) {
			case FitPart.Top:
				return camera.WorldToScreenPoint (worldCorners [1]).y;
			case FitPart.Bottom:
				return camera.WorldToScreenPoint (worldCorners [0]).y;
			case FitPart.Left:
				return camera.WorldToScreenPoint (worldCorners [0]).x;
			case FitPart.Right:
				return camera.WorldToScreenPoint (worldCorners [3]).x;
			}
		}

		return 0f;
	}

	private void Update ()
	{
	}
}
