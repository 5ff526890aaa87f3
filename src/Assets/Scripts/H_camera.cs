/*
 * Orbits a camera around a pivot and eases the actual angles and pan toward their targets. Each
 * LateUpdate first takes in outside writes, then reads input (current camera only), follows
 * objects, eases, switches first person at the zoom limit, places the transform and remembers the
 * values for the next frame's comparison. The shake and mode flags are static, so every rig shares
 * them. Only CurCamera applies the shake.
 */
using UnityEngine;

// Камера-риг: крутится вокруг точки (PaningX, PaningZ) - Rot_X наклон, Rot_Z поворот, Zoom - дистанция.
// Targ_Rot_* и Paning*_targ - куда камера плавно едет; прямая запись в Rot_*/Paning* сдвигает и цель.
// Rot_Z держится в 0..360, Targ_Rot_Z в 360..720.
[RequireComponent(typeof(Camera))]
public class H_camera : MonoBehaviour
{
	public static H_camera CurCamera;
	static Camera viewCamera; // камера без рига, включённая через ChangeCamera(Camera)

	public static bool FreeCameraMode;
	public static bool isDisabledZoom;
	public static bool isDisabledFreeCamera;
	public static float cameraRotationSpeed = 10f;

	public static bool Stereo3D;
	public static bool Stereo3D_splitVertical;
	public static float Stereo3D_eyeDst = 0.01f;
	public static float Stereo3D_depth = 0.35f;

	static float shakeOnce, shakeRegular;

	public float Rot_X, Rot_Z, Targ_Rot_X, Targ_Rot_Z;
	public float Rot_X_min = -80f, Rot_X_max = 80f;

	public float Zoom = 5f;
	public float Zoom_speed = 5f;
	public float Zoom_min = 1f, Zoom_max = 20f;
	public bool FirstPersonOnZoom; // зум внутрь до упора - вид от первого лица с корабля

	public float PaningX, PaningZ, PaningX_targ, PaningZ_targ, PaningY;
	public bool PanByDrag; // нажатие ЛКМ/пальцем включает Pan_By_LMB_or_Finger (карта)
	public bool Pan_By_LMB_or_Finger;
	public Transform Pan_As_Align_To_Object;

	public Transform Rot_As_Fallow_object;
	public bool Rot_As_Fallow_Active;

	public bool LockCameraControl;
	public bool Rot_By_LMB_or_Finger;
	public bool Rot_By_RMB_or_TwoFingers;
	public bool Rot_By_MouseMove;
	public bool Rot_By_MouseMove_lock_cursor;

	public Camera FirstEyeCamera, SecondEyeCamera;

	float wasRot_X, wasRot_Z, wasTarg_Rot_X, wasTarg_Rot_Z;
	float wasPaningX, wasPaningZ, wasPaningX_targ, wasPaningZ_targ;

	/// <summary>
	/// Calls GetComponent on every access.
	/// </summary>
	public Camera CameraComponent
	{
		get { return GetComponent<Camera>(); }
	}

	/// <summary>
	/// The pivot is set Zoom units ahead of the camera, so Place later puts the camera back exactly
	/// where the scene had it. Normalize turns an euler pitch of 350 into -10.
	/// </summary>
	void Awake()
	{
		// риг начинает с того места, где камера стоит в сцене
		Vector3 angles = transform.eulerAngles;
		Rot_X = Targ_Rot_X = angles.x;
		Rot_Z = Targ_Rot_Z = angles.y;
		Vector3 pivot = transform.position + transform.forward * Zoom;
		PaningX = PaningX_targ = pivot.x;
		PaningY = pivot.y;
		PaningZ = PaningZ_targ = pivot.z;
		Normalize();
		Remember();
		// the camera the scene starts with is the current one
		if (CurCamera == null) CurCamera = this;
	}

