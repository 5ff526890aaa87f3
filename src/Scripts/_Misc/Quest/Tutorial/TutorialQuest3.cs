/*
 * Runs a scripted trading tutorial as a state machine over the State enum, moving one step for
 * each user action. Launch caches the UI singletons, gives the quest a temporary profile and
 * resets the state. LateUpdate then calls QuestLogic only while the current script command is
 * WaitForNextScriptStep, and ends the quest once the script index passes the last command. Each
 * Prepare state disables most of the UI, highlights one control, attaches a one-time listener to
 * it and moves to its Wait state. The listener's callback increments the state, and the next
 * QuestLogic call detaches the listener before doing anything else. Final restores every control
 * and shows the reward window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TutorialQuest3 : AbstractQuest {


	/// <summary>
	/// Steps advance with ++state, so declaration order is the tutorial order: each Prepare must
	/// sit directly before its Wait, and inserting or reordering a member changes which step
	/// follows which.
	/// </summary>
	private enum State {
		/// <summary>
		/// Start is -1, so the two increments in its case land on PrepareClickTrum (1) and pass
		/// over WaitForExitQuestWindow (0).
		/// </summary>
		Start = -1,
		WaitForExitQuestWindow,
		PrepareClickTrum,
		WaitForClickTrum,
		PrepareGoToMarket,
		WaitForGoToMarket,
		PrepareSelectCanonBuy,
		WaitForSelectCanonBuy,
		PrepareSelectX10Buy,
		WaitForSelectX10Buy,
		PrepareSelectBuy,
		WaitForSelectBuy,
		PrepareExitMarket,
		WaitForExitMarket,
		PrepareStorageNote,
		WaitForStorageNote,
		PrepareGoToShip,
		WaitForGoToShip,
		PrepareSelectCanonToStorage,
		WaitForSelectCanonToStorage,
		PrepareSelectX10ToStorage,
		WaitForSelectX10ToStorage,
		PrepareSelectToStorage,
		WaitForSelectToStorage,
		PrepareSellNote,
		WaitForSellNote,
		PrepareGoToShip2,
		WaitForGoToShip2,
		/// <summary>
		/// The click in WaitForGoToShip2 leads here, and this case only increments, so the sell
		/// item list is prepared one QuestLogic call after the ship category was clicked.
		/// </summary>
		WaitOneFrame,
		PrepareSelectCanonToSell,
		WaitForSelectCanonToSell,
		PrepareSelectX1ToSell,
		WaitForSelectX1ToSell,
		PrepareSelectToSell,
		WaitForSelectToSell,
		PrepareExitShip,
		WaitForExitShip,
		Final
	}


	private State state = State.Start;
	private State last_state = State.Final;

	private int curr_exe;

	/// <summary>
	/// Holds the temporary profile from CreateFakeProfile until PrepareExitShip replaces it with
	/// SavesManager.Profile, so Final refreshes the piastres view of the saved profile.
	/// </summary>
	private SaveDataProfile profile;

	private TaskWindow task_wnd;
	private M_Event_ResultWin ev_result;
	private HighlightInterface highlight;

	private ConfigPanel config_panel;
	private NEW_UI_aditional new_ui;
	private int counter;
	private Trum_managment_new trum;
	private UI_Hold hold;

	/// <summary>
	/// The click and slider callbacks set this flag, and QuestLogic detaches the stored listener
	/// before its switch rather than inside the callback.
	/// </summary>
	private bool need_remove_listener_one_time = false;
	/// <summary>
	/// In the normal flow at most one of these two holds a control at a time, since each Prepare
	/// step attaches a single listener and the previous one is detached before that step runs.
	/// </summary>
	private Button listenering_button = null;
	private Slider listenering_slider = null;

	public override void Launch()
	{
		// Saving and the HP and morale hints stay off for the whole tutorial until Final switches
		// them back on.
		isDisabledSave = true;
		isDisabledHintHP = true;
		isDisabledHintMorale = true;
		curr_exe = (int)currentEvent.EXE;

		new_ui = NEW_UI_aditional.singletne;
		task_wnd = new_ui.taskWindow;
		ev_result = M_Event_ResultWin.singletone;
		highlight = new_ui.highlightInterface;
		config_panel = ConfigPanel.Singleton;

		// This must run before the Start state, which hands the profile to the config panel.
		CreateFakeProfile();

		trum = Trum_managment_new.singletone;
		hold = UI_Hold.singletne;

		state = State.Start;
		last_state = State.Final;
    }

    public void LateUpdate()
    {
		// EXE indexes into SCR; once it reaches SCR.Count the script is exhausted and the quest
		// ends.
		if(((int)currentEvent.EXE < currentEvent.SCR.Count))
		{
			if(currentEvent.SCR[(int)currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
				QuestLogic();
		}
		else
		{
			EndQuest();
		}
	}


	/// <summary>
	/// Returns the Button on entry 7 of the market category list, and the ship and storage
	/// properties read the same index from their own lists; all six properties look the Button up
	/// again on each access.
	/// </summary>
	public UnityEngine.UI.Button btnMarketCannonballs
	{
		get
		{
			return trum.Market_Categories[7].GetComponent<Button>();
		}
	}

	public UnityEngine.UI.Button btnShipCannonballs
	{
		get
		{
			return trum.Trum_Categories[7].GetComponent<Button>();
		}
	}

	public UnityEngine.UI.Button btnStorageCannonballs
	{
		get
		{
			return trum.Storage_Categories[7].GetComponent<Button>();
		}
	}

	public UnityEngine.UI.Button btnBuy
	{
		get
		{
			return new_ui.FF_BuySimple.GetComponent<Button>();
		}
	}

	public UnityEngine.UI.Button btnSell
	{
		get
		{
			return new_ui.FF_Sell.GetComponent<Button>();
		}
	}

	public UnityEngine.UI.Button btnToStorage
	{
		get
		{
			return new_ui.FF_ToStorage.GetComponent<Button>();
		}
	}
	private void QuestLogic()
	{
		// Detaching here, before the switch, removes the listener of the step just finished before
		// the next Prepare case attaches a new one.
		if(need_remove_listener_one_time)
			RemoveListenerOneTime();

		switch(state)
		{
		case State.Start:
		{
		   	config_panel.SetSpecialProfile(profile);

			SetActiveAllQuestButtons(false);

			config_panel.Call_BACK();

			// The two increments skip WaitForExitQuestWindow: Start (-1) becomes PrepareClickTrum
			// (1) within this single call.
			++state;
			++state;
		}
		break;

		case State.WaitForExitQuestWindow:
		{
		}
		break;

		case State.PrepareClickTrum:
		{
			SetActiveAllQuestButtons(true);

			SetActiveAllButtons(false);

			// All buttons were just made non-interactable, so the trade button is re-enabled
			// alone; its click fires NextState and leads to PrepareGoToMarket.
			SetInteractibleButton(btnTrum.gameObject, true);

			highlight.Set(true, btnTrum.transform, true);

			AddListenerOneTime(btnTrum);

			++state;
		}
		break;

		case State.WaitForClickTrum:
		{
		}
		break;

		case State.PrepareGoToMarket:
		{
			// Disabling every trade category and then enabling one leaves the highlighted market
			// entry as the only usable category.
			SetActiveAllButtonsInTradeWindow(false);
			btnMarketCannonballs.enabled = true;
			AddListenerOneTime(btnMarketCannonballs);

			highlight.Set(true, btnMarketCannonballs.transform, true);

			++state;
		}
		break;

		case State.WaitForGoToMarket:
		{
		}
		break;

		case State.PrepareSelectCanonBuy:
		{
			SetActiveAllButtonsInTradeWindow(false);
			SetActiveAllButtonsInContentWindow(false);

			// Child 1 is the first entry that SetActiveAllButtonsInContentWindow toggles, because
			// its loop starts at index 1.
			var obj = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;

			SetEnabledButton(obj, true);

			AddListenerOneTime(obj.GetComponent<Button>());

			highlight.Set(true, obj.transform, true);

			++state;
		}
		break;

		case State.WaitForSelectCanonBuy:
		{
		}
		break;

		case State.PrepareSelectX10Buy:
		{
			SetActiveAllButtonsInContentWindow(false);
			SetActiveAllButtonsInDescriptionWindow(false);

			// onValueChanged fires on any change, so the first move of the slider advances the
			// step, whatever value it reaches.
			AddListenerOneTime(new_ui.FF_ProgressbarSlider);
			highlight.Set(true, new_ui.FF_ProgressbarSlider.transform, true);

			++state;
		}
		break;

		case State.WaitForSelectX10Buy:
		{
		}
		break;

		case State.PrepareSelectBuy:
		{
			SetActiveAllButtonsInDescriptionWindow(false);
			btnBuy.interactable = true;
			highlight.Set(true, btnBuy.transform, true);

			AddListenerOneTime(btnBuy);

			++state;
		}
		break;

		case State.WaitForSelectBuy:
		{
		}
		break;

		case State.PrepareExitMarket:
		{
			SetActiveAllButtonsInContentWindow(false);
			SetActiveAllButtonsInDescriptionWindow(false);

			// SetActiveAllButtonsInContentWindow(false) has just deactivated this object, so it
			// must be activated again here; the listener goes on its first child's Button.
			var parent =  config_panel.ItemsPredlog_LIST.parent.parent;
			var obj = parent.Find("COSE UNCLICK PC").gameObject;
			obj.SetActive(true);

			highlight.Set(true, obj.transform, true);

			AddListenerOneTime(obj.transform.GetChild(0).GetComponent<Button>());

			++state;
		}
		break;

		case State.WaitForExitMarket:
		{
		}
		break;

		case State.PrepareStorageNote:
		{
			highlight.Set(false);

			task_wnd.SetCurrentTask(string.Empty);

			// NextState_WithoutListener is the window's completion callback; it only increments,
			// because this step attached no one-time listener.
			ev_result.ShowTutorialTextWindowMobile
			(
				"t_quest_3_storage_note"
				, null//highlight
				, null//act_must_done
				, string.Empty//anim_name
				, currentEvent.NAME//really
				, NextState_WithoutListener
				, null//cansel
				, null//data
			);

			++state;
		}
		break;

		case State.WaitForStorageNote:
		{
		}
		break;

		case State.PrepareGoToShip:
		{
			// Opens the ship and storage view, then limits it to the ship entry. That entry is
			// made both interactable and enabled because the trade window helper only toggles
			// enabled.
			config_panel.Call_Trum_Store_Storage();

			SetActiveAllButtonsInTradeWindow(false);
			btnShipCannonballs.interactable = true;
			btnShipCannonballs.enabled = true;

			AddListenerOneTime(btnShipCannonballs);

			highlight.Set(true, btnShipCannonballs.transform, true);

			++state;
		}
		break;

		case State.WaitForGoToShip:
		{
		}
		break;

		case State.PrepareSelectCanonToStorage:
		{
			SetActiveAllButtonsInTradeWindow(false);
			SetActiveAllButtonsInContentWindow(false);

			var obj = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;

			SetEnabledButton(obj, true);

			AddListenerOneTime(obj.GetComponent<Button>());

			highlight.Set(true, obj.transform, true);

			++state;
		}
		break;

		case State.WaitForSelectCanonToStorage:
		{
		}
		break;

		case State.PrepareSelectX10ToStorage:
		{
			SetActiveAllButtonsInContentWindow(false);
			SetActiveAllButtonsInDescriptionWindow(false);

			AddListenerOneTime(new_ui.FF_ProgressbarSlider);
			highlight.Set(true, new_ui.FF_ProgressbarSlider.transform, true);

			++state;
		}
		break;

		case State.WaitForSelectX10ToStorage:
		{
		}
		break;

		case State.PrepareSelectToStorage:
		{
			SetActiveAllButtonsInDescriptionWindow(false);
			btnToStorage.interactable = true;
			highlight.Set(true, btnToStorage.transform, true);

			AddListenerOneTime(btnToStorage);

			++state;
		}
		break;

		case State.WaitForSelectToStorage:
		{
		}
		break;

		case State.PrepareSellNote:
		{
			// Closes the item details panel that is still open after the storage transfer, before
			// the note is shown.
			config_panel.HideEquipmentDialog();

			highlight.Set(false);

			task_wnd.SetCurrentTask(string.Empty);

			ev_result.ShowTutorialTextWindowMobile
			(
				"t_quest_3_sell_note"
				, null//highlight
				, null//act_must_done
				, string.Empty//anim_name
				, currentEvent.NAME//really
				, NextState_WithoutListener
				, null//cansel
				, null//data
			);

			++state;
		}
		break;

		case State.WaitForSellNote:
		{
		}
		break;

		case State.PrepareGoToShip2:
		{
			SetActiveAllButtonsInTradeWindow(false);
			btnShipCannonballs.interactable = true;
			btnShipCannonballs.enabled = true;

			AddListenerOneTime(btnShipCannonballs);

			highlight.Set(true, btnShipCannonballs.transform, true);

			++state;
		}
		break;

		case State.WaitForGoToShip2:
		{
		}
		break;

		case State.WaitOneFrame:
		{
			++state;
		}
		break;

		case State.PrepareSelectCanonToSell:
		{
			SetActiveAllButtonsInTradeWindow(false);
			SetActiveAllButtonsInContentWindow(false);

			var obj = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;

			SetEnabledButton(obj, true);

			AddListenerOneTime(obj.GetComponent<Button>());

			highlight.Set(true, obj.transform, true);

			++state;
		}
		break;

		case State.WaitForSelectCanonToSell:
		{
		}
		break;

		case State.PrepareSelectX1ToSell:
		{
			SetActiveAllButtonsInContentWindow(false);
			SetActiveAllButtonsInDescriptionWindow(false);

			AddListenerOneTime(new_ui.FF_ProgressbarSlider);
			highlight.Set(true, new_ui.FF_ProgressbarSlider.transform, true);

			++state;
		}
		break;

		case State.WaitForSelectX1ToSell:
		{
		}
		break;

		case State.PrepareSelectToSell:
		{
			SetActiveAllButtonsInDescriptionWindow(false);
			btnSell.interactable = true;
			highlight.Set(true, btnSell.transform, true);

			AddListenerOneTime(btnSell);

			++state;
		}
		break;

		case State.WaitForSelectToSell:
		{
		}
		break;

		case State.PrepareExitShip:
		{
			SetActiveAllButtonsInContentWindow(false);
			SetActiveAllButtonsInDescriptionWindow(false);

			var parent2 =  config_panel.ItemsPredlog_LIST.parent.parent;
			var obj = parent2.Find("COSE UNCLICK PC").gameObject;

			obj.SetActive(true);

			highlight.Set(true, obj.transform, true);

			AddListenerOneTime(obj.transform.GetChild(0).GetComponent<Button>());

			// Clearing the special profile here swaps the field to the saved profile, which Final
			// then refreshes.
			config_panel.SetSpecialProfile(null);
			profile = SavesManager.Profile;

			++state;
		}
		break;

		case State.WaitForExitShip:
		{
		}
		break;

		// Undoes every restriction the Prepare steps applied, across all four groups of controls.
		case State.Final:
		{
			task_wnd.SetCurrentTask(null);

			highlight.Set(false);

			SetActiveAllButtons(true);
			SetActiveAllButtonsInTradeWindow(true);
			SetActiveAllButtonsInContentWindow(true);
			SetActiveAllButtonsInDescriptionWindow(true);

			isDisabledSave = false;
			isDisabledHintHP = false;
			isDisabledHintMorale = false;

			profile.RefreshPiastresView();
			config_panel.Call_BACK_All();
			// Moving past Final leaves state at a value that no case matches, so later LateUpdate
			// calls do nothing here while the reward window is shown.
			++state;
			ShowRewardWindow();
		}
		break;
		}
	}


	/// <summary>
	/// When run as a coroutine, advances the state once t seconds have passed.
	/// </summary>
	private IEnumerator Wait(float t)
	{
		yield return new WaitForSeconds(t);
		++state;
	}

	private void AddListenerOneTime(Button btn)
	{
		listenering_button = btn;
		btn.onClick.AddListener(NextState);
	}

	private void AddListenerOneTime(UnityEngine.UI.Slider slider)
	{
		listenering_slider = slider;
		slider.onValueChanged.AddListener(NextState_Slider);
	}

	/// <summary>
	/// Checks the button first; a slider is detached only when no button is stored.
	/// </summary>
	private void RemoveListenerOneTime()
	{
		need_remove_listener_one_time = false;

		if(listenering_button != null)
		{
			listenering_button.GetComponent<Button>().onClick.RemoveListener(NextState);
			listenering_button = null;
		}
		else
		if(listenering_slider != null)
		{
			listenering_slider.GetComponent<Slider>().onValueChanged.RemoveListener(NextState_Slider);
			listenering_slider = null;
		}
	}

	private void NextState_Slider(float f)
	{
		need_remove_listener_one_time = true;
		++state;
	}

	private void NextState()
	{
		need_remove_listener_one_time = true;
		++state;
	}

	private void NextState_WithoutListener()
	{
		++state;
	}




	/// <summary>
	/// Toggles list children from index 1 upward plus the Prev and Next arrows; the close object is
	/// deactivated or activated rather than disabled.
	/// </summary>
	private void SetActiveAllButtonsInContentWindow(bool active)
    {

		GameObject obj;
		int cicle = config_panel.ItemsPredlog_LIST.childCount;

		for(int i = 1; i < cicle; i++)
		{
			obj = config_panel.ItemsPredlog_LIST.GetChild(i).gameObject;
			obj.GetComponent<Button>().enabled = active;
		}

		var parent = config_panel.ItemsPredlog_LIST.parent.parent;

		var arrow_left = parent.Find("Prev").GetComponent<Button>();
		arrow_left.enabled = active;

		var arrow_right = parent.Find("Next").GetComponent<Button>();
		arrow_right.enabled = active;


		var button = parent.Find("COSE UNCLICK PC").gameObject;
		button.SetActive(active);
    }

    /// <summary>
    /// Disables the details background's Button and its Escape_key component along with the three
    /// action buttons; Prepare steps call it with false and then re-enable only the button they
    /// highlight.
    /// </summary>
    private void SetActiveAllButtonsInDescriptionWindow(bool active)
    {
		var obj = new_ui.UI_slot_details_BG;
		obj.GetComponent<Button>().enabled = active;
		obj.GetComponent<Escape_key>().enabled = active;

		btnBuy.interactable = active;
		btnSell.interactable = active;
		btnToStorage.interactable = active;
    }

    /// <summary>
    /// Changes only the enabled flag of the ship, storage and market category buttons and of the
    /// two move-all buttons; the repair object is shown or hidden instead.
    /// </summary>
    private void SetActiveAllButtonsInTradeWindow(bool active)
    {
    	//корабол
		foreach(var item in trum.Trum_Categories)
		{
			item.GetComponent<Button>().enabled = active;
		}

    	//склад
		foreach(var item in trum.Storage_Categories)
		{
			item.GetComponent<Button>().enabled = active;
		}

    	//рынок
		foreach(var item in trum.Market_Categories)
		{
			item.GetComponent<Button>().enabled = active;
		}

		trum.buttonAllToShip.GetComponent<Button>().enabled = active;
		trum.buttonAllToStorage.GetComponent<Button>().enabled = active;

		//кнопка с дальнейшим ремонтом
		new_ui.UI_RepairServ.SetActive(active);
	}

    /// <summary>
    /// Sets the main interface buttons and every configuration button, and locks ship sails and
    /// rotation whenever the buttons are off.
    /// </summary>
    private void SetActiveAllButtons(bool active)
    {
        btnFractionChange.interactable = active;
        btnSwitchToMap.interactable = active;
        btnJournal.interactable = active;
        btnSails.interactable = active;

        SetInteractibleButton(btnBack.gameObject, active);
        SetInteractibleButton(btnBackMobile.gameObject, active);


        foreach(var item in config_panel.buttonsCONFIG)
        {
            SetInteractibleButton(item, active);
        }

        if(btnFractionChange != null)
            SetInteractibleButton(btnFractionChange.gameObject, active);

        if(btnJournal != null)
            SetInteractibleButton(btnJournal.gameObject, active);

        if(btnSwitchToMap != null)
            SetInteractibleButton(btnSwitchToMap.gameObject, active);

      if(btnSails != null)
        SetInteractibleButton(btnSails.gameObject, active);


        isDisabledShipSails = !active;
        isDisabledShipRotation = !active;
    }

    private void GetQuestReward(SaveDataProfile profile_)
    {
    }

    //создает профиль для заглушки
    private void CreateFakeProfile()
    {
        // CheckValues runs on the new profile first, then the balance is set to 5000 piastres and
        // the displayed amount is refreshed to match.
        profile = new SaveDataProfile();
        profile.CheckValues();


        profile.piastresAmount = 5000;
        profile.RefreshPiastresView();
    }
}
