/*
 * Runs a town's faction quest board, its reputation readout and a set of paid or free faction
 * services. CallWindow fills the panel from the save profile, the faction reputation array and the
 * global event list, and sets `fraction`. Run_QWEST later reads that field to rebuild the quest ID
 * of a clicked slot and switch the matching event on. CALL_SPEC carries out the service chosen by
 * a numeric code. LoadSpecialTown fills the own-town and academy variants of the board, and
 * OnLanguageChanged redoes the text while the window is enabled. Quest and cooldown IDs are
 * rebuilt from the same string patterns in several methods, so those patterns must stay in step
 * with each other and with the event IDs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class QWEST_window : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private GameObject FRAC_reputation_FLAG;

	[UnityEngine.SerializeField]
	private GameObject FRAC_reputation_Shadow;

	[UnityEngine.SerializeField]
	private UnityEngine.Sprite fraction_spec_button_mobile_img;

	[UnityEngine.SerializeField]
	private HelpContentData HelpData;

	[UnityEngine.SerializeField]
	private HelpContentData HelpDataSpecial;

	[UnityEngine.SerializeField]
	private AdvertisingTimer adTimerPrefab;

	/// <summary>
	/// When true, LoadSpecialTown skips the check that an academy quest's previous quest has been
	/// done, so every academy slot can be offered.
	/// </summary>
	[UnityEngine.HideInInspector]
	public static bool cheatUnlockAcademyQuests = false;

	public static QWEST_window singletone;

	public GameObject MyWindow;

	public Text Frac_describe;

	public Text Frac_specialization;

	public Image FlagOnTop;

	public Text ReputatoionText;

	public Text ReputatoionPoints;

	public Slider ReputatoionBar;

	public Text[] qwests_titles;

	public Button[] qwests_buttons;

	public Text[] qwests_available;

	/// <summary>
	/// Holds the world position of the specialization text before LoadSpecialTown moves it, so
	/// OnDisable can put it back; it stays at its default until CallWindow has run once.
	/// </summary>
	private Vector3 fracSpecializationPos;

	public Slider Artef_energy;

	public Text Bank_output;

	/// <summary>
	/// Index of the faction whose board is shown, set from Events.InTownFortFraction in CallWindow.
	/// -1 means none has been set yet, -2 selects the academy layout, and any other value indexes
	/// SavesManager.Fractions.fractionToPlayer.
	/// </summary>
	private int fraction = -1;

	/// <summary>
	/// Wide text box used by LoadSpecialTown for the centered own-town or academy description;
	/// OnDisable switches back to the narrow size below.
	/// </summary>
	private static readonly Vector2 fracTextBigSize = new Vector2(1600f, 270f);

	private static readonly Vector2 fracTextSmallSize = new Vector2(700f, 270f);

	private static Vector3 fracTextStartPos = new Vector3(-243.4f, 67.4f, 0f);

	public RectTransform Fraction_spec_panel;

	/// <summary>
	/// Indexed by faction number up to SavesManager.Fractions.count in CallWindow, so it needs at
	/// least that many entries; null entries are skipped.
	/// </summary>
	public GameObject[] Fraction_spec_button;

	public GameObject OrdenDLC;

	public void InitForFreeVersion()
	{
	}

	/// <summary>
	/// Number is the zero-based slot, while quest IDs count from 1. For example, fraction 3 and
	/// Number 0 give "Frac_3_1", or "DLCFrac_3_1" on map 3. The map 3 branch is checked before the
	/// own-town branch, and the own-town branch before the academy branch.
	/// </summary>
	public void Run_QWEST(int Number)
	{
		string questID = "Frac_" + fraction + "_" + (Number + 1);
		if (SavesManager.Profile.map.currentMapNumber == 3)
		{
			questID = "DLC" + questID;
		}
		else if (OurTownScript.Singleton.InOurTown())
		{
			questID = "DLC_Town_Quest_" + (Number + 1);
		}
		else if (fraction == -2)
		{
			questID = "t_quest_" + (Number + 1);
		}
		// Linear search of the event list; only the first event whose ID matches is started.
		bool found = false;
		Events events = Events.Singletone;
		for (int i = 0; i < events.NewEventsList.Count; i++)
		{
			if (events.NewEventsList[i].ID == questID)
			{
				// Hides the board, and shows the NPC animation and camera only if that object
				// exists, before the event is switched on.
				MyWindow.SetActive(false);
				if (PirateAnimation.singletone != null)
				{
					PirateAnimation.singletone.gameObject.SetActive(true);
					H_camera.ChangeCamera("CameraNPC");
				}
				// Marks the event enabled and not yet executed, then hands it to the event system
				// to be activated.
				events.NewEventsList[i].ENABLE.Set(1);
				events.NewEventsList[i].EXE.Set(0);
				events.NewEventsList[i].debug_EXE = 0;
				events.NEW_DisablingEnablingEventsPoint(events.NewEventsList[i], false, true, string.Empty, string.Empty);
				found = true;
				break;
			}
		}
		if (found)
		{
			// Locks the slot at once so the same quest can't be started twice from this open
			// window; the available-quest count is then recomputed.
			qwests_buttons[Number].interactable = false;
			qwests_available[Number].text = H_Localization.GetTextLang("Taken", string.Empty);
			ConfigPanel.Singleton.CountAvailableQwests();
		}
		else
		{
			// Shows the missing ID to the player, and the slot stays usable.
			H_Message.ShowMessage("No such qwest in events list:\n" + questID, "ok");
		}
	}

	/// <summary>
	/// Dispatches on a service code: 0, 1, 2, 3, 5, 55, 6, 7 and 8 each have a branch, and any
	/// other value returns without changing anything.
	/// </summary>
	public void CALL_SPEC(int func)
	{
		SaveDataProfile profile = SavesManager.Profile;
		if (func == 0)
		{
			// Raises hull and sails to 70% of their maximum when below it, and never lowers them.
			// For example, max 350 and current 100 gives RoundToInt(245.0) = 245.
			if (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() * 0.7f)
			{
				T_Core.MyShip.case_HP.Set(Mathf.RoundToInt((float)T_Core.MyShip.Max_HP_case.Get() * 0.7f));
			}
			if (T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.7f)
			{
				T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt((float)T_Core.MyShip.Max_HP_parus.Get() * 0.7f));
			}
			// CaseIndex is used as one-based here, since slot CaseIndex - 1 of the profile arrays
			// receives the new values.
			SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
			SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
			ConfigPanel.CalculateShipParametrs(true, true);
			Services_Repair.singletone.ProgerssbarChanging();
			// Ammo is counted in store 0 and in the town event's store, and the difference from
			// 200 is added to store 0. For example, 120 + 30 = 150 gives +50.
			int ammo = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, 0);
			ammo += SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, Events.Town_Event.SaveIndex);
			int missing = 200 - ammo;
			if (missing != 0)
			{
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_pirates), 5f, false, "+" + missing + " ", false, false, true, -1, false);
				SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, missing, 0, false, false);
			}
			InGameEventManager.SendEvent(InGameEvents.OnFracPiratePerkClicked);
		}
		else if (func == 1)
		{
			// Counts experienced crew of ranks 2 to 5 across the three lines A, C and P; ranks 1
			// aren't counted.
			int rankA2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
			int rankA3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
			int rankA4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
			int rankA5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
			int rankC2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
			int rankC3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
			int rankC4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
			int rankC5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
			int rankP2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
			int rankP3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
			int rankP4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
			int rankP5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);
			int experienced = rankA2 + rankA3 + rankA4 + rankA5 + rankC2 + rankC3 + rankC4 + rankC5 + rankP2 + rankP3 + rankP4 + rankP5;
			// The service needs at least 12 experienced crew, and it removes 9 of them.
			if (experienced < 12)
			{
				H_Message.ShowMessage("no_xp_team", "ok");
			}
			else
			{
				int taken2 = 0;
				int taken3 = 0;
				int taken4 = 0;
				int taken5 = 0;
				// Removes up to 9 crew, highest rank first, and within a rank in the order A, C,
				// P; each count is clamped to what is still owed. For example, A5 = 2, P5 = 1, A4
				// = 10 removes 2 A5, 1 P5 and 6 A4, giving taken5 = 3 and taken4 = 6.
				int toTake = 9;
				if (rankA5 != 0 && toTake != 0)
				{
					if (rankA5 > toTake)
					{
						rankA5 = toTake;
					}
					taken5 += rankA5;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, rankA5, 0);
					toTake -= rankA5;
				}
				if (rankC5 != 0 && toTake != 0)
				{
					if (rankC5 > toTake)
					{
						rankC5 = toTake;
					}
					taken5 += rankC5;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, rankC5, 0);
					toTake -= rankC5;
				}
				if (rankP5 != 0 && toTake != 0)
				{
					if (rankP5 > toTake)
					{
						rankP5 = toTake;
					}
					taken5 += rankP5;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, rankP5, 0);
					toTake -= rankP5;
				}
				if (rankA4 != 0 && toTake != 0)
				{
					if (rankA4 > toTake)
					{
						rankA4 = toTake;
					}
					taken4 += rankA4;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, rankA4, 0);
					toTake -= rankA4;
				}
				if (rankC4 != 0 && toTake != 0)
				{
					if (rankC4 > toTake)
					{
						rankC4 = toTake;
					}
					taken4 += rankC4;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, rankC4, 0);
					toTake -= rankC4;
				}
				if (rankP4 != 0 && toTake != 0)
				{
					if (rankP4 > toTake)
					{
						rankP4 = toTake;
					}
					taken4 += rankP4;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, rankP4, 0);
					toTake -= rankP4;
				}
				if (rankA3 != 0 && toTake != 0)
				{
					if (rankA3 > toTake)
					{
						rankA3 = toTake;
					}
					taken3 += rankA3;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, rankA3, 0);
					toTake -= rankA3;
				}
				if (rankC3 != 0 && toTake != 0)
				{
					if (rankC3 > toTake)
					{
						rankC3 = toTake;
					}
					taken3 += rankC3;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, rankC3, 0);
					toTake -= rankC3;
				}
				if (rankP3 != 0 && toTake != 0)
				{
					if (rankP3 > toTake)
					{
						rankP3 = toTake;
					}
					taken3 += rankP3;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, rankP3, 0);
					toTake -= rankP3;
				}
				if (rankA2 != 0 && toTake != 0)
				{
					if (rankA2 > toTake)
					{
						rankA2 = toTake;
					}
					taken2 += rankA2;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, rankA2, 0);
					toTake -= rankA2;
				}
				if (rankC2 != 0 && toTake != 0)
				{
					if (rankC2 > toTake)
					{
						rankC2 = toTake;
					}
					taken2 += rankC2;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, rankC2, 0);
					toTake -= rankC2;
				}
				if (rankP2 != 0 && toTake != 0)
				{
					if (rankP2 > toTake)
					{
						rankP2 = toTake;
					}
					taken2 += rankP2;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, rankP2, 0);
					toTake -= rankP2;
				}
				// Shows one loss notice per rank, summed over the three lines and always drawn
				// with the A line icon.
				if (taken2 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + taken2, false, true, false, -1, false);
				}
				if (taken3 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + taken3, false, true, false, -1, false);
				}
				if (taken4 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + taken4, false, true, false, -1, false);
				}
				if (taken5 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + taken5, false, true, false, -1, false);
				}
				// Integer Random.Range excludes its maximum, so the roll is 1 to 99 and 10 of
				// those 99 values give a find.
				if (UnityEngine.Random.Range(1, 100) <= 10)
				{
					H_Message.ShowMessage("found_something", "ok");
					Tovar artefact = null;
					// Makes as many random draws from the goods list as it has entries and keeps
					// the first artefact drawn. The "found" message has already been shown, and if
					// no draw lands on an artefact no item is added.
					for (int tries = 0; tries < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; tries++)
					{
						int index = UnityEngine.Random.Range(0, ConfigPanel.Singleton.TowarListLoad.Tovars.Count - 1);
						Tovar candidate = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
						if (candidate._Type == AWE_global.SlotType.Artefact)
						{
							artefact = candidate;
							break;
						}
					}
					if (artefact != null)
					{
						profile.AddTovarUNIVERSAL(artefact._SysIndex, 1, 0, false, false);
						H_Notify.AddNotify(artefact.spriteIcon, 7f, false, "+1", false, false, true, -1, false);
					}
				}
				else
				{
					H_Message.ShowMessage("nothing_found", "ok");
				}
			}
		}
		else if (func == 2)
		{
			// Refills artefact power to its maximum, sets the slider to full, and then lets the
			// controls re-check whether the artefact can be used.
			SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
			Artef_energy.value = 1f;
			NewControlling.singletone.CheckArtefactEnabing();
		}
		else if (func == 3)
		{
			// Promotes every rank 1 and rank 2 crew member to rank 3 of the same line. For
			// example, A1 = 4, A2 = 1 and P2 = 3 gives A3 +5 and P3 +3, so promoted = 8.
			int promoted = 0;
			int weak = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
			if (weak > 0)
			{
				promoted += weak;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, weak, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, weak, 0, false, true);
			}
			weak = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
			if (weak > 0)
			{
				promoted += weak;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, weak, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, weak, 0, false, true);
			}
			weak = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
			if (weak > 0)
			{
				promoted += weak;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, weak, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, weak, 0, false, true);
			}
			weak = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
			if (weak > 0)
			{
				promoted += weak;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, weak, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, weak, 0, false, true);
			}
			weak = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
			if (weak > 0)
			{
				promoted += weak;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, weak, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, weak, 0, false, true);
			}
			weak = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
			if (weak > 0)
			{
				promoted += weak;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, weak, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, weak, 0, false, true);
			}
			// promoted is zero only when none of the six source counts was positive.
			if (promoted == 0)
			{
				H_Message.ShowMessage("no_slabak", "ok");
			}
			else
			{
				// The gain notice uses the third team sprite for all lines and then refreshes the
				// team screen.
				H_Notify.AddNotify(Team_managment_new.singletone.team_case[2].sprite, 3f, false, "+" + promoted, false, false, true, -1, false);
				Team_managment_new.singletone.Refresh();
			}
		}
		else if (func == 5)
		{
			// Deposits at most 1000 per click and keeps the deposit at or below 15000. For
			// example, 5000 piastres with a deposit of 14500: amount is 1000, then 14500 + 1000 >
			// 15000, so amount becomes 500.
			int amount = (int)SavesManager.Profile.piastresAmount;
			if (amount > 1000)
			{
				amount = 1000;
			}
			if ((int)(SavesManager.Profile.depositAmount + amount) > 15000)
			{
				amount = (int)((int_z)15000 - SavesManager.Profile.depositAmount);
			}
			// Nothing is moved or redrawn when the clamps leave zero.
			if (amount != 0)
			{
				SavesManager.Profile.ChangePiastres(-amount, false, false);
				SavesManager.Profile.depositAmount += amount;
				Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
			}
		}
		else if (func == 55)
		{
			// Withdraws at most 1000 per click; with an empty deposit the calls below run with 0.
			int amount = (int)SavesManager.Profile.depositAmount;
			if (amount > 1000)
			{
				amount = 1000;
			}
			SavesManager.Profile.ChangePiastres(amount, false, false);
			SavesManager.Profile.depositAmount -= amount;
			Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
		}
		else if (func == 6)
		{
			// Tops up this faction's free ammo to 30 across the same two stores as code 0, and
			// only when it is short.
			int ammo = profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, 0);
			ammo += profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, Events.Town_Event.SaveIndex);
			int missing = 30 - ammo;
			if (missing > 0)
			{
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_dominion), 5f, false, "+" + missing + " ", false, false, true, -1, false);
				profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, missing, 0, false, false);
			}
		}
		else if (func == 7)
		{
			// Picks a random faction other than 1, 7 and 9 whose reputation is below 950. After a
			// failed roll it scans every faction; if none qualifies, it gives up with -1, and
			// otherwise it rolls again. The loop ends because a qualifying faction is eventually
			// rolled when one exists.
			int otherFraction = -1;
			while (true)
			{
				otherFraction = UnityEngine.Random.Range(0, SavesManager.Fractions.count);
				if (otherFraction != 1 && otherFraction != 7 && otherFraction != 9 && SavesManager.Fractions.fractionToPlayer[otherFraction].Get() < 950)
				{
					break;
				}
				bool noneLeft = true;
				for (int i = 0; i < SavesManager.Fractions.count; i++)
				{
					if (i != 1 && i != 7 && i != 9 && SavesManager.Fractions.fractionToPlayer[i].Get() < 950)
					{
						noneLeft = false;
						break;
					}
				}
				if (noneLeft)
				{
					otherFraction = -1;
					break;
				}
			}
			// Costs 500 piastres and raises the chosen faction by 15 to 74 (integer Range excludes
			// 75), while lowering faction 7 by 5. Nothing happens without a target or enough
			// money.
			if (otherFraction != -1 && profile.IsEnoughPiastres(500, true))
			{
				profile.fractions.ChangeFrac2Player(otherFraction, UnityEngine.Random.Range(15, 75));
				profile.fractions.ChangeFrac2Player(7, -5);
				profile.ChangePiastres(-500, true, false);
			}
		}
		else
		{
			if (func != 8)
			{
				return;
			}
			int count = 0;
			// For each rank 1 to 5, turns every wounded crew member of that rank into healthy crew
			// of one line, picked by what the ship needs most.
			for (int rank = 1; rank <= 5; rank++)
			{
				int wounded = 0;
				int woundedIndex = -1;
				switch (rank)
				{
				case 1:
					woundedIndex = TowarListLoad.TEAM_rank_Wund1._SysIndex;
					break;
				case 2:
					woundedIndex = TowarListLoad.TEAM_rank_Wund2._SysIndex;
					break;
				case 3:
					woundedIndex = TowarListLoad.TEAM_rank_Wund3._SysIndex;
					break;
				case 4:
					woundedIndex = TowarListLoad.TEAM_rank_Wund4._SysIndex;
					break;
				case 5:
					woundedIndex = TowarListLoad.TEAM_rank_Wund5._SysIndex;
					break;
				}
				if (woundedIndex != -1)
				{
					wounded = profile.GetTowarCountUNIVERSAL(woundedIndex, 0);
				}
				if (wounded == 0)
				{
					continue;
				}
				Tovar healed = null;
				bool toBoarding = false;
				bool toHull = true;
				bool toSails = false;
				// Starts at 1000 and takes the lower of sail and hull efficiency, ignoring values
				// below 0.01. A boarding crew count from 1 to 4 overrides the result with 70.
				float weakest = 1000f;
				// Recomputed for every rank, after the earlier ranks have already been added, so
				// crew counts read here can differ from rank to rank.
				int boarders = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
				if (ConfigPanel.Efective_Parus < weakest && ConfigPanel.Efective_Parus >= 0.01f)
				{
					weakest = ConfigPanel.Efective_Parus;
				}
				if (ConfigPanel.Efective_Case < weakest && ConfigPanel.Efective_Case >= 0.01f)
				{
					weakest = ConfigPanel.Efective_Case;
				}
				if (boarders < 5 && boarders >= 1)
				{
					weakest = 70f;
				}
				// Sails are tested before hull, so a tie goes to sails. For example, Parus 0.6,
				// Case 0.8 and 0 boarders gives sails (P line), while 3 boarders gives boarding (A
				// line). If both efficiencies are below 0.01 and there are no boarders, weakest
				// stays 1000, nothing matches, and the default hull choice (C line) is kept.
				if (ConfigPanel.Efective_Parus == weakest)
				{
					toSails = true;
					toHull = false;
					toBoarding = false;
				}
				else if (ConfigPanel.Efective_Case == weakest)
				{
					toSails = false;
					toHull = true;
					toBoarding = false;
				}
				else if (weakest == 70f)
				{
					toSails = false;
					toHull = false;
					toBoarding = true;
				}
				if (toBoarding)
				{
					if (rank == 1)
					{
						healed = TowarListLoad.TEAM_rank_A1;
					}
					if (rank == 2)
					{
						healed = TowarListLoad.TEAM_rank_A2;
					}
					if (rank == 3)
					{
						healed = TowarListLoad.TEAM_rank_A3;
					}
					if (rank == 4)
					{
						healed = TowarListLoad.TEAM_rank_A4;
					}
					if (rank == 5)
					{
						healed = TowarListLoad.TEAM_rank_A5;
					}
				}
				else if (toSails)
				{
					if (rank == 1)
					{
						healed = TowarListLoad.TEAM_rank_P1;
					}
					if (rank == 2)
					{
						healed = TowarListLoad.TEAM_rank_P2;
					}
					if (rank == 3)
					{
						healed = TowarListLoad.TEAM_rank_P3;
					}
					if (rank == 4)
					{
						healed = TowarListLoad.TEAM_rank_P4;
					}
					if (rank == 5)
					{
						healed = TowarListLoad.TEAM_rank_P5;
					}
				}
				else if (toHull)
				{
					if (rank == 1)
					{
						healed = TowarListLoad.TEAM_rank_C1;
					}
					if (rank == 2)
					{
						healed = TowarListLoad.TEAM_rank_C2;
					}
					if (rank == 3)
					{
						healed = TowarListLoad.TEAM_rank_C3;
					}
					if (rank == 4)
					{
						healed = TowarListLoad.TEAM_rank_C4;
					}
					if (rank == 5)
					{
						healed = TowarListLoad.TEAM_rank_C5;
					}
				}
				// count counts how many ranks were healed, not how many crew members.
				if (healed != null)
				{
					count++;
					profile.AddTovarUNIVERSAL(healed._SysIndex, wounded, 0, false, false);
					profile.DecTowarUNIVERSAL(woundedIndex, wounded, 0);
					H_Notify.AddNotify(healed.spriteIcon, 3.7f, false, "+" + wounded, false, false, true, -1, false);
				}
			}
			if (count != 0)
			{
				Team_managment_new.singletone.Refresh();
			}
			else
			{
				H_Message.ShowMessage("no_wunded", "ok");
			}
		}
	}

	/// <summary>
	/// The board opens only outside tournament mode and while the town UI is active; calling it
	/// again while open closes the window through Call_BACK instead.
	/// </summary>
	public void CallWindow()
	{
		ConfigPanel config = ConfigPanel.Singleton;
		SaveDataProfile profile = SavesManager.Profile;
		Journal journal = Journal.singletone;
		if (H_Network.TournamentMode)
		{
			H_Message.ShowMessage("Exit_tournament_to_qwest", "ok");
		}
		else if (Events.Town_Event != null && NEW_UI_aditional.singletne.UI_town.activeSelf)
		{
			if (!MyWindow.activeSelf)
			{
				config.EnterSubWindow();
				config.SelectorCONFIG.SetActive(true);
				config.SelectorCONFIG.transform.position = config.buttonsCONFIG[2].transform.position;
				// The slider shows artefact power as a 0 to 1 fraction of its maximum.
				Artef_energy.value = (float)profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax;
				Bank_output.text = profile.depositAmount.Get().ToString();
				fraction = Events.InTownFortFraction;
				for (int i = 0; i < SavesManager.Fractions.count; i++)
				{
					if (Fraction_spec_button[i] != null)
					{
						// Only the current faction's service button is shown, and none are shown
						// on map 3, where the DLC order panel appears instead.
						Fraction_spec_button[i].SetActive(i == fraction && SavesManager.Profile.map.currentMapNumber != 3);
					}
				}
				OrdenDLC.SetActive(SavesManager.Profile.map.currentMapNumber == 3);
				journal.Status_Refresh();
				// Must be captured before LoadSpecialTown moves the text, because OnDisable
				// restores this value.
				fracSpecializationPos = Frac_specialization.gameObject.GetComponent<RectTransform>().position;
				// The own-town layout takes precedence over the academy layout; both return early
				// through LoadSpecialTown, which activates the window itself.
				if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown())
				{
					LoadSpecialTown(true);
				}
				else if (fraction == -2)
				{
					LoadSpecialTown(false);
				}
				else
				{
					FRAC_reputation_FLAG.SetActive(true);
					FRAC_reputation_Shadow.SetActive(true);
					UnityEngine.Color reputationColor = UnityEngine.Color.white;
					// Any remaining faction index, including -1, must be valid here; otherwise the
					// exception is thrown before any indexing and the window stays closed.
					if (fraction < 0 || fraction >= SavesManager.Fractions.fractionToPlayer.Length)
					{
						throw new Exception("Faction is out of range: fraction=" + fraction + ", array.length=" + SavesManager.Fractions.fractionToPlayer.Length);
					}
					int reputation = SavesManager.Fractions.fractionToPlayer[fraction].Get();
					// Five color bands: below -750, below -250, below 0, below 500, and the rest.
					// These bands differ from the eight text bands below; for example, -300 gets
					// the enemy color but the "frac_rate3" text.
					if (reputation < -750)
					{
						reputationColor = journal.Col_WARS;
					}
					else if (reputation < -250)
					{
						reputationColor = journal.Col_ENEM;
					}
					else if (reputation < 0)
					{
						reputationColor = journal.Col_NEUT;
					}
					else if (reputation < 500)
					{
						reputationColor = journal.Col_FRND;
					}
					else
					{
						reputationColor = journal.Col_ALAY;
					}
					if (SavesManager.Profile.map.currentMapNumber == 3)
					{
						Frac_describe.text = H_Localization.GetTextLang("frac_descDLC", string.Empty);
						Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC", string.Empty);
					}
					else
					{
						Frac_describe.text = H_Localization.GetTextLang("frac_desc" + fraction, string.Empty);
						Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + fraction, string.Empty);
					}
					FlagOnTop.sprite = journal.Status_Flags[fraction].sprite;
					// Eight text bands 250 wide, from below -750 up to 750 and above. For example,
					// 260 falls into "frac_rate6".
					if (reputation < -750)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate1", string.Empty);
					}
					else if (reputation < -500)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate2", string.Empty);
					}
					else if (reputation < -250)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate3", string.Empty);
					}
					else if (reputation < 0)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate4", string.Empty);
					}
					else if (reputation < 250)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate5", string.Empty);
					}
					else if (reputation < 500)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate6", string.Empty);
					}
					else if (reputation < 750)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate7", string.Empty);
					}
					else
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate8", string.Empty);
					}
					for (int j = 0; j < qwests_buttons.Length; j++)
					{
						// Faction 1 gets no quest buttons at all.
						qwests_buttons[j].gameObject.SetActive(fraction != 1);
					}
					if (reputation > 0)
					{
						// Only positive values get a plus sign, so zero shows as "0".
						ReputatoionPoints.text = "+" + reputation;
					}
					else
					{
						ReputatoionPoints.text = reputation.ToString();
					}
					ReputatoionBar.value = reputation;
					// Tints the fill through a fixed child path, so reordering the slider's
					// children breaks this line.
					ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = reputationColor;
					for (int k = 0; k < qwests_titles.Length; k++)
					{
						if (SavesManager.Profile.map.currentMapNumber == 3)
						{
							qwests_titles[k].text = H_Localization.GetTextLang("DLCFrac_" + fraction + "_" + (k + 1), string.Empty);
						}
						else
						{
							qwests_titles[k].text = H_Localization.GetTextLang("Frac_" + fraction + "_" + (k + 1), string.Empty);
						}
						// Slots unlock in pairs: 0 and 1 need at least -1000, 2 and 3 need 0, 4
						// and 5 need 250, 6 and 7 need 500, and 8 and 9 need 750. Any slot past 9
						// stays interactable.
						bool interactable = true;
						if (k <= 1)
						{
							interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= -1000;
						}
						else if (k <= 3)
						{
							interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 0;
						}
						else if (k <= 5)
						{
							interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 250;
						}
						else if (k <= 7)
						{
							interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 500;
						}
						else if (k <= 9)
						{
							interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 750;
						}
						bool taken = false;
						// Built as in Run_QWEST, without the academy branch, which never reaches
						// this code because -2 goes to LoadSpecialTown.
						string questID = "Frac_" + fraction + "_" + (k + 1);
						if (SavesManager.Profile.map.currentMapNumber == 3)
						{
							questID = "DLC" + questID;
						}
						else if (OurTownScript.Singleton.InOurTown())
						{
							questID = "DLC_Town_Quest_" + (k + 1);
						}
						// Cooldown events use the "_culldown" suffix, and map 3 uses its own
						// prefix; these strings must match the event IDs exactly.
						string cooldownID = questID + "_culldown";
						if (SavesManager.Profile.map.currentMapNumber == 3)
						{
							cooldownID = "Drac_" + fraction + "_" + (k + 1) + "_culldown";
						}
						int daysLeft = -1;
						// A slot counts as taken while its quest event is enabled, or while its
						// cooldown event is enabled, and the cooldown also supplies the days left.
						foreach (NewEvent quest in Events.Singletone.NewEventsList)
						{
							if (quest.ID == questID && quest.ENABLE.Get() == 1)
							{
								taken = true;
								break;
							}
						}
						foreach (NewEvent cooldown in Events.Singletone.NewEventsList)
						{
							if (cooldown.ID == cooldownID && cooldown.ENABLE.Get() == 1)
							{
								taken = true;
								daysLeft = cooldown.DaysTo_Block.Get();
								break;
							}
						}
						if (taken)
						{
							qwests_buttons[k].interactable = false;
							qwests_available[k].text = H_Localization.GetTextLang("Taken", string.Empty);
							if (daysLeft >= 1)
							{
								// Every '#' in the localized text becomes a line break, and every
								// '7' becomes the day count, so the translation uses 7 as its
								// placeholder.
								string becomeIn = H_Localization.GetTextLang("BecomeIn", string.Empty);
								becomeIn = becomeIn.Replace("#", "\n");
								becomeIn = becomeIn.Replace("7", daysLeft.ToString());
								qwests_available[k].text = becomeIn;
							}
						}
						else
						{
							qwests_buttons[k].interactable = interactable;
							if (interactable)
							{
								qwests_available[k].text = H_Localization.GetTextLang("Available", string.Empty);
							}
							else if (k <= 3)
							{
								qwests_available[k].text = H_Localization.GetTextLang("ForNeutral", string.Empty);
							}
							else if (k <= 5)
							{
								qwests_available[k].text = H_Localization.GetTextLang("ForBlago", string.Empty);
							}
							else if (k <= 7)
							{
								qwests_available[k].text = H_Localization.GetTextLang("ForDover", string.Empty);
							}
							else if (k <= 9)
							{
								qwests_available[k].text = H_Localization.GetTextLang("ForAllay", string.Empty);
							}
						}
					}
					MyWindow.SetActive(true);
				}
			}
			else
			{
				config.Call_BACK();
			}
		}
		else
		{
			H_Message.ShowMessage("InTownElseJourn", "ok");
		}
	}

	/// <summary>
	/// Used for both the own-town board and the academy board. It hides the reputation flag, clears
	/// the description, widens and centers the specialization text at world x = 0, and shows every
	/// quest button.
	/// </summary>
	private void LoadSpecialTown(bool isOurTown)
	{
		FRAC_reputation_FLAG.SetActive(false);
		FRAC_reputation_Shadow.SetActive(false);
		Frac_describe.text = string.Empty;
		if (isOurTown)
		{
			Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC_Town", string.Empty);
		}
		else
		{
			Frac_specialization.text = H_Localization.GetTextLang("t_academy_quests_desc", string.Empty);
		}
		Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextBigSize;
		Frac_specialization.alignment = TextAnchor.MiddleCenter;
		Vector3 position = Frac_specialization.gameObject.transform.position;
		position.x = 0f;
		Frac_specialization.gameObject.transform.position = position;
		for (int i = 0; i < qwests_buttons.Length; i++)
		{
			qwests_buttons[i].gameObject.SetActive(true);
		}
		for (int j = 0; j < qwests_titles.Length; j++)
		{
			string questID;
			string previousID = null;
			string cooldownID;
			string number = (j + 1).ToString();
			// Both variants use the "_cooldown" suffix, unlike the faction board. Only academy
			// slots after the first get a previous-quest ID, for example "t_quest_1" for slot 1.
			if (isOurTown)
			{
				questID = "DLC_Town_Quest_" + number;
				cooldownID = questID + "_cooldown";
			}
			else
			{
				questID = "t_quest_" + number;
				cooldownID = questID + "_cooldown";
				if (j > 0)
				{
					previousID = "t_quest_" + j;
				}
			}
			qwests_titles[j].text = H_Localization.GetTextLang(questID, string.Empty);
			bool unlocked = true;
			// Own-town slots unlock by town level: 0 to 2 are always open, 3 to 5 need level 1, 6
			// and 7 need level 2, and 8 and 9 need level 3. Academy slots are always unlocked.
			if (isOurTown)
			{
				if (j <= 2)
				{
					unlocked = true;
				}
				else if (j <= 5)
				{
					unlocked = SavesManager.Profile.town.TownLevel > 0;
				}
				else if (j <= 7)
				{
					unlocked = SavesManager.Profile.town.TownLevel > 1;
				}
				else if (j <= 9)
				{
					unlocked = SavesManager.Profile.town.TownLevel > 2;
				}
			}
			else
			{
				unlocked = true;
			}
			bool needsPrevious = false;
			bool taken = false;
			int daysLeft = -1;
			foreach (NewEvent quest in Events.Singletone.NewEventsList)
			{
				if (quest.ID == questID && quest.ENABLE.Get() == 1)
				{
					taken = true;
					break;
				}
			}
			foreach (NewEvent cooldown in Events.Singletone.NewEventsList)
			{
				if (cooldown.ID == cooldownID && cooldown.ENABLE.Get() == 1)
				{
					taken = true;
					daysLeft = cooldown.DaysTo_Block.Get();
					break;
				}
			}
			// An academy slot that isn't already taken is locked when the previous quest's event
			// exists and has not been completed; if that event isn't in the list, the slot stays
			// open.
			if (!cheatUnlockAcademyQuests && !isOurTown && j > 0 && !taken)
			{
				foreach (NewEvent previous in Events.Singletone.NewEventsList)
				{
					if (previous.ID == previousID && !IsTutorialQuestIsAvailable(previous))
					{
						taken = true;
						needsPrevious = true;
						break;
					}
				}
			}
			if (taken)
			{
				qwests_buttons[j].interactable = false;
				qwests_available[j].text = H_Localization.GetTextLang("Taken", string.Empty);
				// A cooldown message takes priority over the previous-quest message; both only
				// relabel a slot that is already locked.
				if (daysLeft >= 1)
				{
					string becomeIn = H_Localization.GetTextLang("BecomeIn", string.Empty);
					becomeIn = becomeIn.Replace("#", "\n");
					becomeIn = becomeIn.Replace("7", daysLeft.ToString());
					qwests_available[j].text = becomeIn;
				}
				else if (needsPrevious)
				{
					qwests_available[j].text = H_Localization.GetTextLang("t_required_prev_quest", string.Empty);
				}
			}
			else
			{
				qwests_buttons[j].interactable = unlocked;
				if (unlocked)
				{
					qwests_available[j].text = H_Localization.GetTextLang("Available", string.Empty);
				}
				else if (isOurTown)
				{
					// Only own-town slots can be unlocked = false, since academy slots are always
					// unlocked.
					if (j <= 5)
					{
						qwests_available[j].text = H_Localization.GetTextLang("RequiredLevel1", string.Empty);
					}
					else if (j <= 7)
					{
						qwests_available[j].text = H_Localization.GetTextLang("RequiredLevel2", string.Empty);
					}
					else if (j <= 9)
					{
						qwests_available[j].text = H_Localization.GetTextLang("RequiredLevel3", string.Empty);
					}
				}
			}
		}
		MyWindow.SetActive(true);
	}

	private void Start()
	{
	}

	private void OnDisable()
	{
		// Undoes the layout changes of LoadSpecialTown so the next faction board starts from the
		// narrow, right-aligned text at its saved position.
		NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(false);
		Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextSmallSize;
		Frac_specialization.gameObject.transform.position = fracSpecializationPos;
		Frac_specialization.alignment = TextAnchor.MiddleRight;
		// Paired with the subscription in OnEnable, so the handler runs only while the window is
		// enabled and is never registered twice.
		H_Localization.LanguageChanged -= OnLanguageChanged;
	}

	private void OnEnable()
	{
		fracTextStartPos = Frac_specialization.gameObject.transform.position;
		H_Localization.LanguageChanged += OnLanguageChanged;
	}

	/// <summary>
	/// Repeats the text-producing steps of CallWindow and LoadSpecialTown for the new language,
	/// using the `fraction` value that CallWindow stored.
	/// </summary>
	private void OnLanguageChanged()
	{
		if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown())
		{
			LoadSpecialTown(true);
			return;
		}
		if (fraction == -2)
		{
			LoadSpecialTown(false);
			return;
		}
		// The description is chosen by map first, before the reputation label below.
		if (SavesManager.Profile.map.currentMapNumber == 3)
		{
			Frac_describe.text = H_Localization.GetTextLang("frac_descDLC", string.Empty);
			Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC", string.Empty);
		}
		else
		{
			Frac_describe.text = H_Localization.GetTextLang("frac_desc" + fraction, string.Empty);
			Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + fraction, string.Empty);
		}
		if (fraction != -1 && fraction != -2)
		{
			int reputation = SavesManager.Fractions.fractionToPlayer[fraction].Get();
			if (reputation < -750)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate1", string.Empty);
			}
			else if (reputation < -500)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate2", string.Empty);
			}
			else if (reputation < -250)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate3", string.Empty);
			}
			else if (reputation < 0)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate4", string.Empty);
			}
			else if (reputation < 250)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate5", string.Empty);
			}
			else if (reputation < 500)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate6", string.Empty);
			}
			else if (reputation < 750)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate7", string.Empty);
			}
			else
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate8", string.Empty);
			}
		}
		for (int i = 0; i < qwests_titles.Length; i++)
		{
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				qwests_titles[i].text = H_Localization.GetTextLang("DLCFrac_" + fraction + "_" + (i + 1), string.Empty);
			}
			else
			{
				qwests_titles[i].text = H_Localization.GetTextLang("Frac_" + fraction + "_" + (i + 1), string.Empty);
			}
			bool interactable = true;
			if (i <= 1)
			{
				interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= -1000;
			}
			else if (i <= 3)
			{
				interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 0;
			}
			else if (i <= 5)
			{
				interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 250;
			}
			else if (i <= 7)
			{
				interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 500;
			}
			else if (i <= 9)
			{
				interactable = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 750;
			}
			string questID = "Frac_" + fraction + "_" + (i + 1);
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				questID = "DLC" + questID;
			}
			// Here the own-town check runs after the map 3 check and overrides it; the own-town
			// cooldown ID also switches to the "_cooldown" suffix that LoadSpecialTown uses.
			if (OurTownScript.Singleton.InOurTown())
			{
				questID = "DLC_Town_Quest_" + (i + 1);
			}
			string cooldownID = questID + "_culldown";
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				cooldownID = "Drac_" + fraction + "_" + (i + 1) + "_culldown";
			}
			if (OurTownScript.Singleton.InOurTown())
			{
				cooldownID = questID + "_cooldown";
			}
			bool taken = false;
			int daysLeft = -1;
			for (int j = 0; j < Events.Singletone.NewEventsList.Count; j++)
			{
				if (Events.Singletone.NewEventsList[j].ID == questID && Events.Singletone.NewEventsList[j].ENABLE.Get() == 1)
				{
					taken = true;
					break;
				}
			}
			for (int k = 0; k < Events.Singletone.NewEventsList.Count; k++)
			{
				if (Events.Singletone.NewEventsList[k].ID == cooldownID && Events.Singletone.NewEventsList[k].ENABLE.Get() == 1)
				{
					taken = true;
					daysLeft = Events.Singletone.NewEventsList[k].DaysTo_Block.Get();
					break;
				}
			}
			if (taken)
			{
				qwests_buttons[i].interactable = false;
				qwests_available[i].text = H_Localization.GetTextLang("Taken", string.Empty);
				if (daysLeft >= 1)
				{
					string becomeIn = H_Localization.GetTextLang("BecomeIn", string.Empty);
					becomeIn = becomeIn.Replace("#", "\n");
					becomeIn = becomeIn.Replace("7", daysLeft.ToString());
					qwests_available[i].text = becomeIn;
				}
			}
			else
			{
				qwests_buttons[i].interactable = interactable;
				if (interactable)
				{
					qwests_available[i].text = H_Localization.GetTextLang("Available", string.Empty);
				}
				else if (i <= 3)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForNeutral", string.Empty);
				}
				else if (i <= 5)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForBlago", string.Empty);
				}
				else if (i <= 7)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForDover", string.Empty);
				}
				else if (i <= 9)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForAllay", string.Empty);
				}
			}
			// Runs once per slot; since the handler is only subscribed while the window is
			// enabled, the window is already active here.
			MyWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Returns the event's first CreateQuestPrefab command, or null when it has none.
	/// </summary>
	private CMD GetQuestCMD(NewEvent event_)
	{
		for (int i = 0; i < event_.SCR.Count; i++)
		{
			if (event_.SCR[i].type == CommandTypes.CreateQuestPrefab)
			{
				return event_.SCR[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Counts a previous academy quest as done only when its quest command has a saved value above
	/// -1; an event without such a command counts as not done.
	/// </summary>
	private bool IsTutorialQuestIsAvailable(NewEvent event_prev)
	{
		CMD questCMD = GetQuestCMD(event_prev);
		if (questCMD != null)
		{
			return questCMD.param_int_save.Get() > -1;
		}
		return false;
	}
}
