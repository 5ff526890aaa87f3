/*
 * A settings window that copies saved settings into its UI controls and passes control changes on
 * to H_Settings. Awake claims the static instance, drops the second water quality option and
 * destroys several buttons. OnStart fills the resolution dropdown from H_Settings and the saved
 * "resolSelected" index. Open reloads every control from SavesManager settings each time the
 * window opens. The difficulty dropdown index and the difficultyParam multipliers are mapped in
 * both directions, and the resolution caption is copied into its H_locaHolder after each
 * resolution change.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings_mobile : BaseWindow
{

	/// <summary>
	/// Set in Awake, so it holds the most recently awakened instance.
	/// </summary>
	public static Settings_mobile singletone;

	public Dropdown Language;
	public Dropdown Resolution;
	public GameObject ResolutionTXT;
	public GameObject agreementButton;
	public Dropdown WaterQ;
	public Dropdown Difficulty;
	public Toggle SndToggle;
	public Toggle MusToggle;
	public Toggle Wheel;
	public Toggle Autoshoot;
	public Toggle ClickToSwim;
	public Toggle CamFallow;
	public Slider CamSens;
	public Slider CamCinemat;

	public GameObject ResetSaves_btn;
	public GameObject Close_btn;

	[SerializeField] private GameObject googlePlayButton;
	[SerializeField] private GameObject achievesButton;

	[SerializeField] private GameObject iosRestorePurchasesButton;
	[SerializeField] private GameObject iosCloudSaveOnButton;
	[SerializeField] private GameObject iosCloudSaveOffButton;
	[SerializeField] private H_Achieves achievementsWindow;
	[SerializeField] private BaseWindow creditsWindow;
	[SerializeField] private GameObject[] socialButtons;

	/// <summary>
	/// ResolutionItemOnPointerDown sets this flag when a dropdown item is pressed. The next
	/// SetResolution call passes it to H_Settings and then clears it, so a change that comes
	/// without that press is reported as false.
	/// </summary>
	private bool wasManualSetResolution;
	/// <summary>
	/// Indexed by the Difficulty dropdown value, in low/mid/high order as SetLanguage labels them.
	/// For example, index 2 gives 1.4.
	/// </summary>
	private float[] difficultyParam = {0.6f, 1.0f, 1.4f};

	private void Awake ()
	{
		singletone = this;
		// ios removing items
		WaterQ.options.RemoveAt (1);
		Destroy (googlePlayButton);
		Destroy (iosRestorePurchasesButton);
		Destroy (iosCloudSaveOnButton);
		Destroy (iosCloudSaveOffButton);
		Destroy (agreementButton);
	}

	public void SetLanguage ()
	{
		// Only calls SetLang when the choice differs from the saved language, but the labels below
		// are re-localized either way.
		if (Language.value != SavesManager.Instance.Settings.lang) {
			H_Localization.SetLang ((GameLanguage)Language.value);
		}
		Language.captionText.text = Language.options [Language.value].text;
		WaterQ.options [0].text = H_Localization.GetTextLang ("low", WaterQ.options [0].text);
		WaterQ.options [1].text = H_Localization.GetTextLang ("high", WaterQ.options [1].text);
		WaterQ.captionText.text = WaterQ.options [WaterQ.value].text;
		Difficulty.options [0].text = H_Localization.GetTextLang ("low", Difficulty.options [0].text);
		Difficulty.options [1].text = H_Localization.GetTextLang ("mid", Difficulty.options [1].text);
		Difficulty.options [2].text = H_Localization.GetTextLang ("high", Difficulty.options [2].text);
		Difficulty.captionText.text = Difficulty.options [Difficulty.value].text;
		NewGlobalMap.singletone.RefreshDate ();
	}

	public void SetResolution ()
	{
		H_Settings.singletone.SetResolution (Resolution.value, wasManualSetResolution);
		wasManualSetResolution = false;

		ResolutionChanged ();
	}

	public void ResolutionItemOnPointerDown ()
	{
		wasManualSetResolution = true;
	}

	public void SetDifficulty ()
	{
		// The dropdown value indexes difficultyParam directly, so it must stay in 0..2.
		H_Settings.singletone.SetDifficulty (difficultyParam [Difficulty.value]);
	}

	public void OnMusicChanged (bool enabled)
	{
		// Music is either full or muted; no value in between is written.
		if (enabled) {
			H_Settings.singletone.SetGlobalVolumeMusic (1.0f);
		} else {
			H_Settings.singletone.SetGlobalVolumeMusic (0.0f);
		}
	}

	public void OnSoundChanged (bool enabled)
	{
		if (enabled) {
			H_Settings.singletone.SetGlobalVolumeGame (1.0f);
		} else {
			H_Settings.singletone.SetGlobalVolumeGame (0.0f);
		}
	}

	public override void Close ()
	{
		base.Close ();
	}

	public override void Open ()
	{
		base.Open ();

		var s = SavesManager.Instance.Settings;
		Language.value = s.lang;
		Language.RefreshShownValue ();
		WaterQ.value = s.WaterQuality;
		WaterQ.RefreshShownValue ();
		// Each toggle is on whenever its saved volume is above zero, which matches the 0/1 values
		// the toggle handlers write.
		SndToggle.isOn = s.soundVolume > 0.0f;
		MusToggle.isOn = s.musicVolume > 0.0f;
		Wheel.isOn = s.wheelEnabled;
		CamCinemat.value = s.cinematicCameraDuration;
		CamSens.value = s.mainCameraSensitivity;
		Autoshoot.isOn = s.autoshoot;
		ClickToSwim.isOn = s.clickToSwim;
		CamFallow.isOn = s.cameraFollow;

		// Exact float comparison. A saved difficulty matching no entry (e.g. 1.2) leaves the
		// dropdown value unchanged.
		for (int i = 0; i < difficultyParam.Length; ++i) {
			if (difficultyParam [i] == s.difficulty) {
				Difficulty.value = i;
			}
		}

		Difficulty.RefreshShownValue ();
		Resolution.RefreshShownValue ();
	}

	public void onGPGSButtonClicked ()
	{
	}

	public void onAchievementsButtonClicked ()
	{
		// Push hides this window before the achievements window opens on top of it.
		GUIWindowsController.Instance.Push (achievementsWindow, hidePrevious: true);
		achievementsWindow.Open ();
	}

	public void OnLeaderboardsButtonClicked ()
	{
		H_Leaderboards.ShowLeaderboard ();
	}

	public void OnCredirtsButtonClicked ()
	{
		GUIWindowsController.Instance.Push (creditsWindow, hidePrevious: true);
		creditsWindow.Open ();
	}

	public void OnCloudSaveButtonClicked ()
	{
	}

	public void onVKButtonClicked ()
	{
	}

	public void onFBButtonClicked ()
	{
	}

	public void OnStart ()
	{
		Language.value = SavesManager.Instance.Settings.lang;
		WaterQ.value = SavesManager.Instance.Settings.WaterQuality;
		for (int i = 0; i < difficultyParam.Length; ++i) {
			if (difficultyParam [i] == SavesManager.Instance.Settings.difficulty) {
				Difficulty.value = i;
			}
		}

		// Gives H_Settings the reset button reference.
		H_Settings.singletone.ResetSaves_btn = ResetSaves_btn;

		//Resolution Detecting 

		int ResoultionCount = H_Settings.ResoultionCount;

		// Each entry becomes "WxH", e.g. a Vector2 of (1280, 720) gives "1280x720".
		for (int i = 0; i < ResoultionCount; i++) {
			Vector2 data = H_Settings.GetResolution (i);

			Resolution.options.Add (new Dropdown.OptionData () {
				text = data.x.ToString () + "x" + data.y.ToString ()
			});
		}

		// The saved index defaults to 0 and indexes both H_Settings' list and the dropdown
		// options.
		int currentResolution = PlayerPrefs.GetInt ("resolSelected", 0);

		var res = H_Settings.GetResolution (currentResolution);
		Resolution.value = currentResolution;
		Resolution.captionText.text = res.x.ToString () + "x" + res.y.ToString ();

		ResolutionChanged ();
	}

	public void OnRestorePurchasersClicked ()
	{
	}

	/// <summary>
	/// Rebuilds the options from the first eight entries of the width and height lists rather than
	/// from ResoultionCount.
	/// </summary>
	public void ResolutionUpdate ()
	{
		Resolution.options.Clear ();

		// Both lists need at least eight entries, and the saved index must be below 8.
		for (int i = 0; i < 8; i++) {
			Resolution.options.Add (new Dropdown.OptionData () {
				text = H_Settings.Resolution_List_W [i].ToString () + "x" + H_Settings.Resolution_List_H [i].ToString ()
			});
		}

		int currentResolution = PlayerPrefs.GetInt ("resolSelected", 0);

		Resolution.value = currentResolution;
		Resolution.captionText.text = H_Settings.Resolution_List_W [currentResolution].ToString () + "x" + H_Settings.Resolution_List_H [currentResolution].ToString ();

		ResolutionChanged ();
	}

	/// <summary>
	/// Keeps the localization holder's key equal to the shown resolution text, when the caption has
	/// that component.
	/// </summary>
	private void ResolutionChanged ()
	{
		var locaHolder = Resolution.captionText.GetComponent<H_locaHolder> ();
		if (locaHolder != null) {
			locaHolder.LocaLink = Resolution.captionText.text;
		}
	}
}
