/*
 * Shows the crew stored as rank goods in the profile's hold, with counts per deck (boarding,
 * sails, guns) and rank, and lets the player move crewmen between decks, leave them in a town
 * tavern, take them back and heal the wounded. Refresh recounts everything and sets cnt_summ,
 * which Click_FromTabern then checks against the crew limit. Other code can set the static flags
 * SetTabern and SetShipOnly, and a horizontal swipe sets them too. Update consumes them and slides
 * the panel between the ship-only offset and the ship-and-tavern offset. Every count is read
 * through Profile, which is SavesManager.Profile unless SetSpecialProfile has supplied another.
 */
using UnityEngine;
using UnityEngine.UI;

// Экран команды: палубы (абордаж, паруса, орудия) по рангам, лазарет и таверна.
// Команда - это товары TEAM_rank_* в трюме профиля.
public class Team_managment_new : MonoBehaviour
{
	const float ShipX = 410; // только корабль
	const float TabernX = 0; // корабль и таверна

	/// <summary>
	/// Static, so the slide position and its target are shared across instances and survive the
	/// panel being disabled. Update moves OffsetX toward TargOffsetX, and InTabern/InShip only hold
	/// once OffsetX equals one of the constants exactly.
	/// </summary>
	public static float OffsetX = ShipX;
	public static float TargOffsetX = ShipX;
	/// <summary>
	/// One-shot requests, read and cleared by the next Update; SetTabern also refreshes the tavern
	/// lists.
	/// </summary>
	public static bool SetTabern;
	public static bool SetShipOnly;
	/// <summary>
	/// Only Refresh sets this, so it is stale until Refresh runs after a change.
	/// </summary>
	public static int cnt_summ; // вся команда на борту с ранеными, от неё жалованье
	/// <summary>
	/// Set by the first OnEnable only; later enables leave it unchanged.
	/// </summary>
	public static Team_managment_new singletone;

	public GameObject TabernBG, TabernBG_2, TabernBG_3;
	public Image[] team_abor, team_paru, team_case; // по рангам 1-5, child0 - Text количества
	public GameObject[] team_rest; // в таверне по рангам, child0 - кнопка "на борт", child1 - Text количества
	public GameObject[] team_hire; // наём рангов 2-4
	public GameObject hire_salag;  // наём салаги
	public GameObject HealButton;
	// [палуба*5+ранг-1] - на следующую палубу, [15+палуба*5+ранг-1] - на предыдущую; палубы: абордаж, паруса, орудия
	public GameObject[] MoveBtns;
	public Text ___info_team_effect_1; // эффективность орудийной палубы
	public bool lock_swipe;

	/// <summary>
	/// When not null, every method that reads Profile uses this instead of the saved profile;
	/// passing null restores the default.
	/// </summary>
	SaveDataProfile specialProfile;
	bool SlideDetection;

	public SaveDataProfile Profile
	{
		get { return specialProfile != null ? specialProfile : SavesManager.Profile; }
	}

	public void SetSpecialProfile(SaveDataProfile profile_)
	{
		specialProfile = profile_;
	}

	// 0 - абордаж, 1 - паруса, 2 - орудия, 3 - раненые
	Tovar[] DeckRanks(int deck)
	{
		// Builds a new array on each call; the index is rank-1, so [0] is rank 1.
		switch (deck)
		{
			case 0: return new Tovar[] { TowarListLoad.TEAM_rank_A1, TowarListLoad.TEAM_rank_A2, TowarListLoad.TEAM_rank_A3, TowarListLoad.TEAM_rank_A4, TowarListLoad.TEAM_rank_A5 };
			case 1: return new Tovar[] { TowarListLoad.TEAM_rank_P1, TowarListLoad.TEAM_rank_P2, TowarListLoad.TEAM_rank_P3, TowarListLoad.TEAM_rank_P4, TowarListLoad.TEAM_rank_P5 };
			case 2: return new Tovar[] { TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4, TowarListLoad.TEAM_rank_C5 };
		}
		// Any deck other than 0, 1 or 2 falls through to the wounded ranks, which is how
		// Click_Heal gets them with 3.
		return new Tovar[] { TowarListLoad.TEAM_rank_Wund1, TowarListLoad.TEAM_rank_Wund2, TowarListLoad.TEAM_rank_Wund3, TowarListLoad.TEAM_rank_Wund4, TowarListLoad.TEAM_rank_Wund5 };
	}

