using System;
using System.Collections.Generic;

// One step of a multi-phase sea battle, run by Events
[Serializable]
public class WaterFightTasks
{
	public WaterFightTasksType type;

	// SpounEnemy: [0] - how many ships
	public List<int> paramInt = new List<int>();

	// WaitTime: [0] - seconds ([1] - time left, added while waiting)
	public List<float> paramFloat = new List<float>();

	// ShowMessage: [0] - message; SpounEnemy: [0] - ship id
	public List<string> paramString = new List<string>();

	// SpounEnemy: [0] - spawned with fraction + 200 instead of + 100
	public List<bool> paramBool = new List<bool>();

	// SpounEnemy: the ship found by paramString[0] (New_Event_Loader)
	[NonSerialized]
	public ShipParams shipParams;

	// Branching
	public List<WaterFightOption> options = new List<WaterFightOption>();

	public int nextStep;
}
