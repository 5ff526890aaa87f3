using System;
using System.Collections.Generic;

// One step of a land quest script (CMD.landTasks.conditions), run by ExploreLandingQuest / ExploreLandingArena
[Serializable]
public class LandTaskCondition
{
    public LandTaskTypes type;
    public string valueName = string.Empty;                // message text
    public int valueCount;                                 // how many to spawn
    public float[] floatParams = new float[3];             // time / radius, x, y, z
    public int[] intParams = new int[3];                   // prefab, item and count, dmg %, HP, next steps of the choices
    public bool[] boolParams = new bool[3];                // which choice buttons are shown
    public string[] stringParams = { "", "", "", "", "", "", "" }; // message, then next quest and text of each choice
    public List<OptionsForTask> options = new List<OptionsForTask>();
    public int nextTask;
    public EnemiesRanks enemyRank;
}
