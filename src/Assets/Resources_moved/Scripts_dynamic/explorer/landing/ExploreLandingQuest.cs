/*
 * Runs a land-quest scene: it loads the island scene additively, puts the player and ship there,
 * scatters random foliage and barrels over fixed zones, then steps through a list of scripted
 * tasks once per frame. Prepare must finish before Update is driven, because Update reads the
 * escape point, the spawned enemies and the quest data that Prepare sets up. Quest progress lives
 * in the shared quest entry's param_int_save, an index into landTasks.conditions. Each task
 * handler either finishes at once and moves the index on, or waits (timer, distance, open message,
 * enemies nearby) and is called again next frame. Choice windows and branches can also set the
 * quest to run next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

/// <summary>
/// Quest logic for landing on an island. The Explore singleton and the static fields on Explore
/// hold the state this class shares with the rest of the game.
/// </summary>
public class ExploreLandingQuest : AbstractExploreLogic
{
    /// <summary>
    /// Cached from Explore.Singletone in Prepare, so it is null until Prepare runs.
    /// </summary>
    protected Explore explore;


    /// <summary>
    /// First root object of the loaded island scene. All generated foliage and barrels are parented
    /// under it.
    /// </summary>
    private GameObject mainland;
    /// <summary>
    /// Can be set in the inspector; if it is empty, Prepare looks it up by name. GenerateFoliage
    /// needs it in place to keep low plants away from the camp.
    /// </summary>
    public Transform fire_camp;
    /// <summary>
    /// Point the player walks to in order to leave the island; Update checks it each frame until it
    /// is deactivated.
    /// </summary>
    public Transform escaper;
    /// <summary>
    /// Countdown for the WaitTime task. A value of -1 means no wait is in progress, and the first
    /// call of that task loads the duration.
    /// </summary>
    float timerWaitLandQuest ;

    GameObject[] new_azt = new GameObject[8];


    public override GameObject GetMainLand()
    {
        return mainland;
    }


    int[] levelsForScaling = new int[]
        {
            10,
            10,
            Int32.MaxValue

        };

    float[] scaling = new float[]
        {
            0.3f,
            0.2f,
            0.1f
        };

    float[] unitCost = new float[]
        {
            0.1f,
            0.2f,
            0.3f,
            0.4f,
            0.5f,
            1
        };

    /// <summary>
    /// Coroutine run before the quest starts. It resets quest progress, loads the scene, moves the
    /// player and ship, builds the foliage, and sets sound and UI. The caller must wait for it to
    /// finish, because the scene load is yielded on.
    /// </summary>
    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        explore = Explore.Singletone;
        explore.ArenaUI.SetActive(false);
        explore.Totems.SetActive(false);
        // Restarts the quest at its first condition and clears the accumulated battle level, so a
        // replay does not resume at an old step.
        if (Explore.QuestExploreAnsver != null)
        {
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save = 0;
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.lvlOfLandGameplay = 0;
        }
        // Clears any wait left over from an earlier run.
        timerWaitLandQuest = -1;
        // Starts negative; the AgroEnemies task later sets the same field to positive 0.42.
        Explore.AgrRadius = -0.42f; 
        explore.LandQwestWin.SetActive(false);
        // The scene name comes from the quest's param_strLOC, and the same name is used below to
        // find the loaded scene.
        explore.mainlandScene = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_strLOC;
        // Yielding the async load means nothing below runs until the scene is in memory.
        yield return SceneManager.LoadSceneAsync(explore.mainlandScene, LoadSceneMode.Additive);
        Explore.Level_Type = 1;

        // If the load failed, this only logs the error; the calls below still run on the returned
        // scene.
        Scene ExploreScene = SceneManager.GetSceneByName(explore.mainlandScene);
        if (!ExploreScene.isLoaded)
        {
            Debug.LogError("exploreSceneNotLoaded");
        }
        // Making the island the active scene means later Instantiate calls without a parent and
        // the GameObject.Find lookups target it.
        SceneManager.SetActiveScene(ExploreScene);
        // Takes root object index 0 as the mainland, so the scene is expected to have its main
        // object as its first root.
        mainland = ExploreScene.GetRootGameObjects()[0];



        // Found by name in the loaded scene. This must happen before GenerateFoliage, which
        // measures distances from the fire camp.
        if (fire_camp == null)
        {
            fire_camp = GameObject.Find("FireCamp").transform;
        }
        
        if (escaper == null)
        {
            escaper = GameObject.Find("EscapeLand").transform;
        }


        // Resets the per-landing counters and sets fort HP to 100.
        Explore.LandQwestKeys = 0;
        Explore.LandQwestWaves = 0;
        Explore.LandFortHP = 100;

        // Integer Random.Range excludes the upper bound, so the background type is 0, 1 or 2.
        Explore.LocationBG_Type = UnityEngine.Random.Range(0, 3);

        Explore.AllFoliageDestr = FindObjectsOfType(typeof(FoliageDestr)) as FoliageDestr[];

        // Places the player at a fixed spawn point inside the island scene.
        explore.Personague.position = new Vector3(0.209f, 0.023011f, 0.9085f);
        // Chained assignment: the ship's transform and its three stored position fields all become
        // the zero vector together, so they agree.
        T_Core.MyShip.transform.position = T_Core.MyShip.PrevMustBeHere = T_Core.MyShip.MustBeHereSmooth = T_Core.MyShip.MustBeHere = Vector3.zero;

        // The ship is frozen while on land: the rigidbody becomes kinematic, the capsule collider
        // is turned off and the ship component is disabled.
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = false;
        T_Core.MyShip.enabled = false;

        // Resets the ship's visual rotations and sets a fixed yaw of -95.5 degrees for its parked
        // pose.
        T_Core.MyShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        T_Core.MyShip.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, -95.5f, 0f);

        // Minimum 1 and exclusive maximum 3, so each barrel group below places 1 or 2 base
        // barrels.
        GenerateFoliage(1, 3);
        explore.JungleSound.Play();

        explore.SeaAmbient.volume = 0.11f;
        explore.BoardingSound.Stop();

        // Snapshot of every Skeleton in the scene, allies included. Spawn tasks rebuild this array
        // so later checks see new enemies.
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        // Hides the compass, the top title and the fight pickup UI while on land.
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
    }



    

    /// <summary>
    /// Each frame this checks the escape point first and then advances the land quest.
    /// </summary>
    public override void Update()
    {
        if (escaper != null && escaper.gameObject.activeSelf)
        {
            // Squared distance, so 0.0025 below means within 0.05 units of the escape point.
            var dist = (escaper.position - explore.Personague.position).sqrMagnitude;
            // The player may leave only when no weapon is set on explore.
            if (dist < 0.0025f && !explore.Weapon)
            {
                // Deactivating the escape point at once makes the leave sequence fire a single
                // time, since the outer check needs it active.
                escaper.gameObject.SetActive(false);
                if (dist < 0.003f || (explore.PlayerDied && Explore.BoardingFinished))
                {
                    // Sets the exit flag, switches to the main camera and calls ExitBoarding
                    // before events are re-enabled.
                    Explore.PlayerExitFromLocation = true;
                    H_camera.ChangeCamera("H_Camera_Main");
                    explore.ExitBoarding(true, false);
                    Events.Singletone.NEW_DisablingEnablingEventsPoint();
                }
            }

        }

        QuestsUpdate();
    }
    public override void UpdateBackgroundMechanics()
    {
        
    }

    /// <summary>
    /// Runs the current task of the land quest. It is virtual, so subclasses can replace the whole
    /// dispatch.
    /// </summary>
    protected virtual void QuestsUpdate()
    {
        // Without an active quest answer there is nothing to advance.
        if (Explore.QuestExploreAnsver == null)
        {
            return;
        }
        // The current quest entry is SCR indexed by EXE. Its landTasks.conditions list is the
        // script, and param_int_save is the index of the task now running.
        List<LandTaskCondition> conditions = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int_z currentTaskID = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;
        // An index at or past the end means the script is finished, so no task runs; for example,
        // with 5 conditions, index 5 stops the quest.
        if (currentTaskID >= conditions.Count)
        {
            return;
        }
        // Instant tasks call LandQuestNextStep and so advance by one task per frame. Waiting tasks
        // return without advancing and are checked again next frame. Types not listed here do
        // nothing, and the quest stays on them.
        switch (conditions[currentTaskID].type)
        {
            case LandTaskTypes.ShowMessage:
                LandQuestMessage(conditions[currentTaskID]);
                break;
            case LandTaskTypes.AgroEnemies:
                LandQuestAgroEnemies();
                break;
            case LandTaskTypes.VisitPoint:
                LandQuestVisitPoint(conditions[currentTaskID]);
                break;
            case LandTaskTypes.DefeatEnemies:
                LandQuestDefeatEnemies();
                break;
            case LandTaskTypes.BranchingToDifOptions:
                // Reads the same condition as conditions[currentTaskID] and passes its list of
                // alternative options.
                List<OptionsForTask> options = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions[Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save].options;
                LandQuestBranchingToDifOptions(options);
                break;
            case LandTaskTypes.AddItem:
               LandQuestAddItem(conditions[currentTaskID]);
                break;
            case LandTaskTypes.SpecialSpoun:
                LandQuestSpecialSpount(conditions[currentTaskID]);
                break;
            case LandTaskTypes.ShowMultiChoiceWindow:
                LandQuestShowMultiChoiceWindkw(conditions[currentTaskID]);
                break;
            case LandTaskTypes.HealPlayer:
                LandQuestHealPlayer(conditions[currentTaskID]);
                break;
            case LandTaskTypes.WaitTime:
                LandQuestWaitTime(conditions[currentTaskID]);
                break;
            case LandTaskTypes.KillEnemies:
                LandQuestKillEnemies();
                break;
        }
    }

    /// <summary>
    /// On first call it loads floatParams[0] seconds, then subtracts frame time on each call. For
    /// example, 2 seconds at 50 frames per second advances on about the 100th frame, and the timer
    /// is set back to -1 for the next wait.
    /// </summary>
    protected void LandQuestWaitTime(LandTaskCondition task)
    {
        if (timerWaitLandQuest == -1)
	    {
            timerWaitLandQuest = task.floatParams[0];
        }
        
        timerWaitLandQuest -= Time.deltaTime;

        // Resetting to -1 before advancing lets a later WaitTime task load its own duration.
        if (timerWaitLandQuest <= 0 )
	    {
            timerWaitLandQuest = -1;
            LandQuestNextStep();
        }

    }
    /// <summary>
    /// Sets the HP slider value to 100, then advances.
    /// </summary>
    protected void LandQuestHealPlayer(LandTaskCondition task)
	{
        Explore.Singletone.UI_HP.value = 100;
        LandQuestNextStep();
    }
    /// <summary>
    /// Adds intParams[0] to lvlOfLandGameplay, which Prepare resets to 0, then advances.
    /// </summary>
    protected void LandQuestIncBattleLvl(LandTaskCondition task)
	{
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.lvlOfLandGameplay +=
            task.intParams[0];
        LandQuestNextStep();
    }

    /// <summary>
    /// Stays on this task while the message is open. The step only advances when the OK button
    /// calls OnAcceptBtnMessageClick.
    /// </summary>
    protected void LandQuestMessage(LandTaskCondition task)
    {
        // The IsOpened guard keeps the per-frame call from opening the message again while it is
        // still shown.
        if(!H_Message.singletone.IsOpened()) {
            // Frees the cursor so the button can be clicked; the accept handler locks it again.
            H_input.Show_Cursor();
            Cursor.lockState = CursorLockMode.None;
            H_Message.ShowMessage(task.valueName, "ok", OnAcceptBtnMessageClick);
        }
    }

    /// <summary>
    /// Shows a choice window built from stringParams at the even indices 0, 2, 4 and 6. The
    /// handlers for the odd indices and intParams decide where each choice leads.
    /// </summary>
    protected void LandQuestShowMultiChoiceWindkw(LandTaskCondition task) {
        if (!H_Message.singletone.IsOpened())
        {
            H_input.Show_Cursor();
            Cursor.lockState = CursorLockMode.None;
            // boolParams[0..2] turn each choice on; a false flag passes a null action for that
            // button.
            var choice1 = task.boolParams[0] ? OnMultiChoiceFirstChoiceBtn : null as Action;
            var choice2 = task.boolParams[1] ? OnMultiChoiceSecondChioceBtn : null as Action;
            var choice3 = task.boolParams[2] ? OnMultiChoiceThirdChioceBtn : null as Action;
            // A non-empty stringParams[6] selects the three-choice window. Otherwise the
            // two-choice overload is used, and the third handler is not passed.
            if (task.stringParams[6] != string.Empty)
            {
                H_Message.ShowMessageChoice(task.stringParams[0],task.stringParams[2],task.stringParams[4],task.stringParams[6], choice1, choice2, choice3);
            }
            else
            {
                H_Message.ShowMessageChoice(task.stringParams[0], task.stringParams[2], task.stringParams[4], choice1, choice2);
            }
        }

    }

    /// <summary>
    /// Sets AgrRadius from the negative value Prepare set to positive 0.42, then advances. It is
    /// virtual so subclasses can change what this task does.
    /// </summary>
    protected virtual void LandQuestAgroEnemies()
    {
       Explore.AgrRadius = 0.42f;
        LandQuestNextStep();
    }



    /// <summary>
    /// floatParams[0] is the radius and floatParams[1] and [2] are the target x and z; height is
    /// ignored. For example, with the hero at (1, y, 1), a target at (1.3, 1.4) and radius 0.5:
    /// 0.09 + 0.16 = 0.25, which is not less than 0.25, so the point is not yet reached.
    /// </summary>
    protected void LandQuestVisitPoint(LandTaskCondition task)
    {
        float dist = Mathf.Pow((explore.mainHero.transform.position.x - task.floatParams[1]),2) +
                     Mathf.Pow((explore.mainHero.transform.position.z - task.floatParams[2]), 2);
        // Both sides are squared, which avoids a square root; the comparison is strict, so
        // standing exactly on the circle does not count.
        if (dist < Mathf.Pow(task.floatParams[0],2))
        {
            LandQuestNextStep();
        }
    }

    /// <summary>
    /// Waits until CheckForEnemies finds no hostile near the player, so enemies far away do not
    /// hold the step back.
    /// </summary>
    protected void LandQuestDefeatEnemies()
    {
        if (!CheckForEnemies())
        {
            LandQuestNextStep();
        }
    }

    /// <summary>
    /// Returns true if any live, active, non-ally Skeleton in the AllEnemOrAllay snapshot is within
    /// squared distance 10 of the player, which is about 3.16 units. It stops at the first match.
    /// </summary>
    protected bool CheckForEnemies()
    {
        foreach (var enemy in Explore.AllEnemOrAllay)
        {
            // Null entries cover Skeletons destroyed since the array was built.
            if (enemy != null &&
                enemy.gameObject.activeSelf &&  !enemy.Allay && enemy.HP > 0 )
            {
                var enemyPos = enemy.transform.position;
                var taskPos = explore.Personague.position;
                var dist = (enemyPos - taskPos).sqrMagnitude;
                if (dist < 10f)
                {
                  return true;
                }
            }
        }
        return false;
    }



    /// <summary>
    /// Options are tried in list order. An option passes only if all of its conditions hold, and
    /// the first passing option sets the next quest and jumps to its nextStepInLandQuest. If none
    /// pass, the index is unchanged and the check repeats next frame.
    /// </summary>
    protected void LandQuestBranchingToDifOptions(List<OptionsForTask> options)
    {

        for (int i = 0; i < options.Count; i++)
        {
            bool isCanNextStep = true;
            // An option with an empty conditions list passes at once, so it can serve as a default
            // when placed last.
            foreach (var condition in options[i].conditions)
            {
                switch (condition.type)
                {
                    // Each check that fails clears the flag. Condition types not listed in this
                    // switch leave the flag unchanged.
                    case TaskTypes.IfAspidum:
                        if (Journal.snake < 100)
                        {
                            isCanNextStep = false;
                        }
                        break;
                    case TaskTypes.IfGoat:
                        if (Journal.ram < 100)
                        {
                            isCanNextStep = false;
                        }
                        break;
                    case TaskTypes.IfHasItem:
                        if (SavesManager.Profile.GetTowarCountUNIVERSAL(condition.valueName,0) < condition.valueCount)
                        {
                            isCanNextStep = false;
                        }
                        break;
                    case TaskTypes.IfHasPiastrs:
                        if (SavesManager.Profile.piastresAmount < condition.valueCount)
                        {
                            isCanNextStep = false;
                        }
                        break;
                    // valueName holds the faction index as text and is parsed with int.Parse.
                    // "MoreThan" is strict: a reputation equal to valueCount fails.
                    case TaskTypes.IfFactionReputationMoreThan:
                        if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(condition.valueName)] <= condition.valueCount)
                        {
                            isCanNextStep = false;
                        }
                        break;

                    case TaskTypes.IfFactionReputationLessThan:
                        // Strict as well: a reputation equal to valueCount fails the "LessThan"
                        // check.
                        if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(condition.valueName)] >= condition.valueCount)
                        {
                            isCanNextStep = false;
                        }
                        break;

                    case TaskTypes.IfSkillLevelReached:

                        // valueName is parsed to an int and converted to the SkillTypes enum; the
                        // skill level must be at least valueCount.
                        if (SavesManager.Profile.skills.GetSkillLevel(int.Parse(condition.valueName).ToEnum<SkillTypes>()) < condition.valueCount)
                        {
                            isCanNextStep = false;
                        }
                        break;
                    case TaskTypes.IfStatisticsReached:

                        if (SavesManager.Statictics.GetStatisticValue(int.Parse(condition.valueName).ToEnum<StatisticParameters>()) < condition.valueCount)
                        {
                            isCanNextStep = false;
                        }
                        break;
                }

                // Stops checking the rest of this option's conditions once one fails.
                if (!isCanNextStep)
                {
                    break;
                }
                
            }

            if (isCanNextStep)
            {
                // The next quest is set before the step index changes, so it holds by the time the
                // step is read.
                Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest = options[i].nextQuest;
                LandQuestNextStep(options[i].nextStepInLandQuest);
                break;
            }
        }



        
    }



    /// <summary>
    /// Spawns valueCount copies of CrewPrefab[intParams[0]] in a row along z, 0.1 apart. For
    /// example, 3 copies at z = 2 go to 2.0, 2.1 and 2.2. It then refreshes the Skeleton list and
    /// advances.
    /// </summary>
    protected virtual void LandQuestSpounEnemy(LandTaskCondition task)
    {
        for (int i = 0; i < task.valueCount; i++)
        {
            Instantiate(
                explore.CrewPrefab[task.intParams[0]],
                new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2] + 0.1f*i),
                H_math.ZeroAngle);
        }
        // Rebuilding the snapshot lets DefeatEnemies and KillEnemies see the new spawns.
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }


    /// <summary>
    /// Spawns one CrewPrefab[intParams[0]] at floatParams[0..2] and sets its damage buff and HP
    /// from intParams[1] and [2].
    /// </summary>
    protected void LandQuestSpecialSpount(LandTaskCondition task)
    {
        GameObject spounInst = null;
        spounInst = Instantiate(
           explore.CrewPrefab[task.intParams[0]],
            new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2]),
            H_math.ZeroAngle);
      
       
        Skeleton skeletonSpounInst = spounInst.GetComponent<Skeleton>();
        // intParams[1] is a percentage; for example, 150 becomes a DmgBuff of 1.5. The prefab must
        // carry a Skeleton component.
        skeletonSpounInst.DmgBuff = task.intParams[1]/100f;
        skeletonSpounInst.HP = task.intParams[2];
        // Refreshed so that enemy checks include the new spawn.
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }

    /// <summary>
    /// intParams[0] picks what to give and intParams[1] how many. Some negative indices are handled
    /// as the special cases below. The step always advances, even when no item is found.
    /// </summary>
    protected void LandQuestAddItem(LandTaskCondition task)
    {
        int tovarIndex = task.intParams[0];
        int tovarCount = task.intParams[1];

        // For -200, the amount taken from the result window's first entry is paid out as piastres,
        // and intParams[1] is not used.
        if (tovarIndex == -200)
        {
            var towar = M_Event_ResultWin.singletone.GetTovarCountByIndex(0);
            SavesManager.Profile.ChangePiastres(towar, true);
        }
        else if (tovarIndex == -2)
        {
            // For -2, intParams[1] is added to piastres directly.
            SavesManager.Profile.ChangePiastres(tovarCount, true);
        }
        else
        {

            Tovar tovar = null;
            // For any index at or below -201, the first item of the result window is used;
            // otherwise the index is read from the config item list.
            if (tovarIndex <= -201)
            {
                tovar = M_Event_ResultWin.singletone.GetTovarByIndex(0);
            }
            else
            {
                tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[tovarIndex];
            }
            



            // If no item was found, nothing is given and no notification is shown.
            if (tovar != null)
            {

                // A positive count adds the item and shows "+N". A count of zero or less removes
                // items instead.
                if (tovarCount > 0)
                {
                    bool UseAsFuel = false;

                    SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, tovarCount, 0, UseAsFuel);

                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false,
                        string.Concat("+", tovarCount.ToString(), " "),
                        tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction, false,
                        true);
                }
                else
                {
                    // The count is negated for the decrement; for example, -3 removes 3, and the
                    // notice shows "-3".
                    SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, -tovarCount, 0);

                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false,
                        string.Concat(tovarCount.ToString(), " "),
                        tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction, true,
                        false);

                }
            }
        }
        // Advancing here, after every branch, means a failed lookup does not stall the quest.
        LandQuestNextStep();
    }


    /// <summary>
    /// Kills every live, active, non-ally Skeleton in the snapshot at any distance by dealing
    /// damage equal to its current HP, then advances.
    /// </summary>
    protected void LandQuestKillEnemies()
    {
        foreach (var enemy in Explore.AllEnemOrAllay)
        {
            if (enemy != null &&
                enemy.gameObject.activeSelf &&
                !enemy.Allay && enemy.HP > 0)
            {
                // This quest object is passed as the damage source transform.
                enemy.DamageIt(enemy.HP, true, false, transform, true);
            }
        }
        LandQuestNextStep();
    }


    /// <summary>
    /// OK handler for the message task. It locks the cursor again and moves to the current
    /// condition's nextTask.
    /// </summary>
    protected void OnAcceptBtnMessageClick()
    {
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
        LandQuestNextStep();
    }

    /// <summary>
    /// Every jump in the quest goes through here, except the choice window handlers, which write
    /// param_int_save themselves. Subclasses can override it.
    /// </summary>
    protected virtual void LandQuestNextStep(int step)
    {
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save = step;
    }

    /// <summary>
    /// Reads nextTask of the condition the index now points to. It must run before anything else
    /// changes param_int_save, or the wrong condition's nextTask is used.
    /// </summary>
    protected virtual void LandQuestNextStep()
    {
        LandQuestNextStep(Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks
            .conditions[Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save].nextTask);
    }


    /// <summary>
    /// Adds one foliage instance under root. It scales the prefab's own scale by scale times 0.238;
    /// for example, 0.85 gives a factor of about 0.202.
    /// </summary>
    void InstantiateTree(GameObject tree, Vector3 position, Quaternion rotation, Transform root, float scale)
    {
        GameObject foliageInst = Instantiate(tree, position, rotation, root);
        foliageInst.transform.localScale *= scale * 0.238f;
    }

    /// <summary>
    /// Fills several zones of the island with random foliage and barrels, then deletes foliage that
    /// landed on a chest. Each zone is a box of x, fixed height and z. Coordinates are multiplied
    /// by 0.238, and every piece is parented under mainland.
    /// </summary>
    void GenerateFoliage(int minBarel = 1, int MaxBarel = 3)
    {
        // Fixed heights for the zones: 0.537 for the upper area and 0.321 for the lower one. Later
        // zones use 0.103 and 1.122 directly.
        var LoadingPointHeight = 0.537f;
        var LocationWaterLevel = 0.321f;
        var Level_Type = Explore.Level_Type;
        var foliageScale = 0.238f;
        var Fol_Low = explore.Fol_Low;
        var Fol_Mid = explore.Fol_Mid;
        var Fol_Big = explore.Fol_Big;
        var Fol_Larg = explore.Fol_Larg;
        var Fol_Huge = explore.Fol_Huge;
        var Barrel = explore.Barrel;

        // Integer Random.Range excludes the maximum, so this places 8 to 16 low plants. Every
        // count below works the same way; for example, Range(0, 2) gives 0 or 1.
        var maxLow = Random.Range(8, 17);
        for (int i = 0; i < maxLow; i++)
        {
            Vector3 position =
                new Vector3(
                    Random.Range(-2.195f, 1.418f),
                    0.103f,
                    Random.Range(3.7f, 5.280f)) * foliageScale;

            // Only these first two groups skip spots near the camp. A spot within 0.0244 × 0.238,
            // about 0.0058 units, is dropped rather than moved, so fewer plants can appear than
            // were counted.
            if ((position - fire_camp.position).magnitude > 0.0244f * foliageScale)
            {
                InstantiateTree(
                    Fol_Low[Random.Range(0, Fol_Low.Length)],
                    position,
                    Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                    mainland.transform,
                    0.85f);
            }
        }

        maxLow = Random.Range(6, 10);
        for (int i = 0; i < maxLow; i++)
        {
            Vector3 position =
                new Vector3(
                    Random.Range(-2.195f, 1.418f),
                    0.103f,
                    Random.Range(3.7f, 5.280f)) * foliageScale;

            if ((position - fire_camp.position).magnitude > 0.0244f * foliageScale)
            {
                InstantiateTree(
                    Fol_Mid[Random.Range(0, Fol_Mid.Length)],
                    position,
                    Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                    mainland.transform,
                    0.8f);
            }
        }

        // The next zone spans x -2.316 to 1.288 and z 5.703 to 8.049 at the lower height, with
        // low, mid, big and large plants in turn.
        maxLow = Random.Range(8, 14);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Low[Random.Range(0, Fol_Low.Length)],
                new Vector3(
                    Random.Range(-2.316f, 1.288f),
                   LocationWaterLevel,
                    Random.Range(5.703f, 8.049f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }

        maxLow = Random.Range(2, 6);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Mid[Random.Range(0, Fol_Mid.Length)],
                new Vector3(
                    Random.Range(-2.316f, 1.288f),
                    LocationWaterLevel,
                    Random.Range(5.703f, 8.049f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.8f);
        }

        maxLow = Random.Range(1, 3);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Big[Random.Range(0, Fol_Big.Length)],
                new Vector3(
                    Random.Range(-2.316f, 1.288f),
                    LocationWaterLevel,
                    Random.Range(5.703f, 8.049f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.7f);
        }

        maxLow = Random.Range(3, 6);
        for (int i = 0; i < maxLow; i++)
        {
            var position =
                new Vector3(
                    Random.Range(-2.316f, 1.288f),
                    LocationWaterLevel,
                    Random.Range(5.703f, 8.049f)) * foliageScale;

            InstantiateTree(
                Fol_Larg[Random.Range(0, Fol_Larg.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.9f);
        }


        maxLow = Random.Range(2, 5);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Low[Random.Range(0, Fol_Low.Length)],
                new Vector3(
                    Random.Range(1.267f, 2.17f),
                    LocationWaterLevel,
                    Random.Range(6.703f, 8.049f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }


        maxLow = Random.Range(0, 3);
        for (int i = 0; i < maxLow; i++)
        {
             Vector3 position = new Vector3(
                    Random.Range(1.267f, 2.17f),
                    LocationWaterLevel,
                    Random.Range(6.703f, 8.049f)) * foliageScale;
            InstantiateTree(
        Fol_Larg[Random.Range(0, Fol_Larg.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }





        // The densest zone spans x -3.152 to 4.078 and z 8.968 to 12.074 at the upper height: 30
        // to 39 low plants plus mid, big, large and huge ones.
        maxLow = Random.Range(30, 40);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Low[Random.Range(0, Fol_Low.Length)],
                new Vector3(
                    Random.Range(-3.152f, 4.078f),
                    LoadingPointHeight,
                    Random.Range(8.968f, 12.074f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.85f);
        }

        maxLow = Random.Range(20, 27);

        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Mid[Random.Range(0, Fol_Mid.Length)],
                new Vector3(
                    Random.Range(-3.152f, 4.078f),
                    LoadingPointHeight,
                    Random.Range(8.968f, 12.074f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.8f);
        }

        maxLow = Random.Range(4, 6);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Big[Random.Range(0, Fol_Big.Length)],
                new Vector3(
                    Random.Range(-3.152f, 4.078f),
                    LoadingPointHeight,
                    Random.Range(8.968f, 12.074f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.7f);
        }

        maxLow = Random.Range(12, 18);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
                    Random.Range(-3.152f, 4.078f),
                   LoadingPointHeight,
                    Random.Range(8.968f, 12.074f)) * foliageScale;
            InstantiateTree(
                Fol_Larg[Random.Range(0, Fol_Larg.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }

        maxLow = Random.Range(1, 4);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
                    Random.Range(-3.152f, 4.078f),
                   LoadingPointHeight,
                    Random.Range(8.968f, 12.074f)) * foliageScale;
            InstantiateTree(
                Fol_Huge[Random.Range(0, Fol_Huge.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.8f);
        }




        // A strip to the left, x -5.090 to -3.514, gets only low and mid plants.
        maxLow = Random.Range(10, 15);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Low[Random.Range(0, Fol_Low.Length)],
                new Vector3(
                    Random.Range(-5.090f, -3.514f),
                    LoadingPointHeight,
                    Random.Range(9.941f, 12.074f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.8f);
        }
        maxLow = Random.Range(4, 8);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Mid[Random.Range(0, Fol_Mid.Length)],
                new Vector3(
                    Random.Range(-5.090f, -3.514f),
                    LoadingPointHeight,
                    Random.Range(9.941f, 12.074f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.8f);
        }



        // The highest area, at height 1.122, spans x -2.197 to 1.239 and z 14.858 to 17.733.
        maxLow = Random.Range(12, 20);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Low[Random.Range(0, Fol_Low.Length)],
                new Vector3(
                    Random.Range(-2.197f, 1.239f),
                    1.122f,
					Random.Range(14.858f, 17.733f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }

        maxLow = Random.Range(11, 15);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Mid[Random.Range(0, Fol_Mid.Length)],
                new Vector3(
                    Random.Range(-2.197f, 1.239f),
                    1.122f,
                    Random.Range(14.858f, 17.733f))* foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.8f);
        }

        maxLow = Random.Range(2, 5);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
                    Random.Range(-2.197f, 1.239f),
                    1.122f,
                    Random.Range(14.858f, 17.733f))* foliageScale;
            InstantiateTree(
                Fol_Big[Random.Range(0, Fol_Big.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.7f);
        }

        maxLow = Random.Range(5, 7);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
                    Random.Range(-2.197f, 1.239f),
                    1.122f,
                    Random.Range(14.858f, 17.733f))* foliageScale; 
            InstantiateTree(
                Fol_Larg[Random.Range(0, Fol_Larg.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }



        // Zero or one huge tree; Level_Type 6 forces zero.
        maxLow = Random.Range(0, 2);
        if (Level_Type == 6) maxLow = 0;
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
                    Random.Range(-2.197f, 1.239f),
                    1.122f,
                    Random.Range(14.858f, 17.733f)) * foliageScale;
            InstantiateTree(
                Fol_Huge[Random.Range(0, Fol_Huge.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.8f);
        }

        // Two side patches at height 1.122, one at x 3.74 to 5.314 and one at x -6.29 to -4.738,
        // share the z range 14.792 to 16.21.
        maxLow = Random.Range(4, 8);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Low[Random.Range(0, Fol_Low.Length)],
                new Vector3(
     Random.Range(3.74f, 5.314f),
                    1.122f,
                   Random.Range(14.792f, 16.21f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }

        maxLow = Random.Range(5, 8);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Mid[Random.Range(0, Fol_Mid.Length)],
                new Vector3(
      Random.Range(3.74f, 5.314f),
                    1.122f,
                    Random.Range(14.792f, 16.21f))* foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.8f);
        }

        maxLow = Random.Range(0, 2);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Big[Random.Range(0, Fol_Big.Length)],
                new Vector3(
      Random.Range(3.74f, 5.314f),
                    1.122f,
                    Random.Range(14.792f, 16.21f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.7f);
        }

        maxLow = Random.Range(0, 3);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
     Random.Range(3.74f, 5.314f),
                    1.122f,
                    Random.Range(14.792f, 16.21f))* foliageScale;
            InstantiateTree(
                Fol_Larg[Random.Range(0, Fol_Larg.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
               0.85f);
        }



        maxLow = Random.Range(4, 8);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Low[Random.Range(0, Fol_Low.Length)],
                new Vector3(
     Random.Range(-6.29f, -4.738f),
                    1.122f,
                   Random.Range(14.792f, 16.21f)) *  foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }

        maxLow = Random.Range(5, 8);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Mid[Random.Range(0, Fol_Mid.Length)],
                new Vector3(
      Random.Range(-6.29f, -4.738f),
                    1.122f,
                    Random.Range(14.792f, 16.21f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.8f);
        }

        maxLow = Random.Range(0, 2);
        for (int i = 0; i < maxLow; i++)
        {
            InstantiateTree(
                Fol_Big[Random.Range(0, Fol_Big.Length)],
                new Vector3(
       Random.Range(-6.29f, -4.738f),
                    1.122f,
                    Random.Range(14.792f, 16.21f)) * foliageScale,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.7f);
        }

        maxLow = Random.Range(0, 3);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
     Random.Range(-6.29f, -4.738f),
                    1.122f,
                    Random.Range(14.792f, 16.21f)) * foliageScale;
            InstantiateTree(
                Fol_Larg[Random.Range(0, Fol_Larg.Length)],
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0),
                mainland.transform,
                0.85f);
        }
        // Lower barrel group. A height offset of 0.0641 is added before scaling, so the barrel
        // sits above the water level value.
        maxLow = Random.Range(minBarel, MaxBarel);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
              Random.Range(-1.481f, 1.541f),
              LocationWaterLevel,
              Random.Range(6.499f, 7.520f)) 
              + (new Vector3(0f, 0.0641f, 0f));
            position *= foliageScale;
            
            // The barrel yaw is a random multiple of 45 degrees, giving one of 8 headings.
            Instantiate(Barrel, position, Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);

            // Random.Range(0, 100) gives 0 to 99, so "> 60" adds a second barrel 39% of the time,
            // and "> 80" below adds a third 19% of the time, each at a fixed offset from the
            // first.
            if (Random.Range(0, 100) > 60)
                Instantiate(Barrel, position + new Vector3(0.070f, 0, 0.0724f) * foliageScale,
                    Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);

            if (Random.Range(0, 100) > 80)
                Instantiate(Barrel, position + new Vector3(0.102f, 0, -0.0260f) * foliageScale, 
                    Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);
        }


        maxLow = Random.Range(minBarel, MaxBarel);
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
        Random.Range(-4.118f, 3.473f),
        0.5961f,
        Random.Range(10.454f, 11.640f)) * foliageScale;

            Instantiate(Barrel, position, Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);

            if (Random.Range(0, 100) > 60)
                Instantiate(Barrel, position + new Vector3(0.070f, 0, 0.0724f) * foliageScale, Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);

            if (Random.Range(0, 100) > 80)
                Instantiate(Barrel, position + new Vector3(0.102f, 0, -0.0260f) * foliageScale, Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);
        }



       

        // One barrel cluster on the highest area, except that Level_Type 2 sets the count to zero
        // and uses the two side patches below.
        maxLow = 1;
        if (Level_Type == 2) maxLow = 0;
        for (int i = 0; i < maxLow; i++)
        {
            var position = new Vector3(
        Random.Range(-1.320f, 0.48f),
        1.1841f,
        Random.Range(15.50f,  16.680f)) * foliageScale;

            Instantiate(Barrel, position, Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);

            if (Random.Range(0, 100) > 60)
                Instantiate(Barrel, position + new Vector3(0.070f, 0, 0.0724f) * foliageScale, Quaternion.Euler(0f, Random.Range(0, 8) * 45f, 0f), mainland.transform);
    
        }
        // For Level_Type 2, barrels are placed in both side patches, with free rotation instead of
        // 45-degree steps.
        if (Level_Type == 2)
        {
            maxLow = Random.Range(minBarel, MaxBarel);
            for (int i = 0; i < maxLow; i++)
                Instantiate(Barrel, new Vector3(
                    Random.Range(3.74f, 5.314f),
                    1.122f, 
                    Random.Range(14.792f, 16.210f)) * foliageScale, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f), mainland.transform);

            maxLow = Random.Range(minBarel, MaxBarel);
            for (int i = 0; i < maxLow; i++)
                Instantiate(Barrel, new Vector3(
                    Random.Range(-6.29f, -4.738f),
                    1.122f, Random.Range(14.792f, 16.210f)) * foliageScale, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f), mainland.transform);
        }
        
        // Stores all chests globally, then compares every Foliage piece against every chest's
        // OpenArea.
        Explore.AllChests = FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];
        Foliage[] FolsContainer = FindObjectsOfType(typeof(Foliage)) as Foliage[];
        for (int foln = 0; foln < FolsContainer.Length; foln++)
        {
            for (int chets = 0; chets < Explore.AllChests.Length; chets++)
            {
                // Foliage within squared distance 0.002 of a chest's open area, about 0.045 units,
                // is destroyed so it does not cover the chest.
                if ((FolsContainer[foln].transform.position - Explore.AllChests[chets].OpenArea.transform.position)
                        .sqrMagnitude < 0.002f)
                {
                    Destroy(FolsContainer[foln].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// First choice button. If stringParams[1] is not empty it sets the next quest, then it jumps
    /// to intParams[0] and locks the cursor. It sets the index directly rather than through
    /// LandQuestNextStep.
    /// </summary>
    protected virtual void OnMultiChoiceFirstChoiceBtn()
    {
        List<LandTaskCondition> conditions =
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int_z currentTaskID = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;
        // An empty string keeps the next quest already set.
        if (conditions[currentTaskID].stringParams[1] != string.Empty)
        {
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest = 
                conditions[currentTaskID].stringParams[1];
        }
        // Written straight to the saved index, so the next QuestsUpdate runs the chosen step.
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save =
            conditions[currentTaskID].intParams[0];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
    /// <summary>
    /// Second choice: uses stringParams[3] for the next quest and jumps to intParams[1].
    /// </summary>
    protected virtual void OnMultiChoiceSecondChioceBtn()
    {
        List<LandTaskCondition> conditions =
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int_z currentTaskID = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;
        if (conditions[currentTaskID].stringParams[3] != string.Empty)
        {
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest =
                conditions[currentTaskID].stringParams[3];
        }

        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save =
            conditions[currentTaskID].intParams[1];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Third choice: uses stringParams[5] for the next quest and jumps to intParams[2]. It is only
    /// wired up when boolParams[2] is set and stringParams[6] is not empty.
    /// </summary>
    protected virtual void OnMultiChoiceThirdChioceBtn()
    {
        List<LandTaskCondition> conditions =
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int_z currentTaskID = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;
        if (conditions[currentTaskID].stringParams[5] != string.Empty)
        {
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest =
                conditions[currentTaskID].stringParams[5];
        }

        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save =
            conditions[currentTaskID].intParams[2];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
}
