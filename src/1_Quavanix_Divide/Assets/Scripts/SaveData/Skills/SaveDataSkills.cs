/*
 * Stores the player's twelve skill levels, each kept at zero or above. Summ totals all twelve,
 * ResetValues sets them all to 0, and GetSkillLevel maps each SkillTypes value to its field.
 */
using System;

[Serializable]
public class SaveDataSkills : SaveDataBase
{
	[MinValue(0f)]
	public int_z repairValue = 0;

	[MinValue(0f)]
	public int_z repairLimit = 0;

	[MinValue(0f)]
	public int_z healChance = 0;

	[MinValue(0f)]
	public int_z healAuto = 0;

	[MinValue(0f)]
	public int_z shootDistance = 0;

	[MinValue(0f)]
	public int_z shootPrecision = 0;

	[MinValue(0f)]
	public int_z artefactEnergy = 0;

	[MinValue(0f)]
	public int_z artefactPower = 0;

	[MinValue(0f)]
	public int_z sailsManeurity = 0;

	[MinValue(0f)]
	public int_z sailsSpeed = 0;

	[MinValue(0f)]
	public int_z abordageDefence = 0;

	[MinValue(0f)]
	public int_z abordageDamage = 0;

	/// <summary>
	/// Adds up the twelve levels. A player with 2 in repairValue, 3 in sailsSpeed and 0 everywhere
	/// else has 5.
	/// </summary>
	public int Summ => repairValue + repairLimit + healChance + healAuto + shootDistance + shootPrecision + artefactEnergy + artefactPower + sailsManeurity + sailsSpeed + abordageDefence + abordageDamage;

	/// <summary>
	/// Sets every level back to 0, so Summ becomes 0 as well.
	/// </summary>
	public void ResetValues()
	{
		repairValue = 0;
		repairLimit = 0;
		healChance = 0;
		healAuto = 0;
		shootDistance = 0;
		shootPrecision = 0;
		artefactEnergy = 0;
		artefactPower = 0;
		sailsManeurity = 0;
		sailsSpeed = 0;
		abordageDefence = 0;
		abordageDamage = 0;
	}

	/// <summary>
	/// Each skill reads one field under a different name; for example, Carpenter reads repairValue
	/// and Navigator reads sailsManeurity. A value outside the twelve cases throws.
	/// </summary>
	public int GetSkillLevel(SkillTypes skill)
	{
		switch (skill)
		{
			case SkillTypes.Carpenter:
				return repairValue;
			case SkillTypes.Engineer:
				return repairLimit;
			case SkillTypes.FirstAid:
				return healChance;
			case SkillTypes.Healing:
				return healAuto;
			case SkillTypes.Gunner:
				return shootDistance;
			case SkillTypes.AdjustedFire:
				return shootPrecision;
			case SkillTypes.Mystic:
				return artefactEnergy;
			case SkillTypes.Geomancer:
				return artefactPower;
			case SkillTypes.Navigator:
				return sailsManeurity;
			case SkillTypes.Sailor:
				return sailsSpeed;
			case SkillTypes.Dodger:
				return abordageDefence;
			case SkillTypes.Shooter:
				return abordageDamage;
			default:
				throw new Exception("Unknown skill: " + skill);
		}
	}
}
