/*
 * Gathers mouse, touch and gamepad input once per frame into static arrays that other code reads,
 * and moves a gamepad cursor over uGUI controls. Awake sets the static singletone and the plane
 * that pointer rays are cast against. LateUpdate fills pointer state (press, hold, release, click,
 * drag, double click, plane hit), applies wheel zoom, and samples joystick buttons and axes into
 * 48 edge-detected slots. It then uses those slots to move the cursor between Link elements and
 * act on the control under it. Update handles remapping: Gamepad_ListenSet opens listen mode, and
 * the next pressed slot is stored into the settings' gamepadMap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class H_input : MonoBehaviour {
	/// <summary>
	/// Gamepad_Down, Gamepad_Downed and Gamepad_Up share a 48-slot layout: 0–19 are joystick
	/// buttons 0–19, 20–33 are axes 1–14 pushed above +0.4, and 34–47 are the same axes pushed
	/// below −0.4. Down and Up are true for one frame on the edge, and Downed stays true while
	/// held. For example, axis 3 (i=2) pushed to 0.9 lights slot 22, and pulled to −0.9 it lights
	/// slot 36.
	/// </summary>
	public static bool[] Gamepad_Down = new bool[48];
	public static bool[] Gamepad_Downed = new bool[48];
	public static bool[] Gamepad_Up = new bool[48];
	/// <summary>
	/// Raw values of the input axes "Axis_1" to "Axis_14", forced to 0 while UseGamepad is off.
	/// </summary>
	public static float[] Gamepad_Axis = new float[14];
	/// <summary>
	/// Elements the gamepad cursor can move between; LateUpdate skips all cursor navigation while
	/// this is null or empty, and keeps the cursor object inactive while it is null.
	/// </summary>
	public Transform[] Link;
	public Transform[] LinkMenu;
	public Transform[] LinkNetwork;
	public Transform[] LinkJournal;
	public Transform[] LinkTowDescribe;
	public Transform[] LinkSysMegssage;
	public Transform[] LinkQwestMessage;
	public Transform[] LinkMapBattles;
	public Transform[] LinkCentralPanel;
	public Transform[] LinkBoarding;
	public Toggle UseGamepad;
	public GameObject Gamepad_Cursor;
	/// <summary>
	/// Current selection of the gamepad cursor; LateUpdate clears all four when none of them is
	/// still an active member of the navigated set.
	/// </summary>
	public Button UnderCursorBtn;
	public ScrollRect UnderCursorRect;
	public Slider UnderCursorSli;
	public Toggle UnderCursorTog;
	/// <summary>
	/// One label per remappable slot, showing the raw slot index stored in gamepadMap; each label's
	/// parent must carry a Button, which listen mode enables and disables.
	/// </summary>
	public Text[] Gamepad_Title;
	/// <summary>
	/// Index of the gamepadMap slot waiting for a new binding, or −1 when not listening.
	/// </summary>
	int Gamepad_Listen=-1;
	/// <summary>
	/// Countdown in H_Core.TF units until the next joystick-connection recheck; it is reset to 2
	/// after each check.
	/// </summary>
	float Gamepad_CheckConnect=0;
	/// <summary>
	/// Set when slot 3 is being remapped, so the next slot-3 release that lands on a button only
	/// clears this flag instead of clicking.
	/// </summary>
	bool BlockAfterListen;
	public Button Gamepad_Close;
	public static bool MouseMoveCam_ON=false;
	/// <summary>
	/// OnGui is latched at each pointer press, while OverGui is refreshed every frame from the
	/// event system.
	/// </summary>
	public static bool OnGui=false;
	public static bool OverGui=false;
	/// <summary>
	/// DoubleClickTap is true only for the frame a double click is detected; DoubleClick_catch
	/// stays true until dbltaptimer_checkOff climbs from 0.1 past 0.3.
	/// </summary>
	public static bool DoubleClickTap=false;
	public static bool DoubleClick_catch=false;
	public static float dbltaptimer=0;
	public static float dbltaptimer_checkOff=0;

	/// <summary>
	/// Writes each mapped slot index into the matching title; map must not be longer than
	/// Gamepad_Title, or the indexing throws.
	/// </summary>
	public void UpdateGamepadTitles(int[] map){
		for (int i=0; i<map.Length; i++) {
			Gamepad_Title[i].text=map[i].ToString();
		}
	}

	public void Gamepad_PresetXbox(){
		SavesManager.Instance.Settings.SetXboxGamepadPreset();
	}

	public void Gamepad_PresetPS(){
		SavesManager.Instance.Settings.SetPSGamepadPreset();
	}

	public void Gamepad_PresetPS4(){
		SavesManager.Instance.Settings.SetPS4GamepadPreset();
	}

	/// <summary>
	/// Scans the numeric KeyCode range 350–428 upward and returns the first key held this frame, or
	/// KeyCode.None when no key in that range is held.
	/// </summary>
	KeyCode FetchKey(){
		int len=System.Enum.GetNames(typeof(KeyCode)).Length;
		KeyCode kc=KeyCode.None;
		for(int i=350;i<429;i++){
			if(Input.GetKey((KeyCode)i)){
				kc=(KeyCode)i;
				break;
			}
		}
		return kc;
	}

	/// <summary>
	/// Starts listen mode for slot ID: only that slot's button stays interactable, its title shows
	/// "?", and closing stays blocked until Update receives a press or a cancel. ID must be a valid
	/// index into Gamepad_Title.
	/// </summary>
	public void Gamepad_ListenSet(int ID){
		Gamepad_Listen=ID;
		// Slot 3 is the release that clicks buttons in LateUpdate, so remapping it arms a one-time
		// block; otherwise the first slot-3 release afterwards would click whatever is under the
		// cursor.
		if (Gamepad_Listen==3) {
			BlockAfterListen=true;
		}
		for (int i=0; i<Gamepad_Title.Length; i++) {
			Gamepad_Title[i].transform.parent.GetComponent<Button>().interactable=(i==ID);
		}
		Gamepad_Title [ID].text = "?";
		Gamepad_Close.interactable = false;
	}

	/// <summary>
	/// Per-pointer state, with index 0 and 1 for mouse buttons 0/1 or the first two touches.
	/// Positions are divided by screen width on both axes, so on 1920×1080 a point at (960, 540)
	/// becomes (0.5, 0.28125). prevframe holds last frame's coord for computing Frame_delta.
	/// </summary>
	private static Vector2[] prevframe=new Vector2[2];
	public static bool[] Down=new bool[2];
	public static bool[] Up=new bool[2];
	public static bool[] Downed=new bool[2];
	public static bool[] Click=new bool[2];
	public static bool[] Moving=new bool[2];
	public static Vector2[] coord=new Vector2[2];
	public static Vector2[] start=new Vector2[2];
	public static Vector2[] final=new Vector2[2];
	/// <summary>
	/// delta is start minus coord, pointing back toward the press point, while Frame_delta is coord
	/// minus last frame's coord.
	/// </summary>
	public static Vector2[] delta=new Vector2[2];
	public static Vector2[] Frame_delta=new Vector2[2];
	/// <summary>
	/// World point where the pointer ray meets intersPlane, kept from the last frame in which the
	/// ray hit the plane.
	/// </summary>
	public static Vector3[] PlaneIntersect=new Vector3[2];

	/// <summary>
	/// Set by SetTouchDownHere and cleared at the end of every LateUpdate, so only a call made
	/// earlier in the same frame marks a press as being on a control.
	/// </summary>
	public bool TouchDown_IN_controll_Object=false;

	public void SetTouchDownHere(){
		TouchDown_IN_controll_Object=true;
	}
	public static bool HideCursor=false;

	/// <summary>
	/// Hides the OS cursor; HideCursor records the request so other code can check it.
	/// </summary>
	public static void Hide_Cursor(){
		Cursor.visible = false;
		HideCursor = true;
	}
	/// <summary>
	/// Falls back to finding the H_core object when Awake has not yet set singletone. The cursor
	/// becomes visible only if a CursorTex is assigned, though HideCursor is cleared regardless.
	/// </summary>
	public static void Show_Cursor(){
		if (singletone == null) {
			singletone=GameObject.Find("H_core").GetComponent<H_input>();
		}
		HideCursor = false;
		if (singletone.CursorTex != null) {
			Cursor.visible = true;
		}
	}

	/// <summary>
	/// Confines the cursor to the window when lockCursorInWindow is on and frees it otherwise; the
	/// setting is read only at the moment this is called.
	/// </summary>
	public static void SetCursorLockState(){
		if (SavesManager.Instance.Settings.lockCursorInWindow) {
			Cursor.lockState = CursorLockMode.None;
			Cursor.lockState=CursorLockMode.Confined;
		} else {
			Cursor.lockState=CursorLockMode.None;
		}
	}

	/// <summary>
	/// Assigned in Awake; Show_Cursor and the gamepad cursor code in LateUpdate read it.
	/// </summary>
	public static H_input singletone;

	public Texture2D CursorTex;
	public Texture2D CursorTexScaled;

	/// <summary>
	/// DblTapFirst is the coord of the press that opened the current double-click window. MMcoord
	/// is the mouse position in screen fractions centred on 0, MMcoordRAW is the same from 0 to 1,
	/// and Mouse_Move_delta is MMcoord's change since last frame.
	/// </summary>
	public static Vector2 DblTapFirst;
	public static Vector2 MMcoord;
	public static Vector2 MMcoordRAW;
	public static Vector2 Mouse_Move_delta;
	private static float RememberTouchesDst=0;
	public GameObject Gamepad_Cursor_a;

	/// <summary>
	/// Restores the gamepad toggle from the "gamepEna" pref. It adds the UI click sound to every
	/// Button found at this point, inactive ones included, except those named ROT_LEFT, ROT_RIGHT
	/// or NO_SOUND. Buttons created later get no sound from here.
	/// </summary>
	void Start () {
		UseGamepad.isOn = PlayerPrefs.GetInt ("gamepEna", 0) == 1 ? true : false;
		Button[] UI_SoundClick =(Button[])Resources.FindObjectsOfTypeAll(typeof(Button));
		foreach (Button btn in UI_SoundClick) {
			if (btn.name != "ROT_LEFT" && btn.name != "ROT_RIGHT" && btn.name != "NO_SOUND") {
				btn.onClick.AddListener (() => {
					H_Sound_Music.PlayClipAt (UI_ClickSound, Vector3.zero, 0.7f, 3f, 25f);
				});
			}
		}
	}
	/// <summary>
	/// Persists the toggle as 1 or 0 under "gamepEna", the key that Start reads.
	/// </summary>
	public void GamepadEnaTogg(){
		if(UseGamepad.isOn){
			PlayerPrefs.SetInt("gamepEna",1);
		}else{
			PlayerPrefs.SetInt("gamepEna",0);
		}
	}
	/// <summary>
	/// Selects the plane built in Awake: horizontal at y = PlaneIntersectHeight, or, with
	/// VerticalPlane set, facing forward at z = PlaneIntersectHeight. Changing either field after
	/// Awake has no effect.
	/// </summary>
	public bool VerticalPlane=false;
	public float PlaneIntersectHeight=0;
	private static Plane intersPlane;
	/// <summary>
	/// Equals 1 / Screen.width, refreshed each LateUpdate and used to scale pointer positions.
	/// </summary>
	public static float DivMultiplayer;
	public static bool IsDex;

	public AudioClip UI_ClickSound;

	/// <summary>
	/// Registers this instance as singletone and applies CursorTex with its hotspot at the
	/// texture's top-left corner.
	/// </summary>
	void Awake(){
		singletone=this;
		Cursor.SetCursor(CursorTex, Vector2.zero, CursorMode.Auto);
		if (VerticalPlane) {
			intersPlane=new Plane(Vector3.forward, new Vector3(0,0,PlaneIntersectHeight));
		} else {
			intersPlane=new Plane(Vector3.up, new Vector3(0,PlaneIntersectHeight,0));
		}
	}

	/// <summary>
	/// Drives listen mode. Holding Return or Escape cancels and restores the title from gamepadMap;
	/// otherwise the lowest Gamepad_Down slot becomes the binding. Because Update runs before
	/// LateUpdate, the slots read here are the edges sampled in the previous frame's LateUpdate. An
	/// axis slot (20–47) can be bound as well as a button.
	/// </summary>
	void Update() {
		if (Gamepad_Listen != -1) {
			if (Input.GetKey (KeyCode.Return) || Input.GetKey (KeyCode.Escape)) {
				Gamepad_Title [Gamepad_Listen].text = SavesManager.Instance.Settings.gamepadMap [Gamepad_Listen].ToString ();
				Gamepad_Listen = -1;
				for (int i = 0; i < Gamepad_Title.Length; i++) {
					Gamepad_Title [i].transform.parent.GetComponent<Button> ().interactable = true;
				}
				Gamepad_Close.interactable = true;
			} else {
				for (int i = 0; i < Gamepad_Down.Length; i++) {
					if (Gamepad_Down [i]) {
						SavesManager.Instance.Settings.gamepadMap [Gamepad_Listen] = i;
						Gamepad_Title [Gamepad_Listen].text = i.ToString ();
						for (int i2 = 0; i2 < Gamepad_Title.Length; i2++) {
							Gamepad_Title [i2].transform.parent.GetComponent<Button> ().interactable = true;
						}
						Gamepad_Close.interactable = true;
						Gamepad_Listen = -1;
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Runs in a fixed order: mouse coordinates, double-click timers, per-pointer
	/// press/hold/release, the two-pointer hand-off, wheel zoom, gamepad sampling, then cursor
	/// navigation. The navigation at the end reads the Gamepad_Down and Gamepad_Up values written
	/// earlier in the same call.
	/// </summary>
	void LateUpdate () {
		bool ake=true;
		DivMultiplayer=1f/Screen.width;
		OverGui = EventSystemExtensions.IsPointerOverGameObjectCP (EventSystem.current);
		Vector2 okrMMcoord = H_input.MMcoord;
		// MMcoordRAW spans 0..1 across the screen, and MMcoord shifts it so the centre is 0. For
		// example, the mouse at (480, 810) on 1920×1080 gives raw (0.25, 0.75) and centred (−0.25,
		// 0.25).
		H_input.MMcoordRAW = new Vector2 (Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
		H_input.MMcoord = new Vector2 (Input.mousePosition.x / Screen.width-0.5f, Input.mousePosition.y / Screen.height-0.5f);

		// In stereo mode each vertical half of the screen is stretched to the full −0.5..0.5
		// range. So y = 0.25 (middle of the top half) becomes 0.25·2 − 0.5 = 0, and y = −0.25
		// becomes −0.5 + 0.5 = 0.
		if (H_camera.Stereo3D) {
			if (H_input.MMcoord.y > 0)
			{
				H_input.MMcoord.y *= 2;
				H_input.MMcoord.y -= 0.5f;
			}
			else
			{
				H_input.MMcoord.y *= 2;
				H_input.MMcoord.y += 0.5f;
			}
		}

		// Computed from the already remapped MMcoord, so in stereo mode crossing the middle of the
		// screen produces a jump of about 1.
		H_input.Mouse_Move_delta = H_input.MMcoord - okrMMcoord;
		H_input.DoubleClickTap = false;
		// dbltaptimer is set to 0.7 on a first press and passed through H_math.FadeTF each frame;
		// a second press counts only while it is still above 0.
		H_math.FadeTF(ref dbltaptimer, 0, 1);
		// After a double click, dbltaptimer_checkOff starts at 0.1 and grows by H_Core.TF each
		// frame; once past 0.3 it resets to 0 and DoubleClick_catch is dropped.
		if (dbltaptimer_checkOff != 0) {
			dbltaptimer_checkOff+=H_Core.TF;
			if(dbltaptimer_checkOff>0.3f){
				dbltaptimer_checkOff=0;
				DoubleClick_catch=false;
			}
		}
		int tCnt = Input.touchCount;
		// Only two pointers are tracked. A touch ID above 2 falls back to the mouse position, and
		// finger 1 present clears Moving[1] and Click[1]. The press, hold and release flags always
		// come from mouse buttons 0 and 1.
		for(int i=0;i<2;i++){
			int fingerID=(-1);
			if(i<tCnt){
				Touch finger=Input.touches[i];
				fingerID=finger.fingerId;
				if(fingerID>2)fingerID=(-1);
				if(fingerID==1){
					Moving[1]=false;
					Click[1]=false;
				}
			}
			// Cleared every frame, so Click is true only on a release frame.
			Click[i]=false;
			Down[i]=Input.GetMouseButtonDown(i);
			Downed[i]=Input.GetMouseButton(i);
			Up[i]=Input.GetMouseButtonUp(i);
			if(fingerID!=(-1)){
				coord[i]=new Vector2(Input.touches[i].position.x,Input.touches[i].position.y) * DivMultiplayer;
			}else{
				coord[i]=new Vector2(Input.mousePosition.x,Input.mousePosition.y) * DivMultiplayer;
			}
			if(Down[i]){
				// Latched at press time: true if the pointer is over UI or SetTouchDownHere was
				// called this frame (ake is always true). It keeps that value until the next
				// press.
				OnGui=EventSystemExtensions.IsPointerOverGameObjectCP(EventSystem.current) || TouchDown_IN_controll_Object==ake;
				// Forced false on the press frame so the hold branch starts on the next frame.
				Downed[i]=false;
				// Double-click detection uses button 0 only. A second press within 0.05 screen
				// widths on each axis (96 px on a 1920-wide screen), while dbltaptimer is
				// positive, is a double click. A farther press restarts the window from the new
				// point.
				if(i==0){
					if(dbltaptimer<=0){
						dbltaptimer=0.7f;
						DblTapFirst=coord[i];
					}else{
						if(Mathf.Abs(DblTapFirst.x-coord[i].x)<0.05f && Mathf.Abs(DblTapFirst.y-coord[i].y)<0.05f){
							dbltaptimer=0;
							DoubleClickTap=true;
							DoubleClick_catch=true;
							dbltaptimer_checkOff=0.1f;
						}else{
							DblTapFirst=coord[i];
							dbltaptimer=0.7f;
						}
					}
				}

				// Resets drag state. The recomputation right after it keeps delta and Frame_delta
				// at zero on the press frame, because start and prevframe both equal coord.
				start[i]=prevframe[i]=coord[i];
				Frame_delta[i]=delta[i]=new Vector2(0,0);
				Moving[i]=false;
				Click[i]=false;

				delta[i]=start[i]-coord[i];
				Frame_delta[i]=coord[i]-prevframe[i];
				prevframe[i]=coord[i];

				// The ray always uses the mouse position, even for a touch, and in stereo mode the
				// eye camera is chosen by H_UI_Resizer.DefaultCamAction. If the ray misses
				// intersPlane, PlaneIntersect keeps its previous value.
				Ray ray = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				if (H_camera.Stereo3D) {
					if (H_UI_Resizer.DefaultCamAction) {
						ray = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
					else
					{
						ray = H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
				}
				float enter=0;
				if(intersPlane.Raycast(ray,out enter)){
					PlaneIntersect[i]=ray.GetPoint(enter);
				}
			}else if(Downed[i]){
				delta[i]=start[i]-coord[i];
				Frame_delta[i]=coord[i]-prevframe[i];
				prevframe[i]=coord[i];

				Ray ray = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				if (H_camera.Stereo3D) {
					if (H_UI_Resizer.DefaultCamAction) {
						ray = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
					else
					{
						ray = H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
				}
				float enter=0;
				if(intersPlane.Raycast(ray,out enter)){
					PlaneIntersect[i]=ray.GetPoint(enter);
				}

				// Dragging starts once the pointer is more than 0.02 screen widths from start on
				// either axis (38.4 px at 1920 wide) and stays on until release.
				if(!Moving[i]){
					if(Mathf.Abs(delta[i].x)>0.02f || Mathf.Abs(delta[i].y)>0.02f){
						Moving[i]=true;
					}
				}
			}else if(Up[i]){
				// A release without dragging counts as a click and stores its position in final; a
				// release that ends a drag sets no click.
				if(!Moving[i]){
					Click[i]=true;
					final[i]=coord[i];
				}
				Moving[i]=false;
				Downed[i]=false;
			}
		}
		// When pointer 0 lifts while pointer 1 is still held, pointer 1's start and deltas are
		// copied into slot 0. Code that reads slot 0 then continues from pointer 1's start point.
		if(Up[0] && Downed[1] && tCnt>0){
			start[0]=start[1];
			delta[0]=start[1]-coord[1];
			Frame_delta[0]=coord[1]-prevframe[1];
			prevframe[0]=coord[1];
		}

		// Wheel zoom moves Zoom by the wheel axis times Zoom_speed, subtracting by default and
		// adding when invertedZoom is set. It is skipped while zoom is disabled, camera control is
		// locked, or the result window or journal is open.
		if (!H_camera.isDisabledZoom &&!H_camera.CurCamera.LockCameraControl && !(M_Event_ResultWin.singletone.MySelf.activeSelf ||NEW_UI_aditional.singletne.UI_Journal.activeSelf))
		{

			if(SavesManager.Instance.Settings.invertedZoom)
				H_camera.CurCamera.Zoom += Input.GetAxis ("Mouse ScrollWheel") * H_camera.CurCamera.Zoom_speed;
			else
				H_camera.CurCamera.Zoom -= Input.GetAxis ("Mouse ScrollWheel") * H_camera.CurCamera.Zoom_speed;
		}

		// Cleared here so that SetTouchDownHere affects only the frame it was called in.
		TouchDown_IN_controll_Object = false;

		// Each axis drives two virtual buttons with a 0.4 threshold. Down and Up are computed from
		// the previous Downed before Downed is overwritten, so each fires on one frame only. For
		// example, going from 0.2 to 0.6 gives Down, and going from 0.6 to 0.3 gives Up.
		for (int i=0; i<14; i++) { 
			Gamepad_Axis [i] = Input.GetAxis ("Axis_" + (i + 1));
			if (!UseGamepad.isOn) {
				Gamepad_Axis [i] = 0;
			}
				Gamepad_Down [20 + i ] = !Gamepad_Downed [20 +i] && Gamepad_Axis [i] > 0.4f;
				Gamepad_Up [20 + i] = Gamepad_Downed [20 + i] && Gamepad_Axis [i] <= 0.4f;
				Gamepad_Downed [20 + i] = Gamepad_Axis [i] > 0.4f;

				Gamepad_Down [20 + i + 14] = !Gamepad_Downed [20 +i + 14] && Gamepad_Axis [i] < -0.4f;
				Gamepad_Up [20 + i + 14] = Gamepad_Downed [20 + i + 14] && Gamepad_Axis [i] >= -0.4f;
				Gamepad_Downed [20 + i + 14] = Gamepad_Axis [i] <-0.4f;
		}

		// Joystick buttons 0–19 fill slots 0–19 and are read whether or not UseGamepad is on.
		Gamepad_Down [0] = Input.GetKeyDown (KeyCode.JoystickButton0);
		Gamepad_Down [1] = Input.GetKeyDown (KeyCode.JoystickButton1);
		Gamepad_Down [2] = Input.GetKeyDown (KeyCode.JoystickButton2);
		Gamepad_Down [3] = Input.GetKeyDown (KeyCode.JoystickButton3);
		Gamepad_Down [4] = Input.GetKeyDown (KeyCode.JoystickButton4);
		Gamepad_Down [5] = Input.GetKeyDown (KeyCode.JoystickButton5);
		Gamepad_Down [6] = Input.GetKeyDown (KeyCode.JoystickButton6);
		Gamepad_Down [7] = Input.GetKeyDown (KeyCode.JoystickButton7);
		Gamepad_Down [8] = Input.GetKeyDown (KeyCode.JoystickButton8);
		Gamepad_Down [9] = Input.GetKeyDown (KeyCode.JoystickButton9);
		Gamepad_Down [10] = Input.GetKeyDown (KeyCode.JoystickButton10);
		Gamepad_Down [11] = Input.GetKeyDown (KeyCode.JoystickButton11);
		Gamepad_Down [12] = Input.GetKeyDown (KeyCode.JoystickButton12);
		Gamepad_Down [13] = Input.GetKeyDown (KeyCode.JoystickButton13);
		Gamepad_Down [14] = Input.GetKeyDown (KeyCode.JoystickButton14);
		Gamepad_Down [15] = Input.GetKeyDown (KeyCode.JoystickButton15);
		Gamepad_Down [16] = Input.GetKeyDown (KeyCode.JoystickButton16);
		Gamepad_Down [17] = Input.GetKeyDown (KeyCode.JoystickButton17);
		Gamepad_Down [18] = Input.GetKeyDown (KeyCode.JoystickButton18);
		Gamepad_Down [19] = Input.GetKeyDown (KeyCode.JoystickButton19);

		Gamepad_Downed [0] = Input.GetKey (KeyCode.JoystickButton0);
		Gamepad_Downed [1] = Input.GetKey (KeyCode.JoystickButton1);
		Gamepad_Downed [2] = Input.GetKey (KeyCode.JoystickButton2);
		Gamepad_Downed [3] = Input.GetKey (KeyCode.JoystickButton3);
		Gamepad_Downed [4] = Input.GetKey (KeyCode.JoystickButton4);
		Gamepad_Downed [5] = Input.GetKey (KeyCode.JoystickButton5);
		Gamepad_Downed [6] = Input.GetKey (KeyCode.JoystickButton6);
		Gamepad_Downed [7] = Input.GetKey (KeyCode.JoystickButton7);
		Gamepad_Downed [8] = Input.GetKey (KeyCode.JoystickButton8);
		Gamepad_Downed [9] = Input.GetKey (KeyCode.JoystickButton9);
		Gamepad_Downed [10] = Input.GetKey (KeyCode.JoystickButton10);
		Gamepad_Downed [11] = Input.GetKey (KeyCode.JoystickButton11);
		Gamepad_Downed [12] = Input.GetKey (KeyCode.JoystickButton12);
		Gamepad_Downed [13] = Input.GetKey (KeyCode.JoystickButton13);
		Gamepad_Downed [14] = Input.GetKey (KeyCode.JoystickButton14);
		Gamepad_Downed [15] = Input.GetKey (KeyCode.JoystickButton15);
		Gamepad_Downed [16] = Input.GetKey (KeyCode.JoystickButton16);
		Gamepad_Downed [17] = Input.GetKey (KeyCode.JoystickButton17);
		Gamepad_Downed [18] = Input.GetKey (KeyCode.JoystickButton18);
		Gamepad_Downed [19] = Input.GetKey (KeyCode.JoystickButton19);

		Gamepad_Up [0] = Input.GetKeyUp (KeyCode.JoystickButton0);
		Gamepad_Up [1] = Input.GetKeyUp (KeyCode.JoystickButton1);
		Gamepad_Up [2] = Input.GetKeyUp (KeyCode.JoystickButton2);
		Gamepad_Up [3] = Input.GetKeyUp (KeyCode.JoystickButton3);
		Gamepad_Up [4] = Input.GetKeyUp (KeyCode.JoystickButton4);
		Gamepad_Up [5] = Input.GetKeyUp (KeyCode.JoystickButton5);
		Gamepad_Up [6] = Input.GetKeyUp (KeyCode.JoystickButton6);
		Gamepad_Up [7] = Input.GetKeyUp (KeyCode.JoystickButton7);
		Gamepad_Up [8] = Input.GetKeyUp (KeyCode.JoystickButton8);
		Gamepad_Up [9] = Input.GetKeyUp (KeyCode.JoystickButton9);
		Gamepad_Up [10] = Input.GetKeyUp (KeyCode.JoystickButton10);
		Gamepad_Up [11] = Input.GetKeyUp (KeyCode.JoystickButton11);
		Gamepad_Up [12] = Input.GetKeyUp (KeyCode.JoystickButton12);
		Gamepad_Up [13] = Input.GetKeyUp (KeyCode.JoystickButton13);
		Gamepad_Up [14] = Input.GetKeyUp (KeyCode.JoystickButton14);
		Gamepad_Up [15] = Input.GetKeyUp (KeyCode.JoystickButton15);
		Gamepad_Up [16] = Input.GetKeyUp (KeyCode.JoystickButton16);
		Gamepad_Up [17] = Input.GetKeyUp (KeyCode.JoystickButton17);
		Gamepad_Up [18] = Input.GetKeyUp (KeyCode.JoystickButton18);
		Gamepad_Up [19] = Input.GetKeyUp (KeyCode.JoystickButton19);

		// The cursor object is active only with a Link set and gamepad use on. Its images are
		// enabled only when one of the first three joystick names is longer than one character;
		// the first name counts only with UseGamepad on.
		H_input.singletone.Gamepad_Cursor.SetActive (Link != null && UseGamepad.isOn);
		int joystick = Input.GetJoystickNames ().Length;
		Image cursor_img = H_input.singletone.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>();
		bool deviceIsDetect=((UseGamepad.isOn && joystick > 0 && Input.GetJoystickNames () [0].Length > 1)
				|| (joystick > 1 && Input.GetJoystickNames () [1].Length > 1)
				|| (joystick > 2 && Input.GetJoystickNames () [2].Length > 1));
		H_input.singletone.Gamepad_Cursor.GetComponent<Image>().enabled = deviceIsDetect;
		cursor_img.enabled = deviceIsDetect;
		// While the cursor is active, the detection repeats every 2 units of H_Core.TF to follow
		// connects and disconnects.
		if (Gamepad_Cursor.activeSelf) {
			Gamepad_CheckConnect -= H_Core.TF;
			if (Gamepad_CheckConnect < 0) {
				Image cursor_img1 = Gamepad_Cursor.transform.GetChild (0).GetComponent<Image> ();
				deviceIsDetect = (joystick > 0 && Input.GetJoystickNames () [0].Length > 1)
				|| (joystick > 1 && Input.GetJoystickNames () [1].Length > 1)
				|| (joystick > 2 && Input.GetJoystickNames () [2].Length > 1);
				Gamepad_Cursor.GetComponent<Image>().enabled =deviceIsDetect;
				cursor_img1.enabled =deviceIsDetect;
				Gamepad_CheckConnect = 2f;
			}
			// closedPos holds the best squared distance found so far; its large start value lets
			// any candidate win first.
			float closedPos = 100000000;
			Transform closedInteractObj = null;
			Vector2 GamepadCursorPos = new Vector2 (Gamepad_Cursor.transform.position.x, Gamepad_Cursor.transform.position.y);
			if (Link != null && Link.Length > 0) {
				//move into dir
				if (Gamepad_Down [SavesManager.Instance.Settings.gamepadMap [6]]) {
					// With link list 5 or 8 active, children of ItemsPredlog_LIST from index 1
					// onward are candidates too; child 0 is never considered.
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8) {
						for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++) {
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).gameObject.activeInHierarchy) {
								Vector2 distVector = new Vector2 (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.x,
									                    ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && distVector.y > Mathf.Abs (distVector.x)) {
									closedPos = dist;
									closedInteractObj = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i);
								}
							}
						}
					}
					// Eligible Link elements are active and have an interactable Button, Toggle or
					// Slider, or are any RectTransform without a Button or Slider.
					foreach (Transform tr in Link) {
						if (tr.gameObject.activeInHierarchy && ((tr.GetComponent<Button> () != null && tr.GetComponent<Button> ().interactable)
						    || (tr.GetComponent<Toggle> () != null && tr.GetComponent<Toggle> ().interactable)
						    || (tr.GetComponent<Slider> () != null && tr.GetComponent<Slider> ().interactable)
						    || (tr.GetComponent<RectTransform> () != null && tr.GetComponent<Button> () == null && tr.GetComponent<Slider> () == null))
						) {
								Vector2 distVector = new Vector2 (tr.transform.position.x, tr.transform.position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && distVector.y > Mathf.Abs (distVector.x)) {
									closedPos = dist;
									closedInteractObj = tr;
								}
						}
					}
				}
				//move into dir
				if (Gamepad_Down [SavesManager.Instance.Settings.gamepadMap [7]]) {
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8) {
						for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++) {
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).gameObject.activeInHierarchy) {
								Vector2 distVector = new Vector2 (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.x,
									ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && -distVector.y > Mathf.Abs (distVector.x)) {
									closedPos = dist;
									closedInteractObj = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i);
								}
							}
						}
					}
					foreach (Transform tr in Link) {
						if (tr.gameObject.activeInHierarchy&& ((tr.GetComponent<Button> () != null && tr.GetComponent<Button> ().interactable)
							|| (tr.GetComponent<Toggle> () != null && tr.GetComponent<Toggle> ().interactable)
							|| (tr.GetComponent<Slider> () != null && tr.GetComponent<Slider> ().interactable)
							|| (tr.GetComponent<RectTransform> () != null && tr.GetComponent<Button> () == null && tr.GetComponent<Slider> () == null))
						) {
								Vector2 distVector = new Vector2 (tr.transform.position.x, tr.transform.position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && -distVector.y > Mathf.Abs (distVector.x)) {
									closedPos = dist;
									closedInteractObj = tr;
								}
						}
					}
				}
				//move into dir
				if (Gamepad_Down [SavesManager.Instance.Settings.gamepadMap [8]]) {
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8) {
						for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++) {
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).gameObject.activeInHierarchy) {
								Vector2 distVector = new Vector2 (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.x,
									ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && -distVector.x > Mathf.Abs (distVector.y)) {
									closedPos = dist;
									closedInteractObj = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i);
								}
							}
						}
						// Pushing left while the cursor is left of x = −250 also pages back
						// through Click_Prev(70), in addition to the move search.
						if (Gamepad_Cursor.transform.position.x < -250) {
							ConfigPanel.Singleton.Click_Prev (70);
						}
					}
					foreach (Transform tr in Link) {
						if (tr.gameObject.activeInHierarchy&& ((tr.GetComponent<Button> () != null && tr.GetComponent<Button> ().interactable)
							|| (tr.GetComponent<Toggle> () != null && tr.GetComponent<Toggle> ().interactable)
							|| (tr.GetComponent<Slider> () != null && tr.GetComponent<Slider> ().interactable)
							|| (tr.GetComponent<RectTransform> () != null && tr.GetComponent<Button> () == null && tr.GetComponent<Slider> () == null))
						) {
								Vector2 distVector = new Vector2 (tr.transform.position.x, tr.transform.position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && -distVector.x > Mathf.Abs (distVector.y)) {
									closedPos = dist;
									closedInteractObj = tr;
								}
						}
					}
				}
				//move into dir
				if (Gamepad_Down [SavesManager.Instance.Settings.gamepadMap [9]]) {
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8) {
						for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++) {
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).gameObject.activeInHierarchy) {
								Vector2 distVector = new Vector2 (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.x,
									ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && distVector.x > Mathf.Abs (distVector.y)) {
									closedPos = dist;
									closedInteractObj = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i);
								}
							}
						}
						// Pushing right while the cursor is past x = 250 also pages forward
						// through Click_Next(70).
						if (Gamepad_Cursor.transform.position.x > 250) {
							ConfigPanel.Singleton.Click_Next (70);
						}
					}
					foreach (Transform tr in Link) {
						if (tr.gameObject.activeInHierarchy && ((tr.GetComponent<Button> () != null && tr.GetComponent<Button> ().interactable)
							|| (tr.GetComponent<Toggle> () != null && tr.GetComponent<Toggle> ().interactable)
							|| (tr.GetComponent<Slider> () != null && tr.GetComponent<Slider> ().interactable)
							|| (tr.GetComponent<RectTransform> () != null && tr.GetComponent<Button> () == null && tr.GetComponent<Slider> () == null))
						) {
								Vector2 distVector = new Vector2 (tr.transform.position.x, tr.transform.position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist > 10 && dist < closedPos && distVector.x > Mathf.Abs (distVector.y)) {
									closedPos = dist;
									closedInteractObj = tr;
								}
						}
					}
				}
				//check under cursor
				if (Link != null) {
					// Becomes true when a remembered control is still an active member of Link, or
					// of ItemsPredlog_LIST for lists 5 and 8. If it stays false, all selection is
					// dropped, including any target picked by a direction button this frame.
					bool clear = false;
					foreach (Transform tr in Link) {
						if (tr.gameObject.activeInHierarchy && ((UnderCursorBtn!=null &&  tr == UnderCursorBtn.transform) ||
							(UnderCursorRect!=null && tr == UnderCursorRect.transform) ||
							(UnderCursorSli!=null && tr == UnderCursorSli.transform) ||
							(UnderCursorTog != null && tr == UnderCursorTog.transform)
							)) {
							clear = true;
							break; 
						}
					}
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8) {
						for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++) {
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).gameObject.activeInHierarchy) {
								if ((UnderCursorBtn!=null &&  ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i) == UnderCursorBtn.transform) ||
									(UnderCursorRect!=null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i) == UnderCursorRect.transform) ||
									(UnderCursorSli!=null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i) == UnderCursorSli.transform) ||
									(UnderCursorTog != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i) == UnderCursorTog.transform)
									) {
									clear = true;
									break; 
								}
							}
						}
					}
					if (!clear) {
						closedInteractObj = null;
						closedPos = 100000000;
						UnderCursorBtn=null;
						UnderCursorSli=null;
						UnderCursorRect=null;
						UnderCursorTog=null;
					}
				}
				//move into dir not aligned
				if ((UnderCursorBtn == null || !UnderCursorBtn.interactable || !UnderCursorBtn.gameObject.activeInHierarchy) &&
					(UnderCursorSli == null || !UnderCursorSli.interactable || !UnderCursorSli.gameObject.activeInHierarchy) &&
					(UnderCursorRect == null || !UnderCursorRect.gameObject.activeInHierarchy) &&
					(UnderCursorTog == null || !UnderCursorTog.interactable || !UnderCursorTog.gameObject.activeInHierarchy)) {
					
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8) {
						for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++) {
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).gameObject.activeInHierarchy) {
								Vector2 distVector = new Vector2 (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.x,
									ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i).position.y) - GamepadCursorPos;
								float dist = distVector.sqrMagnitude;
								if (dist < closedPos) {
									closedPos = dist;
									closedInteractObj = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild (i);
								}
							}
						}
					}
					foreach (Transform tr in Link) {
						if (tr.gameObject.activeInHierarchy && ((tr.GetComponent<Button> () != null && tr.GetComponent<Button> ().interactable)
							|| (tr.GetComponent<Toggle> () != null && tr.GetComponent<Toggle> ().interactable)
							|| (tr.GetComponent<Slider> () != null && tr.GetComponent<Slider> ().interactable)
							|| (tr.GetComponent<RectTransform> () != null && tr.GetComponent<Button> () == null && tr.GetComponent<Slider> () == null))
						) {
								Vector2 distVector = new Vector2 (tr.transform.position.x, tr.transform.position.y) - GamepadCursorPos;
								float dist2 = distVector.sqrMagnitude;
								if (dist2 < closedPos) {
									closedPos = dist2;
									closedInteractObj = tr;
								}
						}
					}
				}
				// The chosen element becomes the selection. Button, Slider and Toggle are each
				// taken from its own components, while the ScrollRect is kept only when none of
				// those three is present.
				if (closedInteractObj != null) {
					Gamepad_Cursor.transform.position = closedInteractObj.position;
					if(closedInteractObj.GetComponent<Button>()!=null){
						UnderCursorBtn=closedInteractObj.GetComponent<Button>();
					}else{
						UnderCursorBtn=null;
					}
					if(closedInteractObj.GetComponent<Slider>()!=null){
						UnderCursorSli=closedInteractObj.GetComponent<Slider>();
					}else{
						UnderCursorSli=null;
					}
					if(closedInteractObj.GetComponent<Toggle>()!=null){
						UnderCursorTog=closedInteractObj.GetComponent<Toggle>();
					}else{
						UnderCursorTog=null;
					}
					if(UnderCursorBtn==null && UnderCursorSli==null && UnderCursorTog==null && closedInteractObj.GetComponent<ScrollRect>()!=null){
						UnderCursorRect=closedInteractObj.GetComponent<ScrollRect>();
					}else{
						UnderCursorRect=null;
					}
				}
				//button/toggle press
				if (Gamepad_Up [SavesManager.Instance.Settings.gamepadMap [3]]) {//X
					if (UnderCursorBtn != null) {
						if (!BlockAfterListen) {
							UnderCursorBtn.onClick.Invoke ();
							if (UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger> () != null) {
								UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger> ().OnPointerClick (null);
							}
							if (UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger> () != null) {
								UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger> ().OnPointerUp (null);
							}
						} else {
							// The first slot-3 release after remapping slot 3 only clears the
							// block.
							BlockAfterListen = false;
						}
					}
					if (UnderCursorTog != null) {
						UnderCursorTog.isOn = !UnderCursorTog.isOn;
						if (UnderCursorTog.GetComponent<UnityEngine.EventSystems.EventTrigger> () != null) {
							UnderCursorTog.GetComponent<UnityEngine.EventSystems.EventTrigger> ().OnPointerClick (null);
						}
					}
					if (UnderCursorSli != null) {
						UnderCursorSli.value-=(UnderCursorSli.maxValue-UnderCursorSli.minValue)*0.14f;
						if (UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> () != null) {
							UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> ().OnPointerClick (null);
						}
						if(UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> ()!=null){
							UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> ().OnPointerUp (null);
						}
					}
				}
				// Releasing slot 5 steps the slider up by the same 14% of its range.
				if (Gamepad_Up [SavesManager.Instance.Settings.gamepadMap [5]]) {//O
					if (UnderCursorSli != null) {
						UnderCursorSli.value+=(UnderCursorSli.maxValue-UnderCursorSli.minValue)*0.14f;
						if (UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> () != null) {
							UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> ().OnPointerClick (null);
						}
						if(UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> ()!=null){
							UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger> ().OnPointerUp (null);
						}
					}
				}
				// Holding slot 3 or 5 scrolls the ScrollRect under the cursor by 300 local units
				// per TF unit, up for slot 3 and down for slot 5. It moves the ScrollRect's first
				// child's first child, or the first child itself when that has no children, so the
				// ScrollRect needs at least one child.
				if (Gamepad_Downed [SavesManager.Instance.Settings.gamepadMap [3]]) {
					if (UnderCursorRect != null) {
						if (((RectTransform)UnderCursorRect.transform.GetChild (0)).childCount > 0) {
							((RectTransform)UnderCursorRect.transform.GetChild (0).GetChild (0)).localPosition += new Vector3 (0, 300f, 0)*H_Core.TF;
						} else {
							((RectTransform)UnderCursorRect.transform.GetChild (0)).localPosition += new Vector3 (0, 300f, 0)*H_Core.TF;
						}
					}
				}
				if (Gamepad_Downed [SavesManager.Instance.Settings.gamepadMap [5]]) {
					if (UnderCursorRect != null) {
						if (((RectTransform)UnderCursorRect.transform.GetChild (0)).childCount > 0) {
							((RectTransform)UnderCursorRect.transform.GetChild (0).GetChild (0)).localPosition -= new Vector3 (0, 300f, 0)*H_Core.TF;
						} else {
							((RectTransform)UnderCursorRect.transform.GetChild (0)).localPosition -= new Vector3 (0, 300f, 0)*H_Core.TF;
						}
					}
				}
				
			}
		}
	}
	/// <summary>
	/// Runs the same over-UI test as OverGui, but for the pointer at the given index.
	/// </summary>
	public static bool OverGuiByIndex(int index)
	{
		return EventSystemExtensions.IsPointerOverGameObjectCP (EventSystem.current, index);
	}
}
