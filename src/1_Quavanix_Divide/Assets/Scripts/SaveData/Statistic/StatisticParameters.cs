// Statistics that quest conditions can check (SaveDataStatistics.GetStatisticValue)
public enum StatisticParameters
{
	DistanceCovered,
	AreaDiscovered,
	QuestsCompleted,
	LegendsRevealed,
	PiastresGained,
	ValuesSold,
	CanonballsUsed,
	Miss,
	EnemiesDestroyed,
	TimesSunk,
	BoardingWins,
	BoardingDefeats,
	Escaped,
	TowersDestroyed,
	MonsterKilled
}
