// Ранг врагов на высадке (EnemiesRankPrefabs.Rank, LandTaskCondition.enemyRank).
// Значения хранятся числами в данных событий и сцены; по имени код их не называет.
public enum EnemiesRanks
{
}
