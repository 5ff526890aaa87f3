using System;

// One condition of a sea battle branch: statistics[conditionType] against value
[Serializable]
public class WaterFightCondition
{
	public WaterFightCondiotonType conditionType;

	// ships destroyed, 0 / 1 for "no shot" / "shot made", or seconds
	public int value;
}
