/*
 * Keeps the player's lifetime counters for distance, quests, gold, trade, cannon fire, fights and
 * escapes. GetStatisticValue serves them by StatisticParameters. It returns stored counters
 * directly and works out the miss rate and the explored area when they are asked for.
 */
using System;
using SimpleFogOfWar;
using UnityEngine;

[Serializable]
public class SaveDataStatistics : SaveDataBase
{
	[MinValue(0f)]
	public int_z HAWK_far_shoot = 0;

	[MinValue(0f)]
	public int_z RAM_hits = 0;

	[MinValue(0f)]
	public int_z SPIDER_knipp_canonb = 0;

	[MinValue(0f)]
	public int_z SNAKE_pois_canonb = 0;

	[MinValue(0f)]
	public int_z distancePassed = 0;

	[MinValue(0f)]
	public int_z questsDone = 0;

	[MinValue(0f)]
	public int_z legendsDone = 0;

	[MinValue(0f)]
	public int_z totalGold = 0;

	[MinValue(0f)]
	public int_z totalTrade = 0;

	[MinValue(0f)]
	public int_z canonballsShoot = 0;

	[MinValue(0f)]
	public int_z canonballsMiss = 0;

	[MinValue(0f)]
	public int_z kills = 0;

	[MinValue(0f)]
	public int_z lose = 0;

	[MinValue(0f)]
	public int_z abordagesTotal = 0;

	[MinValue(0f)]
	public int_z abordagesFailed = 0;

	[MinValue(0f)]
	public int_z timesEscaped = 0;

	[MinValue(0f)]
	public int_z towersDestroyed = 0;

	[MinValue(0f)]
	public int_z monstersKilled = 0;

	/// <summary>
	/// Gives misses as a whole percentage of shots: 40 shots with 10 misses give 100 / 40 * 10 =
	/// 25. The division is done in float before rounding, and zero shots return 0 instead of
	/// dividing by zero.
	/// </summary>
	public int CalculateStatMiss()
	{
		return canonballsShoot != 0 ? Mathf.RoundToInt(100f / canonballsShoot * canonballsMiss) : 0;
	}

	public int GetStatisticValue(StatisticParameters parameter)
	{
		switch (parameter)
		{
			case StatisticParameters.DistanceCovered:
				return distancePassed;
			case StatisticParameters.AreaDiscovered:
				// Read live from the fog-of-war system and rounded, so it has no stored counter
				// here.
				return Mathf.RoundToInt(FogOfWarSystem.Instance.CalculateOpennedPercentage());
			case StatisticParameters.QuestsCompleted:
				return questsDone;
			case StatisticParameters.LegendsRevealed:
				return legendsDone;
			case StatisticParameters.PiastresGained:
				return totalGold;
			case StatisticParameters.ValuesSold:
				return totalTrade;
			case StatisticParameters.CanonballsUsed:
				return canonballsShoot;
			case StatisticParameters.Miss:
				return CalculateStatMiss();
			case StatisticParameters.EnemiesDestroyed:
				return kills;
			case StatisticParameters.TimesSunk:
				return lose;
			case StatisticParameters.BoardingWins:
				// Boarding wins report abordagesTotal as it is stored.
				return abordagesTotal;
			case StatisticParameters.BoardingDefeats:
				return abordagesFailed;
			case StatisticParameters.Escaped:
				return timesEscaped;
			case StatisticParameters.TowersDestroyed:
				return towersDestroyed;
			case StatisticParameters.MonsterKilled:
				return monstersKilled;
			// Any parameter without a case throws.
			default:
				throw new Exception("Unknown parameter: " + parameter);
		}
	}
}
