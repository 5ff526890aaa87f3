/*
 * Runs the game's scripted events. Each NewEvent holds a command list (SCR) and a cursor (EXE),
 * and NEW_DisablingEnablingEventsPoint walks every enabled event from its cursor, sending
 * condition commands to PassIF, action commands to Do_it and waiting commands to CheckWait.
 * CheckWait shows windows, refreshes map markers and starts landings; for a sea fight it either
 * spawns the enemy at once or offers the fight on one of three sliding fight bars, which Update
 * animates. A multi-phase sea battle runs as a small step machine (the mtsf and mtsb methods),
 * driven from Update through initEventThis and mtsfStarted. Button delegates and Update's escape
 * check report results back by setting Answer_FORVARD or Answer_BACK, or by moving EXE, and then
 * calling the walker again; static fields such as ShowText_Event, Town_Event, InTown and
 * FightBAR_cnt carry state between these paths.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using AWE_global;

/// <summary>
/// Single scene instance, reached through Singletone, which Awake sets. NewEventsList dereferences
/// the loaded asset, so it can only be read after ResetEvents has run, which Start does.
/// </summary>
public class Events : MonoBehaviour
{
	public const float mobileDecreaseParamsTime = 1800f;

	/// <summary>
	/// Asset that holds the event list. ResetEvents loads it from Resources, and it is unloaded
	/// again on each reload and on quit.
	/// </summary>
	private EventsScriptableObject eventsScrObj;

	/// <summary>
	/// Enemy and ally colour sets that SetFightBarColor applies to the three fill images of a bar.
	/// CheckWait also compares a bar's first fill colour with skipAllay1 when it picks the bar
	/// icon.
	/// </summary>
	public Color skipEnem1;

	public Color skipEnem2;

	public Color skipEnem3;

	public Color skipAllay1;

	public Color skipAllay2;

	public Color skipAllay3;

	/// <summary>
	/// Update's escape state. At 1 it turns to 2 once a nearest enemy is found. At 2 it waits until
	/// no enemy is found, then resumes the pending event and falls back to 0. A defeated player
	/// ship forces it to 0.
	/// </summary>
	public static int RequestEscape;
	/// <summary>
	/// Number of fight bars shown or still sliding in. CheckWait sets it to the shown count plus
	/// the new bar, Update lowers it as bars finish sliding out, and DisableAllFightBars sets it to
	/// zero.
	/// </summary>
	public static int FightBAR_cnt;
	public Image FightBAR_shadow;
	/// <summary>
	/// Current alpha of the black shadow behind the bars. It fades toward 0.7 while bars are
	/// counted on the map, and toward 0 otherwise.
	/// </summary>
	public static float FightBAR_shadowAlpha;
	/// <summary>
	/// Per-slot data for the three fight bars. Slot i of every FightBAR_* array, of FightBar_event
	/// and of FightBarEXE describes the same bar, so each array needs at least three entries.
	/// </summary>
	public GameObject[] FightBAR;
	public RectTransform[] FightBAR_rect;
	public Image[] FightBAR_skip1;
	/// <summary>
	/// Per slot, 1 / param_int[1] of the fight command, or 0 when that value is not positive. A bar
	/// offers the auto button only when this is above 0.
	/// </summary>
	public float[] FightBAR_skipSpeed;
	/// <summary>
	/// Per-slot value that Update maps to a fill amount of 0.14 + value * 0.7. The value 1 set when
	/// a bar opens therefore targets a fill of 0.84.
	/// </summary>
	public float[] FightBAR_skipValue;
	public Image[] FightBAR_skip2;
	public Image[] FightBAR_skip3;
	/// <summary>
	/// Per-slot actions for each bar's main button and auto button. CheckWait replaces them
	/// whenever it fills a slot, and FightBarAct and FightBarActAuto invoke them by slot index.
	/// </summary>
	public H_Core.H_delegate[] FightBAR_Delegate = new H_Core.H_delegate[3];
	public H_Core.H_delegate[] FightBAR_DelegateAuto = new H_Core.H_delegate[3];
	public GameObject[] FightBAR_auto;
	public Image[] FightBAR_f1;
	public Text[] FightBAR_title;
	public Image[] FightBAR_f2;
	public Image[] FightBAR_icon;
	/// <summary>
	/// Command index (ex) that the bar in each slot was made from. UpdateAllFightBarsColor reads it
	/// back.
	/// </summary>
	public int[] FightBarEXE;
	/// <summary>
	/// Event whose fight is under way. When the escape check finds no enemy left, Update marks this
	/// event answered, walks it again and then clears it.
	/// </summary>
	public static NewEvent FightBarEventCurrent;
	/// <summary>
	/// Vertical slide of each bar. A bar starts at -145, below the screen, and targets 50 when
	/// shown. A target below 0 makes Update deactivate the bar once it passes -143.
	/// </summary>
	public float[] FightBAR_appearCURR;
	public float[] FightBAR_appearTARG;
	/// <summary>
	/// Horizontal offset of each bar. It moves in steps of 103 as bars are added or removed.
	/// </summary>
	public float[] FightBAR_slide_CURR;
	public float[] FightBAR_slide_TARG;
	/// <summary>
	/// Event shown in each bar slot, allocated with three entries in Awake. CheckWait compares it
	/// with the current event so the same fight is not put on a second bar.
	/// </summary>
	public NewEvent[] FightBar_event { get; private set; }
	public bool[] init_as_quest;
	public bool[] init_as_questChangeTeam;
	public int[] init_frac;
	public float[] init_angle;
	public Vector2[] init_coord;
	public int[] init_initial_frac;
	public bool[] init_boarding_reward_repair;
	public bool[] init_boarding_reward_recruitment;
	public ShipParams[] init_param = new ShipParams[12];
	public Loot[] init_loot = new Loot[12];
	public static int init_count = -1;
	public static float EnemyAgressiveArea_SQR = 120f;
	public static int FortRespounMinDays = 15;
	public static int FortRespounMaxDays = 20;
	/// <summary>
	/// Timer that blocks fights in the open world while it is above 0.1. Update fades it to 0 while
	/// neither the fight UI nor the boarding result is open.
	/// </summary>
	public static float LockFightInOpenWorld;
	/// <summary>
	/// True while a multi-phase sea battle is running. It stops CheckWait from starting a second
	/// one and makes Update either drive or end the running one.
	/// </summary>
	private bool mtsfStarted;
	public static bool State_Have_EnterEvent_Highlight = false;
	/// <summary>
	/// Instance set in Awake. Other classes, and several methods here, reach the event system
	/// through it.
	/// </summary>
	public static Events Singletone;
	/// <summary>
	/// Bar icons. CheckWait picks a random index from 0 to 6 and also reads entries 0 and 3 through
	/// 6, so the array needs at least seven sprites.
	/// </summary>
	public Sprite[] EventsIcons;
	/// <summary>
	/// Event whose multi-phase sea battle is running, or null when none is. Its command at the
	/// event's current EXE holds the battle's task list, step number and statistics.
	/// </summary>
	public NewEvent initEventThis { get; private set; }

	/// <summary>
	/// Write-only setter that lets other classes assign initEventThis.
	/// </summary>
	public NewEvent InitEventThis
	{
		set
		{
			this.initEventThis = value;
		}
	}

	/// <summary>
	/// Handler for a bar's main button. It clears every bar first and then runs the slot's stored
	/// action; for a fight bar, that action starts the fight through Ship_Map_TimeGoStop.
	/// </summary>
	public void FightBarAct(int index)
	{
		this.DisableAllFightBars();
		if (this.FightBAR_Delegate[index] != null)
		{
			this.FightBAR_Delegate[index].Invoke();
		}
	}

	/// <summary>
	/// Handler for a bar's auto button. While the player ship has debuf_C_reload set, it only
	/// raises the info bar alert and leaves the bars in place. Otherwise it clears the bars and
	/// runs the slot's auto-fight action, which CheckWait sets for every slot it fills.
	/// </summary>
	public void FightBarActAuto(int index)
	{
		if (T_Core.MyShip.debuf_C_reload)
		{
			InfoBar.Singleton.AlertAF = 0.1f;
			return;
		}
		this.DisableAllFightBars();
		this.FightBAR_DelegateAuto[index].Invoke();
	}

	/// <summary>
	/// Sends every bar off screen instead of hiding it at once. The appear target of -145 lets
	/// Update slide each bar down and then deactivate it, while the buttons are disabled
	/// immediately so no second click lands during the slide.
	/// </summary>
	public void DisableAllFightBars()
	{
		Events.FightBAR_cnt = 0;
		for (int i = 0; i < 3; i++)
		{
			this.FightBAR_icon[i].GetComponent<Button>().interactable = false;
			this.FightBAR_auto[i].SetActive(false);
			this.FightBAR_appearTARG[i] = -145f;
		}
	}

	/// <summary>
	/// The loaded asset's own list. It can be read only after ResetEvents has loaded the asset.
	/// </summary>
	public List<NewEvent> NewEventsList
	{
		get
		{
			return this.eventsScrObj.Events;
		}
	}

	/// <summary>
	/// Handles a command that waits on the player; the walker calls it when the command at ex has
	/// WAIT set and no answer is pending. In this method's own code, EXE moves only for a
	/// multi-optional window with empty text. Otherwise it shows markers, windows or fight bars, or
	/// raises Explore signals, and the event moves on later when Answer_FORVARD or Answer_BACK is
	/// set or a window button moves EXE and calls the walker again.
	/// </summary>
	public void CheckWait(NewEvent eve, int ex, CommandTypes itType, bool CanExecuteFight, bool Allowdecline, string OverrideTextAccept = "", string OverrideTextTitle = "")
	{
		switch (itType)
		{
			// Location wait, where param_int[0] is the map number. On the current map, the markers
			// of earlier commands are hidden and this command's marker follows ShowOnMap; on any
			// other map this marker is hidden.
			case CommandTypes.IfVisitLocationInOpenWorld:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int j = ex - 1; j >= 0; j--)
						{
							if (eve.SCR[j].visualComponent != null)
							{
								eve.SCR[j].visualComponent.SetActive(false);
							}
						}
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					}
				}
				else if (eve.SCR[ex].visualComponent != null)
				{
					eve.SCR[ex].visualComponent.SetActive(false);
				}
				break;
			// Hides every marker left by earlier commands of the event, so only later commands can
			// show one.
			case CommandTypes.WaitForNextScriptStep:
				for (int k = ex - 1; k >= 0; k--)
				{
					if (eve.SCR[k].visualComponent != null)
					{
						eve.SCR[k].visualComponent.SetActive(false);
					}
				}
				break;
			// Same marker handling as a location wait, plus Refresh_small_icons for this event so
			// its price, goods and quest children are brought up to date.
			case CommandTypes.Town:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int l = ex - 1; l >= 0; l--)
						{
							if (eve.SCR[l].visualComponent != null)
							{
								eve.SCR[l].visualComponent.SetActive(false);
							}
						}
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
						this.Refresh_small_icons(eve);
					}
				}
				else if (eve.SCR[ex].visualComponent != null)
				{
					eve.SCR[ex].visualComponent.SetActive(false);
				}
				break;
			// Text window. It is skipped while the result window is open, while another event owns
			// ShowText_Event, while events are disabled or in tournament mode; the command is
			// simply tried again on a later walk.
			case CommandTypes.ShowWindow:
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && Events.ShowText_Event == null && !Events.isDisabledEvents && !H_Network.TournamentMode)
				{
					// Records which event and command own the window. The window's buttons and the
					// choice handlers read these statics to know what to advance.
					Events.ShowText_Event = eve;
					Events.ShowText_EXE = ex;
					float pY = 0f;
					// In a town view with the map closed, the window is moved down by 164 units;
					// everywhere else it sits at 0.
					if (Events.InTown && !NewGlobalMap.MapShowed)
					{
						pY = -164f;
					}
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(pY, Allowdecline, OverrideTextAccept, OverrideTextTitle, true, true, false);
					// Outside free exploring, a town view switches to the NPC camera, and sea
					// content is destroyed before the window is read.
					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (Events.InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			// Landing. On the map, or after the player has left the location, the event is set to
			// step back on its next walk. Otherwise, when no explore is running, Explore is
			// signalled with this event.
			case CommandTypes.TreasureLandGameplay:
				if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
				{
					eve.Answer_BACK = true;
				}
				if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.ExploreAnsver = eve;
					Explore.ExploreSignal = true;
				}
				// The exit flag is consumed here, so one exit causes only one step back.
				if (Explore.PlayerExitFromLocation)
				{
					Explore.PlayerExitFromLocation = false;
				}
				break;
			// Forts use the same marker handling as towns.
			case CommandTypes.Fort:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int m = ex - 1; m >= 0; m--)
						{
							if (eve.SCR[m].visualComponent != null)
							{
								eve.SCR[m].visualComponent.SetActive(false);
							}
						}
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
						this.Refresh_small_icons(eve);
					}
				}
				else if (eve.SCR[ex].visualComponent != null)
				{
					eve.SCR[ex].visualComponent.SetActive(false);
				}
				break;
			// Sea fight. While the ship is in a map town nothing happens. Otherwise markers are
			// refreshed, and the fight is then started at once in the open world or offered on a
			// fight bar when the map is shown.
			case CommandTypes.Fight:
			{
				if (T_Core.MyShip.InMapTown)
				{
					break;
				}
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int n = ex - 1; n >= 0; n--)
						{
							if (eve.SCR[n].visualComponent != null)
							{
								eve.SCR[n].visualComponent.SetActive(false);
							}
						}
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
						this.Refresh_small_icons(eve);
					}
				}
				else if (eve.SCR[ex].visualComponent != null)
				{
					eve.SCR[ex].visualComponent.SetActive(false);
				}
				// A fight with a marker continues only when the map is closed, the marker is on
				// the current map and the ship is within 0.21 map units of it on both axes. Ship
				// coordinates are converted as (position + OFFSET) / SCALE_COORD. A fight without
				// a marker skips this check.
				if (eve.SCR[ex].visualComponent != null && (NewGlobalMap.MapShowed || eve.SCR[ex].param_int[0] != SavesManager.Profile.map.currentMapNumber || Mathf.Abs((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD - eve.SCR[ex].param_flo[0]) >= 0.21f || Mathf.Abs((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD - eve.SCR[ex].param_flo[1]) >= 0.21f))
				{
					break;
				}
				// A visible fight stops here when fights are not allowed on this walk, when one
				// fight has already been taken on this walk, or when it is on another map. A
				// hidden fight (ShowOnMap false) continues only so that its bar can be removed.
				if ((!CanExecuteFight || this.DoneOneFightPerCheck || eve.SCR[ex].param_int[0] != SavesManager.Profile.map.currentMapNumber) && eve.ShowOnMap)
				{
					break;
				}
				// Looks for a bar already showing this event. If the event is hidden, that bar is
				// switched off; either way, no new bar is made for it.
				bool alreadyShown = false;
				for (int barSlot = 0; barSlot < 3; barSlot++)
				{
					if (this.FightBAR[barSlot].activeSelf && this.FightBar_event[barSlot] == eve)
					{
						alreadyShown = true;
						if (!eve.ShowOnMap)
						{
							this.FightBAR[barSlot].SetActive(false);
						}
						break;
					}
				}
				if (alreadyShown || !eve.ShowOnMap)
				{
					break;
				}
				// Takes the one fight allowed per walk. NEW_DisablingEnablingEventsPoint clears
				// this flag at the start of each walk.
				this.DoneOneFightPerCheck = true;
				// Local copies for the closures below, so a later button press still acts on this
				// event, this command and the map state at this moment, even after the walker has
				// moved on.
				NewEvent localEVE = eve;
				int localEx = ex;
				bool MapOpenedPass = NewGlobalMap.MapShowed;
				H_Core.H_delegate AutoFight = delegate
				{
					EventShipSpawner.AutoFight(localEVE, localEx);
				};
				H_Core.H_delegate Fight = delegate
				{
					EventShipSpawner.SpawnEnemyShip(localEVE, localEx, MapOpenedPass);
				};
				// In the open world the enemy is spawned straight away, with no bar.
				if (!NewGlobalMap.MapShowed)
				{
					Fight();
					break;
				}
				// The more bars are already shown, the less often another is added.
				// Random.Range(0, 100) yields 0 to 99, so with one bar 91 of 100 rolls (0 to 90)
				// skip, and with two bars 96 of 100 rolls (0 to 95) skip.
				int barIndex = -1;
				int activeBars = 0;
				if (this.FightBAR[0].activeSelf)
				{
					activeBars++;
				}
				if (this.FightBAR[1].activeSelf)
				{
					activeBars++;
				}
				if (this.FightBAR[2].activeSelf)
				{
					activeBars++;
				}
				if (activeBars == 1 && UnityEngine.Random.Range(0, 100) <= 90)
				{
					break;
				}
				if (activeBars >= 2 && UnityEngine.Random.Range(0, 100) <= 95)
				{
					break;
				}
				// With all three slots busy no bar is added. This also ensures the free-slot
				// search below always finds a slot, so barIndex is never left at -1.
				if (this.FightBAR[0].activeSelf && this.FightBAR[1].activeSelf && this.FightBAR[2].activeSelf)
				{
					break;
				}
				for (int freeSlot = 0; freeSlot < 3; freeSlot++)
				{
					if (!this.FightBAR[freeSlot].activeSelf)
					{
						barIndex = freeSlot;
						break;
					}
				}
				// The main button runs the fight through Ship_Map_TimeGoStop; the auto button runs
				// AutoFight directly.
				this.FightBAR_Delegate[barIndex] = null;
				this.FightBAR_DelegateAuto[barIndex] = null;
				this.FightBAR_Delegate[barIndex] = delegate
				{
					NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(Fight);
				};
				this.FightBAR_DelegateAuto[barIndex] = delegate
				{
					AutoFight();
				};
				// Faction codes. The first side is param_int[3] + 100; the second is param_int[4]
				// + 200, or -1 when param_int[4] is -1 (one side only). With two sides, a side
				// that matches the player's FracIndex is replaced by the plain FracIndex. Example:
				// param_int[3] = 2, param_int[4] = 5 and player faction 2 give frac1 = 2 and frac2
				// = 205.
				int frac1 = -1;
				int frac2 = -1;
				frac1 = eve.SCR[ex].param_int[3] + 100;
				if (eve.SCR[ex].param_int[4] != -1)
				{
					frac2 = eve.SCR[ex].param_int[4] + 200;
				}
				if (frac2 != -1)
				{
					if (frac1 - 100 == T_Core.MyShip.FracIndex || frac1 - 200 == T_Core.MyShip.FracIndex)
					{
						frac1 = T_Core.MyShip.FracIndex;
					}
					if (frac2 - 100 == T_Core.MyShip.FracIndex || frac2 - 200 == T_Core.MyShip.FracIndex)
					{
						frac2 = T_Core.MyShip.FracIndex;
					}
				}
				// The bar restarts full every time it opens.
				this.FightBAR_skip1[barIndex].fillAmount = 1f;
				this.FightBAR_skip2[barIndex].fillAmount = 1f;
				this.FightBAR_skip3[barIndex].fillAmount = 1f;
				this.FightBAR_f1[barIndex].gameObject.SetActive(true);
				// The flag index is the faction code with its 100 or 200 offset removed, so 2, 102
				// and 202 all show flag 2.
				if (frac1 < 100)
				{
					this.FightBAR_f1[barIndex].sprite = NewGlobalMap.singletone.FractionFlags[frac1];
				}
				else if (frac1 < 200)
				{
					this.FightBAR_f1[barIndex].sprite = NewGlobalMap.singletone.FractionFlags[frac1 - 100];
				}
				else if (frac1 < 300)
				{
					this.FightBAR_f1[barIndex].sprite = NewGlobalMap.singletone.FractionFlags[frac1 - 200];
				}
				this.FightBAR_skipValue[barIndex] = 1f;
				this.FightBar_event[barIndex] = eve;
				this.FightBarEXE[barIndex] = ex;
				// The colour is set after FightBar_event is stored, because SetFightBarColor reads
				// the slot's event for its quest and legend test.
				this.SetFightBarColor(frac1, frac2, barIndex);
				// A positive param_int[1] gives a skip speed of 1 / param_int[1]; for example, 20
				// gives 0.05. Zero or below gives 0 and no auto button. Quest and legend fights
				// never get the auto button either.
				if (eve.SCR[ex].param_int[1] > 0)
				{
					this.FightBAR_skipSpeed[barIndex] = 1f / eve.SCR[ex].param_int[1];
				}
				else
				{
					this.FightBAR_skipSpeed[barIndex] = 0f;
				}
				if (this.FightBAR_skipSpeed[barIndex] > 0f && !this.FightBar_event[barIndex].IS_LEGEND && !this.FightBar_event[barIndex].HAVE_QWEST)
				{
					this.FightBAR_auto[barIndex].SetActive(true);
				}
				else
				{
					this.FightBAR_auto[barIndex].SetActive(false);
				}
				// The second flag is shown only for a two-sided fight, using the same offset
				// removal as the first.
				if (eve.SCR[ex].param_int[4] != -1)
				{
					this.FightBAR_f2[barIndex].gameObject.SetActive(true);
					if (frac2 < 100)
					{
						this.FightBAR_f2[barIndex].sprite = NewGlobalMap.singletone.FractionFlags[frac2];
					}
					else if (frac2 < 200)
					{
						this.FightBAR_f2[barIndex].sprite = NewGlobalMap.singletone.FractionFlags[frac2 - 100];
					}
					else if (frac2 < 300)
					{
						this.FightBAR_f2[barIndex].sprite = NewGlobalMap.singletone.FractionFlags[frac2 - 200];
					}
				}
				else
				{
					this.FightBAR_f2[barIndex].gameObject.SetActive(false);
				}
				this.FightBAR_title[barIndex].text = H_Localization.GetTextLang(eve.NAME, eve.NAME);
				this.FightBAR_icon[barIndex].sprite = this.EventsIcons[UnityEngine.Random.Range(0, 7)];
				// Icon choice. Faction 4 in any offset form (4, 104, 204) takes icon 5. A
				// two-sided fight takes icon 6 when its first fill got the ally colour, and icon 0
				// otherwise. A one-sided fight takes icon 3 before map hour 6 and icon 4 from then
				// on.
				if (frac1 == 4 || frac2 == 4 || frac1 == 104 || frac2 == 104 || frac1 == 204 || frac2 == 204)
				{
					this.FightBAR_icon[barIndex].sprite = this.EventsIcons[5];
				}
				else if (frac2 != -1)
				{
					if (this.FightBAR_skip1[barIndex].color == this.skipAllay1)
					{
						this.FightBAR_icon[barIndex].sprite = this.EventsIcons[6];
					}
					else
					{
						this.FightBAR_icon[barIndex].sprite = this.EventsIcons[0];
					}
				}
				else if (frac2 == -1)
				{
					if (SavesManager.Profile.map.time < 6f)
					{
						this.FightBAR_icon[barIndex].sprite = this.EventsIcons[3];
					}
					else
					{
						this.FightBAR_icon[barIndex].sprite = this.EventsIcons[4];
					}
				}
				// The counter becomes the number of bars already shown plus this one, and that
				// count picks the slide layout below.
				int shownBars = 0;
				for (int shownSlot = 0; shownSlot < 3; shownSlot++)
				{
					if (this.FightBAR[shownSlot].activeSelf)
					{
						shownBars++;
					}
				}
				Events.FightBAR_cnt = shownBars + 1;
				// The bar starts below the screen at -145, and Update slides it up to 50.
				this.FightBAR_appearCURR[barIndex] = -145f;
				this.FightBAR_appearTARG[barIndex] = 50f;
				// Layout in steps of 103. A lone bar sits at 0. When a second arrives, the shown
				// bar's target moves left by 103 and the new one starts at 103. A third again
				// moves every shown bar left by 103 and starts at 206.
				if (Events.FightBAR_cnt == 1)
				{
					this.FightBAR_slide_CURR[barIndex] = 0f;
					this.FightBAR_slide_TARG[barIndex] = 0f;
				}
				else if (Events.FightBAR_cnt == 2)
				{
					for (int slideSlot = 0; slideSlot < 3; slideSlot++)
					{
						if (this.FightBAR[slideSlot].activeSelf)
						{
							this.FightBAR_slide_TARG[slideSlot] -= 103f;
						}
					}
					this.FightBAR_slide_CURR[barIndex] = 103f;
					this.FightBAR_slide_TARG[barIndex] = 103f;
				}
				else if (Events.FightBAR_cnt == 3)
				{
					for (int slideSlot = 0; slideSlot < 3; slideSlot++)
					{
						if (this.FightBAR[slideSlot].activeSelf)
						{
							this.FightBAR_slide_TARG[slideSlot] -= 103f;
						}
					}
					this.FightBAR_slide_CURR[barIndex] = 206f;
					this.FightBAR_slide_TARG[barIndex] = 206f;
				}
				this.FightBAR_rect[barIndex].anchoredPosition = new Vector2(this.FightBAR_slide_CURR[barIndex], this.FightBAR_appearCURR[barIndex]);
				this.FightBAR[barIndex].SetActive(true);
				this.FightBAR_icon[barIndex].GetComponent<Button>().interactable = true;
				break;
			}
			// Choice message. param_bool[0..2] enable the three buttons, and param_str[0], [2],
			// [4] and [6] are passed as the texts. The odd entries [1], [3] and [5] name the
			// quests that the button handlers enable. An empty param_str[6] selects the two-button
			// form with no third action.
			case CommandTypes.ShowChoiceWindow:
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && Events.ShowText_Event == null && !Events.isDisabledEvents && !H_Network.TournamentMode)
				{
					Events.ShowText_Event = eve;
					Events.ShowText_EXE = ex;
					Action pFunc1 = (!eve.SCR[ex].param_bool[0]) ? null : new Action(this.OnMultiChoiceFirstChoiceBtn);
					Action pFunc2 = (!eve.SCR[ex].param_bool[1]) ? null : new Action(this.OnMultiChoiceSecondChioceBtn);
					Action pFunc3 = (!eve.SCR[ex].param_bool[2]) ? null : new Action(this.OnMultiChoiceThirdChioceBtn);
					if (eve.SCR[ex].param_str[6] != string.Empty)
					{
						H_Message.ShowMessageChoice(eve.SCR[ex].param_str[0], eve.SCR[ex].param_str[2], eve.SCR[ex].param_str[4], eve.SCR[ex].param_str[6], pFunc1, pFunc2, pFunc3);
					}
					else
					{
						H_Message.ShowMessageChoice(eve.SCR[ex].param_str[0], eve.SCR[ex].param_str[2], eve.SCR[ex].param_str[4], pFunc1, pFunc2, null);
					}
					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (Events.InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			// Builds the body from every param_str entry, each localized with an empty fallback
			// and followed by a newline, appended to any OverrideTextAccept passed in.
			case CommandTypes.ShowWindowWithMultipleStrings:
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && Events.ShowText_Event == null && !Events.isDisabledEvents && !H_Network.TournamentMode)
				{
					Events.ShowText_Event = eve;
					Events.ShowText_EXE = ex;
					float windowY = 0f;
					if (Events.InTown && !NewGlobalMap.MapShowed)
					{
						windowY = -164f;
					}
					foreach (string text in eve.SCR[ex].param_str)
					{
						OverrideTextAccept = OverrideTextAccept + H_Localization.GetTextLang(text, string.Empty) + '\n';
					}
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(windowY, Allowdecline, OverrideTextAccept, OverrideTextTitle, true, true, false);
					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (Events.InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			// Picks the first option whose conditions hold, using CheckMultChoice; if none holds,
			// the command keeps waiting. The option's param_str entry becomes the window text, and
			// its param_bool entry is passed to the window. An empty text skips the window,
			// advances EXE by one and walks all events again.
			case CommandTypes.ShowMultiOptionalWindow:
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && Events.ShowText_Event == null && !Events.isDisabledEvents && !H_Network.TournamentMode)
				{
					int choice = this.CheckMultChoice(eve, ex);
					if (choice == -1)
					{
						break;
					}
					if (eve.SCR[ex].param_str[choice] != string.Empty)
					{
						Events.ShowText_Event = eve;
						Events.ShowText_EXE = ex;
						float windowY = 0f;
						if (Events.InTown && !NewGlobalMap.MapShowed)
						{
							windowY = -164f;
						}
						foreach (string str in eve.SCR[ex].param_str)
						{
							OverrideTextAccept = OverrideTextAccept + str + '\n';
						}
						M_Event_ResultWin.singletone.SHOW_TEXT_WIN(windowY, Allowdecline, eve.SCR[ex].param_str[choice], OverrideTextTitle, eve.SCR[ex].param_bool[choice], true, false);
						if (!Explore.Singletone.FREE_EXPLORE)
						{
							if (Events.InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
							{
								PirateAnimation.singletone.gameObject.SetActive(true);
								H_camera.ChangeCamera("CameraNPC");
							}
							Explore.DestroySeaContent();
						}
					}
					else
					{
						eve.EXE += 1;
						eve.debug_EXE++;
						Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, string.Empty, string.Empty);
					}
				}
				break;
			// Quest landing. Same step-back and signal pattern as the treasure landing, but using
			// the quest explore signal.
			case CommandTypes.GoQuestLanding:
				if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
				{
					eve.Answer_BACK = true;
				}
				if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.QuestExploreAnsver = eve;
					Explore.QuestExploreSignal = true;
				}
				if (Explore.PlayerExitFromLocation)
				{
					Explore.PlayerExitFromLocation = false;
				}
				break;
			// Multi-phase sea battle. Markers are handled as for fights. The battle starts when
			// the command has no marker, or when the map is closed, the marker is on the current
			// map and the ship is within 0.21 map units of it on both axes.
			case CommandTypes.MultiPhaseSeaBattle:
				if (T_Core.MyShip.InMapTown)
				{
					break;
				}
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int prev = ex - 1; prev >= 0; prev--)
						{
							if (eve.SCR[prev].visualComponent != null)
							{
								eve.SCR[prev].visualComponent.SetActive(false);
							}
						}
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
						this.Refresh_small_icons(eve);
					}
				}
				else if (eve.SCR[ex].visualComponent != null)
				{
					eve.SCR[ex].visualComponent.SetActive(false);
				}
				if (eve.SCR[ex].visualComponent == null || (!NewGlobalMap.MapShowed && eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && Mathf.Abs((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD - eve.SCR[ex].param_flo[0]) < 0.21f && Mathf.Abs((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD - eve.SCR[ex].param_flo[1]) < 0.21f))
				{
					// Only one battle runs at a time, and none starts while the map is shown.
					// Starting records the event, rewinds the step machine to task 0 and prepares
					// the statistics that Branching reads; Update then drives the battle through
					// mtsfChecker.
					if (NewGlobalMap.MapShowed || this.mtsfStarted)
					{
						break;
					}
					this.initEventThis = eve;
					this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.stepNumber = 0;
					this.mtsfStarted = true;
					eve.SCR[ex].waterMultiPhase.FillEmptyStatistics();
				}
				break;
			// Two-button choice window. param_str[2] and [4] are passed first and param_str[0] as
			// the accept text; param_bool[0] and [1] decide whether each button gets its handler.
			case CommandTypes.ShowChoiceWinMessage:
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && Events.ShowText_Event == null && !Events.isDisabledEvents && !H_Network.TournamentMode)
				{
					Events.ShowText_Event = eve;
					Events.ShowText_EXE = ex;
					float pY2 = 0f;
					if (Events.InTown && !NewGlobalMap.MapShowed)
					{
						pY2 = -164f;
					}
					H_Core.H_delegate pFunc4 = (!eve.SCR[ex].param_bool[0]) ? null : new H_Core.H_delegate(this.OnMultiChoiceFirstChoiceBtn);
					H_Core.H_delegate pFunc5 = (!eve.SCR[ex].param_bool[1]) ? null : new H_Core.H_delegate(this.OnMultiChoiceSecondChioceBtn);
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN_CHOICE(eve.SCR[ex].param_str[2], eve.SCR[ex].param_str[4], pY2, Allowdecline, eve.SCR[ex].param_str[0], OverrideTextTitle, false, pFunc4, pFunc5);
					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (Events.InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			// Arena landing. Same pattern as the other landings, and the map offset is prepared
			// before the arena signal is handled.
			case CommandTypes.GoLandingArena:
				if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
				{
					eve.Answer_BACK = true;
				}
				if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.ArenaAnsver = eve;
					Explore.ArenaSignal = true;
					NewGlobalMap.singletone.PrepareOFFSET();
				}
				if (Explore.PlayerExitFromLocation)
				{
					Explore.PlayerExitFromLocation = false;
				}
				break;
		}
	}

	/// <summary>
	/// Spawns paramInt[0] ships in a single frame, then moves to the task's nextStep. A value of
	/// zero or less spawns nothing and still advances.
	/// </summary>
	private void mtsbSpounEnemy(WaterFightTasks task)
	{
		for (int i = 0; i < task.paramInt[0]; i++)
		{
			this.SpawnShipForTask(task);
		}
		this.mtsbNextStep();
	}

	/// <summary>
	/// Places one ship or monster for a task. It probes three points 8 degrees apart at the spawn
	/// distance (20 for ships, 5 for the listed monster IDs, plus 3), casting a ray 12 units down
	/// from height 10. If any ray hits, the angle turns by 65 degrees and it tries again; after 21
	/// attempts it uses the angle reached. The spawned ship is tied to initEventThis.
	/// </summary>
	private void SpawnShipForTask(WaterFightTasks task)
	{
		float shipX = T_Core.MyShip.transform.position.x;
		float shipZ = T_Core.MyShip.transform.position.z;
		float angle = T_Core.MyShip.Ship_RotationCurr360 + 180f;
		angle = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90f;
		bool isMonster = task.shipParams.ID == "SYS_kraken" || task.shipParams.ID == "SYS_crab" || task.shipParams.ID == "SYS_unicorn" || task.shipParams.ID == "SYS_kraken_qween" || task.shipParams.ID == "SYS_crab_small" || task.shipParams.ID == "SYS_kraken_small" || task.shipParams.ID == "SYS_kraken_child";
		float extraDistance = 3f;
		int attempts = 0;
		for (;;)
		{
			attempts++;
			float distance = (!isMonster) ? 20f : 5f;
			Vector3 origin = new Vector3(shipX + H_math.GRADsin(angle - 8f) * (distance + extraDistance), 10f, shipZ + H_math.GRADcos(angle - 8f) * (distance + extraDistance));
			Vector3 origin2 = new Vector3(shipX + H_math.GRADsin(angle) * (distance + extraDistance), 10f, shipZ + H_math.GRADcos(angle) * (distance + extraDistance));
			Vector3 origin3 = new Vector3(shipX + H_math.GRADsin(angle + 8f) * (distance + extraDistance), 10f, shipZ + H_math.GRADcos(angle + 8f) * (distance + extraDistance));
			if (!Physics.Raycast(origin2, Vector3.down, 12f) && !Physics.Raycast(origin, Vector3.down, 12f) && !Physics.Raycast(origin3, Vector3.down, 12f))
			{
				break;
			}
			angle += 65f;
			if (attempts > 20)
			{
				break;
			}
		}
		// paramBool[0] adds 200 to the ship's faction and otherwise 100, the same offsets the
		// fight bars decode.
		int fractionIndex = task.shipParams.Fraction;
		if (task.paramBool[0])
		{
			fractionIndex += 200;
		}
		else
		{
			fractionIndex += 100;
		}
		// Each monster ID maps to a prefab index and a scale. The small, child and queen variants
		// reuse the base ID's prefab index at a different scale (0.82, 0.72 or 1.16).
		if (isMonster)
		{
			int index = 0;
			Vector3 localScale = new Vector3(1f, 1f, 1f);
			string shipId = task.shipParams.ID;
			if (shipId != null)
			{
				if (!(shipId == "SYS_kraken"))
				{
					if (!(shipId == "SYS_kraken_child"))
					{
						if (!(shipId == "SYS_kraken_small"))
						{
							if (!(shipId == "SYS_kraken_qween"))
							{
								if (!(shipId == "SYS_crab"))
								{
									if (!(shipId == "SYS_crab_small"))
									{
										if (shipId == "SYS_unicorn")
										{
											index = 87;
										}
									}
									else
									{
										index = 55;
										localScale = new Vector3(0.82f, 0.82f, 0.82f);
									}
								}
								else
								{
									index = 55;
								}
							}
							else
							{
								index = 88;
								localScale = new Vector3(1.16f, 1.16f, 1.16f);
							}
						}
						else
						{
							index = 88;
							localScale = new Vector3(0.82f, 0.82f, 0.82f);
						}
					}
					else
					{
						index = 88;
						localScale = new Vector3(0.72f, 0.72f, 0.72f);
					}
				}
				else
				{
					index = 88;
				}
			}
			// Monsters are placed 8 units out (5 + 3) along the chosen angle, at the player's
			// height.
			float x = shipX + H_math.GRADsin(angle) * (5f + extraDistance);
			float y = T_Core.MyShip.transform.position.y;
			float z = shipZ + H_math.GRADcos(angle) * (5f + extraDistance);
			GameObject monster = UnityEngine.Object.Instantiate(Location_Load.Instance.List.prefabs[index], new Vector3(x, y, z), Quaternion.identity);
			monster.GetComponent<Ship>().Sys_config = task.shipParams.ID;
			monster.GetComponent<Ship>().InitedFromHere = this.initEventThis;
			monster.transform.localScale = localScale;
		}
		else
		{
			float spawnX = shipX + H_math.GRADsin(angle) * (20f + extraDistance);
			float spawnZ = shipZ + H_math.GRADcos(angle) * (20f + extraDistance);
			// Ships are placed 23 units out, turned 20 degrees from the spawn angle, and given the
			// offset faction code.
			T_Core.MySelf.InitShipAsPlayer(task.shipParams, 0, fractionIndex, spawnX, spawnZ, angle + 20f, false, true, 0.7f, this.initEventThis.HAVE_QWEST || this.initEventThis.IS_LEGEND, false, fractionIndex, null);
		}
		T_Core.LastSpounedShip.InitedFromHere = this.initEventThis;
	}

	/// <summary>
	/// Advances once no enemy ship is found within 400 units of the player.
	/// </summary>
	private void mtsbWaitForDestroingEnemies(WaterFightTasks task)
	{
		T_Core.MyShip.FindNearesShip(true, 400f, false, true);
		if (T_Core.MyShip.NearestEnemyShip == null)
		{
			this.mtsbNextStep();
		}
	}

	/// <summary>
	/// Counts down in a second slot so that paramFloat[0] keeps the duration. On the first call [3]
	/// becomes [3, 3]; each frame subtracts deltaTime from slot 1, and once slot 1 drops below 0 it
	/// is removed and the step advances.
	/// </summary>
	private void mtsbWaitTime(WaterFightTasks task)
	{
		if (task.paramFloat.Count == 1)
		{
			task.paramFloat.Add(task.paramFloat[0]);
		}
		task.paramFloat[1] -= Time.deltaTime;
		if (task.paramFloat[1] < 0f)
		{
			task.paramFloat.Remove(task.paramFloat[1]);
			this.mtsbNextStep();
		}
	}

	/// <summary>
	/// Opens the message once, while no message is open, and pauses the game. The step advances
	/// only when OnAcceptBtnMessageClick runs.
	/// </summary>
	private void mtsbShowMessage(WaterFightTasks task)
	{
		if (!H_Message.singletone.IsOpened())
		{
			H_Message.ShowMessage(task.paramString[0], "ok", new Action(this.OnAcceptBtnMessageClick), null);
			H_Core.Pause = true;
		}
	}

	/// <summary>
	/// Takes the first option whose conditions all hold, stores its nextQuest for completion and
	/// jumps to its nextStep. If no option matches, the task stays and is checked again next frame.
	/// Conditions read the battle statistics through the indexer, so every condition type used
	/// needs an entry there.
	/// </summary>
	private void mtsbBranshing(WaterFightTasks task)
	{
		foreach (WaterFightOption waterFightOption in task.options)
		{
			bool flag = true;
			Dictionary<WaterFightCondiotonType, int> statistics = this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.statistics;
			foreach (WaterFightCondition waterFightCondition in waterFightOption.conditions)
			{
				switch (waterFightCondition.conditionType)
				{
					case WaterFightCondiotonType.ShipsDestroid:
						// ShipsDestroid needs at least value kills.
						flag &= (statistics[waterFightCondition.conditionType] >= waterFightCondition.value);
						break;
					case WaterFightCondiotonType.ShotsMade:
						// ShotsMade with value 0 needs no shots at all; any other value needs at
						// least one shot.
						if (waterFightCondition.value == 0)
						{
							flag &= (statistics[waterFightCondition.conditionType] == 0);
						}
						else
						{
							flag &= (statistics[waterFightCondition.conditionType] > 0);
						}
						break;
					// WaitForSec adds the frame time in milliseconds to its statistic each time it
					// is evaluated; for example, value 5 passes after 5000 accumulated ms.
					// Checking stops at the first failing condition, so time accrues only on
					// frames where the option's earlier conditions hold.
					case WaterFightCondiotonType.WaitForSec:
						statistics[waterFightCondition.conditionType] += (int)(Time.deltaTime * 1000f);
						flag &= (statistics[waterFightCondition.conditionType] >= waterFightCondition.value * 1000);
						break;
				}
				if (!flag)
				{
					break;
				}
			}
			if (flag)
			{
				if (waterFightOption.nextQuest != string.Empty)
				{
					this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.nextQuest = waterFightOption.nextQuest;
				}
				this.mtsbNextStep(waterFightOption.nextStep);
				break;
			}
		}
	}

	/// <summary>
	/// Ends the running battle. If the current task is End, the battle completes; otherwise it is
	/// abandoned and reset. Update calls this while the map is shown, and the End task calls it
	/// too.
	/// </summary>
	private void mtsfCheckForComlite()
	{
		if (this.initEventThis == null)
		{
			return;
		}
		WaterFightTasks waterFightTasks = this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.tasks[this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.stepNumber];
		if (waterFightTasks.type == WaterFightTasksType.End)
		{
			this.mtsfCompleteMTSF();
		}
		else
		{
			this.clearMTSF();
		}
		this.mtsfStarted = false;
	}

	/// <summary>
	/// Resets the battle on the current command (step 0, empty statistics, no next quest), forgets
	/// the event and removes every non-player ship.
	/// </summary>
	private void clearMTSF()
	{
		this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.stepNumber = 0;
		this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.statistics.Clear();
		this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.nextQuest = string.Empty;
		this.initEventThis = null;
		this.mtsbClearField();
	}

	/// <summary>
	/// Completion enables the stored next quest, then hides the command's marker and moves the
	/// event past it. The event is kept in a local because clearMTSF sets initEventThis to null.
	/// </summary>
	private void mtsfCompleteMTSF()
	{
		if (this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.nextQuest != string.Empty)
		{
			Events.Singletone.EnableQuest(this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.nextQuest);
		}
		NewEvent newEvent = this.initEventThis;
		this.clearMTSF();
		newEvent.SCR[(int)newEvent.EXE].visualComponent.SetActive(false);
		newEvent.EXE += 1;
		newEvent.debug_EXE++;
	}

	/// <summary>
	/// Destroys every object tagged Ship whose Ship component is not the player's.
	/// </summary>
	private void mtsbClearField()
	{
		foreach (GameObject shipObject in GameObject.FindGameObjectsWithTag("Ship"))
		{
			if (!shipObject.GetComponent<Ship>().is_Me)
			{
				UnityEngine.Object.Destroy(shipObject);
			}
		}
	}

	/// <summary>
	/// Runs one frame of the battle by dispatching on the type of the task at stepNumber. Most
	/// handlers advance through mtsbNextStep, and End finishes the battle.
	/// </summary>
	private void mtsfChecker()
	{
		if (this.initEventThis == null)
		{
			return;
		}
		CMD cmd = this.initEventThis.SCR[(int)this.initEventThis.EXE];
		WaterFightTasks waterFightTasks = cmd.waterMultiPhase.tasks[cmd.waterMultiPhase.stepNumber];
		switch (waterFightTasks.type)
		{
			case WaterFightTasksType.ShowMessage:
				this.mtsbShowMessage(waterFightTasks);
				return;
			case WaterFightTasksType.WaitTime:
				this.mtsbWaitTime(waterFightTasks);
				return;
			case WaterFightTasksType.WaitForDestroingEnemies:
				this.mtsbWaitForDestroingEnemies(waterFightTasks);
				return;
			case WaterFightTasksType.SpounEnemy:
				this.mtsbSpounEnemy(waterFightTasks);
				return;
			case WaterFightTasksType.Branching:
				this.mtsbBranshing(waterFightTasks);
				return;
			case WaterFightTasksType.ClearField:
				this.mtsbClearField();
				this.mtsbNextStep();
				return;
			case WaterFightTasksType.End:
				this.mtsfCheckForComlite();
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Jumps straight to the given task index.
	/// </summary>
	private void mtsbNextStep(int step)
	{
		this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase.stepNumber = step;
	}

	/// <summary>
	/// Follows the current task's nextStep, so tasks form a chain by index rather than running in
	/// list order.
	/// </summary>
	private void mtsbNextStep()
	{
		WaterMultiPhase waterMultiPhase = this.initEventThis.SCR[(int)this.initEventThis.EXE].waterMultiPhase;
		int nextStep = waterMultiPhase.tasks[waterMultiPhase.stepNumber].nextStep;
		this.mtsbNextStep(nextStep);
	}

	/// <summary>
	/// Button handler for the ShowMessage task: unpauses the game and advances.
	/// </summary>
	private void OnAcceptBtnMessageClick()
	{
		H_Core.Pause = false;
		this.mtsbNextStep();
	}

	/// <summary>
	/// Evaluates a condition command and stores the result in PassThisIF, which Refresh_small_icons
	/// reads for the command that follows. Commands not listed here pass. Several cases have side
	/// effects: area checks toggle markers and count visits, and town visit checks show a town mail
	/// button whose delegate marks the visit and walks the event again.
	/// </summary>
	public bool PassIF(NewEvent eve, int ex, CommandTypes itType)
	{
		bool flag = true;
		switch (itType)
		{
			// These counter commands pass once param_int_save reaches param_int[0].
			case CommandTypes.WaitHours:
			case CommandTypes.IfEnemyDestroyedInPreviousFight:
			case CommandTypes.IfBoardedInPreviousFight:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
				{
					flag = false;
				}
				break;
			// Passes while the linked event is not enabled.
			case CommandTypes.IfEventDisabled:
				if (eve.SCR[ex].param_event[0].ENABLE.Get() == 1)
				{
					flag = false;
				}
				break;
			// The hour is the rounded map time, so 13.6 counts as 14, and the interval is
			// inclusive.
			case CommandTypes.IfHourInInterval:
			{
				int hour = Mathf.RoundToInt(SavesManager.Profile.map.time);
				if (hour < eve.SCR[ex].param_int[0] || hour > eve.SCR[ex].param_int[1])
				{
					flag = false;
				}
				break;
			}
			// Needs the day within the inclusive range and a month with month % 3 == 1. Months 1,
			// 4, 7 and 10 pass, while 2, 3 and 5 fail.
			case CommandTypes.IfDayInInterval:
			{
				int day = (int)SavesManager.Profile.map.day;
				int month = (int)SavesManager.Profile.map.month;
				if (day < eve.SCR[ex].param_int[0] || day > eve.SCR[ex].param_int[1] || month % 3 != 1)
				{
					flag = false;
				}
				break;
			}
			case CommandTypes.IfMonthInInterval:
			{
				int month = (int)SavesManager.Profile.map.month;
				if (month < eve.SCR[ex].param_int[0] || month > eve.SCR[ex].param_int[1])
				{
					flag = false;
				}
				break;
			}
			// Inclusive reputation range for the faction in param_int[0].
			case CommandTypes.IfFactionReputationInInterval:
			{
				int reputation = SavesManager.Fractions.fractionToPlayer[eve.SCR[ex].param_int[0]].Get();
				if (reputation < eve.SCR[ex].param_int[1] || reputation > eve.SCR[ex].param_int[2])
				{
					flag = false;
				}
				break;
			}
			// Passes when any equipment slot holds the item referenced by param_tovar[0]. A slot
			// index of -1 or a negative product entry counts as an empty slot.
			case CommandTypes.IfItemEquipped:
			{
				bool equipped = false;
				for (int i = 0; i < SavesManager.Profile.allSlotsEqIndx.Length; i++)
				{
					Tovar tovar = null;
					int slotItem = SavesManager.Profile.allSlotsEqIndx[i].Get();
					if (slotItem != -1 && (int)SavesManager.Profile.itemProduct[slotItem] >= 0)
					{
						tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[slotItem]];
					}
					if (eve.SCR[ex].param_tovar[0] == tovar)
					{
						equipped = true;
						break;
					}
				}
				if (!equipped)
				{
					flag = false;
				}
				break;
			}
			// Parallel lists: param_int[j] names the statistic and param_int_extra1[j] its
			// minimum. Every pair must be reached.
			case CommandTypes.IfStatisticsReached:
			{
				for (int j = 0; j < eve.SCR[ex].param_int.Count; j++)
				{
					if (SavesManager.Statictics.GetStatisticValue(eve.SCR[ex].param_int[j].ToEnum<StatisticParameters>()) < eve.SCR[ex].param_int_extra1[j])
					{
						flag = false;
						break;
					}
				}
				break;
			}
			// Same pairing as for statistics, with skill types and minimum levels.
			case CommandTypes.IfSkillLevelReached:
			{
				for (int k = 0; k < eve.SCR[ex].param_int.Count; k++)
				{
					if (SavesManager.Profile.skills.GetSkillLevel(eve.SCR[ex].param_int[k].ToEnum<SkillTypes>()) < eve.SCR[ex].param_int_extra1[k])
					{
						flag = false;
						break;
					}
				}
				break;
			}
			// These counters compare with param_int[1] rather than param_int[0].
			case CommandTypes.IfDoneBoardings:
			case CommandTypes.IfDoneEnemyDestructions:
			case CommandTypes.IfDestroyedForts:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
				{
					flag = false;
				}
				break;
			// param_int[0] = -2 checks piastres against param_int[1]. A value of -1 returns true
			// at once, before PassThisIF is stored. Any other value is an item index, counted with
			// save index 0.
			case CommandTypes.IfHasItem:
			{
				int itemIndex = eve.SCR[ex].param_int[0];
				int itemCount = eve.SCR[ex].param_int[1];
				if (itemIndex == -2)
				{
					if ((int)SavesManager.Profile.piastresAmount < itemCount)
					{
						flag = false;
					}
				}
				else
				{
					if (itemIndex == -1)
					{
						return true;
					}
					if (SavesManager.Profile.GetTowarCountUNIVERSAL(itemIndex, 0) < itemCount)
					{
						flag = false;
					}
				}
				break;
			}
			// Passes only outside the fight UI, and only when hull HP is at most param_flo[0]
			// percent of the maximum. For example, 30 with a maximum of 1000 passes at 300 or
			// below.
			case CommandTypes.IfShipCaseHPisLower:
				if (!NEW_UI_aditional.singletne.UI_fight.activeSelf)
				{
					if (T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get() * (eve.SCR[ex].param_flo[0] / 100f))
					{
						flag = false;
					}
				}
				else
				{
					flag = false;
				}
				break;
			// Counts the item in the warehouse of the town event param_event[0], using that
			// event's SaveIndex.
			case CommandTypes.IfTownWarehouseHasItems:
			{
				int sysIndex = eve.SCR[ex].param_tovar[0]._SysIndex;
				int requiredCount = eve.SCR[ex].param_int[0];
				if (SavesManager.Profile.GetTowarCountUNIVERSAL(sysIndex, eve.SCR[ex].param_event[0].SaveIndex) < requiredCount)
				{
					flag = false;
				}
				break;
			}
			// Area visit. Each param_vec3 is a circle (x and y for the centre, z for the radius)
			// tested against the ship's map point. Inside a circle, param_int_save counts checks
			// up to param_int[1], rising by 1 on the map and by 2 off it; once the limit is
			// reached the check passes and the count resets. With param_int[1] = 3 on the map, the
			// counts 0, 1 and 2 fail and the fourth check passes.
			case CommandTypes.IfVisitArea:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && !Events.isDisabledEvents && !H_Network.TournamentMode)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					}
					bool inArea = false;
					for (int l = 0; l < eve.SCR[ex].param_vec3.Count; l++)
					{
						Vector2 pB = new Vector2(eve.SCR[ex].param_vec3[l].x, eve.SCR[ex].param_vec3[l].y);
						float distance = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), pB);
						if (distance <= eve.SCR[ex].param_vec3[l].z)
						{
							inArea = true;
							break;
						}
					}
					if (inArea)
					{
						if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
						{
							inArea = false;
							eve.SCR[ex].param_int_save += 1;
							if (!NewGlobalMap.MapShowed)
							{
								eve.SCR[ex].param_int_save += 1;
							}
						}
						else
						{
							eve.SCR[ex].param_int_save.Set(0);
						}
					}
					if (!inArea)
					{
						flag = false;
					}
				}
				else
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(false);
					}
					flag = false;
				}
				break;
			// Passes while the ship is outside every circle. On another map it also passes, with
			// the marker hidden.
			case CommandTypes.IfLeaveArea:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && !Events.isDisabledEvents && !H_Network.TournamentMode)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					}
					bool inArea = false;
					for (int m = 0; m < eve.SCR[ex].param_vec3.Count; m++)
					{
						Vector2 pB2 = new Vector2(eve.SCR[ex].param_vec3[m].x, eve.SCR[ex].param_vec3[m].y);
						float distance = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), pB2);
						if (distance <= eve.SCR[ex].param_vec3[m].z)
						{
							inArea = true;
							break;
						}
					}
					if (inArea)
					{
						flag = false;
					}
				}
				else if (eve.SCR[ex].visualComponent != null)
				{
					eve.SCR[ex].visualComponent.SetActive(false);
				}
				break;
			// Fails every time until the mail button is used. In the town of param_event[0] it
			// shows that button, whose delegate sets the counter to 1 and walks this event again
			// so the check passes.
			case CommandTypes.IfVisitOneTown:
			{
				if (eve.SCR[ex].param_int_save.Get() == 0)
				{
					if (!H_Network.TournamentMode)
					{
						if (Events.InTown && flag && Events.Town_Event == eve.SCR[ex].param_event[0])
						{
							ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);
							NewEvent passitEx = eve;
							int passitExe = ex;
							ConfigPanel.Twn_Btn_MAIL_delegate = delegate
							{
								passitEx.SCR[passitExe].param_int_save.Set(1);
								this.NEW_DisablingEnablingEventsPoint(passitEx, false, false, string.Empty, string.Empty);
							};
						}
					}
					else if (H_Network.TournamentMode)
					{
						ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(false);
					}
					flag = false;
				}
				break;
			}
			// Before the counter is set, passes only in a town whose fort faction equals
			// param_int[0]. Once the counter is positive, it passes anywhere.
			case CommandTypes.IfVisitAnyFractionTown:
				if (eve.SCR[ex].param_int_save.Get() <= 0)
				{
					if (Events.InTown && flag)
					{
						if (Events.InTownFortFraction != eve.SCR[ex].param_int[0])
						{
							flag = false;
						}
					}
					else
					{
						flag = false;
					}
				}
				break;
			// Compares the town's offer factor with 1. Lower needs a factor below 1 and Higher one
			// above 1; any other type passes in any town. Outside a town it fails.
			case CommandTypes.IfVisitTownWithOffer:
				if (Events.InTown && flag)
				{
					TownOfferType townOfferType = (TownOfferType)eve.SCR[ex].param_int[0];
					if (townOfferType != TownOfferType.Lower)
					{
						if (townOfferType == TownOfferType.Higher)
						{
							if (Events.InTown_serv_OFFER <= 1f)
							{
								flag = false;
							}
						}
					}
					else if (Events.InTown_serv_OFFER >= 1f)
					{
						flag = false;
					}
				}
				else
				{
					flag = false;
				}
				break;
			// Needs param_int[0] distinct towns from param_event, each marked in the matching
			// param_bool. In a listed, unvisited town the visit button is shown; a click marks and
			// counts the town and shows that town's param_str text. On the last needed visit the
			// click walks the event instead: with 3 needed, the count is 2 after two visits, so
			// the third town's button reprocesses the event.
			case CommandTypes.IfVisitSomeTowns:
			{
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
				{
					if (Events.InTown && flag && !H_Network.TournamentMode)
					{
						int townIndex = -1;
						for (int t = 0; t < eve.SCR[ex].param_event.Count; t++)
						{
							if (Events.Town_Event == eve.SCR[ex].param_event[t])
							{
								townIndex = t;
								break;
							}
						}
						if (townIndex != -1 && !eve.SCR[ex].param_bool[townIndex])
						{
							ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(true);
							NewEvent passitEx = eve;
							int passitExe = ex;
							int passitTindex = townIndex;
							string Pass_title = eve.NAME;
							string Pass_text = eve.SCR[ex].param_str[townIndex];
							if (eve.SCR[ex].param_int_save.Get() == eve.SCR[ex].param_int[0] - 1)
							{
								ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate
								{
									passitEx.SCR[passitExe].param_bool[passitTindex] = true;
									passitEx.SCR[passitExe].param_int_save += 1;
									this.NEW_DisablingEnablingEventsPoint(passitEx, false, false, string.Empty, string.Empty);
								};
							}
							else
							{
								ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate
								{
									passitEx.SCR[passitExe].param_bool[passitTindex] = true;
									passitEx.SCR[passitExe].param_int_save += 1;
									M_Event_ResultWin.singletone.SYS_RUN_WIN_as_townVisit(Pass_title, Pass_text, -164f);
								};
							}
						}
					}
					else if (H_Network.TournamentMode)
					{
						ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
					}
					flag = false;
				}
				break;
			}
			// Passes when some option's conditions hold, and enables that option's nextQuest if
			// one is set.
			case CommandTypes.MultiChice:
			{
				int choice = this.CheckMultChoice(eve, ex);
				if (choice != -1)
				{
					if (eve.SCR[ex].multiChoice[choice].nextQuest != string.Empty)
					{
						this.EnableQuest(eve.SCR[ex].multiChoice[choice].nextQuest);
					}
				}
				else
				{
					flag = (choice != -1);
				}
				break;
			}
			// Shows the mail button once per town stay. lastTownShown keeps the button from being
			// set up again in the same town and is cleared outside towns. The button's delegate
			// sets the counter to 1 and walks the event, after which the check passes.
			case CommandTypes.IfVisitAnyTown:
			{
				if (eve.SCR[ex].param_int_save.Get() <= 0)
				{
					if (Events.InTown && flag && !H_Network.TournamentMode && eve.SCR[ex].lastTownShown != Events.Town_Event.ID)
					{
						eve.SCR[ex].lastTownShown = Events.Town_Event.ID;
						int townIndex = -1;
						for (int t = 0; t < eve.SCR[ex].param_event_ids.Count; t++)
						{
							if (Events.Town_Event.ID == eve.SCR[ex].param_event_ids[t])
							{
								townIndex = t;
								break;
							}
						}
						if (townIndex != -1)
						{
							ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);
							NewEvent passitEx = eve;
							int passitExe = ex;
							ConfigPanel.Twn_Btn_MAIL_delegate = delegate
							{
								passitEx.SCR[passitExe].param_int_save.Set(1);
								this.NEW_DisablingEnablingEventsPoint(passitEx, false, false, string.Empty, string.Empty);
							};
						}
					}
					else if (H_Network.TournamentMode)
					{
						ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
					}
					if (!Events.InTown)
					{
						eve.SCR[ex].lastTownShown = string.Empty;
					}
					flag = false;
				}
				break;
			}
			// Passes once the counter is above 0.
			case CommandTypes.IfSpecialShipBoarded:
				if ((int)eve.SCR[ex].param_int_save <= 0)
				{
					flag = false;
				}
				break;
			// Passes when the combined count of the items listed in param_int[1..] reaches
			// param_int[0]. For example, 10 needed with 4 and 7 owned passes.
			case CommandTypes.CheckAllInAllAmmount:
			{
				int remaining = eve.SCR[ex].param_int[0];
				for (int p = 1; p < eve.SCR[ex].param_int.Count; p++)
				{
					remaining -= SavesManager.Profile.GetTowarCountUNIVERSAL(eve.SCR[ex].param_int[p], 0);
				}
				if (remaining > 0)
				{
					flag = false;
				}
				break;
			}
		}
		eve.SCR[ex].PassThisIF = flag;
		return flag;
	}

	/// <summary>
	/// Returns the index of the first multi-choice option whose conditions all hold, or -1 if none
	/// does. An option with no conditions always matches, and an empty option list returns 0
	/// because the flag starts true.
	/// </summary>
	private int CheckMultChoice(NewEvent eve, int index)
	{
		bool flag = true;
		int choice = 0;
		for (; choice < eve.SCR[index].multiChoice.Count; choice++)
		{
			flag = true;
			List<TaskCondition> conditions = eve.SCR[index].multiChoice[choice].conditions;
			for (int c = 0; c < conditions.Count; c++)
			{
				switch (conditions[c].type)
				{
					case TaskTypes.IfHasItem:
						if (SavesManager.Profile.GetTowarCountUNIVERSAL(conditions[c].valueName, 0) < conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					case TaskTypes.IfHasPiastrs:
						if ((int)SavesManager.Profile.piastresAmount < conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					// Reputation tests are strict: MoreThan needs a value above valueCount and
					// LessThan one below it. valueName holds the faction index as text.
					case TaskTypes.IfFactionReputationMoreThan:
						if ((int)SavesManager.Profile.fractions.fractionToPlayer[int.Parse(conditions[c].valueName)] <= conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					case TaskTypes.IfFactionReputationLessThan:
						if ((int)SavesManager.Profile.fractions.fractionToPlayer[int.Parse(conditions[c].valueName)] >= conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					case TaskTypes.IfItemEquipped:
					{
						bool equipped = false;
						for (int s = 0; s < SavesManager.Profile.allSlotsEqIndx.Length; s++)
						{
							Tovar tovar = null;
							int slotItem = SavesManager.Profile.allSlotsEqIndx[s].Get();
							if (slotItem != -1 && (int)SavesManager.Profile.itemProduct[slotItem] >= 0)
							{
								tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[slotItem]];
							}
							if (tovar != null && conditions[c].valueName == tovar._ID)
							{
								equipped = true;
								break;
							}
						}
						if (!equipped)
						{
							flag = false;
						}
						break;
					}
					case TaskTypes.IfSkillLevelReached:
						if (SavesManager.Profile.skills.GetSkillLevel(int.Parse(conditions[c].valueName).ToEnum<SkillTypes>()) < conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					case TaskTypes.IfStatisticsReached:
						if (SavesManager.Statictics.GetStatisticValue(int.Parse(conditions[c].valueName).ToEnum<StatisticParameters>()) < conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					// Time tests use the rounded map hour and include the bound. IfTimeIsLessThan
					// 12 passes at 12.4 (rounded to 12) and fails at 12.6 (rounded to 13).
					case TaskTypes.IfTimeIsLessThan:
						if (Mathf.RoundToInt(SavesManager.Profile.map.time) > conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					case TaskTypes.IfTimeIsMoreThan:
						if (Mathf.RoundToInt(SavesManager.Profile.map.time) < conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					// These counters live on the condition itself. The plain kinds need at least
					// valueCount; the special-ship kinds need a count above 0.
					case TaskTypes.IfDestroyedInPreviousFight:
					case TaskTypes.IfBoardedInPreviousFight:
						if (conditions[c].counterForTask < conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					case TaskTypes.IfBoardedSpecialShipInPreviousFight:
					case TaskTypes.IfDestroyedSpecialShipInPreviousFight:
						if (conditions[c].counterForTask <= 0)
						{
							flag = false;
						}
						break;
					// Sums the items TW_1 to TW_5.
					case TaskTypes.IfHaveInjuredSailsmens:
					{
						int injured = 0;
						for (int n = 0; n < 5; n++)
						{
							injured += SavesManager.Profile.GetTowarCountUNIVERSAL("TW_" + (n + 1).ToString(), 0);
						}
						if (injured < conditions[c].valueCount)
						{
							flag = false;
						}
						break;
					}
					// Passes when the items listed in paramsString together reach valueCount.
					case TaskTypes.IfHaveAmmountOfDifferntItems:
					{
						int remaining = conditions[c].valueCount;
						foreach (string sysID in conditions[c].paramsString)
						{
							remaining -= SavesManager.Profile.GetTowarCountUNIVERSAL(sysID, 0);
						}
						if (remaining > 0)
						{
							flag = false;
						}
						break;
					}
				}
				if (!flag)
				{
					break;
				}
			}
			if (flag)
			{
				break;
			}
		}
		return flag ? choice : -1;
	}

	/// <summary>
	/// Runs an action command and returns whether the walker may move on. A false result stops the
	/// walk of this event, so the command runs again on the next walk. Commands not listed here
	/// return false.
	/// </summary>
	public bool Do_it(NewEvent eve, int ex, CommandTypes itType)
	{
		bool result = false;
		switch (itType)
		{
			// Stores the price in the first Town command of the linked event and toggles its price
			// children: child 5 when the price is above 100, child 6 when below, and neither at
			// exactly 100.
			case CommandTypes.SetPriceInTown:
			{
				for (int i = 0; i < eve.SCR[ex].param_event[0].SCR.Count; i++)
				{
					if (eve.SCR[ex].param_event[0].SCR[i].type == CommandTypes.Town)
					{
						eve.SCR[ex].param_event[0].SCR[i].param_int_save.Set(eve.SCR[ex].param_int[0]);
						int price = eve.SCR[ex].param_int[0];
						eve.SCR[ex].param_event[0].SCR[i].visualComponent.transform.GetChild(5).gameObject.SetActive(price > 100);
						eve.SCR[ex].param_event[0].SCR[i].visualComponent.transform.GetChild(6).gameObject.SetActive(price < 100);
						break;
					}
				}
				result = true;
				break;
			}
			case CommandTypes.ChangeFactionReputation:
				SavesManager.Fractions.ChangeFrac2Player(eve.SCR[ex].param_int[0], eve.SCR[ex].param_int[1]);
				result = true;
				break;
			// Instantiates a quest prefab by name and hands it this event. Without the factory it
			// returns false, and the command waits.
			case CommandTypes.CreateQuestPrefab:
			{
				ResourcesFactory tutorialQuestsFactory = RecourcesFactoriesManager.GetTutorialQuestsFactory();
				if (tutorialQuestsFactory == null)
				{
					break;
				}
				GameObject questObject = UnityEngine.Object.Instantiate(tutorialQuestsFactory.GetAsset(eve.SCR[ex].param_str[0], true));
				questObject.SetActive(true);
				questObject.GetComponent<AbstractQuest>().SetEvent(eve);
				questObject.GetComponent<AbstractQuest>().Launch();
				result = true;
				break;
			}
			// Restarts the event with ID param_str[0]: it is enabled, its cursor goes to 0, its
			// block days become 0 (or param_int[0] if given), its markers are hidden and it is
			// walked once right away. Events with SaveIndex -1 then have their counters (except
			// those at -1) and town visit flags reset, and any journal note is cleared. Only the
			// first matching ID is used.
			case CommandTypes.EnableEvent:
				foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
				{
					if (newEvent.ID == eve.SCR[ex].param_str[0])
					{
						newEvent.ENABLE.Set(1);
						newEvent.EXE.Set(0);
						newEvent.debug_EXE = 0;
						newEvent.DaysTo_Block.Set(0);
						if (eve.SCR[ex].param_int.Count > 0)
						{
							newEvent.DaysTo_Block.Set(eve.SCR[ex].param_int[0]);
						}
						for (int j = 0; j < newEvent.SCR.Count; j++)
						{
							if (newEvent.SCR[j].visualComponent != null)
							{
								newEvent.SCR[j].visualComponent.SetActive(false);
							}
						}
						this.NEW_DisablingEnablingEventsPoint(newEvent, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf, false, string.Empty, string.Empty);
						for (int k = 0; k < newEvent.SCR.Count; k++)
						{
							if (newEvent.SaveIndex == -1)
							{
								if ((int)newEvent.SCR[k].param_int_save != -1)
								{
									newEvent.SCR[k].param_int_save.Set(0);
								}
								if (newEvent.SCR[k].type == CommandTypes.IfVisitSomeTowns)
								{
									for (int l = 0; l < newEvent.SCR[k].param_bool.Count; l++)
									{
										newEvent.SCR[k].param_bool[l] = false;
									}
								}
							}
						}
						if (newEvent.NewQwestInJournal)
						{
							newEvent.NewQwestInJournal = false;
							this.CheckNewJournalMessage();
						}
						break;
					}
				}
				result = true;
				break;
			// Disables the event with ID param_str[0], hides its markers and, if a value is given,
			// sets its unblock days to param_int[0].
			case CommandTypes.DisableEvent:
				foreach (NewEvent newEvent2 in Events.Singletone.NewEventsList)
				{
					if (newEvent2.ID == eve.SCR[ex].param_str[0])
					{
						newEvent2.ENABLE.Set(0);
						for (int m = 0; m < newEvent2.SCR.Count; m++)
						{
							if (newEvent2.SCR[m].visualComponent != null)
							{
								newEvent2.SCR[m].visualComponent.SetActive(false);
							}
						}
						if (eve.SCR[ex].param_int.Count > 0)
						{
							newEvent2.DaysTo_Unblock.Set(eve.SCR[ex].param_int[0]);
						}
						break;
					}
				}
				result = true;
				break;
			// Map change. The delegate clears the route and the open world, saves, loads map
			// param_int[0], saves again with the cooldown zeroed, restores the map UI and title,
			// and walks all events. It runs behind the black screen when the map is shown, and
			// after opening the map otherwise.
			case CommandTypes.LoadMap:
			{
				int passLmapIndex = eve.SCR[ex].param_int[0];
				H_Core.H_delegate pDegate = delegate ()
				{
					NewGlobalMap.ClearMapTrack();
					NewGlobalMap.singletone.ClearOpenWorld();
					H_Core.GLOBAL_SAVE(false, false, true, false);
					MapLoader.singletone.LOAD_MAP(passLmapIndex);
					H_Core.save_culldown_1sec = 0f;
					H_Core.GLOBAL_SAVE(true, true, true, true);
					NEW_UI_aditional.singletne.UI_map.SetActive(true);
					NEW_UI_aditional.singletne.UI_journBtn.SetActive(true);
					NEW_UI_aditional.singletne.UI_base_down.SetActive(true);
					NEW_UI_aditional.singletne.UI_base_MENU_HELP.SetActive(true);
					NEW_UI_aditional.singletne.Map_title_text.text = H_Localization.GetTextLang("mapname_" + passLmapIndex.ToString(), string.Empty);
					NEW_UI_aditional.singletne.Map_title.SetActive(true);
					NEW_UI_aditional.singletne.Map_title_text.color = new Color32(231, 222, 156, byte.MaxValue);
					NEW_UI_aditional.singletne.Map_title_bg.color = new Color32(0, 17, 24, 230);
					this.NEW_DisablingEnablingEventsPoint(null, false, false, string.Empty, string.Empty);
					NewGlobalMap.singletone.SaveRespawnParameters();
				};
				if (NewGlobalMap.MapShowed)
				{
					H_blackScreen.CallBlackScreen(pDegate);
				}
				else
				{
					NewGlobalMap.singletone.ShowMap(true, pDegate, true);
				}
				result = true;
				break;
			}
			// Adds the journal note only once, lighting both new-task buttons.
			case CommandTypes.MakeNoteInJournal:
				if (!eve.NewQwestInJournal)
				{
					Analytics.singletone.EventQuestStarted(eve);
					Events.Singletone.NewTask_journ_btn.SetActive(true);
					Events.Singletone.NewTask_main_btn.SetActive(true);
					eve.NewQwestInJournal = true;
				}
				result = true;
				break;
			case CommandTypes.RemoveAnyNoteFromJournal:
				if (eve.NewQwestInJournal)
				{
					eve.NewQwestInJournal = false;
					this.CheckNewJournalMessage();
				}
				result = true;
				break;
			// Restarts this event from the beginning. It hides all markers, resets counters except
			// for Town commands and those at -1, clears town visit flags and the journal note, and
			// sets EXE to -1 so the walker's increment brings it to 0.
			case CommandTypes.GoToBeginning:
				for (int n = 0; n < eve.SCR.Count; n++)
				{
					if (eve.SCR[n].visualComponent != null)
					{
						eve.SCR[n].visualComponent.SetActive(false);
					}
				}
				for (int step = 0; step < eve.SCR.Count; step++)
				{
					if (eve.SCR[step].type != CommandTypes.Town && (int)eve.SCR[step].param_int_save != -1)
					{
						eve.SCR[step].param_int_save.Set(0);
					}
					if (eve.SCR[step].type == CommandTypes.IfVisitSomeTowns)
					{
						for (int b = 0; b < eve.SCR[step].param_bool.Count; b++)
						{
							eve.SCR[step].param_bool[b] = false;
						}
					}
				}
				if (eve.NewQwestInJournal)
				{
					eve.NewQwestInJournal = false;
					this.CheckNewJournalMessage();
				}
				eve.EXE.Set(-1);
				eve.debug_EXE = -1;
				result = true;
				break;
			// Gives or takes an item unless WillReciveGlobal is set. When the result window
			// requires a choice, only the command whose position in its run of consecutive
			// ChangeItemAmount commands equals SelectedTrophy takes effect.
			case CommandTypes.ChangeItemAmount:
			{
				if (!M_Event_ResultWin.WillReciveGlobal)
				{
					// Position in the run: with ChangeItemAmount at 4, 5 and 6 after a different
					// command at 3, ex = 6 gives 6 - 3 - 1 = 2.
					int trophyIndex = 0;
					for (int prev = ex - 1; prev >= 0; prev--)
					{
						if (eve.SCR[prev].type != CommandTypes.ChangeItemAmount)
						{
							trophyIndex = ex - prev - 1;
							break;
						}
					}
					if (!M_Event_ResultWin.RequireChoose || trophyIndex == M_Event_ResultWin.singletone.SelectedTrophy)
					{
						int index = eve.SCR[ex].param_int[0];
						int amount = eve.SCR[ex].param_int[1];
						// param_int[0] codes: -200 pays the trophy's count in piastres, -2 pays
						// param_int[1] piastres, -201 or lower gives the trophy's item and count,
						// and 0 or more is a catalog index with param_int[1] as the amount. Other
						// negative codes do nothing.
						if (index == -200)
						{
							SavesManager.Profile.ChangePiastres(M_Event_ResultWin.singletone.GetTovarCountByIndex(trophyIndex), true, false);
						}
						else if (index == -2)
						{
							SavesManager.Profile.ChangePiastres(amount, true, false);
						}
						else
						{
							Tovar tovar = null;
							if (index <= -201)
							{
								tovar = M_Event_ResultWin.singletone.GetTovarByIndex(trophyIndex);
								amount = M_Event_ResultWin.singletone.GetTovarCountByIndex(trophyIndex);
							}
							else if (index >= 0)
							{
								tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
							}
							if (tovar != null)
							{
								// A positive amount adds the item and notifies with a plus sign;
								// zero or a negative amount removes -amount.
								if (amount > 0)
								{
									bool unlocked = false;
									SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, amount, 0, unlocked, false);
									H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "+" + amount.ToString() + " ", tovar._Type == SlotType.Flag || tovar._Type == SlotType.Fraction, false, true, -1, false);
								}
								else
								{
									SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, -amount, 0);
									H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, amount.ToString() + " ", tovar._Type == SlotType.Flag || tovar._Type == SlotType.Fraction, true, false, -1, false);
								}
							}
						}
					}
				}
				result = true;
				break;
			}
			// Changes the count of catalog item param_int[0] in the warehouse of event
			// param_event[0] (using its SaveIndex), unless a choice is required.
			case CommandTypes.ChangeItemAmountForWarehouse:
			{
				if (!M_Event_ResultWin.RequireChoose)
				{
					int itemIndex = eve.SCR[ex].param_int[0];
					int amount = eve.SCR[ex].param_int[1];
					Tovar tovar2 = ConfigPanel.Singleton.TowarListLoad.Tovars[itemIndex];
					int saveIndex = eve.SCR[ex].param_event[0].SaveIndex;
					if (amount > 0)
					{
						SavesManager.Profile.AddTovarUNIVERSAL(itemIndex, amount, saveIndex, false, false);
					}
					else
					{
						SavesManager.Profile.DecTowarUNIVERSAL(itemIndex, -amount, saveIndex);
					}
				}
				result = true;
				break;
			}
			// Moves the named event's cursor to its last command. When the target is this same
			// event, it returns false, so the walk stops here and the last command runs on the
			// next walk; for another event it returns true. An unknown ID also returns false.
			case CommandTypes.EndQuest:
			{
				foreach (NewEvent newEvent3 in Events.Singletone.NewEventsList)
				{
					if (newEvent3.ID == eve.SCR[ex].param_str[0])
					{
						newEvent3.EXE = newEvent3.SCR.Count - 1;
						newEvent3.debug_EXE = newEvent3.SCR.Count - 1;
						result = newEvent3 != eve;
						break;
					}
				}
				break;
			}
			// param_int[0] and param_int[1] give how many of each of the two groups to remove,
			// with -1 meaning all of them. Partial removal starts at a random rank and wraps
			// around: a start of 3 visits ranks 4, 5, 1, 2 and 3. It stops once the count is used
			// up.
			case CommandTypes.RemoveSailsmans:
			{
				int sailorsToRemove = eve.SCR[ex].param_int[0];
				int injuredToRemove = eve.SCR[ex].param_int[1];
				if (sailorsToRemove == -1)
				{
					for (int rank = 0; rank < 5; rank++)
					{
						this.RemoveAllSailsmans("TA_" + (rank + 1).ToString());
						this.RemoveAllSailsmans("TP_" + (rank + 1).ToString());
						this.RemoveAllSailsmans("TC_" + (rank + 1).ToString());
					}
				}
				else
				{
					int firstRank = UnityEngine.Random.Range(0, 5);
					for (int pass = 0; sailorsToRemove > 0 && pass < 5; pass++)
					{
						int rank = (firstRank + pass) % 5;
						this.RemoveSomeSailsmans("TA_" + (rank + 1).ToString(), ref sailorsToRemove);
						this.RemoveSomeSailsmans("TP_" + (rank + 1).ToString(), ref sailorsToRemove);
						this.RemoveSomeSailsmans("TC_" + (rank + 1).ToString(), ref sailorsToRemove);
					}
				}
				if (injuredToRemove == -1)
				{
					for (int rank = 0; rank < 5; rank++)
					{
						this.RemoveAllSailsmans("TW_" + (rank + 1).ToString());
					}
				}
				else
				{
					int firstRank = UnityEngine.Random.Range(0, 5);
					for (int pass = 0; injuredToRemove > 0 && pass < 5; pass++)
					{
						int rank = (firstRank + pass) % 5;
						this.RemoveSomeSailsmans("TW_" + (rank + 1).ToString(), ref injuredToRemove);
					}
				}
				result = true;
				break;
			}
			// An undefined achievement value logs an error and returns false, which holds the
			// event on this command.
			case CommandTypes.GetAchievement:
			{
				if (!Enum.IsDefined(typeof(Achievement), eve.SCR[ex].param_int[0]))
				{
					Debug.LogError("Achievement not defined: " + eve.SCR[ex].param_int[0]);
					break;
				}
				Achievement achievementName = eve.SCR[ex].param_int[0].ToEnum<Achievement>();
				int value = eve.SCR[ex].param_int[1];
				SavesManager.Profile.achievements.UpdateAchievement(achievementName, value);
				result = true;
				break;
			}
			// Adds param_int[0] to morale, capped at 100, then calls ChangeMorale with zeros.
			case CommandTypes.ChangeMoral:
			{
				NewControlling controlling = NewControlling.singletone;
				if (controlling.CurrentMorale + eve.SCR[ex].param_int[0] >= 100f)
				{
					controlling.CurrentMorale = 100f;
				}
				else
				{
					controlling.CurrentMorale += eve.SCR[ex].param_int[0];
				}
				NewControlling.singletone.ChangeMorale(0, 0, 0);
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Removes up to count of the named item and lowers count by the amount removed. For example,
	/// count 7 with 4 owned removes 4 and leaves 3.
	/// </summary>
	private void RemoveSomeSailsmans(string name, ref int count)
	{
		Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == name);
		int removed = Mathf.Min(count, SavesManager.Profile.GetTowarCountUNIVERSAL(tovar._SysIndex, 0));
		count -= removed;
		if (removed != 0)
		{
			SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, -removed, 0, false, false);
			H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + removed.ToString() + " ", tovar._Type == SlotType.Flag || tovar._Type == SlotType.Fraction, true, false, -1, false);
		}
	}

	/// <summary>
	/// Removes the whole stack of the named item and shows a notification.
	/// </summary>
	private void RemoveAllSailsmans(string name)
	{
		Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == name);
		int towarCountUNIVERSAL = SavesManager.Profile.GetTowarCountUNIVERSAL(tovar._SysIndex, 0);
		if (towarCountUNIVERSAL != 0)
		{
			SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, -towarCountUNIVERSAL, 0, false, false);
			H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + towarCountUNIVERSAL.ToString() + " ", tovar._Type == SlotType.Flag || tovar._Type == SlotType.Fraction, true, false, -1, false);
		}
	}

	/// <summary>
	/// Updates the child markers of map icons for events whose current command is a town, fight,
	/// location wait or multi-phase battle. With concret_check set, it handles only that event and
	/// returns after the first pass of the loop; otherwise it handles every event and also runs
	/// CheckLegPrincQuestMarkers on each. Child 3 is the legend marker and child 4 the quest
	/// marker, each shown only if the event is also visible on the map.
	/// </summary>
	public void Refresh_small_icons(NewEvent concret_check = null)
	{
		foreach (NewEvent newEvent in this.NewEventsList)
		{
			NewEvent checkedEvent = newEvent;
			if (concret_check != null)
			{
				checkedEvent = concret_check;
			}
			CommandTypes commandTypes = CommandTypes.None;
			if (checkedEvent.ENABLE.Get() == 1 && checkedEvent.EXE.Get() < checkedEvent.SCR.Count)
			{
				commandTypes = checkedEvent.SCR[checkedEvent.EXE.Get()].type;
			}
			if (commandTypes == CommandTypes.Town || commandTypes == CommandTypes.Fight || commandTypes == CommandTypes.IfVisitLocationInOpenWorld || commandTypes == CommandTypes.MultiPhaseSeaBattle)
			{
				bool questMarker = false;
				bool legendMarker = false;
				int exe = checkedEvent.EXE.Get();
				CMD cmd = checkedEvent.SCR[exe];
				bool showOnMap = false;
				if (cmd.visualComponent != null)
				{
					// Town icons: the price children as in SetPriceInTown, and child 1 when the
					// town's storage holds any item of slot types 0 to 7.
					if (cmd.type == CommandTypes.Town)
					{
						int price = cmd.param_int_save.Get();
						cmd.visualComponent.transform.GetChild(5).gameObject.SetActive(price > 100);
						cmd.visualComponent.transform.GetChild(6).gameObject.SetActive(price < 100);
						bool active = false;
						for (int i = 0; i < 8; i++)
						{
							if (SavesManager.Profile.GetTowarCountTypeUNIVERSAL((SlotType)i, checkedEvent.SaveIndex) > 0)
							{
								active = true;
								break;
							}
						}
						cmd.visualComponent.transform.GetChild(1).gameObject.SetActive(active);
					}
					bool isFight = cmd.type == CommandTypes.Fight || cmd.type == CommandTypes.MultiPhaseSeaBattle;
					if (isFight)
					{
						cmd.visualComponent.transform.GetChild(2).gameObject.SetActive(isFight);
					}
					// If the next command is a location wait that is not the last command, this
					// event's own icon is marked at once, as legend or quest by IS_LEGEND.
					if (exe + 1 < checkedEvent.SCR.Count - 1 && checkedEvent.SCR[exe + 1].type == CommandTypes.IfVisitLocationInOpenWorld)
					{
						if (checkedEvent.IS_LEGEND)
						{
							legendMarker = true;
						}
						else
						{
							questMarker = true;
						}
						showOnMap = checkedEvent.ShowOnMap;
					}
					// Otherwise scans the other enabled events from their cursors forward,
					// stopping at the first later WAIT or DO command other than
					// IfVisitLandLocation. A town-visit condition pointing at this event marks it
					// when that condition is at the cursor or the command before it last passed
					// (PassThisIF). The marker's visibility comes from the event doing the
					// pointing.
					foreach (NewEvent otherEvent in this.NewEventsList)
					{
						if (legendMarker || questMarker)
						{
							break;
						}
						if (otherEvent.ENABLE.Get() != 1)
						{
							continue;
						}
						int otherExe = otherEvent.EXE.Get();
						for (int j = otherExe; j < otherEvent.SCR.Count; j++)
						{
							CommandTypes type = otherEvent.SCR[j].type;
							if (type != CommandTypes.IfVisitLandLocation && j > otherExe && (otherEvent.SCR[j].WAIT || otherEvent.SCR[j].DO))
							{
								break;
							}
							if (type == CommandTypes.IfVisitOneTown || type == CommandTypes.IfVisitLandLocation)
							{
								if (otherEvent.SCR[j].param_event.Count > 0 && otherEvent.SCR[j].param_event[0] == checkedEvent)
								{
									if (j == otherExe || (j > otherExe && otherEvent.SCR[j - 1].PassThisIF))
									{
										if (otherEvent.IS_LEGEND)
										{
											legendMarker = true;
										}
										else
										{
											questMarker = true;
										}
									}
									showOnMap |= otherEvent.ShowOnMap;
									break;
								}
							}
							else if (type == CommandTypes.IfVisitSomeTowns)
							{
								if (j == otherExe || (j > otherExe && otherEvent.SCR[j - 1].PassThisIF))
								{
									for (int k = 0; k < otherEvent.SCR[j].param_event.Count; k++)
									{
										if (otherEvent.SCR[j].param_event[k] == checkedEvent && !otherEvent.SCR[j].param_bool[k])
										{
											if (otherEvent.IS_LEGEND)
											{
												legendMarker = true;
											}
											else
											{
												questMarker = true;
											}
											showOnMap |= otherEvent.ShowOnMap;
											break;
										}
									}
									if (legendMarker || questMarker)
									{
										break;
									}
								}
							}
							else if (type == CommandTypes.IfVisitAnyTown)
							{
								if ((otherEvent.SCR[j].param_bool.Count > 0 && !otherEvent.SCR[j].param_bool[0]) || otherEvent.SCR[j].param_bool.Count <= 0)
								{
									if (j == otherExe || (j > otherExe && otherEvent.SCR[j - 1].PassThisIF))
									{
										for (int l = 0; l < otherEvent.SCR[j].param_event.Count; l++)
										{
											if (otherEvent.SCR[j].param_event[l] == checkedEvent)
											{
												if (otherEvent.IS_LEGEND)
												{
													legendMarker = true;
												}
												else
												{
													questMarker = true;
												}
												showOnMap |= otherEvent.ShowOnMap;
												break;
											}
										}
										if (legendMarker || questMarker)
										{
											break;
										}
									}
								}
							}
							// A faction-town condition marks this icon when its faction equals
							// param_int[1] of this event's current command.
							if (type == CommandTypes.IfVisitAnyFractionTown && otherEvent.SCR[j].param_int[0] == checkedEvent.SCR[exe].param_int[1])
							{
								questMarker = true;
								showOnMap |= otherEvent.ShowOnMap;
								break;
							}
						}
					}
					if (H_Network.TournamentMode)
					{
						cmd.visualComponent.transform.GetChild(3).gameObject.SetActive(false);
						cmd.visualComponent.transform.GetChild(4).gameObject.SetActive(false);
					}
					else
					{
						cmd.visualComponent.transform.GetChild(3).gameObject.SetActive(legendMarker && showOnMap);
						cmd.visualComponent.transform.GetChild(4).gameObject.SetActive(questMarker && showOnMap);
					}
				}
			}
			if (concret_check != null)
			{
				return;
			}
			this.CheckLegPrincQuestMarkers(checkedEvent);
		}
	}

	/// <summary>
	/// True when ico is the icon with the given id, and quest sits at the given step (by debug_EXE)
	/// on a waiting command with cmd 44 whose param_int[0] is locationId, and the icon's first
	/// command has a marker on the current map. In that case it may also show the marker and its
	/// legend child.
	/// </summary>
	private bool CheckConditionVisitLandLocationWait(NewEvent ico, NewEvent quest, string id, int step, int locationId, bool activateComponent = true, bool isLegend = false)
	{
		bool result = false;
		if (ico.ID == id && quest.debug_EXE == step && quest.SCR[quest.debug_EXE].param_int[0] == locationId && quest.SCR[quest.debug_EXE].cmd == 44 && quest.SCR[quest.debug_EXE].WAIT && ico.SCR[0].visualComponent != null && ico.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
		{
			result = true;
			if (activateComponent)
			{
				ico.SCR[0].visualComponent.SetActive(true);
			}
			if (isLegend)
			{
				ico.SCR[0].visualComponent.transform.GetChild(3).gameObject.SetActive(true);
			}
		}
		return result;
	}

	/// <summary>
	/// Handles a fixed set of island icons tied to the listed quests. Every icon in the set except
	/// IslOskolok is hidden first, then shown again when an enabled quest is at the step that waits
	/// for that island's location; the LegPrinc steps also show the legend child. Icons outside the
	/// set, or without a marker, are left alone.
	/// </summary>
	private void CheckLegPrincQuestMarkers(NewEvent ico)
	{
		if ((ico.ID != "IslOskolok" && ico.ID != "Land_Title_1" && ico.ID != "IslForgotten" && ico.ID != "IslOskolok__DLCFrac_7_3" && ico.ID != "IslLost__DLCFrac_7_3" && ico.ID != "IslOskolok__DLCFrac_7_5" && ico.ID != "IslForgotten__DLCFrac_7_5" && ico.ID != "IslForgotten__DLCFrac_7_7" && ico.ID != "IslOskolok__DLCFrac_7_9" && ico.ID != "IslForgotten__DLCFrac_7_9") || ico.SCR[0].visualComponent == null)
		{
			return;
		}
		if (ico.ID == "Land_Title_1" || ico.ID == "IslForgotten" || ico.ID == "IslOskolok__DLCFrac_7_3" || ico.ID == "IslLost__DLCFrac_7_3" || ico.ID == "IslOskolok__DLCFrac_7_5" || ico.ID == "IslForgotten__DLCFrac_7_5" || ico.ID == "IslForgotten__DLCFrac_7_7" || ico.ID == "IslOskolok__DLCFrac_7_9" || ico.ID == "IslForgotten__DLCFrac_7_9")
		{
			ico.SCR[0].visualComponent.SetActive(false);
		}
		NewEvent newEvent = this.NewEventsList.Find((NewEvent e) => e.ID == "LegPrinc");
		if (newEvent != null && newEvent.ENABLE.Get() == 1)
		{
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslOskolok", 18, 20, false, true);
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "Land_Title_1", 21, 58, true, true);
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslOskolok", 24, 20, false, true);
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslForgotten", 55, 29, true, true);
		}
		newEvent = this.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_3");
		if (newEvent != null && newEvent.ENABLE.Get() == 1)
		{
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslOskolok__DLCFrac_7_3", 2, 6, true, false);
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslLost__DLCFrac_7_3", 5, 72, true, false);
		}
		newEvent = this.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_5");
		if (newEvent != null && newEvent.ENABLE.Get() == 1)
		{
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslOskolok__DLCFrac_7_5", 2, 5, true, false);
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslForgotten__DLCFrac_7_5", 5, 45, true, false);
		}
		newEvent = this.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_7");
		if (newEvent != null && newEvent.ENABLE.Get() == 1)
		{
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslForgotten__DLCFrac_7_7", 2, 39, true, false);
		}
		newEvent = this.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_9");
		if (newEvent != null && newEvent.ENABLE.Get() == 1)
		{
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslOskolok__DLCFrac_7_9", 2, 0, true, false);
			this.CheckConditionVisitLandLocationWait(ico, newEvent, "IslForgotten__DLCFrac_7_9", 5, 24, true, false);
		}
	}

	/// <summary>
	/// Rewinds over the run of IF commands just before EXE to the run's first command, resetting
	/// WaitHours and IfVisitAnyTown counters on the way, and shows that command's marker according
	/// to ShowOnMap. Example: IF commands at 2, 3 and 4 after a non-IF at 1, with EXE 5, rewind to
	/// 2. It returns false and leaves EXE alone when the command before EXE is not an IF, or when
	/// EXE is 0.
	/// </summary>
	public bool Back_TO_First_IF(NewEvent eve, int EXE)
	{
		int firstIf = -1;
		for (int i = EXE - 1; i >= 0; i--)
		{
			if (eve.SCR[i].IF)
			{
				firstIf = i;
				if (eve.SCR[i].type == CommandTypes.WaitHours || eve.SCR[i].type == CommandTypes.IfVisitAnyTown)
				{
					eve.SCR[i].param_int_save.Set(0);
				}
			}
			else
			{
				break;
			}
		}
		if (firstIf != -1 && firstIf != EXE)
		{
			eve.EXE.Set(firstIf);
			eve.debug_EXE = firstIf;
			if (eve.SCR[firstIf].visualComponent != null)
			{
				eve.SCR[firstIf].visualComponent.SetActive(eve.ShowOnMap);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks the scripts of all enabled events, or only Focus when one is given, running each from
	/// its cursor until a command waits, a condition fails, an action declines or the event ends.
	/// Waiting commands consume Answer_FORVARD (advance) or Answer_BACK (step back) and otherwise
	/// go to CheckWait; condition commands go to PassIF and action commands to Do_it. In tournament
	/// mode it then hides markers, except those on a location wait that leads to a map load, town
	/// or fort.
	/// </summary>
	public void NEW_DisablingEnablingEventsPoint(NewEvent Focus = null, bool CanExecuteFight = true, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "")
	{
		if (!T_Core.MyShip.DEFEATED)
		{
			// Fights are held back while a message is open, in a town view with the map closed and
			// no town clicked, while the open-world lock is above 0.1 off the map, in tournament
			// mode, and during explore or boarding.
			if (H_Message.singletone.MsgWin.activeSelf || (Events.InTown && !NewGlobalMap.MapShowed && !PointOnMap.ClickedTown) || (Events.LockFightInOpenWorld > 0.1f && !NewGlobalMap.MapShowed) || H_Network.TournamentMode || Explore.ExploreMode || Explore.AbordageMode)
			{
				CanExecuteFight = false;
			}
			// Allows one new fight per walk; CheckWait sets this flag once a fight is taken.
			this.DoneOneFightPerCheck = false;
			// Events are walked only while the result window is closed, or when the window belongs
			// to Focus. A null Focus also passes when no event owns the window.
			if (!M_Event_ResultWin.singletone.MySelf.activeSelf || Events.ShowText_Event == Focus)
			{
				foreach (NewEvent newEvent in this.NewEventsList)
				{
					if (Focus != null)
					{
						if (newEvent != Focus)
						{
							continue;
						}
					}
					if (newEvent.ENABLE.Get() != 1)
					{
						continue;
					}
					// In dev mode, a pending SET_EXE moves the cursor once and is then cleared.
					if (H_Core.DEV_MODE && newEvent.SET_EXE != -1)
					{
						newEvent.EXE.Set(newEvent.SET_EXE);
						newEvent.debug_EXE = newEvent.SET_EXE;
						newEvent.SET_EXE = -1;
					}
					// Quest and legend events referenced by the remaining commands take on this
					// event's map visibility.
					for (int i = newEvent.EXE.Get(); i < newEvent.SCR.Count; i++)
					{
						foreach (NewEvent linkedEvent in newEvent.SCR[i].param_event)
						{
							if (linkedEvent.HAVE_QWEST || linkedEvent.IS_LEGEND)
							{
								linkedEvent.ShowOnMap = newEvent.ShowOnMap;
							}
						}
					}
					int steps = 0;
					for (;;)
					{
						int exe = newEvent.EXE.Get();
						if (exe >= newEvent.SCR.Count)
						{
							break;
						}
						CommandTypes type = newEvent.SCR[exe].type;
						if (newEvent.SCR[exe].WAIT)
						{
							// A forward answer hides this command's marker and earlier ones and
							// advances; at the last command it ends the event and saves the game.
							if (newEvent.Answer_FORVARD)
							{
								newEvent.Answer_FORVARD = false;
								newEvent.Answer_BACK = false;
								if (newEvent.SCR[exe].visualComponent != null)
								{
									newEvent.SCR[exe].visualComponent.SetActive(false);
								}
								for (int k = exe - 1; k >= 0; k--)
								{
									if (newEvent.SCR[k].visualComponent != null)
									{
										newEvent.SCR[k].visualComponent.SetActive(false);
									}
								}
								if (newEvent.EXE.Get() < newEvent.SCR.Count - 1)
								{
									newEvent.EXE += 1;
									newEvent.debug_EXE++;
								}
								else
								{
									// Ending: the event is disabled and counted as a legend or a
									// quest, any window it owns is released, its markers are
									// hidden, its counters (except those at -1) and town visit
									// flags are reset, and its journal note is cleared.
									newEvent.ENABLE.Set(0);
									if (newEvent.IS_LEGEND)
									{
										SavesManager.Statictics.legendsDone += 1;
									}
									else
									{
										if (Events.ShowText_Event != null && newEvent.ID.Equals(Events.ShowText_Event.ID))
										{
											Events.ShowText_Event = null;
										}
										if (newEvent.HAVE_QWEST)
										{
											SavesManager.Statictics.questsDone += 1;
											if (!newEvent.IS_LEGEND)
											{
												Analytics.singletone.EventQuestEnded(newEvent.ID);
											}
											if (H_Core.DLC_TOWN)
											{
												OurTownScript.Singleton.CheckQuest(newEvent.ID);
											}
										}
									}
									for (int l = 0; l < newEvent.SCR.Count; l++)
									{
										if (newEvent.SCR[l].visualComponent != null)
										{
											newEvent.SCR[l].visualComponent.SetActive(false);
										}
									}
									for (int m = 0; m < newEvent.SCR.Count; m++)
									{
										if ((int)newEvent.SCR[m].param_int_save != -1)
										{
											newEvent.SCR[m].param_int_save.Set(0);
										}
										if (newEvent.SCR[m].type == CommandTypes.IfVisitSomeTowns)
										{
											for (int n = 0; n < newEvent.SCR[m].param_bool.Count; n++)
											{
												newEvent.SCR[m].param_bool[n] = false;
											}
										}
									}
									if (newEvent.NewQwestInJournal)
									{
										newEvent.NewQwestInJournal = false;
										this.CheckNewJournalMessage();
									}
									H_Core.GLOBAL_SAVE(true, true, true, true);
									break;
								}
							}
							else if (newEvent.Answer_BACK)
							{
								// A back answer hides the marker and returns to the first IF of
								// the run before this command, or one command back if there is no
								// such run, never going below 0.
								newEvent.Answer_FORVARD = false;
								newEvent.Answer_BACK = false;
								if (newEvent.SCR[exe].visualComponent != null)
								{
									newEvent.SCR[exe].visualComponent.SetActive(false);
								}
								if (!this.Back_TO_First_IF(newEvent, exe))
								{
									newEvent.EXE -= 1;
									newEvent.debug_EXE--;
								}
								if (newEvent.EXE.Get() < 0)
								{
									newEvent.EXE.Set(0);
									newEvent.debug_EXE = 0;
								}
							}
							else
							{
								// No answer yet: the command does its waiting work, and the walk
								// of this event stops.
								this.CheckWait(newEvent, exe, type, CanExecuteFight, AllowDecline, OverrideTextAccept, OverrideTextTitle);
								break;
							}
						}
						else if (newEvent.SCR[exe].IF)
						{
							// A failed condition rewinds to the first IF of its run, so the whole
							// chain of conditions is checked again from its start on the next
							// walk. A failure at command 0 just stops.
							if (!this.PassIF(newEvent, exe, type))
							{
								if (exe == 0)
								{
									break;
								}
								this.Back_TO_First_IF(newEvent, exe);
								break;
							}
							if (newEvent.EXE.Get() < newEvent.SCR.Count - 1)
							{
								newEvent.EXE += 1;
								newEvent.debug_EXE++;
							}
							else
							{
								// Ending after a condition leaves the counters of the
								// previous-fight, boarding, destruction and fort commands
								// untouched and resets the others. No save happens on this path.
								newEvent.ENABLE.Set(0);
								if (newEvent.IS_LEGEND)
								{
									SavesManager.Statictics.legendsDone += 1;
								}
								else
								{
									if (Events.ShowText_Event != null && newEvent.ID.Equals(Events.ShowText_Event.ID))
									{
										Events.ShowText_Event = null;
									}
									if (newEvent.HAVE_QWEST)
									{
										SavesManager.Statictics.questsDone += 1;
										if (!newEvent.IS_LEGEND)
										{
											Analytics.singletone.EventQuestEnded(newEvent.ID);
										}
										if (H_Core.DLC_TOWN)
										{
											OurTownScript.Singleton.CheckQuest(newEvent.ID);
										}
									}
								}
								for (int v = 0; v < newEvent.SCR.Count; v++)
								{
									if (newEvent.SCR[v].visualComponent != null)
									{
										newEvent.SCR[v].visualComponent.SetActive(false);
									}
								}
								for (int w = 0; w < newEvent.SCR.Count; w++)
								{
									if ((int)newEvent.SCR[w].param_int_save != -1 && newEvent.SCR[w].type != CommandTypes.IfEnemyDestroyedInPreviousFight && newEvent.SCR[w].type != CommandTypes.IfBoardedInPreviousFight && newEvent.SCR[w].type != CommandTypes.IfDoneBoardings && newEvent.SCR[w].type != CommandTypes.IfDoneEnemyDestructions && newEvent.SCR[w].type != CommandTypes.IfDestroyedForts)
									{
										newEvent.SCR[w].param_int_save.Set(0);
									}
									if (newEvent.SCR[w].type == CommandTypes.IfVisitSomeTowns)
									{
										for (int x = 0; x < newEvent.SCR[w].param_bool.Count; x++)
										{
											newEvent.SCR[w].param_bool[x] = false;
										}
									}
								}
								if (newEvent.NewQwestInJournal)
								{
									newEvent.NewQwestInJournal = false;
									this.CheckNewJournalMessage();
								}
								break;
							}
						}
						else if (newEvent.SCR[exe].DO)
						{
							// A declined action stops the walk, so it is tried again next time.
							if (!this.Do_it(newEvent, exe, type))
							{
								break;
							}
							if (newEvent.EXE.Get() < newEvent.SCR.Count - 1)
							{
								newEvent.EXE += 1;
								newEvent.debug_EXE++;
							}
							else
							{
								newEvent.ENABLE.Set(0);
								if (newEvent.IS_LEGEND)
								{
									SavesManager.Statictics.legendsDone += 1;
								}
								else
								{
									if (Events.ShowText_Event != null && newEvent.ID.Equals(Events.ShowText_Event.ID))
									{
										Events.ShowText_Event = null;
									}
									if (newEvent.HAVE_QWEST)
									{
										SavesManager.Statictics.questsDone += 1;
										if (!newEvent.IS_LEGEND)
										{
											Analytics.singletone.EventQuestEnded(newEvent.ID);
										}
										if (H_Core.DLC_TOWN)
										{
											OurTownScript.Singleton.CheckQuest(newEvent.ID);
										}
									}
								}
								for (int s = 0; s < newEvent.SCR.Count; s++)
								{
									if (newEvent.SCR[s].visualComponent != null)
									{
										newEvent.SCR[s].visualComponent.SetActive(false);
									}
								}
								for (int t = 0; t < newEvent.SCR.Count; t++)
								{
									if ((int)newEvent.SCR[t].param_int_save != -1)
									{
										newEvent.SCR[t].param_int_save.Set(0);
									}
									if (newEvent.SCR[t].type == CommandTypes.IfVisitSomeTowns)
									{
										for (int u = 0; u < newEvent.SCR[t].param_bool.Count; u++)
										{
											newEvent.SCR[t].param_bool[u] = false;
										}
									}
								}
								if (newEvent.NewQwestInJournal)
								{
									newEvent.NewQwestInJournal = false;
									this.CheckNewJournalMessage();
								}
								break;
							}
						}
						// Stops after 1000 commands in one walk and reports it in a message.
						steps++;
						if (steps > 1000)
						{
							H_Message.ShowMessage("INFINITY BREAKED in" + newEvent.NAME, "OK");
							break;
						}
					}
				}
			}
		}
		// In tournament mode, every marker from the cursor onward is hidden, except on a location
		// wait followed by a map load, town or fort. The following command is only looked at when
		// at least two commands follow the wait.
		if (H_Network.TournamentMode)
		{
			foreach (NewEvent newEvent3 in Events.Singletone.NewEventsList)
			{
				if (newEvent3.ENABLE.Get() == 1)
				{
					for (int j = newEvent3.EXE.Get(); j < newEvent3.SCR.Count; j++)
					{
						CommandTypes nextType = CommandTypes.None;
						if (newEvent3.SCR[j].type == CommandTypes.IfVisitLocationInOpenWorld && j + 2 < newEvent3.SCR.Count)
						{
							nextType = newEvent3.SCR[j + 1].type;
						}
						if (newEvent3.SCR[j].visualComponent != null && nextType != CommandTypes.LoadMap && nextType != CommandTypes.Town && nextType != CommandTypes.Fort)
						{
							newEvent3.SCR[j].visualComponent.SetActive(false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the shared instance and allocates the three bar slots before any Start runs.
	/// </summary>
	private void Awake()
	{
		Events.Singletone = this;
		this.FightBar_event = new NewEvent[3];
	}

	/// <summary>
	/// Index of the event with this ID in NewEventsList, as built by ResetEvents, or -1 if the ID
	/// is unknown.
	/// </summary>
	public int GetEventIndex(string id)
	{
		if (this.eventIndexes.ContainsKey(id))
		{
			return this.eventIndexes[id];
		}
		return -1;
	}

	/// <summary>
	/// Lights both new-task buttons only while some enabled event still has a journal note.
	/// </summary>
	public void CheckNewJournalMessage()
	{
		Events.Singletone.NewTask_journ_btn.SetActive(false);
		Events.Singletone.NewTask_main_btn.SetActive(false);
		foreach (NewEvent newEvent in this.NewEventsList)
		{
			if (newEvent.ENABLE.Get() == 1 && newEvent.NewQwestInJournal)
			{
				Events.Singletone.NewTask_journ_btn.SetActive(true);
				Events.Singletone.NewTask_main_btn.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Loads the events before the journal check, because that check reads the event list.
	/// </summary>
	private void Start()
	{
		this.ResetEvents();
		this.CheckNewJournalMessage();
		WeatherController.SetWeather(false);
	}

	/// <summary>
	/// Per-frame work. On the map it ends any running sea battle, fades in the bar shadow and
	/// animates the bars; off the map it unlocks fights over time and drives a running battle. In
	/// the open world during main gameplay it also turns the sky and, every half second, updates
	/// the nearest enemy and the escape state.
	/// </summary>
	private void Update()
	{
		if (NewGlobalMap.MapShowed)
		{
			if (this.mtsfStarted)
			{
				this.mtsfCheckForComlite();
			}
			if (Events.FightBAR_cnt != 0)
			{
				H_math.Fade(ref Events.FightBAR_shadowAlpha, 0.7f, 0.5f, false);
				this.FightBAR_shadow.color = Color.black * Events.FightBAR_shadowAlpha;
				if (!this.FightBAR_shadow.gameObject.activeSelf)
				{
					this.FightBAR_shadow.gameObject.SetActive(true);
				}
			}
			// Fill eases toward 0.14 + skipValue * 0.7, and all three fill images share the same
			// value.
			for (int i = 0; i < 3; i++)
			{
				if (this.FightBAR[i].activeSelf)
				{
					float fill = this.FightBAR_skip2[i].fillAmount;
					H_math.Flow(ref fill, 0.14f + this.FightBAR_skipValue[i] * 0.7f, 3, 4, false);
					this.FightBAR_skip1[i].fillAmount = fill;
					this.FightBAR_skip2[i].fillAmount = fill;
					this.FightBAR_skip3[i].fillAmount = fill;
					bool moved = false;
					if (this.FightBAR_appearCURR[i] != this.FightBAR_appearTARG[i])
					{
						moved = true;
						H_math.Fade(ref this.FightBAR_appearCURR[i], this.FightBAR_appearTARG[i], 4f, false);
						H_math.Flow(ref this.FightBAR_appearCURR[i], this.FightBAR_appearTARG[i], 1, 2, false);
						// A bar sent off screen is deactivated once it passes below -143, and the
						// remaining bars shift 103 toward the centre. Bars on the left move right,
						// bars on the right move left, and a centred bar follows whichever side
						// still has bars. Example: with bars targeting -103 and 103, if the right
						// one leaves, the left one moves to 0.
						if (this.FightBAR_appearTARG[i] < 0f && this.FightBAR_appearCURR[i] < -143f)
						{
							Events.FightBAR_cnt--;
							if (Events.FightBAR_cnt < 0)
							{
								Events.FightBAR_cnt = 0;
							}
							this.FightBAR[i].SetActive(false);
							bool anyLeft = false;
							bool anyRight = false;
							for (int j = 0; j < 3; j++)
							{
								if (this.FightBAR[j].activeSelf && this.FightBAR_slide_TARG[j] <= -50f)
								{
									anyLeft = true;
									break;
								}
							}
							for (int k = 0; k < 3; k++)
							{
								if (this.FightBAR[k].activeSelf && this.FightBAR_slide_TARG[k] >= 50f)
								{
									anyRight = true;
									break;
								}
							}
							for (int l = 0; l < 3; l++)
							{
								if (this.FightBAR[l].activeSelf && this.FightBAR_slide_TARG[l] <= -50f)
								{
									this.FightBAR_slide_TARG[l] += 103f;
								}
								else if (this.FightBAR[l].activeSelf && this.FightBAR_slide_TARG[l] >= 50f)
								{
									this.FightBAR_slide_TARG[l] -= 103f;
								}
								else if (anyLeft)
								{
									this.FightBAR_slide_TARG[l] += 103f;
								}
								else if (anyRight)
								{
									this.FightBAR_slide_TARG[l] -= 103f;
								}
							}
						}
					}
					if (this.FightBAR_slide_CURR[i] != this.FightBAR_slide_TARG[i])
					{
						moved = true;
						H_math.Fade(ref this.FightBAR_slide_CURR[i], this.FightBAR_slide_TARG[i], 4f, false);
						H_math.Flow(ref this.FightBAR_slide_CURR[i], this.FightBAR_slide_TARG[i], 1, 2, false);
					}
					if (moved)
					{
						this.FightBAR_rect[i].anchoredPosition = new Vector2(this.FightBAR_slide_CURR[i], this.FightBAR_appearCURR[i]);
					}
				}
			}
		}
		else
		{
			if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf)
			{
				H_math.Fade(ref Events.LockFightInOpenWorld, 0f, 1f, false);
			}
			if (this.mtsfStarted)
			{
				this.mtsfChecker();
			}
		}
		// The shadow fades out when no bars are counted, when the map is closed, or when every bar
		// is below 40, and it is deactivated at alpha 0.
		if (Events.FightBAR_cnt == 0 || !NewGlobalMap.MapShowed || (this.FightBAR_appearCURR[0] < 40f && this.FightBAR_appearCURR[1] < 40f && this.FightBAR_appearCURR[2] < 40f))
		{
			if (this.FightBAR_shadow.gameObject.activeSelf)
			{
				H_math.Fade(ref Events.FightBAR_shadowAlpha, 0f, 0.6f, false);
				this.FightBAR_shadow.color = Color.black * Events.FightBAR_shadowAlpha;
				if (Events.FightBAR_shadowAlpha == 0f)
				{
					this.FightBAR_shadow.gameObject.SetActive(false);
				}
			}
		}
		if (!NewGlobalMap.MapShowed && H_Core.Main_Gameplay)
		{
			WeatherController.Singleton.skyBoxTransform.Rotate(0f, 0f, -Time.deltaTime * 0.5f);
			WeatherController.Singleton.skyBoxTransform.GetChild(0).Rotate(0f, Time.deltaTime * 0.5f, 0f);
			WeatherController.Singleton.starsTransform.Rotate(0f, 0f, Time.deltaTime * 0.5f);
			if (T_Core.MyShip.DEFEATED)
			{
				Events.RequestEscape = 0;
			}
			// Freq_halfsec resets to 0 once it passes 0.5, and the checks below run only on that
			// frame.
			Events.Freq_halfsec += Time.deltaTime;
			if (Events.Freq_halfsec > 0.5)
			{
				Events.Freq_halfsec = 0f;
			}
			if (Events.Freq_halfsec == 0f && !NewGlobalMap.MapTargetShowed)
			{
				T_Core.MyShip.FindNearesShip(true, Ship.searchRadius, false, true);
				NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
				// Escape state: 1 becomes 2 once an enemy is near. At 2, when no enemy is near, an
				// escape is counted in statistics if an AI ship with faction code 100 or more is
				// still undefeated and has not surrendered. Then, unless a colossus attack is
				// running, the pending fight event is answered forward and walked, or all events
				// are walked if there is none.
				if (Events.RequestEscape == 1 && NewControlling.EnemyInAGR != null)
				{
					Events.RequestEscape = 2;
				}
				else if (Events.RequestEscape == 2 && NewControlling.EnemyInAGR == null)
				{
					if (!T_Core.MyShip.DEFEATED)
					{
						Ship[] shipsArray = Ship.ShipsArray;
						int shipCount = shipsArray.Length;
						for (int m = 0; m < shipCount; m++)
						{
							Ship ship = shipsArray[m];
							if (!ship.is_Me && !ship.IsTower && ship.is_AI && ship.FracIndex >= 100 && !ship.DEFEATED && !ship.ESC_SURREND)
							{
								SavesManager.Statictics.timesEscaped += 1;
								Debug.Log("------------++++ ESCAPE");
								break;
							}
						}
					}
					if (ColossusAttack.AttackCount == 0)
					{
						if (Events.FightBarEventCurrent != null)
						{
							Events.FightBarEventCurrent.Answer_FORVARD = true;
							this.NEW_DisablingEnablingEventsPoint(Events.FightBarEventCurrent, true, false, string.Empty, string.Empty);
							Events.FightBarEventCurrent = null;
						}
						else
						{
							this.NEW_DisablingEnablingEventsPoint(null, false, false, string.Empty, string.Empty);
						}
					}
					if (Events.FightBarEventCurrent != null && NewControlling.EnemyInAGR == null && NewControlling.EnemyInVISION == null)
					{
						Events.FightBarEventCurrent = null;
					}
					Journal.singletone.Recalc_Reputation();
					Events.RequestEscape = 0;
				}
				// Slow motion above 1 is reset to 1 whenever the game is zoomed, an enemy is near,
				// a colossus attack is running or the player is in town.
				bool pHide = !NewControlling.zoom && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount == 0 && !Events.InTown;
				if (!pHide && H_Core.UserSlowMo > 1f)
				{
					H_Core.SetSlowMo(1f);
				}
			}
			// The pick-up button shows only when there is loot around, with no zoom, no near
			// enemy, no explore or boarding, and hidePickUp unset.
			NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(NewControlling.AnyLootAround && !NewControlling.zoom && NewControlling.EnemyInAGR == null && !Explore.ExploreMode && !Explore.AbordageMode && !NEW_UI_aditional.singletne.hidePickUp);
		}
	}

	/// <summary>
	/// Hides the marker of the current command of every enabled event whose cursor is within its
	/// command list.
	/// </summary>
	public void HideCurrentExeVisual()
	{
		for (int i = 0; i < this.NewEventsList.Count; i++)
		{
			if (this.NewEventsList[i].ENABLE.Get() == 1)
			{
				int value = this.NewEventsList[i].EXE.Get();
				if (value < this.NewEventsList[i].SCR.Count && this.NewEventsList[i].SCR[value].visualComponent)
				{
					this.NewEventsList[i].SCR[value].visualComponent.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Unloads the event asset on quit.
	/// </summary>
	private void OnApplicationQuit()
	{
		Resources.UnloadAsset(this.eventsScrObj);
	}

	/// <summary>
	/// First choice button. It enables the quest in param_str[1] if one is set, then, unless the
	/// window's event is at its last command, advances that event and walks all events. Fights are
	/// allowed on that walk only with no near enemy, the reward window closed and no micro event
	/// unless the map is shown. The second and third handlers do the same with param_str[3] and
	/// param_str[5].
	/// </summary>
	private void OnMultiChoiceFirstChoiceBtn()
	{
		if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[1] != string.Empty)
		{
			this.EnableQuest(Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[1]);
		}
		if (Events.ShowText_Event.EXE < Events.ShowText_Event.SCR.Count - 1)
		{
			Events.ShowText_Event.EXE += 1;
			Events.ShowText_Event.debug_EXE++;
			Events.Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed), false, string.Empty, string.Empty);
		}
	}

	private void OnMultiChoiceSecondChioceBtn()
	{
		if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[3] != string.Empty)
		{
			this.EnableQuest(Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[3]);
		}
		if (Events.ShowText_Event.EXE < Events.ShowText_Event.SCR.Count - 1)
		{
			Events.ShowText_Event.EXE += 1;
			Events.ShowText_Event.debug_EXE++;
			Events.Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed), false, string.Empty, string.Empty);
		}
	}

	private void OnMultiChoiceThirdChioceBtn()
	{
		if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[5] != string.Empty)
		{
			this.EnableQuest(Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[5]);
		}
		if (Events.ShowText_Event.EXE < Events.ShowText_Event.SCR.Count - 1)
		{
			Events.ShowText_Event.EXE += 1;
			Events.ShowText_Event.debug_EXE++;
			Events.Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed), false, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// Restarts the first event with this ID in the same way as EnableEvent, but without a
	/// block-day value. An unknown ID does nothing.
	/// </summary>
	public void EnableQuest(string nextQuest)
	{
		foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
		{
			if (newEvent.ID == nextQuest)
			{
				newEvent.ENABLE.Set(1);
				newEvent.EXE.Set(0);
				newEvent.debug_EXE = 0;
				newEvent.DaysTo_Block.Set(0);
				for (int i = 0; i < newEvent.SCR.Count; i++)
				{
					if (newEvent.SCR[i].visualComponent != null)
					{
						newEvent.SCR[i].visualComponent.SetActive(false);
					}
				}
				Events.Singletone.NEW_DisablingEnablingEventsPoint(newEvent, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf, false, string.Empty, string.Empty);
				for (int j = 0; j < newEvent.SCR.Count; j++)
				{
					if (newEvent.SaveIndex == -1)
					{
						if ((int)newEvent.SCR[j].param_int_save != -1)
						{
							newEvent.SCR[j].param_int_save.Set(0);
						}
						if (newEvent.SCR[j].type == CommandTypes.IfVisitSomeTowns)
						{
							for (int k = 0; k < newEvent.SCR[j].param_bool.Count; k++)
							{
								newEvent.SCR[j].param_bool[k] = false;
							}
						}
					}
				}
				if (newEvent.NewQwestInJournal)
				{
					newEvent.NewQwestInJournal = false;
					Events.Singletone.CheckNewJournalMessage();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Reloads the event asset from Resources, unloading the previous one first, then rebuilds the
	/// ID-to-index map (Dictionary.Add throws on a duplicate ID) and hands the events to
	/// New_Event_Loader.
	/// </summary>
	public void ResetEvents()
	{
		if (this.eventsScrObj != null)
		{
			Resources.UnloadAsset(this.eventsScrObj);
		}
		this.eventsScrObj = Resources.Load<EventsScriptableObject>("StarterSave/EventsScriptableObject");
		int index = 0;
		this.eventIndexes.Clear();
		foreach (NewEvent newEvent in this.NewEventsList)
		{
			this.eventIndexes.Add(newEvent.ID, index);
			index++;
		}
		New_Event_Loader.Singleton.ProcessEvents();
	}

	/// <summary>
	/// Strips up to two 100 offsets from the first faction code. A one-sided fight whose faction
	/// equals the player's FracIndex and whose reputation is at least -250 gets ally colours,
	/// unless it is a quest or legend. Every other fight, including all two-sided ones, gets enemy
	/// colours.
	/// </summary>
	private void SetFightBarColor(int _frac1, int _frac2, int index)
	{
		int fraction = _frac1;
		if (fraction >= 100)
		{
			fraction -= 100;
		}
		if (fraction >= 100)
		{
			fraction -= 100;
		}
		if (_frac2 == -1)
		{
			if (fraction != T_Core.MyShip.FracIndex || SavesManager.Fractions.fractionToPlayer[fraction].Get() < -250)
			{
				this.FightBAR_skip1[index].color = this.skipEnem1;
				this.FightBAR_skip2[index].color = this.skipEnem3;
				this.FightBAR_skip3[index].color = this.skipEnem2;
			}
			else if (this.FightBar_event[index].HAVE_QWEST || this.FightBar_event[index].IS_LEGEND)
			{
				this.FightBAR_skip1[index].color = this.skipEnem1;
				this.FightBAR_skip2[index].color = this.skipEnem3;
				this.FightBAR_skip3[index].color = this.skipEnem2;
			}
			else
			{
				this.FightBAR_skip1[index].color = this.skipAllay1;
				this.FightBAR_skip2[index].color = this.skipAllay3;
				this.FightBAR_skip3[index].color = this.skipAllay2;
			}
		}
		else
		{
			this.FightBAR_skip1[index].color = this.skipEnem1;
			this.FightBAR_skip2[index].color = this.skipEnem3;
			this.FightBAR_skip3[index].color = this.skipEnem2;
		}
	}

	/// <summary>
	/// Recalculates ship parameters, then recolours every shown bar from its stored event and
	/// command, using the same faction coding as CheckWait.
	/// </summary>
	public void UpdateAllFightBarsColor()
	{
		ConfigPanel.CalculateShipParametrs(false, true);
		for (int i = 0; i < this.FightBAR.Length; i++)
		{
			if (this.FightBAR[i].activeSelf)
			{
				int frac1 = -1;
				int frac2 = -1;
				CMD cmd = this.FightBar_event[i].SCR[this.FightBarEXE[i]];
				frac1 = cmd.param_int[3] + 100;
				if (cmd.param_int[4] != -1)
				{
					frac2 = cmd.param_int[4] + 200;
				}
				if (frac2 != -1)
				{
					if (frac1 - 100 == T_Core.MyShip.FracIndex || frac1 - 200 == T_Core.MyShip.FracIndex)
					{
						frac1 = T_Core.MyShip.FracIndex;
					}
					if (frac2 - 100 == T_Core.MyShip.FracIndex || frac2 - 200 == T_Core.MyShip.FracIndex)
					{
						frac2 = T_Core.MyShip.FracIndex;
					}
				}
				this.SetFightBarColor(frac1, frac2, i);
			}
		}
	}

	public static bool InTown_serv_repair;

	public static bool InTown_serv_reconfig;

	public static bool InTown_serv_storage;

	public static bool InTown_serv_market;

	public static bool InTown_serv_tabern;

	public static int InTown_SAVEINDEX = -1;

	/// <summary>
	/// Offer factor of the current town. For IfVisitTownWithOffer, 1 is neutral, below 1 counts as
	/// Lower and above 1 as Higher.
	/// </summary>
	public static float InTown_serv_OFFER = 1f;

	/// <summary>
	/// Whether the player is in a town. It gates the town visit checks and the window placement.
	/// </summary>
	public static bool InTown;

	public static bool InFortBatllt;

	public static Tovar[] InTown_sale_list;

	/// <summary>
	/// Fort faction of the current town, compared by IfVisitAnyFractionTown.
	/// </summary>
	public static int InTownFortFraction = -1;

	/// <summary>
	/// Event and command that own the open text window. CheckWait sets them, the choice handlers
	/// read them, and they are cleared when the owning event ends.
	/// </summary>
	public static int ShowText_EXE = -1;

	public static NewEvent ShowText_Event;

	public static int Town_EXE = -1;

	/// <summary>
	/// Town event the player is in, matched by the town visit conditions.
	/// </summary>
	public static NewEvent Town_Event;

	/// <summary>
	/// Half-second timer for Update's enemy and escape checks.
	/// </summary>
	private static float Freq_halfsec;

	/// <summary>
	/// Set once a fight is taken during a walk, so each walk starts at most one fight.
	/// </summary>
	private bool DoneOneFightPerCheck;

	public GameObject NewTask_main_btn;

	public GameObject NewTask_journ_btn;

	/// <summary>
	/// When set, text windows and area checks are skipped.
	/// </summary>
	public static bool isDisabledEvents;

	/// <summary>
	/// Maps each event ID to its list index; ResetEvents rebuilds it.
	/// </summary>
	private Dictionary<string, int> eventIndexes = new Dictionary<string, int>();
}
