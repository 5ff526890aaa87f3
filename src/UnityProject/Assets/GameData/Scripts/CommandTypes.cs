/*
 * Lists the kinds a quest script step can be; each CMD of a NewEvent's SCR holds one in its type
 * field.
 */
namespace AWE_global
{
	// Kind of a quest script step (CMD.type)
	public enum CommandTypes
	{
		/// <summary>
		/// No member has an explicit value, so each takes its position from None = 0, and a CMD
		/// whose type was never set reads None; inserting or moving a member renumbers all after
		/// it.
		/// </summary>
		None,

		// conditions
		WaitHours,
		IfEventDisabled,
		IfHourInInterval,
		IfDayInInterval,
		IfMonthInInterval,
		IfFactionReputationInInterval,
		IfItemEquipped,
		IfStatisticsReached,
		IfSkillLevelReached,
		IfDoneBoardings,
		IfDoneEnemyDestructions,
		IfDestroyedForts,
		IfEnemyDestroyedInPreviousFight,
		IfBoardedInPreviousFight,
		IfHasItem,
		IfShipCaseHPisLower,
		IfTownWarehouseHasItems,
		IfVisitArea,
		IfLeaveArea,
		IfVisitOneTown,
		IfVisitAnyTown,
		IfVisitSomeTowns,
		IfVisitAnyFractionTown,
		IfVisitTownWithOffer,
		IfVisitLandLocation,
		IfSpecialShipBoarded,
		/// <summary>
		/// Its choices are CMD.multiChoice, tested through TaskCondition.
		/// </summary>
		MultiChice,
		CheckAllInAllAmmount,

		// waits
		IfVisitLocationInOpenWorld,
		WaitForNextScriptStep,
		Town,
		Fort,
		Fight,
		ShowWindow,
		ShowChoiceWindow,
		ShowWindowWithMultipleStrings,
		ShowMultiOptionalWindow,
		ShowChoiceWinMessage,
		TreasureLandGameplay,
		/// <summary>
		/// This and GoLandingArena read their steps from CMD.landTasks.
		/// </summary>
		GoQuestLanding,
		GoLandingArena,
		/// <summary>
		/// The battle's own steps are in CMD.waterMultiPhase.
		/// </summary>
		MultiPhaseSeaBattle,

		// actions
		SetPriceInTown,
		ChangeFactionReputation,
		CreateQuestPrefab,
		EnableEvent,
		DisableEvent,
		LoadMap,
		MakeNoteInJournal,
		RemoveAnyNoteFromJournal,
		GoToBeginning,
		ChangeItemAmount,
		ChangeItemAmountForWarehouse,
		EndQuest,
		RemoveSailsmans,
		GetAchievement,
		ChangeMoral
	}
}
