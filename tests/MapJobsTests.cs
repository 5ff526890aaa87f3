/*
 * Plays the world map, its clock and calendar, the weather, the sea streamed around the ship, the
 * towns and the passages between seas, as a player would. Each test opens with OnTheMap from the
 * imported job helpers and then drives the game through Act commands (click, wait frames, hold a
 * key), TapOnTheMap and event lookups. Screen() returns the visible UI text that the assertions
 * search. State lives in static singletons and SavesManager.Profile. Some tests save and call
 * OnTheMap(Application.persistentDataPath), so a second start reads what the first one wrote.
 */
using System.IO;
using System.Linq;
using SimpleFogOfWar;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EventJobsTests;
using static SeaJobsTests;

// The world map, time, weather and towns (issue 11), as the player runs them from the start.
public class MapJobsTests
{
    /// <summary>
    /// Leaving the map swaps to the main camera and builds the sea tiles; reopening it fades
    /// through the black screen, plays music track 2 or 11, shows the date, and drops those tiles
    /// again.
    /// </summary>
    [Fact]
    public void TheMapOpensWithItsDateAndMusicAndClosingItBuildsTheSeaAroundTheShip()
    {
        OnTheMap();
        Assert.DoesNotContain("Take all", Screen()); // no loot floats near
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        Act("wait 60");
        Assert.False(NewGlobalMap.MapShowed);
        Assert.Equal("H_Camera_Main", H_camera.CurCamera.name);
        // the island next to the start (cells 68-71 x 31-35) stands in the sea around the ship
        Assert.True(NewGlobalMap.prefGO[69, 32] != null);

        Act("click NEW_UI_aditional/UI_SwitchToMap/Map");
        // The black screen is already up right after the click, before the 60-frame wait completes
        // the switch.
        Assert.True(H_blackScreen.singletone.gameObject.activeSelf);
        Act("wait 60");
        Assert.True(NewGlobalMap.MapShowed);
        Assert.Equal("H_Camera_Map", H_camera.CurCamera.name);
        Assert.Contains(H_Sound_Music.singletone.PlayIt, new[] { 2, 11 });
        Assert.Contains("NewGlobalMap/DateOutput: 26 October 1753", Screen());
        Assert.True(NewGlobalMap.prefGO[69, 32] == null);
    }

    [Fact]
    public void ATapOnATownPlotsACourseTheShipSailsWhileTimeRunsAndArrivingEntersTheTown()
    {
        OnTheMap();
        NewGlobalMap map = NewGlobalMap.singletone;
        Vector3 start = map.ShipPoint.position;
        float time = SavesManager.Profile.map.time;
        // Each event's first command holds its map position in param_flo[0] and param_flo[1],
        // which TapOnTheMap takes as x and y.
        CMD town = Event("Black_Cove").SCR[0], fight = Event("Fight_1").SCR[0];

        // a tap on the map shows the names of the quests waiting there
        TapOnTheMap(fight.param_flo[0], fight.param_flo[1]);
        Assert.Equal(H_Localization.GetTextLang("Fight_1"), map.QwestListText.text);
        Assert.True(map.QwestList.gameObject.activeSelf);

        TapOnTheMap(town.param_flo[0], town.param_flo[1]);
        // After 200 frames the course is plotted (first waypoint shown), the ship has moved more
        // than 0.05 units, and the map clock has gained more than an hour.
        Act("wait 200");
        Assert.True(map.WayPoints[0].gameObject.activeSelf);
        Assert.True((map.ShipPoint.position - start).magnitude > 0.05f);
        Assert.True(SavesManager.Profile.map.time > time + 1f);

        // The remaining voyage ends at the town: the map closes and Events.InTown and Town_Event
        // mark the town entered.
        Act("wait 2500");
        Assert.False(NewGlobalMap.MapShowed);
        Assert.True(Events.InTown);
        Assert.Equal("Black_Cove", Events.Town_Event.ID);
        Assert.Contains("UI_top_title: Black Cove", Screen());
    }

