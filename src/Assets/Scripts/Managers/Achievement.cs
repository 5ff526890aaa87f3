// Achievements; the value indexes SaveDataAchievements.achievementValues (quest command GetAchievement gives it as a number)
public enum Achievement
{
	Tutor,
	Piastres,
	FractionRating,
	Manuevers,
	Boarding,
	MeetDev
}
