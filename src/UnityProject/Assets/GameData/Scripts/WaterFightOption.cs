using System;
using System.Collections.Generic;

// A branch of a Branching step: taken when all its conditions hold
[Serializable]
public class WaterFightOption
{
	public List<WaterFightCondition> conditions = new List<WaterFightCondition>();

	// event enabled when the battle ends (empty - none)
	public string nextQuest = string.Empty;

	public int nextStep;
}
