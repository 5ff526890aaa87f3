/*
 * Static helpers that persist and restore game state: a per-user save folder under
 * Application.persistentDataPath, one binary file per map holding the ship position and fog-of-war
 * data, and settings, profile and quest events handed to SavesManager. Load first looks for the
 * legacy text files nw_save2, nw_settings and nw_save0. If any exists, the LoadOldSaves converters
 * fill fresh data objects, which are validated and applied; the legacy files are then deleted and
 * everything is re-saved in the new format. Otherwise Load asks SavesManager for each requested
 * part. Both paths end in AfterLoadSetup, which places the ship and refreshes UI, camera, audio,
 * HP and the map clock. The legacy readers share the static saveIndex cursor with
 * GetDataFromStringArr, and each resets it to 0 before reading its own line list.
 */
using SimpleFogOfWar;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Набор инструментов для сохранения и загрузки
/// </summary>
public class SaveLoadUtils
{
    #region Данные

    /// <summary>
    /// The four per-map binary files. Their names match "nw_save1" + currentMapNumber + ".save" for
    /// map numbers 0 to 3, which is the name Save and LoadMap build. DeleteMapFiles and SaveMaps
    /// walk this list.
    /// </summary>
    private static readonly string[] MAP_FILES = { "nw_save10.save", "nw_save11.save", "nw_save12.save", "nw_save13.save" };

    /// <summary>
    /// When true, Save skips the profile, map and quest parts, but settings are still written.
    /// </summary>
    public static bool isDisabledSave = false;
    public static bool HaveSaves = false;
    public static bool HaveGogSaves;

    /// <summary>
    /// Cached full path of the save folder. It is null until SaveDirectory is first read, and it is
    /// then kept for the rest of the process.
    /// </summary>
    private static string saveDirectory = null;

    /// <summary>
    /// Subfolder name used when no game client user is initialized and signed in.
    /// </summary>
    private static string defPathForSaves = "default";

    /// <summary>
    /// Shared read cursor into the line list a legacy converter is parsing. GetDataFromStringArr
    /// advances it, and LoadOldSave calls receive it by ref. Each converter sets it to 0 before
    /// reading its list, so two conversions must not run interleaved.
    /// </summary>
    private static int saveIndex = 0;

    #endregion


    #region Пути

    /// <summary>
    /// Путь до папки сохранений
    /// </summary>
    private static string SaveDirectory
    {
        get
        {
            // On first access this builds persistentDataPath/<user name or "default"> and creates
            // the folder if needed. For example, with no signed-in user it gives
            // "<persistentDataPath>/default".
            if (saveDirectory == null)
            {
                saveDirectory = Path.GetFullPath(Application.persistentDataPath);

				if(Assets.GameClients.GenericGameClient.IsInitialized() && Assets.GameClients.GenericGameClient.IsUserSigned()) {
					// The nested SaveDirectory read does not recurse. The field was just set to
					// persistentDataPath and is no longer null, so the read returns it, and the
					// user name is appended as a subfolder.
					saveDirectory = Path.Combine(SaveDirectory, Assets.GameClients.GenericGameClient.Uname());
				} else {
					saveDirectory = Path.Combine(SaveDirectory, defPathForSaves);
				}

                // The folder is created once here, so later FileStream calls with FileMode.Create
                // in this folder find an existing directory.
                if (!Directory.Exists(saveDirectory))
                    Directory.CreateDirectory(saveDirectory);
            }

            return saveDirectory;
        }
    }
    /// <summary>
    /// Resolves a path inside the save folder. With a folder argument, the subfolder is created on
    /// every call; Directory.CreateDirectory does nothing if it already exists. A null or empty
    /// fileName returns only the directory, e.g. GetPersistentFilePath(null, "x") gives "&lt;save
    /// dir&gt;/x".
    /// </summary>
    public static string GetPersistentFilePath(string fileName, string folder = null)
    {
        string dir = SaveDirectory;

        if (folder != null)
        {
            dir = Path.Combine(SaveDirectory, folder);
            Directory.CreateDirectory(dir);
        }

        if (string.IsNullOrEmpty(fileName))
            return dir;

        return Path.Combine(dir, fileName);
    }

    #endregion


    #region Сохранение

