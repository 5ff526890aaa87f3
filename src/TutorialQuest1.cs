/*
 * Runs the first tutorial as a frame-driven state machine: Launch locks the player's controls and
 * UI and covers the screen, then OpenSea sets the clock to day and loads an additive sea scene.
 * LateUpdate calls QuestLogic every frame. Setup states run once and jump to a wait state, while
 * None idles until an information window or event callback assigns the next state. The player
 * turns the ship until its heading is almost opposite the wind value, sets sail, sails into a
 * spawned area, presses speed-up and reaches a second area. The sea scene is then unloaded for the
 * global map, where one more speed-up press restores controls and time and grants the reward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialQuest1 : AbstractQuest
{
	[SerializeField]
	private Sprite[]		 questSprites;

    [SerializeField]
    private GameObject		 areaPrefab;

	/// <summary>
	/// Current step. None means no step runs; the code uses it while a window or fade callback is
	/// pending, after the quest ends, and when an area fails to spawn.
	/// </summary>
	private States state;

	private HighlightInterface	highlight;
	private TaskWindow			task_wnd;
    /// <summary>
    /// Set by the OnSpeedUpToogle handler and cleared before each subscription, so a press from an
    /// earlier step is not counted.
    /// </summary>
    private bool                isSpeedUpClicked = false;
    /// <summary>
    /// Area currently awaited; it is destroyed when reached and replaced by the next spawn.
    /// </summary>
    private GameObject          targetArea;
    /// <summary>
    /// Clock value saved by SetTimeToDay when the sea opens, and handed back to RestoreTime after
    /// the final speed-up press.
    /// </summary>
    private float               savedTime;

    public enum States
    {
        None,
        QuestPreparation,
        ShipRotate, 
        ClosedInstructionForSails,
        WaitForPlayerSetSail,
        WaitForPlayerReachFirstArea,
        ClosedInstructionForSpeedUPSea,
        ClickSpeedUPSea,
        WaitingForPlayerReachSecondArea,
        ClosedInstructionForSpeedUPGlobalMap,
        ClickSpeedUPSeaGlobalMap
    }

	public override void Launch()
	{
		highlight = NEW_UI_aditional.singletne.highlightInterface;
		task_wnd  = NEW_UI_aditional.singletne.taskWindow;
        task_wnd.SetSizeInTheSea();

        // Fight bars are disabled only when the counter shows that some exist.
        if(Events.FightBAR_cnt != 0)
        {
            Events.Singletone.DisableAllFightBars();
        }

        ConfigPanel.Singleton.Call_BACK();
        SetQuestParametrsState(true);

        // The rest of the start continues in СloseMap once the black screen is shown.
        H_blackScreen.ShowBlackScreen(СloseMap);
	}

    private void СloseMap()
    {
        StartCoroutine(OpenSea());
    }

    private IEnumerator OpenSea()
    {
        SetTimeToDay(out savedTime);

        // The quest begins only once this callback fires and sets QuestPreparation; until then
        // state stays at its default, None.
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() =>
        {
            state = States.QuestPreparation;
        });

        // The black screen is lifted only after the additive scene has finished loading.
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);
        H_blackScreen.HideBlackScreen();
    }

    private void LateUpdate()
	{
		QuestLogic();
	}

	private void QuestLogic()
	{
		switch (state)
		{
			case States.QuestPreparation:
				
                // Everything is locked first and rotation is re-enabled afterwards, because
                // SetQuestParametrsState also sets isDisabledShipRotation.
                SetQuestParametrsState(true);

                SpawnShip();
                isDisabledShipRotation = false;
                // ShowWindInformation sets None until the window closes, so this setup runs only
                // once.
                ShowWindInformation(States.ShipRotate);
				break;

			case States.ShipRotate:
				// The task text is set again on each frame the task window is hidden, with key
				// names read from settings keys at indices 2 and 3.
				if (!task_wnd.gameObject.activeInHierarchy)
				{
                    string leftKey = ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[2]).ToString();
                    string rightKey = ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[3]).ToString();

                    task_wnd.SetCurrentTask("t_quest_1_wind_task", new string[] { leftKey, rightKey });
				}
				
				if (IsShipDirectedByTheWind())
				{
                    // Rotation is locked and the ship's linear and angular motion zeroed, so the
                    // ship stays aligned while the next window is open.
                    isDisabledShipRotation = true;
                    task_wnd.SetCurrentTask();
                    StopShipRotation();

                    ShowInformationWindow("t_quest_1_set_sail", States.ClosedInstructionForSails);
				}
				break;

			case States.ClosedInstructionForSails:
                isDisabledShipSails = false;

                // Only the sails button is re-enabled and highlighted; everything else stays
                // locked from QuestPreparation.
                SetInteractibleButton(btnSails.gameObject, true);
                highlight.Set(true, btnSails.transform.GetChild(0).transform, true);

                // If the area cannot be created, an error is logged and the quest stops in None.
                targetArea = SpawnAreaInFrontOfShip(10f);
                if (targetArea == null)
                {
                    Debug.LogError("QUEST 1: First blue area didn't spawned");
                    state = States.None;
                }
                else
                {
                    state = States.WaitForPlayerSetSail;
                }
                break;

            case States.WaitForPlayerSetSail:
                // A target speed above 0.4 counts as having set sail; SetQuestParametrsState then
                // re-locks the sails and the sails button.
                if(T_Core.MyShip.Ship_TargetSpeed > 0.4)
                {
                    NewControlling.singletone.Toggle_Speed();
                    SetQuestParametrsState(true);
                    highlight.gameObject.SetActive(false);
                    state = States.WaitForPlayerReachFirstArea;
                }
                break;

            case States.WaitForPlayerReachFirstArea:
                // The area counts as reached within the radius checked by IsPlayerReachedArea; it
                // is then removed and a window is shown before the next step.
                if (IsPlayerReachedArea(T_Core.MyShip.transform.position, targetArea.transform.position))
                {
                    Destroy(targetArea);
                    ShowInformationWindow("t_quest_1_sea_speedUP", States.ClosedInstructionForSpeedUPSea);
                }
                break;

            case States.ClosedInstructionForSpeedUPSea:
                // The game is paused while the speed-up instruction is active, and the speed icon
                // and sail speed are set for this step.
                H_Core.Pause = true;
                NewControlling.singletone.Set_spd_Icon(100);
                NewControlling.singletone.SetParusSpeed(1);

                highlight.Set(true, btnSpeedUP.transform, true);
                // All controls are locked before the speed-up button is reopened, so it stays the
                // only usable button.
                SetQuestParametrsState(true);
                SetInteractibleButtonSpeedUP(true);

                targetArea = SpawnAreaInFrontOfShip(10f);
                if (targetArea == null)
                {
                    Debug.LogError("QUEST 1: Second blue area didn't spawned");
                    state = States.None;
                }
                else
                {
                    isSpeedUpClicked = false;
                    // The subscription is made only after a successful spawn and is removed once
                    // the press is seen.
                    InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                    state = States.ClickSpeedUPSea;
                }
                break;

            case States.ClickSpeedUPSea:
                // Pause is reapplied every frame until the speed-up press arrives, then lifted.
                H_Core.Pause = true;
                if(isSpeedUpClicked)
                {
                    InGameEventManager.Unsubsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                    H_Core.Pause = false;
                    SetQuestParametrsState(true);
                    highlight.gameObject.SetActive(false);
                    state = States.WaitingForPlayerReachSecondArea;
                }
                break;

            case States.WaitingForPlayerReachSecondArea:
                if (IsPlayerReachedArea(T_Core.MyShip.transform.position, targetArea.transform.position))
                {
                    Destroy(targetArea);
                    // State goes to None before the fade so this branch cannot run again; CloseSea
                    // continues to the map.
                    state = States.None;
                    H_blackScreen.ShowBlackScreen(CloseSea);
                }
                break;

            // Same speed-up step as at sea, but without pausing or spawning an area.
            case States.ClosedInstructionForSpeedUPGlobalMap:

                highlight.Set(true, btnSpeedUP.transform, true);
                SetQuestParametrsState(true);
                SetInteractibleButtonSpeedUP(true);

                isSpeedUpClicked = false;
                InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                state = States.ClickSpeedUPSeaGlobalMap;

                break;

            case States.ClickSpeedUPSeaGlobalMap:
                if (isSpeedUpClicked)
                {
                    InGameEventManager.Unsubsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                    highlight.Set(false);
                    // Final step: controls and UI are unlocked, the global load runs, time is
                    // restored from savedTime, the task window is resized and the reward is
                    // granted.
                    SetQuestParametrsState(false);
                    H_Core.GLOBAL_LOAD(false, true);
                    RestoreTime(savedTime);
                    task_wnd.SetSizeInTown();
                    GiveReward();

                    state = States.None;
                }
                break;
        }
	}

    /// <summary>
    /// Quest lock: true disables the listed controls and feature flags and makes UI buttons
    /// non-interactive; false reverses all of it.
    /// </summary>
    private void SetQuestParametrsState(bool active)
    {
        DisableAllControl(active);
        DisableAllUIButtons(!active);
        isDisabledArtefact = active;
        isDisabledBackButton = active;
        isDisabledWindChanging = active;
        isDisabledOpenWorldResourcesLoading = active;
        isDisabledLiteVersionVerification = active;
        isDisabledRainAndWind = active;
        isDisabledTornado = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;
        isDisabledHintHP = active;
        isDisabledHintMorale = active;
        isDisabledEnemyShipSpawning = active;
    }

    private void DisableAllControl(bool action)
    {
        isDisabledPointToSwim = action;
        isDisabledShipRotation = action;
        isDisabledShipSails = action;
        isDisabledSpyGlass = action;
        isDisabledJournalCall = action;
        isDisabledMapMovement = action;
    }

    /// <summary>
    /// A status of true makes the config panel buttons and the listed HUD buttons interactive;
    /// false makes them non-interactive.
    /// </summary>
    public void DisableAllUIButtons(bool status)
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
        SetInteractibleButton(btnNetwork.gameObject, status);
        SetInteractibleButton(btnNetworkRegion.gameObject, status);
    }

    private void SetInteractibleButtonSpeedUP(bool status)
    {
        // The speed-up button is optional; when it is present, its ButtonSpeedUpDown icon follows
        // the same status.
        if (btnSpeedUP != null)
        {
            if(btnSpeedUP.GetComponent<ButtonSpeedUpDown>() != null)
            {
                btnSpeedUP.GetComponent<ButtonSpeedUpDown>().DisableIcon(status);
            }

            SetInteractibleButton(btnSpeedUP.gameObject, status);
        }
    }

    private static void StopShipRotation()
    {
        T_Core.MyShip.Ship_RotationChange = 0f;
		T_Core.MyShip.rigidBody.velocity = Vector3.zero;
		T_Core.MyShip.rigidBody.angularVelocity = Vector3.zero;
    }

	private bool IsShipDirectedByTheWind()
	{
        // DeltaAngle gives the signed difference in -180..180, so dot falls from 1 when the
        // heading matches the wind value to 0 when it is opposite; below 0.01 means within about
        // 1.8 degrees of opposite. Example: heading 10 and wind 190 give delta 180, dot 0, true;
        // wind 180 gives delta 170, dot about 0.056, false.
        float delta = Mathf.DeltaAngle(T_Core.MyShip.Ship_RotationCurr360, T_Core.MyShip.GetWindDirection());
		float dot = 1.0f - Mathf.Abs(delta) / 180f;
		bool directed = dot < 0.01f;

		return directed;
	}

	public void ShowWindInformation(States nextState)
	{
		// Idles in None until the window's callback sets the next state.
		state = States.None;
		string[] wind_info_message = new string[] { "t_quest_1_wind" };

		M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_quest_1_wind_marker", wind_info_message, null, "", base.currentEvent.NAME, delegate ()
		{
			state = nextState;
		});
    }

    public void ShowInformationWindow(string text, States nextState)
    {
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, "", base.currentEvent.NAME, delegate ()
        {
            state = nextState;
        });
    }

    private void SpawnShip()
    {
        T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 0f;

        // Faces the stopped ship 100 to 120 degrees from the wind value, toward a random side, so
        // the player has to turn it. Example: wind 90, sign 1 and random 110 give an angle of -20.
        int sign = Random.Range(0, 2) == 0? -1 : 1;

        float angle = T_Core.MyShip.GetWindDirection() - Random.Range(100f, 120f) * sign;
        T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, angle, 0f);
        T_Core.MyShip.Ship_RotationCurr360 = angle;

        // Camera roll follows the new heading with a fixed offset.
        H_camera.CurCamera.Rot_Z = T_Core.MyShip.Ship_RotationCurr360 - 165f;
    }

    private bool IsPlayerReachedArea(Vector3 player, Vector3 target)
    {
        // Comparing squared distance avoids a square root; the threshold of about 0.81 is a radius
        // of 0.9 units.
        return (player - target).sqrMagnitude < 0.80999994f;
    }

    private void CloseSea()
    {
        StartCoroutine(OpenMap());
    }

    private IEnumerator OpenMap()
    {
        // The map is shown before the sea scene is unloaded, and the next instruction appears only
        // after the unload and fade-out.
        NewGlobalMap.singletone.ShowMap(true);
        yield return SceneManager.UnloadSceneAsync(additionalScene);
        H_blackScreen.HideBlackScreen();
        ShowInformationWindow("t_quest_1_map_speedUP", States.ClosedInstructionForSpeedUPGlobalMap);
    }

    private void SpeedUpClicked(object obj)
    {
        isSpeedUpClicked = true;
    }

    private GameObject SpawnAreaInFrontOfShip(float distance)
    {
        // The position is distance units along the ship's negative forward axis, at the ship's own
        // height, with no rotation.
        Vector3 pos = T_Core.MyShip.transform.forward * -distance + T_Core.MyShip.transform.position;
        pos.y = T_Core.MyShip.transform.position.y;
        return Instantiate(areaPrefab, pos, Quaternion.identity);
    }
}
