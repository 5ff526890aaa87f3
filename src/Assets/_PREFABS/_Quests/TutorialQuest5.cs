/*
 * Drives a step-by-step equipment tutorial as a state machine over the State enum, run from
 * LateUpdate only while the current script command is WaitForNextScriptStep. Launch caches UI
 * singletons and builds a throwaway SaveDataProfile that ConfigPanel shows instead of the player's
 * data until the last steps. A typical Prepare state disables most controls, enables and
 * highlights one target, registers a one-time click listener, then increments to its Wait state.
 * The click (NextState) increments again, and the listener is detached at the start of the
 * following QuestLogic call. The drag states instead poll a slot's equipped flag each frame, and
 * the Final state restores the controls and the real profile, then shows the reward window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TutorialQuest5 : AbstractQuest
{
	[SerializeField]
	private GameObject prefabEqipCannon;
	[SerializeField]
	private GameObject prefabEquipUpgrade;
	private GameObject animation;

	/// <summary>
	/// Order matters: most transitions use state++, so inserting or moving a member changes which
	/// case runs next. Start is -1, so WaitForExitQuestWindow is 0.
	/// </summary>
	private enum State
	{
		Start =-1,

		WaitForExitQuestWindow,

		PrepareClickEquip,
		WaitForClickEquip,

		GoToMobile,
		
		PrepareSelectCannonSlot,
		WaitForSelectCannonSlot,
		
		PrepareSelectCannon,
		WaitForSelectCannon,
		
		PrepareSelectCannonUse,
		WaitForSelectCannonUse,
		
		PrepareExitContentWindow,
		WaitForExitContentWindow,
		WaitFor__added,

		PrepareMessageUpgradeNote,
		WaitForMessageUpgradeNote,
		
		PrepareSelectUpgradeSlot,
		WaitForSelectUpgradeSlot,
		
		PrepareSelectUpgrade,
		WaitForSelectUpgrade,
		
		PrepareSelectUpgradeUse,
		WaitForSelectUpgradeUse,

		GoToFinal,

		PrepareCannonDrag,
		WaitForCannonDrop,

		PrepareUpgradeDrag,
		WaitForUpgradeDrop,

		FinalMobile,

		PrepareExitContentWindow2,
		WaitForExitContentWindow2,
		Final,
	}

	private State state = State.Start;
	private State last_state = State.Final;
	private int curr_exe;
	private SaveDataProfile profile;
	private TaskWindow task_wnd;
	private M_Event_ResultWin ev_result;
	private HighlightInterface highlight;
	private ConfigPanel config_panel;
	private NEW_UI_aditional new_ui;
	private int counter;
	private UI_Equip equip_ui;

	//PUBLIC METHODS
	public override void Launch()
	{
		// Saving stays off for the whole tutorial and is only turned back on in the Final state.
		isDisabledSave = true;
		curr_exe 			= (int)currentEvent.EXE;
		// new_ui and config_panel must be set before CreateFakeProfile, which refreshes the config
		// panel's item list.
		new_ui 				= NEW_UI_aditional.singletne;
		task_wnd			= new_ui.taskWindow;
		ev_result 			= M_Event_ResultWin.singletone;
		highlight 			= new_ui.highlightInterface;
		config_panel 		= ConfigPanel.Singleton;
		CreateFakeProfile ();
		equip_ui 			= UI_Equip.singleton;

		// Resetting here lets a relaunch start again from the first step.
		state = State.Start;
		last_state = State.Final;
	}
	
	//QUEST METHODS
	public void LateUpdate()
	{
		// Once the script index passes the last command the quest ends. Otherwise steps only
		// advance while the script is parked on a WaitForNextScriptStep command.
		if (currentEvent.EXE < currentEvent.SCR.Count)
		{
			if (currentEvent.SCR[(int)currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
			{
				QuestLogic ();
			}
		}
		else
		{
			EndQuest ();
		}
	}
	
	/// <summary>
	/// Set by the click callbacks and checked at the top of QuestLogic, so the handler is removed
	/// on the next QuestLogic call rather than inside the click callback itself.
	/// </summary>
	private bool need_remove_listener_one_time = false;

	private void QuestLogic()
	{
		if (need_remove_listener_one_time)
		{
			RemoveListenerOneTime ();
		}

		switch(state)
		{
			// Swaps in the tutorial profile, then calls Call_BACK on the config panel.
			case State.Start:
				config_panel.SetSpecialProfile (profile);
				SetActiveAllQuestButtons(false);
				config_panel.Call_BACK ();
				// Two increments move from Start (-1) straight to PrepareClickEquip (1), so
				// WaitForExitQuestWindow is passed over on this path.
				state++;
			
				state++;
				break;

			case State.WaitForExitQuestWindow:
				break;

			case State.PrepareClickEquip:
				SetActiveAllQuestButtons(true);
				SetActiveAllButtons(false);
				SetInteractibleButton(btnEquip.gameObject,true);
				highlight.Set(true, btnEquip.transform, true, 1f);
				AddListenerOneTime (btnEquip);
				state++;
				break;
			
			case State.WaitForClickEquip:
				break;

			// Re-reads the UI_Equip singleton after the equip click, since btnCannonSlot,
			// btnCannonExtSlot and the equip-window helper all read through equip_ui.
			case State.GoToMobile:
				equip_ui 			= UI_Equip.singleton;
				state++;
				break;

			case State.PrepareSelectCannonSlot:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				btnCannonSlot.enabled = true;
				highlight.Set(true, btnCannonSlot.transform, true, 1f);
				AddListenerOneTime (btnCannonSlot);
				state++;
				break;
			
			case State.WaitForSelectCannonSlot:
				break;

			case State.PrepareSelectCannon:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				SetActiveAllButtonsInContentWindow(false);
				SetActiveAllButtonsInDescriptionWindow(false);
				// Child 1 of the item list is the entry the tutorial targets.
				// SetActiveAllButtonsInContentWindow starts its loop at index 1, so this child is
				// disabled there and then re-enabled here.
				var cannon = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;
				SetEnabledButton(cannon, true);
				AddListenerOneTime (cannon.GetComponent<Button>());
				highlight.Set(true, cannon.transform, true, 1f);
				state++;
				break;
			
			case State.WaitForSelectCannon:
				break;

			case State.PrepareSelectCannonUse:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				SetActiveAllButtonsInContentWindow(false);
				SetActiveAllButtonsInDescriptionWindow(false);
				// Set after the description-window helper has run, because that helper also turns
				// btnEquipUse off.
				btnEquipUse.interactable = true;
				AddListenerOneTime (btnEquipUse);
				highlight.Set(true, btnEquipUse.transform, true, 1f);
				state++;
				break;
			
			case State.WaitForSelectCannonUse:
				break;

			case State.PrepareExitContentWindow:
				SetActiveAllButtonsInEquipWindow(false);
				highlight.Set(false, null, false, 1f);
				// The list's grandparent is the popup holding the close control. The listener goes
				// on the Button of that control's first child, while the highlight targets the
				// control itself.
				var popup = config_panel.ItemsPredlog_LIST.parent.parent;
				var btn = popup.Find("COSE UNCLICK PC").gameObject;
				btn.SetActive(true);
				highlight.Set(true, btn.transform, true, 1f);
				AddListenerOneTime (btn.transform.GetChild(0).GetComponent<Button>());
				state++;
				break;
			
			case State.WaitForExitContentWindow:
				break;

			// Has no listener: it clears the highlight and advances on the very next call.
			case State.WaitFor__added:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				highlight.Set(false, null, false, 1f);
				state++;
				break;

			case State.PrepareMessageUpgradeNote:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				// Two increments happen here. The immediate one below moves to
				// WaitForMessageUpgradeNote, and the delegate run when the text window is
				// dismissed moves on to PrepareSelectUpgradeSlot.
				M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_quest_5_upgrade_note", null, null, string.Empty, currentEvent.NAME, delegate {
					state++;
				});
				highlight.Set(false, null, false, 1f);
				state++;
				break;
			
			case State.WaitForMessageUpgradeNote:
				break;

			case State.PrepareSelectUpgradeSlot:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				btnCannonExtSlot.enabled = true;
				highlight.Set(true, btnCannonExtSlot.transform, true, 0.7f);
				task_wnd.SetCurrentTask("t_quest_5_upgrade_note");
				AddListenerOneTime (btnCannonExtSlot);
				state++;
				break;
			
			case State.WaitForSelectUpgradeSlot:
				break;
			
			case State.PrepareSelectUpgrade:
				// Clears the task text set in PrepareSelectUpgradeSlot.
				task_wnd.SetCurrentTask(null);
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				SetActiveAllButtonsInContentWindow(false);
				SetActiveAllButtonsInDescriptionWindow(false);
				// Same list child as in PrepareSelectCannon, reached again after the extension
				// slot was chosen.
				cannon = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;
				SetEnabledButton(cannon, true);
				AddListenerOneTime (cannon.GetComponent<Button>());
				highlight.Set(true, cannon.transform, true, 1f);
				state++;
				break;

			case State.WaitForSelectUpgrade:
				break;
			
			case State.PrepareSelectUpgradeUse:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				SetActiveAllButtonsInContentWindow(false);
				SetActiveAllButtonsInDescriptionWindow(false);
				btnEquipUse.interactable = true;
				AddListenerOneTime (btnEquipUse);
				highlight.Set(true, btnEquipUse.transform, true, 1f);
				state++;
				break;
			
			case State.WaitForSelectUpgradeUse:
				break;

			// Jumps straight to PrepareExitContentWindow2, so the drag states and FinalMobile
			// between them are skipped on this path.
			case State.GoToFinal:
				state = State.PrepareExitContentWindow2;
				break;

			case State.PrepareCannonDrag:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				// The hint prefab is parented under the equip UI and kept in animation so a later
				// state can destroy it.
				animation = Instantiate(prefabEqipCannon, equip_ui.transform) as GameObject;
				animation.SetActive(true);
				btnCannonSlot.enabled = true;
				highlight.Set(true, btnCannonSlot.transform, true, 1.2f);
				state++;
				break;

			case State.WaitForCannonDrop:
				// No listener here: this case polls on every call and advances only once the
				// slot's EquipSlot_new reports Equiped. A slot without that component never
				// advances.
				var btnSlot = btnCannonSlot.gameObject;
				var equipSlot = btnSlot.GetComponent<EquipSlot_new>();
				if (equipSlot != null && equipSlot.Equiped)
				{
					state++;
				}
				break;

			case State.PrepareUpgradeDrag:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				// Removes the cannon hint before creating the upgrade hint, so only one hint
				// instance from this path is alive at a time.
				Destroy (animation);
				animation = Instantiate(prefabEquipUpgrade, equip_ui.transform) as GameObject;
				animation.SetActive(true);
				highlight.Set(true, btnCannonExtSlot.transform, true, 0.7f);
				state++;
				break;

			case State.WaitForUpgradeDrop:
				btnSlot = btnCannonExtSlot.gameObject;
				equipSlot = btnSlot.GetComponent<EquipSlot_new>();
				if (equipSlot != null && equipSlot.Equiped)
				{
					state++;
				}
				break;

			case State.FinalMobile:
				Destroy (animation);
				state++;
				break;
			
			case State.PrepareExitContentWindow2:
				SetActiveAllButtons(false);
				SetActiveAllButtonsInEquipWindow(false);
				SetActiveAllButtonsInDescriptionWindow(false);
				SetActiveAllButtonsInContentWindow(false);
				popup = config_panel.ItemsPredlog_LIST.parent.parent;
				btn = popup.Find("COSE UNCLICK PC").gameObject;
				btn.SetActive(true);
				highlight.Set(true, btn.transform, true, 1f);
				AddListenerOneTime (btn.transform.GetChild(0).GetComponent<Button>());
				// Hands the panel back to the player's data and points profile at
				// SavesManager.Profile, so the Final state refreshes the real piastres view rather
				// than the tutorial one.
				config_panel.SetSpecialProfile (null);
				profile = SavesManager.Profile;
				state++;
				break;
			
			case State.WaitForExitContentWindow2:
				break;
			
			case State.Final:
				task_wnd.SetCurrentTask(null);
				highlight.Set(false, null, false, 1f);
				SetActiveAllButtons(true);
				SetActiveAllButtonsInEquipWindow(true);
				SetActiveAllButtonsInContentWindow(true);
				SetActiveAllButtonsInDescriptionWindow(true);
				isDisabledSave = false;
				profile.RefreshPiastresView();
				state++;
				// After this increment, state is past Final and matches no case, so further calls
				// do nothing.
				ShowRewardWindow(null);
				break;
		}
	}

	/// <summary>
	/// When started as a coroutine, advances one state after t seconds.
	/// </summary>
	IEnumerator Wait (float t)
	{
		yield return new WaitForSeconds (t);
		state++;
	}

	private UnityEngine.UI.Button listenering_button;
	private UnityEngine.UI.Slider listenering_slider;

	/// <summary>
	/// Only one button is tracked. A second call before removal overwrites listenering_button, and
	/// only the latest button's handler is removed later.
	/// </summary>
	private void AddListenerOneTime(UnityEngine.UI.Button btn)
	{
		listenering_button = btn;
		btn.onClick.AddListener (NextState);
	}

	private void AddListenerOneTime(UnityEngine.UI.Slider slider)
	{
		listenering_slider = slider;
		slider.onValueChanged.AddListener (NextState_Slider);
	}

	/// <summary>
	/// Button takes priority: if both a button and a slider are tracked, only the button handler is
	/// removed, and the flag is still cleared.
	/// </summary>
	private void RemoveListenerOneTime()
	{
		need_remove_listener_one_time = false;
		if (listenering_button != null)
		{
			listenering_button.GetComponent<Button>().onClick.RemoveListener (NextState);
			listenering_button = null;
		}
		else if (listenering_slider != null)
		{
			listenering_slider.GetComponent<Slider>().onValueChanged.RemoveListener (NextState_Slider);
			listenering_slider = null;
		}
	}

	private void NextState_Slider(float f)
	{
		need_remove_listener_one_time = true;
		state++;
	}

	private void NextState()
	{
		need_remove_listener_one_time = true;
		state++;
	}

	private void NextState_WithoutListener()
	{
		need_remove_listener_one_time = true;
		state++;
	}
	
	/// <summary>
	/// Starts at index 1, leaving child 0 of the item list untouched. It also toggles the popup's
	/// Prev and Next buttons and shows or hides the close control.
	/// </summary>
	private void SetActiveAllButtonsInContentWindow(bool active)
	{
		for (int i = 1; i < config_panel.ItemsPredlog_LIST.childCount; i++)
		{
			GameObject go = config_panel.ItemsPredlog_LIST.GetChild(i).gameObject;
			go.GetComponent<Button>().enabled = active;
		}
		
		var popup = config_panel.ItemsPredlog_LIST.parent.parent;
		popup.Find("Prev").GetComponent<Button>().enabled = active;
		popup.Find("Next").GetComponent<Button>().enabled = active;
		popup.Find("COSE UNCLICK PC").gameObject.SetActive(active);
	}

	/// <summary>
	/// Turns the details background button and the equip, unequip and sell actions on or off,
	/// together with the four selector slot buttons.
	/// </summary>
	private void SetActiveAllButtonsInDescriptionWindow(bool active)
	{
		GameObject go = new_ui.UI_slot_details_BG;
		go.GetComponent<Button>().enabled = active;
		
		btnEquipUse.interactable = active;
		btnUnequipUse.interactable = active;
		btnSellUse.interactable = active;
		btnSlotM.enabled = active;
		btnSlotP1.enabled = active;
		btnSlotP2.enabled = active;
		btnSlotP3.enabled = active;
	}

	private void SetActiveAllButtonsInEquipWindow(bool active)
	{
		foreach (var item in equip_ui.Slots)
		{
			item.GetComponent<Button>().enabled = active;
		}
		
		foreach (var item in equip_ui.SlotsExtentions)
		{
			item.GetComponent<Button>().enabled = active;
		}
	}

	/// <summary>
	/// Besides the buttons, sets the ship sail, ship rotation and HP/morale hint flags to the
	/// opposite of active, so disabling buttons also locks those.
	/// </summary>
	private void SetActiveAllButtons(bool active)
	{
		btnFractionChange.interactable = active;
		btnSwitchToMap.interactable = active;
		btnJournal.interactable = active;
		btnSails.interactable = active;
		SetInteractibleButton (btnBack.gameObject, active);
		SetInteractibleButton (btnBackMobile.gameObject, active);

		foreach (var item in config_panel.buttonsCONFIG)
		{
			SetInteractibleButton(item, active);
		}

		if (btnFractionChange != null)
		{
			SetInteractibleButton (btnFractionChange.gameObject, active);
		}
		if (btnJournal != null)
		{
			SetInteractibleButton (btnJournal.gameObject, active);
		}
		if (btnSwitchToMap != null)
		{
			SetInteractibleButton (btnSwitchToMap.gameObject, active);
		}
		if (btnSails != null)
		{
			SetInteractibleButton (btnSails.gameObject, active);
		}
		
		isDisabledShipSails = !active;
		isDisabledShipRotation = !active;
		isDisabledHintHP = !active;
		isDisabledHintMorale = !active;
	}

	private void GetQuestReward(SaveDataProfile profile_ )
	{
	}

	/// <summary>
	/// Fixed indexes read through equip_ui on every access. This assumes Slots has at least four
	/// entries and SlotsExtentions at least eight.
	/// </summary>
	private Button btnCannonSlot
	{
		get
		{
			return equip_ui.Slots[3].GetComponent<Button>();
		}
	}

	private Button btnCannonExtSlot
	{
		get
		{
			return equip_ui.SlotsExtentions[7].GetComponent<Button>();
		}
	}
	private Button btnEquipUse
	{
		get
		{
			return new_ui.FF_Equip.GetComponent<Button>();
		}
	}

	private Button btnUnequipUse
	{
		get
		{
			return new_ui.FF_Unequip.GetComponent<Button>();
		}
	}

	private Button btnSellUse
	{
		get
		{
			return new_ui.FF_Sell.GetComponent<Button>();
		}
	}

	private Button btnSlotM
	{
		get
		{
			return config_panel.Selector_M.transform.parent.GetComponent<Button>();
		}
	}
	
	private Button btnSlotP1
	{
		get
		{
			return config_panel.Selector_P1.transform.parent.GetComponent<Button>();
		}
	}
	
	private Button btnSlotP2
	{
		get
		{
			return config_panel.Selector_P2.transform.parent.GetComponent<Button>();
		}
	}
	
	private Button btnSlotP3
	{
		get
		{
			return config_panel.Selector_P3.transform.parent.GetComponent<Button>();
		}
	}

	/// <summary>
	/// Built with CheckValues and 5000 piastres. DecTowarUNIVERSAL is called on the type one below
	/// Cannons02's, then one Cannons02 and two Canon_prk_2 are added before the item list is
	/// refreshed.
	/// </summary>
	private void CreateFakeProfile()
	{
		profile = new SaveDataProfile();
		profile.CheckValues();
		profile.piastresAmount = 	5000;
		profile.RefreshPiastresView();
		TowarListLoad load	  	= 	TowarListLoad.singletone;
		profile.DecTowarUNIVERSAL	(load.GetTypeByID("Cannons02") - 1, 1, 0);
		profile.AddTovarUNIVERSAL	(load.GetTypeByID("Cannons02"), 1, 0);
		profile.AddTovarUNIVERSAL	(load.GetTypeByID("Canon_prk_2"), 2, 0);
		config_panel.Refresh_Predlog_List(null);
	}
}
