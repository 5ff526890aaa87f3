using UnityEngine;

// Кнопка на объекте в мире (точка на карте): щелчок по её коллайдеру вызывает DelegateAction
public class H_UI_button : MonoBehaviour
{
	public H_Core.H_delegate DelegateAction;

	void Update()
	{
		if (!H_input.Click[0] || H_input.OnGui || DelegateAction == null) return;

		Ray ray = H_camera.CurCamera.CameraComponent.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray.origin, ray.direction, out hit) && hit.collider.transform.IsChildOf(transform))
			DelegateAction();
	}
}
