namespace AWE_global
{
	// Kind of a land quest step (CMD.landTasks.conditions[i].type); the default one is the plain "kill them all"
	public enum QuestConditionType
	{
		DefeatEnemies,
		ShowMessage,
		AgroEnemies,
		VisitPoint,
		BranchingToDifOptions,
		AddItem,
		SpecialSpoun,
		ShowMultiChoiceWindow,
		HealPlayer,
		WaitTime,
		KillEnemies,
		SpounEnemy,
		ArenaWave,
		EndWave
	}
}
