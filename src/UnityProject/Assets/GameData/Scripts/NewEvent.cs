using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// One map event or quest: a script of steps (SCR) run from step EXE while ENABLE is 1
[Serializable]
public class NewEvent
{
	// EXE of an event that never ran a step
	public static class EXECUTED
	{
		public const int None = 0;
	}

	public string ID;

	// localization key of the title
	public string NAME;

	[JsonConverter(typeof(IntZConverter))]
	public int_z ENABLE = 0;

	// current step in SCR
	[JsonConverter(typeof(IntZConverter))]
	public int_z EXE = 0;

	// EXE as a plain int, for the inspector
	public int debug_EXE;

	// dev mode: jump to this step on the next check (-1 - no jump)
	public int SET_EXE = -1;

	[JsonConverter(typeof(IntZConverter))]
	public int_z DaysTo_Block = 0;

	[JsonConverter(typeof(IntZConverter))]
	public int_z DaysTo_Unblock = 0;

	// town warehouse: SaveDataProfile.itemWhere of its goods (-1 - no warehouse)
	public int SaveIndex = -1;

	public bool HAVE_QWEST;

	public bool IS_LEGEND;

	public bool ShowOnMap = true;

	public bool NewQwestInJournal;

	public List<CMD> SCR = new List<CMD>();

	// answers of the window shown by the current WAIT step
	[NonSerialized]
	public bool Answer_FORVARD;

	[NonSerialized]
	public bool Answer_BACK;

	// town or fort location loaded on the open-world map
	[NonSerialized]
	public GameObject loadedLocation;
}