	Image[] DeckCells(int deck)
	{
		if (deck == 0) return team_abor;
		if (deck == 1) return team_paru;
		// Any deck other than 0 or 1 returns the gun-deck cells; callers pass only 0..2.
		return team_case;
	}

	// пересчёт численности (и параметров корабля, пока экран открыт)
	public void Refresh()
	{
		if (gameObject.activeInHierarchy) ConfigPanel.CalculateShipParametrs(true, true);
		SaveDataProfile profile = Profile;

		int summ = 0;
		for (int deck = 0; deck < 3; deck++)
		{
			Tovar[] ranks = DeckRanks(deck);
			Image[] cells = DeckCells(deck);
			for (int i = 0; i < 5; i++)
			{
				int c = profile.GetTowarCountUNIVERSAL(ranks[i]._SysIndex, 0);
				summ += c;
				cells[i].gameObject.SetActive(c > 0);
				cells[i].transform.GetChild(0).GetComponent<Text>().text = c.ToString();
				// A cell's two move buttons appear only when the cell has crew. For example, sails
				// rank 3 is cell 1*5+2=7, with buttons [7] and [22].
				MoveBtns[deck * 5 + i].SetActive(c > 0);
				MoveBtns[15 + deck * 5 + i].SetActive(c > 0);
			}
		}

		// Wounded men are counted by slot type, not per rank, and are included in cnt_summ.
		int wounded = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);
		summ += wounded;
		cnt_summ = summ;

