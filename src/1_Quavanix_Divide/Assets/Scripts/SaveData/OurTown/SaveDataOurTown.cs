/*
 * Stores the home town level and per-quest completion flags. CheckValues creates ten flags when
 * none are present, and GetQuestsDone counts the ones that are set.
 */
using System;
using UnityEngine;

public class SaveDataOurTown : SaveDataBase
{
	[Range(0, 3)]
	public int TownLevel;

	public bool[] QuestsDone;

	public override void CheckValues()
	{
		base.CheckValues();
		if (this.QuestsDone == null)
		{
			this.QuestsDone = new bool[10];
		}
	}

	public int GetQuestsDone()
	{
		int doneCount = 0;
		for (int i = 0; i < this.QuestsDone.Length; i++)
		{
			doneCount += ((!this.QuestsDone[i]) ? 0 : 1);
		}
		return doneCount;
	}
}
