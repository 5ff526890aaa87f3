using UnityEngine;
using UnityEngine.UI;







/// <summary>
/// Базовый класс для квеста. Наследуйтесь от него для создания квеста.
/// </summary>
public abstract class AbstractQuest : MonoBehaviour
{
	[HideInInspector]
	public const string EVENT_NAME = "t_quest_";
	[HideInInspector] public const string QUEST_NAME = "t_quest_";
	[HideInInspector] public string additionalScene = "Scenes/TUTORIAL/LOCATION_TUTORIAL";

	public abstract void Launch();
	protected NewEvent currentEvent;
	private CMD questCMD;

	public void SetEvent(NewEvent currentEvent)
	{
		this.currentEvent = currentEvent;
		this.questCMD = GetQuestCMD();
	}


	public void IncreaseEventStep()
	{
		currentEvent.EXE =currentEvent.EXE + 1;

		currentEvent.debug_EXE++;
		Events.Singletone.NEW_DisablingEnablingEventsPoint(currentEvent, false, false, string.Empty, string.Empty);
	}


	public void EndQuest()
	{
		Destroy(gameObject);
	}

	#region Disable functionality

	#region Ship disabler

	/// <summary>
	/// set is active the health bar for your ship. It stops decreasing in battle when you take damage.
	/// </summary>
	public bool isLockedMyShipHP { get => Ship.isLockedMyShipHP; set => Ship.isLockedMyShipHP = value; }

	/// <summary>
	/// set is active the health bar for your captain. It stops decreasing in battle when you take damage.
	/// </summary>
	public bool isLockedMyCaptainHP { get => Explore.isLockedMyCaptainHP; set => Explore.isLockedMyCaptainHP = value; }

	/// <summary>
	/// set is active the health bar for enemy's ship. It stops decreasing in battle when you give damage.
	/// </summary>
	public bool isLockedEnemyCaseParusHP { get => Ship.isLockedEnemyShipCaseHP; set => Ship.isLockedEnemyShipCaseHP = value; }
	public bool isLockedEnemyShipParusHP { get => Ship.isLockedEnemyShipParusHP; set => Ship.isLockedEnemyShipParusHP = value; }

	/// <summary>
	/// Look into Ship.cs for details
	/// </summary>
	public bool isSearchAreaIncreased { get => Ship.isSearchAreaIncreased; set => Ship.isSearchAreaIncreased = value; }

	public bool isDisabledBackButton { get => GUIWindowsController.isDisabledBackButton; set => GUIWindowsController.isDisabledBackButton = value; }

	/// <summary>
	/// Disables ability for boarding the ship. It's switchable, I mean that if you will use this action you will never board any ship until you change it ones again.
	/// </summary>
	public bool isDisabledShipRam { get => Ship.isDisabledShipRam; set => Ship.isDisabledShipRam = value; }

	#endregion

	#region Events disabler

	#region Save Load
	/// <summary>
	/// Do not save major game data (such as equipment, ammo, inventory, rum, money, etc.).
	/// </summary>
	public bool isDisabledSave { get => SaveLoadUtils.isDisabledSave; set => SaveLoadUtils.isDisabledSave = value; }

	/// <summary>
	/// Do not count game events :)
	/// </summary>
	public bool isDisabledAnalytics { get => Analytics.isDisabledAnalytics; set => Analytics.isDisabledAnalytics = value; }
	#endregion

	/// <summary>
	/// This is about the game mechanics of additional cannons which is available until a certain point in the game. 
	/// </summary>
	public bool isDisabledAdditionalCannons { get => AditionalCanons.isDisabledAdditionalCannons; set => AditionalCanons.isDisabledAdditionalCannons = value; }

