/*
 * Runs a scripted sea-battle tutorial as a state machine that advances once per frame. Launch
 * turns on gameplay restrictions through inherited flags and covers the screen. The black-screen
 * callback then starts a coroutine that forces daytime, clears the open world and loads the
 * additional scene additively, and a time-stop callback sets the first state. LateUpdate then
 * drives QuestLogic, which spawns and prepares one enemy, asks the player to spot its weak areas
 * with the spyglass, and then asks them to sink it. After the enemy is defeated, the scene is
 * unloaded, the profile reloaded, the saved time restored and the reward window shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialQuest7 : AbstractQuest
{
    public enum States
    {
        None,
        SpawnEnemy,
        SetupPlayerAndEnemy,
        WaitForShipExploration,
        WaitForEnemyDestroyed,
        RestoreProfileAndGetReward,
    }

    /// <summary>
    /// Current step, read by QuestLogic every frame. None means idle and is used while a window,
    /// the black screen or a coroutine decides the next transition.
    /// </summary>
    private States state;
    
    private HighlightInterface highlight;
    private TaskWindow task_wnd;
    
    private Ship enemyShip;
    /// <summary>
    /// Time of day saved by SetTimeToDay when the sea opens, and passed back to RestoreTime in the
    /// last step.
    /// </summary>
    private float savedTime;
    
    /// <summary>
    /// Entry point. It caches the highlight and task window, hides any fight bars and turns on
    /// every quest restriction. It continues in СloseMap only after the black screen has covered
    /// the view.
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
    
    private void СloseMap()
    {
        StartCoroutine(OpenSea());
    }

    /// <summary>
    /// The state becomes SpawnEnemy only from the time-stop callback, so spawning waits for that
    /// call. The black screen lifts only after the additive scene load completes.
    /// </summary>
    private IEnumerator OpenSea()
    {
        SetTimeToDay(out savedTime);
        NewGlobalMap.singletone.ClearOpenWorld();
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() =>
        {
            state = States.SpawnEnemy;
        });
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);
        H_blackScreen.HideBlackScreen();
    }

    /// <summary>
    /// Sets every inherited restriction flag to the same value, so passing false in the last step
    /// undoes all of them. Rotation and sails are turned back on earlier, once the weak areas are
    /// spotted.
    /// </summary>
    void SetQuestParametersState(bool active)
    {
        isLockedEnemyShipParusHP = active;
        isDisabledShipRam = active;
        isDisabledArtefact = active;
        isDisabledShipSails = active;
        isDisabledShipRotation = active;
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
        isDisabledEnemyShipSpawning = active;
    }

    void LateUpdate()
    {
        // FasterReload runs before QuestLogic on every frame, including idle None frames.
        FasterReload();
        QuestLogic();
    }

    private void QuestLogic()
    {
        switch (state)
        {
            // Spawning and setup happen on separate frames. The enemy reference is needed for
            // camera aiming and by every later case.
            case States.SpawnEnemy:
                enemyShip = SpawnEnemyShip();
                SetMyShipAndCamerRotationTowardsEnemy();
                state = States.SetupPlayerAndEnemy;
                break;

            // This case sets no state itself. ShowInformation sets None, which stops the setup
            // from running again next frame, and the window's close callback moves on to
            // WaitForShipExploration.
            case States.SetupPlayerAndEnemy:
                RemoveArtefactsFromEnemy();
                SetPlayerPosition();
                ClearTrum();
                AddCannonBallsAndSpyGlass();
                RefreshShipParametrs();
                SetInteractableAllUI(false);
                ShowInformation("t_quest_7_use_spy_glass", States.WaitForShipExploration);
                break;

            case States.WaitForShipExploration:
                // Highlights the zoom button only while the view is not zoomed, checked again each
                // frame.
                highlight.Set(!NewControlling.zoom, btnZoom.transform);
                // Once the weak areas are spotted, zoom is forced off and shooting, sails and
                // rotation are handed back before the destroy prompt.
                if (enemyShip.Spoted_weak_areas)
                {
                    highlight.Set(false, null);
                    NewControlling.SetZoom(false);
                    
                    SetInteractableAllUI(true);
                    isDisabledShipRotation = false;
                    isDisabledShipSails = false;

                    ShowInformation("t_quest_7_destroy_enemy", States.WaitForEnemyDestroyed);
                }
                break;

            case States.WaitForEnemyDestroyed:
                // Adds 50 cannonballs whenever the hold has none, so the player cannot run out
                // before the enemy sinks.
                if (DoesPlayerHasCannonBalls() == false)
                {
                    AddItemToPlayer("AmmoB02",50);
                }
                
                // Posts the task text again whenever the task window is not active in the
                // hierarchy.
                if (task_wnd.gameObject.activeInHierarchy == false)
                {
                    task_wnd.SetCurrentTask("t_quest_7_destroy_enemy_task");
                }

                // Setting None before the black screen stops this branch from firing again while
                // CloseSea is pending.
                if (enemyShip.DEFEATED)
                {
                    task_wnd.SetCurrentTask(null);
                    HideAllNotify();
                    state = States.None;
                    H_blackScreen.ShowBlackScreen(CloseSea);
                }
                break;
            
            // Reached from OpenMap after the additional scene is unloaded. Flags are lifted before
            // the profile is reloaded and time restored, and the state returns to None so the
            // reward window opens once.
            case States.RestoreProfileAndGetReward:
                SetQuestParametersState(false);
                H_Core.GLOBAL_LOAD();
                RestoreTime(savedTime);
                task_wnd.SetSizeInTown();
                state = States.None;
                ShowRewardWindow();
                break;
        }
    }

    /// <summary>
    /// Stops the ship and places it at z = 8. With the enemy spawned at z = -8, the two ships start
    /// 16 units apart along z.
    /// </summary>
    private void SetPlayerPosition()
    {
        T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 0;
        T_Core.MyShip.transform.position = new Vector3(0, 0, 8);
    }

    /// <summary>
    /// Resets both the transform rotation and the ship's own 360-degree rotation value so the two
    /// agree, then points the camera at the enemy.
    /// </summary>
    private void SetMyShipAndCamerRotationTowardsEnemy()
    {
        T_Core.MyShip.transform.rotation = Quaternion.identity;
        T_Core.MyShip.Ship_RotationCurr360 = 0;
        H_camera.LookAtTarget(enemyShip.transform.position);
    }
    
    /// <summary>
    /// Adds up the counts of hold entries with a non-negative product index whose goods type is
    /// Canonballs. Entries with a zero or negative count are skipped, and any positive total
    /// returns true.
    /// </summary>
    private bool DoesPlayerHasCannonBalls()
    {
        int count = 0;
        for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
        {
            if (SavesManager.Profile.itemWhere[i] == AWE_global.ItemWhere.Trum && SavesManager.Profile.itemProduct[i] >= 0)
            {
                int c = SavesManager.Profile.itemCount[i];
                if (c > 0)
                {
                    Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[i]];
                    if (t._Type == AWE_global.SlotType.Canonballs)
                    {
                        count += c;
                    }
                }
            }
        }

        return count > 0;
    }

    /// <summary>
    /// Writes zero into each entry of H_Notify.HideNotify.
    /// </summary>
    private void HideAllNotify()
    {
        for (int i = 0; i < H_Notify.HideNotify.Length; i++)
        {
            H_Notify.HideNotify[i] = 0;
        }
    }

    /// <summary>
    /// Recalculates ship parameters and mass after the hold changes, then refreshes precision and
    /// the hold and storage views.
    /// </summary>
    void RefreshShipParametrs()
    {
        ConfigPanel.CalculateShipParametrs(true);
        ConfigPanel.RecalcMass();
        
        NewControlling.singletone.SetPrecission();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }
    
    /// <summary>
    /// Scans the enemy ship list for the fixed ID and spawns a ship at (0, 0, -8) for each match,
    /// returning the last one. If nothing matches, it returns null.
    /// </summary>
    public Ship SpawnEnemyShip()
    {
        Ship spawnedShip = null;
        for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_2")
            {
                var spawnCoordinates = new Vector3(0f, 0f, -8f);
                spawnedShip = T_Core.MySelf.InitShipAsPlayer(
                    ShipListLoader.SingletoneEnemy.ShipParams[i],
                    -1,
                    0,
                    spawnCoordinates.x,
                    spawnCoordinates.z,
                    15f,
                    false,
                    true,
                    0f,
                    true,
                    true, 
                    0,
                    null);
            }
        }

        return spawnedShip;
    }

    /// <summary>
    /// Empties every artefact slot up to ArtefactsLimit, resets the ship's artefacts and clears its
    /// loot link.
    /// </summary>
    void RemoveArtefactsFromEnemy()
    {
        for (int i = 0; i < enemyShip.ArtefactsLimit; i++)
        {
            enemyShip.ArtefactOnBoard[i] = 0;
            enemyShip.ArtefactTovar[i] = null;
        }
        enemyShip.ResetMyArtefacts();
        enemyShip.LootLink = null;
    }

    /// <summary>
    /// Removes from the hold every product that is not referenced by an equipment slot.
    /// </summary>
    void ClearTrum()
    {
        SaveDataProfile profile = SavesManager.Profile;
        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] == AWE_global.ItemWhere.Trum)
            {
                bool itemIsEquiped = false;
                // An entry counts as equipped if any equipment slot's index equals its position i.
                for (int j = 0; j < profile.allSlotsEqIndx.Length; j++)
                {
                    if (profile.allSlotsEqIndx[j].Get() == i)
                    {
                        itemIsEquiped = true;
                        break;
                    }
                }

                if (!itemIsEquiped && profile.itemProduct[i] >= 0)
                {
                    Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
                    // The count is taken per product system index, so the whole stock of that
                    // product is removed in one step.
                    int itemCount = profile.GetTowarCountUNIVERSAL(t._SysIndex);
                    profile.DecTowarUNIVERSAL(t._SysIndex, itemCount);
                }
            }
        }
    }

    void AddCannonBallsAndSpyGlass()
    {
        AddItemToPlayer("AmmoB02",100);
        AddItemToPlayer("Zoom03",1);
        
        NewControlling.singletone.SetAmunition(0, true);
        // Uses integer division: a __TeamMAX of 31 gives 10 of each of the three crew ranks.
        var itemCount = ConfigPanel.__TeamMAX / 3;
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, itemCount, 0, false, true);
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, itemCount, 0, false, true);
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, itemCount, 0, false, true);
    }
    
    private void AddItemToPlayer(string ID, int count)
    {
        // List.Find returns null when no entry has this ID, and the next line then throws.
        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(item => item._ID == ID);
        SavesManager.Profile.AddTovarUNIVERSAL(t._SysIndex, count, 0, true, true);
        NewControlling.singletone.SetAmunition(0, true);
    }
    
    /// <summary>
    /// Puts the machine in None while the tutorial window is shown. The window's close callback
    /// sets nextState, so QuestLogic stays idle until the player dismisses it.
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
    /// Called once the black screen covers the view after victory.
    /// </summary>
    private void CloseSea()
    {
        state = States.None;
        StartCoroutine(OpenMap(States.RestoreProfileAndGetReward));
    }

    /// <summary>
    /// Shows the global map and waits for the additional scene to unload, then sets the next state
    /// before uncovering the screen.
    /// </summary>
    private IEnumerator OpenMap(States nextState)
    {
        NewGlobalMap.singletone.ShowMap(true);
        yield return SceneManager.UnloadSceneAsync(additionalScene);
        state = nextState;
        H_blackScreen.HideBlackScreen();
    }

    private void SetInteractableAllUI(bool action)
    {
        SetInteractibleButton(btnChooseAmmunition.gameObject, action);
        SetInteractibleButton(btnSails.gameObject, action);
        SetInteractibleButton(btnShoot.gameObject, action);
    }
}
