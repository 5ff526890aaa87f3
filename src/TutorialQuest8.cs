/*
 * Runs a two-phase artefact tutorial at sea as a state machine shared by LateUpdate, coroutines
 * and window callbacks. Launch turns on restrictions and covers the screen, and OpenSea forces
 * daytime, loads the additional scene additively and lets a time-stop callback start the first
 * state. In the first phase the hold is cleared except for crew, the player's equipped artefacts
 * are removed, one weak artefact is given, and an enemy spawns whose hull HP equals that
 * artefact's damage. In the second phase two more enemies spawn beside the player, the camera
 * turns toward them, and the quest waits until both are defeated. States.None marks idle frames
 * while windows, waits and black screens decide the next step; at the end the scene is unloaded,
 * the profile reloaded and a reward shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Slash = AWE_global.SlotType;

public class TutorialQuest8 : AbstractQuest
{
    public enum States
    {
        None,
        SpawnFirstEnemy,
        SetupPlayerAndEnemy,
        WaitForPlayerUseArtefact,
        SetupEnemies,
        RotateCameraTowardsEnemies,
        WaitForEnemiesDestroyed,
        RestoreProfileAndGetReward,
        Final,
    }

    private States state;
    
    private HighlightInterface highlight;
    private TaskWindow task_wnd;

    /// <summary>
    /// First-phase target. enemyShip2 and enemyShip3 are spawned only after it is defeated.
    /// </summary>
    private Ship enemyShip1;
    private Ship enemyShip2;
    private Ship enemyShip3;
    
    private float savedTime;

    /// <summary>
    /// Maps an equipment slot index to the index it held. It is filled only by
    /// RemoveArtefactsFromMyShip with save set to true, and read back in the Final step.
    /// </summary>
    private Dictionary<int, int> equipedArtefacts = new Dictionary<int, int>();
    
    /// <summary>
    /// Entry point. It caches UI helpers, hides any fight bars and turns on restrictions, then
    /// continues in СloseMap once the black screen covers the view.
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
    /// The state becomes SpawnFirstEnemy only from the time-stop callback. The black screen lifts
    /// after the additive load completes.
    /// </summary>
    private IEnumerator OpenSea()
    {
        SetTimeToDay(out savedTime);
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() =>
        {
            state = States.SpawnFirstEnemy;
        });
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);
        H_blackScreen.HideBlackScreen();
    }

    /// <summary>
    /// Sets every listed restriction to the same value; the Final step passes false to lift them
    /// all.
    /// </summary>
    void SetQuestParametersState(bool active)
    {
        isLockedEnemyShipParusHP = active;
        isDisabledShipRam = active;
        isDisabledAdditionalCannons = active;
        isDisabledEnemyFiring = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;
        isDisabledBackButton = active;
        isDisabledRainAndWind = active;
        isDisabledTornado = active;
        isDisabledOpenWorldResourcesLoading = active;
        isSearchAreaIncreased = active;
        isDisabledEnemyShipSpawning = active;
    }

    void LateUpdate()
    {
        QuestLogic();
    }

    private void QuestLogic()
    {
        switch (state)
        {
            // Places the enemy at z = -10 and turns the camera toward it; setup follows on the
            // next frame.
            case States.SpawnFirstEnemy:
                enemyShip1 = SpawnEnemyShip(new Vector3(0f, 0f, -10f));
                H_camera.LookAtTarget(enemyShip1.transform.position);
                state = States.SetupPlayerAndEnemy;
                break;

            // Order matters: the weak artefact must be added and ship parameters recalculated
            // before SetEnemyShipHP reads the player's first artefact slot. ShowInformation then
            // sets None, so this case runs once.
            case States.SetupPlayerAndEnemy:
                ClearTrum();
                RemoveArtefactsFromMyShip();
                AddItemToPlayer("Artef_weak_5",1);
                RefreshShipParametrs();
                T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 0;
                RemoveArtefactsFromShip(enemyShip1);
                SetEnemyShipHP(enemyShip1);
                ShowInformation("t_quest_8_use_artefact",States.WaitForPlayerUseArtefact);
                SetInteractableAllUI(false);
                break;

            case States.WaitForPlayerUseArtefact:
                // Highlights the artefact button while the view is not zoomed. When the first
                // enemy is defeated, the info window's close callback spawns the next pair through
                // the Action overload, and the None state it sets prevents a second trigger.
                highlight.Set(!NewControlling.zoom, btnArtefact0.transform);
                if (enemyShip1.DEFEATED)
                {
                    HideAllNotify();
                    highlight.Set(false, null);
                    ShowInformation("t_quest_8_reload_artefact", delegate()
                    {
                        SpawnEnemies();
                    });
                }
                break;

            // Runs one second after the pair spawns, then starts a slow camera turn.
            case States.SetupEnemies:
                RemoveArtefactsFromShip(enemyShip2);
                SetEnemyShipHP(enemyShip2);
                RemoveArtefactsFromShip(enemyShip3);
                SetEnemyShipHP(enemyShip3);
                CameraLookAtEnemy();
                state = States.RotateCameraTowardsEnemies;
                break;

            // Checks each frame until the camera lines up, then sets the rotation speed back to 10
            // before the next prompt.
            case States.RotateCameraTowardsEnemies:
                if (IsCameraAimedAtEnemy())
                {
                    H_camera.cameraRotationSpeed = 10f;
                    ShowInformation("t_quest_8_destroy_ships",States.WaitForEnemiesDestroyed);
                }
                break;

            // Notifications are cleared every frame in this state. When both ships are defeated,
            // buttons are disabled and WaitTime sets None, so the one-second delay and the black
            // screen start only once.
            case States.WaitForEnemiesDestroyed:
                HideAllNotify();
                if (task_wnd.gameObject.activeInHierarchy == false)
                {
                    task_wnd.SetCurrentTask("t_quest_8_destroy_ships");
                }
                if (enemyShip2.DEFEATED && enemyShip3.DEFEATED)
                {
                    SetInteractableAllUIButtons(false);
                    task_wnd.SetCurrentTask(null);
                    StartCoroutine(WaitTime(1f, OpenSeaAfterBlackScreen));
                }
                break;
            
            // Reached through CloseSea and OpenMap. It reloads the profile, lifts restrictions,
            // re-enables the ammunition and shoot buttons, and restores time and any recorded
            // artefacts. It then goes idle before showing the reward window.
            case States.Final:
                H_Core.GLOBAL_LOAD();
                SetQuestParametersState(false);
                SetInteractableAllUI(true);
                RestoreTime(savedTime);
                RestorePlayerArtefactsOnShip();
                task_wnd.SetSizeInTown();
                state = States.None;
                ShowRewardWindow();
                break;
        }
    }

    private void OpenSeaAfterBlackScreen()
    {
        H_blackScreen.ShowBlackScreen(CloseSea);
    }

    /// <summary>
    /// Spawns both ships on the opposite side of x = 0 from the player. At x = 3 the side is -1 and
    /// they appear at x = -9 and -6; at x = 0 or less they appear at 9 and 6.
    /// </summary>
    private void SpawnEnemies()
    {
        var shipSide = T_Core.MyShip.transform.position.x > 0 ? -1 : 1;

        enemyShip2 = SpawnEnemyShip(new Vector3(9 * shipSide, 0f, 0f));
        enemyShip3 = SpawnEnemyShip(new Vector3(6 * shipSide, 0f, 0f));

        StartCoroutine(WaitTime(1, States.SetupEnemies));
    }
    
    /// <summary>
    /// Slows camera rotation to 1.5 so the turn toward enemyShip2 is gradual; the speed is restored
    /// once the camera is aimed.
    /// </summary>
    private void CameraLookAtEnemy()
    {
        H_camera.cameraRotationSpeed = 1.5f;
        H_camera.LookAtTarget(enemyShip2.transform.position);
    }

    /// <summary>
    /// True only when the absolute difference between the current and target Z rotation lies
    /// strictly between 359 and 361. For example, Rot_Z 360.5 and Targ_Rot_Z 0 give 360.5, which
    /// minus 360 is 0.5, so the check passes.
    /// </summary>
    private bool IsCameraAimedAtEnemy()
    {
        float angleDifference = Mathf.Abs(H_camera.CurCamera.Rot_Z - H_camera.CurCamera.Targ_Rot_Z);
        angleDifference -= 360f;
        return angleDifference > -1 && angleDifference < 1;
    }
    
    private void HideAllNotify()
    {
        for (int i = 0; i < H_Notify.HideNotify.Length; i++)
        {
            H_Notify.HideNotify[i] = 0;
        }
    }
    
    void RefreshShipParametrs()
    {
        ConfigPanel.CalculateShipParametrs(true);
        ConfigPanel.RecalcMass();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }
    
    /// <summary>
    /// Spawns a ship at the given x and z for each enemy entry with the fixed ID and returns the
    /// last one, or null if none matches.
    /// </summary>
    public Ship SpawnEnemyShip(Vector3 spawnCoordinates)
    {
        Ship spawnedShip = null;
        for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_2")
            {                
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
    void RemoveArtefactsFromShip(Ship ship)
    {
        for (int i = 0; i < ship.ArtefactsLimit; i++)
        {
            ship.ArtefactOnBoard[i] = 0;
            ship.ArtefactTovar[i] = null;
        }
        ship.ResetMyArtefacts();
        ship.LootLink = null;
    }

    /// <summary>
    /// Crew items are the three Team slot types.
    /// </summary>
    private bool IsItemCrewMan(Tovar t)
    {
        return t._Type == Slash.Team_Abordage || t._Type == Slash.Team_Canon || t._Type == Slash.Team_Parus; 
    }

    /// <summary>
    /// Removes hold products that are neither equipped nor crew. The whole stock of each product
    /// system index is removed at once.
    /// </summary>
    void ClearTrum()
    {
        SaveDataProfile profile = SavesManager.Profile;
        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] == AWE_global.ItemWhere.Trum)
            {
                bool itemIsEquiped = false;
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
                    if (IsItemCrewMan(t) == false)
                    {
                        int itemCount = profile.GetTowarCountUNIVERSAL(t._SysIndex);
                        profile.DecTowarUNIVERSAL(t._SysIndex, itemCount);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Unequips every slot whose config type is Artefact by setting its index to -1. With save set
    /// to true, the previous index is recorded first, and Dictionary.Add throws if that slot is
    /// already recorded.
    /// </summary>
    void RemoveArtefactsFromMyShip(bool save = false)
    {
        for (int i = 0; i < SavesManager.Profile.allSlotsEqIndx.Length; i++)
        {
            if (ConfigPanel.Singleton.AllSlots_New[i].EquipType == AWE_global.SlotType.Artefact)
            {
                if (save)
                {
                    equipedArtefacts.Add(i, SavesManager.Profile.allSlotsEqIndx[i]);
                }

                SavesManager.Profile.allSlotsEqIndx[i].Set(-1);
            }
        }
    }
    
    /// <summary>
    /// Writes each recorded slot index back; with an empty dictionary nothing changes.
    /// </summary>
    void RestorePlayerArtefactsOnShip()
    {
        foreach (var artefact in equipedArtefacts)
        {
            SavesManager.Profile.allSlotsEqIndx[artefact.Key].Set(artefact.Value);
        }
    }
    
    public void ShowInformation(string text, States nextState)
    {
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, string.Empty, currentEvent.NAME, () =>
        {
            state = nextState;
        }, null, null);
    }

    /// <summary>
    /// Overload that runs any callback on close instead of setting a state. The state stays None
    /// until the callback or a coroutine sets one.
    /// </summary>
    public void ShowInformation(string text, System.Action onClose)
    {
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, string.Empty, currentEvent.NAME, () =>
        {
            onClose();
        }, null, null);
    }
    
    /// <summary>
    /// Called once the black screen covers the view after both enemies are sunk.
    /// </summary>
    private void CloseSea()
    {
        state = States.None;
        StartCoroutine(OpenMap(States.Final));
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
        SetInteractibleButton(btnShoot.gameObject, action);
    }

    private void AddItemToPlayer(string ID, int count)
    {
        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(item => item._ID == ID);
        SavesManager.Profile.AddTovarUNIVERSAL(t._SysIndex, count, 0, true, true);
        NewControlling.singletone.SetAmunition(0, true);
    }

    /// <summary>
    /// Sets the enemy's hull HP to the rounded damage value of the artefact in the player's first
    /// artefact slot (37.6 becomes 38), and shows the enemy's marker.
    /// </summary>
    void SetEnemyShipHP(Ship ship)
    {
        Tovar weakArtefactFire = T_Core.MyShip.ArtefactTovar[0];
        int shipHP = Mathf.RoundToInt(weakArtefactFire._damage_case);
        ship.case_HP.Set(shipHP);
        ship.EnableShipMarker();
    }
    
    /// <summary>
    /// Sets None for the wait and counts real time, so Time.timeScale does not stretch the delay.
    /// </summary>
    private IEnumerator WaitTime(float time, States nextState)
    {
        state = States.None;
        yield return new WaitForSecondsRealtime(time);
        state = nextState;
    }

    /// <summary>
    /// Counts scaled time, unlike the States overload, then runs the callback and re-enables all
    /// buttons. Passing a method group, as QuestLogic does, selects this overload.
    /// </summary>
    private IEnumerator WaitTime(float time, H_Core.H_delegate LoadingMoment)
    {
        state = States.None;
        yield return new WaitForSeconds(time);
        LoadingMoment();
        SetInteractableAllUIButtons(true);
    }
    
    /// <summary>
    /// Toggles every configuration button plus a fixed set of map, journal, sails, navigation and
    /// back buttons.
    /// </summary>
    public void SetInteractableAllUIButtons(bool status)
    {
        for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++)
        {
            SetInteractibleButton(ConfigPanel.Singleton.buttonsCONFIG[i], status);
        }

        SetInteractibleButton(btnFractionChange.gameObject, status);
        SetInteractibleButton(btnSwitchToMap.gameObject, status);
        SetInteractibleButton(btnJournal.gameObject, status);
        SetInteractibleButton(btnSails.gameObject, status);
        SetInteractibleButton(btnSwitchToWorld.gameObject, status);
        SetInteractibleButton(btnChooseAmmunition.gameObject, status);
        SetInteractibleButton(btnFractionChange.gameObject, status);
        SetInteractibleButtonSpeedUP(status);
        SetInteractibleButton(btnBack.gameObject, status);
        SetInteractibleButton(btnBackMobile.gameObject, status);
    }

    /// <summary>
    /// Does nothing when btnSpeedUP is null. When a ButtonSpeedUpDown component is present, its
    /// icon gets the same status as the button.
    /// </summary>
    private void SetInteractibleButtonSpeedUP(bool status)
    {
        if (btnSpeedUP != null)
        {
            if (btnSpeedUP.GetComponent<ButtonSpeedUpDown>() != null)
            {
                btnSpeedUP.GetComponent<ButtonSpeedUpDown>().DisableIcon(status);
            }
            SetInteractibleButton(btnSpeedUP.gameObject, status);
        }
    }
}
