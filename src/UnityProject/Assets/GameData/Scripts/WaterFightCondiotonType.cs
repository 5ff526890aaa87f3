// What a branch of a multi-phase sea battle counts (WaterMultiPhase.statistics)
public enum WaterFightCondiotonType
{
	ShipsDestroid,
	ShotsMade,
	WaitForSec
}
