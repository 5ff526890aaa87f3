// Main stats that a totem buff raises; the value is the buff's slot in SaveDataProfile.totemBuffs
public enum MainStatsEnum
{
	Exp = 4
}