	public bool isDisabledEnemyFiring { get => Ship.isDisabledEnemyFiring; set => Ship.isDisabledEnemyFiring = value; }
	public bool isDisabledWindChanging { get => Ship.isDisabledWindChanging; set => Ship.isDisabledWindChanging = value; }
	public bool isDisabledOpenWorldResourcesLoading { get => NewGlobalMap.isDisabledOpenWorldResourcesLoading; set => NewGlobalMap.isDisabledOpenWorldResourcesLoading = value; }
	public bool isDisabledMapMovement { get => NewGlobalMap.isDisabledMapMovement; set => NewGlobalMap.isDisabledMapMovement = value; }
	public bool isDisabledPointToSwim { get => NewControlling.isDisabledPointToSwim; set => NewControlling.isDisabledPointToSwim = value; }
	public bool isDisabledShipSails { get => NewControlling.isDisabledShipSails; set => NewControlling.isDisabledShipSails = value; }
	public bool isDisabledLiteVersionVerification { get => NewControlling.isDisabledLiteVersionVerification; set => NewControlling.isDisabledLiteVersionVerification = value; }
	public bool isDisabledRainAndWind { get => WeatherController.isDisabledRainAndWind; set => WeatherController.isDisabledRainAndWind = value; }
	public bool isDisabledTornado { get => Tornado.isDisabledTornado; set => Tornado.isDisabledTornado = value; }
	public bool isDisabledEnemyShipSpawning { get => NewControlling.isDisabledEnemyShipSpawning; set => NewControlling.isDisabledEnemyShipSpawning = value; }
	public bool isDisabledArtefact { get => NewControlling.isDisabledArtefact; set => NewControlling.isDisabledArtefact = value; }
	public bool isDisabledJournalCall { get => NewControlling.isDisabledJournalCall; set => NewControlling.isDisabledJournalCall = value; }
	public bool isDisabledSpyGlass { get => NewControlling.isDisabledSpyGlass; set => NewControlling.isDisabledSpyGlass = value; }
	public bool isDisabledShipRotation { get => NewControlling.isDisabledShipRotation; set => NewControlling.isDisabledShipRotation = value; }
	public bool isDisabledShooting { get => NewControlling.isDisabledShooting; set => NewControlling.isDisabledShooting = value; }
	public bool isDisabledAmmunitionSwitch { get => NewControlling.isDisabledAmmmunitionSwitch; set => NewControlling.isDisabledAmmmunitionSwitch = value; }
	public bool isDisabledHintHP { get => NewControlling.isDisabledHintHP; set => NewControlling.isDisabledHintHP = value; }
	public bool isDisabledHintMorale { get => NewControlling.isDisabledHintMorale; set => NewControlling.isDisabledHintMorale = value; }
	public bool isDisabledCannonRotation { get => NewControlling.isDisabledCannonRotation; set => NewControlling.isDisabledCannonRotation = value; }
	public bool isDisabledFreeCamera { get => H_camera.isDisabledFreeCamera; set => H_camera.isDisabledFreeCamera = value; }
	#endregion

	#endregion

	/// <summary>
	/// Set enabling or disabling a button
	/// </summary>
	public void SetEnabledButton(GameObject go, bool active)
	{
		if(go.GetComponent<Button>() != null)
		{
			go.GetComponent<Button>().enabled = active;
		}
	}

	/// <summary>
	/// Set enabling or disabling a drag
	/// </summary>
	public void SetEnabledDrag(GameObject go, bool active)
	{
		if(go.GetComponent<Drag>() != null)
		{
			go.GetComponent<Drag>().enabled = active;
		}
	}

	/// <summary>
	/// Set possibility or inability a press on a Button. If you want to see visible effect has to add dimming component to a button.
	/// </summary>
	public void SetInteractibleButton(GameObject go, bool active)
	{
		if(go.GetComponent<Button>() != null)
		{
			go.GetComponent<Button>().interactable = active;
		}
	}

	/// <summary>
	/// An action which make reload faster for own ship. It's useful as a rule for demonstration and tutorials.
	/// </summary>
	public void FasterReload()
	{
		T_Core.MyShip.AUTO_reload_left += 3 * Time.deltaTime;
		T_Core.MyShip.AUTO_reload_right += 3 * Time.deltaTime;
	}


	public void SetActiveAllQuestButtons(bool active)
	{
		QWEST_window QWESTWINDOW = QWEST_window.singletone;
		foreach (var newActive in QWESTWINDOW.qwests_buttons)
			newActive.interactable = active;
	}
	#region GiveReward

	private CMD GetQuestCMD()
	{
		for(int i = 0; i < currentEvent.SCR.Count; i++)
		{
			if(currentEvent.SCR[i].type == CommandTypes.CreateQuestPrefab)
			{
				return currentEvent.SCR[i];
			}
		}
		return null;
	}

	private CMD GetRewardCMD()
	{
		for(int i = 0; i < currentEvent.SCR.Count; i++)
		{
			if(currentEvent.SCR[i].type == CommandTypes.ChangeItemAmount)
			{
				return currentEvent.SCR[i];
			}
		}
		return null;
	}


	/// <summary>
	/// Returns has reward been delivered or not.
	/// </summary>
	public bool IsRewardReceived()
	{
		return questCMD.param_int_save.Get() > -1;		
	}

	public void SetRewardToDefault()
	{
		var rewardChangeItemAmountCMD = GetRewardCMD();
		int DEFAULT_REWARD_1000 = 10;

		if(rewardChangeItemAmountCMD != null)
		{
			rewardChangeItemAmountCMD.param_int[0] = -2;
			rewardChangeItemAmountCMD.param_int[1] = DEFAULT_REWARD_1000;
		}
	}

