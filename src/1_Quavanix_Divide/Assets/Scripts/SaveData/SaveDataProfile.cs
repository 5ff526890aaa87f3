/*
 * Holds the main player profile that is saved as JSON: money, deposit, respawn point, ship and
 * perk data, equipment slots, an inventory of three parallel item arrays, and nested sections for
 * skills, statistics, factions, map and more. CheckValues restores arrays and sections after
 * loading. The item methods keep the parallel arrays in step. A row is free when its count is 0,
 * its product is an index into the ConfigPanel goods list, and its location is a number. Only
 * location 0 is equipped or unequipped, through row indices in allSlotsEqIndx.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ignores the value it is given and always writes the current UTC time, so saveDate in the file is
/// the moment of serialization. Reading uses the base ISO converter.
/// </summary>
internal class SaveDateTimeConverter : Newtonsoft.Json.Converters.IsoDateTimeConverter
{
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		base.WriteJson(writer, DateTime.UtcNow, serializer);
	}
}

[Serializable]
public class SaveDataProfile : SaveDataBase
{
	private const int STARTING_PIASTRES = 700;

	private const int shipsCount = 20;

	/// <summary>
	/// Number of equipment slots, used as the length of both allSlotsEqIndx and buyedPerkSlots.
	/// </summary>
	private const int equippedIndexCount = 64;

	/// <summary>
	/// CheckValues brings itemProduct, itemCount and itemWhere to this length.
	/// </summary>
	private const int itemArrayCount = 1200;

	private const int totemBuffsCount = 20;

	public int version = 1;

	[JsonConverter(typeof(SaveDateTimeConverter))]
	public DateTime saveDate = DateTime.UtcNow;

	public string playerName = "-";

	[MinValue(0f)]
	public int_z piastresAmount = 700;

	[MinValue(0f)]
	public int_z depositAmount = 0;

	[MinValue(0f)]
	public int teamPay;

	[MinValue(0f)]
	public int currentArtefactPower = 130;

	[Range(0f, 360f)]
	public float respawnRotation;

	[Range(0f, 3f)]
	public int respawnMap;

	[Range(0f, 100f)]
	public float morale = 100f;

	public float respawnPosX = 1.22f;

	public float respawnPosY = 0.31f;

	public string lastVisitedTown = "Mothers_CAP";

	public int_z[] trophyCounter;

	public bool[] buyedPerkSlots;

	public int_z[] shipCaseHP;

	public int_z[] shipSailsHP;

	/// <summary>
	/// For each slot, this holds the item row equipped there, or -1 when the slot is empty.
	/// </summary>
	public int_z[] allSlotsEqIndx;

	public int_z[] totemBuffs;

	/// <summary>
	/// itemProduct, itemCount and itemWhere share a row index. Together they give the goods index,
	/// the amount and the location of one stack.
	/// </summary>
	public int_z[] itemProduct;

	public int_z[] itemCount;

	public int_z[] itemWhere;

	public int selectedAmunition_index;

	public bool tutorialAsked;

	public bool tutorialFinished;

	public bool isLegendsFixed;

	public bool dlcLanding;

	public bool dlcChine;

	public bool dlcTown;

	/// <summary>
	/// Starting equipment, one entry per slot: each entry is a row index into the item arrays, or
	/// -1 for empty.
	/// </summary>
	private readonly int[] equipedIndexDefaults = new int[64]
	{
		3, -1, -1, -1, -1, -1, -1, -1, -1, -1,
		-1, -1, 4, -1, -1, -1, -1, -1, -1, -1,
		-1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
		-1, -1, -1, -1, -1, -1, 5, -1, -1, -1,
		-1, -1, 26, 33, 28, 27, 29, 32, 30, 31,
		-1, -1, -1, -1, -1, -1, -1, -1, -1, 2,
		-1, -1, -1, 34
	};

	/// <summary>
	/// Starting amounts for the first 36 item rows, matched by position with itemProductDefaults.
	/// Row 0 starts empty, with count 0 and product -1.
	/// </summary>
	private readonly int[] itemCountDefaults = new int[36]
	{
		0, 2, 1, 1, 1, 1, 500, 100, 250, 5,
		10, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 2, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1
	};

	private readonly int[] itemProductDefaults = new int[36]
	{
		-1, 310, 2, 9, 13, 17, 23, 25, 27, 44,
		59, 65, 60, 70, 66, 61, 71, 67, 62, 72,
		68, 63, 73, 69, 64, 74, 127, 149, 157, 163,
		169, 176, 183, 105, 95, 99
	};

	public SaveDataAchievements achievements = new SaveDataAchievements();

	public SaveDataSkills skills = new SaveDataSkills();

	public SaveDataStatistics statistics = new SaveDataStatistics();

	public SaveDataFractions fractions = new SaveDataFractions();

	public SaveDataMap map = new SaveDataMap();

	public SaveDataPartInShopManager partInShopManager = new SaveDataPartInShopManager();

	public SaveDataOurTown town = new SaveDataOurTown();

	public SaveDataPurchases purchases = new SaveDataPurchases();

	public SaveDataAnalitics analitics = new SaveDataAnalitics();

	public SaveDataAdvertisements advertisements = new SaveDataAdvertisements();

	public int last_available_shop;

	public SaveDataBlack black = new SaveDataBlack();

	public System.Collections.Generic.List<int> chains = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Passes each array to CheckArray with its required length and either a single default or a
	/// table of defaults plus a filler. It then recreates nested sections that are null.
	/// </summary>
	public override void CheckValues()
	{
		base.CheckValues();
		trophyCounter = CheckArray(trophyCounter, 10, 0);
		shipCaseHP = CheckArray(shipCaseHP, 20, 10000);
		shipSailsHP = CheckArray(shipSailsHP, 20, 10000);
		allSlotsEqIndx = CheckArray(allSlotsEqIndx, equippedIndexCount, equipedIndexDefaults, -1);
		buyedPerkSlots = CheckArray(buyedPerkSlots, equippedIndexCount, true);
		itemProduct = CheckArray(itemProduct, itemArrayCount, itemProductDefaults, 0);
		itemCount = CheckArray(itemCount, itemArrayCount, itemCountDefaults, 0);
		itemWhere = CheckArray(itemWhere, itemArrayCount, 0);
		totemBuffs = CheckArray(totemBuffs, 20, 0);
		if (purchases == null)
		{
			purchases = new SaveDataPurchases();
		}
		if (analitics == null)
		{
			analitics = new SaveDataAnalitics();
		}
		if (advertisements == null)
		{
			advertisements = new SaveDataAdvertisements();
		}
		// Moves a value kept in achievement slot 28 into morale and then zeroes the slot, so this
		// happens only once. A stored 30 gives morale 70.
		if (achievements.achievementValues[28].Get() > 0)
		{
			morale = 100 - achievements.achievementValues[28].Get();
			achievements.achievementValues[28].Set(0);
		}
	}

	/// <summary>
	/// Returns true when the balance covers amount. Otherwise it returns false and can show the
	/// not-enough-money message.
	/// </summary>
	public bool IsEnoughPiastres(int amount, bool showMessage = true)
	{
		if (piastresAmount >= amount)
		{
			return true;
		}
		if (showMessage)
		{
			ConfigPanel.NotEnoughtPiastrsMessage();
		}
		return false;
	}

	public void ChangePiastres(int amount, bool ShowNotify = false, bool UnderBuff = false)
	{
		// Only gains are boosted and counted. With totem buff 3 active, a gain rises by a quarter
		// rounded down, so 10 becomes 12. The boosted value goes into totalGold, which unlocks the
		// achievement at one million.
		if (amount > 0)
		{
			if (UnderBuff && totemBuffs[3] > 0)
			{
				amount += amount / 4;
			}
			statistics.totalGold += amount;
			if (!H_Achieves.singletone.IsAchUnlocked(Achievement.Piastres) && statistics.totalGold >= 1000000)
			{
				H_Achieves.singletone.UnlockAchieve(Achievement.Piastres, true, false);
			}
		}
		piastresAmount += amount;
		// A loss larger than the balance stops at zero. A balance of 50 with -80 leaves 0, while
		// the notification still shows -80.
		if (piastresAmount < 0)
		{
			piastresAmount = 0;
		}
		RefreshPiastresView();
		if (ShowNotify)
		{
			if (amount > 0)
			{
				H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" + amount + " ", false, false, true, -1, false);
			}
			else if (amount < 0)
			{
				H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, amount + " ", false, true, false, -1, false);
			}
		}
	}

	/// <summary>
	/// Writes the balance into the panel text. ChangePiastres calls this after every change.
	/// </summary>
	public void RefreshPiastresView()
	{
		ConfigPanel.Singleton.PiastrOutput.text = piastresAmount.ToString();
	}

	/// <summary>
	/// Adds two hundredths of the deposit per call (rounded down, at least 2) and caps the result
	/// at 15000. For example, 5000 becomes 5100, 50 becomes 52, and 14900 stops at 15000. An empty
	/// deposit, or one exactly at the cap, is left alone.
	/// </summary>
	public void CalculateDeposit()
	{
		int deposit = depositAmount;
		if (deposit != 0 && deposit != 15000)
		{
			int interest = deposit / 100;
			if (interest < 1)
			{
				interest = 1;
			}
			depositAmount += interest * 2;
			if (depositAmount > 15000)
			{
				depositAmount = 15000;
			}
		}
	}

	/// <summary>
	/// Type is an index into the goods list. Returns whether the goods found a row, and the
	/// items-changed event is sent either way.
	/// </summary>
	public bool AddTovarUNIVERSAL(int Type, int Count, int where = 0, bool AUTOEQUIP = false, bool Upd_MainPanel = true)
	{
		ConfigPanel configPanel = ConfigPanel.Singleton;
		EquipSlot_new[] allSlots_New = configPanel.AllSlots_New;
		Tovar tovar = configPanel.TowarListLoad.Tovars[Type];
		if (tovar._Type == AWE_global.SlotType.Artefact)
		{
			Analytics.singletone.IncArtefacts(tovar._ID);
		}
		bool canAdd = true;
		// These kinds are one-of-a-kind. If location 0 already holds one, nothing is added,
		// whatever location was requested.
		if (tovar._Type == AWE_global.SlotType.Case_color || tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction || tovar._Type == AWE_global.SlotType.Herb || tovar._Type == AWE_global.SlotType.decor_aura || tovar._Type == AWE_global.SlotType.decor_bort || tovar._Type == AWE_global.SlotType.decor_nose || tovar._Type == AWE_global.SlotType.decor_patch || tovar._Type == AWE_global.SlotType.decor_water || tovar._Type == AWE_global.SlotType.Officer_Abordage || tovar._Type == AWE_global.SlotType.Officer_Canon || tovar._Type == AWE_global.SlotType.Officer_Parus)
		{
			if (GetTowarCountUNIVERSAL(tovar._SysIndex, 0) >= 1)
			{
				canAdd = false;
			}
		}
		bool added = false;
		if (canAdd)
		{
			int itemIndex = -1;
			// First tries to stack onto an existing non-empty row with the same goods and
			// location. If there is none, it takes the first row whose count is 0.
			for (int i = 0; i < this.itemCount.Length; i++)
			{
				if (itemCount[i] > 0 && itemProduct[i] == Type && itemWhere[i] == where)
				{
					itemCount[i] = itemCount[i] + Count;
					added = true;
					itemIndex = i;
					break;
				}
			}
			if (!added)
			{
				for (int j = 0; j < this.itemCount.Length; j++)
				{
					if (itemCount[j] == 0)
					{
						itemProduct[j] = Type;
						itemWhere[j] = where;
						itemCount[j] = Count;
						added = true;
						itemIndex = j;
						break;
					}
				}
			}
			// Auto-equipping applies only to location 0 and uses the row just filled.
			if (AUTOEQUIP && added && where == 0)
			{
				if (tovar.IsOfficer)
				{
					// Officers go into the first visible, empty slot of their type.
					for (int k = 0; k < allSlots_New.Length; k++)
					{
						if (allSlots_New[k].EquipType == tovar._Type && allSlots_New[k].Visible && allSlotsEqIndx[k].Get() < 0)
						{
							allSlotsEqIndx[k].Set(itemIndex);
							ConfigPanel.CalculateShipParametrs(true, true);
							break;
						}
					}
				}
				else if (tovar._PerkSlotCategory == 0)
				{
					for (int l = 0; l < allSlots_New.Length; l++)
					{
						// Other goods need a visible, empty main slot of their type. The slot is
						// skipped when the same row already sits within two slots on either side.
						if (allSlots_New[l].EquipType == tovar._Type && allSlots_New[l].Auto_InedxNumber == allSlots_New[l].MyMainLink && allSlots_New[l].Visible && allSlotsEqIndx[l].Get() < 0)
						{
							bool equippedNearby = false;
							if (l > 0 && allSlotsEqIndx[l - 1].Get() == itemIndex)
							{
								equippedNearby = true;
							}
							if (l > 1 && allSlotsEqIndx[l - 2].Get() == itemIndex)
							{
								equippedNearby = true;
							}
							if (l + 1 < allSlots_New.Length && allSlotsEqIndx[l + 1].Get() == itemIndex)
							{
								equippedNearby = true;
							}
							if (l + 2 < allSlots_New.Length && allSlotsEqIndx[l + 2].Get() == itemIndex)
							{
								equippedNearby = true;
							}
							if (!equippedNearby)
							{
								allSlotsEqIndx[l].Set(itemIndex);
								// Cannonballs also recalculate ship parameters and load ammunition
								// if none is selected.
								if (tovar._Type == AWE_global.SlotType.Canonballs)
								{
									ConfigPanel.CalculateShipParametrs(false, true);
									NewControlling.singletone.SetAmunitionIfEmpty();
								}
								break;
							}
						}
					}
				}
			}
			if (!added)
			{
				// Negative locations get a different localized out-of-space message from all other
				// locations.
				if (where < 0)
				{
					H_Notify.AddNotify(H_Notify.singletone.Overload, 5f, false, H_Localization.GetTextLang("trum_no_place", string.Empty), false, false, false, -1, false);
				}
				else
				{
					H_Notify.AddNotify(H_Notify.singletone.Overload, 5f, false, H_Localization.GetTextLang("sklad_no_place", string.Empty), false, false, false, -1, false);
				}
			}
			else if (tovar._Type == AWE_global.SlotType.Canonballs && Upd_MainPanel)
			{
				NewControlling.singletone.UpdatemainPanel();
			}
		}
		InGameEventManager.SendEvent(InGameEvents.OnItemsCountChanged, Type);
		return added;
	}

	/// <summary>
	/// Takes Count from the first single row of that goods and location that holds at least Count.
	/// Amounts spread over several rows are not combined, and a false result means nothing changed.
	/// </summary>
	public bool DecTowarUNIVERSAL(int Type, int Count, int where = 0)
	{
		for (int i = 0; i < itemCount.Length; i++)
		{
			if (itemProduct[i] == Type && itemWhere[i] == where && itemCount[i] >= Count)
			{
				itemCount[i] = itemCount[i] - Count;
				if (itemCount[i] <= 0)
				{
					// An emptied row in location 0 is removed from the first slot that points at
					// it. Its product is then reset to -1 to mark the row as free.
					if (where == 0)
					{
						for (int j = 0; j < allSlotsEqIndx.Length; j++)
						{
							if (allSlotsEqIndx[j].Get() == i)
							{
								allSlotsEqIndx[j].Set(-1);
								ConfigPanel.CalculateShipParametrs(false, true);
								break;
							}
						}
					}
					itemProduct[i] = -1;
				}
				InGameEventManager.SendEvent(InGameEvents.OnItemsCountChanged, Type);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the count of the first matching non-empty row, not a total over all rows.
	/// </summary>
	public int GetTowarCountUNIVERSAL(int Type, int where = 0)
	{
		for (int i = 0; i < itemCount.Length; i++)
		{
			if (itemCount[i] > 0 && itemProduct[i] == Type && itemWhere[i] == where)
			{
				return itemCount[i];
			}
		}
		return 0;
	}

	public int GetTowarCountUNIVERSAL(string id, int where = 0)
	{
		// Looks the goods up by _ID and then queries by its _SysIndex. Unknown ids give 0.
		Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == id);
		if (tovar != null)
		{
			return GetTowarCountUNIVERSAL(tovar._SysIndex, where);
		}
		return 0;
	}

	/// <summary>
	/// Sums the counts of every row in the location whose goods are of the given kind.
	/// </summary>
	public int GetTowarCountTypeUNIVERSAL(AWE_global.SlotType what, int where = 0)
	{
		int total = 0;
		System.Collections.Generic.List<Tovar> tovars = ConfigPanel.Singleton.TowarListLoad.Tovars;
		for (int i = 0; i < itemCount.Length; i++)
		{
			// The product >= 0 check keeps -1, the free-row marker, from being used to index the
			// goods list.
			if (itemCount[i] > 0 && itemWhere[i] == where && itemProduct[i] >= 0)
			{
				Tovar tovar = tovars[itemProduct[i]];
				if (tovar._Type == what)
				{
					total += itemCount[i];
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Same sum as above, limited to goods with perk slot category 0.
	/// </summary>
	public int GetTowarCountTypeUNIVERSAL_notPerk(AWE_global.SlotType what, int where = 0)
	{
		int total = 0;
		System.Collections.Generic.List<Tovar> tovars = ConfigPanel.Singleton.TowarListLoad.Tovars;
		for (int i = 0; i < itemCount.Length; i++)
		{
			if (itemCount[i] > 0 && itemWhere[i] == where && itemProduct[i] >= 0)
			{
				Tovar tovar = tovars[itemProduct[i]];
				if (tovar._Type == what && tovar._PerkSlotCategory == 0)
				{
					total += itemCount[i];
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Weights each row by the goods' _TeamXP, so 3 units worth 50 each add 150.
	/// </summary>
	public int GetTowarCountAsTeamXP(AWE_global.SlotType what, int where = 0)
	{
		int total = 0;
		System.Collections.Generic.List<Tovar> tovars = ConfigPanel.Singleton.TowarListLoad.Tovars;
		for (int i = 0; i < itemCount.Length; i++)
		{
			if (itemCount[i] > 0 && itemWhere[i] == where && itemProduct[i] >= 0)
			{
				Tovar tovar = tovars[itemProduct[i]];
				if (tovar._Type == what)
				{
					total += (int)itemCount[i] * tovar._TeamXP;
				}
			}
		}
		return total;
	}

	/// <summary>
	/// XP is kept as an item in location 0, so gains and losses go through the item methods. Gains
	/// skip auto-equip and the panel update. The counter view is refreshed even when the change is
	/// 0.
	/// </summary>
	public void ChangeXpPoints(int addOrDecrease, bool showNotify = true)
	{
		if (addOrDecrease > 0)
		{
			AddTovarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, addOrDecrease, 0, false, false);
			if (showNotify)
			{
				H_Notify.AddNotify(H_Notify.singletone.XP_Icon, 3f, false, "+" + addOrDecrease, false, false, true, -1, false);
			}
		}
		else if (addOrDecrease < 0)
		{
			DecTowarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, -addOrDecrease, 0);
			if (showNotify)
			{
				H_Notify.AddNotify(H_Notify.singletone.XP_Icon, 3f, false, addOrDecrease.ToString(), false, true, false, -1, false);
			}
		}
		ConfigPanel.Singleton.RefreshXpPointsView();
	}
}
