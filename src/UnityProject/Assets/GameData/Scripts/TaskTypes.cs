// Kind of a TaskCondition: what a choice of a MultiChice step or of a landing branch tests
public enum TaskTypes
{
	IfHasItem,
	IfHasPiastrs,
	IfFactionReputationMoreThan,
	IfFactionReputationLessThan,
	IfItemEquipped,
	IfSkillLevelReached,
	IfStatisticsReached,
	IfTimeIsLessThan,
	IfTimeIsMoreThan,
	IfDestroyedInPreviousFight,
	IfBoardedInPreviousFight,
	IfBoardedSpecialShipInPreviousFight,
	IfDestroyedSpecialShipInPreviousFight,
	IfHaveInjuredSailsmens,
	IfHaveAmmountOfDifferntItems,
	IfAspidum,
	IfGoat
}
