/*
 * Every frame after the Update calls, keeps this object at the current camera's position, 0.07
 * units lower.
 */
using UnityEngine;

public class SkyBoxAlign : MonoBehaviour
{
	void LateUpdate()
	{
		transform.position = H_camera.CurCamera.transform.position - Vector3.up * 0.07f;
	}
}
