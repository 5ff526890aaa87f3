// Events of the game that InGameEventManager passes to its listeners
public enum InGameEvents
{
	OnSettingsLoaded,
	OnProfileLoaded,
	OnItemsCountChanged,
	OnSpeedUpToogle,
	OnOceanQualityChanged,
	OnPlayerShoot,
	OnFracPiratePerkClicked
}
