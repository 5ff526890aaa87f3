using UnityEngine;

// Размер интерфейса: камера UI отодвигается на Settings.UISize (-1300 мелко .. -150 крупно)
public class H_UI_Resizer : MonoBehaviour
{
	public static H_UI_Resizer singletone;
	public static bool DefaultCamAction = true; // в стерео-3D луч от указателя идёт из первого глаза

	public Camera CameraUI;
	public Canvas Canvas;

	void Awake()
	{
		singletone = this;
	}

	void FixedUpdate()
	{
		Vector3 pos = CameraUI.transform.localPosition;
		pos.z = SingletonMonoBehaviour<SavesManager>.Instance.Settings.UISize;
		CameraUI.transform.localPosition = pos;
	}

	public void CallFixedUpdate()
	{
		FixedUpdate();
	}
}