		// Medicine is the first price item of the rank-1 wounded good, the same item Click_Heal
		// spends. Heal shows whenever someone is wounded but is clickable only with at least one
		// medicine.
		int medicine = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 0);
		HealButton.SetActive(wounded > 0);
		HealButton.GetComponent<Button>().interactable = medicine > 0;

		// Shows 0% when there is no gun-deck requirement; otherwise it shows the rounded
		// percentage, e.g. 0.834 gives 83%.
		___info_team_effect_1.text = (ConfigPanel.__ReqEffect_case > 0 ? Mathf.RoundToInt(ConfigPanel.Efective_Case * 100f) : 0) + "%";
	}

	public void RefreshTabern()
	{
		bool tabern = Events.Singletone != null && Events.InTown_serv_tabern;
		SaveDataProfile profile = Profile;

		hire_salag.SetActive(tabern);

		// One flag per team_hire entry (ranks 2..4). The loop at 163 indexes this array by
		// team_hire.Length, so team_hire must have at most three entries.
		bool[] hirable = new bool[3];
		if (tabern)
		{
			// In a foreign town, a rank can be hired if its sail-deck good is on sale there. In
			// the player's own town it depends on town level: level 1 opens rank 2, level 2 opens
			// ranks 3 and 4.
			if (!OurTownScript.Singleton.InOurTown())
			{
				for (int i = 0; i < Events.InTown_sale_list.Length; i++)
				{
					if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P2) hirable[0] = true;
					if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P3) hirable[1] = true;
					if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P4) hirable[2] = true;
				}
			}
			else
			{
				int lvl = SavesManager.Profile.town.TownLevel;
				hirable[0] = lvl >= 1;
				hirable[1] = hirable[2] = lvl >= 2;
			}

			// The hire prices shown are those of the gun-deck rank goods, and they are filled only
			// while a tavern is open.
			ConfigPanel.Singleton.Hire_Price_output[0].text = TowarListLoad.TEAM_rank_C2._Price.Get().ToString();
			ConfigPanel.Singleton.Hire_Price_output[1].text = TowarListLoad.TEAM_rank_C3._Price.Get().ToString();
			ConfigPanel.Singleton.Hire_Price_output[2].text = TowarListLoad.TEAM_rank_C4._Price.Get().ToString();
		}
		for (int i = 0; i < team_hire.Length; i++) team_hire[i].SetActive(hirable[i]);

		// оставленные в таверне этого города
		for (int i = 0; i < team_rest.Length; i++)
		{
			int c = 0;
			if (tabern)
			{
				// Sums the men of rank i across all three decks that are stored under the tavern's
				// save index. Outside a tavern c stays 0, which hides every entry.
				for (int deck = 0; deck < 3; deck++) c += profile.GetTowarCountUNIVERSAL(DeckRanks(deck)[i]._SysIndex, Events.InTown_SAVEINDEX);
			}
			team_rest[i].SetActive(c > 0);
			team_rest[i].transform.GetChild(1).GetComponent<Text>().text = c.ToString();
		}
	}

	// офицерский слот закрыт, пока в трюме нет офицера его палубы
	public void Refresh_Block_officerst_visiblity()
	{
		// An officer slot is enabled when the hold (save index 0) holds at least one good of that
		// slot's type; the icons are redrawn afterwards.
		EquipSlot_new[] slots = ConfigPanel.Singleton.AllSlots_New;
		for (int i = 0; i < slots.Length; i++)
		{
			AWE_global.SlotType t = slots[i].EquipType;
			if (t == AWE_global.SlotType.Officer_Abordage || t == AWE_global.SlotType.Officer_Parus || t == AWE_global.SlotType.Officer_Canon)
				slots[i].Enabled = Profile.GetTowarCountTypeUNIVERSAL(t, 0) > 0;
		}
		ConfigPanel.Singleton.RefreshAllSlotsIcons();
	}

	public bool InTabern()
	{
		return OffsetX == TabernX;
	}

	public bool InShip()
	{
		return OffsetX == ShipX;
	}

	// кнопки MoveBtns: перевести одного на другую палубу
	public void Click_Move(int btn)
	{
		// Decodes the MoveBtns layout. For btn 22: cell 7, deck 1, rank index 2, and since btn is
		// at least 15 it moves to the previous deck, (1+2)%3=0 (boarding). For btn 7 it moves to
		// the next deck, 2 (guns). Decks wrap around, so "next" from guns is boarding.
		int cell = btn % 15;
		int deck = cell / 5;
		int rank = cell % 5;
		int to = btn < 15 ? (deck + 1) % 3 : (deck + 2) % 3;

		int from_id = DeckRanks(deck)[rank]._SysIndex;
		// A crewman is added only if one was actually removed, so this never creates crew.
		if (Profile.DecTowarUNIVERSAL(from_id, 1, 0))
		{
			Profile.AddTovarUNIVERSAL(DeckRanks(to)[rank]._SysIndex, 1, 0, false, false);
			Refresh();
		}
	}

	// клик по матросу при открытой таверне: оставить его в таверне (салагу просто отпустить)
	public void Click_Crewman(int cell)
	{
		// Works only while the panel is slid to the tavern and the town has a tavern.
		if (!InTabern() || Events.Singletone == null || !Events.InTown_serv_tabern) return;

		int rank = cell % 5;
		int id = DeckRanks(cell / 5)[rank]._SysIndex;
		if (Profile.DecTowarUNIVERSAL(id, 1, 0))
		{
			// Rank index 0 is removed without being stored, so that man is gone. Higher ranks go
			// to the tavern's save index.
			if (rank > 0) Profile.AddTovarUNIVERSAL(id, 1, Events.InTown_SAVEINDEX, false, true);
			Refresh();
			RefreshTabern();
		}
	}

	// team_rest: забрать из таверны на абордажную палубу
	public void Click_FromTabern(int rank_index)
	{
		// The free places come from the last Refresh; when none are left, nothing moves.
		if (ConfigPanel.__TeamMAX - cnt_summ <= 0)
		{
			H_Message.ShowMessage("full_team", "ok");
			return;
		}

		int INN = Events.InTown_SAVEINDEX;
		// Takes one man of this rank from the first deck (boarding, then sails, then guns) that
		// has one at the tavern, and always puts him on the boarding deck. If none is found,
		// nothing moves, but the screen still refreshes.
		for (int deck = 0; deck < 3; deck++)
		{
			if (Profile.DecTowarUNIVERSAL(DeckRanks(deck)[rank_index]._SysIndex, 1, INN))
			{
				Profile.AddTovarUNIVERSAL(DeckRanks(0)[rank_index]._SysIndex, 1, 0, false, true);
				break;
			}
		}
		Refresh();
		RefreshTabern();
	}

	// лечение: старший раненый за 1 лекарство встаёт на самую слабую палубу
	public void Click_Heal()
	{
		SaveDataProfile profile = Profile;
		Tovar medicine = TowarListLoad.TEAM_rank_Wund1._Price_TOW[0];
		if (profile.GetTowarCountUNIVERSAL(medicine._SysIndex, 0) <= 0) return;

		Tovar[] wounded = DeckRanks(3);
		// Searches from the highest rank down and heals only the first wounded man found, one per
		// click.
		for (int rank = 4; rank >= 0; rank--)
		{
			if (profile.GetTowarCountUNIVERSAL(wounded[rank]._SysIndex, 0) > 0)
			{
				// Picks the lowest sail or gun efficiency, ignoring values under 0.01. A boarding
				// deck of 1..4 men overrides this with 70. For example, Parus 0.6, Case 0.8 and 10
				// boarders give deck 1; 3 boarders give deck 0. If both efficiencies are under
				// 0.01 and the boarding deck has 0 or 5+ men, no branch matches and deck stays 2.
				int deck = 2;
				float effecttive_deck = 1000;
				int cntxAbordage = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
				if ((ConfigPanel.Efective_Parus < effecttive_deck) && (ConfigPanel.Efective_Parus >= 0.01f)) { effecttive_deck = ConfigPanel.Efective_Parus; }
				if ((ConfigPanel.Efective_Case < effecttive_deck) && (ConfigPanel.Efective_Case >= 0.01f)) { effecttive_deck = ConfigPanel.Efective_Case; }
				if (cntxAbordage < 5 && cntxAbordage >= 1) { effecttive_deck = 70; }
				if (ConfigPanel.Efective_Parus == effecttive_deck) deck = 1;
				else if (ConfigPanel.Efective_Case == effecttive_deck) deck = 2;
				else if (effecttive_deck == 70) deck = 0;

				// The wounded man keeps his rank on the chosen deck.
				profile.DecTowarUNIVERSAL(wounded[rank]._SysIndex, 1, 0);
				profile.DecTowarUNIVERSAL(medicine._SysIndex, 1, 0);
				profile.AddTovarUNIVERSAL(DeckRanks(deck)[rank]._SysIndex, 1, 0, false, false);

				H_Notify.AddNotify(ConfigPanel.GetIconTovar(medicine), 3.7f, false, "-1", false, true, false, -1, false);
				H_Sound_Music.PlayClipAt(ConfigPanel.Singleton.BuySound, Vector3.zero, 0.6f, 3f, 25f);
				Refresh();
				return;
			}
		}
	}

	void OnEnable()
	{
		// The first enable only registers the singleton; every later enable refreshes counts,
		// tavern and officer slots.
		if (singletone == null) singletone = this; else
		{
			Refresh();
			RefreshTabern();
			Refresh_Block_officerst_visiblity();
		}
	}

	void Update()
	{
		if (Events.Singletone != null)
		if (Events.InTown_serv_tabern && !lock_swipe)
		{
			if (H_input.Down[0])
			{
				// A swipe starts on press if the UI_slot_predlog panel is hidden, or if the press
				// is above 0.075 in H_input.coord.
				if ((!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf) || H_input.coord[0].y > 0.075f) SlideDetection = true;
			}

			if (SlideDetection)
			{
				if (H_input.Up[0])
				{
					SlideDetection = false;
				}
				else
				{
					// Clearing SlideDetection makes one drag trigger at most one switch; releasing
					// the press cancels the swipe.
					if (H_input.delta[0].x > 0.05f)
					{
						SetTabern = true;
						SetShipOnly = false;
						SlideDetection = false;
					}
					if (H_input.delta[0].x < -0.05f)
					{
						SetTabern = false;
						SetShipOnly = true;
						SlideDetection = false;
					}
				}
			}
		}

		// Handled outside the swipe block, so a request from other code is consumed even when no
		// tavern is open.
		if (SetTabern)
		{
			SetTabern = false;
			TargOffsetX = TabernX;
			RefreshTabern();
		}
		if (SetShipOnly)
		{
			SetShipOnly = false;
			TargOffsetX = ShipX;
		}

		// The RectTransform is written only while OffsetX differs from the target. Only x changes;
		// the other anchoredPosition values are kept.
		if (OffsetX != TargOffsetX)
		{
			H_math.Flow(ref OffsetX, TargOffsetX, 1, 2, false);
			H_math.Flow(ref OffsetX, TargOffsetX, 1, 2, false);
			H_math.Fade(ref OffsetX, TargOffsetX, 5, false);

			Vector3 wi = GetComponent<RectTransform>().anchoredPosition;
			wi.x = OffsetX;
			GetComponent<RectTransform>().anchoredPosition = wi;
		}
	}
}
