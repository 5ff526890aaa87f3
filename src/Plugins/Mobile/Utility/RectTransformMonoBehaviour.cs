using UnityEngine;

// Base of the UI components that work with their own RectTransform
public class RectTransformMonoBehaviour : MonoBehaviour
{
	public RectTransform RectTransform { get; private set; }

	protected virtual void Awake ()
	{
		RectTransform = transform as RectTransform;
	}
}