	/// <summary>
	/// Standart giving reward method.
	/// </summary>
	public void GiveReward()
	{
		ShowRewardWindow();
	}
	/// <summary>
	/// Simple method to change the time to day
	/// </summary>
	public void SetTimeToDay(out float savedTime)
	{
		savedTime = -1;
		bool isNight = SavesManager.Profile.map.IsNightTime();
		if(isNight)
		{
			savedTime = SavesManager.Profile.map.time;
			SavesManager.Profile.map.time = 12;
			WeatherController.SetWeather(true);
		}
	}

	/// <summary>
	/// Simple method to restore time from savedTime
	/// </summary>
	public void RestoreTime(float savedTime)
	{
		if(savedTime != -1)
		{
			SavesManager.Profile.map.time = savedTime;
			WeatherController.SetWeather(true);
			int timeInt = (int)(SavesManager.Profile.map.time);
			NewGlobalMap.singletone.Timer.text = timeInt.ToString("0") + ":00";
		}
	}




	private const int DEFAULT_REWARD_1000 = 10;
	/// <summary>
	/// Shows a window with a quest reward. Also there one can specify an action that is required to be performed when the window is shown, using H_Core.H_delegate.
	/// <remarks>
	/// Use CMD.param_int_save to store value wether the quest reward was given for the player!
	/// </remarks> 
	/// </summary>
	public void ShowRewardWindow(H_Core.H_delegate GiveCustomReward = null)
	{
		int[] rewardID = null;
		int[] rewardAmount = null;
		if(IsRewardReceived())
		{
			rewardID = new int[] { -2 };
			rewardAmount = new int[] { DEFAULT_REWARD_1000 };
		}
		else
		{
			if(questCMD.param_bool[0] == false)
			{
				rewardID = new int[] { questCMD.param_int[0] };
				rewardAmount = new int[] { questCMD.param_int[1] };
			}
		}

		M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(questCMD.param_str[1], null, null,
			 string.Empty,
			currentEvent.NAME,
			() => { GiveRewardAndEndQuest(GiveCustomReward); }, rewardID, rewardAmount);
	}

	public void GiveRewardAndEndQuest(H_Core.H_delegate GiveCustomReward)
	{
		if(IsRewardReceived())
		{
			SavesManager.Profile.ChangePiastres(DEFAULT_REWARD_1000, true, false);
		}
		else
		{
			if(GiveCustomReward != null)
			{
				GiveCustomReward();
			}
			else
			{
				GiveQuestReward();
			}
			questCMD.param_int_save.Set(0);
		}
		DisableEvent();
		EndQuest();
		H_Core.GLOBAL_SAVE(true, true, true, true);
	}

	private void DisableEvent()
	{
		currentEvent.ENABLE.Set(0);
		currentEvent.EXE.Set(0);
		currentEvent.debug_EXE = 0;
		Events.Singletone.NEW_DisablingEnablingEventsPoint(currentEvent, false, false, string.Empty, string.Empty);
	}