    [Fact]
    public void ABarredTownLetsTheShipInForAFeeTheCrewAsksItsWagesAndSailingOffLeavesTheTown()
    {
        OnTheMap();
        SavesManager.Fractions.ChangeFrac2Player(0, -200); // the Brethren's garrison at Black Cove bars the way
        SavesManager.Profile.teamPay = 200; // wages owed after a long voyage
        int piastres = SavesManager.Profile.piastresAmount.Get();
        float morale = NewControlling.singletone.CurrentMorale;
        CMD town = Event("Black_Cove").SCR[0];
        TapOnTheMap(town.param_flo[0], town.param_flo[1]);
        Act("wait 2500");
        // Instead of entering, the barred town shows its refusal and InTown stays false.
        Assert.Contains("MessageText: " + H_Localization.GetTextLang("cant_enter_town"), Screen());
        Assert.False(Events.InTown);

        // The first OK leads to the fee offer; paying enters the town and takes
        // AdvCnfg.PortEnterPrice from the piastres.
        Act("click H_Message/windowBody/Btns0"); // OK
        Assert.Contains("MessageText: Pay 500 piastres", Screen());
        Act("click H_Message/windowBody/Btns0"); // Pay
        Assert.True(Events.InTown);
        Assert.Equal(piastres - AdvCnfg.PortEnterPrice, SavesManager.Profile.piastresAmount.Get());
        // Black Cove offers repair, storage, market and tavern, but not ship reconfiguration.
        Assert.True(Events.InTown_serv_repair && Events.InTown_serv_storage && Events.InTown_serv_market && Events.InTown_serv_tabern);
        Assert.False(Events.InTown_serv_reconfig);
        string inTown = Screen();
        Assert.Contains("UI_top_title: Black Cove", inTown);
        Assert.Contains("UI_fraction: Brethren of the Coast", inTown);
        Assert.Contains("OffersOutput: -10%", inTown);
        // With teamPay at 200, entering the town raises the crew's wage demand in the same message
        // window.
        Assert.Contains("MessageText: The crew demands its wages: 200 piastres", inTown);

        // Refresh is called before each read so the static cnt_summ reflects the crew at that
        // moment.
        Team_managment_new.singletone.Refresh();
        int crew = Team_managment_new.cnt_summ;
        // Ignoring the demand costs crew and morale and halves the wages owed: 200 becomes 100.
        Act("click H_Message/windowBody/Btns1"); // Ignore
        Team_managment_new.singletone.Refresh();
        Assert.True(Team_managment_new.cnt_summ < crew);
        Assert.True(NewControlling.singletone.CurrentMorale < morale);
        Assert.Equal(100, SavesManager.Profile.teamPay);

        // SpeedToggle gets the ship under way; after 900 frames it has left, so InTown clears and
        // the town title disappears.
        Act("click NewControlling/SpeedToggle");
        Act("wait 900");
        Assert.False(Events.InTown);
        Assert.DoesNotContain("UI_top_title", Screen());
    }

    [Fact]
    public void SailingTheMapRunsTheClockAndTheCalendarWithTheDailyWagesDepositWaitingQuestsAndSave()
    {
        OnTheMap();
        SavesManager.Profile.map.day = 30; // the last day of October, with money in the bank
        SavesManager.Profile.depositAmount = 1000;
        Events.Singletone.EnableQuest("Frac_0_1_culldown"); // a faction quest's cooldown: it waits 72 hours
        CMD waiting = Event("Frac_0_1_culldown").SCR[0];
        Team_managment_new.singletone.Refresh();
        // The payment shown is half the crew count by integer division: for example, 41 hands give
        // 20.
        int wages = Team_managment_new.cnt_summ / 2;

        // Here TapOnTheMap takes raw world coordinates, not an event's stored ones.
        TapOnTheMap(2.0f, 0.9f); // a day's sail to the north-east corner of the sea
        Act("wait 1500");
        string screen = Screen();
        Assert.Contains("NewGlobalMap/DateOutput: 1 November 1753", screen);
        // The timer shows the whole hour with ":00", so a clock of 13.7 reads "13:00".
        Assert.Contains("NewGlobalMap/Timer: " + (int)SavesManager.Profile.map.time + ":00", screen);
        Assert.Contains("NewControlling/TeamPayment: " + wages, screen);
        // Two day changes, 30 to 31 October and 31 October to 1 November, each add 10 to the 1000
        // deposited.
        Assert.Equal(1000 + 2 * 10, SavesManager.Profile.depositAmount.Get());
        // The cooldown's saved counter shows 24 of its 72 hours still left.
        Assert.Equal(24, waiting.param_int_save.Get());
        // The voyage has written the save; Single fails unless exactly one profile.tsf lies under
        // persistentDataPath, and spaces are stripped before the JSON is searched.
        string profile = Directory.GetFiles(Application.persistentDataPath, "profile.tsf", SearchOption.AllDirectories).Single();
        Assert.Contains("\"month\":11,\"day\":1,", File.ReadAllText(profile).Replace(" ", ""));
    }

