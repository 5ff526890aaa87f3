/*
 * Per-achievement counters indexed by the Achievement value. An addition unlocks an achievement
 * through H_Achieves when it first makes it count as unlocked. Slot 29 holds bit flags, not a
 * count.
 */
using System;

// Progress of each achievement, by Achievement
[Serializable]
public class SaveDataAchievements : SaveDataBase
{
	private const int achievementsCount = 30;

	// last slot: bit per land level type (Explore.Level_Type) the player has come back from
	private const int landGameplayIndex = 29;

	public int_z[] achievementValues;

	public override void CheckValues()
	{
		base.CheckValues();
		achievementValues = CheckArray(achievementValues, achievementsCount, 0);
	}

	public int[] MakeBackup()
	{
		int[] backup = new int[achievementValues.Length];
		for (int i = 0; i < backup.Length; i++)
		{
			backup[i] = achievementValues[i];
		}
		return backup;
	}

	public void RestoreBackup(int[] backup)
	{
		// Copies only as many entries as the shorter array holds.
		for (int i = 0; i < backup.Length && i < achievementValues.Length; i++)
		{
			achievementValues[i] = backup[i];
		}
	}

	public void UpdateAchievement(Achievement achievement, int value)
	{
		// Reading the state before the addition means UnlockAchieve runs only on the change to
		// unlocked, not on later additions.
		bool wasUnlocked = H_Achieves.singletone.IsAchUnlocked(achievement);
		achievementValues[(int)achievement] += value;
		if (!wasUnlocked && H_Achieves.singletone.IsAchUnlocked(achievement))
		{
			H_Achieves.singletone.UnlockAchieve(achievement, true, false);
		}
	}

	public void UpdateLandGameplayAchivement(int levelType)
	{
		// ORs in bit levelType, so repeats change nothing; for example, types 0 and 3 give 1 | 8 =
		// 9.
		achievementValues[landGameplayIndex] = achievementValues[landGameplayIndex] | (1 << levelType);
	}
}