	void LateUpdate()
	{
		TakeOuterChanges();

		if (this == CurCamera && !LockCameraControl) ProcessInput();

		if (Rot_As_Fallow_Active && Rot_As_Fallow_object != null)
			Targ_Rot_Z = Rot_As_Fallow_object.eulerAngles.y;

		if (Pan_As_Align_To_Object != null && !FreeCameraMode)
		{
			Vector3 pos = Pan_As_Align_To_Object.position;
			PaningX_targ = pos.x;
			PaningZ_targ = pos.z;
			PaningY = pos.y;
		}

		// At speed 10 and 60 fps, k is about 0.167, so each frame closes about a sixth of the
		// remaining gap. The cap at 1 keeps a long frame from overshooting.
		float k = Mathf.Min(1f, Time.unscaledDeltaTime * cameraRotationSpeed);
		// DeltaAngle takes the shortest signed arc, so the 360 offset of Targ_Rot_Z does no harm.
		// For Rot_Z 350 and a target of 370, the step is +20, not -340.
		Rot_Z += Mathf.DeltaAngle(Rot_Z, Targ_Rot_Z) * k;
		Rot_X += Mathf.DeltaAngle(Rot_X, Targ_Rot_X) * k;
		PaningX += (PaningX_targ - PaningX) * k;
		PaningZ += (PaningZ_targ - PaningZ) * k;
		Normalize();

		// This runs before the clamp below, so a Zoom pushed under Zoom_min is seen here. After
		// clamping it rests at Zoom_min, and leaving first person needs Zoom above it.
		if (FirstPersonOnZoom)
		{
			if (!Auto_camera.FirstPerson && Zoom < Zoom_min && !FreeCameraMode)
			{
				Auto_camera.FirstPerson = true;
				T_Core.MyShip.SetShipView(Ship.ViewType.FirstPerson);
			}
			else if (Auto_camera.FirstPerson && Zoom > Zoom_min)
			{
				Exit_firstPerson();
			}
		}
		Zoom = Mathf.Clamp(Zoom, Zoom_min, Zoom_max);

		Place();
		Remember();
	}

	// кто-то снаружи записал Rot_*/Paning*, не трогая цель - цель едет вместе
	void TakeOuterChanges()
	{
		if (Rot_X != wasRot_X && Targ_Rot_X == wasTarg_Rot_X) Targ_Rot_X += Rot_X - wasRot_X;
		if (Rot_Z != wasRot_Z && Targ_Rot_Z == wasTarg_Rot_Z) Targ_Rot_Z += Rot_Z - wasRot_Z;
		if (PaningX != wasPaningX && PaningX_targ == wasPaningX_targ) PaningX_targ += PaningX - wasPaningX;
		if (PaningZ != wasPaningZ && PaningZ_targ == wasPaningZ_targ) PaningZ_targ += PaningZ - wasPaningZ;
		Normalize();
	}

	void ProcessInput()
	{
		SaveDataSettings settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
		float sens = 0.7f + settings.mainCameraSensitivity;
		float invX = settings.invertedX ? -1f : 1f;
		float invY = settings.invertedY ? -1f : 1f;

		// A press starts drag panning, and the flag stays set after release.
		if (PanByDrag && H_input.Down[0] && !H_input.OnGui) Pan_By_LMB_or_Finger = true;
		bool panning = (Pan_By_LMB_or_Finger || FreeCameraMode) && !H_input.OnGui;

		Vector2 d = Vector2.zero;
		if (panning && H_input.Moving[0])
		{
			// тянем мир: точка уходит против движения пальца
			Vector2 f = H_input.Frame_delta[0] * Zoom;
			float sin = Mathf.Sin(Rot_Z * Mathf.Deg2Rad);
			float cos = Mathf.Cos(Rot_Z * Mathf.Deg2Rad);
			PaningX_targ -= f.x * cos + f.y * sin;
			PaningZ_targ -= f.y * cos - f.x * sin;
		}
		else if (Rot_By_LMB_or_Finger && H_input.Moving[0] && !H_input.Downed[1] && !H_input.OnGui)
		{
			d = H_input.Frame_delta[0];
		}
		// Later sources overwrite d, so the precedence is mouse move, then right button or two
		// fingers, then left button or finger.
		if (Rot_By_RMB_or_TwoFingers && H_input.Downed[1] && !H_input.OnGui) d = H_input.Frame_delta[1];
		if (Rot_By_MouseMove) d = H_input.Mouse_Move_delta;

		// With sens 1, a delta of 0.5 turns the yaw by 90 degrees.
		Targ_Rot_Z += d.x * 180f * sens * invX;
		Targ_Rot_X -= d.y * 90f * sens * invY;
		Normalize();
	}

	/// <summary>
	/// Pitch is wrapped into -180..180 before clamping. Targ_Rot_Z of -30 becomes 330 + 360 = 690.
	/// </summary>
	void Normalize()
	{
		Rot_X = Mathf.Clamp(Mathf.Repeat(Rot_X + 180f, 360f) - 180f, Rot_X_min, Rot_X_max);
		Targ_Rot_X = Mathf.Clamp(Mathf.Repeat(Targ_Rot_X + 180f, 360f) - 180f, Rot_X_min, Rot_X_max);
		Rot_Z = Mathf.Repeat(Rot_Z, 360f);
		Targ_Rot_Z = Mathf.Repeat(Targ_Rot_Z, 360f) + 360f;
	}

	void Remember()
	{
		wasRot_X = Rot_X; wasRot_Z = Rot_Z; wasTarg_Rot_X = Targ_Rot_X; wasTarg_Rot_Z = Targ_Rot_Z;
		wasPaningX = PaningX; wasPaningZ = PaningZ; wasPaningX_targ = PaningX_targ; wasPaningZ_targ = PaningZ_targ;
	}

