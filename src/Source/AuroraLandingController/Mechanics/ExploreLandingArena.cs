/*
 * Runs a wave-based arena fight on land, driven by the task list in Explore.ArenaAnsver, with
 * param_int_save as the index of the current step. Prepare resets the score and wave counter,
 * loads the arena scene and places the player, and parks the ship. Each frame, Update watches for
 * the player's death and then QuestsUpdate runs the current step. Wave steps spawn enemies bought
 * from a point budget that grows with the wave number, and each cleared wave adds score after a
 * short pause. The counters are static so the static GetPoints can turn them into a reward rounded
 * down to a five-wave checkpoint.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExploreLandingArena : ExploreLandingQuest
{
    /// <summary>
    /// Current wave, starting at 1 in Prepare and raised by ArenaEndWave; ArenaTimeLeftText shows
    /// this number.
    /// </summary>
    private static int waveNumber;
    /// <summary>
    /// Running score, reset in Prepare and raised only by AddPoints through PointsTotal.
    /// </summary>
    private static int pointsTotal;

    /// <summary>
    /// Keeps ShowLoseMessage from starting again on later frames while PlayerDied stays true.
    /// </summary>
    private bool deathAnimationStarted = false;
    /// <summary>
    /// Set while WaitAfterWave runs, so the DefeatEnemies step, which stays current during the
    /// pause, does not start a second coroutine each frame.
    /// </summary>
    private bool pauseBetweenWaves;

    private ArenaVariableStore arenaVariableStore;

    public static int PointsTotal
    {
        get { return ExploreLandingArena.pointsTotal; }
        set { ExploreLandingArena.pointsTotal = value; }
    }
    /// <summary>
    /// AddPoints gives waveNumber times this at each cleared wave, so after n waves the total is
    /// 200·n(n+1)/2, the same value GetPointsForWave returns.
    /// </summary>
    private static readonly int incPointsPerWave = 200;
    /// <summary>
    /// GetPoints rounds the wave count down to a multiple of this before pricing the reward.
    /// </summary>
    private static readonly int checkPointWaves = 5;

    /// <summary>
    /// Seconds between the last enemy disappearing and the score increase and step advance.
    /// </summary>
    private float pauseDuration = 1.5f;

    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        pointsTotal  = 0;
        waveNumber = 1;

        explore = Explore.Singletone;

        explore.ArenaUI.SetActive(true);
        explore.ArenaPointsText.text = pointsTotal.ToString();
        explore.ArenaTimeLeftText.text = waveNumber.ToString();

        explore.Totems.SetActive(false);

        if (Explore.ArenaAnsver != null)
        {
            // Restarting at step 0 makes QuestsUpdate begin from the first task of the list.
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save                        = 0;
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.lvlOfLandGameplay = 0;
        }

        Explore.AgrRadius = 2.42f;

        explore.LandQwestWin.SetActive(false);

        explore.mainlandScene = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_strLOC;
        // Waits until the additive load completes, because the scene lookup and FindObjectOfType
        // below need its objects.
        yield return SceneManager.LoadSceneAsync(explore.mainlandScene, LoadSceneMode.Additive);
        Explore.Level_Type = 1;

        explore.mainlandScene = "LOCATION_LAND_arena";
        Scene exploreScene = SceneManager.GetSceneByName(explore.mainlandScene);
        if (!exploreScene.isLoaded) Debug.LogError("exploreSceneNotLoaded");
        // Unity places newly instantiated objects in the active scene, so spawned enemies belong
        // to the arena scene.
        SceneManager.SetActiveScene(exploreScene);

        // The store from the loaded scene supplies the fire camp, exit, player spawn and the enemy
        // spawn points used by LandQuestSpounWave.
        arenaVariableStore = GameObject.FindObjectOfType<ArenaVariableStore>();
        if (fire_camp == null)
            fire_camp = arenaVariableStore.fireCamp;
        if (escaper == null)
            escaper = arenaVariableStore.escapeLand;
        explore.Personague.position = arenaVariableStore.playerSpawnPoint.position;

        // The ship is moved to the origin, with its rigidbody kinematic, its collider and
        // component off, so it stays still while the player is on land.
        T_Core.MyShip.PrevMustBeHere =
        T_Core.MyShip.MustBeHereSmooth =
        T_Core.MyShip.MustBeHere =
        T_Core.MyShip.transform.position = Vector3.zero;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = false;
        T_Core.MyShip.enabled = false;
        T_Core.MyShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0, 0, 0);
        T_Core.MyShip.MyVisualTransform.localRotation = Quaternion.Euler(90, 0, 0);
        T_Core.MyShip.transform.rotation = Quaternion.Euler(0, -95.5f, 0);
        explore.JungleSound.Play();
        explore.SeaAmbient.volume = 0.11f;
        explore.BoardingSound.Stop();
        // Cached list of skeletons; every spawn path refreshes it afterwards.
        Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
    }

    public override void Update()
    {
        // start a coroutine to show the lose message window
        if (Explore.Singletone.PlayerDied && !deathAnimationStarted)
        {
            deathAnimationStarted = true;
            StartCoroutine(ShowLoseMessage());
        }

        QuestsUpdate();
    }

    /// <summary>
    /// The lose message uses GetPoints, which counts one wave fewer once PlayerDied is set;
    /// GiveReward runs right away, and the OK button only lifts the pause.
    /// </summary>
    private IEnumerator ShowLoseMessage()
    {
        // wait a moment to play the player death animation
        yield return new WaitForSeconds(3);

        H_Core.Pause = true;
        H_input.Show_Cursor();
        Cursor.lockState = CursorLockMode.None;

        string rewardMessage = TextModify("DLC_Town_Arena_Lost", new[] { GetPoints().ToString() });

        H_Message.ShowMessage(rewardMessage, "OK", DisablePause);
        GiveReward();
        H_Leaderboards.ShowLeaderboardAfterBlackscreen();
    }

    private void GiveReward()
    {
        // Zero, for example dying before the first checkpoint, adds neither money nor a
        // leaderboard score.
        int reward = GetPoints();
        if (reward > 0)
        {
            SavesManager.Profile.ChangePiastres(reward);
            H_Leaderboards.AddScoreToArenaLeaderboard(reward);
        }
    }
    private void DisablePause()
    {
        H_Core.Pause = false;
    }
    /// <summary>
    /// ExitArena runs as the callback of the black screen, so the teardown happens while the screen
    /// is dark.
    /// </summary>
    private void GetRewardChoosen()
    {
        H_blackScreen.ShowBlackScreen(ExitArena);
    }

    private void ExitArena()
    {
        Explore.PlayerExitFromLocation = true;
        H_camera.ChangeCamera("H_Camera_Main");
        explore.ExitBoarding(true, false);
        Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, string.Empty, string.Empty);
        H_blackScreen.HideBlackScreen();
        H_Leaderboards.ShowLeaderboardAfterBlackscreen();
    }

    protected override void QuestsUpdate()
    {
        // Without quest data nothing runs; a step index at or past the list end means the list is
        // finished.
        if (Explore.ArenaAnsver == null) return;
        List<LandTaskCondition> tasks = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions;
        int_z currentStep = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save;
        if ((int)currentStep >= tasks.Count) return;

        switch (tasks[currentStep].type)
        {
            case LandTaskTypes.ShowMessage:
                LandQuestMessage(tasks[currentStep]);
                break;
            case LandTaskTypes.AgroEnemies:
                LandQuestAgroEnemies();
                break;
            case LandTaskTypes.VisitPoint:
                LandQuestVisitPoint(tasks[currentStep]);
                break;
            case LandTaskTypes.DefeatEnemies:
                // This step stays current until CheckForEnemies reports none left; only then does
                // the timed advance start.
                if (!CheckForEnemies() && !pauseBetweenWaves)
                {
                    pauseBetweenWaves = true;
                    StartCoroutine(WaitAfterWave());
                }
                break;
            case LandTaskTypes.BranchingToDifOptions:
                // Same as tasks[currentStep].options, read again through the full path.
                List<OptionsForTask> a = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions[Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save].options;
                LandQuestBranchingToDifOptions(a);
                break;
            case LandTaskTypes.AddItem:
                LandQuestAddItem(tasks[currentStep]);
                break;
            case LandTaskTypes.SpounEnemy:
                LandQuestSpounEnemy(tasks[currentStep]);
                break;
            case LandTaskTypes.HealPlayer:
                LandQuestHealPlayer(tasks[currentStep]);
                break;
            case LandTaskTypes.WaitTime:
                LandQuestWaitTime(tasks[currentStep]);
                break;

            case LandTaskTypes.ArenaWave:
                LandQuestArenaWave(tasks[currentStep]);
                break;

            case LandTaskTypes.ShowMultiChoiceWindow:
                LandQuestShowMultiChoiceWindow(tasks[currentStep]);
                break;
            case LandTaskTypes.KillEnemies:
                LandQuestKillEnemies();
                break;
            case LandTaskTypes.EndWave:
                ArenaEndWave(tasks[currentStep]);
                break;

        }
    }

    private IEnumerator WaitAfterWave()
    {
        // The points use waveNumber as it is at this moment, so a wave's value depends on this
        // coming before the EndWave step that raises the counter.
        yield return new WaitForSeconds(pauseDuration);
        AddPoints();

        LandQuestNextStep();
        pauseBetweenWaves = false;
    }

    protected void LandQuestShowMultiChoiceWindow(LandTaskCondition task)
    {
        // Called every frame while the step is current, so the open-window check keeps the dialog
        // from being shown again. boolParams enable each button, stringParams[0] is the text key,
        // and [2] and [4] are the button labels.
        if (!H_Message.singletone.IsOpened())
        {
            H_input.Show_Cursor();
            Cursor.lockState = CursorLockMode.None;
            Action firstButtonAction = (true == task.boolParams[0]) ? OnMultiChoiceFirstChoiceBtn : (Action)null;
            Action secondButtonAction = (true == task.boolParams[1]) ? OnMultiChoiceSecondChioceBtn : null;

            // {0} is the current total and {1} the total after the next wave: with waveNumber 4,
            // GetPointsForWave(5) = 15 × 200 = 3000.
            string message = TextModify(task.stringParams[0], new[] { PointsTotal.ToString(), GetPointsForWave(waveNumber+1).ToString() });

            H_Message.ShowMessageChoice(message, task.stringParams[2], task.stringParams[4], firstButtonAction, secondButtonAction);
        }
    }

    private string TextModify(string task, params string[] args)
    {
        // '#' becomes a line break and @{ … }@ becomes an orange color tag; string.Format then
        // fills {0}, {1}, so any other braces left in the localized text make it throw a
        // FormatException.
        string text = H_Localization.GetTextLang(task).Replace('#', '\n');
        // изменение цвета текста на оранжевый #FF7700FF
        text = text.Replace("@{", "<color=#FF7700FF>");
        text = text.Replace("}@", "</color>");
        if(args != null)
            text = string.Format(text, args);
        return text;
    }

    protected void LandQuestArenaWave(LandTaskCondition task)
    {
        LandQuestSpounForArena(task);
    }

    protected override void LandQuestNextStep(int step)
    {
        // Setting the index is how every step moves on; QuestsUpdate reads it on the next frame.
        Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save = step;
    }

    protected override void LandQuestNextStep()
    {
        // Moves to the current step's nextTask rather than index + 1, so a task list can jump or
        // loop.
        LandQuestNextStep(Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions[Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save].nextTask);
    }

    protected override void LandQuestAgroEnemies()
    {
        // Raises the radius set in Prepare from 2.42 to 3.42.
        Explore.AgrRadius = 3.42f;
        LandQuestNextStep();
    }

    protected override void LandQuestSpounEnemy(LandTaskCondition task)
    {
        EnemiesRankPrefabs enemyRankPrefabs = null;
        // Takes the first entry whose rank matches; if none matches, the step is skipped without
        // spawning.
        for (int i = 0; i < explore.EnemiesTypes.Count; ++i)
        {
            if (explore.EnemiesTypes[i].Rank == task.enemyRank)
            {
                enemyRankPrefabs = explore.EnemiesTypes[i];
                break;
            }
        }
        if (enemyRankPrefabs == null)
        {
            LandQuestNextStep();
            return;
        }

        int model = UnityEngine.Random.Range(0, enemyRankPrefabs.Prefabs.Count);
        // floatParams[0..2] give the spawn position; intParams give shots, block chance and fast
        // reload, where any nonzero value means true.
        GameObject enemy = GameObject.Instantiate(enemyRankPrefabs.Prefabs[model], new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2]), H_math.ZeroAngle) as GameObject;
        enemy.transform.LookAt(explore.Personague.position);
        Skeleton enemyInstance = enemy.GetComponent<Skeleton>();
        enemyInstance.Shoots = task.intParams[0];
        enemyInstance.BlockChance = task.intParams[1];
        enemyInstance.FastReload = (0 != task.intParams[2]) ? true : false;
        Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }
    protected override void OnMultiChoiceFirstChoiceBtn()
    {
        List<LandTaskCondition> tasks = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions;
        int_z currentStep = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save;
        // An empty stringParams[1] keeps the existing nextQuest. The step jumps to intParams[0],
        // the reward is paid, and the arena is left through the black screen.
        if (tasks[currentStep].stringParams[1] != string.Empty)
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.nextQuest = tasks[currentStep].stringParams[1];
        Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save = tasks[currentStep].intParams[0];
        GiveReward();
        GetRewardChoosen();
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }

    protected override void OnMultiChoiceSecondChioceBtn()
    {
        List<LandTaskCondition> tasks = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions;
        int_z currentStep = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save;
        // The second choice only sets nextQuest from stringParams[3] and jumps to intParams[1]; it
        // pays nothing and stays in the arena.
        if (tasks[currentStep].stringParams[3] != string.Empty)
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.nextQuest = tasks[currentStep].stringParams[3];
        Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save = tasks[currentStep].intParams[1];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void LandQuestSpounForArena(LandTaskCondition task)
    {
        // Spawns the whole wave at once, refreshes the enemy cache and advances in the same frame.
        LandQuestSpounWave(task);
        Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }

    private void LandQuestSpounWave(LandTaskCondition task)
    {
        // Budget example: wave 1 gives 9 points and wave 5 gives 25. Each pass draws a random type
        // that CanGetThisUnit allows for this wave and budget, subtracts its cost, and spawns it;
        // the loop ends once no type qualifies.
        int pointsForWave = waveNumber * 4 + 5;
        while (true)
        {
            List<int> enemyTypesToSpawn = LandQuestGetMaxUnitRang(pointsForWave);

            if (enemyTypesToSpawn.Count == 0)
                break;

            int randomType = UnityEngine.Random.Range(0, enemyTypesToSpawn.Count);

            EnemySettings enemyToSpawn = explore.ArenaEnemyList[enemyTypesToSpawn[randomType]];
            pointsForWave -= enemyToSpawn.CostPoints;

            // instantiation
            Vector3 position = arenaVariableStore.enemySpawnPoints[UnityEngine.Random.Range(0, arenaVariableStore.enemySpawnPoints.Count)].position;
            GameObject enemy = GameObject.Instantiate(enemyToSpawn.GetRandomModel(), position, H_math.ZeroAngle);
            enemy.transform.LookAt(explore.Personague.position);
            Skeleton enemyInstance = enemy.GetComponent<Skeleton>();
            // Crab models are shrunk to 80% of their prefab scale.
            if (enemyInstance.IsCrabe)
            {
                Vector3 localScale = enemy.transform.localScale;
                localScale *= 0.8f;
                enemy.transform.localScale = localScale;
            }

            // modifiers
            enemyInstance.DmgBuff = 1.0f + (waveNumber - 1.0f) / 100.0f;
            enemyInstance.HP = enemyToSpawn.HP + enemyToSpawn.HP * ((waveNumber - 1.0f) / 100.0f);
            enemyInstance.BlockChance = enemyToSpawn.BlockChance;
            enemyInstance.Shoots = enemyToSpawn.Shots;
            enemyInstance.FastReload = enemyToSpawn.FastReload;
        }
    }

    private List<int> LandQuestGetMaxUnitRang(int pointsForWave)
    {
        // Indices into ArenaEnemyList, which the spawn loop uses to look the entries up again.
        List<int> result = new List<int>();
        for (int idx = 0; idx < explore.ArenaEnemyList.Count; idx++)
        {
            if (explore.ArenaEnemyList[idx].CanGetThisUnit(waveNumber, pointsForWave))
            {
                result.Add(idx);
            }
        }


        return result;
    }

    private void ArenaEndWave(LandTaskCondition task)
    {
        // Raises the wave and its label, then heals through LandQuestHealPlayer with the same
        // task.
        waveNumber++;
        explore.ArenaTimeLeftText.text = waveNumber.ToString();
        LandQuestHealPlayer(task);
    }

    private void AddPoints()
    {
        // Wave 3 adds 600, giving 200 + 400 + 600 = 1200 after three waves.
        PointsTotal += waveNumber * incPointsPerWave;
        explore.ArenaPointsText.text = ExploreLandingArena.PointsTotal.ToString();
    }

    public static int GetPointsForWave(int wave)
    {
        // Triangular sum: wave 3 gives 3·4/2 × 200 = 1200; wave 0 gives 0.
        return (wave * (wave + 1) / 2) * incPointsPerWave;
    }

    public static int GetPoints()
    {
        List<LandTaskCondition> tasks = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions;
        int_z currentStep = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save;
        // On a ShowMessage step the exact running total is returned instead of the checkpoint
        // value.
        if (tasks[currentStep].type == LandTaskTypes.ShowMessage)
            return ExploreLandingArena.PointsTotal;

        int waveToUse = waveNumber;
        // A death means the current wave was not cleared.
        if (Explore.Singletone.PlayerDied) waveToUse--;

        // Rounds down to a checkpoint: dying on wave 7 gives 6, then 5, then 3000; dying on wave 5
        // gives 4, then 0, then 0.
        return ExploreLandingArena.GetPointsForWave(waveToUse - waveToUse % checkPointWaves);
    }
}
