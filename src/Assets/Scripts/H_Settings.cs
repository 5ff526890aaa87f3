/*
 * Drives the settings window. OnSettingsOpenned copies values from the SavesManager Settings
 * object into the toggles and sliders, and each UI callback writes one value back into that
 * object. Some callbacks also apply the value at once, such as volume, antialiasing, cursor lock,
 * stereo camera, ocean preset and screen resolution. Start fills the static resolution arrays and
 * their toggles, and the toggle at index 8 serves as the fullscreen switch. ListenKey enables the
 * component so that Update polls for a key to bind. ResetSaves asks for confirmation, then runs
 * ResetProgress behind a black screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class H_Settings : MonoBehaviour {
	
	public GameObject SettingsWindow;
	public GameObject agreementButton;

	[SerializeField] UnityEngine.UI.Toggle TV3D_render;
	[SerializeField] Slider Snd;
	[SerializeField] Slider Mus;
	[SerializeField] Slider Cam;
	[SerializeField] Slider CamCinemat;
	[SerializeField] Slider MapSpd;
	[SerializeField] Slider EyeDst;
	[SerializeField] Slider AddDepth;
	[SerializeField] Slider UIsize;
	
	[SerializeField] UnityEngine.UI.Toggle Wheel;
	[SerializeField] UnityEngine.UI.Toggle InvX;
	[SerializeField] UnityEngine.UI.Toggle InvY;
	[SerializeField] UnityEngine.UI.Toggle InvZoom;
	[SerializeField] UnityEngine.UI.Toggle Autoshoot;
	[SerializeField] UnityEngine.UI.Toggle ClickToSwim;
	[SerializeField] UnityEngine.UI.Toggle CamFallow;
	[SerializeField] UnityEngine.UI.Toggle TouchCntrl;
	[SerializeField] UnityEngine.UI.Toggle LockCursorInWindow;
	[SerializeField] UnityEngine.UI.Toggle Lighting;
	[SerializeField] UnityEngine.UI.Toggle ShadowsLanding;

	[SerializeField] GameObject WheelInGame;
	[SerializeField] GameObject waterTitle;
	[SerializeField] UnityEngine.UI.Toggle[] WaterQ;
	[SerializeField] UnityEngine.UI.Toggle[] Difficult;

	public string[] oceanPresetNames;
	
	public GameObject ResetSaves_btn;
	
	/// <summary>
	/// Assigned in Awake, so the static helpers below only see an instance once this component has
	/// awoken.
	/// </summary>
	public static H_Settings singletone;

	/// <summary>
	/// Returns 3 when there is no instance or no preset names yet, so callers get a count before
	/// the window exists. Otherwise there is one water quality level per ocean preset name.
	/// </summary>
	public static int WaterQualityVariantsCount(){
		if (singletone==null || singletone.oceanPresetNames==null || singletone.oceanPresetNames.Length==0) {
            return 3;
        }
		return singletone.oceanPresetNames.Length;
	}

	public UnityEngine.UI.Toggle[] AA;
	public Toggle[] Lang;
	public Toggle [] Resol;
	int currentResolutionNumber;
	public AudioClip SoundTest;
	public int GetCurrentResolution(){return currentResolutionNumber;}
	
	public const string SelectedResolutionKey="resolSelected";
	public Text[] KeyTitle;
	/// <summary>
	/// Start fills these arrays, and Resolution_Count says how many leading entries are valid.
	/// Unused slots stay 0, and eight slots match the break in Start.
	/// </summary>
	static int Resolution_Count=0;
	public static int[] Resolution_List_W=new int[8];
	public static int[] Resolution_List_H=new int[8];

	public H_camera zoomCam;
	public H_camera mainCam;

	public H_camera cam_main;
	public H_camera cam_zoom;
	public H_camera cam_map;
	
	
	public void OnSettingsOpenned() {
		var settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;


		for (int i = 0; i < Lang.Length; i++){
			Lang[i].isOn = (settings.lang == i);
		}
		
		// The difficulty value picks one of three toggles. For example, 0.6 selects the first, 1
		// the second and 1.4 the third, while 1.2 selects none.
		Difficult[0].isOn=settings.difficulty <= 0.65f;
		Difficult[1].isOn=settings.difficulty == 1;
		Difficult[2].isOn=settings.difficulty >= 1.35f;
		
		Wheel.isOn = WheelInGame.activeSelf;
		Cam.value=settings.mainCameraSensitivity;
		CamCinemat.value=settings.cinematicCameraDuration;
		MapSpd.value=settings.mapTimeSpeed;
		Mus.value=settings.musicVolume;
		Snd.value=settings.soundVolume;
		
		LockCursorInWindow.isOn=settings.lockCursorInWindow;
		
		Autoshoot.isOn=settings.autoshoot;
		CamFallow.isOn=settings.cameraFollow;
		ClickToSwim.isOn=settings.clickToSwim;
		InvX.isOn=settings.invertedX;
		InvY.isOn=settings.invertedY;
		InvZoom.isOn=settings.invertedZoom;
		TouchCntrl.isOn=settings.touchControls;
		Wheel.isOn=settings.wheelEnabled;
		Lighting.isOn = settings.lightnings;
		ShadowsLanding.isOn = settings.shadowsOnLand;
		
		TV3D_render.isOn=settings.TV3DRender;
		EyeDst.value=settings.eyeDistance;
		EyeDst.interactable=settings.TV3DRender;
		AddDepth.value=settings.addDepth;
		AddDepth.interactable=settings.TV3DRender;
		
		for (int i = 0; i < WaterQ.Length; i++){
			WaterQ[i].isOn=(i == settings.WaterQuality);
		}
		
		UIsize.value = settings.UISize;
		
		// Only 0, 2 and 4 samples map to the toggles AA[0..2]. Any other value, such as 8, leaves
		// the AA toggles unchanged.
		switch (QualitySettings.antiAliasing) {
		case 0:
			AA[0].isOn = true;
			break;
		case 2:
			AA[1].isOn = true;
			break;
		case 4:
			AA[2].isOn = true;
			break;
		}
		
		// The land shadows option is shown only when either DLC flag is set.
		ShadowsLanding.gameObject.SetActive(H_Core.DLC_LANDING || H_Core.DLC_CHINE);
	}


	
	
	/// <summary>
	/// One flag turns on both stereo rendering and the vertical split. The current camera, if any,
	/// rebuilds its stereo setup, and the eye distance and depth sliders stay interactable only
	/// while stereo is on.
	/// </summary>
	public void SetTV3D_render() {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender = TV3D_render.isOn;
		H_camera.Stereo3D = SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender;
		H_camera.Stereo3D_splitVertical = SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender;

		if (H_camera.CurCamera != null)
			H_camera.CurCamera.ResetStereo3D ();
		
		EyeDst.interactable=SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender;
		AddDepth.interactable=SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender;
	}
	
	
	public void OnUIsizeChanged() {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.UISize = (int)UIsize.value;
		// The resizer recomputes at once, so the new size shows without waiting for its own
		// update.
		H_UI_Resizer.singletone.CallFixedUpdate();
	}
	
	/// <summary>
	/// The value is stored in the settings and in the static camera field, and the current camera
	/// then re-applies its 3D parameters.
	/// </summary>
	public void OnEyeDistanceChanged(float value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.eyeDistance=value;
		
		H_camera.Stereo3D_eyeDst=value;
		if (H_camera.CurCamera != null)
			H_camera.CurCamera.Set3Dsettings ();
	}
	public void SetLightnings(bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.lightnings = value;
	}
	public void SetShadowsOnLand(bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.shadowsOnLand = value;
	}
	public void OnAddDepthChanged(float value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.addDepth = value;
		
		H_camera.Stereo3D_depth=value;
		if (H_camera.CurCamera != null)
			H_camera.CurCamera.Set3Dsettings ();
	}
	
	public void SetCamFallow(bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.cameraFollow = value;
	}
	public void SetAutoshoot (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.autoshoot = value;
	}
	public void SetMouseSwim (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.clickToSwim = value;
	}
	public void SetTouchControl (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls = value;
	}
	/// <summary>
	/// The value goes straight to QualitySettings, so callers pass the sample count, and
	/// OnSettingsOpenned only recognizes 0, 2 and 4.
	/// </summary>
	public void SetAA (int aa) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.antiAliasing = aa;
		QualitySettings.antiAliasing=aa;	
		
	}
	public void SetInvX (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX = value;
	}
	public void SetInvY (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY = value;
	}
	public void SetDifficulty (float diff) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty = diff;
	}
	public void SetWheel (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.wheelEnabled = value;
		// The in-game wheel object is kept visible exactly when the setting is on.
		WheelInGame.SetActive (value);
	}
	public void SetInvZoom (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom = value;
	}


	public void SetCamSens (float value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.mainCameraSensitivity = value;
	}

	public void SetCamCinemat (float value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.cinematicCameraDuration = value;
	}
	
	public void SetMapSpeed (float value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed=value;
	}
	
	public void SetGlobalVolumeGame (float value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.soundVolume = value;
		// AudioListener.volume scales all game audio at once, from 0 to 1.
		AudioListener.volume=value;
	}

	/// <summary>
	/// This only switches between None and Confined. A cursor in Locked mode is left as it is in
	/// both branches.
	/// </summary>
	public void SetLockCursor (bool value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow = value;
		if (value){
			if (Cursor.lockState == CursorLockMode.None){
				Cursor.lockState = CursorLockMode.None;
				Cursor.lockState=CursorLockMode.Confined;
			}
		} else {
			if (Cursor.lockState == CursorLockMode.Confined){
				Cursor.lockState = CursorLockMode.None;
			}
		}
	}

	
	
	public void SetGlobalVolumeMusic (float value) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.musicVolume = value;
		// Only tracks that are playing now get the new volume, so stopped tracks keep their old
		// one.
		if ( H_Sound_Music.singletone!=null ) for (int i=0;i<H_Sound_Music.singletone.AllTracks.Length;i++) {
				if (H_Sound_Music.singletone.AllTracks[i].isPlaying) H_Sound_Music.singletone.AllTracks[i].volume=value;
			}
	}
	
	public void CloseSettings () {
		// Closing the window is what persists the settings edited above.
		H_Core.GLOBAL_SAVE(true, false);
	}
	
	/// <summary>
	/// A value of -1 means no key is being captured. Otherwise it is the index into KeyTitle and
	/// Settings.keys being rebound.
	/// </summary>
	int listenKey=-1;
	public void ListenKey(int index) {
		listenKey=index;
		KeyTitle[listenKey].text="?";
		// Enabling the component lets Update poll for a key, and Update disables it again once a
		// key is bound or the capture is cancelled.
		enabled=true;
	}
	
	public void PlaySoundTest() {
		H_Sound_Music.PlayClipAt(SoundTest , Vector3.zero, 1, 3, 25);
	}
	
	public void ResetSaves() {
		H_Message.ShowMessage ("reset_question", "yes", "no", ConfirmReset);
	}

	private void ConfirmReset (int button)
	{
		// Button 0 is the first button, "yes".
		if (button == 0)
			H_blackScreen.CallBlackScreen (ResetProgress);
	}

	/// <summary>
	/// Deletes the three land save files from persistent storage if they exist, then runs the
	/// load/save/load sequence. It then clears the player ship's defeat, surrender and debuff flags
	/// and restores all three HP pools to their maximums. Last, it resets the character and camera
	/// pan target, re-enables the pause button's escape handling, and starts the tutorial if it was
	/// never offered.
	/// </summary>
	void ResetProgress() {
        Analytics.singletone.EventProgressReset();
        GUIWindowsController.Instance.CloseAndPop();
		string[] savesNames = {"land1.save", "land2.save", "land3.save"};
		foreach (var name in savesNames) {
			var savePath = SaveLoadUtils.GetPersistentFilePath (name);
			if (System.IO.File.Exists (savePath))
				System.IO.File.Delete (savePath);
		}

		H_Core.STRICT_LOAD_INSTANT(false, true);
		H_Core.GLOBAL_SAVE(true, false);
		H_Core.GLOBAL_LOAD(false, false);
		
		T_Core.MyShip.DEFEATED=false;
		T_Core.MyShip.ESC_SURREND=false;
		T_Core.MyShip.debuf_P_slow=false;
		T_Core.MyShip.debuf_C_reload=false;
		T_Core.MyShip.debuf_P_freez=false;

		T_Core.MyShip.case_HP.Set( T_Core.MyShip.Max_HP_case.Get() );
		T_Core.MyShip.team_HP.Set( T_Core.MyShip.Max_HP_team.Get() );
		T_Core.MyShip.parus_HP.Set( T_Core.MyShip.Max_HP_parus.Get() );
		
		T_Core.MyShip.RefreshShipDamageView();
		
		Explore.Singletone.ResetCharacter();
		
		mainCam.Pan_As_Align_To_Object=Auto_camera.singletone.transform;
		
		var escape=NEW_UI_aditional.singletne.PauseBt.GetComponentInChildren<Escape_key>();
		if (escape!=null)
			escape.enabled=true;
		
		if (!SavesManager.Profile.tutorialAsked) {
			H_Core.RunTutorial ();
		}
}
	
	/// <summary>
	/// Turns off mouse-move rotation globally and on both cameras, then shows the cursor and
	/// re-applies the lock state.
	/// </summary>
	public void SetMouseMoveCam() {
		H_input.MouseMoveCam_ON=false;
		zoomCam.Rot_By_MouseMove=false;
		zoomCam.Rot_By_MouseMove_lock_cursor=false;
		mainCam.Rot_By_MouseMove=false;
		mainCam.Rot_By_MouseMove_lock_cursor=false;
		
		H_input.Show_Cursor ();
		H_input.SetCursorLockState ();
	}

	public void SetWaterQ (int q) {
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.WaterQuality = q;
		// q indexes oceanPresetNames directly, so it must be below WaterQualityVariantsCount().
		// Listeners are notified after the preset loads.
		presetLoader.loadPreset(Ocean.Singleton, oceanPresetNames[SingletonMonoBehaviour<SavesManager>.Instance.Settings.WaterQuality], true, true);
		InGameEventManager.SendEvent(InGameEvents.OnOceanQualityChanged);
	}

	public static int ResoultionCount {
		get {
			return Resolution_Count;
		}
	}
	/// <summary>
	/// i should be below ResoultionCount. Indices up to 7 past that return 0x0.
	/// </summary>
	public static Vector2 GetResolution (int i) {
		return new Vector2 (Resolution_List_W [i], Resolution_List_H [i]);
	}

	public void SetLanguage(int langIndex) {
		H_Localization.SetLang ((GameLanguage)langIndex);
	}
	
	/// <summary>
	/// Number 8 is the fullscreen toggle: it keeps the current size and uses the toggle's isOn as
	/// the fullscreen flag. Numbers 0–7 pick a listed size and keep the current fullscreen mode,
	/// and only those numbers update currentResolutionNumber.
	/// </summary>
	public void SetResolution (int number) {
		if (number == 8) {
			Screen.SetResolution (Screen.width, Screen.height, Resol [8].isOn);
		} else {
			currentResolutionNumber = number;
			Screen.SetResolution (Resolution_List_W [number], Resolution_List_H [number], Screen.fullScreen);
		}
		
	}

	/// <summary>
	/// On confirm, this applies the size and stores the index under SelectedResolutionKey. On
	/// cancel, it puts the mobile resolution control back to the stored index, or 0 if none is
	/// stored. Without confirmation, it applies the size immediately.
	/// </summary>
	public void SetResolution(int number, bool showConfirmation=false) {
		
		System.Action action_confirm = ()=> {
			Screen.SetResolution (Resolution_List_W [number], Resolution_List_H [number], Screen.fullScreen);
			PlayerPrefs.SetInt (SelectedResolutionKey, number);
		};
		
		System.Action action_cancel = () =>
		{
			Settings_mobile.singletone.Resolution.value = PlayerPrefs.GetInt (SelectedResolutionKey, defaultValue: 0);
		};
		
		if (showConfirmation)
				H_Message.ShowMessage ("resolution_change", "yes", "no", action_confirm, action_cancel);
		else
			action_confirm();
		
	}
	
	static System.Action ld;
	
	public void ResetSettingsState() {
		// The loop skips the last toggle because that one is the fullscreen switch. Slots with
		// width 0 are disabled, and the toggle whose size matches the screen is switched on.
		for (int i = 0; i < Resol.Length - 1; i++)
		{
			if (Resolution_List_W [i] == Screen.width && Resolution_List_H [i] == Screen.height)
				Resol [i].isOn = true;
			Resol [i].enabled = Resolution_List_W [i] != 0;
		}
	}


	// Use this for initialization
	void Start () {
		Destroy (agreementButton);
		
		NewControlling.singletone.LeftBg.gameObject.SetActive(false);
		NewControlling.singletone.RightBg.gameObject.SetActive(false);
		// All toggles are hidden first, and the loop below reveals only the filled slots. Index 8
		// is the fullscreen toggle, which shows Screen.fullScreen.
		for (int i=0;i<Resol.Length;i++) Resol[i].gameObject.SetActive(false);
		Resol[8].gameObject.SetActive(true);
		Resol[8].isOn=Screen.fullScreen;
		Resolution[] mys=Screen.resolutions;
		
		Resolution_Count = 0;
		// Walks the list from its end. An entry is skipped when it equals the last one added, so
		// consecutive entries of the same size collapse into one. For example, 1920x1080 listed
		// twice next to each other gives a single slot, and 800x600 is rejected by the size
		// filter.
		for (int i=mys.Length-1;i>=0;i--) {

			if (Resolution_Count > 0 && mys[i].width == Resolution_List_W[Resolution_Count - 1] && mys[i].height == Resolution_List_H[Resolution_Count - 1])
				continue;

			if (mys[i].width >= 1024 && mys[i].height>=600) {
				{
					Resolution_List_W[Resolution_Count]=mys[i].width;
					Resolution_List_H[Resolution_Count]=mys[i].height;
					Resol[Resolution_Count].gameObject.SetActive(true);
					Resolution_Count++;
					if (Resolution_Count==8) break;
				}
			}
		}
		
		for (int i=0;i<Resol.Length-1;i++) {
			// Every slot gets a "W x H" label, so empty ones read "0 x 0" but stay hidden.
			Resol[i].transform.GetChild(1).GetComponent<Text>().text=Resolution_List_W[i] + " x " + Resolution_List_H[i];
		}
	}
	
	void Awake() {
		singletone=this;
		// Forces vertical sync to one blank per frame.
		if (QualitySettings.vSyncCount != 1)
			QualitySettings.vSyncCount = 1;
	}
	
	/// <summary>
	/// The first loop takes the lowest held code from 0 up to the number of KeyCode names. A held
	/// code in 350..428 then overrides it. When nothing is held, the result is 0 (KeyCode.None),
	/// which Update treats as "keep waiting".
	/// </summary>
	KeyCode FetchKey() {
		
		int vals=System.Enum.GetNames(typeof(KeyCode)).Length;
		KeyCode kc = 0;
		
		for(int i=0; i<vals; i++)
		{
			if (Input.GetKey((KeyCode)i))
			{
				kc=(KeyCode)i;
				break;
			}
		}
		
		for(int i=350; i<429; i++)
		{
			if (Input.GetKey((KeyCode)i))
			{
				kc=(KeyCode)i;
				break;
			}
		}
		
		return kc;
	}
	
	// Update is called once per frame
	void Update() {
		if (listenKey!=-1){
			// Return or Escape cancels capture and restores the label from the saved binding, so
			// neither key can be bound this way.
			if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Escape)) {
				KeyTitle[listenKey].text=((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[listenKey]).ToString();
				listenKey=-1;
				enabled=false;
			} else {
				KeyCode key=FetchKey();
				if (key!=0) {
					// Bindings are stored as integer key codes in Settings.keys, and they persist
					// when CloseSettings saves.
					SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[listenKey]=(int)key;
					KeyTitle[listenKey].text=key.ToString();
					listenKey=-1;
					enabled=false;
				}
			}
		}
	}
	

	
	public void ShowControlls() {

		var keys = SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys;
		// KeyTitle needs at least as many entries as Settings.keys.
		for (int i = 0; i < keys.Length; i++) {
			KeyTitle [i].text = ((KeyCode)keys [i]).ToString ();
		}

		H_input.singletone.UpdateGamepadTitles (SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap);
	}

	public void SaveControls(bool save) {
		// Stops any pending capture. Bindings are already written by Update as each key is
		// pressed.
		listenKey=-1;
		enabled=false;
	}
	
	public void SetVisResetSaves() {
		ResetSaves_btn.SetActive(true);
	}
	
}