    [Fact]
    public void TheSeaRisesWithTheStormAndIsCalmerNearATown()
    {
        OnTheMap();
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        Act("wait 60");
        WaterWeatherController water = SingletonMonoBehaviour<WaterWeatherController>.Instance;
        // Has no cap: it adds hours until a storm's rain and wind coincide.
        do NewGlobalMap.DayProcAdd(1f, true); // an hour at sea, until a storm
        while (!(WeatherController.RAIN && WeatherController.WIND));
        // The water follows the weather into its rainy-and-windy state.
        Assert.Equal(WeatherState.RainyAndWindy, water.state);
        float humidity = Ocean.Singleton.humidity;
        Act("wait 200");
        Assert.True(Ocean.Singleton.humidity > humidity); // the waves rise towards the storm's
        // Far from towns the wave scale sits at its maximum; placing the ship on a TownDetector
        // brings it to the minimum within two frames.
        Assert.Equal(water.scaleParamMax, Ocean.Singleton.scale); // far from the towns
        T_Core.MyShip.transform.position = Object.FindObjectOfType<TownDetector>().transform.position;
        Act("wait 2");
        Assert.Equal(water.scaleParamMin, Ocean.Singleton.scale);
    }

    [Fact]
    public void EachHourAtSeaRerollsRainAndWindWithFogAtDawnTheSunByDayTheMoonByNightAndLightningInTheRain()
    {
        OnTheMap();
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        Act("wait 60");
        WeatherController weather = WeatherController.Singleton;
        // Indexing by the floored clock fills each hour's slot once as 24 one-hour steps go round
        // the day.
        bool[] rain = new bool[24], wind = new bool[24], sun = new bool[24], moon = new bool[24];
        float[] fog = new float[24];
        Color[] light = new Color[24];
        for (int i = 0; i < 24; i++)
        {
            NewGlobalMap.DayProcAdd(1f, true); // an hour at sea, as NewControlling adds it minute by minute
            // One frame lets the weather apply the hour just added.
            Act("wait 1");
            int hour = Mathf.FloorToInt(SavesManager.Profile.map.time);
            rain[hour] = WeatherController.RAIN;
            wind[hour] = WeatherController.WIND;
            fog[hour] = WeatherController.FogPowerTarg;
            sun[hour] = weather.transform.Find("Sun").gameObject.activeSelf;
            moon[hour] = weather.transform.Find("Moon").gameObject.activeSelf || weather.transform.Find("MoonHalf").gameObject.activeSelf;
            light[hour] = weather.mainLight.color;
        }
        Assert.Contains(true, rain);
        Assert.Contains(false, rain);
        Assert.Contains(true, wind);
        Assert.Contains(false, wind);
        // The dawn fog at 6 must beat every hour outside 5–7.
        Assert.True(fog[6] > fog.Where((f, hour) => hour < 5 || hour > 7).Max());
        // Only the sun shows at noon, and only a moon, full or half, shows at midnight.
        Assert.True(sun[12] && !moon[12] && moon[0] && !sun[0]);
        // The light's red plus green is higher at noon than at midnight.
        Assert.True(light[12].r + light[12].g > light[0].r + light[0].g);

        // Advances up to 24 more hours until it rains, so lightning can strike.
        for (int i = 0; i < 24 && !WeatherController.RAIN; i++) NewGlobalMap.DayProcAdd(1f, true);
        float dimmest = float.MaxValue, brightest = 0f;
        // Tracks the light's blue channel over 300 frames; a swing above 0.05 counts as a flash.
        for (int frame = 0; frame < 300; frame++)
        {
            Act("wait 1");
            dimmest = Mathf.Min(dimmest, weather.mainLight.color.b);
            brightest = Mathf.Max(brightest, weather.mainLight.color.b);
        }
        Assert.True(brightest - dimmest > 0.05f); // a lightning flash
    }

