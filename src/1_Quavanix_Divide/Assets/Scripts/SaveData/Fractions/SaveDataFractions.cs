/*
 * Tracks the player's standing with nine factions. CheckValues repairs the stored array after
 * loading, and ChangeFrac2Player then adjusts one entry and clamps it to -1000..1000. It shows a
 * notification when the value moved and always asks the shop manager to recheck payments.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveDataFractions : SaveDataBase
{
	public int_z[] fractionToPlayer;
	public readonly int count = 9;

	/// <summary>
	/// A missing array gets the built-in starting values, and a shorter one is padded with zeros up
	/// to count. A longer array is kept as it is.
	/// </summary>
	public override void CheckValues()
	{
		base.CheckValues();
		if (fractionToPlayer == null)
		{
			fractionToPlayer = new int_z[] { -17, 23, 10, -19, 42, 44, 19, 11, 22 };
		}
		if (fractionToPlayer.Length < count)
		{
			int_z[] resized = new int_z[count];
			Array.Copy(fractionToPlayer, resized, fractionToPlayer.Length);
			for (int i = fractionToPlayer.Length; i < resized.Length; i++)
			{
				resized[i] = 0;
			}
			fractionToPlayer = resized;
		}
	}

	public void ChangeFrac2Player(int Fraction, int ChangeIt)
	{
		// Up to three subtractions turn codes 100 to 399 into an index, so 205 becomes 5. Index 1
		// is never changed.
		if (Fraction >= 100)
		{
			Fraction -= 100;
		}
		if (Fraction >= 100)
		{
			Fraction -= 100;
		}
		if (Fraction >= 100)
		{
			Fraction -= 100;
		}
		if (Fraction >= 0 && Fraction != 1 && Fraction < count)
		{
			int previousValue = fractionToPlayer[Fraction].Get();
			fractionToPlayer[Fraction] += ChangeIt;
			if (fractionToPlayer[Fraction].Get() >= 1000)
			{
				// Reaching the cap on index 0 unlocks the rating achievement if it is still
				// locked.
				fractionToPlayer[Fraction].Set(1000);
				if (Fraction == 0 && !H_Achieves.singletone.IsAchUnlocked(Achievement.FractionRating))
				{
					H_Achieves.singletone.UnlockAchieve(Achievement.FractionRating, true, false);
				}
			}
			else if (fractionToPlayer[Fraction].Get() < -1000)
			{
				fractionToPlayer[Fraction].Set(-1000);
			}
			// This compares against the value before the change, so a change that pushes further
			// against a limit shows nothing.
			if (fractionToPlayer[Fraction].Get() != previousValue)
			{
				if (ChangeIt > 0)
				{
					H_Notify.AddNotify(NewGlobalMap.singletone.FractionFlags[Fraction], 4f, false, "+" + ChangeIt.ToString() + " ", true, false, true, -1, false);
				}
				else
				{
					H_Notify.AddNotify(NewGlobalMap.singletone.FractionFlags[Fraction], 4f, false, ChangeIt.ToString() + " ", true, true, false, -1, false);
				}
			}
		}
		PartInShopManager.Singleton.CheckForPaymentDecrease();
	}
}
