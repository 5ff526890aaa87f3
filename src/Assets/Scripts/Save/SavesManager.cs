/*
 * Reads and writes the settings, profile and event save files and the combined cloud save, each
 * stored as a header line followed by JSON. The header is SAVE_ID, followed for profile, events
 * and cloud data by a SHA-256 hex digest of the JSON. On load, Parse rejects data whose digest
 * differs and runs CheckValues on everything it returns. Profile and events go into timestamped
 * folders chosen by GetSaveFolder, which keeps a few recent backups, while settings live in a
 * fixed folder with no digest. All serialization shares one lazily built JsonSerializerSettings,
 * whose DefaultValueHandling is switched for events and then switched back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;

public class SavesManager : SingletonMonoBehaviour<SavesManager>
{
	public const string SAVE_ID = "TSF";
	/// <summary>
	/// These are trimmed from the digest after the id, because a header cut at '\n' by hand, as in
	/// LoadCloudSave, keeps a trailing '\r' when the text uses CRLF line endings.
	/// </summary>
	public readonly char[] TRIM_CHARS = new char[] {'\n', '\r'};

	/// <summary>
	/// Number of older timestamped folders that GetSaveFolder keeps when it rotates.
	/// </summary>
	private const int BACKUPS_COUNT = 3;
	private const string FOLDER_FORMAT = "yyyy-MM-dd-HH-mm-ss";
	/// <summary>
	/// Static so that Subscribe can tell late subscribers a profile has already been set.
	/// </summary>
	private static bool isProfileLoaded = false;

	[ShowInInspector]
	private SaveDataSettings settings = new SaveDataSettings ();

	public SaveDataSettings Settings {
		get {return settings;}
	}

	[ShowInInspector]
	private SaveDataProfile profile = new SaveDataProfile ();

	/// <summary>
	/// These static accessors go through Instance, so the singleton must exist before they are
	/// used.
	/// </summary>
	public static SaveDataProfile Profile {
		get {return Instance.profile;}
	}
	
	public static SaveDataSkills Skills {
		get {return Instance.profile.skills;}
	}

    public static SaveDataStatistics Statictics {
        get { return Instance.profile.statistics; }
    }
	
	public static SaveDataFractions Fractions {
		get {return Instance.profile.fractions;}
	}

	private JsonSerializerSettings serializationSettings;

	/// <summary>
	/// Returns a fresh checked profile without storing it; LoadCloudSave passes the result to
	/// SetProfile.
	/// </summary>
	public SaveDataProfile CreateProfile ()
	{
		var profile = new SaveDataProfile ();
		profile.CheckValues ();
		return profile;
	}

	/// <summary>
	/// Unlike CreateProfile, this replaces the stored settings, and it sends no loaded event.
	/// </summary>
	public SaveDataSettings CreateSettings ()
	{
		settings = new SaveDataSettings ();
		settings.CheckValues ();
		return settings;
	}

	public void SetSettings (SaveDataSettings settings)
	{
		this.settings = settings;
		InGameEventManager.SendEvent (InGameEvents.OnSettingsLoaded);
		Debug.Log ("settings loaded");
	}

	public void SetProfile (SaveDataProfile profile)
	{
		this.profile = profile;
		InGameEventManager.SendEvent (InGameEvents.OnProfileLoaded);
		isProfileLoaded = true;
		Debug.Log ("profile loaded");
	}

	/// <summary>
	/// Settings are read without a digest check. A missing or unreadable file gives defaults, with
	/// the language taken from the system.
	/// </summary>
	public void LoadSettings ()
	{
		string path = SaveLoadUtils.GetPersistentFilePath ("settings.tsf", "Settings");
		var settings = LoadFile<SaveDataSettings> (path, false);
		if (settings == null) {
			settings = new SaveDataSettings ();
			settings.language = SaveDataSettings.SelectLanguage();
		}
		// CheckValues runs again here so that a newly created default also gets its key and
		// gamepad arrays.
		settings.CheckValues ();
		SetSettings (settings);
	}

	public void LoadProfile ()
	{
		// Reads from the newest timestamped folder without rotating or copying anything.
		string path = SaveLoadUtils.GetPersistentFilePath ("profile.tsf", GetSaveFolder (true));
		profile = LoadFile<SaveDataProfile> (path);
		// If no profile can be read (missing, broken or with a wrong digest), a new one is
		// started; a loaded profile is marked as past the tutorial.
		if (profile == null) {
			profile = new SaveDataProfile ();
            profile.isLegendsFixed = true;
		} else {
            profile.tutorialFinished = true;
		}
		
		profile.CheckValues();
		SetProfile (profile);
		Debug.Log("profile loaded");
	}

	public void LoadEvents ()
	{
		CheckSerializationSettings();
		// Populate fills members missing from the JSON with their default values, which matches
		// SaveEvents leaving out members that equal their defaults.
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Populate;
		SaveDataEvents events = null;

		string path = SaveLoadUtils.GetPersistentFilePath ("events.tsf", GetSaveFolder (true));
		events = LoadFile<SaveDataEvents> (path);

		// The setting is restored because the same settings object is used by every other save and
		// load.
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Include;

		ApplyLoadedEvents(events);
		Debug.Log("events loaded");
	}

    /// <summary>
    /// Copies saved state onto the live events matched by id. Unknown ids are skipped, and saved
    /// commands beyond the length of the live script are dropped.
    /// </summary>
    private void ApplyLoadedEvents(SaveDataEvents events)
    {
        if (events == null || events.events == null) {
			return;
		}
		
		foreach (var e in events.events) {
			int index = Events.Singletone.GetEventIndex(e.id);
			if (index == -1) {
				continue;
			}
			NewEvent currEvent = Events.Singletone.NewEventsList [index];
			currEvent.EXE = e.EXE;
			currEvent.debug_EXE = e.EXE;
			currEvent.ENABLE = e.enabled ? 1 : 0;
			currEvent.NewQwestInJournal = e.newQwest;
			currEvent.DaysTo_Block = e.toBlock;
			currEvent.DaysTo_Unblock = e.toUnblock;
			currEvent.ShowOnMap = e.showOnMap;
			for (int i = 0; i < e.commands.Length; i++) {
				if (i >= currEvent.SCR.Count) {
					//ничего страшного, не фатально
					break;
				}
				CMD cmd		    = currEvent.SCR[i];
				SaveDataCommand sdc = e.commands[i];

				// Commands after the current execution index have their visual object hidden.
				if (cmd.visualComponent != null && i > currEvent.EXE) {
					cmd.visualComponent.SetActive (false);
				}
				
				// Saved parameters are copied only where the live command already has a holder for
				// them, so null holders stay null.
				if (cmd.param_int_save != null) {
					cmd.param_int_save = sdc.intP;
				}
				
				if (cmd.param_journ_save != null) {
					cmd.param_journ_save = sdc.journP;
				}
				
				// Choice-window commands keep their live bool parameters. Other commands copy only
				// the overlapping count, so with 3 live and 5 saved values the first 3 are taken.
				if (cmd.type != CommandTypes.ShowChoiceWindow && cmd.param_bool.Count > 0 && sdc.boolP != null) {
					for (int j = 0; j < cmd.param_bool.Count && j < sdc.boolP.Count; j++) {
						cmd.param_bool[j] = sdc.boolP[j];
					}
				}
			}
		}
	}

	public void ResetEvents ()
	{
		Events.Singletone.HideCurrentExeVisual ();
		Events.Singletone.ResetEvents ();
	}

	/// <summary>
	/// Expects the text produced by CreateCloudSave. Returns false without loading the data when
	/// the cloud time in game is below the local one, and also on any exception. Text with no
	/// newline makes Substring throw, and a wrong digest makes Parse return null, so reading its
	/// time throws.
	/// </summary>
	public bool LoadCloudSave(string save)
	{
		try
		{
			var headerEndIndex = save.IndexOf('\n');
			var header = save.Substring(0, headerEndIndex);
			var data = save.Substring(header.Length + 1);
			
			var container = Parse<CloudDataContainer>(header, data);
			
			if(settings == null)
			{
				CreateSettings();
			}
			
			if(container.timeInGame < Instance.Settings.timeInGame)
			{
				// A profile is made to exist before returning, since the cloud one is rejected.
				if(profile == null)
				{
					SetProfile(CreateProfile());
				}
				
				Debug.Log("LoadCloudSave(...): save is not actual!");
				return false;
			}
			
			SetProfile(container.profile);
            ApplyLoadedEvents(container.events);
			
			settings.difficulty = container.difficulty;
			settings.timeInGame = container.timeInGame;
			container.profile.tutorialFinished = true;
			
			for(int i = 0; i < container.maps.Length; i++)
			{
				// Each map is decoded from Base64 and written to its own file named from its id,
				// replacing any existing file.
				var path = SaveLoadUtils.GetPersistentFilePath("nw_save1" + container.mapsIDs[i].ToString() + ".save", null);
				var buffer = Convert.FromBase64String(container.maps[i]);
				
				using(FileStream f = new FileStream(path, FileMode.Create))
					using(BinaryWriter writer = new BinaryWriter(f))
				{
					writer.Write(buffer);
				}
			}
			
			// The player ship is created if it does not exist yet, before the map is loaded.
			if(T_Core.MyShip == null)
			{
				T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180f, true, false, 0f, false, null);
			}
			
			var x = 0f;
			var y = 0f;
			SaveLoadUtils.LoadMap(ref x, ref y);
			
			SaveLoadUtils.AfterLoadSetup(true, true, true, true, x, y);
			H_Core.GLOBAL_SAVE(true, true, true, true);
		}
		catch(Exception e)
		{
			Debug.Log("Cloud save data is broken\n" + e.Message);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Bundles profile, events, maps, difficulty and time in game into one string whose header
	/// digest lets LoadCloudSave check it through Parse.
	/// </summary>
	public string CreateCloudSave()
	{
		CheckSerializationSettings();
		var data = new CloudDataContainer();
		
		data.profile = profile;
		data.events = SaveLoadUtils.GetEventsSaveData();
		SaveLoadUtils.SaveMaps(data);
		
		data.difficulty = settings.difficulty;
		data.timeInGame = settings.timeInGame;
		
		var serialized = JsonConvert.SerializeObject(data, serializationSettings);
		
		return SAVE_ID + GetHash(serialized) + "\n" + serialized;
	}

    public void SaveSettings ()
	{
		CheckSerializationSettings ();

		string ser = JsonConvert.SerializeObject (settings, serializationSettings);
		StreamWriter w = File.CreateText (SaveLoadUtils.GetPersistentFilePath ("settings.tsf", "Settings"));
		// The header is SAVE_ID alone, since LoadSettings reads this file without a digest check.
		w.Write (SAVE_ID + "\n" + ser);
		w.Close ();
	}

	public void SaveEvents (SaveDataEvents e)
	{
		CheckSerializationSettings ();
		// Ignore omits members that equal their defaults, and LoadEvents restores them with
		// Populate; the shared setting goes back to Include right after.
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Ignore;

		string ser = JsonConvert.SerializeObject (e, serializationSettings);
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Include;
		
		// Without alwaysLatest, GetSaveFolder may delete old folders or start a new one.
		StreamWriter w = File.CreateText (SaveLoadUtils.GetPersistentFilePath ("events.tsf", GetSaveFolder ()));
		w.Write (SAVE_ID + GetHash(ser) + "\n" + ser);
		w.Close ();
	}

	public void SaveProfile ()
	{
        // Each DLC flag is OR-merged with the one in H_Core in both directions, so once it is true
        // in either place it stays true in both.
        Profile.dlcLanding = Profile.dlcLanding || H_Core.DLC_LANDING;
        H_Core.DLC_LANDING = Profile.dlcLanding;
        Profile.dlcChine = Profile.dlcChine || H_Core.DLC_CHINE;
        H_Core.DLC_CHINE = Profile.dlcChine;
        Profile.dlcTown = Profile.dlcTown || H_Core.DLC_TOWN;
        H_Core.DLC_TOWN = Profile.dlcTown;
		CheckSerializationSettings ();

		string ser = JsonConvert.SerializeObject (profile, serializationSettings);
		StreamWriter w = File.CreateText (SaveLoadUtils.GetPersistentFilePath ("profile.tsf", GetSaveFolder ()));
		w.Write (SAVE_ID + GetHash(ser) + "\n" + ser);
		w.Close ();
	}

	/// <summary>
	/// Produces the lowercase hex of the SHA-256 of the UTF-8 bytes: 32 bytes give a 64-character
	/// string.
	/// </summary>
	private string GetHash(string data)
	{
		SHA256 sha = new SHA256Managed();
		byte[] b = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data), 0, System.Text.Encoding.UTF8.GetByteCount(data));
		string result = string.Empty;
		foreach(var x in b)
		{
			result += x.ToString("x2");
		}
		return result;
	}

	//Убедиться, что сериализованные данные не были изменены вручную
	//И десериализовать, только если всё хорошо
	private T LoadFile<T> (string path, bool hashCheck = true) where T : SaveDataBase
	{
		// Returns null when the file is missing, unreadable or rejected by Parse; errors are
		// logged rather than thrown.
		T result = null;
		if (File.Exists (path)) {
			try {
				StreamReader reader = File.OpenText (path);
				// The first line is the header and the rest is the JSON, so the digest covers
				// everything after the first newline.
				string header = reader.ReadLine ();
				string data = reader.ReadToEnd ();
				reader.Close ();
				result = Parse<T>(header, data, hashCheck);
			} catch (Exception e) {
				Debug.LogError ("Save file " + path + " broken\n" + e.Message);
			}
		}
		return result;
	}

	//Убедиться, что сериализованные данные не были изменены вручную
	//И десериализовать, только если всё хорошо
	private T LoadFileFromResources<T>(string path, bool hashCheck = true) where T : SaveDataBase
	{
		// Works like LoadFile but for a TextAsset from Resources; text without a newline throws,
		// is logged, and gives null.
		T result = null;
		TextAsset textAsset = Resources.Load (path) as TextAsset;
		if (textAsset != null) {
			try {
				var headerEndIndex = textAsset.text.IndexOf('\n');
				var header = textAsset.text.Substring(0, headerEndIndex);
				var data = textAsset.text.Substring(header.Length + 1);
				result = Parse<T>(header, data, hashCheck);
			} catch (Exception e) {
				Debug.LogError ("Save file " + path + " broken\n" + e.Message);
			}
		}
		return result;
	}

	/// <summary>
	/// Must run before serializationSettings is used; it builds the settings once, with the int_z
	/// converter.
	/// </summary>
	private void CheckSerializationSettings()
	{
		if(serializationSettings != null)
		{
			return;
		}
		
		serializationSettings = new JsonSerializerSettings ();
		serializationSettings.Converters.Add (new IntZConverter ());
	}

	private T Parse<T>(string header, string data, bool hashCheck = true) where T : SaveDataBase
	{
		CheckSerializationSettings();

		T result = null;
		// A header that does not start with SAVE_ID gives null.
		if (header.StartsWith (SAVE_ID)) {
			if (hashCheck) {
				string headerHash = header.Substring (SAVE_ID.Length);
				// A header of "TSF" followed by 64 hex digits leaves those digits, which must
				// exactly match the digest of data, including case.
				headerHash = headerHash.Trim (TRIM_CHARS);
				string dataHash = GetHash (data);
				if (headerHash.Equals (dataHash)) {
					result = JsonConvert.DeserializeObject<T> (data, serializationSettings);
					result.CheckValues ();
				}
			} 
			else {
				result = JsonConvert.DeserializeObject<T> (data, serializationSettings);
				result.CheckValues ();
			}
		}
		return result;
	}

	/// <summary>
	/// Folders whose names parse in FOLDER_FORMAT are sorted newest first. With alwaysLatest, the
	/// newest name is returned, or the current time if none exist, and nothing changes on disk.
	/// </summary>
	private string GetSaveFolder (bool alwaysLatest = false)
	{
		List<DateTime> existingFolders = new List<DateTime> (BACKUPS_COUNT);
		string[] folders = Directory.GetDirectories (SaveLoadUtils.GetPersistentFilePath (""));
		foreach (var dir in folders) {
			DateTime result = new DateTime ();
			if (DateTime.TryParseExact (new DirectoryInfo (dir).Name, FOLDER_FORMAT, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result)) {
				existingFolders.Add (result);
			}
		}
		existingFolders.Sort (delegate(DateTime a, DateTime b) {
			return b.CompareTo (a);
		});
		if (alwaysLatest) {
			if (existingFolders.Count > 0) {
				return existingFolders [0].ToString (FOLDER_FORMAT);
			} else {
				return DateTime.Now.ToString (FOLDER_FORMAT);
			}
		}
		// Deletes all but the BACKUPS_COUNT newest folders. For example, with folders from 10:00,
		// 09:00, 08:00 and 07:00, the 07:00 folder is removed.
		if (existingFolders.Count > BACKUPS_COUNT) {
			for (int i = existingFolders.Count - 1; i >= BACKUPS_COUNT; i--) {
				Directory.Delete (SaveLoadUtils.GetPersistentFilePath (existingFolders [i].ToString (FOLDER_FORMAT)), true);
				existingFolders.RemoveAt (i);
			}
		}
		string folder = DateTime.Now.ToString (FOLDER_FORMAT);
		if (existingFolders.Count > 0) {
			TimeSpan diff = DateTime.Now - existingFolders [0];
			// A folder less than an hour old is reused, so saves within that hour overwrite it; at
			// 10:30 the 10:00 folder above is returned.
			if (diff < TimeSpan.FromHours (1)) {
				return existingFolders [0].ToString (FOLDER_FORMAT);
			}
			// a new folder starts as a copy of the last: a save of the profile alone or of the events alone keeps the other
			foreach (string file in Directory.GetFiles (SaveLoadUtils.GetPersistentFilePath (existingFolders [0].ToString (FOLDER_FORMAT)))) {
				File.Copy (file, SaveLoadUtils.GetPersistentFilePath (Path.GetFileName (file), folder), true);
			}
		}
		return folder;
	}
	
	public static void Subscribe(Action<object> onProfileLoaded)
	{
		InGameEventManager.Subsribe(InGameEvents.OnProfileLoaded, onProfileLoaded);
		
		// Late subscribers are called at once with null so they do not miss a load that has
		// already happened.
		if(isProfileLoaded)
		{
			onProfileLoaded(null);
		}
	}
	
	public static void Unsubscribe(Action<object> onProfileLoaded)
	{
		InGameEventManager.Unsubsribe(InGameEvents.OnProfileLoaded, onProfileLoaded);
	}

	// slots of SaveDataProfile.totemBuffs
	public enum TotemsBuffsTypes { offence = 0, shoot_precision = 2 }
}