    [Fact]
    public void WithTheShipOnAFightsMarkerATapOnTheMarkerEntersTheFight()
    {
        OnTheMap();
        CMD fight = Event("Fight_1").SCR[0];
        // The ship and its virtual point are set directly onto the marker, with y at 0, so the tap
        // lands where the ship already stands.
        NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(fight.param_flo[0], 0f, fight.param_flo[1]);
        Act("wait 2");
        TapOnTheMap(fight.param_flo[0], fight.param_flo[1]);
        Act("wait 100");
        Assert.False(NewGlobalMap.MapShowed);
        // Entering the fight closes the map and spawns a ship whose InitedFromHere is the Fight_1
        // event.
        Assert.Contains(Ship.ShipsArray, s => s.InitedFromHere == Event("Fight_1"));
    }

    [Fact]
    public void AtSeaTheSpotsTheirLootTheFortAndTheIslandTilesAppearAroundTheShipAndGoAsItSailsOn()
    {
        OnTheMap();
        // GridToWrldX/Y turn grid cells into world coordinates; the quarter-cell offsets aim
        // inside cell 54 x 24.
        TapOnTheMap(NewGlobalMap.GridToWrldX(54.25f), NewGlobalMap.GridToWrldY(24.25f)); // west-south-west, towards Fort_1's island
        Act("wait 800");
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        Act("wait 60");
        // Cell 57 x 21 holds the spot loc_QBG_3 with a PickUp beneath it, while the fort and the
        // island tile at 49 x 19 are not loaded yet.
        GameObject spot = NewGlobalMap.prefGO[57, 21];
        Assert.Equal("loc_QBG_3", NewGlobalMap.prefLocation[57, 21]);
        Assert.True(spot != null);
        Assert.NotNull(spot.GetComponentInChildren<PickUp>()); // a floating chest
        Assert.True(Event("Fort_1").loadedLocation == null);
        Assert.True(NewGlobalMap.prefGO[49, 19] == null);

        Act("click NewControlling/SpeedToggle");
        Act("click NewControlling/SpeedToggle"); // full sail
        // Polls up to 600 times, 10 frames each, until the fort's location loads.
        for (int i = 0; i < 600 && Event("Fort_1").loadedLocation == null; i++) Act("wait 10");
        // The spot compares equal to null once it is destroyed behind the ship.
        Assert.True(spot == null);
        Assert.NotNull(Event("Fort_1").loadedLocation.GetComponent<FortDetector>());
        Assert.True(NewGlobalMap.prefGO[49, 19] != null); // the island's tiles
    }

    [Fact]
    public void LoadingASeaMapLaysItsGridMeshAndSpotsAndPutsTheShipAtThatMapsStart()
    {
        OnTheMap();
        LctNavMesh mesh = NewGlobalMap.mesh;
        // Loading map 2 switches the profile's map number, rebuilds the grid and a new mesh, and
        // moves the ship to that map's default start.
        MapLoader.singletone.LOAD_MAP(2); // as a quest's LoadMap step does
        Assert.Equal(2, SavesManager.Profile.map.currentMapNumber);
        Assert.Equal(1, NewGlobalMap.grid[62, 12]); // Map_2_ColisStrt: an island on cells 60-66 x 10-15
        Assert.Equal(0, NewGlobalMap.grid[62, 30]);
        Assert.NotSame(mesh, NewGlobalMap.mesh);
        // Cast flattens the 2-D location array; empty strings mark cells without a spot.
        string[] spots = NewGlobalMap.prefLocation.Cast<string>().Where(l => l.Length > 0).ToArray();
        Assert.Contains("loc_Fight_301", spots);
        Assert.Contains("loc_QBG_snow1", spots);
        Assert.DoesNotContain("loc_QBG_1", spots);
        Vector2 start = H_Core.GetDefaultShipPosition(2);
        Assert.Equal(new Vector3(start.x, 0f, start.y), NewGlobalMap.singletone.ShipPointVirtual);
        // Of the four map signatures, only the third is active on map 2.
        Assert.Equal(new[] { false, false, true, false }, NewGlobalMap.singletone.MapSignatures.Select(s => s.activeSelf));
        Assert.True(MapLoader.singletone.MapBG.sprite != null);
    }

