using System;
using System.Collections.Generic;
using AWE_global;
using Newtonsoft.Json;
using UnityEngine;

// One step of a NewEvent script: a condition (IF), a wait (WAIT) or an action (DO) of kind type with its params
[Serializable]
public class CMD
{
	// steps of a landing quest (GoQuestLanding, GoLandingArena)
	[Serializable]
	public class LandTasks
	{
		public List<LandTaskCondition> conditions = new List<LandTaskCondition>();

		public int lvlOfLandGameplay;

		// event enabled when the landing is left
		public string nextQuest = string.Empty;
	}

	public CommandTypes type;

	// number of the command in the editor's list (44 - IfVisitLandLocation)
	public int cmd;

	public bool IF;

	public bool WAIT;

	public bool DO;

	public List<int> param_int = new List<int>();

	public List<int> param_int_extra1 = new List<int>();

	public List<float> param_flo = new List<float>();

	public List<string> param_str = new List<string>();

	// location (scene or file) name
	public string param_strLOC = string.Empty;

	public List<bool> param_bool = new List<bool>();

	// x, y - point on the map, z - radius
	public List<Vector3> param_vec3 = new List<Vector3>();

	// ids, turned into the lists below by New_Event_Loader
	public List<string> param_tovar_ids = new List<string>();

	public List<string> param_event_ids = new List<string>();

	public List<string> param_ship_ids = new List<string>();

	public List<string> param_loot_ids = new List<string>();

	// per ship of a Fight: the boarding reward without repair / recruitment
	public List<bool> param_reward_repair = new List<bool>();

	public List<bool> param_reward_recruitment = new List<bool>();

	// counters kept in the save (-1 - never reset)
	[JsonConverter(typeof(IntZConverter))]
	public int_z param_int_save = 0;

	// date the step's window was read (-1 - not noted)
	[JsonConverter(typeof(IntZConverter))]
	public int_z param_journ_save = 0;

	public List<OptionsForTask> multiChoice = new List<OptionsForTask>();

	public WaterMultiPhase waterMultiPhase = new WaterMultiPhase();

	public LandTasks landTasks = new LandTasks();

	[NonSerialized]
	public List<Tovar> param_tovar = new List<Tovar>();

	[NonSerialized]
	public List<NewEvent> param_event = new List<NewEvent>();

	[NonSerialized]
	public List<ShipParams> param_ship = new List<ShipParams>();

	[NonSerialized]
	public List<Loot> param_loot = new List<Loot>();

	// result of the last PassIF
	[NonSerialized]
	public bool PassThisIF;

	// marker on the world map
	[NonSerialized]
	public GameObject visualComponent;

	// location loaded on the open-world map for IfVisitLocationInOpenWorld
	[NonSerialized]
	public GameObject microLocation;

	// IfVisitAnyTown: the town whose prompt was last shown
	[NonSerialized]
	public string lastTownShown = string.Empty;
}
