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

	private Vector3 fracSpecializationPos;

	public Slider Artef_energy;

	public Text Bank_output;

	private int fraction = -1;

	private static readonly Vector2 fracTextBigSize = new Vector2(1600f, 270f);

	private static readonly Vector2 fracTextSmallSize = new Vector2(700f, 270f);

	private static Vector3 fracTextStartPos = new Vector3(-243.4f, 67.4f, 0f);

	public RectTransform Fraction_spec_panel;

	public GameObject[] Fraction_spec_button;

	public GameObject OrdenDLC;

	public void InitForFreeVersion()
	{
	}

	public void Run_QWEST(int Number)
	{
		string text = "Frac_" + fraction + "_" + (Number + 1);
		if (SavesManager.Profile.map.currentMapNumber == 3)
		{
			text = "DLC" + text;
		}
		else if (OurTownScript.Singleton.InOurTown())
		{
			text = "DLC_Town_Quest_" + (Number + 1);
		}
		else if (fraction == -2)
		{
			text = "t_quest_" + (Number + 1);
		}
		bool flag = false;
		Events singleton = Events.Singletone;
		for (int i = 0; i < singleton.NewEventsList.Count; i++)
		{
			if (singleton.NewEventsList[i].ID == text)
			{
				MyWindow.SetActive(false);
				if (PirateAnimation.singletone != null)
				{
					PirateAnimation.singletone.gameObject.SetActive(true);
					H_camera.ChangeCamera("CameraNPC");
				}
				singleton.NewEventsList[i].ENABLE.Set(1);
				singleton.NewEventsList[i].EXE.Set(0);
				singleton.NewEventsList[i].debug_EXE = 0;
				singleton.NEW_DisablingEnablingEventsPoint(singleton.NewEventsList[i], false, true, string.Empty, string.Empty);
				flag = true;
				break;
			}
		}
		if (flag)
		{
			qwests_buttons[Number].interactable = false;
			qwests_available[Number].text = H_Localization.GetTextLang("Taken", string.Empty);
			ConfigPanel.Singleton.CountAvailableQwests();
		}
		else
		{
			H_Message.ShowMessage("No such qwest in events list:\n" + text, "ok");
		}
	}

	public void CALL_SPEC(int func)
	{
		SaveDataProfile profile = SavesManager.Profile;
		if (func == 0)
		{
			if (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() * 0.7f)
			{
				T_Core.MyShip.case_HP.Set(Mathf.RoundToInt((float)T_Core.MyShip.Max_HP_case.Get() * 0.7f));
			}
			if (T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.7f)
			{
				T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt((float)T_Core.MyShip.Max_HP_parus.Get() * 0.7f));
			}
			SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
			SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
			ConfigPanel.CalculateShipParametrs(true, true);
			Services_Repair.singletone.ProgerssbarChanging();
			int num = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, 0);
			num += SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, Events.Town_Event.SaveIndex);
			int num2 = 200 - num;
			if (num2 != 0)
			{
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_pirates), 5f, false, "+" + num2 + " ", false, false, true, -1, false);
				SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, num2, 0, false, false);
			}
			InGameEventManager.SendEvent(InGameEvents.OnFracPiratePerkClicked);
		}
		else if (func == 1)
		{
			int towarCountUNIVERSAL = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
			int towarCountUNIVERSAL2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
			int towarCountUNIVERSAL3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
			int towarCountUNIVERSAL4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
			int towarCountUNIVERSAL5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
			int towarCountUNIVERSAL6 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
			int towarCountUNIVERSAL7 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
			int towarCountUNIVERSAL8 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
			int towarCountUNIVERSAL9 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
			int towarCountUNIVERSAL10 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
			int towarCountUNIVERSAL11 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
			int towarCountUNIVERSAL12 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);
			int num3 = towarCountUNIVERSAL + towarCountUNIVERSAL2 + towarCountUNIVERSAL3 + towarCountUNIVERSAL4 + towarCountUNIVERSAL5 + towarCountUNIVERSAL6 + towarCountUNIVERSAL7 + towarCountUNIVERSAL8 + towarCountUNIVERSAL9 + towarCountUNIVERSAL10 + towarCountUNIVERSAL11 + towarCountUNIVERSAL12;
			if (num3 < 12)
			{
				H_Message.ShowMessage("no_xp_team", "ok");
			}
			else
			{
				int num4 = 0;
				int num5 = 0;
				int num6 = 0;
				int num7 = 0;
				int num8 = 9;
				if (towarCountUNIVERSAL4 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL4 > num8)
					{
						towarCountUNIVERSAL4 = num8;
					}
					num7 += towarCountUNIVERSAL4;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, towarCountUNIVERSAL4, 0);
					num8 -= towarCountUNIVERSAL4;
				}
				if (towarCountUNIVERSAL8 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL8 > num8)
					{
						towarCountUNIVERSAL8 = num8;
					}
					num7 += towarCountUNIVERSAL8;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, towarCountUNIVERSAL8, 0);
					num8 -= towarCountUNIVERSAL8;
				}
				if (towarCountUNIVERSAL12 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL12 > num8)
					{
						towarCountUNIVERSAL12 = num8;
					}
					num7 += towarCountUNIVERSAL12;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, towarCountUNIVERSAL12, 0);
					num8 -= towarCountUNIVERSAL12;
				}
				if (towarCountUNIVERSAL3 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL3 > num8)
					{
						towarCountUNIVERSAL3 = num8;
					}
					num6 += towarCountUNIVERSAL3;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, towarCountUNIVERSAL3, 0);
					num8 -= towarCountUNIVERSAL3;
				}
				if (towarCountUNIVERSAL7 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL7 > num8)
					{
						towarCountUNIVERSAL7 = num8;
					}
					num6 += towarCountUNIVERSAL7;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, towarCountUNIVERSAL7, 0);
					num8 -= towarCountUNIVERSAL7;
				}
				if (towarCountUNIVERSAL11 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL11 > num8)
					{
						towarCountUNIVERSAL11 = num8;
					}
					num6 += towarCountUNIVERSAL11;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, towarCountUNIVERSAL11, 0);
					num8 -= towarCountUNIVERSAL11;
				}
				if (towarCountUNIVERSAL2 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL2 > num8)
					{
						towarCountUNIVERSAL2 = num8;
					}
					num5 += towarCountUNIVERSAL2;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, towarCountUNIVERSAL2, 0);
					num8 -= towarCountUNIVERSAL2;
				}
				if (towarCountUNIVERSAL6 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL6 > num8)
					{
						towarCountUNIVERSAL6 = num8;
					}
					num5 += towarCountUNIVERSAL6;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, towarCountUNIVERSAL6, 0);
					num8 -= towarCountUNIVERSAL6;
				}
				if (towarCountUNIVERSAL10 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL10 > num8)
					{
						towarCountUNIVERSAL10 = num8;
					}
					num5 += towarCountUNIVERSAL10;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, towarCountUNIVERSAL10, 0);
					num8 -= towarCountUNIVERSAL10;
				}
				if (towarCountUNIVERSAL != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL > num8)
					{
						towarCountUNIVERSAL = num8;
					}
					num4 += towarCountUNIVERSAL;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, towarCountUNIVERSAL, 0);
					num8 -= towarCountUNIVERSAL;
				}
				if (towarCountUNIVERSAL5 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL5 > num8)
					{
						towarCountUNIVERSAL5 = num8;
					}
					num4 += towarCountUNIVERSAL5;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, towarCountUNIVERSAL5, 0);
					num8 -= towarCountUNIVERSAL5;
				}
				if (towarCountUNIVERSAL9 != 0 && num8 != 0)
				{
					if (towarCountUNIVERSAL9 > num8)
					{
						towarCountUNIVERSAL9 = num8;
					}
					num4 += towarCountUNIVERSAL9;
					profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, towarCountUNIVERSAL9, 0);
					num8 -= towarCountUNIVERSAL9;
				}
				if (num4 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + num4, false, true, false, -1, false);
				}
				if (num5 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + num5, false, true, false, -1, false);
				}
				if (num6 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + num6, false, true, false, -1, false);
				}
				if (num7 > 0)
				{
					H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + num7, false, true, false, -1, false);
				}
				if (UnityEngine.Random.Range(1, 100) <= 10)
				{
					H_Message.ShowMessage("found_something", "ok");
					Tovar tovar = null;
					for (int tries = 0; tries < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; tries++)
					{
						int index = UnityEngine.Random.Range(0, ConfigPanel.Singleton.TowarListLoad.Tovars.Count - 1);
						Tovar tovar2 = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
						if (tovar2._Type == AWE_global.SlotType.Artefact)
						{
							tovar = tovar2;
							break;
						}
					}
					if (tovar != null)
					{
						profile.AddTovarUNIVERSAL(tovar._SysIndex, 1, 0, false, false);
						H_Notify.AddNotify(tovar.spriteIcon, 7f, false, "+1", false, false, true, -1, false);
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
			SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
			Artef_energy.value = 1f;
			NewControlling.singletone.CheckArtefactEnabing();
		}
		else if (func == 3)
		{
			int num9 = 0;
			int towarCountUNIVERSAL13 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
			if (towarCountUNIVERSAL13 > 0)
			{
				num9 += towarCountUNIVERSAL13;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, towarCountUNIVERSAL13, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, towarCountUNIVERSAL13, 0, false, true);
			}
			towarCountUNIVERSAL13 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
			if (towarCountUNIVERSAL13 > 0)
			{
				num9 += towarCountUNIVERSAL13;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, towarCountUNIVERSAL13, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, towarCountUNIVERSAL13, 0, false, true);
			}
			towarCountUNIVERSAL13 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
			if (towarCountUNIVERSAL13 > 0)
			{
				num9 += towarCountUNIVERSAL13;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, towarCountUNIVERSAL13, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, towarCountUNIVERSAL13, 0, false, true);
			}
			towarCountUNIVERSAL13 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
			if (towarCountUNIVERSAL13 > 0)
			{
				num9 += towarCountUNIVERSAL13;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, towarCountUNIVERSAL13, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, towarCountUNIVERSAL13, 0, false, true);
			}
			towarCountUNIVERSAL13 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
			if (towarCountUNIVERSAL13 > 0)
			{
				num9 += towarCountUNIVERSAL13;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, towarCountUNIVERSAL13, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, towarCountUNIVERSAL13, 0, false, true);
			}
			towarCountUNIVERSAL13 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
			if (towarCountUNIVERSAL13 > 0)
			{
				num9 += towarCountUNIVERSAL13;
				profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, towarCountUNIVERSAL13, 0);
				profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, towarCountUNIVERSAL13, 0, false, true);
			}
			if (num9 == 0)
			{
				H_Message.ShowMessage("no_slabak", "ok");
			}
			else
			{
				H_Notify.AddNotify(Team_managment_new.singletone.team_case[2].sprite, 3f, false, "+" + num9, false, false, true, -1, false);
				Team_managment_new.singletone.Refresh();
			}
		}
		else if (func == 5)
		{
			int num10 = (int)SavesManager.Profile.piastresAmount;
			if (num10 > 1000)
			{
				num10 = 1000;
			}
			if ((int)(SavesManager.Profile.depositAmount + num10) > 15000)
			{
				num10 = (int)((int_z)15000 - SavesManager.Profile.depositAmount);
			}
			if (num10 != 0)
			{
				SavesManager.Profile.ChangePiastres(-num10, false, false);
				SavesManager.Profile.depositAmount += num10;
				Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
			}
		}
		else if (func == 55)
		{
			int num11 = (int)SavesManager.Profile.depositAmount;
			if (num11 > 1000)
			{
				num11 = 1000;
			}
			SavesManager.Profile.ChangePiastres(num11, false, false);
			SavesManager.Profile.depositAmount -= num11;
			Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
		}
		else if (func == 6)
		{
			int num12 = profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, 0);
			num12 += profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, Events.Town_Event.SaveIndex);
			int num13 = 30 - num12;
			if (num13 > 0)
			{
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_dominion), 5f, false, "+" + num13 + " ", false, false, true, -1, false);
				profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, num13, 0, false, false);
			}
		}
		else if (func == 7)
		{
			int num14 = -1;
			while (true)
			{
				num14 = UnityEngine.Random.Range(0, SavesManager.Fractions.count);
				if (num14 != 1 && num14 != 7 && num14 != 9 && SavesManager.Fractions.fractionToPlayer[num14].Get() < 950)
				{
					break;
				}
				bool flag = true;
				for (int i = 0; i < SavesManager.Fractions.count; i++)
				{
					if (i != 1 && i != 7 && i != 9 && SavesManager.Fractions.fractionToPlayer[i].Get() < 950)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					num14 = -1;
					break;
				}
			}
			if (num14 != -1 && profile.IsEnoughPiastres(500, true))
			{
				profile.fractions.ChangeFrac2Player(num14, UnityEngine.Random.Range(15, 75));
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
			for (int num15 = 1; num15 <= 5; num15++)
			{
				int num16 = 0;
				int num17 = -1;
				switch (num15)
				{
				case 1:
					num17 = TowarListLoad.TEAM_rank_Wund1._SysIndex;
					break;
				case 2:
					num17 = TowarListLoad.TEAM_rank_Wund2._SysIndex;
					break;
				case 3:
					num17 = TowarListLoad.TEAM_rank_Wund3._SysIndex;
					break;
				case 4:
					num17 = TowarListLoad.TEAM_rank_Wund4._SysIndex;
					break;
				case 5:
					num17 = TowarListLoad.TEAM_rank_Wund5._SysIndex;
					break;
				}
				if (num17 != -1)
				{
					num16 = profile.GetTowarCountUNIVERSAL(num17, 0);
				}
				if (num16 == 0)
				{
					continue;
				}
				Tovar tovar3 = null;
				bool flag2 = false;
				bool flag3 = true;
				bool flag4 = false;
				float num18 = 1000f;
				int towarCountTypeUNIVERSAL = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
				if (ConfigPanel.Efective_Parus < num18 && ConfigPanel.Efective_Parus >= 0.01f)
				{
					num18 = ConfigPanel.Efective_Parus;
				}
				if (ConfigPanel.Efective_Case < num18 && ConfigPanel.Efective_Case >= 0.01f)
				{
					num18 = ConfigPanel.Efective_Case;
				}
				if (towarCountTypeUNIVERSAL < 5 && towarCountTypeUNIVERSAL >= 1)
				{
					num18 = 70f;
				}
				if (ConfigPanel.Efective_Parus == num18)
				{
					flag4 = true;
					flag3 = false;
					flag2 = false;
				}
				else if (ConfigPanel.Efective_Case == num18)
				{
					flag4 = false;
					flag3 = true;
					flag2 = false;
				}
				else if (num18 == 70f)
				{
					flag4 = false;
					flag3 = false;
					flag2 = true;
				}
				if (flag2)
				{
					if (num15 == 1)
					{
						tovar3 = TowarListLoad.TEAM_rank_A1;
					}
					if (num15 == 2)
					{
						tovar3 = TowarListLoad.TEAM_rank_A2;
					}
					if (num15 == 3)
					{
						tovar3 = TowarListLoad.TEAM_rank_A3;
					}
					if (num15 == 4)
					{
						tovar3 = TowarListLoad.TEAM_rank_A4;
					}
					if (num15 == 5)
					{
						tovar3 = TowarListLoad.TEAM_rank_A5;
					}
				}
				else if (flag4)
				{
					if (num15 == 1)
					{
						tovar3 = TowarListLoad.TEAM_rank_P1;
					}
					if (num15 == 2)
					{
						tovar3 = TowarListLoad.TEAM_rank_P2;
					}
					if (num15 == 3)
					{
						tovar3 = TowarListLoad.TEAM_rank_P3;
					}
					if (num15 == 4)
					{
						tovar3 = TowarListLoad.TEAM_rank_P4;
					}
					if (num15 == 5)
					{
						tovar3 = TowarListLoad.TEAM_rank_P5;
					}
				}
				else if (flag3)
				{
					if (num15 == 1)
					{
						tovar3 = TowarListLoad.TEAM_rank_C1;
					}
					if (num15 == 2)
					{
						tovar3 = TowarListLoad.TEAM_rank_C2;
					}
					if (num15 == 3)
					{
						tovar3 = TowarListLoad.TEAM_rank_C3;
					}
					if (num15 == 4)
					{
						tovar3 = TowarListLoad.TEAM_rank_C4;
					}
					if (num15 == 5)
					{
						tovar3 = TowarListLoad.TEAM_rank_C5;
					}
				}
				if (tovar3 != null)
				{
					count++;
					profile.AddTovarUNIVERSAL(tovar3._SysIndex, num16, 0, false, false);
					profile.DecTowarUNIVERSAL(num17, num16, 0);
					H_Notify.AddNotify(tovar3.spriteIcon, 3.7f, false, "+" + num16, false, false, true, -1, false);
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

	public void CallWindow()
	{
		ConfigPanel singleton = ConfigPanel.Singleton;
		SaveDataProfile profile = SavesManager.Profile;
		Journal singletone = Journal.singletone;
		if (H_Network.TournamentMode)
		{
			H_Message.ShowMessage("Exit_tournament_to_qwest", "ok");
		}
		else if (Events.Town_Event != null && NEW_UI_aditional.singletne.UI_town.activeSelf)
		{
			if (!MyWindow.activeSelf)
			{
				singleton.EnterSubWindow();
				singleton.SelectorCONFIG.SetActive(true);
				singleton.SelectorCONFIG.transform.position = singleton.buttonsCONFIG[2].transform.position;
				Artef_energy.value = (float)profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax;
				Bank_output.text = profile.depositAmount.Get().ToString();
				fraction = Events.InTownFortFraction;
				for (int i = 0; i < SavesManager.Fractions.count; i++)
				{
					if (Fraction_spec_button[i] != null)
					{
						Fraction_spec_button[i].SetActive(i == fraction && SavesManager.Profile.map.currentMapNumber != 3);
					}
				}
				OrdenDLC.SetActive(SavesManager.Profile.map.currentMapNumber == 3);
				singletone.Status_Refresh();
				fracSpecializationPos = Frac_specialization.gameObject.GetComponent<RectTransform>().position;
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
					UnityEngine.Color col_ALAY = UnityEngine.Color.white;
					if (fraction < 0 || fraction >= SavesManager.Fractions.fractionToPlayer.Length)
					{
						throw new Exception("Faction is out of range: fraction=" + fraction + ", array.length=" + SavesManager.Fractions.fractionToPlayer.Length);
					}
					int num = SavesManager.Fractions.fractionToPlayer[fraction].Get();
					if (num < -750)
					{
						col_ALAY = singletone.Col_WARS;
					}
					else if (num < -250)
					{
						col_ALAY = singletone.Col_ENEM;
					}
					else if (num < 0)
					{
						col_ALAY = singletone.Col_NEUT;
					}
					else if (num < 500)
					{
						col_ALAY = singletone.Col_FRND;
					}
					else
					{
						col_ALAY = singletone.Col_ALAY;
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
					FlagOnTop.sprite = singletone.Status_Flags[fraction].sprite;
					if (num < -750)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate1", string.Empty);
					}
					else if (num < -500)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate2", string.Empty);
					}
					else if (num < -250)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate3", string.Empty);
					}
					else if (num < 0)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate4", string.Empty);
					}
					else if (num < 250)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate5", string.Empty);
					}
					else if (num < 500)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate6", string.Empty);
					}
					else if (num < 750)
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate7", string.Empty);
					}
					else
					{
						ReputatoionText.text = H_Localization.GetTextLang("frac_rate8", string.Empty);
					}
					for (int j = 0; j < qwests_buttons.Length; j++)
					{
						qwests_buttons[j].gameObject.SetActive(fraction != 1);
					}
					if (num > 0)
					{
						ReputatoionPoints.text = "+" + num;
					}
					else
					{
						ReputatoionPoints.text = num.ToString();
					}
					ReputatoionBar.value = num;
					ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = col_ALAY;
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
						bool flag = false;
						string text = "Frac_" + fraction + "_" + (k + 1);
						if (SavesManager.Profile.map.currentMapNumber == 3)
						{
							text = "DLC" + text;
						}
						else if (OurTownScript.Singleton.InOurTown())
						{
							text = "DLC_Town_Quest_" + (k + 1);
						}
						string text2 = text + "_culldown";
						if (SavesManager.Profile.map.currentMapNumber == 3)
						{
							text2 = "Drac_" + fraction + "_" + (k + 1) + "_culldown";
						}
						int num2 = -1;
						foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
						{
							if (newEvents.ID == text && newEvents.ENABLE.Get() == 1)
							{
								flag = true;
								break;
							}
						}
						foreach (NewEvent newEvents2 in Events.Singletone.NewEventsList)
						{
							if (newEvents2.ID == text2 && newEvents2.ENABLE.Get() == 1)
							{
								flag = true;
								num2 = newEvents2.DaysTo_Block.Get();
								break;
							}
						}
						if (flag)
						{
							qwests_buttons[k].interactable = false;
							qwests_available[k].text = H_Localization.GetTextLang("Taken", string.Empty);
							if (num2 >= 1)
							{
								string text3 = H_Localization.GetTextLang("BecomeIn", string.Empty);
								text3 = text3.Replace("#", "\n");
								text3 = text3.Replace("7", num2.ToString());
								qwests_available[k].text = text3;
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
				singleton.Call_BACK();
			}
		}
		else
		{
			H_Message.ShowMessage("InTownElseJourn", "ok");
		}
	}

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
			string LOCAL_KEY_ID;
			string LOCAL_KEY_ID_2 = null;
			string text;
			string text2 = (j + 1).ToString();
			if (isOurTown)
			{
				LOCAL_KEY_ID = "DLC_Town_Quest_" + text2;
				text = LOCAL_KEY_ID + "_cooldown";
			}
			else
			{
				LOCAL_KEY_ID = "t_quest_" + text2;
				text = LOCAL_KEY_ID + "_cooldown";
				if (j > 0)
				{
					LOCAL_KEY_ID_2 = "t_quest_" + j;
				}
			}
			qwests_titles[j].text = H_Localization.GetTextLang(LOCAL_KEY_ID, string.Empty);
			bool flag = true;
			if (isOurTown)
			{
				if (j <= 2)
				{
					flag = true;
				}
				else if (j <= 5)
				{
					flag = SavesManager.Profile.town.TownLevel > 0;
				}
				else if (j <= 7)
				{
					flag = SavesManager.Profile.town.TownLevel > 1;
				}
				else if (j <= 9)
				{
					flag = SavesManager.Profile.town.TownLevel > 2;
				}
			}
			else
			{
				flag = true;
			}
			bool flag2 = false;
			bool flag3 = false;
			int num = -1;
			foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
			{
				if (newEvents.ID == LOCAL_KEY_ID && newEvents.ENABLE.Get() == 1)
				{
					flag3 = true;
					break;
				}
			}
			foreach (NewEvent newEvents2 in Events.Singletone.NewEventsList)
			{
				if (newEvents2.ID == text && newEvents2.ENABLE.Get() == 1)
				{
					flag3 = true;
					num = newEvents2.DaysTo_Block.Get();
					break;
				}
			}
			if (!cheatUnlockAcademyQuests && !isOurTown && j > 0 && !flag3)
			{
				foreach (NewEvent newEvents3 in Events.Singletone.NewEventsList)
				{
					if (newEvents3.ID == LOCAL_KEY_ID_2 && !IsTutorialQuestIsAvailable(newEvents3))
					{
						flag3 = true;
						flag2 = true;
						break;
					}
				}
			}
			if (flag3)
			{
				qwests_buttons[j].interactable = false;
				qwests_available[j].text = H_Localization.GetTextLang("Taken", string.Empty);
				if (num >= 1)
				{
					string text3 = H_Localization.GetTextLang("BecomeIn", string.Empty);
					text3 = text3.Replace("#", "\n");
					text3 = text3.Replace("7", num.ToString());
					qwests_available[j].text = text3;
				}
				else if (flag2)
				{
					qwests_available[j].text = H_Localization.GetTextLang("t_required_prev_quest", string.Empty);
				}
			}
			else
			{
				qwests_buttons[j].interactable = flag;
				if (flag)
				{
					qwests_available[j].text = H_Localization.GetTextLang("Available", string.Empty);
				}
				else if (isOurTown)
				{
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
		NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(false);
		Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextSmallSize;
		Frac_specialization.gameObject.transform.position = fracSpecializationPos;
		Frac_specialization.alignment = TextAnchor.MiddleRight;
		H_Localization.LanguageChanged -= OnLanguageChanged;
	}

	private void OnEnable()
	{
		fracTextStartPos = Frac_specialization.gameObject.transform.position;
		H_Localization.LanguageChanged += OnLanguageChanged;
	}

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
			int num = SavesManager.Fractions.fractionToPlayer[fraction].Get();
			if (num < -750)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate1", string.Empty);
			}
			else if (num < -500)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate2", string.Empty);
			}
			else if (num < -250)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate3", string.Empty);
			}
			else if (num < 0)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate4", string.Empty);
			}
			else if (num < 250)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate5", string.Empty);
			}
			else if (num < 500)
			{
				ReputatoionText.text = H_Localization.GetTextLang("frac_rate6", string.Empty);
			}
			else if (num < 750)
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
			string text = "Frac_" + fraction + "_" + (i + 1);
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				text = "DLC" + text;
			}
			if (OurTownScript.Singleton.InOurTown())
			{
				text = "DLC_Town_Quest_" + (i + 1);
			}
			string text2 = text + "_culldown";
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				text2 = "Drac_" + fraction + "_" + (i + 1) + "_culldown";
			}
			if (OurTownScript.Singleton.InOurTown())
			{
				text2 = text + "_cooldown";
			}
			bool flag = false;
			int num2 = -1;
			for (int j = 0; j < Events.Singletone.NewEventsList.Count; j++)
			{
				if (Events.Singletone.NewEventsList[j].ID == text && Events.Singletone.NewEventsList[j].ENABLE.Get() == 1)
				{
					flag = true;
					break;
				}
			}
			for (int k = 0; k < Events.Singletone.NewEventsList.Count; k++)
			{
				if (Events.Singletone.NewEventsList[k].ID == text2 && Events.Singletone.NewEventsList[k].ENABLE.Get() == 1)
				{
					flag = true;
					num2 = Events.Singletone.NewEventsList[k].DaysTo_Block.Get();
					break;
				}
			}
			if (flag)
			{
				qwests_buttons[i].interactable = false;
				qwests_available[i].text = H_Localization.GetTextLang("Taken", string.Empty);
				if (num2 >= 1)
				{
					string text3 = H_Localization.GetTextLang("BecomeIn", string.Empty);
					text3 = text3.Replace("#", "\n");
					text3 = text3.Replace("7", num2.ToString());
					qwests_available[i].text = text3;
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
			MyWindow.SetActive(true);
		}
	}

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

	private bool IsTutorialQuestIsAvailable(NewEvent event_prev)
	{
		CMD gUIDCMD = GetQuestCMD(event_prev);
		if (gUIDCMD != null)
		{
			return gUIDCMD.param_int_save.Get() > -1;
		}
		return false;
	}
}