    [Fact]
    public void OurTownShowsWhatAnUpgradeAsksAndOnceItsBoardsQuestsAreDoneAndItIsPaidRisesALevelWithNewServicesAndGoods()
    {
        OnTheMap();
        // The DLC flag is saved and the game restarted from that save, so the town is present from
        // the start.
        SavesManager.Profile.dlcTown = true; // the captain owns the town DLC
        H_Core.GLOBAL_SAVE();
        OnTheMap(Application.persistentDataPath);
        CMD town = Event("OurTown").SCR[0];
        TapOnTheMap(town.param_flo[0], town.param_flo[1]);
        // Polls up to 300 times, 10 frames each, until the town is entered.
        for (int i = 0; i < 300 && !Events.InTown; i++) Act("wait 10");
        Assert.Equal("OurTown", Events.Town_Event.ID);

        Act("click ConfigPanel/townUpgradeBtn");
        string window = Screen();
        // The upgrade asks 5000 piastres and shows its unmet requirement in red; with no second
        // button, the window can only be dismissed.
        Assert.Contains("moneyText: 5000", window);
        Assert.Contains("SecondItemTextOnly: <color=#ff0000ff>Timber for the docks</color>", window);
        Assert.DoesNotContain("Btns1", window);
        Act("click H_Message/windowBody/Btns0"); // OK

        // the town board's first two quests: twenty timber brought, three enemies sunk; the mail ends each
        const string Board = "NEW_UI_aditional/UI_conf/UI_conf_qwest/QWEST_window/";
        // Each board quest is taken through the Quests panel, the Take button and the reward
        // window's Accept.
        Act("click NEW_UI_aditional/UI_conf/Quests", "click " + Board + "Quest0/Take", "wait 60", "click NEW_UI_aditional/UI_evnt_revard/Accept");
        Act("click NEW_UI_aditional/UI_conf/Quests", "click " + Board + "Quest1/Take", "wait 60", "click NEW_UI_aditional/UI_evnt_revard/Accept");
        // Adds 20 of goods 55 for the first quest.
        SavesManager.Profile.AddTovarUNIVERSAL(55, 20);
        ShipParams brig = ShipListLoader.SingletoneEnemy.ShipParams.Find(p => p.ID == "Бриг_2");
        for (int i = 0; i < 3; i++)
        {
            // Three enemy brigs on side 2 are placed 60 units apart along x at z 60; damage equal
            // to hull HP plus the base defence sinks each.
            Ship enemy = T_Core.MySelf.InitShipAsPlayer(brig, 0, 2, 60f * i, 60f, 0f, false, true, 0f, false);
            enemy.DamageShip(enemy.case_HP.Get() + brig.Base_DefCase, 0, 0, 0f, false, true); // as the player's cannonballs
        }
        // The mail button is clicked, and its reward accepted, up to five times while it stays
        // visible.
        for (int i = 0; i < 5 && ConfigPanel.Singleton.Twn_Btn_MAIL.activeSelf; i++)
            Act("click ConfigPanel/Twn_Btn_MAIL", "wait 10", "click NEW_UI_aditional/UI_evnt_revard/Accept", "wait 10");
        Assert.Equal(2, SavesManager.Profile.town.GetQuestsDone());
        SavesManager.Profile.ChangePiastres(5000, false);
        int piastres = SavesManager.Profile.piastresAmount.Get();
        Act("click ConfigPanel/townUpgradeBtn");
        // With the quests done and the money added, the requirement turns green and the first
        // button upgrades.
        Assert.Contains("SecondItemTextOnly: <color=#00ff00ff>Timber for the docks</color>", Screen());
        Act("click H_Message/windowBody/Btns0"); // Upgrade
        Act("wait 60");
        Assert.Equal(1, SavesManager.Profile.town.TownLevel);
        Assert.Equal(piastres - 5000, SavesManager.Profile.piastresAmount.Get());
        // Level 1 switches the town's location to loc_OurTown_1, sets param_int[2] to 9, keeps
        // market and tavern open, and puts Sugar on sale.
        Assert.Equal("loc_OurTown_1", town.param_strLOC);
        Assert.Equal(9, town.param_int[2]);
        Assert.True(Events.InTown && Events.InTown_serv_market && Events.InTown_serv_tabern);
        Assert.Contains(Events.InTown_sale_list, t => t._ID == "Sugar");
    }