	private void GiveQuestReward()
	{
		int rewardID = questCMD.param_int[0];
		int rewardAmount = questCMD.param_int[1];

		if(rewardID == -2)
		{
			SavesManager.Profile.ChangePiastres(rewardAmount, true, false);
			return;
		}
		Tovar tovar_reward = null;
		if(rewardID >= 0)
		{
			tovar_reward = ConfigPanel.Singleton.TowarListLoad.Tovars[rewardID];


		}
		if(tovar_reward != null)
		{
			if(rewardAmount > 0)
			{
				SavesManager.Profile.AddTovarUNIVERSAL(tovar_reward._SysIndex, rewardAmount, 0, false, false);
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar_reward), 5, false, "+" + rewardAmount.ToString() + " "
					, tovar_reward._Type == AWE_global.SlotType.Flag || tovar_reward._Type == AWE_global.SlotType.Fraction, false, true, -1, false);
			}
			else
			{
				SavesManager.Profile.DecTowarUNIVERSAL(tovar_reward._SysIndex, -rewardAmount, 0);
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar_reward), 5, false, rewardAmount.ToString() + " "
				, tovar_reward._Type == AWE_global.SlotType.Flag || tovar_reward._Type == AWE_global.SlotType.Fraction, true, false, -1, false);
			}
			
		}
		
	}
	#endregion
	#region Core

	#region GUI shortcuts
	#region Control buttons
	/// <summary>
	/// Equip items
	/// </summary>
	public Button btnEquip { get => ConfigPanel.Singleton.buttonsCONFIG[5].GetComponent<Button>(); }
	/// <summary>
	/// Artifacts
	/// </summary>
	public Button btnArtef { get => ConfigPanel.Singleton.buttonsCONFIG[3].GetComponent<Button>(); }
	/// <summary>
	/// Captain skills
	/// </summary>
	public Button btnXP_captain { get => ConfigPanel.Singleton.buttonsCONFIG[1].GetComponent<Button>(); }
	/// <summary>
	/// Crew management
	/// </summary>
	public Button btnTeam { get => ConfigPanel.Singleton.buttonsCONFIG[4].GetComponent<Button>(); }
	/// <summary>
	/// Check Trum
	/// </summary>
	public Button btnTrum { get => ConfigPanel.Singleton.buttonsCONFIG[6].GetComponent<Button>(); }
	/// <summary>
	/// Quests
	/// </summary>
	public Button btnQuest { get => ConfigPanel.Singleton.buttonsCONFIG[2].GetComponent<Button>(); }
	/// <summary>
	/// Ship upgrades
	/// </summary>
	public Button btnShip_As_Slot { get => ConfigPanel.Singleton.buttonsCONFIG[0].GetComponent<Button>(); }

	#endregion
	/// <summary>
	/// Reputation - UI_fracBtnChange/Button
	/// </summary>
	public Button btnFractionChange
	{
		get { return NEW_UI_aditional.singletne.UI_fracBtnChange.gameObject.GetComponent<Button>(); }
	}

	/// <summary>
	/// Switch to the map in a town - UI_SwitchToMap/Switch/Button
	/// </summary>
	public Button btnSwitchToMap
	{
		get { return NEW_UI_aditional.singletne.UI_SwitchToMap.GetComponentInChildren<Button>(true); }
	}

	/// <summary>
	/// Player's Journal UI_journal/Switch/Button
	/// </summary>
	public Button btnJournal
	{
		get { return NEW_UI_aditional.singletne.UI_journBtn.GetComponentInChildren<Button>(true); }
	}
	/// <summary>
	/// Speed up button after the battle UI_fight_victory/Button
	/// </summary>
	public Button btnSpeedUP
	{
		get { return NEW_UI_aditional.singletne.UI_fight_victory_speedUP.GetComponentInChildren<Button>(); }
	}
	/// <summary>
	/// Sails button: UISlingshotPlate/GridInSlingshot/
	/// </summary>
	public Button btnSails
	{
		get { return NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>(); }
	}
	/// <summary>
	/// UI_SwitchToWorld/Switch/Button
	/// </summary>
	public Button btnSwitchToWorld
	{
		get { return NEW_UI_aditional.singletne.UI_SwitchToWorld.GetComponentInChildren<Button>(true); }
	}/// <summary>
	 /// Zoom button: GridInSlingshot/Arrow_Up/
	 /// </summary>

	public Button btnZoom
	{
		get { return NewControlling.singletone.BTTN_ZOOM.GetComponent<Button>(); }
	}
	/// <summary>
	/// Fire button: GridInSlingshot/FireIcon/
	/// </summary>
	public Button btnShoot
	{
		get { return NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>(); }
	}
	/// <summary>
	/// Extra artifact: GridInSlingshot/Artefact_Icon/
	/// </summary>
	public Button btnArtefact0
	{
		get { return NewControlling.singletone.Artefact_ICON[0]; }
	}
	/// <summary>
	/// Back button in a town BackButton/Button - from a class ConfigPanel (within structure ConfigPanel.Singleton.BackBtn), Unity object: UIController/Main/Control/UI_config_main/BackButton
	/// </summary>
	public Button btnBack
	{
		get
		{
			var back = ConfigPanel.Singleton.BackBtn;
			var child = back.transform.GetChild(0);
			var button = child.GetComponent<Button>();

			return button;
		}
	}
	/// <summary>
	/// Back button in a town BackButtonMobile, Unity object: UIController/Main/Control/UI_config_main/BackButtonMobile
	/// </summary>
	public Button btnBackMobile
	{
		get
		{
			var back = ConfigPanel.Singleton.BackBtnMobile;
			var child = back;
			var button = child.GetComponent<Button>();

			return button;
		}
	}

	/// <summary>
	/// To choose a type of ammunition UISlingshotPlate/GridInSlingshot/CanonIcons
	/// </summary>
	public Button btnChooseAmmunition
	{
		get { return NewControlling.singletone.SelectedAmunIcon.transform.parent.GetComponent<Button>(); }
	}
	/// <summary>
	/// Button for switching multyplayer on and off - canvas_network/Main/MAIN_button/Button
	/// </summary>
	public Button btnNetwork
	{
		get { return H_Network.singletone.MAIN_button.transform.GetComponentInChildren<Button>(true) ; }
	}
	/// <summary>
	/// Button for switching multyplayer region - canvas_network/Main/MAIN_button_region/Button
	/// </summary>
	public Button btnNetworkRegion
	{
		get { return H_Network.singletone.MAIN_button_region.GetComponent<Button>(); }
	}
	#endregion
	#endregion
}
