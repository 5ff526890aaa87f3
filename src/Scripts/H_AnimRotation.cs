using UnityEngine;

// Постоянное вращение объекта (винт, решётка клетки), пока компонент включён
public class H_AnimRotation : MonoBehaviour
{
	public Vector3 Axis = Vector3.up;
	public float Speed = 90f; // градусов в секунду

	void Update()
	{
		transform.Rotate(Axis, Speed * Time.deltaTime);
	}
}