    [Fact]
    public void TheCompassAtSeaTurnsItsLettersWithTheViewAndMarksNearbyShipsAndTheNearestMapEvents()
    {
        OnTheMap();
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        Act("wait 60");
        Transform compass = Compass.Instance.transform;
        Assert.Contains("NEW_UI_aditional/Compass/N: N", Screen());
        // Four event marks, TownsPoints0 to 3, are all active, and one carries Mothers_CAP's map
        // sprite.
        Transform[] events = Enumerable.Range(0, 4).Select(i => compass.Find("TownsPoints" + i)).ToArray();
        Assert.All(events, mark => Assert.True(mark.gameObject.activeSelf));
        Sprite town = Event("Mothers_CAP").SCR[0].visualComponent.GetComponent<SpriteRenderer>().sprite;
        Assert.Contains(events, mark => mark.GetComponent<Image>().sprite == town);
        // The enemy mark stays hidden until a ship comes near.
        Assert.False(compass.Find("Enemy0").gameObject.activeSelf);

        // an enemy brig as EventShipSpawner puts one, off the bow
        ShipParams brig = ShipListLoader.SingletoneEnemy.ShipParams.Find(p => p.ID == "Бриг_2");
        // The brig is placed 60 units east of the player's ship.
        Vector3 at = T_Core.MyShip.transform.position + new Vector3(60f, 0f, 0f);
        T_Core.MySelf.InitShipAsPlayer(brig, 0, 2, at.x, at.z, 0f, false, true, 0f, false);
        Act("wait 2");
        Assert.True(compass.Find("Enemy0").gameObject.activeSelf);

        // The N letter's x position is recorded, then the ship is set moving and turned for 200
        // frames with D; the letter must have moved.
        float north = compass.Find("N").localPosition.x;
        Act("click NewControlling/SpeedToggle");
        Act("hold D 200"); // hard over: the view turns with the ship
        Assert.NotEqual(north, compass.Find("N").localPosition.x);
    }

    // The journal's statistics tab, as the player reads it.
    string Statistics()
    {
        // Opens the journal on its statistics tab, takes the screen text and closes the journal so
        // later clicks reach the sea UI.
        Act("click NEW_UI_aditional/UI_journBtn");
        Act("click Journal/UI_Journal/Statistics_btn");
        string statistics = Screen();
        Act("click Journal/UI_Journal/Close");
        return statistics;
    }

    [Fact]
    public void SailingAtSeaOpensTheFogOfTheMapTheJournalsStatisticsShowTheWatersExploredAndTheSaveKeepsIt()
    {
        OnTheMap();
        // The trailing newline makes the match cover the whole value.
        Assert.Contains("Waters explored: 0\n", Statistics());
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        Act("click NewControlling/SpeedToggle");
        Act("click NewControlling/SpeedToggle");
        Act("wait 60");
        // Sixty frames at full sail open part of the fog; 1000 more frames open more.
        float opened = FogOfWarSystem.Instance.CalculateOpennedPercentage();
        Assert.True(opened > 0f);
        Act("wait 1000");
        Assert.True(FogOfWarSystem.Instance.CalculateOpennedPercentage() > opened);
        opened = FogOfWarSystem.Instance.CalculateOpennedPercentage();
        // The journal shows the opened percentage rounded, so 3.6 reads "4".
        Assert.Contains("Waters explored: " + Mathf.RoundToInt(opened) + "\n", Statistics());

        Act("click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60"); // the map opened saves the game: the next start finds the fog
        OnTheMap(Application.persistentDataPath);
        // After the restart from the save, the opened fraction matches exactly.
        Assert.Equal(opened, FogOfWarSystem.Instance.CalculateOpennedPercentage());
    }

