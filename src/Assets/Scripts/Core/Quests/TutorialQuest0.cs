/*
 * Runs a scripted shooting tutorial as a per-frame state machine: Launch locks most game controls,
 * installs a temporary profile and loads the sea, and LateUpdate then drives QuestLogic from the
 * current States value every frame. Each case does its work and then either sets the next state
 * directly or sets None and lets something else set it later: a WaitSeconds coroutine, a tutorial
 * window's close callback or an OnPlayerShoot event handler. The flow spawns an enemy, turns the
 * camera, teaches shooting, reloading and accuracy, kills the enemy, spawns a kraken and waits for
 * the player's ship to be defeated. ExitTutorial restores the UI and controls, reloads the real
 * profile behind a black screen and destroys the quest object; the skip button jumps straight to
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest0 : AbstractQuest
{
    [SerializeField] private Sprite[] sprites = null;
    [SerializeField] private GameObject kraken = null;

    /// <summary>
    /// Scene instance created from the kraken prefab by SpawnKraken; ExitTutorial destroys it.
    /// </summary>
    private GameObject krakenInited = null;
    private Ship enemyShip = null;
    private HighlightInterface highlight = null;
    private SaveDataProfile profile = null;

    /// <summary>
    /// None is the idle state: QuestLogic does nothing until a coroutine, window callback or shoot
    /// handler assigns a real state.
    /// </summary>
    private States state = States.None;
    /// <summary>
    /// Only CameraRotation uses this, and nothing resets it, so the three-second camera turn can
    /// run once per quest object.
    /// </summary>
    private float timer = 0;

    public enum States
    {
        None,
        SpawnEnemy,
        QuestPreparation,
        CameraRotation,
        WaitForEnemyInTelegraf,
        ShootInformation,
        WaitForPlayetShootFirstTime,
        WaitAfterShoot,
        ShowReloadInformation,
        WaitForAccuracy,
        WaitForPlayerShootSecondTime,
        WaitForReload,
        WaitForFullAccuracy,
        AutoShoot,
        KillEnemyAndWait3Sec,
        PreparationForKraken,
        WaitForKraken,
        SpawnKraken,
        WaitForShipDestroyed,
        ExitTutorial
    }

    #region LaunchQuest

    public override void Launch()
    {
        // Leaves free camera mode first so the scripted camera moves in CameraRotation control the
        // view.
        if (H_camera.FreeCameraMode)
            H_camera.ToggleFreeCamera();

        SetQuestParametrs(true);
        Events.Singletone.DisableAllFightBars();
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        CreateFakeProfile();
        ConfigPanel.Singleton.SetSpecialProfile(profile);

        // The real and virtual ship points get the same vector, so both map positions agree when
        // the sea loads.
        NewGlobalMap.singletone.ShipPoint.position =
        NewGlobalMap.singletone.ShipPointVirtual = new Vector3(0.117f, 0f, -0.26f);

        // The quest stays in None until the sea has loaded and the callback moves it to
        // SpawnEnemy.
        LoadSea(States.SpawnEnemy);
    }

    #endregion

    #region UpdateLogic

    private void LateUpdate()
    {
        // Runs before QuestLogic, so each frame's quest step sees that frame's reload and
        // notification state.
        FasterReload();
        HideAllNotify();
        QuestLogic();
    }

    private void OnDestroy()
    {
        // Removes both shoot handlers, so no handler is left registered on the event manager once
        // this object is gone.
        InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShooted);
        InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShootedSecondTime);
    }

    private void QuestLogic()
    {
        // Cases that start a coroutine or open a window first set None, so their body runs for a
        // single frame and the next state arrives later.
        switch (state)
        {
            case States.SpawnEnemy:
                {
                    SpawnEnemy();
                    break;
                }
            case States.QuestPreparation:
                {
                    Preparation();
                    T_Core.MyShip.lockOnTarget = true;
                    // WaitSeconds sets None right away, so Preparation and the target lock run
                    // only once before the two-second pause.
                    StartCoroutine(WaitSeconds(2f, States.CameraRotation));
                    break;
                }
            case States.CameraRotation:
                {
                    // Over three seconds the camera turns about 150 units on Z (50 per second),
                    // rises about 12 on X and zooms about 3.
                    if (timer < 3)
                    {
                        RotateCameraTowardsEnemy();
                        timer += Time.deltaTime;
                    }
                    else
                    {
                        state = States.WaitForEnemyInTelegraf;
                    }
                    break;
                }
            case States.WaitForEnemyInTelegraf:
                {
                    // The enemy's precision image being active is used as the sign that the enemy
                    // is in the firing arc.
                    if (enemyShip.PrecisionImage.gameObject.activeSelf)
                    {
                        NEW_UI_aditional.singletne.hideFight = false;
                        SelectShootButton();
                        state = States.ShootInformation;
                    }
                    break;
                }
            case States.ShootInformation:
                {
                    ShowShootInformation(States.WaitForPlayetShootFirstTime);
                    // ShowShootInformation has already switched the state to None, so this
                    // subscription is made in one frame only.
                    InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShooted);
                    break;
                }
            case States.WaitForPlayetShootFirstTime:
                {
                    // Applied every frame until PlayerShooted restores slow-mo 1 and moves on to
                    // WaitAfterShoot.
                    H_Core.SetSlowMo(0f);
                    break;
                }
            case States.WaitAfterShoot:
                {
                    InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShooted);
                    StartCoroutine(WaitSeconds(2f, States.ShowReloadInformation));
                    break;
                }
            case States.ShowReloadInformation:
                {
                    ShowReloadInformation(States.WaitForAccuracy);
                    break;
                }
            case States.WaitForAccuracy:
                {
                    // Waits until the accuracy fill has started to grow; the next state then comes
                    // from PlayerShootedSecondTime, not from this switch.
                    if (enemyShip.PrecisionImage.fillAmount > 0)
                    {
                        H_Core.SetSlowMo(0f);
                        SelectShootButton();
                        state = States.None;
                        InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShootedSecondTime);
                    }
                    break;
                }
            case States.WaitForPlayerShootSecondTime:
                {
                    InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShootedSecondTime);
                    highlight.Set(false, null, false, 1f);
                    // Resets marker child 9 to 600 by 600; WaitForFullAccuracy shrinks it from
                    // that size.
                    enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta = new Vector2(600, 600);
                    SetInteractibleButton(btnShoot.gameObject, false);
                    // Blocks manual shots during the reload lesson, so the later shot is made only
                    // by AutoShoot.
                    isDisabledShooting = true;
                    state = States.WaitForReload;
                    break;
                }
            case States.WaitForReload:
                {
                    if (enemyShip.PrecisionImage.gameObject.activeSelf)
                    {
                        state = States.None;
                        ShowAccuracyInfo(States.WaitForFullAccuracy);
                    }
                    break;
                }
            case States.WaitForFullAccuracy:
                {
                    WaitForFullAccuracy();
                    break;
                }
            case States.AutoShoot:
                {
                    NewControlling.singletone.Manual_Shoot();
                    state = States.KillEnemyAndWait3Sec;
                    break;
                }
            case States.KillEnemyAndWait3Sec:
                {
                    // Null check because ExitTutorial may already have destroyed the enemy.
                    if (enemyShip != null)
                    {
                        enemyShip.case_HP.Set(0);
                    }

                    NEW_UI_aditional.singletne.hideFight = true;
                    StartCoroutine(WaitSeconds(3f, States.PreparationForKraken));
                    break;
                }
            case States.PreparationForKraken:
                {
                    NewControlling.singletone.SetParusSpeed(0f);
                    NewControlling.singletone.PickUP();
                    T_Core.MyShip.lockOnTarget = false;
                    StartCoroutine(WaitSeconds(1f, States.WaitForKraken));
                    break;
                }
            case States.WaitForKraken:
                {
                    // Set to None before the window opens so the window is opened once; its close
                    // callback sets SpawnKraken.
                    state = States.None;
                    M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t29_2", null, null, "", "t_mobile_0", () =>
                    {
                        state = States.SpawnKraken;
                    });
                    break;
                }
            case States.SpawnKraken:
                {
                    SpawnKraken();
                    // Applies damage of current HP minus 200, so a ship with 1000 HP takes 800.
                    T_Core.MyShip.DamageShip(T_Core.MyShip.case_HP.Get() - 200, 0, 0, 0, true);
                    state = States.WaitForShipDestroyed;
                    break;
                }
            case States.WaitForShipDestroyed:
                {
                    // Runs every frame until defeat, so the telegraphs and kraken marker child 4
                    // stay hidden even if something else shows them again.
                    T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                    T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
                    krakenInited.GetComponent<Ship>().MyMarker.transform.GetChild(4).gameObject.SetActive(false);

                    if (T_Core.MyShip.DEFEATED)
                    {
                        if (NEW_UI_aditional.singletne.skipTutBtn != null)
                            NEW_UI_aditional.singletne.skipTutBtn.SetActive(false);

                        // WaitSeconds sets None at once, so the six-second exit timer is started
                        // only once.
                        StartCoroutine(WaitSeconds(6f, States.ExitTutorial));
                    }
                    break;
                }
            case States.ExitTutorial:
                {
                    NewControlling.singletone.PickUP();

                    H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
                    H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;

                    M_Event_ResultWin.singletone.ClearAdditionalTextFields();
                    if (M_Event_ResultWin.singletone.MySelf.activeSelf)
                        M_Event_ResultWin.singletone.MySelf.SetActive(false);

                    if (krakenInited != null)
                        Destroy(krakenInited);

                    if (enemyShip != null)
                        Destroy(enemyShip.gameObject);

                    HideAllUI(false);
                    H_Core.SetSlowMo(1f);
                    H_blackScreen.CallBlackScreen(LoadProfile);
                    H_Settings.singletone.mainCam.Pan_As_Align_To_Object = Auto_camera.singletone.transform;

                    // Unity destroys the object at the end of the frame, so the statements below
                    // still run.
                    Destroy(this.gameObject);

                    // Marks any pending text event as answered forward and disables its event
                    // point before clearing the static reference.
                    if (Events.ShowText_Event != null)
                    {
                        Events.ShowText_Event.Answer_FORVARD = true;
                        Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event, false, false);
                        Events.ShowText_Event = null;
                    }

                    state = States.None;

                    break;
                }
        }
    }

    /// <summary>
    /// Handles one frame of the full-accuracy lesson: while the precision image is active and not
    /// full, marker child 9 shrinks by 600 units per second until its width is at or below 200
    /// (about two thirds of a second from 600). At a fill of 1 the enemy's HP is set to 200 and the
    /// state moves to AutoShoot.
    /// </summary>
    private void WaitForFullAccuracy()
    {
        if (enemyShip.PrecisionImage.gameObject.activeSelf)
        {
            enemyShip.MyMarker.transform.GetChild(9).gameObject.SetActive(true);
            if (enemyShip.PrecisionImage.fillAmount < 1f)
            {
                if (enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x > 200f)
                {
                    var delta = 600f * Time.deltaTime;
                    enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta =
                    new Vector2(enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x - delta,
                        enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.y - delta);
                }
            }
            else
            {
                enemyShip.case_HP.Set(200);
                state = States.AutoShoot;
            }
        }
    }

    #endregion

    #region Spawn

    private void SpawnKraken()
    {
        // Places the kraken 2 units along +x and 2 along -z from the player ship, turned -45
        // degrees about the vertical axis.
        var pos = new Vector3(T_Core.MyShip.transform.position.x + 2f, T_Core.MyShip.transform.position.y, T_Core.MyShip.transform.position.z - 2f);
        var rot = Quaternion.Euler(0, -45, 0);
        krakenInited = Instantiate(kraken, pos, rot);
    }

    private void SpawnEnemy()
    {
        // Waits frame by frame while the global map is showing; the state stays SpawnEnemy until
        // the map is closed.
        if (!NewGlobalMap.MapShowed)
        {
            // Only the first three fight bars are checked and hidden.
            for (var i = 0; i < 3; i++)
            {
                if (Events.Singletone.FightBAR[i].activeSelf)
                    Events.Singletone.FightBAR[i].SetActive(false);
            }

            H_camera.CurCamera.Rot_By_LMB_or_Finger = false;
            H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = false;

            if (M_Event_ResultWin.singletone.MySelf.activeSelf)
                M_Event_ResultWin.singletone.MySelf.SetActive(false);

            SetupSkipTutorialBtn();

            SetInteractibleButton(btnShoot.gameObject, true);
            isDisabledShooting = false;
            // The transform and Ship_RotationCurr360 both get 122 degrees, so the ship's heading
            // value matches its visible rotation.
            T_Core.MyShip.transform.rotation = Quaternion.Euler(new Vector3(0f, 120f + 2, 0f));
            T_Core.MyShip.Ship_RotationCurr360 = 120f + 2;
            HideAllUI(true);
            ConfigPanel.Singleton.CurrentHelpDataMobile = null;

            enemyShip = SpawnEnemyShip();
            state = States.QuestPreparation;
        }
    }

    #endregion

    #region Quest

    /// <summary>
    /// Black-screen callback at the end: loads the real profile, marks the tutorial as asked,
    /// unlocks everything that SetQuestParametrs(true) locked, and saves.
    /// </summary>
    private void LoadProfile()
    {
        H_Core.STRICT_LOAD_INSTANT(false, false, false, false);
        SavesManager.Profile.tutorialAsked = true;
        SetQuestParametrs(false);
        H_Core.GLOBAL_SAVE(true, true, true, true);
        Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);
    }

    private Ship SpawnEnemyShip()
    {
        // Finds the enemy entry with the fixed ID, spawns it through InitShipAsPlayer and takes
        // the newest spawned ship as the enemy.
        enemyShip = null;
        // Initial spawn point is 3 units behind and 2 units to the left of the player ship.
        Vector3 toSpawnShip = T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * 3 - T_Core.MyShip.transform.right * 2;
        for (int j = 0; j < ShipListLoader.SingletoneEnemy.ShipParams.Count; j++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[j].ID == "Пират_3")
            {
                T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[j], -1, 0, toSpawnShip.x, toSpawnShip.y, 45f, false, true, 0.5f, true, true, 0, null);
                enemyShip = T_Core.LastSpounedShip;
                break;
            }
        }
        // Then moved to 9 units along -x and 1 along -z from the player, keeping the spawned
        // height.
        enemyShip.transform.position = new Vector3(T_Core.MyShip.transform.position.x - 9, enemyShip.transform.position.y, T_Core.MyShip.transform.position.z - 1);
        return enemyShip;
    }

    /// <summary>
    /// Passing true locks every listed control, save, analytics and spawn feature and hides the
    /// money panel and side buttons; passing false undoes all of it. Launch and LoadProfile pass
    /// opposite values.
    /// </summary>
    private void SetQuestParametrs(bool active)
    {
        isDisabledFreeCamera = active;
        isDisabledSave = active;
        isDisabledShipRotation = active;
        isDisabledShipSails = active;
        isDisabledTornado = active;
        isDisabledJournalCall = active;
        isDisabledEnemyFiring = active;
        isDisabledBackButton = active;
        isDisabledAnalytics = active;
        isDisabledAdditionalCannons = active;
        isDisabledShooting = active;
        isDisabledAmmunitionSwitch = active;
        isDisabledEnemyShipSpawning = active;
        isDisabledCannonRotation = active;
        Events.isDisabledEvents = active;
        NEW_UI_aditional.singletne.isDisabledRightClickRotation = active;
        ConfigPanel.Singleton.SetActiveMoneyPanel(!active);
        H_camera.isDisabledZoom = active;
        Ship.isDisabledAbordage = active;

        SetEnabledButton(btnChooseAmmunition.gameObject, !active);
        SetInteractibleButton(btnShoot.gameObject, !active);
        SetEnabledButton(btnNetwork.gameObject, !active);
        SetEnabledButton(btnNetworkRegion.gameObject, !active);
    }

    private void Preparation()
    {
        // Same offset as in SpawnEnemyShip, applied again because a frame has passed since the
        // spawn.
        enemyShip.transform.position = new Vector3(T_Core.MyShip.transform.position.x - 9, enemyShip.transform.position.y, T_Core.MyShip.transform.position.z - 1);

        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
        T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 1f;
        enemyShip.Ship_CurrentSpeed = enemyShip.Ship_TargetSpeed = 0.5f;
        // 360 + 0 puts both camera angles at a full turn, which is the start value for the turn in
        // RotateCameraTowardsEnemy.
        H_camera.CurCamera.Rot_X = 360 + 0;
        H_camera.CurCamera.Rot_Z = 360 + 0;
        NewControlling.PointTarget = false;
        NewControlling.singletone.TrackHlight.Stop();
    }

    /// <summary>
    /// Holds the state machine in None for the given time, then sets nextState; StopAllCoroutines
    /// in SkipTutorial stops it before it can do so.
    /// </summary>
    private IEnumerator WaitSeconds(float time, States nextState)
    {
        state = States.None;
        yield return new WaitForSeconds(time);
        state = nextState;
    }

    private void RotateCameraTowardsEnemy()
    {
        H_camera.CurCamera.Rot_Z -= 50 * Time.deltaTime;
        H_camera.CurCamera.Rot_X += 4 * Time.deltaTime;
        H_camera.CurCamera.Zoom += Time.deltaTime;
        // Re-applied every frame of the turn so the enemy keeps a -45 degree heading.
        enemyShip.transform.rotation = Quaternion.Euler(new Vector3(0f, -45, 0f));
    }

    private void SelectShootButton()
    {
        H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
        H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
        SetInteractibleButton(btnShoot.gameObject, true);
        // Highlights the cannon shoot icon to point the player at the button.
        highlight.Set(true, NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform, true, 1f);
    }

    private void ShowShootInformation(States nextState)
    {
        state = States.None;

        // Each window pairs its text keys with sprites by position, so the sprites array must hold
        // the indices used here (0, 1, 4 and 5).
        var sprs = new Sprite[] { sprites[1] };
        var strs = new string[] { "t_mobile_1_0" };
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", strs, sprs, "", "t_mobile_0", () =>
        {
            state = nextState;
        });
    }

    private void ShowReloadInformation(States nextState)
    {
        state = States.None;

        var sprs = new Sprite[] { sprites[0], sprites[1] };
        var strs = new string[] { "t_mobile_1_1", "t_mobile_1_2" };
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_1", strs, sprs, "", "t_mobile_0", () =>
        {
            state = nextState;
        });
    }

    private void ShowAccuracyInfo(States nextState)
    {
        state = States.None;

        var sprs = new Sprite[] { sprites[4], sprites[5] };
        var strs = new string[] { "t_mobile_2_1", "t_mobile_2_2" };
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", strs, sprs, "", "t_mobile_0", () =>
        {
            state = nextState;
        });
    }

    private void LoadSea(States nextState)
    {
        // Keeps the state machine idle until the sea has loaded and the callback sets nextState.
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() =>
        {
            state = nextState;
        });
    }

    private void PlayerShooted(object obj)
    {
        H_Core.SetSlowMo(1f);
        // Subtracting its HP plus one leaves the enemy's sail HP at exactly -1 whatever it was; 30
        // becomes -1.
        enemyShip.parus_HP -= enemyShip.parus_HP + 1;
        highlight.Set(false, null, false, 1f);
        state = States.WaitAfterShoot;
    }

    private void PlayerShootedSecondTime(object obj)
    {
        H_Core.SetSlowMo(1f);
        state = States.WaitForPlayerShootSecondTime;
    }

    void ShowMap()
    {
        NewGlobalMap.singletone.ShowMap(true);
    }

    /// <summary>
    /// Builds a new profile with one ShipL1 item, stores the index of the slot holding it in
    /// equipment slot 59, and adds 10 of each of two crew ranks.
    /// </summary>
    private void CreateFakeProfile()
    {
        profile = new SaveDataProfile();
        profile.CheckValues();
        profile.AddTovarUNIVERSAL(TowarListLoad.singletone.GetTypeByID("ShipL1"), 1);

        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            // A negative product index marks an empty slot and is skipped; if more than one slot
            // holds ShipL1, the last one found is kept.
            if ((int)profile.itemProduct[i] >= 0)
            {
                var item = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[i]];
                if (item._ID == "ShipL1")
                {
                    profile.allSlotsEqIndx[59].Set(i);
                }
            }
        }

        profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 10);
        profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 10);
    }

    /// <summary>
    /// true hides every listed panel for the scripted scenes; ExitTutorial passes false to show
    /// them again.
    /// </summary>
    private void HideAllUI(bool status)
    {
        NEW_UI_aditional.singletne.hideFight = status;
        NEW_UI_aditional.singletne.hideFight_Controll = status;
        NEW_UI_aditional.singletne.hideInfoBar = status;
        NEW_UI_aditional.singletne.hideConf = status;
        NEW_UI_aditional.singletne.hideFracChange = status;
        NEW_UI_aditional.singletne.hideMoral = status;
        NEW_UI_aditional.singletne.hideJournal = status;
        NEW_UI_aditional.singletne.hideSwitchToMap = status;
        NEW_UI_aditional.singletne.hidePickUp = status;
    }

    private void HideAllNotify()
    {
        // Zeroed every frame from LateUpdate, so notifications stay hidden for the whole tutorial.
        for (int i = 0; i < H_Notify.HideNotify.Length; i++)
            H_Notify.HideNotify[i] = 0f;
    }

    void SkipTutorial()
    {
        H_Core.Pause = false;
        NEW_UI_aditional.singletne.skipTutBtn.SetActive(false);
        Analytics.singletone.EventSkipTutor();
        // Stops pending WaitSeconds coroutines so none of them can overwrite ExitTutorial with a
        // later state.
        StopAllCoroutines();
        state = States.ExitTutorial;
    }

    void SetupSkipTutorialBtn()
    {
        if (NEW_UI_aditional.singletne.skipTutBtn != null)
        {
            NEW_UI_aditional.singletne.skipTutBtn.SetActive(true);
            // Clears old listeners first so the click opens only one confirmation even when the
            // button is set up again.
            NEW_UI_aditional.singletne.skipTutBtn.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            NEW_UI_aditional.singletne.skipTutBtn.GetComponentInChildren<Button>().onClick.AddListener(OnSkipTutorBtnClick);
        }
    }

    void OnSkipTutorBtnClick()
    {
        // Pauses the game while the confirmation is open; both the yes and no paths unpause.
        H_Core.Pause = true;
        H_Message.ShowMessage("ExitTutor", "yes", "no", () => SkipTutorial(), () => CloseMessage(), null);
    }

    void CloseMessage()
    {
        H_Core.Pause = false;
    }

    #endregion
}
