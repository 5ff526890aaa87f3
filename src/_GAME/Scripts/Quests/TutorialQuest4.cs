/*
 * A scripted tutorial sea battle, driven by a state machine that runs once per frame from
 * LateUpdate. Launch locks many quest flags and shows a black screen; its callback loads an
 * additive sea scene and, once the map's time is stopped, moves the state to SpawnEnemy. The
 * states then spawn and weaken an enemy, guide the player to pick and fire shrapnel and then
 * knippel ammunition, start boarding, pick the trophy ship, leave, unload the scene and finally
 * restore the profile and show the reward. Each wait for a popup, timer or scene load parks the
 * state at None; the callback or coroutine then sets the next state. PlayerShot feeds isPlayerShot
 * back into the loop through the OnPlayerShoot event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialQuest4 : AbstractQuest
{
    /// <summary>
    /// None means idle: QuestLogic has no case for it, so nothing runs until a popup callback, a
    /// coroutine or the map-time callback in OpenSea sets a real state.
    /// </summary>
    private States state = States.None;

    private HighlightInterface highlight;
    private TaskWindow task_wnd;

    /// <summary>
    /// Filled by SetTimeToDay in OpenSea and given back to RestoreTime in
    /// RestoreProfileAndGiveReward.
    /// </summary>
    private float savedTime;

    /// <summary>
    /// The wait after each shot is ANIMATION_LENGTH + 1, so 2 + 1 = 3 seconds.
    /// </summary>
    private const float ANIMATION_LENGTH = 2f;

    private Ship enemyShip;
    /// <summary>
    /// Set only by the OnPlayerShoot handler and cleared by whichever wait-for-shot state consumes
    /// it.
    /// </summary>
    private bool isPlayerShot = false;

    public TutorialQuest4() : base()
    {
    }

    /// <summary>
    /// Caches the highlight and task window references that the states use later. It closes any
    /// open fight bars, locks the quest flags, and defers the scene switch to the black-screen
    /// callback СloseMap.
    /// </summary>
    public override void Launch()
    {
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        task_wnd = NEW_UI_aditional.singletne.taskWindow;
        task_wnd.SetSizeInTheSea();
        if (Events.FightBAR_cnt != 0)
        {
            Events.Singletone.DisableAllFightBars();
        }

        ConfigPanel.Singleton.Call_BACK();
        SetQuestParametersState(true);

        H_blackScreen.ShowBlackScreen(СloseMap);
    }

    /// <summary>
    /// One flag value drives every lock. It is true at launch and false in
    /// RestoreProfileAndGiveReward, so each lock set here is undone there. isDisabledSpyGlass is
    /// not included and is toggled by the states themselves.
    /// </summary>
    private void SetQuestParametersState(bool active)
    {
        isLockedMyCaptainHP = active;
        isLockedMyShipHP = active;
        isLockedEnemyShipParusHP = active;
        isLockedEnemyCaseParusHP = active;
        isDisabledShipRam = active;
        isDisabledArtefact = active;
        isDisabledAdditionalCannons = active;
        isDisabledEnemyFiring = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;
        isDisabledBackButton = active;
        isDisabledLiteVersionVerification = active;
        isDisabledOpenWorldResourcesLoading = active;
        isDisabledTornado = active;
        isDisabledRainAndWind = active;
        isSearchAreaIncreased = active;
        isDisabledAmmunitionSwitch = active;
        isDisabledEnemyShipSpawning = active;
    }

    public enum States
    {
        None,
        SpawnEnemy,
        SetupPlayerAndEnemy,
        ChooseAmmunitionShrapnel,
        ChooseShrapnel,
        ShowMessageShootShrapnel,
        WaitForTheShotShrapnel,
        ShowMessageChooseKnippel,
        ChooseAmmunitionKnippel,
        ChooseKnippel,
        ShowMessageShootKnippel,
        WaitForTheShotKnippel,
        ShowMessageForBoarding,
        BoardingProcess,
        FightEnded,
        WaitForPlayerSelectReward,
        OpenMap,
        RestoreProfileAndGiveReward,
        Final,
    }

    private void LateUpdate()
    {
        // FasterReload runs before the state logic on every frame, including frames where the
        // state is None.
        FasterReload();
        QuestLogic();
    }

    private void QuestLogic()
    {
        switch (state)
        {
            case States.SpawnEnemy:
                // SpawnEnemyShip returns null when no enemy entry has the wanted ID.
                enemyShip = SpawnEnemyShip();
                state = States.SetupPlayerAndEnemy;
                break;
            case States.SetupPlayerAndEnemy:
                SetEnemyParameters();
                ClearTrum();
                AddCannonBalls();
                H_camera.LookAtTarget(enemyShip.transform.position);
                // ShowInformation sets the state to None right away, so this block runs only once.
                // The button lock on the next line still runs in the same frame.
                ShowInformation("t_quest_4_shrapnel", States.ChooseAmmunitionShrapnel);
                DisableSpecialButtons(true);
                break;
            case States.ChooseAmmunitionShrapnel:
                // Waits until the fight UI is visible. It then freezes slow-mo at 0, blocks the
                // spyglass and points the highlight at the ammunition button.
                if (NEW_UI_aditional.singletne.UI_fight.activeSelf == true)
                {
                    H_Core.SetSlowMo(0f);
                    isDisabledSpyGlass = true;
                    highlight.Set(true, btnChooseAmmunition.transform);
                    state = States.ChooseShrapnel;
                }
                break;
            case States.ChooseShrapnel:
                // isAmmunitionMenuOpen reads the active flag of the ammunition list. Once the list
                // is open, only the shrapnel entry is left clickable.
                if (isAmmunitionMenuOpen)
                {
                    ChooseSpecificCannonBall("AmmoS02");
                    state = States.ShowMessageShootShrapnel;
                }
                break;
            case States.ShowMessageShootShrapnel:
                // The menu closing means the player made a pick. The subscription happens once
                // here, because ShowInformation moves the state off this case.
                if (isAmmunitionMenuOpen == false)
                {
                    SetInteractibleButton(btnChooseAmmunition.gameObject, false);
                    highlight.Set(false, null);
                    isDisabledSpyGlass = false;
                    ShowInformation("t_quest_4_shoot_shrapnel", States.WaitForTheShotShrapnel);
                    InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    DisableSpecialButtons(false);
                }
                break;
            case States.WaitForTheShotShrapnel:
                // Shows the task again on every frame the window is hidden, until the shot
                // arrives.
                if (task_wnd.gameObject.activeInHierarchy == false)
                {
                    task_wnd.SetCurrentTask("t_quest_4_shoot_shrapnel");
                }
                if (isPlayerShot == true)
                {
                    task_wnd.SetCurrentTask(null);
                    isPlayerShot = false;
                    InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    // The handler is removed before the 3-second wait, so a second shot during the
                    // animation is not counted.
                    StartCoroutine(WaitEndOfShotAnimation(ANIMATION_LENGTH + 1f, States.ShowMessageChooseKnippel));
                }
                break;
            case States.ShowMessageChooseKnippel:
                ShowInformation("t_quest_4_knippeli", States.ChooseAmmunitionKnippel);
                break;
            // Unlike the shrapnel step, this does not wait for the fight UI. It re-enables the
            // ammunition button that the shrapnel step disabled.
            case States.ChooseAmmunitionKnippel:
                SetInteractibleButton(btnChooseAmmunition.gameObject, true);
                DisableSpecialButtons(true);
                H_Core.SetSlowMo(0f);
                isDisabledSpyGlass = true;
                highlight.Set(true, btnChooseAmmunition.transform);
                state = States.ChooseKnippel;
                break;
            case States.ChooseKnippel:
                if (isAmmunitionMenuOpen)
                {
                    ChooseSpecificCannonBall("AmmoK02");
                    state = States.ShowMessageShootKnippel;
                }
                break;
            case States.ShowMessageShootKnippel:
                if (isAmmunitionMenuOpen == false)
                {
                    highlight.Set(false, null);
                    SetInteractibleButton(btnChooseAmmunition.gameObject, false);
                    isDisabledSpyGlass = false;
                    ShowInformation("t_quest_4_shoot_knippel", States.WaitForTheShotKnippel);
                    InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    DisableSpecialButtons(false);
                }
                break;
            case States.WaitForTheShotKnippel:
                if (task_wnd.gameObject.activeInHierarchy == false)
                {
                    task_wnd.SetCurrentTask("t_quest_4_shoot_knippel");
                }
                if (isPlayerShot == true)
                {
                    task_wnd.SetCurrentTask(null);
                    isPlayerShot = false;
                    InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    // Releases the sail lock and drops the enemy sails to 5% of max, for example
                    // 400 → 20, down from the 20% (80) set during setup. This makes the ship ready
                    // for boarding.
                    isLockedEnemyShipParusHP = false;
                    enemyShip.parus_HP.Set(Mathf.RoundToInt(enemyShip.Max_HP_parus.Get() * 0.05f));
                    
                    StartCoroutine(WaitEndOfShotAnimation(ANIMATION_LENGTH + 1f, States.ShowMessageForBoarding));
                }
                break;
            case States.ShowMessageForBoarding:
                ShowInformation("t_quest_4_start_abordage", States.BoardingProcess);
                break;
            case States.BoardingProcess:
                // The task is shown only before boarding starts and is cleared once AbordageMode
                // is on.
                if (task_wnd.gameObject.activeInHierarchy == false && Explore.AbordageMode == false)
                {
                    task_wnd.SetCurrentTask("t_quest_4_start_abordage");
                }
                if (Explore.AbordageMode == true)
                {
                    task_wnd.SetCurrentTask(null);
                }
                // When boarding is finished, HighlightTrophyShip runs after 2 seconds. The state
                // stays None until then.
                if (Explore.AbordageMode == true && Explore.BoardingFinished == true)
                {
                    HideAllNotify();
                    task_wnd.SetCurrentTask(null);
                    StartCoroutine(WaitTime(2f, HighlightTrophyShip));
                    state = States.None;
                }
                break;
            case States.WaitForPlayerSelectReward:
                // Waits for the boarding result window to close. The cursor is shown and unlocked
                // so the popup can be clicked.
                if (NewControlling.singletone.BoardingResult.activeSelf == false)
                {
                    highlight.Set(false, null);
                    task_wnd.SetCurrentTask(null);
                    HideAllNotify();
                    H_input.Show_Cursor();
                    H_input.SetCursorLockState();
                    ShowInformation("t_quest_4_leave_ship", States.OpenMap);
                }
                break;
            case States.OpenMap:
                if (task_wnd.gameObject.activeInHierarchy == false)
                {
                    task_wnd.SetCurrentTask("t_quest_4_leave_ship_task");
                }
                // While the player sails off, the cursor is hidden and locked again whenever it
                // becomes visible.
                if (H_input.HideCursor == false)
                {
                    H_input.Hide_Cursor();
                    Cursor.lockState = CursorLockMode.Locked;
                }
                // Leaving boarding mode fades to black, and CloseSea unloads the sea scene.
                if (Explore.AbordageMode == false)
                {
                    task_wnd.SetCurrentTask(null);
                    H_blackScreen.ShowBlackScreen(CloseSea);
                }
                break;
            case States.RestoreProfileAndGiveReward:
                // Undoes every lock and button change the quest made, reloads with GLOBAL_LOAD,
                // restores the saved time of day and resizes the task window for town. The state
                // is set to None before the reward window opens, so this case runs once.
                SetQuestParametersState(false);
                DisableSpecialButtons(false);
                SetInteracrableAllAmmunition(true);
                SetInteractibleButton(btnChooseAmmunition.gameObject, true);
                H_Core.GLOBAL_LOAD(false, true, false, false);
                RestoreTime(savedTime);
                task_wnd.SetSizeInTown();
                state = States.None;
                

                ShowRewardWindow(null);
                break;
        }
    }

    /// <summary>
    /// Called by WaitTime after boarding. It activates two boarding-result objects and highlights
    /// the first child of the trophy ship icon. It then moves on to waiting for the result window
    /// to close.
    /// </summary>
    private void HighlightTrophyShip()
    {
        NewControlling.singletone.BRcannotRepair.SetActive(true);
        NewControlling.singletone.BRcannotDobor.SetActive(true);
        task_wnd.SetCurrentTask("t_quest_4_choose_ship");
        var go = NewControlling.singletone.TrophyShipIcon.transform.GetChild(0);
        highlight.Set(true, go, true);
        state = States.WaitForPlayerSelectReward;
    }

    /// <summary>
    /// true makes the sails button non-interactive (note the inverted argument) and sets the four
    /// disable flags; false reverses both.
    /// </summary>
    private void DisableSpecialButtons(bool active)
    {
        SetInteractibleButton(btnSails.gameObject, !active);
        isDisabledHintHP = active;
        isDisabledHintMorale = active;
        isDisabledShipSails = active;
        isDisabledCannonRotation = active;
    }

    /// <summary>
    /// Disables every ammunition entry and the menu button, then re-enables and highlights only the
    /// entry found for cannonBallID.
    /// </summary>
    private void ChooseSpecificCannonBall(string cannonBallID)
    {
        var go = GetTransformOfCannonBall(cannonBallID);
        SetInteracrableAllAmmunition(false);
        SetInteractibleButton(btnChooseAmmunition.gameObject, false);
        SetInteractibleButton(go.gameObject, true);
        highlight.Set(true, go);
    }

    private void СloseMap()
    {
        StartCoroutine(OpenSea());
    }

    /// <summary>
    /// Saves the current time while switching to day and clears the open world. It registers the
    /// callback that starts the state machine at SpawnEnemy, then hides the black screen only after
    /// the additive scene has loaded.
    /// </summary>
    private IEnumerator OpenSea()
    {
        SetTimeToDay(out savedTime);
        NewGlobalMap.singletone.ClearOpenWorld();
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() => { state = States.SpawnEnemy; });
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);
        H_blackScreen.HideBlackScreen();
    }


    /// <summary>
    /// Uses the first enemy entry whose ID matches. The spawn point is 6 units behind the player
    /// ship: a player at (10, 0, 0) facing +z gives (10, 0, -6).
    /// </summary>
    public Ship SpawnEnemyShip()
    {
        for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_2")
            {
                Vector3 next3dLoc = T_Core.MyShip.transform.forward * -6f + T_Core.MyShip.transform.position;
                return T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[i], -1, 0, next3dLoc.x, next3dLoc.z, 15f, false, true, 0.1f, true);
            }
        }
        return null;
    }

    /// <summary>
    /// Sets the enemy's sails and crew to 20% of max, rounded: a max of 150 gives 30. It empties
    /// every artefact slot up to ArtefactsLimit before ResetMyArtefacts.
    /// </summary>
    private void SetEnemyParameters()
    {
        enemyShip.parus_HP.Set(Mathf.RoundToInt(enemyShip.Max_HP_parus.Get() * 0.2f));
        enemyShip.team_HP.Set(Mathf.RoundToInt(enemyShip.Max_HP_team.Get() * 0.2f));
        for (int i = 0; i < enemyShip.ArtefactsLimit; i++)
        {
            enemyShip.ArtefactOnBoard[i] = 0;
            enemyShip.ArtefactTovar[i] = null;
        }
        enemyShip.ResetMyArtefacts();
    }

    /// <summary>
    /// True only for the three crew slot types.
    /// </summary>
    private bool IsItemCrewMan(Tovar t)
    {
        return t._Type == AWE_global.SlotType.Team_Abordage ||
                    t._Type == AWE_global.SlotType.Team_Canon ||
                    t._Type == AWE_global.SlotType.Team_Parus;
    }

    /// <summary>
    /// Removes the whole stock of every hold item that no equipment slot index points at. The
    /// profile index check skips entries with a negative product. Ship parameters, mass and the
    /// hold and storage views are then recalculated.
    /// </summary>
    private void ClearTrum()
    {
        SaveDataProfile prof = SavesManager.Profile;

        for (int i = 0; i < prof.itemWhere.Length; ++i)
        {
            if (prof.itemWhere[i] == AWE_global.ItemWhere.Trum)
            {
                bool hasCrew = false;
                for (int k = 0; k < prof.allSlotsEqIndx.Length; k++)
                {
                    if (prof.allSlotsEqIndx[k].Get() == i)
                    {
                        hasCrew = true;
                        break;
                    }
                }
                if (hasCrew == false && prof.itemProduct[i] >= 0)
                {
                    var t = ConfigPanel.Singleton.TowarListLoad.Tovars[prof.itemProduct[i]];
                    int tr_cnt = prof.GetTowarCountUNIVERSAL(t._SysIndex, 0);
                    prof.DecTowarUNIVERSAL(t._SysIndex, tr_cnt, 0);
                }
            }
        }
        ConfigPanel.CalculateShipParametrs();
        ConfigPanel.RecalcMass();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }

    private void AddCannonBalls()
    {
        Tovar t;
        var list = ConfigPanel.Singleton.TowarListLoad.Tovars;
        // Adds 100 of each of the three ammunition types. Two of these are the IDs that the
        // shrapnel and knippel steps look up later.
        t = list.Find((Tovar _t) => _t._ID == "AmmoB02");
        SavesManager.Profile.AddTovarUNIVERSAL(t._SysIndex, 100, 0, false, true);
        t = list.Find((Tovar _t) => _t._ID == "AmmoS02");
        SavesManager.Profile.AddTovarUNIVERSAL(t._SysIndex, 100, 0, false, true);
        t = list.Find((Tovar _t) => _t._ID == "AmmoK02");
        SavesManager.Profile.AddTovarUNIVERSAL(t._SysIndex, 100, 0, false, true);
        // Integer division: a __TeamMAX of 100 gives 33 per rank, 99 in total across the three
        // ranks.
        int cntTeam = ConfigPanel.__TeamMAX / 3;
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, cntTeam, 0, false, true);
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, cntTeam, 0, false, true);
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, cntTeam, 0, false, true);
        NewControlling.singletone.SetAmunition(0, true);
        NewControlling.singletone.UpdatemainPanel();
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    /// <summary>
    /// Potencial_Amun_Index[i] is a profile slot. The itemProduct of that slot indexes the goods
    /// list, and AmunList[i] is the button at the same position. Returns null when no entry has the
    /// ID.
    /// </summary>
    private Transform GetTransformOfCannonBall(string cannonBallID)
    {
        for (int i = 0; i < NewControlling.singletone.Potencial_Amun_Index.Length; i++)
        {
            Tovar temp = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[NewControlling.singletone.Potencial_Amun_Index[i]]];
            if (temp._ID == cannonBallID)
            {
                return NewControlling.singletone.AmunList[i].transform;
            }
        }
        return null;
    }

    private void SetInteracrableAllAmmunition(bool status)
    {
        // Loops to the length of Potencial_Amun_Index while indexing AmunList, so the two lists
        // are kept the same length.
        for (int i = 0; i < NewControlling.singletone.Potencial_Amun_Index.Length; i++)
        {
            NewControlling.singletone.AmunList[i].GetComponent<UnityEngine.UI.Button>().interactable = status;
        }
    }

    private bool isAmmunitionMenuOpen
    {
        get
        {
            return NewControlling.singletone.AmunList_group.activeSelf;
        }
    }

    private void PlayerShot(object obj)
    {
        isPlayerShot = true;
    }

    /// <summary>
    /// Parks the state at None first, so the state machine idles while the delay runs.
    /// </summary>
    private IEnumerator WaitTime(float time, H_Core.H_delegate LoadingMoment)
    {
        state = States.None;
        yield return new WaitForSeconds(time);
        LoadingMoment();
    }

    /// <summary>
    /// The state is None during the wait and becomes nextState only after the full animation time.
    /// </summary>
    private IEnumerator WaitEndOfShotAnimation(float animationTime, States nextState)
    {
        state = States.None;
        yield return new WaitForSeconds(animationTime);
        state = nextState;
    }

    /// <summary>
    /// The state is None while the popup is open; the popup's close callback sets nextState.
    /// Callers therefore need no state assignment of their own.
    /// </summary>
    public void ShowInformation(string text, States nextState)
    {
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, string.Empty, currentEvent.NAME, () =>
        {
            state = nextState;
        }, null, null);
    }

    /// <summary>
    /// Sets the state to None before the coroutine starts, so the OpenMap case stops running while
    /// the scene unloads.
    /// </summary>
    private void CloseSea()
    {
        state = States.None;
        StartCoroutine(OpenMap(States.RestoreProfileAndGiveReward));
    }

    /// <summary>
    /// Shows the global map, waits for the additive sea scene to unload, then sets the next state
    /// and lifts the black screen.
    /// </summary>
    private IEnumerator OpenMap(States nextState)
    {
        NewGlobalMap.singletone.ShowMap(true);
        yield return SceneManager.UnloadSceneAsync(additionalScene);
        state = nextState;
        H_blackScreen.HideBlackScreen();
    }

    /// <summary>
    /// Sets every entry of H_Notify.HideNotify to 0.
    /// </summary>
    private void HideAllNotify()
    {
        for (int i = 0; i < H_Notify.HideNotify.Length; i++)
        {
            H_Notify.HideNotify[i] = 0f;
        }
    }
}
