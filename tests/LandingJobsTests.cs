/*
 * Drives boarding, landings and the fights on foot through the same scripted input as the other
 * job tests: helpers set the ship at sea, bring an enemy alongside, or force the treasure event's
 * landing with a seeded mission, and each test then reads the game's singletons and the saved
 * files to check the result. WalkTo and Turn steer the captain by turning toward a point with the
 * mouse and holding W. The mouse position they send builds up in the static mouseX, so every
 * helper that starts a scene sets it back to zero first. The DLC sea test also reads the save file
 * it leaves behind.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static SeaJobsTests;
using Object = UnityEngine.Object;

// Boarding and landings, as the player plays them through the start: the deck fight after a boarding, the captain and
// pistol choice, fighting on foot, the land missions, and dying there.
public class LandingJobsTests
{
    // a captain past the first start, at sea
    static void AtSea()
    {
        SeaJobsTests.AtSea();
        // The mouse commands send the absolute value of mouseX, so a value left over from an
        // earlier test would otherwise turn the new captain at the start.
        mouseX = 0f;
    }

    // an enemy brigantine comes close alongside with her sails down: the boarding timer fills, the grapples hold, the crews
    // meet on the decks (a captain and a pistol in the hold first, if asked)
    static Ship Board(bool pistol = false)
    {
        AtSea();
        if (pistol)
        {
            // Adds one of the item at system index 356, the same index the Mothers' Cape purchase
            // is counted by further down, together with the pistol found by its ID.
            SavesManager.Profile.AddTovarUNIVERSAL(356, 1);
            SavesManager.Profile.AddTovarUNIVERSAL(ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == "Pistol01")._SysIndex, 1);
        }
        // A point 0.9 units along the player ship's local x axis, so the enemy appears beside her
        // and not ahead or behind.
        Vector3 at = T_Core.MyShip.transform.TransformPoint(0.9f, 0f, 0f);
        // the brigantine of the map's first fight
        string brigantine = Events.Singletone.NewEventsList.First(e => e.ID == "Fight_1").SCR[0].param_ship_ids[1];
        // Takes the brigantine's ID from the second ship listed in the first step of the Fight_1
        // event, so the test fights whatever ship that fight uses.
        ShipParams pirate = ShipListLoader.SingletoneEnemy.ShipParams.First(s => s.ID == brigantine);
        // The enemy is spawned at that point, on the player ship's current heading, so the two
        // hulls lie parallel.
        Ship enemy = T_Core.MySelf.InitShipAsPlayer(pirate, 0, 100, at.x, at.z, T_Core.MyShip.Ship_RotationCurr360, false, true, 0f, false);
        // Her sails are cut to a tenth of their maximum, which lets the boarding start.
        enemy.parus_HP.Set(enemy.Max_HP_parus.Get() / 10);
        // Waits at most 200 × 5 frames for boarding mode; the enemy is returned even if it never
        // starts, and the caller's asserts catch that.
        for (int i = 0; i < 200 && !Explore.AbordageMode; i++) Act("wait 5");
        return enemy;
    }

    // the treasure event's landing (Treasure_1, its location reached as MicroEvent reports it), on the mission the
    // seed picks when the landing logic starts; from a new game at sea unless the ship is already there
    static NewEvent LandForTreasure(int seed, bool pistol = false, bool alreadyAtSea = false)
    {
        if (!alreadyAtSea) AtSea();
        if (pistol) SavesManager.Profile.AddTovarUNIVERSAL(ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == "Pistol01")._SysIndex, 1);
        NewEvent treasure = Events.Singletone.NewEventsList.First(e => e.ID == "Treasure_1");
        // Answers the event forward, so re-enabling its point below leads straight to the landing.
        treasure.Answer_FORVARD = true;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(treasure, true);
        // Waits up to 100 frames for the landing's LandingTotemLogic object to exist before
        // seeding.
        for (int i = 0; i < 100 && GameObject.Find("LandingTotemLogic") == null; i++) Act("wait 1");
        // The seed is set after the landing scene is there but before the 60 frames in which its
        // logic picks the mission, so each seed gives a fixed mission: 4 gives level 3, 3 gives 7,
        // 2 gives 1, 6 gives 2 and 7 gives 8, as the tests below assert.
        Random.InitState(seed);
        Act("wait 60");
        return treasure;
    }

    // on the DLC's sea (map 3, as a quest's LoadMap step brings the ship there) the ship sails from the map to that cell
    // beside an island, then at sea runs onto the island's landing: the captain steps ashore
    internal static void AshoreOnTheDlcSea(float x, float y)
    {
        OnTheMap();
        MapLoader.singletone.LOAD_MAP(3);
        Act("wait 5");
        // The target is given in grid cells and turned into world coordinates before the tap.
        TapOnTheMap(NewGlobalMap.GridToWrldX(x), NewGlobalMap.GridToWrldY(y));
        Act("wait 50");
        // The first waypoint marker stays active while the route is being sailed; this waits up to
        // 100 × 50 frames for it to go.
        for (int i = 0; i < 100 && NewGlobalMap.singletone.WayPoints[0].gameObject.activeSelf; i++) Act("wait 50");
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        // Waits up to 400 frames for the switch to the island to finish loading.
        for (int i = 0; i < 400 && !Explore.ExploreMode; i++) Act("wait 1");
        Act("wait 60");
        mouseX = 0f;
    }

    // the captain turns to a place with the mouse and runs there
    static float mouseX;

    internal static bool WalkTo(float x, float z)
    {
        Transform me = Explore.Singletone.Personague;
        // Gives up after 1500 steps, or as soon as exploration ends, for example when the captain
        // reaches the boats or dies; either way it returns false.
        for (int i = 0; i < 1500 && Explore.ExploreMode; i++)
        {
            float dx = x - me.position.x, dz = z - me.position.z;
            // Arrival means being within 0.02 units, since the squared distance is compared with
            // 0.0004; at dx = dz = 0.01 the sum is 0.0002, which counts as arrived.
            if (dx * dx + dz * dz < 0.0004f) return true;
            // Turns only when the heading is more than 4 degrees off, then runs forward for 4
            // frames, so the path bends as the captain closes in.
            Turn(x, z, 4f);
            Act("hold W 4");
        }
        return false;
    }

    static void Turn(float x, float z, float within)
    {
        Transform me = Explore.Singletone.Personague;
        // Atan2 takes the x difference first, which gives the bearing from the +z axis toward +x,
        // the same convention as the transform's yaw; DeltaAngle then gives the signed turn in the
        // range −180 to 180.
        float turn = Mathf.DeltaAngle(me.eulerAngles.y, (float)System.Math.Atan2(x - me.position.x, z - me.position.z) * Mathf.Rad2Deg);
        if (Mathf.Abs(turn) > within)
        {
            // Each mouse unit turns the captain 0.1625 degrees, so a turn of 13 degrees adds 80
            // units; the sum is kept because the command sets a position and does not move the
            // mouse by an offset.
            mouseX += turn / 0.1625f;
            Act("mouse " + (int)mouseX + " 0", "wait 15");
        }
    }

    // the captain walks up to the gates of the treasure: a mission won opens them
    static bool GatesOpen()
    {
        // The fixed point stands just in front of the treasure gates; when a mission is won,
        // reaching it opens them.
        WalkTo(-0.12f, 4.05f);
        Act("wait 30");
        return GameObject.Find("MainGateFnd").GetComponent<Gates>().Opened;
    }

    static Skeleton[] Crew(bool allies)
    {
        // Only live fighters of one side are counted; null entries are skipped because a destroyed
        // fighter can still sit in the list.
        return Explore.AllEnemOrAllay.Where(s => s != null && s.Allay == allies && s.HP > 0f).ToArray();
    }

    [Fact]
    public void BoardingFightsOnTheJoinedDecksAndVictoryGivesTheTrophyShip()
    {
        Ship enemy = Board();
        Assert.True(Explore.AbordageMode);
        Assert.Equal(enemy, T_Core.MyShip.UnderAbordage);
        Assert.True(enemy.BoardedOnce);
        // Each of our spawn points gets one sailor, and the enemy side has one fighter more than
        // her spawn points.
        Assert.Equal(T_Core.MyShip.CrewSpounPoints.childCount, Crew(true).Length);
        Assert.Equal(enemy.CrewSpounPoints.childCount + 1, Crew(false).Length);
        float forces = Explore.Singletone.ForcesSlider.value;
        float enemyHP = Crew(false).Sum(s => s.HP);

        // After 500 frames of fighting, the enemy crew's total HP must have fallen and the forces
        // bar must have moved.
        Act("wait 500");
        Assert.True(Crew(false).Sum(s => s.HP) < enemyHP);
        Assert.NotEqual(forces, Explore.Singletone.ForcesSlider.value);

        // the last blows
        foreach (Skeleton foe in Crew(false)) foe.DamageIt(500f, true, false, Explore.Singletone.Personague);
        Assert.True(NewControlling.singletone.BoardingResult.activeSelf);
        int ships = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.SHIP);
        Act("click NewControlling/BoardingResult/Trophy_btn");
        Assert.Equal(ships + 1, SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.SHIP));
        Assert.Equal(1, SavesManager.Profile.GetTowarCountUNIVERSAL("ShipBrigantine", 0));
        // Walking into the exit area ends the boarding and hands the camera back to the main
        // camera.
        Vector3 exit = Explore.Singletone.ExitAreaInited.transform.position;
        WalkTo(exit.x, exit.z);
        Act("wait 60");
        Assert.False(Explore.AbordageMode);
        Assert.Equal("H_Camera_Main", H_camera.CurCamera.name);
        Assert.Equal(0, enemy.team_HP.Get());
    }

    // the decks' walls go round both decks, whichever reaches further to the left
    [Fact]
    public void TheJoinedDecksOutlineStartsFromTheDeckThatReachesFurthestLeft()
    {
        // The deck is the unit square, and the other rectangle runs from x −0.5 to 0.5 and z 0.25
        // to 0.75, so it crosses the deck's left edge.
        PolygonCollider deck = new GameObject("Deck").AddComponent<PolygonCollider>();
        deck.SetPoints(new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f), new Vector3(1f, 0f, 0f) });
        Vector3[] other = { new Vector3(-0.5f, 0f, 0.25f), new Vector3(-0.5f, 0f, 0.75f), new Vector3(0.5f, 0f, 0.75f), new Vector3(0.5f, 0f, 0.25f) };
        Vector3[] outline = deck.FindPolygonUnion(other).ToArray();
        // The union keeps the six corners that lie outside the other shape and adds the two
        // crossings at x = 0. It starts from (−0.5, 0.75), the leftmost corner, and goes
        // clockwise; the rectangle's right corners at x = 0.5 fall inside the square and are
        // dropped.
        Assert.Equal(new[] { new Vector3(-0.5f, 0f, 0.75f), new Vector3(0f, 0f, 0.75f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f),
            new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0.25f), new Vector3(-0.5f, 0f, 0.25f) }, outline);
    }

    [Fact]
    public void TheGamePausesUntilTheCaptainAndAPistolAreChosen()
    {
        // With a captain and a pistol in the hold, the boarding waits for both choices before the
        // game goes on.
        Board(true);
        Assert.True(H_Core.Pause);
        // The pistol panel stays hidden until a captain is chosen; picking one does not unpause
        // the game yet.
        Assert.False(Explore.Singletone.UI_PistolsPanel.gameObject.activeSelf);

        Act("click Explore/UI_Land/SwitchPers/Woman_btn");
        Assert.True(Explore.Singletone.WOMAN_PERS);
        Assert.True(H_Core.Pause);
        Act("wait 1");
        GameObject tile = Explore.Singletone.UI_PistolsPanel.GetChild(0).gameObject;
        // The tile shows the pistol's base damage of 15 followed by the reload value from
        // ConfigPanel.
        Assert.Equal("15 + " + ConfigPanel.__AbordReload, tile.transform.Find("Damage").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Damage", tile.transform.Find("pistol_damage").GetComponent<UnityEngine.UI.Text>().text);

        // Picking the pistol is the last choice, so only now does the pause end and the shoot
        // button appear.
        Act("click Explore/UI_Land/UI_PistolsPanel/" + tile.name);
        Assert.False(H_Core.Pause);
        Assert.True(Explore.Singletone.UI_Shoot.gameObject.activeSelf);
        Assert.True(Explore.Singletone.PersWoman.gameObject.activeSelf);
        Assert.False(Explore.Singletone.PersMen.gameObject.activeSelf);
    }

    // Mother's Cape's market sells the second captain: the captain who buys her there is offered her on his next landing
    [Fact]
    public void TheSecondCaptainBoughtInMothersCapeIsOfferedOnTheNextLandingAndTakesOver()
    {
        OnTheMap();
        SailInto("Mothers_CAP");
        // Opens the market from the town's trade menu before selecting the item to buy.
        Act("click NEW_UI_aditional/UI_conf/Trade", "wait 2", "click NEW_UI_aditional/Trum_managment_new/Market", "wait 2");
        TradeTests.Select("Second_captain");
        int piastres = SavesManager.Profile.piastresAmount.Get();
        Act("click NEW_UI_aditional/UI_Hold/SellWindow/SellOnePanel/SellOneBTN", "click NEW_UI_aditional/UI_Hold/Close");
        // One purchase costs 500 piastres and puts one item at index 356 in the hold.
        Assert.Equal(1, SavesManager.Profile.GetTowarCountUNIVERSAL(356));
        Assert.Equal(piastres - 500, SavesManager.Profile.piastresAmount.Get());

        // alreadyAtSea keeps the profile with the purchase, because AtSea would set up a new
        // captain at sea without it.
        LandForTreasure(4, alreadyAtSea: true);
        Act("click Explore/UI_Land/SwitchPers/Woman_btn", "wait 2");
        Assert.True(Explore.Singletone.WOMAN_PERS);
        Assert.True(Explore.Singletone.PersWoman.gameObject.activeSelf);
        Assert.False(H_Core.Pause);
    }

    [Fact]
    public void TheTreasureLandingOpensItsGatesToTheTreasureAndTheEventMovesOn()
    {
        NewEvent treasure = LandForTreasure(4);
        // Seed 4 gives level 3, the gates mission, with its task title shown.
        Assert.Equal(3, Explore.Level_Type);
        Assert.Equal("Open gates", Explore.Singletone.LandQwestTitle.text);
        Assert.False(H_Core.Pause);

        Assert.True(GatesOpen());
        // A point just past the gates at z 4.05; walking through the open gates to it ends the
        // landing and moves the event on to step 2.
        WalkTo(-0.12f, 4.283f);
        Act("wait 60");
        Assert.False(Explore.ExploreMode);
        Assert.Equal(2, treasure.EXE.Get());
        Assert.Equal("You passed the traps and found the treasure.", M_Event_ResultWin.singletone.mainText.text);
    }

    // a mission won by fighting: five waves on the village (level 7)
    [Fact]
    public void AMissionWonByFightingOpensTheGates()
    {
        LandForTreasure(3);
        Assert.Equal(7, Explore.Level_Type);
        // Up to 10 rounds: every live enemy is killed and 40 frames pass for the next wave, until
        // the mission reports a winner.
        for (int i = 0; i < 10 && !Explore.Singletone.Winner; i++)
        {
            foreach (Skeleton foe in Crew(false)) foe.DamageIt(5000f, true, false, Explore.Singletone.Personague);
            Act("wait 40");
        }
        Assert.True(GatesOpen());
    }

    [Fact]
    public void OnTheKeysMissionEachChestHoldsAKeyAndTheThirdOpensTheGates()
    {
        LandForTreasure(2);
        Assert.Equal(1, Explore.Level_Type);
        // Visits every chest in the scene and gives each one 200 frames to open before the keys
        // are counted.
        foreach (ChestOpening chest in Object.FindObjectsOfType<ChestOpening>())
        {
            WalkTo(chest.OpenArea.position.x, chest.OpenArea.position.z);
            Act("wait 200");
        }
        Assert.Equal(3, Explore.LandQwestKeys);
        Assert.True(GatesOpen());
    }

    [Fact]
    public void OnThePowderMissionShotBarrelsLightTheTrailsAndTheFiveBurnedOpenTheGates()
    {
        // The pistol is needed here because the barrels are set off by shooting.
        LandForTreasure(6, true);
        Assert.Equal(2, Explore.Level_Type);
        // Picks the first pistol tile, which also ends the choice pause.
        Act("click Explore/UI_Land/UI_PistolsPanel/" + Explore.Singletone.UI_PistolsPanel.GetChild(0).name);
        // Clears the enemies first so they cannot get in the way of the shots.
        foreach (Skeleton foe in Crew(false)) foe.DamageIt(500f, true, false, Explore.Singletone.Personague);
        // each trail starts by a barrel: the captain aims at it from a few steps and fires
        foreach (FireTrail start in Object.FindObjectsOfType<FireTrail>().Where(f => !f.Trail))
        {
            // The barrel is taken to be 0.05 units in −z from the start piece.
            Vector3 barrel = start.transform.position - new Vector3(0f, 0f, 0.05f);
            // Coming in from 0.3 and then 0.15 units in −z leaves the captain facing +z, toward
            // the barrel, at a fixed distance.
            WalkTo(barrel.x, barrel.z - 0.3f);
            WalkTo(barrel.x, barrel.z - 0.15f);
            // Five fine turns, each made only when the aim is more than 1 degree off, before the
            // right mouse button is held and the fire is given 100 frames to spread.
            for (int i = 0; i < 5; i++) Turn(barrel.x, barrel.z, 1f);
            Act("hold Mouse1 30", "wait 100");
        }
        // The mission counts only the final pieces, and all five must have burned.
        Assert.Equal(5, Object.FindObjectsOfType<FireTrail>().Count(f => f.Final && f.Burned));
        Assert.True(GatesOpen());
    }

    [Fact]
    public void OnTheFortMissionTheShipsVolleysBringTheFortDownWhileTheCaptainRunsFromItsGuns()
    {
        LandForTreasure(7);
        Assert.Equal(8, Explore.Level_Type);
        // the fort fires where the captain stands: he runs round, calling a volley on the fort whenever the guns are loaded
        WalkTo(-0.3f, 1.1f);
        for (int i = 0; i < 3000 && Explore.LandFortHP > 0; i++)
        {
            // 29 mouse units turn the captain about 4.7 degrees a step (29 × 0.1625), so holding W
            // runs him round in a circle while Space calls the ship's volley whenever the guns are
            // loaded.
            mouseX += 29f;
            Act("mouse " + (int)mouseX + " 0", "hold W 4", "key Space");
        }
        // Exploration is still on, so the captain lived through the fort's fire.
        Assert.True(Explore.ExploreMode);
        Assert.True(GatesOpen());
    }

    [Fact]
    public void TotemsBrokenTogetherGiveTheirPowerForTheVoyage()
    {
        LandForTreasure(4);
        // each totem calls up three skeletons at a third of its bar; one broken far ahead of the other loses the power
        foreach ((string totem, float bar) in new[] { ("Totem1", 8f), ("Totem2", 15f), ("Totem1", 22f), ("Totem2", 22f) })
        {
            Vector3 at = GameObject.Find(totem).transform.position;
            WalkTo(at.x, at.z);
            // Totem1 fills the left bar and Totem2 the right one.
            UnityEngine.UI.Slider charge = totem == "Totem1" ? Explore.Singletone.TotemL : Explore.Singletone.TotemR;
            for (int i = 0; i < 1000 && charge.value < bar; i++)
            {
                Act("wait 1");
                // The skeletons the totems call up are killed every frame so the captain stays at
                // the totem while it charges.
                foreach (Skeleton foe in Crew(false)) foe.DamageIt(500f, true, false, Explore.Singletone.Personague);
            }
        }
        // The power index comes from the landing logic, so the test does not depend on which power
        // was drawn.
        int power = Explore.Singletone.AwaitTotEnergy;
        Assert.Equal(140, SavesManager.Profile.totemBuffs[power].Get());
        // its icon tells what the power does
        Act("click ConfigPanel/TotBuf0");
        Assert.StartsWith("Totem's blessing", H_Message.singletone.MessageText.text);
        // The message is exactly the localized text for that power.
        Assert.Equal(H_Localization.GetTextLang("Buf_" + power), H_Message.singletone.MessageText.text);
        Act("click H_Message/windowBody/Btns0");
        // back at the boats, the totem's window tells of its power
        Vector3 boats = GameObject.Find("EscapeLand").transform.position;
        WalkTo(boats.x, boats.z);
        Act("wait 100");
        Assert.False(Explore.ExploreMode);
        Assert.Equal("The totem's power", M_Event_ResultWin.singletone.EventTitle.text);
        Assert.StartsWith("The totem accepts your offering.", M_Event_ResultWin.singletone.mainText.text);
    }

    [Fact]
    public void TheCaptainWhoWalksBackToTheBoatsUnarmedLeavesTheTreasureForLater()
    {
        NewEvent treasure = LandForTreasure(4);
        // Running back to the boats without having opened the gates ends the landing while the
        // event stays at step 1.
        Act("hold S 40", "wait 10");
        Assert.False(Explore.ExploreMode);
        Assert.Equal(1, treasure.EXE.Get());
    }

    [Fact]
    public void OnFootTheCaptainRunsCallsTheShipsVolleyAndCutsASkeleton()
    {
        LandForTreasure(4);
        Transform me = Explore.Singletone.Personague;
        Vector3 start = me.position;
        Act("hold W 25");
        // 25 frames of running must cover more than 0.08 units.
        Assert.True((me.position - start).magnitude > 0.08f);

        Act("key Space", "wait 2");
        // Calling the volley empties the reload bar at once, and a LandShoot object appears.
        Assert.True(Explore.Singletone.CanonsReload.fillAmount < 0.1f);
        Assert.NotNull(Object.FindObjectOfType<LandShoot>());

        // Targets the nearest live enemy.
        Skeleton foe = Crew(false).OrderBy(f => (f.transform.position - me.position).sqrMagnitude).First();
        for (int i = 0; i < 30 && foe.HP >= 100f; i++)
        {
            WalkTo(foe.transform.position.x, foe.transform.position.z);
            // Key 0 selects the weapon and strikes; up to 30 tries, until the skeleton's HP falls
            // below 100.
            Act("press 0", "wait 60");
        }
        Assert.True(Explore.Singletone.Weapon);
        Assert.True(foe.HP < 100f);
    }

    [Fact]
    public void ACaptainKilledOnLandWakesOnTheMapAndTheGameIsSaved()
    {
        LandForTreasure(4);
        // There must be exactly one profile file under the persistent data folder.
        string profile = Directory.GetFiles(Application.persistentDataPath, "profile.tsf", SearchOption.AllDirectories).Single();
        // Setting its write time an hour back means only a new save can make it recent again.
        File.SetLastWriteTimeUtc(profile, System.DateTime.UtcNow.AddHours(-1));
        Explore.Singletone.DamagePlayer(500f, true);
        Act("wait 250");
        // A write time within the last minute shows that the game saved after the death.
        Assert.True(File.GetLastWriteTimeUtc(profile) > System.DateTime.UtcNow.AddMinutes(-1));
        Assert.False(Explore.ExploreMode);
        Assert.True(NewGlobalMap.MapShowed);
        // The land scene must be unloaded, not only hidden.
        Assert.Null(Explore.Singletone.mainlandScene);
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("LOCATION_LAND").isLoaded);
    }

    [Fact]
    public void AQuestLandingRunsItsTasksAndTheEventMovesOnWhenTheCaptainSailsAway()
    {
        AtSea();
        NewEvent quest = Events.Singletone.NewEventsList.First(e => e.ID == "Frac_2_1");
        // The item at list position 310 is turned into its system index, and its count is read
        // before the landing.
        int map = ConfigPanel.Singleton.TowarListLoad.Tovars[310]._SysIndex;
        int maps = SavesManager.Profile.GetTowarCountUNIVERSAL(map);
        // Forces the quest onto its step 2 before the point is re-enabled, so the landing step
        // runs at once.
        quest.ENABLE.Set(1);
        quest.EXE.Set(2);
        quest.Answer_FORVARD = true;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(quest, true);
        Act("wait 80");
        // The landing step is read now because EXE moves on after the captain leaves.
        CMD landing = quest.SCR[quest.EXE.Get()];
        Assert.True(Explore.ExploreMode);
        Assert.Equal("The smugglers' fire is still warm. Weapons ready!", H_Message.singletone.MessageText.text);

        Act("key Return", "wait 5");
        Assert.Equal(2, Crew(false).Length);
        foreach (Skeleton smuggler in Crew(false)) smuggler.DamageIt(500f, true, false, Explore.Singletone.Personague);
        Act("wait 10");
        Assert.Equal("Among the smugglers' things lies a piece of an old map. Back to the boat!", H_Message.singletone.MessageText.text);
        Assert.Equal(maps + 1, SavesManager.Profile.GetTowarCountUNIVERSAL(map));

        Act("key Return", "wait 5", "hold S 30", "wait 10");
        Assert.False(Explore.ExploreMode);
        // Sailing away moves the event to step 4, and the landing step saves 7 in its int value.
        Assert.Equal(4, quest.EXE.Get());
        Assert.Equal(7, (int)landing.param_int_save);
    }

    // with the town DLC bought (the store's answer set here), the arena is offered in a town the ship sails into: its
    // letter takes the captain there, where each wave buys its fighters, pays for them, and the reward goes to the
    // leaderboard, shown afterward
    [Fact]
    public void TheArenaOfferedInATownBuysItsWavesPaysForThemAndTheRewardGoesToTheLeaderboardShownAfterward()
    {
        // A folder of its own, as the class keeps no shared data folder.
        string data = Directory.CreateTempSubdirectory().FullName;
        OnTheMap(data);
        SavesManager.Profile.dlcTown = true;
        // The flag is saved, and the same data folder is set up again before sailing.
        H_Core.GLOBAL_SAVE();
        OnTheMap(data);
        SailInto("Mothers_CAP");
        Assert.True(ConfigPanel.Singleton.Twn_Btn_MAIL.activeSelf);

        Act("click ConfigPanel/Twn_Btn_MAIL");
        // The letter moves the arena event to its step 1.
        Assert.Equal(1, Events.Singletone.NewEventsList.First(e => e.ID == "DLC_Town_Arena").EXE.Get());
        Act("wait 80", "key Return", "wait 5");
        Assert.True(Explore.ExploreMode);
        // The text shows the wave number, 1 here and 2 after the first wave falls.
        Assert.Equal("1", Explore.Singletone.ArenaTimeLeftText.text);
        // wave 1's budget of 9 buys three sailors (3 points each)
        Assert.Equal(3, Crew(false).Length);

        foreach (Skeleton fighter in Crew(false)) fighter.DamageIt(500f, true, false, Explore.Singletone.Personague);
        Act("wait 100");
        Assert.Equal("200", Explore.Singletone.ArenaPointsText.text);
        Assert.Equal("2", Explore.Singletone.ArenaTimeLeftText.text);
        // The captain's HP is back at 100 between waves.
        Assert.Equal(100f, Explore.Singletone.UI_HP.value);
        Assert.Equal("Take the reward", H_Message.singletone.Btns[0].GetComponentInChildren<UnityEngine.UI.Text>().text);

        // The piastres are read through an implicit conversion, and the count of boards already
        // shown is kept so only new ones are checked.
        int piastres = SavesManager.Profile.piastresAmount, shown = Services.Leaderboards.Shown.Count;
        Act("key Return", "wait 5");
        // The score goes to the arena board as soon as the reward is taken.
        Assert.Equal(200L, Services.Leaderboards.Scores["arena"].Last());
        Assert.Equal(shown, Services.Leaderboards.Shown.Count); // the board waits for the black screen to go
        Act("wait 60");
        Assert.False(Explore.ExploreMode);
        Assert.Equal(piastres + 200, (int)SavesManager.Profile.piastresAmount);
        // After the black screen the arena board is the only one newly shown.
        Assert.Equal("arena", Services.Leaderboards.Shown.Skip(shown).Single());
    }

    [Fact]
    public void ACaptainKilledOnDeckWatchesTheCrewAndTheBoardingIsLostWithIt()
    {
        Board();
        // After 200 frames the camera watches the crew, and the boarding goes on without the
        // captain.
        Explore.Singletone.DamagePlayer(500f, true);
        Assert.True(Explore.Singletone.PlayerDied);
        Act("wait 200");
        Assert.Equal("H_Camera_Killed", H_camera.CurCamera.name);
        Assert.True(Explore.AbordageMode);

        // With no attacker given, the last of our crew falls and the boarding ends as lost: the
        // ship's team HP drops to 0 and one failed boarding is counted.
        foreach (Skeleton mate in Crew(true)) mate.DamageIt(500f, true, false, null);
        Assert.False(Explore.AbordageMode);
        Assert.Equal(0, T_Core.MyShip.team_HP.Get());
        Assert.Equal(1, (int)SavesManager.Statictics.abordagesFailed);
    }

    [Fact]
    public void OnTheDlcSeaTheIslandAheadLoadsItsCaptainFreesAPrisonerBreaksTheTotemHealsAtTheCampFireAndItKeepsHisProgress()
    {
        // The target is a grid cell.
        AshoreOnTheDlcSea(102.25f, 43.25f); // beside the middle island
        Assert.True(Explore.Singletone.FREE_EXPLORE);
        MapController islands = MapController.Instance;
        // Only islands near the ship load; island 0 stays unloaded.
        Assert.Equal(IslandState.Unloaded, islands.GetIsland(0).state); // the far island stays out

        // the camp by the landing: its cage
        TerrianIniterDet island = islands.GetIsland(1).terrainIniter.InitedDetail.GetComponent<TerrianIniterDet>();
        Assert.True(island.AllIslLocationComplex[0].IsLoaded());
        CampData camp = island.AllIslLocationComplex[0].loadedLocation;
        int reputation = SavesManager.Fractions.fractionToPlayer.Sum(f => f.Get());
        Vector3 cage = camp.AllCages[0].OpenArea.position;
        Assert.True(WalkTo(cage.x, cage.z));
        // Freeing the prisoner raises the reputation summed over all factions by 15.
        Assert.Equal(reputation + 15, SavesManager.Fractions.fractionToPlayer.Sum(f => f.Get()));

        // the totem: three waves of the dead while its bar fills, then its power
        DLC_totem totem = camp.GetComponentInChildren<DLC_totem>();
        Assert.True(WalkTo(totem.transform.position.x, totem.transform.position.z));
        int waves = 0;
        // Each frame that finds live skeletons counts as a wave, because they are all killed in
        // that same frame; the totem is done when its object goes inactive, and the loop stops
        // after 1200 frames.
        for (int i = 0; i < 1200 && totem.gameObject.activeSelf; i++)
        {
            Act("wait 1");
            Skeleton[] dead = Crew(false);
            if (dead.Length > 0) waves++;
            foreach (Skeleton skeleton in dead) skeleton.DamageIt(500f, true, false, Explore.Singletone.Personague);
        }
        Assert.Equal(3, waves);
        // The power granted here is the one on the Exp stat.
        Assert.Equal(140, SavesManager.Profile.totemBuffs[(int)MainStatsEnum.Exp].Get());

        // the camp fire heals, and there the boat may be called
        Explore.Singletone.DamagePlayer(30f, true);
        float hp = Explore.Singletone.UI_HP.value;
        Vector3 fire = camp.smallPart.position;
        Assert.True(WalkTo(fire.x, fire.z));
        Act("wait 50");
        Assert.True(Explore.Singletone.UI_HP.value > hp);
        // The exit button in free landing calls the boat from the camp fire.
        Act("click Explore/UI_Land/ExitToShipFromFreeLanding", "wait 60");
        Assert.False(Explore.ExploreMode);
        Assert.Equal("H_Camera_Main", H_camera.CurCamera.name);
        string[] progress = File.ReadAllLines(SaveLoadUtils.GetPersistentFilePath("land2.save"));
        // The save keeps five lines for each location of the island, and the first location's five
        // values are checked in order.
        Assert.Equal(island.AllIslLocationComplex.Length * 5, progress.Length);
        Assert.Equal(new[] { "True", "True", "0", "1", "0" }, progress.Take(5));
    }
}
