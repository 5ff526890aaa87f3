/*
 * Plays each academy lesson through the UI with Act commands and checks its reward. Tests start in
 * Mother's Cape through InTheAcademy and pick a lesson with Take, which first marks every earlier
 * lesson's reward as taken. Each lesson window is answered with Accept, and the last one goes
 * through TakeTheReward. Combat lessons sail with SteerTo and Broadsides, which read the ship's
 * firing telegraphs. Waiting loops have bounds, so a stalled lesson fails at the next assert
 * instead of hanging.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SeaJobsTests;

// The academy's lessons (issue 15): each taken on Mother's Cape's board and played from its first step to its reward.
public class TutorialTests
{
    const string Window = "NEW_UI_aditional/UI_evnt_revard/";
    const string Team = "NEW_UI_aditional/Team_managment_new/";

    static NewEvent Lesson(int n)
    {
        // Single throws if the lesson ID is missing or appears twice.
        return Events.Singletone.NewEventsList.Single(e => e.ID == "t_quest_" + n);
    }

    // The lesson's step that makes its quest and keeps whether its reward was taken.
    static CMD Reward(int n)
    {
        // The first CreateQuestPrefab command of the lesson; its param_int_save is 0 once the
        // reward is taken, as TakeTheReward checks.
        return Lesson(n).SCR.First(c => c.type == AWE_global.CommandTypes.CreateQuestPrefab);
    }

    static SaveDataProfile Profile { get { return SavesManager.Profile; } }

    /// <summary>
    /// tovar is a position in the Tovars list, turned into that entry's _SysIndex before the hold,
    /// save index 0, is read.
    /// </summary>
    static int Count(int tovar) { return Profile.GetTowarCountUNIVERSAL(ConfigPanel.Singleton.TowarListLoad.Tovars[tovar]._SysIndex, 0); }

    // A new captain sails the map into Mother's Cape: the academy takes her in.
    void InTheAcademy()
    {
        OnTheMap();
        SailInto("Mothers_CAP");
    }

    // The board's lesson n, the earlier lessons' rewards taken (each opens the next).
    void Take(int n)
    {
        // Board entries count from zero: Take(3) zeroes the reward flags of lessons 1 and 2 and
        // clicks Quest2.
        for (int i = 1; i < n; i++) Reward(i).param_int_save.Set(0);
        Act("click NEW_UI_aditional/UI_conf/Quests", "click NEW_UI_aditional/UI_conf/UI_conf_qwest/QWEST_window/Quest" + (n - 1) + "/Take", "wait 5");
    }

    // The lesson's last window pays its reward and ends it.
    void TakeTheReward(int n, string text)
    {
        Assert.Contains("mainText: " + text, Screen());
        Act("click " + Window + "Accept", "wait 5");
        // After accepting, no quest object may remain, the lesson must be disabled and its reward
        // flag zero.
        Assert.Empty(Object.FindObjectsOfType<AbstractQuest>());
        Assert.Equal(0, Lesson(n).ENABLE.Get());
        Assert.Equal(0, Reward(n).param_int_save.Get());
    }

    static bool Aimed(Ship enemy)
    {
        Ship me = T_Core.MyShip;
        // && binds before ||, so either side counts when its telegraph is visible and its first
        // target is this enemy.
        return me.Telegraph_LEFT.GetVisiblity && me.Telegraph_LEFT.MyTargets[0] == enemy || me.Telegraph_RIGHT.GetVisiblity && me.Telegraph_RIGHT.MyTargets[0] == enemy;
    }

    /// <summary>
    /// Gives a compass-style angle in degrees, measured from +z toward +x: (1,0,0) gives 90 and
    /// (0,0,-1) gives 180.
    /// </summary>
    static float Bearing(Vector3 v) { return (float)System.Math.Atan2(v.x, v.z) * Mathf.Rad2Deg; }

    // The captain steers the ship (she sails stern first, as the game's model faces) towards that point.
    void SteerTo(Vector3 point)
    {
        Ship me = T_Core.MyShip;
        Vector3 d = point - me.transform.position;
        // Below a target speed of 0.4, W raises it, so the ship makes way while turning.
        if (me.Ship_TargetSpeed < 0.4f) Act("key W");
        // The bearing of −d is used because she sails stern first. A rotation of 10 against a
        // bearing of 40 gives a turn of 30, so D is held; within 5 degrees she just waits.
        float turn = Mathf.DeltaAngle(me.Ship_RotationCurr360, Bearing(-d));
        Act(Mathf.Abs(turn) < 5f ? "wait 5" : turn > 0f ? "hold D 5" : "hold A 5");
    }

    // The captain sails at the enemy, turns her broadside to it and fires each time the guns bear: once, or until she sinks.
    void Broadsides(Ship enemy, bool once)
    {
        // Runs at most 2000 rounds. With once set it returns after the first volley, so the final
        // assert only runs when sinking is asked for or the rounds run out.
        for (int i = 0; i < 2000 && !enemy.DEFEATED; i++)
        {
            Ship me = T_Core.MyShip;
            Vector3 d = enemy.transform.position - me.transform.position;
            d.y = 0f;
            if (Aimed(enemy))
            {
                // The shoot icon's parent is clicked, and the wait lets the volley land before the
                // next check.
                UserActions.Click(NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.gameObject);
                Act("wait 20");
                if (once) return;
            }
            else if (d.magnitude > me.Telegraph_LEFT.Radius * 0.7f)
                SteerTo(enemy.transform.position);
            else
            {
                // Inside 70% of the left telegraph's radius she slows and swings with D until
                // either side's forward lies within 10 degrees of the enemy's bearing.
                if (me.Ship_TargetSpeed > 0.1f) Act("key S");
                float abeam = Mathf.Min(Mathf.Abs(Mathf.DeltaAngle(Bearing(d), Bearing(me.Telegraph_LEFT.transform.forward))),
                    Mathf.Abs(Mathf.DeltaAngle(Bearing(d), Bearing(me.Telegraph_RIGHT.transform.forward))));
                Act(abeam < 10f ? "wait 5" : "hold D 2");
            }
        }
        Assert.True(enemy.DEFEATED);
    }

    [Fact]
    public void UnderSailTurnsTheShipSternToTheWindSetsSailAndSpeedsUpAtSeaAndOnTheMap()
    {
        InTheAcademy();
        int piastres = Profile.piastresAmount.Get();
        Take(1);
        Act("wait 100");
        Assert.Contains("mainText: The arrow by your ship shows where the wind blows.", Screen());
        Act("click " + Window + "Accept", "wait 2");
        Assert.Contains("TaskWindow/task_text: Turn the ship with <color=#EA8E3BFF>A</color> and <color=#EA8E3BFF>D</color>", Screen());

        Ship ship = T_Core.MyShip;
        // Makes at most 200 short turns toward the wind's bearing plus 180, putting the stern to
        // the wind, until the lesson's next window opens.
        for (int i = 0; i < 200 && !M_Event_ResultWin.singletone.MySelf.activeSelf; i++)
            Act(Mathf.DeltaAngle(ship.Ship_RotationCurr360, ship.GetWindDirection() + 180f) > 0f ? "hold D 2" : "hold A 2");
        Assert.Contains("Now set the sails and reach the", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NewControlling/SpeedToggle");
        for (int i = 0; i < 100 && !M_Event_ResultWin.singletone.MySelf.activeSelf; i++) Act("wait 20");
        Assert.Contains("Long passages go faster", Screen());
        Act("click " + Window + "Accept", "wait 2");
        // The speed-up note pauses the game; the speed-up button resumes it, as the following
        // assert shows.
        Assert.True(H_Core.Pause);

        Act("click NewControlling/MORALE_BAR_speed/UI_fight_victory_speedUP", "wait 2");
        Assert.False(H_Core.Pause);
        // Waits up to 100 × 20 for the lesson to bring up the map.
        for (int i = 0; i < 100 && !NewGlobalMap.MapShowed; i++) Act("wait 20");
        Act("wait 60");
        Assert.Contains("mainText: The speed-up works on the map too.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NewControlling/MORALE_BAR_speed/UI_fight_victory_speedUP", "wait 2");

        TakeTheReward(1, "Well sailed!");
        // The lesson pays 500 piastres.
        Assert.Equal(piastres + 500, Profile.piastresAmount.Get());
    }

    [Fact]
    public void TheCrewHiresInTheTavernMovesSailorsToTheirDecksHealsEquipsAnOfficerAndPromotesOne()
    {
        InTheAcademy();
        int veterans = TowarsOfRank5();
        Take(2);
        Act("click NEW_UI_aditional/UI_conf/Crew", "wait 2");
        Assert.Contains("mainText: A ship needs a crew. Swipe to the <color=#FF4400FF>tavern</color> to hire sailors.", Screen());
        Act("click " + Window + "Accept", "wait 2");
        Assert.Contains(": Swipe to the tavern\n", Screen());
        // A right-to-left drag swipes to the tavern; the reverse drag below comes back to the
        // ship.
        Act("drag 600 300 200 300", "wait 60"); // to the tavern
        Assert.Contains("mainText: Hire sailors in the tavern: <color=#EA8E3BFF>", Screen());
        Act("click " + Window + "Accept", "wait 2");
        // Hires until the next window opens or 20 tries pass; the crew must then stand at
        // __TeamMAX.
        for (int i = 0; i < 20 && !M_Event_ResultWin.singletone.MySelf.activeSelf; i++) Act("click " + Team + "TabernBG/hire_salag", "wait 2");
        Assert.Equal(ConfigPanel.__TeamMAX, Team_managment_new.cnt_summ);
        Act("click " + Window + "Accept", "wait 2");
        Act("drag 200 300 600 300", "wait 60"); // back to the ship
        Assert.Contains("\nPut <color=#EA8E3BFF>", Screen());
        Act("click " + Window + "Accept", "wait 2");
        // Two presses forward bring up the gun deck's note, and two presses back after it complete
        // the step.
        Act("click " + Team + "Boarding1_next", "click " + Team + "Boarding1_next", "wait 2");
        Assert.True(M_Event_ResultWin.singletone.MySelf.activeSelf); // the gun deck's note
        Act("click " + Window + "Accept", "wait 2", "click " + Team + "Boarding1_prev", "click " + Team + "Boarding1_prev", "wait 2");
        Assert.Contains("mainText: Good. A full gun deck reloads faster.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click " + Window + "Accept", "wait 2", "click " + Team + "HealButton", "wait 2");
        Assert.Contains("mainText: An officer makes the whole crew better.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click " + Team + "Officer_Parus_51", "wait 2",
            "click NEW_UI_aditional/UI_slot_predlog/Viewport/ItemsPredlog_LIST/ItemPredlog(Clone)", "wait 2", "click NEW_UI_aditional/FF_PANEL/FF_Equip", "wait 100");

        TakeTheReward(2, "Your crew is ready.");
        // The lesson promotes one sailor, so the rank-5 total grows by exactly one.
        Assert.Equal(veterans + 1, TowarsOfRank5());
    }

    static int TowarsOfRank5()
    {
        // Sums the three kinds of rank-5 sailors in the hold.
        return new[] { TowarListLoad.TEAM_rank_A5, TowarListLoad.TEAM_rank_P5, TowarListLoad.TEAM_rank_C5 }.Sum(t => Profile.GetTowarCountUNIVERSAL(t._SysIndex, 0));
    }

    [Fact]
    public void TradeBuysCannonballsAtTheMarketStoresThemAndSellsThemFromTheHold()
    {
        InTheAcademy();
        int piastres = Profile.piastresAmount.Get();
        Take(3);
        Act("click NEW_UI_aditional/UI_conf/Trade", "wait 2", "click NEW_UI_aditional/Trum_managment_new/Market/Market7", "wait 2");
        ClickTheFirstItem("10");
        // the counter's + and - move the amount and the price by one
        Act("click NEW_UI_aditional/FF_PANEL/FF_Progressbar/Inc");
        Assert.Equal("11", NEW_UI_aditional.singletne.FF_ProgressbarText.text);
        // The buy panel's fifth child's second child shows the count ahead of the price.
        Assert.EndsWith("x11=", NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(1).GetComponent<Text>().text);
        Act("click NEW_UI_aditional/FF_PANEL/FF_Progressbar/Dec");
        Assert.Equal("10", NEW_UI_aditional.singletne.FF_ProgressbarText.text);
        Act("click NEW_UI_aditional/FF_PANEL/FF_BuySimple", "wait 2");
        // Closing the item list moves the lesson on.
        ClickAroundTheItemList();
        Assert.Contains("can wait in the town's", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NEW_UI_aditional/Trum_managment_new/Hold7", "wait 2");
        ClickTheFirstItem("10");
        Act("click NEW_UI_aditional/FF_PANEL/FF_ToStorage", "wait 2");
        Assert.Contains("Now sell the goods at the", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NEW_UI_aditional/Trum_managment_new/Hold7", "wait 2");
        ClickTheFirstItem("1");
        Act("click NEW_UI_aditional/FF_PANEL/FF_Sell", "wait 2");
        ClickAroundTheItemList();

        TakeTheReward(3, "You know the market and the warehouse now.");
        // The lesson's net effect on the purse is +700.
        Assert.Equal(piastres + 700, Profile.piastresAmount.Get());
    }

    // The item list's first entry, and that many of it on the slider.
    void ClickTheFirstItem(string amount)
    {
        // Clicks the list's child at index 1, then sets the slider to the given amount.
        UserActions.Click(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(1).gameObject);
        Act("wait 2", "set NEW_UI_aditional/FF_PANEL/FF_Progressbar/FF_ProgressbarSlider " + amount, "wait 2");
    }

    [Fact]
    public void AmmunitionFiresGrapeshotAndChainShotThenTheCrewBoardsTheEnemyAndTakesHerAsATrophy()
    {
        InTheAcademy();
        int grapeshot = Count(28);
        Take(4);
        Act("wait 100");
        Assert.Contains("kills the enemy's crew. Pick it in the ammunition list.", Screen());
        Ship enemy = Ship.ShipsArray.Single(s => !s.is_Me);
        Assert.Null(Object.FindObjectOfType<TownDetector>()); // the town the captain sailed into is not in the lesson's sea
        Act("click " + Window + "Accept", "wait 100", "click NewControlling/Ammunition", "wait 2");
        // The lesson's ammunition list holds AmmoS02 first and AmmoK02 second.
        Assert.Equal("AmmoS02", AmmunitionIn(0));
        Act("click NewControlling/AmunList_group/Ammo0", "wait 2", "click " + Window + "Accept", "wait 2");
        Broadsides(enemy, true);
        Act("wait 150");
        Assert.Contains("tears the enemy's sails. Pick it now.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NewControlling/Ammunition", "wait 2");
        Assert.Equal("AmmoK02", AmmunitionIn(1));
        Act("click NewControlling/AmunList_group/Ammo1", "wait 2", "click " + Window + "Accept", "wait 2");
        Broadsides(enemy, true);
        Act("wait 150");
        Assert.Contains("Come alongside and board her!", Screen());
        Act("click " + Window + "Accept", "wait 2");

        // alongside her boarding side (lined up three lengths out first), the sails down until the grapples hold
        bool lined = false;
        // Takes at most 1500 steps until boarding starts.
        for (int i = 0; i < 1500 && !Explore.AbordageMode; i++)
        {
            // goal lies three units out from the boarding area, on the line from the enemy's
            // centre through that area.
            Vector3 side = enemy.BoardingArea1.transform.position, goal = side + (side - enemy.transform.position).normalized * 3f;
            Vector3 d = (lined ? side : goal) - T_Core.MyShip.transform.position;
            d.y = 0f;
            // lined latches once the goal is within 0.8; from then on she steers at the boarding
            // area itself and stops within 0.7 of it.
            lined |= d.magnitude < 0.8f;
            if (lined && d.magnitude < 0.7f)
                Act(T_Core.MyShip.Ship_TargetSpeed > 0.1f ? "key S" : "wait 5");
            else
                SteerTo(lined ? side : goal);
        }
        Assert.True(Explore.AbordageMode);
        for (int i = 0; i < 100 && !NewControlling.singletone.BoardingResult.activeSelf; i++) Act("wait 50");
        Act("click NewControlling/BoardingResult/Trophy_btn", "wait 150");
        Assert.Contains("The prize is yours. Leave the enemy ship.", Screen());

        // the captain walks off the deck through its exit
        Act("click " + Window + "Accept", "wait 5", "mouse 0 0");
        Transform captain = Explore.Singletone.Personague;
        Vector3 exit = Explore.Singletone.ExitAreaInited.transform.position;
        float mouseX = 0f;
        for (int i = 0; i < 1500 && Explore.AbordageMode; i++)
        {
            float turn = Mathf.DeltaAngle(captain.eulerAngles.y, Bearing(exit - captain.position));
            if (Mathf.Abs(turn) > 4f)
            {
                // The mouse position is absolute, so the offset accumulates: a 13-degree turn adds
                // 13 / 0.1625 = 80. Turns of 4 degrees or less are not corrected.
                mouseX += turn / 0.1625f;
                Act("mouse " + (int)mouseX + " 0", "wait 15");
            }
            Act("hold W 4");
        }
        Act("wait 300");

        TakeTheReward(4, "Good shooting!");
        Assert.Equal(grapeshot + 50, Count(28));
    }

    static string AmmunitionIn(int entry)
    {
        NewControlling helm = NewControlling.singletone;
        // The entry's value in Potencial_Amun_Index picks a profile product, whose value indexes
        // Tovars for the ID.
        return ConfigPanel.Singleton.TowarListLoad.Tovars[Profile.itemProduct[helm.Potencial_Amun_Index[entry]]]._ID;
    }

    [Fact]
    public void EquipmentPutsBetterCannonsInTheirSlotAndUpgradesThem()
    {
        InTheAcademy();
        int piastres = Profile.piastresAmount.Get();
        Take(5);
        Assert.Contains("PiastrOutputPC: 5000", Screen()); // the lesson's own purse
        Act("click NEW_UI_aditional/UI_conf/Equipment", "wait 2", "click NEW_UI_aditional/UI_conf_equip/Canon_36", "wait 2",
            "click NEW_UI_aditional/UI_slot_predlog/Viewport/ItemsPredlog_LIST/ItemPredlog(Clone)", "wait 2", "click NEW_UI_aditional/FF_PANEL/FF_Equip", "wait 2");
        ClickAroundTheItemList();
        Assert.Contains("Equip them and upgrade them.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NEW_UI_aditional/UI_conf_equip/Canon_38", "wait 2",
            "click NEW_UI_aditional/UI_slot_predlog/Viewport/ItemsPredlog_LIST/ItemPredlog(Clone)", "wait 2", "click NEW_UI_aditional/FF_PANEL/FF_Equip", "wait 2");
        ClickAroundTheItemList();

        TakeTheReward(5, "Your ship is better armed now.");
        // The lesson pays 1000 piastres.
        Assert.Equal(piastres + 1000, Profile.piastresAmount.Get());
    }

    // The space around the item list shuts it.
    void ClickAroundTheItemList()
    {
        // The path contains spaces, so it is quoted for Act.
        Act("click \"NEW_UI_aditional/UI_slot_predlog/COSE UNCLICK PC/Close\"", "wait 3");
    }

    [Fact]
    public void FactionFavoursWaitForAPirateTownWhoseBoardGivesTheBrethrensFavour()
    {
        InTheAcademy();
        int piastres = Profile.piastresAmount.Get();
        Take(6);
        Act("wait 30");
        Assert.Empty(Object.FindObjectsOfType<AbstractQuest>()); // the academy's board has no faction favours
        Act("click ConfigPanel/BackBtn/BackBtn0", "wait 2", "click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60");
        SailInto("Black_Cove");
        Act("wait 5", "click NEW_UI_aditional/UI_conf/Quests", "wait 2");
        Assert.Contains("Fraction_spec_panel/Service0/Text: Favour", Screen()); // the pirates' favour, and only it
        Act("click NEW_UI_aditional/UI_conf/UI_conf_qwest/QWEST_window/Fraction_spec_panel/Service0", "wait 5");

        TakeTheReward(6, "Factions help those who serve them.");
        Assert.Equal(piastres + 500, Profile.piastresAmount.Get());
    }

    [Fact]
    public void TheSpyglassFindsTheEnemysWeakSpotsThenHerCrewSinksHer()
    {
        InTheAcademy();
        int spyglasses = Count(38);
        Take(7);
        Act("wait 100");
        Assert.Contains("to find her weak spots.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NewControlling/BTTN_ZOOM", "wait 2");
        Ship enemy = Ship.ShipsArray.Single(s => !s.is_Me);
        // right click: the spyglass follows the mouse onto the enemy
        Act("mouse 640 360", "press 1", "wait 2");
        Assert.True(H_input.MouseMoveCam_ON);
        // Moves the mouse left 5 pixels a step from the centre, at most 128 steps, until the
        // camera's Rot_Z is within 5 degrees of the enemy's bearing.
        for (int x = 640; x > 0 && Mathf.Abs(Mathf.DeltaAngle(H_camera.CurCamera.Rot_Z, Bearing(enemy.transform.position - T_Core.MyShip.transform.position))) > 5f; x -= 5)
            Act("mouse " + x + " 360", "wait 2");
        // Waits until the spyglass has found the enemy's weak spots.
        for (int i = 0; i < 100 && !enemy.Spoted_weak_areas; i++) Act("wait 20");
        Act("press 1", "wait 2");
        Assert.Contains("The weak spots are marked.", Screen());
        Act("click " + Window + "Accept", "wait 2");
        Broadsides(enemy, false);
        for (int i = 0; i < 50 && !M_Event_ResultWin.singletone.MySelf.activeSelf; i++) Act("wait 20");

        TakeTheReward(7, "A good spyglass shows every weak spot.");
        Assert.Equal(spyglasses + 1, Count(38));
    }

    [Fact]
    public void TheArtefactSinksOneEnemyAndAfterItsRechargeTheTwoMore()
    {
        OnTheMap(); // hours of sailing before the lesson, as between the lessons before it
        SailInto("Black_Cove");
        Act("click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60");
        SailInto("Mothers_CAP");
        int artefacts = Count(35);
        Take(8);
        Act("wait 100");
        Assert.Contains("Use the <color=#FF4400FF>artefact</color> on the enemy.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NewControlling/Artefact_ICON0", "wait 200");
        Assert.Contains("An artefact needs time to gather its energy again.", Screen());
        Act("click " + Window + "Accept", "wait 200", "click " + Window + "Accept", "wait 2");
        // Runs at most 100 rounds, firing the artefact whenever its icon is interactable and
        // waiting otherwise, until no other ship is left undefeated.
        for (int i = 0; i < 100 && Ship.ShipsArray.Any(s => !s.is_Me && !s.DEFEATED); i++)
            Act(NewControlling.singletone.Artefact_ICON[0].interactable ? "click NewControlling/Artefact_ICON0" : "wait 50");
        Act("wait 300");

        TakeTheReward(8, "Artefacts can turn a battle.");
        Assert.Equal(artefacts + 1, Count(35));
    }

    // In the item list, the n-th entry: the lesson's goods.
    void ClickTheLessonsGoods(int n)
    {
        // The slider at 10 takes ten of the chosen goods.
        Act("click NEW_UI_aditional/UI_slot_predlog/Viewport/ItemsPredlog_LIST/ItemPredlog(Clone)#" + n, "wait 2",
            "set NEW_UI_aditional/FF_PANEL/FF_Progressbar/FF_ProgressbarSlider 10");
    }

    [Fact]
    public void TradeOffersBuyTheGoodsCheapInOneTownAndSellThemDearInAnother()
    {
        InTheAcademy();
        int piastres = Profile.piastresAmount.Get();
        Take(9);
        Act("wait 100");
        Assert.Contains("sells goods <color=#FF4400>cheap</color>", Screen());
        Act("click " + Window + "Accept", "wait 30");
        SailInto("Black_Cove"); // 10% under the price
        Act("click NEW_UI_aditional/UI_conf/Trade", "wait 2", "click NEW_UI_aditional/Trum_managment_new/Market/Market0", "wait 3");
        ClickTheLessonsGoods(6);
        Act("click NEW_UI_aditional/FF_PANEL/FF_BuySimple", "wait 100");
        Assert.Contains("pays <color=#FF4400>well</color> for those goods.", Screen());

        Act("click " + Window + "Accept", "wait 200");
        SailInto("Sandy_Bay"); // 15% over
        // The Trade click is repeated once if the trade window is not yet active.
        for (int i = 0; i < 2 && !Trum_managment_new.singletone.gameObject.activeInHierarchy; i++) Act("click NEW_UI_aditional/UI_conf/Trade", "wait 2");
        Act("click NEW_UI_aditional/Trum_managment_new/Hold0", "wait 3");
        ClickTheLessonsGoods(4);
        Act("click NEW_UI_aditional/FF_PANEL/FF_Sell", "wait 10");

        TakeTheReward(9, "Buy cheap, sell dear");
        // Ten goods are bought for 450 (45 each) and sold for 480 (48 each), and the lesson adds
        // its 1000.
        Assert.Equal(piastres - 450 + 480 + 1000, Profile.piastresAmount.Get());
    }

    [Fact]
    public void CaptainsSkillsLearnsTheChosenSkillAndUnlocksTheTutorAchievement()
    {
        InTheAcademy();
        int reward = Count(50);
        Take(10);
        Act("click NEW_UI_aditional/UI_conf/Captain", "wait 2");
        Assert.Contains("mainText: Experience gives you skill points.", Screen());
        Act("click " + Window + "Accept", "wait 2", "click NEW_UI_aditional/UI_conf/UI_conf_skill/Skills/ButtonsPos5", "wait 2",
            "click NEW_UI_aditional/UI_conf/UI_conf_skill/Skills/LearnBtn(Clone)", "wait 5");
        // Learning the chosen skill here unlocks the Tutor achievement.
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor));

        TakeTheReward(10, "A skilled captain is worth a dozen guns.");
        Assert.Equal(reward + 1, Count(50));
    }
}
