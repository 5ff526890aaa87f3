using System;
using System.Collections.Generic;

// One condition of a choice (CMD.multiChoice, landing branches)
[Serializable]
public class TaskCondition
{
	public TaskTypes type;

	// item id, faction / skill / statistic number, or ship id
	public string valueName = string.Empty;

	public int valueCount;

	// item ids of IfHaveAmmountOfDifferntItems
	public List<string> paramsString = new List<string>();

	// ships destroyed or boarded since the step became current
	[NonSerialized]
	public int counterForTask;
}
