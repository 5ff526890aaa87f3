/*
 * Makes a UI element ignore input by adding a CanvasGroup that is neither interactable nor
 * raycast-blocking. It can also switch off visual transitions on Selectables on the element and
 * its children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class RectTransformExtensions
{
	public static void MakeNonInteractable (this RectTransform rectTransform, bool disableTransitions = false)
	{
		var canvasGroup = rectTransform.gameObject.AddComponent<CanvasGroup> ();
		// Non-blocking raycasts let clicks reach whatever lies beneath the element.
		canvasGroup.interactable = canvasGroup.blocksRaycasts = false;

		if (disableTransitions) {
			var selectables = new List<Selectable> ();
			selectables.AddRange (rectTransform.GetComponents<Selectable> ());
			selectables.AddRange (rectTransform.GetComponentsInChildren<Selectable> ());
			foreach (var c in selectables) {
				c.transition = Selectable.Transition.None;
			}
		}
	}
}
