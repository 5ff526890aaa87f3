/*
 * Central static hub for the game scene. It holds the global flags (pause, DLC flags,
 * main-gameplay flag), drives Time.timeScale and a clamped real-time frame step from LateUpdate,
 * and wraps saving and loading. Callers change speed through SetSlowMo, DisableTimeScale or
 * ToggleSlowMo, which only write static fields; LateUpdate then fades the applied time scale
 * toward them and retunes audio pitch. Loading goes through STRICT_LOAD or STRICT_LOAD_INSTANT,
 * which can rebuild the profile, then call GLOBAL_LOAD and restore the open-world map state.
 * GLOBAL_LOAD does nothing until Start has set IsLogoSceneFinished.
 */
using System;
using System.Collections.Generic;
using AWE_global;
using UnityEngine;
using Random = UnityEngine.Random;


public class H_Core : MonoBehaviour
	{
		/// <summary>
		/// Starts with an empty handler, so SetSlowMo can invoke it even when nothing has
		/// subscribed.
		/// </summary>
		public static event System.Action UserSlowMoChanged = () => {};
		
	    public static float mainGameplayTimeInSave = 0f;

    public static float MainGameplayTime
	    {
            get
            {
	            return 0;
            }
	    }
         
	    
        /// <summary>
        /// The float cast avoids integer division; for example, 1920 by 1080 gives about 1.778
        /// instead of 1.
        /// </summary>
        public static float ScreenAspectRatio { get { return Screen.width / (float)Screen.height; } }

        public static bool IsIphoneX
        {
	        get { return false; }
        }

        /// <summary>
        /// Filled in by GetReplaceChar from how the current culture parses decimals; the pair is
        /// logged as "replace rep_it on rep_on".
        /// </summary>
        public static char rep_it = ',';
        public static char rep_on = '.';
        public static bool DEV_MODE = false;
        public static bool DLC_LANDING = false;
        public static bool DLC_CHINE = false;
        public static bool DLC_TOWN = false;
        public static bool Main_Gameplay = false;
        public static bool Pause = false;
        /// <summary>
        /// Real-time frame length in seconds, recomputed each LateUpdate and clamped to 0.001–0.05,
        /// so it does not depend on Time.timeScale or pause.
        /// </summary>
        public static float TF = 0.017f;
        /// <summary>
        /// Real-time stamp of the previous LateUpdate, used to measure TF.
        /// </summary>
        static float PrevTime = 0;
        /// <summary>
        /// Time scale actually applied; it is forced to 0 while paused and otherwise eased toward
        /// UserSlowMo in LateUpdate.
        /// </summary>
        static float SystemSlowMo = 1f;
        /// <summary>
        /// Requested time scale; writing it does not change Time.timeScale until the next
        /// LateUpdate.
        /// </summary>
        public static float UserSlowMo = 1f;
        public static bool WasHack = true;
        public static bool isApplicationQuitting = false;
        /// <summary>
        /// While positive, it is counted down by TF in LateUpdate, and the loader object is hidden
        /// on the frame it reaches zero or below.
        /// </summary>
        public static float save_culldown_1sec = 0f;
        /// <summary>
        /// Decremented by unscaled time every frame with no lower bound, so it keeps going
        /// negative.
        /// </summary>
        public static float cloudSaveCooldown = 0f;

        [SerializeField]
        GameObject cheatsPanel;
        [SerializeField]
        GameObject cheatsPanelDlc;
        [SerializeField]
        GameObject cheatsBtnDlc;
        [SerializeField]
        GameObject cheatsBtnArena = null;
        public Texture TelegraphNormal;
        public Texture TelegraphHide;
        public static bool decreaseXPonStart = false;

        /// <summary>
        /// GLOBAL_LOAD returns immediately until this is true; Start sets it.
        /// </summary>
        public static bool IsLogoSceneFinished;
        public delegate void H_delegate();

        public static H_Core Singletoon;
        private bool wasPausedOnFocusLost;

		public GameObject TutorialGAMEOBJECT;
		public GameObject WheelGAMEOBJECT;
        /// <summary>
        /// The first test succeeds only when '.' is the decimal separator: a culture that treats
        /// '.' as grouping parses "12.2455" as 122455, which fails the &lt; 13 check. The second
        /// test covers ','. For example, in a culture with ',' decimals, only the second branch
        /// runs, giving rep_it '.' and rep_on ','. Both tests run in order, so if both pass the
        /// second one wins.
        /// </summary>
        public static void GetReplaceChar()
        {
            string inputStr = "12.2455";
            string inputStr_2 = "12,2456";
            float floatValue;
            if (float.TryParse(inputStr, out floatValue)&& floatValue<13)
            {
                rep_it = ',';
                rep_on = '.';
            }
            if (float.TryParse(inputStr_2, out floatValue) && floatValue < 13)
            {
                rep_it = '.';
                rep_on = ',';
            }

            Debug.Log("replace " + rep_it + " on " + rep_on);

        }

        

	    /// <summary>
	    /// Only stores the target and notifies listeners; the visible speed change is eased in by
	    /// LateUpdate over the following frames.
	    /// </summary>
	    public static void SetSlowMo(float TargetTimeScale)
	    {
            UserSlowMo = TargetTimeScale;
	        UserSlowMoChanged();
	        InGameEventManager.SendEvent(InGameEvents.OnSpeedUpToogle);
        }

        /// <summary>
        /// Returns the requested speed to normal and clears the pause, so LateUpdate eases the time
        /// scale back up from 0 to 1.
        /// </summary>
        public static void DisableTimeScale()
        {
            SetSlowMo(1f);
            Pause = false;
        }

        public void SetSlowMo_nonstatc(float TargetTimeScale)
	    {
            SetSlowMo(TargetTimeScale);
        }
        
        /// <summary>
        /// Flips only the pause flag; LateUpdate turns it into a time scale of 0, and on unpause
        /// the scale eases back up from 0 toward UserSlowMo.
        /// </summary>
        public static void ToggleSlowMo()
        {
            Pause = !Pause;
        }

        /// <summary>
        /// Sets the XP flag, puts the map selection, the ship point and its virtual copy at one
        /// fixed start position, optionally clears tutorialFinished, then loads map 0.
        /// </summary>
        public static void ResetTutor(bool resetAllTutor)
        {
	        decreaseXPonStart = true;
	        NewGlobalMap.singletone.MySelection.position = NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(-0.13f, 0, -0.13f);
            if (resetAllTutor)
            {
                SavesManager.Profile.tutorialFinished = false;
            }
            MapLoader.singletone.LOAD_MAP(0);
        }


        #region SAVE_LOAD
        public static void GLOBAL_SAVE(bool save_settings = true, bool save_base = true, bool save_map = true, bool save_quests = true)
        {
            Debug.Log($"GLOBAL_SAVE({save_settings},{save_base},{save_map},{save_quests})");
            SaveLoadUtils.Save(save_settings, save_base, save_map, save_quests);
        }

        /// <summary>
        /// Defers the whole reload into the callback handed to H_blackScreen.CallBlackScreen
        /// instead of running it directly.
        /// </summary>
        public static void STRICT_LOAD(bool LoadTutor, bool LoadReset, bool resetAllTutor = true)
        {
            H_blackScreen.CallBlackScreen(() =>
            {
                STRICT_LOAD_INSTANT(LoadTutor, LoadReset, resetAllTutor);
            });
        }
        
       
        /// <summary>
        /// Runs in this order: clear fight-bar callbacks and the open world, optionally rebuild the
        /// profile, load the saves, load the current map, then restore UI and map state. An
        /// exception at any step ends the sequence there and is swallowed by the empty catch, so
        /// callers get no signal and the later steps do not run.
        /// </summary>
        public static void STRICT_LOAD_INSTANT(bool LoadTutor, bool LoadReset, bool resetAllTutor = true, bool callFromCloudLoad = false)
        {
            Debug.Log($"STRICT_LOAD_INSTANT({LoadTutor}, {LoadReset}, {resetAllTutor}, {callFromCloudLoad})");
            try
            {

                Events.Singletone.DisableAllFightBars();
                // Each of the three fight-bar slots, manual and auto, is replaced with an empty
                // lambda instead of keeping handlers from the previous state.
                Events.Singletone.FightBAR_Delegate[0] = () => { };
                Events.Singletone.FightBAR_Delegate[1] = () => { };
                Events.Singletone.FightBAR_Delegate[2] = () => { };
                Events.Singletone.FightBAR_DelegateAuto[0] = () => { };
                Events.Singletone.FightBAR_DelegateAuto[1] = () => { };
                Events.Singletone.FightBAR_DelegateAuto[2] = () => { };

                NewGlobalMap.singletone.ClearOpenWorld();
                if (Main_Gameplay)
                {
                    Pause = false;
                    foreach (Cloth cl in FindObjectsOfType(typeof(Cloth)))
                    {
                        cl.enabled = true;
                    }
                }
                // Rebuilds a fresh profile but carries over the player name, last shop, unlocked
                // flags, achievements, purchases and DLC ownership. A DLC counts as owned if
                // either the old profile or the static flag says so.
                if (LoadReset)
                {
                    
                    // The backup is taken before SetProfile swaps in the new profile, so the
                    // achievements can be restored into it.
                    int[] backup = SavesManager.Profile.achievements.MakeBackup();
                    var profile = SavesManager.Profile;

                    SingletonMonoBehaviour<SavesManager>.Instance.ResetEvents();

                    var canceledSave = SingletonMonoBehaviour<SavesManager>.Instance.CreateProfile();
                    canceledSave.playerName = profile.playerName;
                    canceledSave.last_available_shop = profile.last_available_shop;
                    canceledSave.black.UnlockFlagIndices = profile.black.UnlockFlagIndices;
                    canceledSave.achievements.RestoreBackup(backup);
                    canceledSave.purchases = profile.purchases;
					
                    canceledSave.dlcLanding = profile.dlcLanding || DLC_LANDING;

                    canceledSave.dlcChine = profile.dlcChine || DLC_CHINE;
                    canceledSave.dlcTown = profile.dlcTown || DLC_TOWN;
                    SingletonMonoBehaviour<SavesManager>.Instance.SetProfile(canceledSave);
                    
                    // The chain controller may not exist in this scene, so its state is only
                    // pushed when it is present.
                    if (ChainController.singletone)
                    {
                        ChainController.singletone.LoadState(canceledSave.chains);
                        ChainController.singletone.UpdateImageStatus();
                    }

                    // Saves the rebuilt profile first and then deletes the map files.
                    GLOBAL_SAVE();
                    SaveLoadUtils.DeleteMapFiles();
                }
                // A cloud load skips this local reload.
                if (!callFromCloudLoad)
                    GLOBAL_LOAD(true, true, true, true);

                if (Main_Gameplay)
                {
                    MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
                }
	            if (LoadReset)
	            {
		            H_Settings.singletone.SettingsWindow.SetActive (false);
		            H_Menu.singletone.Menu.SetActive (true);
		            H_Menu.singletone.MM_ResumeOrPause (false);
		            if (Main_Gameplay)
			            H_Menu.singletone.Menu.SetActive (false);
	            }
                if (Main_Gameplay)
                {
                    NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
                }

                if (Main_Gameplay)
                {
                    NewGlobalMap.AllowSpounLoot = true;
                    NewGlobalMap.ClearMapTrack();
                    NewGlobalMap.singletone.RefreshDate();

                    NewGlobalMap.FallowShip = true;
                    Events.LockFightInOpenWorld = 0;
                    PointOnMap.ClickedTown = false;
                    NewGlobalMap.AnyMapMovement = false;
                    Events.InTown = false;
                    Events.InTown_serv_repair = false;
                    Events.InTown_serv_reconfig = false;
                    Events.InTown_serv_storage = false;
                    Events.InTown_serv_market = false;
                    Events.InTown_serv_OFFER = 1;
                    Events.InTown_SAVEINDEX = -1;
                    Events.InTown_serv_tabern = false;

                    if (Main_Gameplay && !NewGlobalMap.MapShowed)
                    {
                        if (H_input.MouseMoveCam_ON)
                        {
                            H_input.MouseMoveCam_ON = false;
                            H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
                            H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
                            H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
                            H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;
                            H_input.Show_Cursor();
                            H_input.SetCursorLockState();
                        }

                        NewControlling.SetZoom(false);
                        H_camera.ChangeCamera ("H_Camera_Map");
                        NewGlobalMap.MapShowed = true;
                        NewGlobalMap.MapTargetShowed = true;
                        // Random.Range(0, 100) on ints yields 0–99, so values 51–99 (49 of 100)
                        // pick track 2 and values 0–50 (51 of 100) pick track 11.
                        if (Random.Range(0, 100) > 50)
                        {
                            H_Sound_Music.playTrack(2);
                        }
                        else
                        {
                            H_Sound_Music.playTrack(11);
                        }
                        // While the map view is shown, the ship's collider is turned off and its
                        // body made kinematic.
                        T_Core.MyShip.GetComponent<Collider>().enabled = false;
                        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
                        NewGlobalMap.singletone.gameObject.SetActive(true);

                        Explore.DestroySeaContent();
                    }
                }

                if (Main_Gameplay)
                {
                    ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
                    ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
                    Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);
                    // Puts the visible ship point back at the stored virtual position, flattened
                    // to y = 0, then scales it by SCALE_COORD to get the open-world coordinate the
                    // ship is moved to.
                    NewGlobalMap.singletone.MySelection.position = NewGlobalMap.singletone.ShipPoint.position = new Vector3(NewGlobalMap.singletone.ShipPointVirtual.x, 0, NewGlobalMap.singletone.ShipPointVirtual.z);
                    NewGlobalMap.OpenWrldLastCrd = NewGlobalMap.singletone.ShipPoint.position * NewGlobalMap.SCALE_COORD;
                    T_Core.MyShip.transform.position = NewGlobalMap.OpenWrldLastCrd;
                    Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);
                    Events.Singletone.Refresh_small_icons(null);
                }

                if (LoadReset)
                {
                    // Passing false skips only the settings; base, map and quests are saved again
                    // after the reset.
                    GLOBAL_SAVE(false);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void GLOBAL_LOAD(bool load_settings = true, bool load_base = true, bool load_map = true, bool load_quests = true)
        {
            if (!IsLogoSceneFinished)
            {
                return;
            }
	        SaveLoadUtils.Load(load_settings, load_base, load_map, load_quests);
        }
        #endregion



        /// <summary>
        /// Runs remote-settings and exception-handler setup before registering the singleton. Every
        /// slot is first marked as a bought perk slot. A slot is then unmarked when either perk
        /// link equals its own Auto_InedxNumber, unless its EquipType is one of the three Officer
        /// types.
        /// </summary>
        void Awake()
	    {
            UnityRemoteSettings.CheckInited();
            ExceptionsHandler.Init();

            Singletoon = this;

            for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
            {
                ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = true;
                if (ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber || ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber)
                {
                    if (ConfigPanel.Singleton.AllSlots_New[i].EquipType != SlotType.Officer_Abordage && ConfigPanel.Singleton.AllSlots_New[i].EquipType != SlotType.Officer_Canon && ConfigPanel.Singleton.AllSlots_New[i].EquipType != SlotType.Officer_Parus)
                    {
                        ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = false;
                    }
                }
            }
        }

        void Start()
        {
            // The two cheat panels and the DLC cheat button are destroyed at startup;
            // cheatsBtnArena is not touched here.
            Destroy(cheatsPanel);
            Destroy(cheatsBtnDlc);

            Destroy(cheatsPanelDlc);


            // Seeds the timing so the first LateUpdate measures TF from this point.
            PrevTime = Time.realtimeSinceStartup;
            TF = 0.016f;
            // Must be set before the next call, or GLOBAL_LOAD would return without loading.
            IsLogoSceneFinished = true;
            // Loads settings, base and quests but not the map.
            GLOBAL_LOAD(true, true, false, true);
            // Runs after the load so the water quality comes from the loaded settings.
            H_Settings.singletone.SetWaterQ(SingletonMonoBehaviour<SavesManager>.Instance.Settings.WaterQuality);
        }

        void LateUpdate()
        {
            cloudSaveCooldown -= Time.unscaledDeltaTime;

            if (save_culldown_1sec > 0)
            { 
                // This uses the TF of the previous frame, because TF is recomputed below.
                save_culldown_1sec -= TF;
                if (save_culldown_1sec <= 0)
                    H_InterfacePresetup.singletone.Loader.SetActive(false);
            }

            // Example: a 0.2 s hitch is clamped to TF 0.05, and two frames 0.0005 s apart still
            // give TF 0.001.
            TF = Time.realtimeSinceStartup - PrevTime;
            PrevTime = Time.realtimeSinceStartup;

            // limit to certain values
            if (TF > 0.05f) TF = 0.05f;
            else if (TF < 0.001f) TF = 0.001f;
    
            var prevSystemSlomo = SystemSlowMo;
            // Play time grows with scaled time, so nothing is added while the time scale is 0.
            SingletonMonoBehaviour<SavesManager>.Instance.Settings.timeInGame += TimeSpan.FromSeconds(Time.deltaTime);

            if (Pause)
            {
                SystemSlowMo = 0;
                Time.timeScale = 0f;
            }
            else
            {
                if (SystemSlowMo != UserSlowMo)
                {
                    // Eases SystemSlowMo toward UserSlowMo with a rate of 45 times the unscaled
                    // delta. Unscaled time keeps the fade moving even when the current scale is 0.
                    H_math.FadeTF(ref SystemSlowMo, UserSlowMo, 45f * Time.unscaledDeltaTime);
                    Time.timeScale = SystemSlowMo;
                }
                // Pitch is rewritten only on frames where the scale is not 1 and actually changed.
                // Sources sitting exactly at the world origin keep their pitch.
                if (SystemSlowMo != 1 && prevSystemSlomo != SystemSlowMo)
                {
                    foreach (AudioSource audio in FindObjectsOfType(typeof(AudioSource)))
                    {
                        if (audio != null && audio.transform.position != Vector3.zero)
                        {
                            audio.pitch = SystemSlowMo;
                        }
                    }
                }
            }

        }

        void OnApplicationPause(bool pause)
	    {
	    }

        void OnApplicationFocus(bool focus)
        {
            Debug.Log($"AppFocus {focus}");
            // Mutes all audio while the window is unfocused and resumes it on refocus.
            AudioListener.pause = !focus;
    }

        /// <summary>
        /// If focus is lost while already paused, the flag is set, and the next refocus returns
        /// without resuming. The flag is cleared on the next focus loss that finds the game
        /// unpaused, which then opens the pause menu.
        /// </summary>
        void PauseOnFocusLost(bool focus)
	    {
            // pause the game on focus lost, but don't resume it after regaining focus if it was paused already
            if (!focus && Pause)
	        {
	            wasPausedOnFocusLost = true;
	            return;
	        }
	        else if (focus && wasPausedOnFocusLost)
	        {
	            return;
	        }
	        wasPausedOnFocusLost = false;

	        H_Menu.singletone.MM_ResumeOrPause(!focus);
	    }

	    /// <summary>
	    /// Map numbers -1 through 3 have fixed start points; any other number falls back to the
	    /// origin.
	    /// </summary>
	    public static Vector2 GetDefaultShipPosition(int mapNumber)
        {
	        switch (mapNumber)
            {
	            case -1: return new Vector2(0.13f, -0.26f);
	            case 0: return new Vector2(-0.1086863f, -0.1626346f);
	            case 1: return new Vector2(-2.07f, -0.36f);
	            case 2: return new Vector2(0.6837712f,-1.041618f);
                case 3: return new Vector2(2.1f, -0.08f);
                default:
					return Vector2.zero;
	        }
        }

	    /// <summary>
	    /// Collects the quest IDs of each DLC whose static flag is set. Only events with a matching
	    /// ID and EXE still None get ENABLE set to 1, so quests already executed are left alone.
	    /// </summary>
	    public static void CheckQuestsActivation()
	    {
		    var questsToActivateIDs = new List<string>();
		    if (DLC_LANDING)
		    {
			    questsToActivateIDs.AddRange (new[]
				    {"DLC_Land_INTO", "DLC_Land_1", "DLC_Land_2", "DLC_Land_3", "DLC_Land_4", "DLC_Land_5", "DLC_Land_6", "DLC_Land_7",  "DLC_Land_8",  "DLC_Land_9",  "DLC_Land_10",  "DLC_Land_11",  "DLC_Land_12" });
		    }
		    if (DLC_CHINE)
		    {
			    questsToActivateIDs.AddRange(new [] { "LegPrinc" });
		    }
		    if (DLC_TOWN)
		    {
			    questsToActivateIDs.AddRange(new [] { "OurTown", "DLC_Town_VisitTown" });
			    questsToActivateIDs.Add ("DLC_Town_Arena");
		    }

		    foreach (NewEvent Ev in Events.Singletone.NewEventsList)
		    {
			    if (questsToActivateIDs.Contains (Ev.ID))
			    {
				    if (Ev.EXE == NewEvent.EXECUTED.None)
				    {
					    Ev.ENABLE.Set (1);
				    }
			    }
		    }
	    }
			

		/// <summary>
		/// Creates a copy of the "TutorialQuest0" asset from the tutorial factory, activates it,
		/// and starts it through its AbstractQuest component.
		/// </summary>
		public static void RunTutorial()
		{
			var factory = RecourcesFactoriesManager.GetTutorialQuestsFactory();
			var questGO = Instantiate(factory.GetAsset("TutorialQuest0", true));
			questGO.SetActive(true);
			questGO.GetComponent<AbstractQuest>().Launch();
		}

        void OnApplicationQuit()
        {
            isApplicationQuitting = true;
        }
    }
