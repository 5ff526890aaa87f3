using UnityEngine;

// Точка, за которой плавно идёт основная камера (следует за кораблём игрока), и кинокадры (ракурсы) во время боя
public class Auto_camera : MonoBehaviour
{
	public static Auto_camera singletone;
	public static bool FirstPerson;
	public static float TargRot, CurRot;
	public static Vector3 MidPointSmooth;

	public Camera MainCamera;
	public float Rot_wasZ;
	public float FollowSpeed = 3f;

	static Camera rakurs;
	static Transform rakursTarget;
	static float rakursTime;

	void Awake()
	{
		singletone = this;
		MidPointSmooth = transform.position;
	}

	void LateUpdate()
	{
		if (T_Core.MyShip != null)
		{
			MidPointSmooth += (T_Core.MyShip.transform.position - MidPointSmooth) * Mathf.Min(1f, Time.deltaTime * FollowSpeed);
			transform.position = MidPointSmooth;
		}

		if (rakurs != null)
		{
			if (rakursTarget != null) rakurs.transform.LookAt(rakursTarget);
			rakursTime -= Time.deltaTime;
			if (rakursTime <= 0f) OffRakurs();
		}
	}

	// показать кадр с камеры cam на sec секунд (смотрит на target, если он есть)
	public static void SetRakurs(Camera cam, float sec, Transform target = null)
	{
		if (rakurs != null) OffRakurs();
		rakurs = cam;
		rakursTime = sec;
		rakursTarget = target;
		cam.gameObject.SetActive(true);
		cam.enabled = true;
		if (target != null) cam.transform.LookAt(target);
		singletone.MainCamera.enabled = false;
	}

	public static void OffRakurs()
	{
		if (rakurs != null) rakurs.enabled = false;
		rakurs = null;
		rakursTarget = null;
		singletone.MainCamera.enabled = true;
	}
}
