using System;
using System.Collections.Generic;

// A branch of a land quest step: taken when all its conditions hold
[Serializable]
public class OptionsForTask
{
    public List<TaskCondition> conditions = new List<TaskCondition>();
    public string nextQuest = string.Empty;
    public int nextStepInLandQuest;
}