	void Place()
	{
		Quaternion rot = Quaternion.Euler(Rot_X, Rot_Z, 0f);
		if (FirstPersonOnZoom && Auto_camera.FirstPerson)
			transform.position = T_Core.MyShip.FirstPersonCampos.position;
		else
			transform.position = new Vector3(PaningX, PaningY, PaningZ) - rot * Vector3.forward * Zoom;

		if (this == CurCamera)
		{
			// Random tilt of up to 5% of the summed shake power, in degrees. shakeOnce decays by
			// about 10% a frame at 60 fps. shakeRegular is cleared every frame, so ShakeRegular
			// has to be called each frame to last.
			float amp = (shakeOnce + shakeRegular) * 0.05f;
			if (amp > 0f) rot = rot * Quaternion.Euler(Random.Range(-amp, amp), Random.Range(-amp, amp), 0f);
			shakeOnce *= Mathf.Max(0f, 1f - Time.deltaTime * 6f);
			shakeRegular = 0f;
		}
		transform.rotation = rot;
	}

	public static void ChangeCamera(string name)
	{
		H_camera next = null;
		// The last rig whose object name matches wins.
		foreach (H_camera cam in Resources.FindObjectsOfTypeAll(typeof(H_camera)) as H_camera[])
		{
			if (cam.gameObject.name == name) next = cam;
		}
		Switch(next, null);
	}

	// камера без рига (вид на корабль) - CurCamera остаётся прежней
	public static void ChangeCamera(Camera camera)
	{
		H_camera rig = camera.GetComponent<H_camera>();
		Switch(rig, rig != null ? null : camera);
	}

	static void Switch(H_camera next, Camera view)
	{
		// FindObjectsOfTypeAll also finds inactive rigs, so every rig except next is switched off.
		// A plain view camera returns early and leaves CurCamera unchanged.
		foreach (H_camera cam in Resources.FindObjectsOfTypeAll(typeof(H_camera)) as H_camera[])
		{
			if (cam != next) cam.gameObject.SetActive(false);
		}
		if (viewCamera != null && viewCamera != view) viewCamera.gameObject.SetActive(false);
		viewCamera = view;

		if (view != null)
		{
			view.gameObject.SetActive(true);
			view.enabled = true;
			return;
		}
		next.gameObject.SetActive(true);
		CurCamera = next;
		next.ResetStereo3D();
	}

	public static void ToggleFreeCamera()
	{
		// Free camera can always be turned off, but it can only be turned on when it isn't
		// disabled.
		if (!FreeCameraMode && isDisabledFreeCamera) return;
		FreeCameraMode = !FreeCameraMode;
	}

	// плавно повернуть текущую камеру к точке (скорость - cameraRotationSpeed)
	public static void LookAtTarget(Vector3 target)
	{
		// Atan2(dx, dz) measures yaw from +Z toward +X, like Unity's euler y, so a target straight
		// along +X gives 90. Pitch is left as it is.
		CurCamera.Targ_Rot_Z = (float)System.Math.Atan2(target.x - CurCamera.PaningX, target.z - CurCamera.PaningZ) * Mathf.Rad2Deg;
		CurCamera.Normalize();
	}

	public static void ShakeOnce(float power)
	{
		// Max keeps a weaker hit from cutting short a stronger shake still decaying.
		shakeOnce = Mathf.Max(shakeOnce, power);
	}

	// вызывается каждый кадр, пока трясёт
	public static void ShakeRegular(float power)
	{
		shakeRegular = Mathf.Max(shakeRegular, power);
	}

	public void Exit_firstPerson()
	{
		Auto_camera.FirstPerson = false;
		T_Core.MyShip.SetShipView(Ship.ViewType.Default);
	}

	public void ResetStereo3D()
	{
		FirstEyeCamera.gameObject.SetActive(Stereo3D);
		SecondEyeCamera.gameObject.SetActive(Stereo3D);
		Set3Dsettings();
	}

	// глаза разнесены на Stereo3D_eyeDst и сведены на Stereo3D_depth градусов
	public void Set3Dsettings()
	{
		// With eyeDst 0.01, the eyes sit at ±0.005 and toe in by ±Stereo3D_depth degrees.
		float half = Stereo3D_eyeDst * 0.5f;
		FirstEyeCamera.transform.localPosition = new Vector3(-half, 0f, 0f);
		FirstEyeCamera.transform.localRotation = Quaternion.Euler(0f, Stereo3D_depth, 0f);
		SecondEyeCamera.transform.localPosition = new Vector3(half, 0f, 0f);
		SecondEyeCamera.transform.localRotation = Quaternion.Euler(0f, -Stereo3D_depth, 0f);
	}
}
