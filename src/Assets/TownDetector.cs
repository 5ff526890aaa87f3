/*
 * Detects when the player's ship reaches this town and runs town entry and exit. Update polls the
 * squared distance between the ship and this object. Inside the radius, it either enters at once
 * or, if faction standing is too low, offers paid entry. Enter_TOWN first prompts about unpaid
 * crew wages, then calls SysEnterTown, which fills the shared static Events town state that other
 * code reads. Leaving the radius clears that state again. The ship, faction and save data live in
 * static singletons that every detector shares.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class TownDetector : MonoBehaviour
{
	public static int EnterCount = 0;
	/// <summary>
	/// Index into eventLink.SCR of the script entry that holds this town's parameters. Update reads
	/// its param_int[1] as the owning faction, and SysEnterTown reads services, goods and price
	/// from it.
	/// </summary>
	public int eventLinkEXE;
	public NewEvent eventLink { get; set; }
	/// <summary>
	/// Town marker object, created on demand from T_Core.MySelf.TownArea and parented to this
	/// detector. Enter_TOWN and both distance branches of Update recreate it if it is missing.
	/// </summary>
	public GameObject TownAreaMy;
	/// <summary>
	/// Accumulates time between distance checks; Update resets it to zero each time it passes one
	/// second.
	/// </summary>
	public float timer;
	/// <summary>
	/// Set when faction standing or a paid fee permits entry. It is cleared only when the ship
	/// leaves the radius or the global map is moving, so a paid entry stays valid while the ship
	/// stays near.
	/// </summary>
	public bool AllowEnter;
	/// <summary>
	/// Guards the entry prompt so that the dialog, or a direct entry, happens once per stay in
	/// range instead of on every check.
	/// </summary>
	public bool AskOnce;

	/// <summary>
	/// Writes the town into the static Events fields from the script entry link.SCR[exer]. Both
	/// arguments must point at a valid entry, because every read below indexes it without checks.
	/// Ships and UI are updated first, and then services, goods, visit marker and DLC buttons.
	/// </summary>
	public static void SysEnterTown(NewEvent link, int exer)
	{
		foreach (var s in Ship.ShipsArray)
		{
			if (!s.is_Me && !s.IsTower)
			{
				// Every ship that is neither the player nor a tower gets FracIndex 10 and has its
				// ally/enemy view refreshed.
				s.FracIndex = 10;
				s.SetAllayOrEnemyView();
			}

			if (s.is_Me)
			{
				// The player ship is brought to a full stop: sail speed, speed icon, current and
				// target speed are all zeroed. Target lock, camera follow and
				// NewControlling.LinkIt are also cleared.
				NewControlling.singletone.SetParusSpeed(0f);
				NewControlling.singletone.Set_spd_Icon(0);
				s.lockOnTarget = false;
				s.Ship_CurrentSpeed = 0f;
				s.Ship_TargetSpeed = 0f;
				H_camera.CurCamera.Rot_As_Fallow_Active = false;
				NewControlling.LinkIt = -1;
			}
		}

		Events.Town_Event = link;
		Events.Town_EXE = exer;
		Events.InTown = true;
		// Every service flag is reset before the param_str scan below sets the ones this town
		// offers.
		Events.InTown_serv_repair = false;
		Events.InTown_serv_reconfig = false;
		Events.InTown_serv_storage = false;
		Events.InTown_serv_market = false;
		Events.InTown_serv_tabern = false;
		// The saved integer is treated as a percentage; for example, a stored 120 gives an offer
		// factor of 1.2.
		Events.InTown_serv_OFFER = Events.Town_Event.SCR[Events.Town_EXE].param_int_save.Get() * 0.01f;
		Events.InTown_SAVEINDEX = Events.Town_Event.SaveIndex;
		Events.InFortBatllt = false;
		// param_int[1] is the same slot Update reads as the town's faction when it checks whether
		// entry is allowed.
		Events.InTownFortFraction = Events.Town_Event.SCR[Events.Town_EXE].param_int[1];
		// Builds a new list from param_tovar, so removing and adding items changes only this copy
		// and not the event's own goods.
		List<Tovar> saleList = new List<Tovar>(Events.Town_Event.SCR[Events.Town_EXE].param_tovar);
		if (!H_Core.DLC_LANDING)
		{
			// Without the landing DLC, items with ID ShipGaleoDLC are dropped from the town's
			// goods.
			saleList.RemoveAll(t => t._ID == "ShipGaleoDLC");
		}
		if (UnityRemoteSettings.halloweenIsActive || UnityRemoteSettings.halloweenSellHerbs)
		{
			// During the remote Halloween settings, every catalogue item whose ID starts with
			// HalloweenHerb is appended, skipping any the list already has.
			saleList.AddRange(ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll(t => t._ID.StartsWith("HalloweenHerb") && !saleList.Contains(t)));
		}
		// Items flagged _AlwaysInStock are appended last, again skipping those already present, so
		// every town sells them.
		saleList.AddRange(ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll(t => t._AlwaysInStock && !saleList.Contains(t)));
		Events.InTown_sale_list = saleList.ToArray();

		// Each entry of param_str is a service code: "1" repair, "2" reconfig, "4" storage, "5"
		// market, "6" tavern. Any other string is ignored, and a repeated code only sets the same
		// flag again.
		for (int Index = 0; Index < Events.Town_Event.SCR[Events.Town_EXE].param_str.Count; Index++)
		{
			if (Events.Town_Event.SCR[Events.Town_EXE].param_str[Index] == "1")
			{
				Events.InTown_serv_repair = true;
				continue;
			}

			if (Events.Town_Event.SCR[Events.Town_EXE].param_str[Index] == "2")
			{
				Events.InTown_serv_reconfig = true;
				continue;
			}

			if (Events.Town_Event.SCR[Events.Town_EXE].param_str[Index] == "4")
			{
				Events.InTown_serv_storage = true;
				continue;
			}

			if (Events.Town_Event.SCR[Events.Town_EXE].param_str[Index] == "5")
			{
				Events.InTown_serv_market = true;
				continue;
			}

			if (Events.Town_Event.SCR[Events.Town_EXE].param_str[Index] == "6")
			{
				Events.InTown_serv_tabern = true;
				continue;
			}
		}
		// The I_was_Here item, kept under the town's save index, marks a visited town. One is
		// added only while the count is zero, so later visits add nothing; a failed add is only
		// logged.
		int currentTowntotalAmount = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, Events.InTown_SAVEINDEX);
		if (currentTowntotalAmount == 0)
		{
			if (SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, 1, Events.InTown_SAVEINDEX, false, false))
			{
				Debug.Log("ADDED VISIT TOWN!");
			}
			else
			{
				Debug.Log("FAILED TO ADD VISIT TOWN!");
			}
		}

		//Глобальная карта, Домик
		if (H_Core.DLC_TOWN)
		{
			// The shop-part button follows PartInShopManager. Both upgrade buttons show only in
			// the player's own town while TownLevel is below 3, for example at levels 0 to 2.
			ConfigPanel.Singleton.BuyShopPartButton.SetActive(PartInShopManager.Singleton.ShouldShowBuyButton());
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
		}
		else
		{
			ConfigPanel.Singleton.BuyShopPartButton.SetActive(false);
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
		}
	}

	/// <summary>
	/// Enters this town. It creates the marker, handles unpaid wages through a dialog, stops the
	/// ship, and fills the Events state through SysEnterTown. It then picks music, records the last
	/// visited town and saves. The code after the wage dialog runs as soon as the dialog is shown,
	/// so entry completes before the player answers.
	/// </summary>
	public void Enter_TOWN()
	{
		if (TownAreaMy == null)
		{
			TownAreaMy = (GameObject)Instantiate(T_Core.MySelf.TownArea, this.transform.position, H_math.ZeroAngle);
			TownAreaMy.transform.parent = this.transform;
		}
		Events.InTown = true;

		// Wage debt above 150 triggers the dialog. need_ded is a quarter of cnt_summ using integer
		// division: 10 gives 2, while 3 gives 0, which skips the dialog entirely.
		if (SavesManager.Profile.teamPay > 150)
		{
			int need_ded = Team_managment_new.cnt_summ / 4;
			if (need_ded >= 1)
			{
				string msg = string.Empty;
				msg = H_Localization.GetTextLang("Morale_esc");
				// The localized text carries the literal 777 as the placeholder for the debt
				// amount.
				msg = msg.Replace("777", SavesManager.Profile.teamPay.ToString());

				// Penalty for not paying. It lowers morale, changes faction 4's relation by -100
				// and halves the debt by integer division, so 301 becomes 150. It then removes
				// need_ded crew members.
				Action LoseTeam = () =>
				{
					NewControlling.singletone.ChangeMorale(-3, -4, -5);
					SavesManager.Fractions.ChangeFrac2Player(4, -100);

					SaveDataProfile Profile = SavesManager.Profile;
					Profile.teamPay = Profile.teamPay / 2;

					NewControlling.singletone.TeamPayment.text = Profile.teamPay.ToString();

					// Current counts of each crew item, read from save slot 0; these are the
					// counts that the removal steps below draw from.
					int Rank_1_S1 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
					int Rank_2_S1 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
					int Rank_3_S1 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);

					int Rank_1_S2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
					int Rank_2_S2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
					int Rank_3_S2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
					int Rank_4_S2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);


					int Rank_1_M2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
					int Rank_2_M2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
					int Rank_3_M2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
					int Rank_4_M2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);


					int Rank_1_R2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
					int Rank_2_R2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
					int Rank_3_R2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
					int Rank_4_R2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);


					int Rank_1_W2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 0);
					int Rank_2_W2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 0);
					int Rank_3_W2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 0);
					int Rank_4_W2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 0);
					int Rank_5_W2 = Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 0);

					int removeTruper_1 = 0;
					int removeTruper_2 = 0;
					int removeTruper_3 = 0;
					int removeTruper_4 = 0;
					int removeTruper_5 = 0;


					// Removal walks the crew types in a fixed order. Each step takes the smaller
					// of its count and what is still owed, then subtracts that from need_ded. For
					// example, with need 5, C4 holding 2 and P3 holding 4, it takes 2 from C4 and
					// 3 from P3, and no later step runs.
					if (Rank_3_M2 != 0 && need_ded != 0)
					{
						if (Rank_3_M2 > need_ded)
						{
							Rank_3_M2 = need_ded;
						}
						// The removeTruper_1..5 tallies group the removed types into five
						// notification buckets, one per A1..A5 icon. They follow the grouping used
						// in each step, not the item each count came from.
						removeTruper_4 += Rank_3_M2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, Rank_3_M2, 0);
						need_ded -= Rank_3_M2;
					}
					if (Rank_2_R2 != 0 && need_ded != 0)
					{
						if (Rank_2_R2 > need_ded)
						{
							Rank_2_R2 = need_ded;
						}
						removeTruper_3 += Rank_2_R2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, Rank_2_R2, 0);
						need_ded -= Rank_2_R2;
					}
					if (Rank_1_S2 != 0 && need_ded != 0)
					{
						if (Rank_1_S2 > need_ded)
						{
							Rank_1_S2 = need_ded;
						}
						removeTruper_2 += Rank_1_S2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, Rank_1_S2, 0);
						need_ded -= Rank_1_S2;
					}
					if (Rank_4_W2 != 0 && need_ded != 0)
					{
						if (Rank_4_W2 > need_ded)
						{
							Rank_4_W2 = need_ded;
						}
						removeTruper_4 += Rank_4_W2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, Rank_4_W2, 0);
						need_ded -= Rank_4_W2;
					}
					if (Rank_1_M2 != 0 && need_ded != 0)
					{
						if (Rank_1_M2 > need_ded)
						{
							Rank_1_M2 = need_ded;
						}
						removeTruper_2 += Rank_1_M2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, Rank_1_M2, 0);
						need_ded -= Rank_1_M2;
					}
					if (Rank_1_R2 != 0 && need_ded != 0)
					{
						if (Rank_1_R2 > need_ded)
						{
							Rank_1_R2 = need_ded;
						}
						removeTruper_2 += Rank_1_R2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, Rank_1_R2, 0);
						need_ded -= Rank_1_R2;
					}
					if (Rank_2_W2 != 0 && need_ded != 0)
					{
						if (Rank_2_W2 > need_ded)
						{
							Rank_2_W2 = need_ded;
						}
						removeTruper_2 += Rank_2_W2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, Rank_2_W2, 0);
						need_ded -= Rank_2_W2;
					}
					if (Rank_1_S1 != 0 && need_ded != 0)
					{
						if (Rank_1_S1 > need_ded)
						{
							Rank_1_S1 = need_ded;
						}
						removeTruper_1 += Rank_1_S1;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, Rank_1_S1, 0);
						need_ded -= Rank_1_S1;
					}
					if (Rank_2_S2 != 0 && need_ded != 0)
					{
						if (Rank_2_S2 > need_ded)
						{
							Rank_2_S2 = need_ded;
						}
						removeTruper_3 += Rank_2_S2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, Rank_2_S2, 0);
						need_ded -= Rank_2_S2;
					}
					if (Rank_4_S2 != 0 && need_ded != 0)
					{
						if (Rank_4_S2 > need_ded)
						{
							Rank_4_S2 = need_ded;
						}
						removeTruper_5 += Rank_4_S2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, Rank_4_S2, 0);
						need_ded -= Rank_4_S2;
					}
					if (Rank_4_R2 != 0 && need_ded != 0)
					{
						if (Rank_4_R2 > need_ded)
						{
							Rank_4_R2 = need_ded;
						}
						removeTruper_5 += Rank_4_R2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, Rank_4_R2, 0);
						need_ded -= Rank_4_R2;
					}
					if (Rank_4_M2 != 0 && need_ded != 0)
					{
						if (Rank_4_M2 > need_ded)
						{
							Rank_4_M2 = need_ded;
						}
						removeTruper_5 += Rank_4_M2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, Rank_4_M2, 0);
						need_ded -= Rank_4_M2;
					}
					if (Rank_3_W2 != 0 && need_ded != 0)
					{
						if (Rank_3_W2 > need_ded)
						{
							Rank_3_W2 = need_ded;
						}
						removeTruper_3 += Rank_3_W2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, Rank_3_W2, 0);
						need_ded -= Rank_3_W2;
					}
					if (Rank_2_S1 != 0 && need_ded != 0)
					{
						if (Rank_2_S1 > need_ded)
						{
							Rank_2_S1 = need_ded;
						}
						removeTruper_1 += Rank_2_S1;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, Rank_2_S1, 0);
						need_ded -= Rank_2_S1;
					}
					if (Rank_5_W2 != 0 && need_ded != 0)
					{
						if (Rank_5_W2 > need_ded)
						{
							Rank_5_W2 = need_ded;
						}
						removeTruper_5 += Rank_5_W2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, Rank_5_W2, 0);
						need_ded -= Rank_5_W2;
					}
					if (Rank_2_M2 != 0 && need_ded != 0)
					{
						if (Rank_2_M2 > need_ded)
						{
							Rank_2_M2 = need_ded;
						}
						removeTruper_3 += Rank_2_M2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, Rank_2_M2, 0);
						need_ded -= Rank_2_M2;
					}

					if (Rank_3_S1 != 0 && need_ded != 0)
					{
						if (Rank_3_S1 > need_ded)
						{
							Rank_3_S1 = need_ded;
						}
						removeTruper_1 += Rank_3_S1;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, Rank_3_S1, 0);
						need_ded -= Rank_3_S1;
					}
					if (Rank_3_S2 != 0 && need_ded != 0)
					{
						if (Rank_3_S2 > need_ded)
						{
							Rank_3_S2 = need_ded;
						}
						removeTruper_4 += Rank_3_S2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, Rank_3_S2, 0);
						need_ded -= Rank_3_S2;
					}
					if (Rank_3_R2 != 0 && need_ded != 0)
					{
						if (Rank_3_R2 > need_ded)
						{
							Rank_3_R2 = need_ded;
						}
						removeTruper_4 += Rank_3_R2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, Rank_3_R2, 0);
						need_ded -= Rank_3_R2;
					}
					if (Rank_1_W2 != 0 && need_ded != 0)
					{
						if (Rank_1_W2 > need_ded)
						{
							Rank_1_W2 = need_ded;
						}
						removeTruper_1 += Rank_1_W2;
						Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, Rank_1_W2, 0);
						need_ded -= Rank_1_W2;
					}

					// Only non-zero tallies produce a notification, each showing a minus count
					// next to its bucket's icon for 3.7 seconds.
					if (removeTruper_1 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A1.spriteIcon, 3.7f, false, "-" + removeTruper_1, false, true);
					}

					if (removeTruper_2 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + removeTruper_2, false, true);
					}

					if (removeTruper_3 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + removeTruper_3, false, true);
					}

					if (removeTruper_4 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + removeTruper_4, false, true);
					}

					if (removeTruper_5 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + removeTruper_5, false, true);
					}
				};

				// Pay action. If the player can cover the full debt, it is deducted, zeroed and
				// shown, and morale rises. Otherwise a no-money message appears and the same
				// penalty as ignoring is applied.
				Action f = () =>
				{
					if (SavesManager.Profile.IsEnoughPiastres(SavesManager.Profile.teamPay, false))
					{
						SavesManager.Profile.ChangePiastres(-SavesManager.Profile.teamPay, true, false);
						SavesManager.Profile.teamPay = 0;

						NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();

						NewControlling.singletone.ChangeMorale(14, 11, 8);
					}
					else
					{
						H_Message.ShowMessage("Morale_nomoney", "ok");
						LoseTeam();
					}
				};
				// The pay action and the penalty are passed alongside the pay and ignore button
				// labels.
				H_Message.ShowMessage(msg, "pay", "ignore", f, LoseTeam);
			}
		}

		NewControlling.PointTarget = false;
		NewControlling.singletone.TrackHlight.Stop();
		Debug.Log("Enter town WoRK");
		PointOnMap.ClickedTown = false;
		// The target speed is zeroed again only when no ship in the scene is an enemy.
		if (!Array.Exists(Ship.ShipsArray, s => s.IsEnemy))
		{
			NewControlling.singletone.Set_spd_Icon(0);
			T_Core.MyShip.Ship_TargetSpeed = 0f;
		}
		// Must run before lastVisitedTown is set below, since that line reads Events.Town_Event
		// filled here.
		SysEnterTown(eventLink, eventLinkEXE);
		ConfigPanel.Singleton.InTownRefreshQwests = 0.01f;

		SavesManager.Profile.tutorialFinished = true;

		//Enable town music!
		if (SavesManager.Profile.map.currentMapNumber == 3)
		{
			// Map number 3 always plays track 19.
			H_Sound_Music.playTrack(19);
		}
		else
		{
			// Range with integer bounds excludes 60, giving 0 to 59. Each band of ten picks one of
			// six tracks with equal chance; for example, 37 falls below 40 and plays track 8.
			int music_random_num = UnityEngine.Random.Range(0, 60);
			if (music_random_num < 10)
			{
				H_Sound_Music.playTrack(3);
			}
			else if (music_random_num < 20)
			{
				H_Sound_Music.playTrack(6);
			}
			else if (music_random_num < 30)
			{
				H_Sound_Music.playTrack(7);
			}
			else if (music_random_num < 40)
			{
				H_Sound_Music.playTrack(8);
			}
			else if (music_random_num < 50)
			{
				H_Sound_Music.playTrack(9);
			}
			else if (music_random_num < 60)
			{
				H_Sound_Music.playTrack(10);
			}
		}

		if (Events.InTown_serv_tabern)
		{
			// Towns with a tavern save their respawn parameters on entry.
			NewGlobalMap.singletone.SaveRespawnParameters();
		}
		SavesManager.Profile.lastVisitedTown = Events.Town_Event.ID;

		ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.TownButtonsHelpData;

		// Saves once all entry state is in place, so the stored profile includes the visit,
		// payment results and last town.
		H_Core.GLOBAL_SAVE(true, true, true, true);
	}

	private void OnDestroy()
	{
		// Sets the water scale parameter to the sum of the far and near town distances. This is
		// the same parameter Update feeds with the ship's squared distance to this town.
		SingletonMonoBehaviour<WaterWeatherController>.Instance.SetScaleParam(SingletonMonoBehaviour<WaterWeatherController>.Instance.farTownDistance + SingletonMonoBehaviour<WaterWeatherController>.Instance.nearTownDistance);
	}

	/// <summary>
	/// Runs each frame. It handles map interaction, water scaling and the periodic distance check.
	/// While the global map is open or the player is a tournament spectator, nothing past the map
	/// block runs.
	/// </summary>
	private void Update()
	{
		if (NewGlobalMap.MapShowed)
		{
			// Moving the map cancels both entry permission and the asked state. An open, still map
			// only re-arms the prompt.
			if (NewGlobalMap.AnyMapMovement)
			{
				AllowEnter = false;
				AskOnce = false;
			}
			else
			{
				AskOnce = false;
			}
		}

		if (H_Network.TournamentSpectator || NewGlobalMap.MapShowed) { return; }

		// The water scale follows the ship's squared distance to this town whenever the black
		// screen is hidden or only peeking.
		if (!H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek)
		{
			SingletonMonoBehaviour<WaterWeatherController>.Instance.SetScaleParam((T_Core.MyShip.transform.position - this.transform.position).sqrMagnitude);
		}

		// A fully shown black screen stops the distance check, so no entry or exit can occur
		// during it.
		if (H_blackScreen.singletone.gameObject.activeSelf && !H_blackScreen.ShowingPeek) { return; }

		//INTOWN DETECTOR
		timer += Time.fixedDeltaTime;
		if (timer > 1f)
		{
			timer = 0f;

			float distance = (T_Core.MyShip.transform.position - this.transform.position).sqrMagnitude;
			// The limit is compared with a squared distance, so the real radius is the square root
			// of 35, about 5.9 units.
			const float maxDistance = 35f;
			bool isShipInBounds = distance < maxDistance;

			//IF BE OUT BOUNDS
			if (!isShipInBounds)
			{
				// Leaving the radius clears permission and the asked state, so the next approach
				// prompts again.
				AllowEnter = false;
				AskOnce = false;

				if (TownAreaMy == null)
				{
					TownAreaMy = (GameObject)Instantiate(T_Core.MySelf.TownArea, this.transform.position, H_math.ZeroAngle);
					TownAreaMy.transform.parent = this.transform;
				}

				//ВЫШЕЛ ИЗ ПРЕДЕЛОВ ГОРОДА
				if (Events.InTown)
				{
					// An active back button means a town panel is open; Call_BACK closes it before
					// the town state is cleared.
					if (ConfigPanel.Singleton.BackBtn.activeSelf)
					{
						ConfigPanel.Singleton.Call_BACK();
					}

					Events.Town_Event = null;
					Events.Town_EXE = -1;
					Events.InTown = false;
					Events.InTown_serv_repair = false;
					Events.InTown_serv_reconfig = false;
					Events.InTown_serv_storage = false;
					Events.InTown_serv_market = false;
					// The offer factor returns to the neutral 1 and the save index to -1 while
					// outside a town.
					Events.InTown_serv_OFFER = 1f;
					Events.InTown_SAVEINDEX = -1;
					Events.InTown_serv_tabern = false;
					//Глобальная карта, Домик
					if (H_Core.DLC_TOWN)
					{
						ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
						ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
					}
					AccumDmgRefresh.Play_Discover_Music();
					ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
					// Saves immediately after leaving, so the stored profile no longer says the
					// player is in town.
					H_Core.GLOBAL_SAVE(true, true, true, true);
				}
			}

			//если корабль внутри границ и мы не в городе
			if (isShipInBounds)
			{
				// Once Enter_TOWN sets Events.InTown, later checks inside the radius skip this
				// block until the ship leaves.
				if (!Events.InTown)
				{
					// Waits while any message window is open, so the entry prompt never stacks on
					// another dialog.
					if (!H_Message.singletone.MsgWin.activeSelf)
					{
						int townFraction = eventLink.SCR[eventLinkEXE].param_int[1];

						// Entry is free for negative faction values or faction 1. Otherwise the
						// player's standing with that faction must reach AdvCnfg.Frac_town_access,
						// and that is the only point where the lookup by faction index happens.
						if (townFraction < 0 || townFraction == 1 || SavesManager.Fractions.fractionToPlayer[townFraction].Get() >= AdvCnfg.Frac_town_access)
						{
							AllowEnter = true;
						}
						if (!AskOnce)
						{
							NewControlling.PointTarget = false;
							NewControlling.singletone.TrackHlight.Stop();
							if (!AllowEnter)
							{
								// The refusal dialog's ok opens a second dialog offering entry for
								// AdvCnfg.PortEnterPrice. Paying deducts the fee, sets permission
								// and enters; cancelling leaves AskOnce set, so no new prompt
								// appears until the ship leaves or the map moves.
								Action GiveUp = () =>
								{

									Action pay = () =>
									{
										// The fee is deducted only after IsEnoughPiastres confirms
										// the balance; otherwise nothing happens and the ship
										// stays outside.
										if (SavesManager.Profile.IsEnoughPiastres(AdvCnfg.PortEnterPrice, true))
										{
											SavesManager.Profile.ChangePiastres(-AdvCnfg.PortEnterPrice, true, false);
											AllowEnter = true;
											Enter_TOWN();
										}
									};

									string payMessage = H_Localization.GetTextLang("pay_to_enter");
									payMessage = payMessage.Replace("777", AdvCnfg.PortEnterPrice.ToString());
									H_Message.ShowMessage(payMessage, "pay", "cancel", pay);
								};

								H_Message.ShowMessage("cant_enter_town", "ok", GiveUp);

								AskOnce = true;
							}
							else
							{
								Enter_TOWN();
								AskOnce = true;
							}
						}
					}
				}

				//INSTANTIATE TOWN MARKER
				if (TownAreaMy == null)
				{
					// The marker is recreated inside the radius too, covering the case where it is
					// missing while the ship stays near.
					TownAreaMy = (GameObject)Instantiate(T_Core.MySelf.TownArea, this.transform.position, H_math.ZeroAngle);
					TownAreaMy.transform.parent = this.transform;
				}
			}
		}
	}
}
