/*
 * Runs a step-by-step tutorial on the crew screen as a state machine driven from LateUpdate. Each
 * frame, while the quest's current script command is WaitForNextScriptStep, QuestLogic handles the
 * current State; once the script index passes the end of the command list, the quest is ended.
 * Launch must run first: it caches the UI singletons, builds the rank table used for the reward,
 * and builds a throwaway SaveDataProfile that the crew screens show in place of the saved one.
 * Most steps come in pairs. A Prepare step shows a dialog or highlight and advances, and the next
 * step waits until a dialog callback (NextState), a button listener or a polled game condition
 * advances it again. SetActiveAllButtons locks the UI so only the highlighted control works, and
 * the Final and KillThisThread steps restore the real profile and UI and grant the reward computed
 * by GetQuestReward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialQuest2 : AbstractQuest
{
    /// <summary>
    /// Number of crew that must sit on the sail deck (P1 entries of the current profile) before
    /// MoveToSail completes; the task text shows this minus the current count, e.g. 2 - 0 = 2.
    /// </summary>
    const int _MOVE_TO_SAIL = 2;
    /// <summary>
    /// Number of crew needed on the gun deck (C1 entries of the current profile) before MoveToDeck
    /// completes.
    /// </summary>
    const int _MOVE_TO_GUN_DECK = 2;

    /// <summary>
    /// Current step; QuestLogic advances it mostly with state++, so the declaration order of State
    /// is the tutorial order.
    /// </summary>
    private State state = State.Start;
    private State last_state = State.Final;

    [SerializeField]
    GameObject prefabMoveCrewmanDown;
    [SerializeField]
    GameObject prefabMoveCrewmanUp;
    /// <summary>
    /// Swipe hint animations are instantiated under the crew manager while waiting for a swipe; the
    /// instance is kept in animation and destroyed once the swipe is detected.
    /// </summary>
    [SerializeField]
    GameObject prefabSwipeRight;
    [SerializeField]
    GameObject prefabSwipeLeft;
    GameObject animation;

    int curr_exe;
    /// <summary>
    /// Holds the tutorial profile from CreateFakeProfile until the Final step, after which it
    /// points at SavesManager.Profile; GetTeamOnDeck and GetTeamWounded read whichever is current.
    /// </summary>
    SaveDataProfile profile;
    Team_managment_new tm;
    TaskWindow task_wnd;
    M_Event_ResultWin ev_result;
    HighlightInterface highlight;
    ConfigPanel config_panel;

    /// <summary>
    /// Last observed count (crew, deck occupants or wounded), so the polling steps rewrite the task
    /// text only when that count changes.
    /// </summary>
    int counter;
    GameObject tmpGO;
    /// <summary>
    /// Fifteen item indices in rows of three (P, A, C) for ranks 1 to 5; GetQuestReward relies on
    /// this layout.
    /// </summary>
    int[] list_team_fields;

    /// <summary>
    /// Officer slot buttons at fixed positions 50, 51 and 52 of ConfigPanel's slot list, looked up
    /// again on each access; PrepareClickOfficerSlot uses the second one.
    /// </summary>
    public Button btnOfficer1
    {
        get
        {
            return ConfigPanel.Singleton.AllSlots_New[50].GetComponent<Button>();
        }
    }

    public Button btnOfficer2
    {
        get
        {
            return ConfigPanel.Singleton.AllSlots_New[51].GetComponent<Button>();
        }
    }

    public Button btnOfficer3
    {
        get
        {
            return ConfigPanel.Singleton.AllSlots_New[52].GetComponent<Button>();
        }
    }

    public Button btnChangeOrEquip
    {
        get
        {
            return NEW_UI_aditional.singletne.FF_Equip.GetComponent<Button>();
        }
    }

    public Button btnThrowAway
    {
        get
        {
            return NEW_UI_aditional.singletne.FF_ThrowAway.GetComponent<Button>();
        }
    }

    public Button btnHeal
    {
        get
        {
            return Team_managment_new.singletone.HealButton.GetComponent<Button>();
        }
    }

    /// <summary>
    /// Each of these mobile crew-screen getters returns null if the ConfigTeamMobile instance or
    /// its teamManageShip is missing, so callers must check for null.
    /// </summary>
    public Button btnTavernMobile
    {
        get
        {
            ConfigTeamMobile _ctm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
            if (_ctm == null)
                return null;
            TeamManageShipMobile _tms = _ctm.teamManageShip;
            if (_tms == null)
                return null;

            return _tms.tavernButton;
        }
    }

    public Button btnMedBayMobile
    {
        get
        {
            ConfigTeamMobile _ctm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
            if (_ctm == null)
                return null;
            TeamManageShipMobile _tms = _ctm.teamManageShip;
            if (_tms == null)
                return null;

            return _tms.medbayButton;
        }
    }

    public Button btnHealMobile
    {
        get
        {
            ConfigTeamMobile _ctm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
            if (_ctm == null)
                return null;
            TeamManageShipMobile _tms = _ctm.teamManageShip;
            if (_tms == null)
                return null;

            // Takes the button on the second child of the second wounded entry, so teamWounded
            // needs at least two entries and that entry at least two children.
            return _tms.teamWounded[1].transform.GetChild(1).GetComponent<Button>();
        }
    }

    public Button btnHealAllMobile
    {
        get
        {
            ConfigTeamMobile _ctm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
            if (_ctm == null)
                return null;
            TeamManageShipMobile _tms = _ctm.teamManageShip;
            if (_tms == null)
                return null;

            return _tms.healAllButton;
        }
    }

    public Button btnOfficerSlotMobile
    {
        get
        {
            ConfigTeamMobile _ctm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
            if (_ctm == null)
                return null;
            TeamManageShipMobile _tms = _ctm.teamManageShip;
            if (_tms == null)
                return null;

            return _tms.decksStats[0].officerSlots[0].Button;
        }
    }

    /// <summary>
    /// Prepares the quest before LateUpdate drives it. Saving stays off until KillThisThread, the
    /// rank table and tutorial profile are built, and both state fields are reset so a relaunch
    /// starts again from State.Start.
    /// </summary>
    public override void Launch()
    {
        isDisabledSave = true;
        curr_exe = (int)currentEvent.EXE;
        task_wnd = NEW_UI_aditional.singletne.taskWindow;
        ev_result = M_Event_ResultWin.singletone;
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        config_panel = ConfigPanel.Singleton;
        InitListTeamFields();
        CreateFakeProfile();

        tm = Team_managment_new.singletone;

        state = State.Start;
        last_state = State.Final;
    }

    /// <summary>
    /// Runs QuestLogic only while the current command is WaitForNextScriptStep, so the tutorial
    /// pauses while other script commands run; when EXE has moved past the last command, EndQuest
    /// is called instead.
    /// </summary>
    public void LateUpdate()
    {
        if (currentEvent.EXE < currentEvent.SCR.Count)
        {
            if (currentEvent.SCR[(int)currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
            {
                QuestLogic();
            }
        }
        else
        {
            EndQuest();
        }
    }

    /// <summary>
    /// Executes the current step once per eligible frame. Prepare steps do their setup and advance
    /// immediately. Wait steps with an empty body rely on NextState, passed as a dialog callback or
    /// button listener, and polling steps check a condition every frame.
    /// </summary>
    void QuestLogic()
    {
        switch (state)
        {
            case State.Start:
                SetActiveAllQuestButtons(false);
                config_panel.Call_BACK();
                // The two increments move from Start (-1) past WaitExitQuestWindow (0) straight to
                // PrepareClickTeam (1), so WaitExitQuestWindow is not waited on here.
                state++;

                state++;
                break;

            case State.WaitExitQuestWindow:
                break;

            case State.PrepareClickTeam:
                // Detaching NextState from the back button keeps a back press from advancing the
                // steps; the team button gets the listener instead.
                btnBack.onClick.RemoveListener(NextState);
                SetActiveAllQuestButtons(true);
                SetActiveAllButtons(false);
                SetInteractibleButton(btnTeam.gameObject, true);
                highlight.Set(true, btnTeam.transform, true);
                btnTeam.onClick.AddListener(NextState);
                state++;
                break;

            case State.WaitClickTeam:
                break;

            case State.PrepareSwipeToTavernNote:
                // From here the config panel and the crew manager both show the tutorial profile
                // instead of the saved one, until the Final step clears it.
                config_panel.SetSpecialProfile(profile);
                SetActiveAllButtons(false);
                highlight.Set(false);
                tm.SetSpecialProfile(profile);
                tm.Refresh();
                tm.RefreshTabern();
                tm.Refresh_Block_officerst_visiblity();
                // NextState is the dialog's accept callback; the following Wait step has an empty
                // body and idles until it fires.
                ev_result.ShowTutorialTextWindowMobile("t_quest_2_recruit", null, null, string.Empty, currentEvent.NAME, NextState, null, null);
                state++;
                break;

            case State.WaitAcceptSwipeToTavernNote:
                break;

            case State.PrepareSwipeToTavern:
                task_wnd.SetCurrentTask("t_quest_2_recruit_task");
                animation = Instantiate(prefabSwipeLeft, tm.transform);
                animation.SetActive(true);
                state++;
                break;

            case State.WaitSwipeToTavern:
                // Polled each frame until the crew manager reports the tavern view.
                if (tm.InTabern())
                {
                    Destroy(animation);
                    // Swiping is locked so the player stays in the tavern while recruiting;
                    // PrepareSwipeToShip unlocks it.
                    tm.lock_swipe = true;
                    state++;
                }
                break;

            case State.PrepareRecruitPunksNote:
                SetActiveAllButtons(false);
                highlight.Set(false);
                task_wnd.SetCurrentTask();
                counter = GetTeamCount();
                // Remaining hires are the team maximum minus the current count, e.g. a maximum of
                // 10 with 4 on board gives 6.
                int rpn_break = GetTeamCountMax() - counter;
                string notif_text = task_wnd.GetFormattedString("t_quest_2_tavern", rpn_break.ToString());
                ev_result.ShowTutorialTextWindowMobile(notif_text, null, null, string.Empty, currentEvent.NAME, NextState, null, null);
                state++;
                break;

            case State.WaitAccetpRecruitPunksNote:
                break;

            case State.PrepareRecruitPunks:
                SetActiveAllButtons(false);
                // After the global lock, only the hire button's Button component is re-enabled,
                // and that button is highlighted.
                tm.hire_salag.GetComponent<Button>().enabled = true;
                highlight.Set(true, tm.hire_salag.transform, true);
                counter = GetTeamCount();
                int rp_break = GetTeamCountMax() - counter;
                task_wnd.SetCurrentTask("t_quest_2_tavern_task", rp_break.ToString());
                // Set for the whole recruiting phase and cleared once the target is reached.
                ConfigPanel.Singleton.needHireToAbordDeck = true;
                state++;
                break;

            case State.RecruitPunks:
                // Polls each frame. The task text and lock are refreshed only when the crew count
                // differs from counter, and once left reaches zero or below, the UI is locked
                // again and the step advances.
                int curCount = GetTeamCount();
                int left = GetTeamCountMax() - curCount;
                if (left > 0)
                {
                    if (counter != curCount)
                    {
                        counter = curCount;
                        task_wnd.SetCurrentTask("t_quest_2_tavern_task", left.ToString());
                        // The lock is reapplied after each hire, leaving only the hire button
                        // enabled.
                        SetActiveAllButtons(false);
                        tm.hire_salag.GetComponent<Button>().enabled = true;
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    config_panel.needHireToAbordDeck = false;
                    highlight.Set(false);
                    state++;
                }
                break;

            case State.PrepareSwipeToShipNote:
                task_wnd.SetCurrentTask();
                ev_result.ShowTutorialTextWindowMobile("t_quest_2_to_team", null, null, string.Empty, currentEvent.NAME, NextState, null, null);
                state++;
                break;

            case State.WaitAcceptSwipeToShipNote:
                break;

            case State.PrepareSwipeToShip:
                tm.lock_swipe = false;
                task_wnd.SetCurrentTask("t_quest_2_to_team_task");
                task_wnd.SetNewPosition(null, PositionAnchor.LeftBottomCorner);
                animation = Instantiate(prefabSwipeRight, tm.transform);
                animation.SetActive(true);
                state++;
                break;

            case State.WaitSwipeToShip:
                // Polled each frame until the crew manager reports the ship view.
                if (tm.InShip())
                {
                    Destroy(animation);
                    highlight.Set(false);
                    task_wnd.SetCurrentTask(string.Empty);
                    SetActiveAllButtons(false);

                    string notif_text1 = "t_quest_2_allocation";
                    notif_text1 = H_Localization.GetTextLang(notif_text1, string.Empty);
                    // The dialog is built from two localized pieces joined by a newline; the
                    // second shows how many still need to go to the sail, e.g. 2 - 0 already there
                    // = 2.
                    string notif_2 = task_wnd.GetFormattedString("t_quest_2_sail", (_MOVE_TO_SAIL - GetTeamOnDeck(DeckType.SAIL)).ToString());
                    notif_text1 = notif_text1 + '\n' + notif_2;

                    ev_result.ShowTutorialTextWindowMobile(notif_text1, null, null, string.Empty, currentEvent.NAME, NextState, null, null);

                    highlight.Set(false);
                    task_wnd.SetCurrentTask();

                    state++;
                }
                break;

            case State.WaitAcceptDialogAllocation:
                break;

            case State.PrepareMoveToSail:
                SetActiveAllButtons(false);
                task_wnd.SetCurrentTask("t_quest_2_sail_task", (_MOVE_TO_SAIL - GetTeamOnDeck(DeckType.SAIL)).ToString());
                // Swiping is locked again so the player stays on the ship view while moving crew.
                tm.lock_swipe = true;
                // Only the first move button is made interactable after the lock, and it is the
                // one highlighted.
                tm.MoveBtns[0].GetComponent<Button>().interactable = true;

                highlight.Set(true, tm.MoveBtns[0].transform, true);

                counter = GetTeamOnDeck(DeckType.SAIL);

                state++;
                break;

            case State.MoveToSail:
                // Completes when at least _MOVE_TO_SAIL entries are on the sail deck; a count
                // already at 2 or more goes straight to the else branch.
                if (GetTeamOnDeck(DeckType.SAIL) < _MOVE_TO_SAIL)
                {
                    if (counter != GetTeamOnDeck(DeckType.SAIL))
                    {
                        counter = GetTeamOnDeck(DeckType.SAIL);
                        task_wnd.SetCurrentTask("t_quest_2_sail_task", (_MOVE_TO_SAIL - GetTeamOnDeck(DeckType.SAIL)).ToString());
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    highlight.Set(false);
                    task_wnd.SetCurrentTask();
                    state++;
                }
                break;

            case State.PrepareMoveToDeckNote:
                string notif_text2 = task_wnd.GetFormattedString("t_quest_2_deck", (_MOVE_TO_GUN_DECK - GetTeamOnDeck(DeckType.GUN_DECK)).ToString());
                ev_result.ShowTutorialTextWindowMobile(notif_text2, null, null, string.Empty, currentEvent.NAME, NextState, null, null);
                state++;
                break;

            case State.WaitAcceptMoveToDeckNote:
                break;

            case State.PrepareMoveToDeck:
                SetActiveAllButtons(false);
                task_wnd.SetCurrentTask("t_quest_2_deck_task", (_MOVE_TO_GUN_DECK - GetTeamOnDeck(DeckType.GUN_DECK)).ToString());
                // Only the move button at position 15 is made interactable and highlighted for
                // this step.
                tm.MoveBtns[15].GetComponent<Button>().interactable = true;

                highlight.Set(true, tm.MoveBtns[15].transform, true);

                counter = GetTeamOnDeck(DeckType.GUN_DECK);

                state++;
                break;

            case State.MoveToDeck:
                if (GetTeamOnDeck(DeckType.GUN_DECK) < _MOVE_TO_GUN_DECK)
                {
                    if (counter != GetTeamOnDeck(DeckType.GUN_DECK))
                    {
                        counter = GetTeamOnDeck(DeckType.GUN_DECK);
                        task_wnd.SetCurrentTask("t_quest_2_deck_task", (_MOVE_TO_GUN_DECK - GetTeamOnDeck(DeckType.GUN_DECK)).ToString());
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    // A temporary copy of the team effect info object supplies a transform 25
                    // units left of the original for the highlight call; Unity's Destroy removes
                    // the copy at the end of the frame.
                    GameObject go = tm.___info_team_effect_1.gameObject;
                    tmpGO = Instantiate(go, go.transform.parent);
                    Transform newTransform = tmpGO.transform;
                    newTransform.position = new Vector3(newTransform.position.x - 25, newTransform.position.y, newTransform.position.z);
                    highlight.Set(true, newTransform, false, 1.2f);
                    Destroy(tmpGO);

                    task_wnd.SetCurrentTask(string.Empty);
                    ev_result.ShowTutorialTextWindowMobile("t_quest_2_deck_note", null, null, string.Empty, currentEvent.NAME, NextState, null, null);
                    state++;
                }
                break;

            case State.WaitAcceptDialogDeck:
                break;

            case State.PrepareDialogHealNote:
                SetActiveAllButtons(false);
                highlight.Set(false);
                ev_result.ShowTutorialTextWindowMobile("t_quest_2_healing_note", null, null, string.Empty, currentEvent.NAME, NextState, null, null);
                state++;
                break;

            case State.WaitAcceptDialogHealNote:

                break;

            case State.PrepareHealing:
                SetActiveAllButtons(false);

                highlight.Set(true, btnHeal.gameObject.transform, true);
                SetEnabledButton(btnHeal.gameObject, true);
                // counter starts at the wounded count of the tutorial profile; CreateFakeProfile
                // added one Wund2 entry for this step.
                counter = GetTeamWounded();

                task_wnd.SetCurrentTask("t_quest_2_healing", GetTeamWounded().ToString());

                state++;
                break;

            case State.Healing:
                // Advances once no Wund2 entries remain in the current profile.
                if (GetTeamWounded() > 0)
                {
                    if (counter != GetTeamWounded())
                    {
                        counter = GetTeamWounded();
                        task_wnd.SetCurrentTask("t_quest_2_healing", GetTeamWounded().ToString());
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    highlight.Set(false);
                    task_wnd.SetCurrentTask();
                    state++;
                }
                break;

            case State.PrepareOfficersNote:

                // Gives the tutorial profile one officer item looked up by its system name, then
                // refreshes the officer block so the item can appear in the slot list.
                string officer01_sysname = "Off_P_1";
                int officer01_systype = TowarListLoad.singletone.GetTypeByID(officer01_sysname);
                profile.AddTovarUNIVERSAL(officer01_systype, 1);
                tm.Refresh_Block_officerst_visiblity();
                SetActiveAllButtons(false);
                ev_result.ShowTutorialTextWindowMobile("t_quest_2_officers_menu", null, null, string.Empty, currentEvent.NAME, NextState, null, null);
                state++;
                break;

            case State.WaitAcceptOfficersNote:
                break;

            case State.PrepareClickOfficerSlot:
                SetActiveAllButtons(false);
                task_wnd.SetCurrentTask("t_quest_2_officers_menu_task");

                highlight.Set(true, btnOfficer2.transform, true);
                SetEnabledButton(btnOfficer2.gameObject, true);
                state++;
                break;

            case State.WaitClickOfficerSlot:
                // The choice list becoming active in the hierarchy signals that the slot was
                // clicked. Its last child is highlighted, so childCount must be at least one here.
                if (config_panel.ItemsPredlog_LIST.gameObject.activeInHierarchy)
                {
                    SetActiveAllButtons(false);
                    task_wnd.SetCurrentTask();

                    int _oi = config_panel.ItemsPredlog_LIST.childCount - 1;
                    GameObject itemHgl = config_panel.ItemsPredlog_LIST.GetChild(_oi).gameObject;
                    highlight.Set(true, itemHgl.transform, true);
                    state++;
                }
                break;

            case State.WaitSelectOfficer:
                if (config_panel.SlotDescribe.gameObject.activeInHierarchy)
                {
                    SetActiveAllButtons(false);
                    highlight.Set(true, btnChangeOrEquip.transform, true);
                    SetEnabledButton(btnChangeOrEquip.gameObject, true);
                    // Jumps directly to WaitUseOfficer; WaitUseOfficerMobile, which only advances,
                    // is not passed through on this path.
                    state = State.WaitUseOfficer;
                }
                break;

            case State.WaitUseOfficerMobile:
                state++;
                break;

            case State.WaitUseOfficer:
                // Treated as done when the choice list is down to one child.
                if (config_panel.ItemsPredlog_LIST.childCount == 1)
                {
                    SetActiveAllButtons(false);
                    highlight.Set(false);
                    state++;
                    // state is now WaitBeforeFinal, which idles; the Wait coroutine advances to
                    // Final after one second.
                    StartCoroutine(Wait(1));
                }
                break;

            case State.WaitBeforeFinal:

                break;

            // Restores the UI and swiping, drops the tutorial profile from both screens and
            // switches profile to the saved one, so the reward and any later reads use real data.
            case State.Final:
                task_wnd.SetCurrentTask();
                highlight.Set(false);
                SetActiveAllButtons(true);
                tm.lock_swipe = false;
                tm.SetSpecialProfile(null);
                config_panel.SetSpecialProfile(null);
                profile = SavesManager.Profile;
                config_panel.Call_TeamWindow();
                state++;
                break;

            // Runs once: it re-enables saving, closes panels and shows the reward window with
            // GetQuestReward as its callback. The increment then leaves state past the last enum
            // value, where no case matches and QuestLogic does nothing.
            case State.KillThisThread:
                profile.RefreshPiastresView();
                isDisabledSave = false;
                config_panel.Call_BACK_All();

                ShowRewardWindow(GetQuestReward);
                state++;
                break;
        }
    }

    /// <summary>
    /// Coroutine used by WaitUseOfficer; it increments state after t seconds, whatever the state is
    /// at that moment.
    /// </summary>
    IEnumerator Wait(float t)
    {
        yield return new WaitForSeconds(t);
        state++;
    }

    /// <summary>
    /// Callback for dialogs and button listeners. It advances exactly one step, so it must fire
    /// only while the matching Wait step is current.
    /// </summary>
    void NextState()
    {
        state++;
    }

    /// <summary>
    /// Locks (false) or unlocks (true) the crew screen's controls. Move and panel buttons are
    /// switched with SetInteractibleButton, crew slots and item buttons with SetEnabledButton, and
    /// the ship sail and rotation flags are set to the inverse. Steps call it with false, then
    /// re-enable only the control they highlight.
    /// </summary>
    void SetActiveAllButtons(bool active)
    {
        foreach (var item in tm.MoveBtns)
        {
            SetInteractibleButton(item, active);
        }
        foreach (var item in tm.team_abor)
        {
            SetEnabledButton(item.gameObject, active);
        }
        foreach (var item in tm.team_paru)
        {
            SetEnabledButton(item.gameObject, active);
        }
        foreach (var item in tm.team_case)
        {
            SetEnabledButton(item.gameObject, active);
        }
        // Rest and hire entries toggle their first child rather than the entry itself.
        foreach (var item in tm.team_rest)
        {
            SetEnabledButton(item.transform.GetChild(0).gameObject, active);
        }
        foreach (var item in tm.team_hire)
        {
            SetEnabledButton(item.transform.GetChild(0).gameObject, active);
        }

        SetEnabledButton(tm.hire_salag, active);
        SetEnabledButton(btnHeal.gameObject, active);
        SetEnabledButton(btnOfficer1.gameObject, active);
        SetEnabledButton(btnOfficer2.gameObject, active);
        SetEnabledButton(btnOfficer3.gameObject, active);
        SetEnabledButton(btnChangeOrEquip.gameObject, active);
        SetEnabledButton(btnThrowAway.gameObject, active);

        SetEnabledButton(H_input.singletone.LinkCentralPanel[113].gameObject, active);
        SetEnabledButton(H_input.singletone.LinkCentralPanel[145].gameObject, active);
        SetEnabledButton(NEW_UI_aditional.singletne.UI_slot_details_BG, active);
        SetEnabledButton(H_input.singletone.LinkTowDescribe[1].gameObject, active);
        SetEnabledButton(H_input.singletone.LinkTowDescribe[2].gameObject, active);
        SetEnabledButton(H_input.singletone.LinkTowDescribe[3].gameObject, active);

        var slots = config_panel.buttonsCONFIG;
        // The object named COSE UNCLICK PC is expected under the grandparent of ItemsPredlog_LIST
        // and is switched with the same flag; if the name is absent, Find returns null and the
        // .gameObject access throws.
        Transform task_wnd_transf = config_panel.ItemsPredlog_LIST.parent.transform.parent;
        GameObject task_wnd_unclick = task_wnd_transf.Find("COSE UNCLICK PC").gameObject;
        task_wnd_unclick.SetActive(active);

        SetInteractibleButton(btnBack.gameObject, active);
        SetInteractibleButton(btnBackMobile.gameObject, active);
        foreach (var item in slots)
        {
            SetInteractibleButton(item, active);
        }
        // These optional buttons are skipped when null.
        if (btnFractionChange != null)
            SetInteractibleButton(btnFractionChange.gameObject, active);
        if (btnJournal != null)
            SetInteractibleButton(btnJournal.gameObject, active);
        if (btnSwitchToMap != null)
            SetInteractibleButton(btnSwitchToMap.gameObject, active);
        if (btnSails != null)
            SetInteractibleButton(btnSails.gameObject, active);

        isDisabledShipSails = !active;
        isDisabledShipRotation = !active;
    }

    /// <summary>
    /// Builds the tutorial profile from a fresh SaveDataProfile. CheckValues runs first, then
    /// DecTowarUNIVERSAL removes one entry each from P1, A1, C1, A2, P5 and C5 and two from A5.
    /// Finally one Wund2 entry is added so the healing step has someone to heal.
    /// </summary>
    void CreateFakeProfile()
    {
        profile = new SaveDataProfile();
        profile.CheckValues();

        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 1, 0);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 1, 0);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 1, 0);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 1, 0);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 1, 0);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 2, 0);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 1, 0);

        profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1);
    }

    /// <summary>
    /// Fills the 15-entry table row by row, rank 1 to 5, each row in P, A, C order; indices 12 to
    /// 14 form the rank-5 row that GetQuestReward awards.
    /// </summary>
    void InitListTeamFields()
    {
        list_team_fields = new int[15];

        list_team_fields[0] = TowarListLoad.TEAM_rank_P1._SysIndex;
        list_team_fields[1] = TowarListLoad.TEAM_rank_A1._SysIndex;
        list_team_fields[2] = TowarListLoad.TEAM_rank_C1._SysIndex;

        list_team_fields[3] = TowarListLoad.TEAM_rank_P2._SysIndex;
        list_team_fields[4] = TowarListLoad.TEAM_rank_A2._SysIndex;
        list_team_fields[5] = TowarListLoad.TEAM_rank_C2._SysIndex;

        list_team_fields[6] = TowarListLoad.TEAM_rank_P3._SysIndex;
        list_team_fields[7] = TowarListLoad.TEAM_rank_A3._SysIndex;
        list_team_fields[8] = TowarListLoad.TEAM_rank_C3._SysIndex;

        list_team_fields[9] = TowarListLoad.TEAM_rank_P4._SysIndex;
        list_team_fields[10] = TowarListLoad.TEAM_rank_A4._SysIndex;
        list_team_fields[11] = TowarListLoad.TEAM_rank_C4._SysIndex;

        list_team_fields[12] = TowarListLoad.TEAM_rank_P5._SysIndex;
        list_team_fields[13] = TowarListLoad.TEAM_rank_A5._SysIndex;
        list_team_fields[14] = TowarListLoad.TEAM_rank_C5._SysIndex;
    }

    /// <summary>
    /// Upgrades one crew member in the saved profile. It scans indices 0 to 11 (ranks 1 to 4) and
    /// takes the first field with a positive count. It removes one from that field, recalculates
    /// ship parameters, then adds one to the rank-5 field of the same column. If none of those
    /// fields has crew, nothing changes.
    /// </summary>
    void GetQuestReward()
    {
        SaveDataProfile profile = SavesManager.Profile;
        int count = 0;

        foreach (var item in list_team_fields)
        {
            // Stops before the rank-5 row, so those entries are never taken.
            if (count >= (list_team_fields.Length - 3))
            {
                break;
            }

            if (profile.GetTowarCountUNIVERSAL(item, 0) > 0)
            {
                profile.DecTowarUNIVERSAL(item, 1, 0);
                ConfigPanel.CalculateShipParametrs(true, true);

                // Steps count by 3 until it reaches 12 or more, keeping its column: starting from
                // 0, 3, 6 or 9 it ends at 12 (P5), from 1 it ends at 13 (A5), and from 2 at 14
                // (C5). E.g. A1 at index 1 goes 1, 4, 7, 10, 13.
                for (; count < (list_team_fields.Length - 3); count += 3)
                {
                }

                profile.AddTovarUNIVERSAL(list_team_fields[count], 1, 0);

                break;
            }
            // count stays equal to the index of item, since it is incremented for each skipped
            // field.
            count++;
        }

    }

    int GetTeamCount()
    {
        return Team_managment_new.cnt_summ;
    }

    int GetTeamCountMax()
    {
        return ConfigPanel.__TeamMAX;
    }

    /// <summary>
    /// Counts entries of the rank-1 item for the given deck in the current profile: SAIL reads P1,
    /// GUN_DECK reads C1, and BOARDING_DECK or any other value reads A1.
    /// </summary>
    int GetTeamOnDeck(DeckType deck_type)
    {
        int deck_index = TowarListLoad.TEAM_rank_A1._SysIndex;
        switch (deck_type)
        {
            case DeckType.BOARDING_DECK:
                deck_index = TowarListLoad.TEAM_rank_A1._SysIndex;
                break;
            case DeckType.SAIL:
                deck_index = TowarListLoad.TEAM_rank_P1._SysIndex;
                break;
            case DeckType.GUN_DECK:
                deck_index = TowarListLoad.TEAM_rank_C1._SysIndex;
                break;
            default:
                break;
        }

        return profile.GetTowarCountUNIVERSAL(deck_index, 0);
    }

    /// <summary>
    /// Counts Wund2 entries in the current profile, which is the tutorial profile until Final.
    /// </summary>
    int GetTeamWounded()
    {
        return profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 0);
    }

    enum DeckType
    {
        SAIL,
        BOARDING_DECK,
        GUN_DECK
    }

    /// <summary>
    /// Values run from Start = -1 upward in declaration order. Since most transitions are state++,
    /// inserting or reordering members changes the tutorial flow.
    /// </summary>
    enum State
    {
        Start = -1,
        WaitExitQuestWindow,
        PrepareClickTeam,
        WaitClickTeam,
        PrepareSwipeToTavernNote,
        WaitAcceptSwipeToTavernNote,
        PrepareSwipeToTavern,
        WaitSwipeToTavern,
        PrepareRecruitPunksNote,
        WaitAccetpRecruitPunksNote,
        PrepareRecruitPunks,
        RecruitPunks,
        PrepareSwipeToShipNote,
        WaitAcceptSwipeToShipNote,
        PrepareSwipeToShip,
        WaitSwipeToShip,
        WaitAcceptDialogAllocation,
        PrepareMoveToSail,
        MoveToSail,
        PrepareMoveToDeckNote,
        WaitAcceptMoveToDeckNote,
        PrepareMoveToDeck,
        MoveToDeck,
        WaitAcceptDialogDeck,
        PrepareDialogHealNote,
        WaitAcceptDialogHealNote,
        PrepareHealing,
        Healing,
        PrepareOfficersNote,
        WaitAcceptOfficersNote,
        PrepareClickOfficerSlot,
        WaitClickOfficerSlot,
        WaitSelectOfficer,
        WaitUseOfficerMobile,
        WaitUseOfficer,
        WaitBeforeFinal,
        Final,
        KillThisThread
    }
}
