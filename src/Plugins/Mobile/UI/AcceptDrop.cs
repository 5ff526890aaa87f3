/*
 * A drop target that raises onDropEvent with the dragged object's Drag component, when it has one,
 * so inspector listeners can handle the drop.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class AcceptDrop : BaseMonoBehaviour, IDropHandler
{
	[SerializeField]
	private OnDropEvent onDropEvent;

	public void OnDrop (PointerEventData eventData)
	{
		var drag = eventData.pointerDrag.GetComponent<Drag> ();
		if (drag) {
			onDropEvent.Invoke (drag);
		}
	}

	[System.Serializable]
	public class OnDropEvent : UnityEvent<Drag>
	{
	}
}