    /// <summary>
    /// Сохранение данных
    /// </summary>
    /// <param name="save_settings"> Сохранить настройки </param>
    /// <param name="save_base"> Сохранить корабль </param>
    /// <param name="save_map"> Сохранить карту </param>
    /// <param name="save_quests"> Сохранить квест </param>
    public static void Save(bool save_settings, bool save_base, bool save_map, bool save_quests)
    {
        // Save does nothing while the cooldown is above zero or tournament mode is on. The
        // cooldown is set to 1 here, so repeated calls are no-ops until something brings it back
        // to zero or below.
        if (H_Core.save_culldown_1sec <= 0f && !H_Network.TournamentMode)
        {
            H_Core.save_culldown_1sec = 1f;
            H_InterfacePresetup.singletone.Loader.SetActive(true);
			
            if (save_settings) SavesManager.Instance.SaveSettings();

            if (save_base && !isDisabledSave)
            {
                // Copies each slot's bought flag into the profile before SaveProfile, so the
                // written profile matches the config panel. This needs buyedPerkSlots to be at
                // least as long as AllSlots_New.
                for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
                    SavesManager.Profile.buyedPerkSlots[i] = ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot;

                SavesManager.Instance.SaveProfile();
            }

            // The map is written only when the global map and fog system exist and main gameplay
            // is on, because every value written comes from NewGlobalMap and FogOfWarSystem.
            if (save_map && !isDisabledSave && NewGlobalMap.singletone != null && FogOfWarSystem.initialized && H_Core.Main_Gameplay)
            {
                // FileMode.Create replaces any earlier file for this map. The name comes from the
                // current map number, e.g. map 2 gives "nw_save12.save".
                FileStream fs = new FileStream(GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber + ".save"), FileMode.Create);

                BinaryWriter pw = new BinaryWriter(fs);

                // Binary layout, read back by LoadMap's version-1-and-up branch: Int32 version 1,
                // float X, float Z, Int32 fog resolution, Int32 byte count, then the fog bytes.
                // Any change in this order must be mirrored in LoadMap.
                pw.Write((Int32)1); //VERSION

                pw.Write(NewGlobalMap.singletone.ShipPointVirtual.x);
                pw.Write(NewGlobalMap.singletone.ShipPointVirtual.z);

                byte[] fogData = FogOfWarSystem.Instance.GetPersistentData();

                pw.Write((Int32)FogOfWarSystem.Instance.Resolution);
                // The byte count is written before the bytes so LoadMap can read exactly that many
                // with ReadBytes.
                pw.Write(fogData.Length);

                pw.Write(fogData);

                // Closing the writer flushes its buffered data before the underlying stream is
                // closed.
                pw.Close();
                fs.Close();
            }

            // The quest state is snapshotted from the live event list at save time and passed to
            // SaveEvents.
            if (save_quests && !isDisabledSave) SavesManager.Instance.SaveEvents(GetEventsSaveData());
        }
    }


    /// <summary>
    /// Builds a serializable snapshot of every event in Events.Singletone.NewEventsList, in list
    /// order. Each event becomes one SaveDataEvent whose enabled flag is true only when ENABLE
    /// casts to exactly 1. Each entry of its SCR list becomes one SaveDataCommand. ConvertOldEvents
    /// produces the same shape, so both feed SaveEvents alike.
    /// </summary>
    public static SaveDataEvents GetEventsSaveData()
    {
        SaveDataEvents savedEvents = new SaveDataEvents();

        foreach (NewEvent baseEvent in Events.Singletone.NewEventsList)
        {
            SaveDataEvent savedEvt = new SaveDataEvent(baseEvent.ID, (int)baseEvent.ENABLE == 1, (int)baseEvent.EXE, (int)baseEvent.DaysTo_Block, (int)baseEvent.DaysTo_Unblock, baseEvent.NewQwestInJournal, baseEvent.ShowOnMap);
            // The array is sized to SCR.Count so command indices stay aligned with the event's
            // script list.
            SaveDataCommand[] savedCmds = new SaveDataCommand[baseEvent.SCR.Count];

            for (int c = 0; c < baseEvent.SCR.Count; c++)
                savedCmds[c] = new SaveDataCommand((int)baseEvent.SCR[c].param_int_save, (int)baseEvent.SCR[c].param_journ_save, baseEvent.SCR[c].param_bool);

            savedEvt.commands = savedCmds;
            savedEvents.events.Add(savedEvt);
        }

        return savedEvents;
    }

    #endregion


    #region Загрузка

    /// <summary>
    /// Загрузка данных
    /// </summary>
    /// <param name="load_settings"> Загрузить настройки </param>
    /// <param name="load_base"> Загрузить корабль </param>
    /// <param name="load_map"> Загрузить карту </param>
    /// <param name="load_quests"> Загрузить квест </param>
    public static void Load(bool load_settings, bool load_base, bool load_map, bool load_quests)
    {
		Debug.Log("GLOBAL LOAD from NW! "+(load_settings)+", "+( load_base)+", "+(load_map)+", "+( load_quests));

		// The coordinates stay 0 unless LoadMap sets them. They are used for placement only when
		// AfterLoadSetup receives load_map as true.
		float LoadCrdX = 0;
        float LoadCrdZ = 0;

        // Finding any one of the three legacy files switches Load to migration. On this path
        // settings, profile and quests are all converted and applied whatever the flags say; only
        // load_map still decides whether the map file is read.
        if (File.Exists(GetPersistentFilePath("nw_save2.save")) || File.Exists(GetPersistentFilePath("nw_settings.save")) || File.Exists(GetPersistentFilePath("nw_save0.save")))
        {
            // The converters fill these fresh objects from SavesManager. Any field a legacy file
            // does not reach keeps the value CreateProfile or CreateSettings gave it.
            SaveDataProfile profile = SavesManager.Instance.CreateProfile();
            SaveDataSettings settings = SavesManager.Instance.CreateSettings();
            SaveDataEvents events = new SaveDataEvents();

            // Each converter runs in its own try/catch inside LoadOldSaves. A broken file
            // therefore stops only its own conversion, and the objects stay partly filled.
            LoadOldSaves(profile,settings,events);
            
            // Для ошибок в сохранениях
            profile.CheckValues();
            settings.CheckValues();
            events.CheckValues();
            
            // Profile and settings are installed before the ship setup and LoadMap, because
            // LoadMap reads SavesManager.Profile.map.currentMapNumber.
            SavesManager.Instance.SetProfile(profile);
            SavesManager.Instance.SetSettings(settings);

            // Если корабль ещё не был инициализирован, инициализируем его
            if (T_Core.MyShip == null)
                T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0, 0, 180f, true);

            if(load_map) LoadMap(ref LoadCrdX, ref LoadCrdZ);

            // Every flag is forced true here, so OnAfterLoad applies base, settings and quests.
            // The ship is also positioned from LoadCrdX/LoadCrdZ even when load_map was false; in
            // that case the coordinates are still 0 unless decreaseXPonStart overrides them.
            AfterLoadSetup(true, true, true, true, LoadCrdX, LoadCrdZ);

            // Удаляем старые сейвы
            File.Delete(GetPersistentFilePath("nw_save2.save"));
            File.Delete(GetPersistentFilePath("nw_settings.save"));
            File.Delete(GetPersistentFilePath("nw_save0.save"));

            // Меняем формат старых сейвом в нью формат, чтобы в дальнейшем сейвились в других файлах
            SavesManager.Instance.SaveSettings();
            
            SavesManager.Instance.SaveProfile();
            // ConvertOldEvents already wrote its values into the live NewEvent objects. The
            // SaveDataEvents it filled is persisted directly here instead of being rebuilt through
            // GetEventsSaveData.
            SavesManager.Instance.SaveEvents(events);
            
            // With the legacy files now deleted, the next Load takes the normal path below.
            return;
        }

        // Если нету старых сейвов, значит нужно загружать из нью файлов сохранений
        if (load_settings)  SavesManager.Instance.LoadSettings();
        // The profile is loaded before the ship check and LoadMap, both of which read it.
        if (load_base) SavesManager.Instance.LoadProfile();
        
        // Если корабль ещё не был инициализирован, инициализируем его
        if (T_Core.MyShip == null)
            T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0.1f, 0.1f, 180f, true);

        // LoadMap takes the map number from SavesManager.Profile. With load_base false, it uses
        // whatever profile is already installed.
        if (load_map) LoadMap(ref LoadCrdX, ref LoadCrdZ);
        if (load_quests) SavesManager.Instance.LoadEvents();

        // On this path the flags pass through as given. AfterLoadSetup's parameter order is base,
        // settings, quests, map, unlike Load's settings, base, map, quests.
        AfterLoadSetup(load_base, load_settings, load_quests, load_map, LoadCrdX, LoadCrdZ);
    }

    /// <summary>
    /// Removes all four per-map binary files from the save folder. File.Delete does not throw for a
    /// file that does not exist.
    /// </summary>
    internal static void DeleteMapFiles()
    {
        foreach (string map in MAP_FILES)
        {
            var path = GetPersistentFilePath(map);
            File.Delete(path);
        }
    }

    /// <summary>
    /// Reads the current map's file and returns the ship coordinates by ref, restoring fog of war
    /// as a side effect. The leading Int32 selects the format: above 99999 means the line-based
    /// text format, below 1 is handed to FogOfWarSystem.LoadFromSaveVersion, and anything else is
    /// the layout Save writes. A missing file, or any exception while reading, falls back to
    /// H_Core.GetDefaultShipPosition, whose Vector2 y becomes Z.
    /// </summary>
    public static void LoadMap(ref float LoadCrdX, ref float LoadCrdZ)
    {
        string loadingPathMapSaves = string.Empty;
        // Uses the same name scheme as Save, so it reads the file for the profile's current map.
        loadingPathMapSaves = GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber + ".save");
        
        if (File.Exists(loadingPathMapSaves))
        {
            // FileShare.None blocks other handles from opening the file while it is being read.
            FileStream fs = new FileStream(loadingPathMapSaves, FileMode.Open, FileAccess.Read, FileShare.None);
            BinaryReader br = new BinaryReader(fs);

            int version = 0;

            try
            {
                version = br.ReadInt32(); // VERSION
                // In this branch the binary handles are closed and the file is reopened as text
                // from the start. The first line is therefore read again, this time as the X
                // coordinate.
                if (version > 99999) // Значит это старая версия сейвов с совсем другим форматом. Используем обратную совместимость, чтобы правильно и полностью прочитать данные
                {
                    br.Close();
                    fs.Close();

                    StreamReader spol = File.OpenText(loadingPathMapSaves);

                    LoadCrdX = float.Parse(spol.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
                    LoadCrdZ = float.Parse(spol.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));

                    // After the two coordinate lines come 16 × 32 = 512 float lines, stored row by
                    // row in a flat array at index i * 32 + j. For example, i = 1, j = 0 lands at
                    // index 32.
                    float[] LoadFOFLines = new float[512];
                    int ind = 0;

                    for (int i = 0; i < 16; i++)
                        for (int j = 0; j < 32; j++)
                        {
                            float val = 1f;
                            val = float.Parse(spol.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
                            LoadFOFLines[ind] = val;
                            ind++;
                        }
                    spol.Close();

                    FogOfWarSystem.Instance.LoadFromOldData(LoadFOFLines);
                }
                else if (version < 1) // 1 - v1.0
                {
                    // For versions 0 and below, the reader is already past the version field. The
                    // fog system reads the rest, including both coordinates, through the refs.
                    FogOfWarSystem.Instance.LoadFromSaveVersion(version, br, ref LoadCrdX, ref LoadCrdZ);

                    br.Close();
                    fs.Close();
                }
                else
                {
                    // Mirrors Save's layout field by field: X, Z, resolution, byte count, bytes.
                    LoadCrdX = br.ReadSingle();
                    LoadCrdZ = br.ReadSingle();

                    int resolution = br.ReadInt32();
                    int mapDataLength = br.ReadInt32();
                    
                    // SetResolution runs before LoadPersistentData, in the same order Save wrote
                    // the two values.
                    FogOfWarSystem.Instance.SetResolution(resolution);
                    FogOfWarSystem.Instance.LoadPersistentData(br.ReadBytes(mapDataLength));

                    br.Close();
                    fs.Close();
                }
            }
            catch (Exception)
            {
                // On any failure, coordinates read so far are replaced by the map's default spawn.
                // Fog data already passed to FogOfWarSystem before the failure is not rolled back
                // here.
                Vector2 pos = H_Core.GetDefaultShipPosition(SavesManager.Profile.map.currentMapNumber);
                LoadCrdX = pos.x;
                LoadCrdZ = pos.y;

                // If the text branch already closed the reader and stream, calling Close again on
                // them has no further effect.
                br.Close();
                fs.Close();
            }
        }
        else
        {
            // No file for this map yet, so the ship starts at the map's default position.
            Vector2 pos = H_Core.GetDefaultShipPosition(SavesManager.Profile.map.currentMapNumber);
            LoadCrdX = pos.x;
            LoadCrdZ = pos.y;
        }
    }

    /// <summary>
    /// Packs every existing per-map file as Base64 into the cloud container. mapsIDs holds each
    /// file's index in MAP_FILES, so maps[k] belongs to MAP_FILES[mapsIDs[k]]. For example, if only
    /// nw_save11 and nw_save13 exist, maps has two entries and mapsIDs is {1, 3}.
    /// </summary>
    public static void SaveMaps(CloudDataContainer data)
    {
        var maps = new List<string>(4);
        var mapsIDs = new List<int>(4);

        for (int i = 0; i < MAP_FILES.Length; i++)
        {
            string loadingPathMapSaves = GetPersistentFilePath(MAP_FILES[i]);
            string loadingPathMapSnapshotSaves = string.Empty;

            if (File.Exists(loadingPathMapSaves))
            {
                using (var fs = new FileStream(loadingPathMapSaves, FileMode.Open))
                {
                    using (var reader = new BinaryReader(fs))
                    {
                        // The whole file is read in one call, using its length converted to int.
                        byte[] byteArray = reader.ReadBytes(Convert.ToInt32(fs.Length));
                        maps.Add(Convert.ToBase64String(byteArray));
                        mapsIDs.Add(i);
                    }
                }
            }
        }

        data.maps = maps.ToArray();
        data.mapsIDs = mapsIDs.ToArray();
    }

    #endregion


    /// <summary>
    /// Applies loaded data to the running scene. OnAfterLoad runs first if any of base, settings or
    /// quests was loaded, then the ship is placed, then the XP reset runs. With decreaseXPonStart
    /// set, placement ignores the loaded coordinates. The profile's XP count, read via
    /// GetTowarCountUNIVERSAL, is then passed negated to ChangeXpPoints, and the flag is cleared.
    /// </summary>
    public static void AfterLoadSetup(bool load_base, bool load_settings, bool load_quests, bool load_map, float LoadCrdX, float LoadCrdZ)
    {
        // Если загружаем корабль, то всвязи с возможным переходом со старых сейвов, установим инициализацию по аттрибутам
        if (load_settings || load_base || load_quests) OnAfterLoad(load_base, load_settings, load_quests);

        if (load_map)
        {
            // Override pressing "Resume Game" optional button. It behavior we should avoid and respawn player on premade coordinates inspite of button has been pressed.
            if (H_Core.decreaseXPonStart)
            {
                LoadCrdX = 0.13f;
                LoadCrdZ = 0.13f;
            }

            Transform shipPointS = NewGlobalMap.singletone.MySelection;
            // The chained assignment gives MySelection, ShipPointVirtual and ShipPoint the same
            // Vector3 with Y 0. NewGlobalMap.singletone must exist whenever load_map is true.
            NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = shipPointS.position = new Vector3(LoadCrdX, 0, LoadCrdZ);
        }

        // The XP reset runs whether or not the map was loaded.
        if (H_Core.decreaseXPonStart)
        {
            int xpPoitnsCount = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex);
            SavesManager.Profile.ChangeXpPoints(-xpPoitnsCount);

            // Clearing the flag limits the XP reset and the forced spawn to one load.
            H_Core.decreaseXPonStart = false;
        }
    }

    /// <summary>
    /// Pushes loaded values into UI and engine systems for each requested part. It then always runs
    /// the shared steps: legend recount if not yet fixed, ship parameter recalculation, name
    /// prompt, UI resize, view refresh, ship HP and map clock. Those steps read
    /// SavesManager.Profile and T_Core.MyShip, and Load sets up both before calling AfterLoadSetup.
    /// </summary>
    private static void OnAfterLoad(bool load_base, bool load_settings, bool load_quests)
    {
        if (load_base)
        {
            NewControlling.singletone.UpdateMoraleUI();
            NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();

            Journal.singletone.Recalc_Reputation();

            NewControlling.singletone.ChangeMorale(0, 0, 0);

            Explore.Singletone.ExitBoarding(false, true);
        }


        if (load_settings)
        {
            QualitySettings.antiAliasing = SavesManager.Instance.Settings.antiAliasing;

            // The language list is loaded before SetLang picks the saved language from it.
            H_Localization.LoadLanguages(false);
            H_Localization.SetLang(SavesManager.Instance.Settings.language);

            // The stereo flag and the vertical split both come from TV3DRender. ResetStereo3D is
            // called only when a current camera exists.
            H_camera.Stereo3D = SavesManager.Instance.Settings.TV3DRender;
            H_camera.Stereo3D_eyeDst = SavesManager.Instance.Settings.eyeDistance;
            H_camera.Stereo3D_depth = SavesManager.Instance.Settings.addDepth;
            H_camera.Stereo3D_splitVertical = SavesManager.Instance.Settings.TV3DRender;
            if (H_camera.CurCamera != null) H_camera.CurCamera.ResetStereo3D();

            H_Settings.singletone.SetGlobalVolumeGame(SavesManager.Instance.Settings.soundVolume);
            H_Settings.singletone.SetGlobalVolumeMusic(SavesManager.Instance.Settings.musicVolume);
        }

        if (load_quests)
        {
            // Each DLC flag becomes the OR of the profile value and the global value, and is
            // written to both. For example, profile false and H_Core true leaves both true.
            // CheckQuestsActivation then runs with the merged flags.
            SavesManager.Profile.dlcLanding = H_Core.DLC_LANDING = SavesManager.Profile.dlcLanding || H_Core.DLC_LANDING;
            SavesManager.Profile.dlcChine = H_Core.DLC_CHINE = SavesManager.Profile.dlcChine || H_Core.DLC_CHINE;
            SavesManager.Profile.dlcTown = H_Core.DLC_TOWN = SavesManager.Profile.dlcTown || H_Core.DLC_TOWN;

            H_Core.CheckQuestsActivation();
        }


        // Перерасчитываем комплечи, если данных не было в соревнованиях
        if (!SavesManager.Profile.isLegendsFixed)
            RecountAllCompletedLegends();


        // Пересчёт значений корабля
        ConfigPanel.CalculateShipParametrs(true, true);

        // Запросим ввод имени если его нету
        if (SavesManager.Profile.playerName.Length < 3 && !H_Core.Main_Gameplay)
        {
            // A name shorter than 3 characters outside main gameplay hides the menu and opens the
            // profile screen with an empty name field.
            H_Menu.singletone.Menu.SetActive(false);
            H_Menu.singletone.Profile.SetActive(true);
            H_profile.singletone.PlayerName.text = string.Empty;
        }

        // The name passes through AntiBlackword before being stored for sending; the profile's own
        // name is left as read.
        H_profile.SENDPlayerName = H_Localization.AntiBlackword(SavesManager.Profile.playerName);

        // Обновление размеров UI
        H_UI_Resizer.singletone.CallFixedUpdate();

        // Обновление текстов виджетов профиля
        SavesManager.Profile.RefreshPiastresView();
        ConfigPanel.Singleton.RefreshXpPointsView();

        // Устанавливаем нужное количество хп у корабля
        T_Core.MyShip.case_HP = SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1];
        T_Core.MyShip.parus_HP = SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1];

        // Устанавливаем правильное время на карте
        float mapTimeFloat = SavesManager.Profile.map.time;
        int mapTimeInt = (int)mapTimeFloat;
        NewGlobalMap.singletone.Timer.text = mapTimeInt.ToString("0") + ":00";
    }

    #region Старое сохранение

    /// <summary>
    /// Converts settings, then profile, then events, each isolated in its own try/catch that logs
    /// the exception. One unreadable legacy file does not stop the other two. A converter that
    /// fails midway keeps the fields it already assigned.
    /// </summary>
    public static void LoadOldSaves(SaveDataProfile profile, SaveDataSettings settings, SaveDataEvents events)
    {
        try { ConvertOldSettings(profile, settings); } catch (Exception e) { Debug.LogError(e); }
        try { ConvertOldProfile(profile); } catch (Exception e) { Debug.LogError(e); }
        try { ConvertOldEvents(events); } catch (Exception e) { Debug.LogError(e); }
	}

    /// <summary>
    /// Reads nw_save2 into lines and walks the live event list in order. Each event consumes EXE,
    /// then, if lines remain, ENABLE, the two day counters, NewQwestInJournal, optionally
    /// ShowOnMap, and then each command's saved ints and bools. The file has no keys, so its line
    /// order must match the current event and command definitions exactly. Values go both into the
    /// live NewEvent objects and into the events snapshot.
    /// </summary>
    private static void ConvertOldEvents(SaveDataEvents events)
    {
        if (!File.Exists(GetPersistentFilePath("nw_save2.save"))) return;

        StreamReader spp = File.OpenText(GetPersistentFilePath("nw_save2.save"));
        List<string> lineQestEvent = new List<string>(3000);

        while (!spp.EndOfStream)
            lineQestEvent.Add(spp.ReadLine());

        spp.Close();

        // Начинаем читать с начала с номера прогресса, и до конца всё присваиваем
        saveIndex = 0;
        // Tracks whether this file has ShowOnMap lines. After NewQwestInJournal the next line is
        // tried as a bool. On the first failure, the format is taken to lack the field, the cursor
        // steps back one so that line is read as the next value, and later events skip the
        // attempt.
        bool wasShowOnMapVisualComponent = true;

        int_z dummyInt = 0;
        foreach (NewEvent baseEvent in Events.Singletone.NewEventsList)
        {
            // dummyInt serves only to call LoadOldSave, which receives the shared cursor by ref.
            baseEvent.EXE = dummyInt.LoadOldSave(lineQestEvent, ref saveIndex);

            // When the cursor reaches the end right after EXE, this event and all later events get
            // no further data and the loop stops. Events already added stay in the snapshot.
            if (saveIndex >= lineQestEvent.Count)
            {
                Debug.Log("NO DATA FOR THIS QWEST YET!");
                break;
            }
            else
            {
                baseEvent.debug_EXE = (int)baseEvent.EXE;// Дебаг поля
                baseEvent.ENABLE = dummyInt.LoadOldSave(lineQestEvent, ref saveIndex);
                baseEvent.DaysTo_Block = dummyInt.LoadOldSave(lineQestEvent, ref saveIndex);
                baseEvent.DaysTo_Unblock = dummyInt.LoadOldSave(lineQestEvent, ref saveIndex);
                // bool.Parse throws on the empty string GetDataFromStringArr returns past the end.
                // LoadOldSaves catches and logs that exception.
                baseEvent.NewQwestInJournal = bool.Parse(GetDataFromStringArr(lineQestEvent));

                if (wasShowOnMapVisualComponent)
                {
                    bool readtedBool = false;
                    if (bool.TryParse(GetDataFromStringArr(lineQestEvent), out readtedBool))
                        baseEvent.ShowOnMap = readtedBool;
                    else
                    {
                        wasShowOnMapVisualComponent = false;
                        saveIndex--;
                    }
                }

                SaveDataEvent savedEvt = new SaveDataEvent(baseEvent.ID, (int)baseEvent.ENABLE == 1, (int)baseEvent.EXE, (int)baseEvent.DaysTo_Block, (int)baseEvent.DaysTo_Unblock, baseEvent.NewQwestInJournal, baseEvent.ShowOnMap);
                SaveDataCommand[] savedCmds = new SaveDataCommand[baseEvent.SCR.Count];

                for (int cmd = 0; cmd < baseEvent.SCR.Count; cmd++)
                {
                    // Отключаем все визуальные компоненты
                    if (baseEvent.SCR[cmd].visualComponent != null)
                    {
                        // Visual components of commands after the current EXE step are switched
                        // off. For example, EXE 2 hides the components of commands 3 and up and
                        // leaves commands 0 to 2 untouched.
                        if (cmd > (int)baseEvent.EXE)
                            baseEvent.SCR[cmd].visualComponent.SetActive(false);
                    }
                    // Параметры из ивента
                    if (baseEvent.SCR[cmd].param_int_save != -1)
                        baseEvent.SCR[cmd].param_int_save = dummyInt.LoadOldSave(lineQestEvent, ref saveIndex);

                    // A value of -1 marks a parameter with no saved line. Only other parameters
                    // consume a line, so the number of lines read per event depends on the current
                    // command definitions.
                    if (baseEvent.SCR[cmd].param_journ_save != -1)
                        baseEvent.SCR[cmd].param_journ_save = dummyInt.LoadOldSave(lineQestEvent, ref saveIndex);

                    // Параметры из списка
                    if (baseEvent.SCR[cmd].param_bool.Count > 0)
                    {
                        // One line is read per existing param_bool entry, overwriting the list in
                        // place. The list's length comes from the definitions, not from the file.
                        for (int p = 0; p < baseEvent.SCR[cmd].param_bool.Count; p++)
                            baseEvent.SCR[cmd].param_bool[p] = bool.Parse(GetDataFromStringArr(lineQestEvent));
                    }

                    // Same snapshot shape as GetEventsSaveData, built from the values just read.
                    savedCmds[cmd] = new SaveDataCommand((int)baseEvent.SCR[cmd].param_int_save, (int)baseEvent.SCR[cmd].param_journ_save, baseEvent.SCR[cmd].param_bool);
                }

                savedEvt.commands = savedCmds;
                events.events.Add(savedEvt);
            }
        }
    }

    /// <summary>
    /// Reads nw_settings in a fixed line order: name, language, camera, audio, controls, 40 key
    /// bindings, stereo, antialiasing and network options. Any remaining lines are collected into
    /// questinableData, and its line count selects which later fields exist. A missing or malformed
    /// line in the fixed part throws; LoadOldSaves catches it, and earlier fields keep their
    /// values.
    /// </summary>
    private static void ConvertOldSettings(SaveDataProfile profile, SaveDataSettings settings)
    {
        if (!File.Exists(GetPersistentFilePath("nw_settings.save"))) return;

        StreamReader spp = File.OpenText(GetPersistentFilePath("nw_settings.save"));
        profile.playerName = spp.ReadLine();
        // The language is stored as the enum's integer value.
        settings.language = (GameLanguage)int.Parse(spp.ReadLine());
        settings.mainCameraSensitivity = float.Parse(spp.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.cinematicCameraDuration = int.Parse(spp.ReadLine());
        settings.lockCursorInWindow = bool.Parse(spp.ReadLine());
        settings.mapTimeSpeed = float.Parse(spp.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.musicVolume = float.Parse(spp.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.soundVolume = float.Parse(spp.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.autoshoot = bool.Parse(spp.ReadLine());
        settings.cameraFollow = bool.Parse(spp.ReadLine());
        settings.clickToSwim = bool.Parse(spp.ReadLine());
        settings.difficulty = float.Parse(spp.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.invertedX = bool.Parse(spp.ReadLine());
        settings.invertedY = bool.Parse(spp.ReadLine());
        settings.invertedZoom = bool.Parse(spp.ReadLine());
        settings.touchControls = bool.Parse(spp.ReadLine());
        // This line and the one read into dummyWasRateMe are parsed to keep the read position
        // aligned; their values are not stored.
        bool useJoystick = bool.Parse(spp.ReadLine());//jstickMOVE
        settings.WaterQuality = int.Parse(spp.ReadLine());
        settings.UISize = int.Parse(spp.ReadLine());
        settings.wheelEnabled = bool.Parse(spp.ReadLine());
        profile.tutorialAsked = bool.Parse(spp.ReadLine());
        bool dummyWasRateMe = bool.Parse(spp.ReadLine());
        // Keys 0 to 39 come from the fixed block; keys 40 to 43 come only from the tail.
        for (int c = 0; c < 40; c++)
            settings.keys[c] = int.Parse(spp.ReadLine());

        settings.TV3DRender = bool.Parse(spp.ReadLine());
        settings.eyeDistance = float.Parse(spp.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.addDepth = float.Parse(spp.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.antiAliasing = int.Parse(spp.ReadLine());
        // The antialiasing level is applied to QualitySettings at once, as well as stored.
        QualitySettings.antiAliasing = settings.antiAliasing;

        settings.networkAutofind = bool.Parse(spp.ReadLine());
        settings.networkOpenGame = bool.Parse(spp.ReadLine());
        settings.networkAllAlly = bool.Parse(spp.ReadLine());
        settings.networkRegion = int.Parse(spp.ReadLine());

        List<string> questinableData = new List<string>();

        // Вторая версия
        while (!spp.EndOfStream)
            questinableData.Add(spp.ReadLine());

        spp.Close();

        // A file with no tail stops here with only the fixed block read.
        if (questinableData.Count == 0) return;

        // Потом версии
        bool hadTutorial = false, hadLimits = false;
        bool canHandleAchievements = true, hadNewKeySettings = false;

        Debug.Log("questinableData.Count=" + questinableData.Count);

        // The tail length picks the layout. With 31 lines, the read is lightnings, 24 gamepad
        // entries, shadows, time in game and keys 40 to 43: 1 + 24 + 1 + 1 + 4 = 31. With 73
        // lines, it is time in game plus the purchase, analytics and ad fields. Exactly 10 lines,
        // or any other count over 30, reads only time in game. Counts 1 to 9 and 11 to 30 read the
        // achievement block and keys but no time.
        if (questinableData.Count == 31)
            hadNewKeySettings = true;
        else if (questinableData.Count == 73)
        {
            hadLimits = true;
            hadTutorial = true;
            canHandleAchievements = false;
        }
        else
          if (questinableData.Count > 30 || questinableData.Count == 10)
        {
            hadTutorial = true;
            canHandleAchievements = false;
        }

        // Cursor reset for the tail list.
        saveIndex = 0;

        // All layouts with time in game but without the new key settings mark the tutorial as
        // finished.
        if (hadTutorial)
            profile.tutorialFinished = true;

        if (canHandleAchievements)
        {
            // Each tail read is guarded by saveIndex < Count, so a short tail leaves the remaining
            // fields at their defaults.
            if (saveIndex < questinableData.Count) settings.lightnings = bool.Parse(GetDataFromStringArr(questinableData));
            for (int c = 0; c < 24; c++)
                if (saveIndex < questinableData.Count) settings.gamepadMap[c] = int.Parse(GetDataFromStringArr(questinableData));

            if (saveIndex < questinableData.Count) settings.shadowsOnLand = bool.Parse(GetDataFromStringArr(questinableData));
        }

        // A failed TimeSpan parse, including the empty string returned past the end, sets the time
        // to zero.
        if (hadTutorial || hadNewKeySettings)
            if (!TimeSpan.TryParse(GetDataFromStringArr(questinableData), out settings.timeInGame))
                settings.timeInGame = TimeSpan.Zero;

        if (hadLimits)
        {
            int_z dummyInt = (int_z)0;

            if (saveIndex < questinableData.Count) profile.purchases.mapsPurchased = dummyInt.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.shipsPurchased = dummyInt.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.legendsPurchased = dummyInt.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.fullVersionPurchased = dummyInt.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.noAdsPurchased = dummyInt.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.wasGoldPurchased = (dummyInt.LoadOldSave(questinableData, ref saveIndex) == 1);

            if (saveIndex < questinableData.Count) profile.analitics.battlesLost = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.battlesStarted = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.artefactsCount = int.Parse(GetDataFromStringArr(questinableData));
            // These two float lines are parsed and discarded to step past them.
            if (saveIndex < questinableData.Count) float.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) float.Parse(GetDataFromStringArr(questinableData));
            float lostPurchase;
            // purchaseSum uses TryParse without the index guard. Past the end the parse fails and
            // the field keeps its existing value.
            if (float.TryParse(GetDataFromStringArr(questinableData), out lostPurchase)) profile.analitics.purchaseSum = lostPurchase;
            if (saveIndex < questinableData.Count) profile.analitics.resetsMade = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.sessionNumber = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.timesPurchased = int.Parse(GetDataFromStringArr(questinableData));

            if (saveIndex < questinableData.Count) profile.advertisements.wasInShop = bool.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.advertisements.messagesHealLeft = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.advertisements.messagesPercLeft = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.advertisements.messagesSpeedUpLeft = int.Parse(GetDataFromStringArr(questinableData));
        }

        // Keys 40 to 43 are read only in layouts that include the achievement block.
        if (canHandleAchievements)
            for (int c = 40; c < 44; c++)
                if (saveIndex < questinableData.Count) settings.keys[c] = int.Parse(GetDataFromStringArr(questinableData));
    }

    /// <summary>
    /// Returns the line at saveIndex and advances the cursor by one. Past the end it returns
    /// string.Empty and leaves the cursor unchanged. For example, with Count 3 and saveIndex 3,
    /// every further call returns string.Empty.
    /// </summary>
    private static string GetDataFromStringArr(List<string> stringArr)
    {
        if (saveIndex < stringArr.Count)
        {
            string nowData = stringArr[saveIndex];
            saveIndex++;
            return nowData;
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// First scans the optional nw_p1 file for marker lines, then reads nw_save0 in a fixed line
    /// order. The main part covers respawn point, skills, artefact power, trophies, date and time,
    /// map number, money, HP for cases 0 to 9, statistics, achievements, faction values, equipment
    /// slots and items. An optional tail follows, and its line count selects more fields. Because
    /// there are no keys, every read depends on all earlier reads having consumed the expected
    /// number of lines.
    /// </summary>
    private static void ConvertOldProfile(SaveDataProfile profile)
    {
        // Читаем доп файл для совместимости с старыми сейвами
        string path_p1 = GetPersistentFilePath("nw_p1.save");
        if (File.Exists(path_p1))
        {
            using (StreamReader p = new StreamReader(path_p1))
            {
                // Peek returns -1 at the end of the stream.
                while (p.Peek() != -1)
                {
                    string line = p.ReadLine();

                    switch (line)
                    {
                        // Китай-Индия DLC
                        case "chptd1":
                            // Only a "chptd1" line has an effect: it sets the unlock purchase and
                            // both DLC flags, then rechecks quest activation. Other lines are
                            // skipped.
                            profile.purchases.dlc_unlock = (int_z)1;
                            H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
                            H_Core.CheckQuestsActivation();
                            break;
                    }
                }
            }
        }

        if (!File.Exists(GetPersistentFilePath("nw_save0.save"))) return;

        StreamReader spl = File.OpenText(GetPersistentFilePath("nw_save0.save"));
        int_z dummyInt = (int_z)0;

        // As in the other legacy readers, float text has rep_it replaced with rep_on before
        // float.Parse.
        profile.respawnPosX = float.Parse(spl.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        profile.respawnPosY = float.Parse(spl.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        profile.respawnMap = int.Parse(spl.ReadLine());

        profile.skills.repairValue = dummyInt.LoadOldSave(spl);
        profile.skills.repairLimit = dummyInt.LoadOldSave(spl);
        profile.skills.healChance = dummyInt.LoadOldSave(spl);
        profile.skills.healAuto = dummyInt.LoadOldSave(spl);
        profile.skills.shootDistance = dummyInt.LoadOldSave(spl);
        profile.skills.shootPrecision = dummyInt.LoadOldSave(spl);
        profile.skills.artefactEnergy = dummyInt.LoadOldSave(spl);
        profile.skills.artefactPower = dummyInt.LoadOldSave(spl);
        profile.skills.sailsManeurity = dummyInt.LoadOldSave(spl);
        profile.skills.sailsSpeed = dummyInt.LoadOldSave(spl);
        profile.skills.abordageDefence = dummyInt.LoadOldSave(spl);
        profile.skills.abordageDamage = dummyInt.LoadOldSave(spl);

        profile.currentArtefactPower = int.Parse(spl.ReadLine());
        profile.lastVisitedTown = spl.ReadLine();

        for (int i = 0; i < 10; i++)
            profile.trophyCounter[i] = dummyInt.LoadOldSave(spl);

        profile.map.year = dummyInt.LoadOldSave(spl);
        profile.map.month = dummyInt.LoadOldSave(spl);
        profile.map.day = dummyInt.LoadOldSave(spl);
        profile.depositAmount = dummyInt.LoadOldSave(spl);
        profile.map.time = float.Parse(spl.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        profile.map.currentMapNumber = int.Parse(spl.ReadLine());

        // This value is read and discarded to step past its line.
        dummyInt.LoadOldSave(spl);
        profile.piastresAmount = dummyInt.LoadOldSave(spl);

        for (int c = 0; c < 10; c++)
        {
            profile.shipCaseHP[c] = dummyInt.LoadOldSave(spl);
            profile.shipSailsHP[c] = dummyInt.LoadOldSave(spl);
        }

        profile.statistics.HAWK_far_shoot = dummyInt.LoadOldSave(spl);
        profile.statistics.RAM_hits = dummyInt.LoadOldSave(spl);
        profile.statistics.SPIDER_knipp_canonb = dummyInt.LoadOldSave(spl);
        profile.statistics.SNAKE_pois_canonb = dummyInt.LoadOldSave(spl);

        profile.statistics.distancePassed = dummyInt.LoadOldSave(spl);
        profile.statistics.questsDone = dummyInt.LoadOldSave(spl);
        profile.statistics.legendsDone = dummyInt.LoadOldSave(spl);
        profile.statistics.totalGold = dummyInt.LoadOldSave(spl);
        profile.statistics.totalTrade = dummyInt.LoadOldSave(spl);

        profile.statistics.canonballsShoot = dummyInt.LoadOldSave(spl);
        profile.statistics.canonballsMiss = dummyInt.LoadOldSave(spl);
        profile.statistics.kills = dummyInt.LoadOldSave(spl);
        profile.statistics.lose = dummyInt.LoadOldSave(spl);

        profile.statistics.abordagesTotal = dummyInt.LoadOldSave(spl);
        profile.statistics.abordagesFailed = dummyInt.LoadOldSave(spl);
        profile.statistics.timesEscaped = dummyInt.LoadOldSave(spl);
        profile.statistics.towersDestroyed = dummyInt.LoadOldSave(spl);
        profile.statistics.monstersKilled = dummyInt.LoadOldSave(spl);

        for (int c = 0; c < 30; c++)
        {
            profile.achievements.achievementValues[c] = dummyInt.LoadOldSave(spl);

            // When index 28 is read, morale becomes 100 minus that value, e.g. 30 gives morale 70.
            if (c == 28) // Patch
                profile.morale = (int)(100 - profile.achievements.achievementValues[c]);
        }

        for (int c = 0; c < 9; c++)
            profile.fractions.fractionToPlayer[c] = dummyInt.LoadOldSave(spl);

        for (int c = 0; c < 64; c++)
        {
            profile.allSlotsEqIndx[c] = dummyInt.LoadOldSave(spl);

            // Every slot starts as bought. A "bought" line is read only for a slot whose perk link
            // 1 or 2 equals its own index number and whose type is not one of the three officer
            // types, so the number of lines consumed depends on the slot setup. The flag goes into
            // the config panel slots, and Save later copies it into the profile.
            ConfigPanel.Singleton.AllSlots_New[c].BuyedPerkSlot = true;
            if (ConfigPanel.Singleton.AllSlots_New[c].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[c].Auto_InedxNumber || ConfigPanel.Singleton.AllSlots_New[c].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[c].Auto_InedxNumber)
                if (ConfigPanel.Singleton.AllSlots_New[c].EquipType != AWE_global.SlotType.Officer_Abordage
                    && ConfigPanel.Singleton.AllSlots_New[c].EquipType != AWE_global.SlotType.Officer_Canon
                    && ConfigPanel.Singleton.AllSlots_New[c].EquipType != AWE_global.SlotType.Officer_Parus)
                    ConfigPanel.Singleton.AllSlots_New[c].BuyedPerkSlot = bool.Parse(spl.ReadLine());
        }

        // 1200 entries of three lines each, so this loop consumes 3600 lines.
        for (int c = 0; c < 1200; c++)
        {
            profile.itemCount[c] = dummyInt.LoadOldSave(spl);
            profile.itemProduct[c] = dummyInt.LoadOldSave(spl);
            profile.itemWhere[c] = dummyInt.LoadOldSave(spl);
        }

        // Третья связь
        List<string> questinableData = new List<string>(321);

        // Вторая версия
        while (!spl.EndOfStream)
            questinableData.Add(spl.ReadLine());

        spl.Close();

        if (questinableData.Count == 0) return;

        // Потом версии
        bool oldsave = false, fifthsave = false;
        bool couldHandleCrds = true;

        // The tail length picks the layout. A 3-line tail holds team pay, gameplay time and the
        // rate-dialog time: 1 + 1 + 1 = 3. Ten or more lines, other than 321, read the same first
        // fields. Exactly 321, and counts 1, 2 and 4 to 9, read team pay, totem buffs and the
        // extra HP slots, because couldHandleCrds starts true.
        if (questinableData.Count == 321)
            couldHandleCrds = true;
        else if (questinableData.Count == 3)
        {
            fifthsave = true;
            couldHandleCrds = false;
        }
        else if (questinableData.Count >= 10)
        {
            oldsave = true;
            couldHandleCrds = false;
        }

        saveIndex = 0;

        // Team pay is the first tail line in every layout.
        if (saveIndex < questinableData.Count) profile.teamPay = int.Parse(GetDataFromStringArr(questinableData));

        if (oldsave || fifthsave)
        {
            if (saveIndex < questinableData.Count) H_Core.mainGameplayTimeInSave = float.Parse(GetDataFromStringArr(questinableData));

            // Default of 30 * 60 = 1800, the same value used as the PlayerPrefs fallback below.
            float timeToShowToRateWindow = 30 * 60;

            // В случает, если была переустановка, то мы может сохранить старое значение
            if (PlayerPrefs.HasKey("RateMeDialog.TimeToShow"))
            {
                timeToShowToRateWindow = PlayerPrefs.GetFloat("RateMeDialog.TimeToShow", 1800f);
                PlayerPrefs.DeleteKey("RateMeDialog.TimeToShow");
            }
            else
            {
                if (saveIndex < questinableData.Count) timeToShowToRateWindow = float.Parse(GetDataFromStringArr(questinableData));
            }

            NEW_UI_aditional.singletne.UI_RateMeDialog.TimeToShow = timeToShowToRateWindow;
        }

        //Модификации тотема (если появятся сохраняются сюда)
        if (couldHandleCrds)
        {
            for (int i = 0; i < 20; i++)
                if (saveIndex < questinableData.Count) profile.totemBuffs[i] = dummyInt.LoadOldSave(questinableData, ref saveIndex);

            if (saveIndex < questinableData.Count) profile.shipCaseHP[10] = dummyInt.LoadOldSave(questinableData, ref saveIndex);  // Патч для 1.7.6
            // A zero in slot 10, whether read from the file or left when no line was there, is
            // replaced with 10000.
            if ((int)profile.shipCaseHP[10] == 0)// Патч для 1.7.6
                profile.shipCaseHP[10] = 10000;

            // Slots 11 to 19 each take one case HP line followed by one sails HP line.
            for (int i = 11; i < 20; i++)
            {
                if (saveIndex < questinableData.Count) profile.shipCaseHP[i] = dummyInt.LoadOldSave(questinableData, ref saveIndex);
                if (saveIndex < questinableData.Count) profile.shipSailsHP[i] = dummyInt.LoadOldSave(questinableData, ref saveIndex);
            }
        }
    }

    #endregion


    /// <summary>
    /// Resets the legend counter and counts each legend event whose EXE has reached the last script
    /// index and whose ENABLE is 0. For example, an event with 5 commands counts once EXE is 4 or
    /// more. It then sets isLegendsFixed, so OnAfterLoad skips this recount on later loads.
    /// </summary>
    private static void RecountAllCompletedLegends()
    {
        SavesManager.Statictics.legendsDone = 0;

        foreach (NewEvent evt in Events.Singletone.NewEventsList)
            if (evt.IS_LEGEND && (int)evt.EXE >= evt.SCR.Count - 1 && (int)evt.ENABLE == 0)
                SavesManager.Statictics.legendsDone += 1;

        SavesManager.Profile.isLegendsFixed = true;
    }


    public static void PROCREATE_FILES(bool ResetSaves = false)
    {

    }
}
