using System;
using System.Collections.Generic;

// A sea battle in steps (CMD.waterMultiPhase of a MultiPhaseSeaBattle step)
[Serializable]
public class WaterMultiPhase
{
	public List<WaterFightTasks> tasks = new List<WaterFightTasks>();

	// current step in tasks
	public int stepNumber;

	// what was done since the battle started
	[NonSerialized]
	public Dictionary<WaterFightCondiotonType, int> statistics = new Dictionary<WaterFightCondiotonType, int>();

	// event enabled when the battle is won (set by a branch)
	public string nextQuest = string.Empty;

	// every counter present, from 0
	public void FillEmptyStatistics()
	{
		foreach (WaterFightCondiotonType type in Enum.GetValues(typeof(WaterFightCondiotonType)))
		{
			if (!statistics.ContainsKey(type))
			{
				statistics.Add(type, 0);
			}
		}
	}
}
