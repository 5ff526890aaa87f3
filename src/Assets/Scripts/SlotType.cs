namespace AWE_global
{
	// Item / equipment slot type (Tovar._Type, EquipSlot_new.EquipType)
	public enum SlotType
	{
		NONE,			// 0 - ordinary goods
		Parus,			// 1..7 - hold categories (UI_Hold, Trum_managment_new: i < 8)
		Guns,
		Case,
		Zoom,
		Artefact,
		Canon,
		Canonballs,
		Flag,
		Fraction,
		Herb,
		Team_Canon,
		Team_Parus,
		Team_Abordage,
		Case_color,		// 14..19 - ship decor (ConfigPanel ALL_decor filter)
		decor_aura,
		decor_water,
		decor_patch,
		decor_bort,
		decor_nose,
		Team_wunded,
		Officer_Parus,
		Officer_Abordage,
		Officer_Canon,
		SHIP,
		ALL,			// 25 - list filter "all" (UI_Hold)
		XP_poin,
		ALL_decor,		// list filter: flags and decor
		GreatSail,		// GreatSail..GreatCabin - one range (Trum_managment_new)
		GreatCabin
	}
}