    // The passages between the seas: at a marker by the sea's edge the ship leaves for the next sea (LoadMap), and the
    // marker there brings it back; the prince's legend, bought with the China DLC, takes it to the DLC's sea.
    [Fact]
    public void PassagesTakeTheShipToAnotherSeaAndBackAndThePrincesLegendToTheEasternSeas()
    {
        OnTheMap();
        // Each pair names a passage event and the sea number it leads to: out to sea 1, then back
        // to sea 0.
        foreach ((string passage, int sea) in new[] { ("Passage_0_1", 1), ("Passage_1_0", 0) })
        {
            // Sails to the marker until the reward window opens; its title names the destination
            // sea.
            SailToTheMarker(Event(passage), () => M_Event_ResultWin.singletone.MySelf.activeSelf);
            Assert.Contains("UI_evnt_revard/EventTitle: " + H_Localization.GetTextLang("mapname_" + sea), Screen());
            Act("click NEW_UI_aditional/UI_evnt_revard/Accept");
            Act("wait 60");
            Assert.Equal(sea, SavesManager.Profile.map.currentMapNumber);
            Assert.True(NewGlobalMap.MapShowed);
            Assert.Contains("Map_title_text: " + H_Localization.GetTextLang("mapname_" + sea), Screen());
        }
        // The ship returns to about (1.94, 0, 0.03), within 0.05.
        Assert.True((NewGlobalMap.singletone.ShipPointVirtual - new Vector3(1.94f, 0f, 0.03f)).magnitude < 0.05f); // where it left the first sea

        // the DLC bought (the store answers paid for this test only): the legend's letter, then its way west
        Services.Billing.AnswerPaid = true;
        Act("click NEW_UI_aditional/UI_SwitchToWorld");
        Act("wait 30");
        Act("click ConfigPanel/MoneyPlusIcon");
        // Single fails unless exactly one bundle window carries the DLC's save id.
        BundleWindow dlc = Object.FindObjectsOfType<BundleWindow>().Single(b => b.Info.Id == Purchaser.MobileDLC1SaveId);
        UserActions.Click(dlc.transform.Find("buy_button").gameObject);
        // Paid answers are switched off again right after the one purchase.
        Services.Billing.AnswerPaid = false;
        Act("click NEW_UI_aditional/ShopDialogNew/Close");
        Act("click NEW_UI_aditional/UI_SwitchToMap/Map");
        Act("wait 60");
        // Opening the map after the purchase shows the legend's letter.
        Assert.Contains("EventTitle: The exiled prince", Screen());
        Act("click NEW_UI_aditional/UI_evnt_revard/Accept");
        NewEvent legend = Event("LegPrinc");
        SailToTheMarker(legend, () => M_Event_ResultWin.singletone.MySelf.activeSelf);
        Act("click NEW_UI_aditional/UI_evnt_revard/Accept");
        Act("wait 60");
        Assert.Equal(3, SavesManager.Profile.map.currentMapNumber);
        Assert.Contains("Map_title_text: The Eastern Seas", Screen());
        // The legend is spent: it is disabled, legendsDone counts 1, and Passage_0_3 is enabled.
        Assert.Equal(0, legend.ENABLE.Get());
        Assert.Equal(1, (int)SavesManager.Statictics.legendsDone);
        Assert.Equal(1, Event("Passage_0_3").ENABLE.Get()); // the way east stays open

        // Passage_3_0 brings the ship back to sea 0; after the restart the profile still holds sea
        // 0.
        SailToTheMarker(Event("Passage_3_0"), () => M_Event_ResultWin.singletone.MySelf.activeSelf);
        Act("click NEW_UI_aditional/UI_evnt_revard/Accept");
        Act("wait 60");
        Assert.Equal(0, SavesManager.Profile.map.currentMapNumber);
        Engine.Quit(); // the end of input: the next start is on the sea the passage saved
        OnTheMap(Application.persistentDataPath);
        Assert.Equal(0, SavesManager.Profile.map.currentMapNumber);
    }
}
