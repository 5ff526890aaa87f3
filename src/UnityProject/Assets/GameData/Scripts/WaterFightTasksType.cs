// Kind of a step of a multi-phase sea battle (WaterFightTasks.type)
public enum WaterFightTasksType
{
	ShowMessage,
	WaitTime,
	WaitForDestroingEnemies,
	SpounEnemy,
	Branching,
	ClearField,
	End
}
