/*
 * Each LateUpdate moves this object to the camera position mirrored across y=0.
 */
using UnityEngine;

public class Sea_reflector : MonoBehaviour
{
	public ReflectionProbe me;

	private void Start()
	{
	}

	private void LateUpdate()
	{
		var position = H_camera.CurCamera.transform.position;
		position.y = -position.y;
		transform.position = position;
	}
}
