/*
 * End-to-end tests that play the game as its captain would, through a Player that runs text
 * commands (key, hold, click, mouse, press, wait, set, screen) and prints to one shared
 * StringWriter. The helpers build on each other: Start launches the program on a data folder with
 * seed 1 and names a new captain, OnTheMap opens the map of the first sea, and AtSea switches from
 * there to the sea view. TapOnTheMap, SailOnTheMap, SailInto, SailToTheMarker and SteerTo move the
 * ship by projecting world points to screen taps or by working the helm. Each test then reads or
 * sets the game's static singletons (SavesManager, T_Core, NewControlling, Events) directly and
 * checks them against what the commands should have done.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Sailing and battle at sea (issue 12), as the player works them through the start: the helm, a fight an event puts
// at sea or settles at once, the guns and the artefacts, the hazards and the monsters, sinking, loot, morale and the
// sails.
public class SeaJobsTests
{
    /// <summary>
    /// Static, so one buffer serves every test and every caller of these helpers; Screen clears it
    /// before reading.
    /// </summary>
    static readonly StringWriter screen = new StringWriter();
    /// <summary>
    /// The only Player bound to the screen buffer; Act and all the helpers below send their
    /// commands through it.
    /// </summary>
    static readonly Player player = new Player(screen);

    /// <summary>
    /// Runs the commands strictly in the order given, one line per command.
    /// </summary>
    internal static void Act(params string[] lines)
    {
        foreach (string line in lines) player.Act(line);
    }

    // What the start's `screen` prints now.
    internal static string Screen()
    {
        // Emptied first so the returned text holds only what the next screen command prints, not
        // earlier output.
        screen.GetStringBuilder().Clear();
        Act("screen");
        return screen.ToString();
    }

    // A tap where this point of the map shows: a course to it.
    internal static void TapOnTheMap(float x, float z)
    {
        // Projects the map point, taken at height 0, through the current camera; the int casts
        // below truncate to whole pixels.
        Vector3 at = H_camera.CurCamera.CameraComponent.WorldToScreenPoint(new Vector3(x, 0f, z));
        // Moves the pointer to that pixel, then presses button 0 there.
        Act("mouse " + (int)at.x + " " + (int)at.y, "press 0");
    }

    // On the map, the ship sails to the point tapped until it is there.
    internal static void SailOnTheMap(Vector3 to)
    {
        TapOnTheMap(to.x, to.z);
        // At most 700 waits of 10; the loop stops once ShipPoint is within 0.02 of the target, and
        // if it never gets there it returns silently, so the caller's later asserts are what fail.
        for (int i = 0; i < 700 && (NewGlobalMap.singletone.ShipPoint.position - to).magnitude > 0.02f; i++) Act("wait 10");
    }

    // On the map, the ship sails into the town tapped.
    internal static void SailInto(string town)
    {
        // Single throws unless exactly one event has that ID; its first script command holds the
        // town's map x and z in param_flo[0] and param_flo[1].
        CMD at = Events.Singletone.NewEventsList.Single(e => e.ID == town).SCR[0];
        // Up to three tap-and-wait rounds, stopping early once the current town event is this one.
        for (int i = 0; i < 3 && !(Events.InTown && Events.Town_Event.ID == town); i++)
        {
            TapOnTheMap(at.param_flo[0], at.param_flo[1]);
            Act("wait 1500");
        }
        // Checked after the loop so a miss reports which town was entered instead.
        Assert.Equal(town, Events.Town_Event.ID);
    }

    // The game started on its data folder, a new one unless one is given, the player signed in as the user if one is
    // given; a new profile's captain gives his name.
    internal static string Start(string data = null, string user = null)
    {
        // A fresh temporary folder on each call unless one is passed in, so tests do not read each
        // other's saves.
        data = data ?? Directory.CreateTempSubdirectory().FullName;
        // A fixed seed keeps spawns and rolls the same on every run.
        Program.Start(new Options { DataFolder = data, User = user, Seed = 1 });
        // The profile panel shows only for a new profile; a returning one goes straight on.
        if (H_Menu.singletone.Profile.activeSelf) Act("set H_Menu/Profile/PlayerName Morgan", "key Return");
        return data;
    }

    // A returning captain (the tutorial already asked) on the map of the first sea; his game in a new data folder
    // unless one is given.
    internal static void OnTheMap(string data = null, string user = null)
    {
        Start(data, user);
        // Set on the profile Start has just loaded, and before the Play click, so the click opens
        // the map as it would for a captain already asked.
        SavesManager.Profile.tutorialAsked = true;
        Act("click H_Menu/Menu/Play_btn", "wait 100");
    }

    /// <summary>
    /// Every test that sails or fights in the sea view starts here: the map first, then the world
    /// switch, with a short wait for the scene to settle.
    /// </summary>
    internal static void AtSea(string data = null, string user = null)
    {
        OnTheMap(data, user);
        Act("click NEW_UI_aditional/UI_SwitchToWorld", "wait 50");
    }

    // A quest's place on the open sea (IfVisitLocationInOpenWorld): a tap on its marker sails the ship there on the map,
    // then at sea the ship steers up to it until the next step runs.
    internal static void SailToTheMarker(NewEvent quest, Func<bool> reached)
    {
        // EXE is the quest's current step, which must be the visit-location command whose
        // coordinates are read below.
        CMD place = quest.SCR[quest.EXE.Get()];
        // The quest's coordinates are divided by SCALE_COORD to turn them into the map's own units
        // before tapping.
        SailOnTheMap(new Vector3(place.param_flo[0], 0f, place.param_flo[1]) / NewGlobalMap.SCALE_COORD);
        Act("click NEW_UI_aditional/UI_SwitchToWorld", "wait 30");
        // At sea the target is the micro-location's world position, not the map coordinates.
        SteerTo(place.microLocation.transform.position, reached);
    }

    // At sea, full sails and the helm (D to starboard, A to port) take the ship to a point until it is reached (the ship
    // sails stern first to its Ship_RotationCurr360).
    internal static void SteerTo(Vector3 at, Func<bool> reached)
    {
        // A second Player writing to TextWriter.Null, so steering commands leave the shared screen
        // buffer untouched.
        Player helm = new Player(TextWriter.Null);
        Ship ship = T_Core.MyShip;
        // Each W adds 0.5 to the target speed (as the first sea test checks), so two presses give
        // full sails.
        helm.Act("key W");
        helm.Act("key W");
        // At most 400 steering rounds; reached is checked before every round.
        for (int i = 0; i < 400 && !reached(); i++)
        {
            // Atan2(dx, dz) is the target's bearing from +z toward +x; the heading is taken plus
            // 180 because the ship sails stern first, and DeltaAngle returns the signed gap in
            // -180..180. Example: heading 90 means the ship moves along 270; a target straight
            // along +z has bearing 0, and DeltaAngle(270, 0) is +90, so D is held.
            float turn = Mathf.DeltaAngle(ship.Ship_RotationCurr360 + 180f, (float)Math.Atan2(at.x - ship.transform.position.x, at.z - ship.transform.position.z) * Mathf.Rad2Deg);
            // Within 10 degrees the helm is left alone; otherwise D for a positive gap and A for a
            // negative one, five steps at a time.
            helm.Act(Mathf.Abs(turn) < 10f ? "wait 5" : turn > 0f ? "hold D 5" : "hold A 5");
        }
    }

    /// <summary>
    /// Looked up again on each use; Find returns null if no event has that ID.
    /// </summary>
    static NewEvent Fight { get { return Events.Singletone.NewEventsList.Find(e => e.ID == "Fight_1"); } }

    static ShipParams Pirate { get { return ShipListLoader.SingletoneEnemy.ShipParams.Find(p => p.ID == "Пират_1"); } }

    // A pirate sloop lying still at this point, on the player's course.
    static Ship PirateAt(Vector3 at)
    {
        // Laid along the player's own heading, so it lies parallel to his course.
        return T_Core.MySelf.InitShipAsPlayer(Pirate, 0, 100, at.x, at.z, T_Core.MyShip.Ship_RotationCurr360, false, true, 0f, false);
    }

    static int Count(string id)
    {
        // FindIndex turns the item ID into its index in the item list, which is what the profile
        // counts by; an unknown ID gives -1.
        return SavesManager.Profile.GetTowarCountUNIVERSAL(ConfigPanel.Singleton.TowarListLoad.Tovars.FindIndex(t => t._ID == id));
    }

    /// <summary>
    /// The helm, the wind, the wheel buttons, the gun turn, the spyglass and click-to-sail, checked
    /// one after another on one ship.
    /// </summary>
    [Fact]
    public void TheShipSailsTurnsLooksThroughTheSpyglassSailsToAClickAndCountsTheDistance()
    {
        AtSea();
        Ship ship = T_Core.MyShip;
        NewControlling helm = NewControlling.singletone;
        Act("key W");
        Assert.Equal(0.5f, ship.Ship_TargetSpeed);
        Act("key W");
        Assert.Equal(1f, ship.Ship_TargetSpeed);
        // From full sails a single SpeedToggle click brings the target speed to 0; the two clicks
        // below raise it again.
        Act("click NewControlling/SpeedToggle");
        Assert.Equal(0f, ship.Ship_TargetSpeed);
        Act("click NewControlling/SpeedToggle", "click NewControlling/SpeedToggle", "wait 100");
        Assert.True(ship.Speed > 0f);

        // into the wind the wind costs speed; the helm and the wheel's buttons turn the ship until it runs before it
        Assert.StartsWith("-", helm.Speed_Percent_text.text);
        float heading = ship.Ship_RotationCurr360;
        // Holds D, at most 100 times, until the heading is at least 170 degrees from the wind
        // direction.
        for (int i = 0; i < 100 && Mathf.Abs(Mathf.DeltaAngle(ship.Ship_RotationCurr360, ship.GetWindDirection())) < 170f; i++) Act("hold D 5");
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(heading, ship.Ship_RotationCurr360)) > 150f);
        Act("wait 5");
        Assert.StartsWith("+", helm.Speed_Percent_text.text);
        Act("wait 600");
        Assert.True(SavesManager.Statictics.distancePassed > 0);
        heading = ship.Ship_RotationCurr360;
        Act("hold NEW_UI_aditional/UI_fight_controll/ROT_LEFT 100");
        // A negative DeltaAngle means the wheel's left button turned the ship by more than 20
        // degrees.
        Assert.True(Mathf.DeltaAngle(heading, ship.Ship_RotationCurr360) < -20f);

        // the guns turn with E and Q; the spyglass zooms in, Tab zooms out
        Act("hold E 50");
        // Checks the sum of both sides, since E may have moved either one.
        Assert.NotEqual(0f, NewControlling.ShootRotationL + NewControlling.ShootRotationR);
        helm.Zoom_Btn_Act();
        Act("wait 15");
        Assert.Equal("H_Camera_Zoom", H_camera.CurCamera.name);
        Act("key Tab");
        Assert.Equal("H_Camera_Main", H_camera.CurCamera.name);

        // a click on the sea sets the course there, full sails; the ship furls them when it arrives
        SavesManager.Instance.Settings.clickToSwim = true;
        Vector3 look = H_camera.CurCamera.transform.forward;
        // The camera's forward is flattened to the water plane and renormalized, so the point 8
        // units ahead stays on the sea whatever the camera's tilt.
        look = new Vector3(look.x, 0f, look.z).normalized;
        Vector3 ahead = H_camera.CurCamera.CameraComponent.WorldToScreenPoint(ship.transform.position + look * 8f);
        // Two S presses first take the sails down to 0, so the target speed of 1 asserted next can
        // only come from the click.
        Act("key S", "key S", "mouse " + (int)ahead.x + " " + (int)ahead.y, "press 0", "wait 1");
        Assert.True(NewControlling.PointTarget);
        Assert.Equal(1f, ship.Ship_TargetSpeed);
        // At most 100 waits of 20, until the ship drops its point target.
        for (int i = 0; i < 100 && NewControlling.PointTarget; i++) Act("wait 20");
        Assert.False(NewControlling.PointTarget);
        Assert.Equal(0f, ship.Ship_TargetSpeed);
        // Patch keeps the clicked point's z negated in its y, hence the sum; the horizontal
        // distance to the point must be under 1.8.
        Assert.True(new Vector3(ship.transform.position.x - NewControlling.Patch.x, 0f, ship.transform.position.z + NewControlling.Patch.y).magnitude < 1.8f);
    }

    [Fact]
    public void AFightEventPutsEnemyShipsAroundThePlayerAwayFromLandAndTheyComeForHim()
    {
        // Kept in a variable so the restart at the end reads the same saves.
        string data = Directory.CreateTempSubdirectory().FullName;
        AtSea(data);
        Vector3 me = T_Core.MyShip.transform.position;
        EventShipSpawner.SpawnEnemyShip(Fight, 0, false);
        // the ships wait their turn at sea points 20-32 away, no land under them
        Assert.Equal(Fight.SCR[0].param_ship.Count, Events.init_count + 1);
        for (int i = 0; i <= Events.init_count; i++)
        {
            Vector3 point = new Vector3(Events.Singletone.init_coord[i].x, 0f, Events.Singletone.init_coord[i].y);
            Assert.InRange((point - me).magnitude, 20f, 33f);
            // A ray from 10 above the point, down 12 units, would hit any land there; none may be
            // hit.
            Assert.False(Physics.Raycast(point + Vector3.up * 10f, Vector3.down, 12f));
        }
        // Gives the queued ships time to appear.
        Act("wait 60");

        Ship[] enemies = Ship.ShipsArray.Where(s => !s.is_Me).ToArray();
        Assert.Equal(Fight.SCR[0].param_ship.Count, enemies.Length);
        // Each must be an AI ship tied to this event, with a fraction index more than 50 away from
        // the player's, which the test takes as hostile.
        Assert.All(enemies, enemy => Assert.True(enemy.is_AI && enemy.InitedFromHere == Fight && Mathf.Abs(enemy.FracIndex - T_Core.MyShip.FracIndex) > 50));
        // The nearest enemy's distance at spawn; after the wait the nearest must be over 5 units
        // closer.
        float far = enemies.Min(s => (s.transform.position - me).magnitude);

        Act("wait 1500");
        Assert.All(enemies, s => Assert.Equal(T_Core.MyShip, s.NearestEnemyShip));
        Assert.True(enemies.Min(s => (s.transform.position - me).magnitude) < far - 5f);

        // alongside, an enemy shows its telegraph, then fires its broadside
        Ship near = enemies[0];
        // Both target and current speed are zeroed so the enemy stays put while the player is
        // moved alongside it.
        near.Ship_TargetSpeed = near.Ship_CurrentSpeed = 0f;
        // Two units out on the enemy's local -x side, within reach of that broadside.
        T_Core.MyShip.transform.position = near.transform.TransformPoint(-2f, 0f, 0f);
        // Hull, sails and crew are summed because a broadside may take from any of them.
        int hull = T_Core.MyShip.case_HP.Get() + T_Core.MyShip.parus_HP.Get() + T_Core.MyShip.team_HP.Get();
        Act("wait 800");
        Assert.True(T_Core.MyShip.case_HP.Get() + T_Core.MyShip.parus_HP.Get() + T_Core.MyShip.team_HP.Get() < hull);

        // the menu saves the game: the next start has the hull and sails the fight left
        int caseHP = T_Core.MyShip.case_HP.Get(), sailsHP = T_Core.MyShip.parus_HP.Get(), index = T_Core.MyShip.CaseIndex - 1;
        Act("click NEW_UI_aditional/PauseBt");
        // Same data folder, no user, so this start loads what the pause click saved.
        Program.Start(new Options { DataFolder = data, Seed = 1 });
        Assert.Equal(caseHP, SavesManager.Profile.shipCaseHP[index].Get());
        Assert.Equal(sailsHP, SavesManager.Profile.shipSailsHP[index].Get());
    }

    [Fact]
    public void AnAutoFightIsWonWithBallsEnoughInTheHoldAndLostWithout()
    {
        OnTheMap();
        int kills = SavesManager.Statictics.kills, balls = Count("AmmoB01"), hull = T_Core.MyShip.case_HP.Get();
        // Standing with fraction 0, read before the fight so its drop can be measured.
        int pirates = SavesManager.Fractions.fractionToPlayer[0].Get();
        // A known starting morale, so a rise after the win shows.
        SavesManager.Profile.morale = 50f;
        // a quest that counts kills after another condition, its first at the fight's step index, counts these too
        NewEvent hunt = new NewEvent { ID = "Hunt", ENABLE = 1 };
        hunt.SCR.Add(new CMD { type = AWE_global.CommandTypes.IfHasItem, IF = true });
        // Step 1 counts kills; with step 0 ahead of it, the fight's kills must still reach it, and
        // its saved count should end at 2.
        hunt.SCR.Add(new CMD { type = AWE_global.CommandTypes.IfDoneEnemyDestructions, IF = true, param_int = { -1, 5 } });
        // Added to the live event list so AutoFight's kill counting sees it; removed straight
        // after the fight.
        Events.Singletone.NewEventsList.Add(hunt);

        EventShipSpawner.AutoFight(Fight, 0);

        Events.Singletone.NewEventsList.Remove(hunt);
        Assert.Equal(2, hunt.SCR[1].param_int_save.Get());
        Assert.Equal(kills + 2, (int)SavesManager.Statictics.kills);
        Assert.True(Count("AmmoB01") < balls);
        Assert.True(SavesManager.Profile.morale > 50f);
        Assert.True(SavesManager.Fractions.fractionToPlayer[0].Get() < pirates);
        Assert.True(T_Core.MyShip.case_HP.Get() < hull);
        // Some active notification's text begins with "-", a loss reported to the player.
        Assert.Contains(H_Notify.singletone.Notify, n => n.gameObject.activeInHierarchy && n.GetComponentInChildren<Text>().text.StartsWith("-"));
        // The wait lets the profile reach disk; Single requires exactly one profile.tsf, and
        // spaces are stripped so the kills field matches however the JSON is spaced.
        Act("wait 100");
        string profile = Directory.GetFiles(Application.persistentDataPath, "profile.tsf", SearchOption.AllDirectories).Single();
        Assert.Contains("\"kills\":" + (kills + 2), File.ReadAllText(profile).Replace(" ", ""));

        // without the balls the fight is lost: no kill, and the hull takes more, down to no less than 12%
        SavesManager.Profile.DecTowarUNIVERSAL(ConfigPanel.Singleton.TowarListLoad.Tovars.FindIndex(t => t._ID == "AmmoB01"), Count("AmmoB01"));
        hull = T_Core.MyShip.case_HP.Get();
        EventShipSpawner.AutoFight(Fight, 0);
        Assert.Equal(kills + 2, (int)SavesManager.Statictics.kills);
        Assert.True(T_Core.MyShip.case_HP.Get() < hull);
        // The floor is 12% of the maximum hull, less 1 for rounding; with a maximum of 500 the
        // hull must stay at 59 or more.
        Assert.True(T_Core.MyShip.case_HP.Get() >= T_Core.MyShip.Max_HP_case.Get() * 0.12f - 1);
    }

    // The raiders' fight has no point on the map: sailing through their waters brings up its bar, and its Auto button
    // settles it by the hold's balls
    [Fact]
    public void AFightWithoutAMapPointComesAsABarInItsWatersAndAutoSettlesIt()
    {
        OnTheMap();
        NewEvent raiders = Events.Singletone.NewEventsList.Find(e => e.ID == "Fight_2");
        // The waters' y is used as the map z; beyond lies 0.1 past them in x and 0.1 back in z, so
        // the course to the tap crosses them.
        Vector3 waters = raiders.SCR[0].param_vec3[0], beyond = new Vector3(waters.x + 0.1f, 0f, waters.y - 0.1f);
        Vector3 tap = H_camera.CurCamera.CameraComponent.WorldToScreenPoint(beyond);
        Act("mouse " + (int)tap.x + " " + (int)tap.y, "press 0");
        Events events = Events.Singletone;
        // Waits, at most 400 times 10, until the first fight bar opens.
        for (int i = 0; i < 400 && !events.FightBAR[0].activeSelf; i++) Act("wait 10");
        Assert.Equal(raiders, events.FightBar_event[0]);
        Assert.Equal("Pirate raiders", events.FightBAR_title[0].text);
        Assert.True(events.FightBAR_auto[0].activeSelf);

        int kills = SavesManager.Statictics.kills;
        Act("click Events/FightBAR0/FightBAR_auto0", "wait 100");
        Assert.Equal(kills + 2, (int)SavesManager.Statictics.kills);
        Assert.False(events.FightBAR[0].activeSelf);
        // After the auto win the event's current step must be a WaitHours command.
        Assert.Equal(AWE_global.CommandTypes.WaitHours, raiders.SCR[raiders.EXE.Get()].type);
    }

    [Fact]
    public void TheChosenShotGainsPrecisionHitsTheTargetsSailsTheReloadHoldsTheNextAndTheChasersFireByThemselves()
    {
        AtSea();
        // A hundred chain shot into the hold, so the ammunition list offers it.
        SavesManager.Profile.AddTovarUNIVERSAL(ConfigPanel.Singleton.TowarListLoad.Tovars.FindIndex(t => t._ID == "AmmoK01"), 100, 0, false, false);
        Act("click NewControlling/Ammunition");
        // For each active slot, its position gives an index into Potencial_Amun_Index, that gives
        // a profile product, and that gives the item whose ID is compared; no match gives -1 and
        // the click below finds no button.
        int slot = Array.FindIndex(NewControlling.singletone.AmunList, s => s.activeSelf
            && ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[NewControlling.singletone.Potencial_Amun_Index[Array.IndexOf(NewControlling.singletone.AmunList, s)]]]._ID == "AmmoK01");
        Act("click NewControlling/AmunList_group/Ammo" + slot);
        Assert.Equal("AmmoK01", NewControlling.SelectedAmunition._ID);

        Telegraph left = T_Core.MyShip.Telegraph_LEFT;
        // Two units out along the left telegraph's forward, inside its cone.
        Ship enemy = PirateAt(left.transform.position + left.transform.forward * 2f);
        // Waits until the left telegraph shows and has this pirate as its first target.
        for (int i = 0; i < 500 && !(left.GetVisiblity && left.MyTargets[0] == enemy); i++) Act("wait 1");
        float aim = T_Core.MyShip.PrecissionTime_LEFT;
        Act("wait 10");
        Assert.True(T_Core.MyShip.PrecissionTime_LEFT > aim);
        // While aiming, the reload label shows a percentage; during reload it ends in the
        // localized seconds word instead.
        Assert.EndsWith("%", NEW_UI_aditional.singletne.ReloadTimeL.text);
        // Waits until the aim reaches PrecissionShootTime, so the shot below goes out fully aimed.
        for (int i = 0; i < 500 && T_Core.MyShip.PrecissionTime_LEFT < NewControlling.PrecissionShootTime; i++) Act("wait 1");

        int sails = enemy.parus_HP.Get(), shot = SavesManager.Statictics.canonballsShoot;
        Act("click NewControlling/Shoot", "wait 60");
        Assert.True(enemy.parus_HP.Get() < sails);
        Assert.True(SavesManager.Statictics.canonballsShoot > shot);
        // while the guns reload, the next broadside holds
        Assert.EndsWith(H_Localization.GetTextLang("sec"), NEW_UI_aditional.singletne.ReloadTimeL.text);
        shot = SavesManager.Statictics.canonballsShoot;
        Act("click NewControlling/Shoot");
        // The click during reload fires nothing, so the shot counter stays where it was.
        Assert.Equal(shot, (int)SavesManager.Statictics.canonballsShoot);

        // an enemy ahead: after two seconds in their cone the bow chasers fire four knippels
        Ship ahead = PirateAt(T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * 5f);
        sails = ahead.parus_HP.Get();
        Act("wait 250");
        Assert.True(ahead.parus_HP.Get() < sails);
        // The hits on the sails are credited to the player's ship.
        Assert.Equal(T_Core.MyShip, ahead.lastHitedBy);
    }

    [Fact]
    public void ChasersSunkMidVolleyFireNoMoreOnceTheirTargetIsGone()
    {
        AtSea();
        Ship me = T_Core.MyShip;
        PirateAt(me.transform.position - me.transform.forward * 5f);
        // Waits until one of the player's own balls is in flight, so the sinking below comes
        // mid-volley.
        for (int i = 0; i < 300 && !Object.FindObjectsOfType<CanonBall>().Any(c => c.Owner == me); i++) Act("wait 1");
        me.DamageShip(me.case_HP.Get() + 100, 0, 0, 0f, false, false);
        Act("wait 400");
        // After sinking, the game goes back to the map.
        Assert.True(NewGlobalMap.MapShowed);
        // Checked on each of 50 single waits, so a ball fired late by the chasers is still caught.
        for (int i = 0; i < 50; i++)
        {
            Act("wait 1");
            Assert.DoesNotContain(Object.FindObjectsOfType<CanonBall>(), c => c.Owner == me);
        }
    }

    [Fact]
    public void WithAutoshootSetTheBroadsideFiresByItselfOnceTheAimIsFull()
    {
        AtSea();
        // Autoshoot is switched on through the pause menu's settings and the game resumed before
        // any enemy appears.
        Act("click NEW_UI_aditional/PauseBt", "click H_Menu/Menu/Settings_btn", "click H_Settings/SettingsWindow/Autoshoot",
            "click H_Settings/SettingsWindow/Close_btn", "click H_Menu/Menu/Resume_btn");
        Telegraph left = T_Core.MyShip.Telegraph_LEFT;
        PirateAt(left.transform.position + left.transform.forward * 2f);
        int shot = SavesManager.Statictics.canonballsShoot;
        // No Shoot click is made; the counter can only rise by itself.
        Act("wait 200");
        Assert.True(SavesManager.Statictics.canonballsShoot > shot);
    }

    [Fact]
    public void EachArtefactKindWorksForItsEnergyAndTheShipCarriesNoMoreThanItsSlots()
    {
        AtSea();
        // Only 1.2 units to starboard, within reach of every kind of artefact.
        Ship me = T_Core.MyShip, enemy = PirateAt(me.transform.TransformPoint(1.2f, 0f, 0f));
        // A huge hull keeps the enemy afloat through all the damaging artefacts.
        enemy.Max_HP_case.Set(100000);
        enemy.case_HP.Set(100000);
        // Half hull, so a healing artefact has room to show.
        me.case_HP.Set(me.Max_HP_case.Get() / 2);
        // Indexed by artefact kind (_UnvrsalSysIndex); entry 0 is null and the loop starts at 1.
        Func<bool>[] effects =
        {
            null,
            () => me.Artef_Shld > 0f,
            () => me.case_HP.Get() > me.Max_HP_case.Get() / 2,
            () => me.AUTO_reload_left >= 100f,
            () => enemy.OctoOnMe != null,
            () => enemy.case_HP.Get() < 100000 && enemy.FireOnShip,
            () => enemy.BlindTimer > 0f,
            () => me.Artef_speedUP > 0f,
            () => me.FlameThisShip == enemy,
            () => me.Artef_magnetto > 0f,
            () => enemy.Artef_Rotor > 0f,
            () => enemy.Artef_Freez > 0f,
            () => enemy.PoisonTimer > 0f,
            () => enemy.OctoOnMe != null,
        };
        for (int kind = 1; kind < effects.Length; kind++)
        {
            // First throws if any kind from 1 up has no artefact in the item list.
            Tovar artefact = ConfigPanel.Singleton.TowarListLoad.Tovars.First(t => t._Type == AWE_global.SlotType.Artefact && t._UnvrsalSysIndex == kind);
            me.ArtefactTovar[0] = artefact;
            // A zero activation time, so the slot is not taken for recharging from the previous
            // kind.
            ConfigPanel.ArtefactACTIVATION[0] = 0f;
            // Full power and the enemy reset, so each check sees only this kind's effect and cost.
            SavesManager.Profile.currentArtefactPower = 100;
            enemy.case_HP.Set(100000);
            enemy.OctoOnMe = null;
            NewControlling.singletone.DownArtefacet(0);
            Assert.True(effects[kind](), artefact._ID);
            // Power drops by exactly the artefact's energy cost; a cost of 30 leaves 70.
            Assert.Equal(100 - artefact._ArtefEnergyCost, SavesManager.Profile.currentArtefactPower);
        }
        // while it recharges it does not work again; its seconds are tenths in the item list
        int power = SavesManager.Profile.currentArtefactPower;
        // Fired again at once, while recharging, it must cost nothing.
        NewControlling.singletone.DownArtefacet(0);
        Assert.Equal(power, SavesManager.Profile.currentArtefactPower);
        Act("wait 50");
        // The item's cooldown is in tenths of a second: 300 shows as 30, and after the wait the
        // label must read 28 to 30.
        Assert.InRange(int.Parse(NewControlling.singletone.Artefact_reload_culldown[0].text), me.ArtefactTovar[0]._ArtefCulldown / 10 - 2, me.ArtefactTovar[0]._ArtefCulldown / 10);

        // an enemy sloop carries one artefact of the four its list would give it
        ShipParams armed = Pirate;
        // Four candidate artefacts are assigned to the sloop's parameters before it is spawned.
        armed.ArtefactOnBoard = ConfigPanel.Singleton.TowarListLoad.Tovars.Where(t => t._Type == AWE_global.SlotType.Artefact).Take(4).ToArray();
        Ship sloop = T_Core.MySelf.InitShipAsPlayer(armed, 0, 100, 50f, 50f, 0f, false, true, 0f, false);
        Assert.Equal(1, sloop.ArtefactTovar.Count(t => t != null));
    }

    [Fact]
    public void ATornadoAndTheColossusStrikesHarmTheShipsInThem()
    {
        AtSea();
        Ship me = T_Core.MyShip;
        // The first tornado found in the scene; the ship is moved right into it.
        Tornado tornado = Object.FindObjectsOfType<Tornado>().First();
        me.transform.position = tornado.transform.position;
        int hull = me.case_HP.Get();
        Act("wait 60");
        Assert.True(tornado.showed);
        // Hull, sails and crew must all be hit, sails and crew judged against their maximums.
        Assert.True(me.case_HP.Get() < hull && me.parus_HP.Get() < me.Max_HP_parus.Get() && me.team_HP.Get() < me.Max_HP_team.Get());

        // A hundred units away the tornado no longer shows.
        me.transform.position = tornado.transform.position + new Vector3(100f, 0f, 0f);
        Act("wait 10");
        Assert.False(tornado.showed);
        hull = me.case_HP.Get();
        // One strike with its timer run out, so the Colossus strikes at once.
        ColossusAttack.AttackCount = 1;
        ColossusAttack.collosus_attack_timer = 0f;
        Act("wait 1");
        // Single demands exactly one damaging telegraph, the strike's warning marker.
        Telegraph strike = Object.FindObjectsOfType<Telegraph>().Single(t => t.WithDamage);
        Act("wait 60");
        // During the warning the hull is untouched; the hit comes only in the next 60.
        Assert.Equal(hull, me.case_HP.Get());
        Act("wait 60");
        Assert.True(me.case_HP.Get() < hull);
        Act("wait 30");
        // Unity's overloaded == reports the destroyed marker as null.
        Assert.True(strike == null);
    }

    // Spain's fort, for a captain at war with Spain: its towers turn on him, and each one he brings down counts, the
    // fort for the quest that asks for one
    [Fact]
    public void AFortTurnsOnACaptainOutOfFavourAndItsDestroyedTowersCount()
    {
        OnTheMap();
        // Lowers standing with fraction 2 by 200, turning its fort against the player.
        SavesManager.Fractions.ChangeFrac2Player(2, -200);
        NewEvent quest = Events.Singletone.NewEventsList.Find(e => e.ID == "DLC_Town_Quest_7");
        // Enabled directly, then accepted through the reward window's button, which moves the
        // quest to its forts step.
        Events.Singletone.EnableQuest(quest.ID); // as the town's board gives it
        Act("click NEW_UI_aditional/UI_evnt_revard/Accept");
        Assert.Equal(AWE_global.CommandTypes.IfDestroyedForts, quest.SCR[quest.EXE.Get()].type);

        CMD fort = Events.Singletone.NewEventsList.Find(e => e.ID == "Fort_2").SCR[0];
        // Stops 0.07 short of the fort's map point in x, so the ship arrives beside it rather than
        // on it.
        SailOnTheMap(new Vector3(fort.param_flo[0] - 0.07f, 0f, fort.param_flo[1]));
        Act("click NEW_UI_aditional/UI_SwitchToWorld", "wait 100");
        Ship[] towers = Ship.ShipsArray.Where(s => s.IsTower).ToArray();
        Assert.Equal(3, towers.Length);
        // All three towers carry fraction index 102.
        Assert.All(towers, t => Assert.Equal(102, t.FracIndex));

        int destroyed = SavesManager.Statictics.towersDestroyed;
        foreach (Ship tower in towers)
        {
            // a round shot leaves a tower standing, its hull's top where it was
            tower.lastHitedBy = T_Core.MyShip;
            tower.DamageShip(100, 0, 0, 0f, false, true);
            Assert.True(tower.case_HP.Get() > 0 && !tower.DEFEATED);
            // The hit must not change the tower's maximum hull.
            Assert.Equal(600, tower.Max_HP_case.Get());
            tower.DamageShip(tower.case_HP.Get() + 100, 0, 0, 0f, false, true);
        }
        Act("wait 100");
        Assert.Equal(destroyed + 3, (int)SavesManager.Statictics.towersDestroyed);
        // Step 2's saved count is 1: the fort counts once for the quest.
        Assert.Equal(1, quest.SCR[2].param_int_save.Get());
    }

    [Fact]
    public void SeaMonstersFindTheNearestShipStrikeItAndDie()
    {
        AtSea();
        Ship me = T_Core.MyShip;
        GameObject[] list = Location_Load.Instance.List.prefabs;
        Ship kraken = Object.Instantiate(list[88], me.transform.TransformPoint(0f, 0f, 2f), Quaternion.identity).GetComponent<Ship>();
        // Each monster is given its own config by hand before RecalcShipList.
        kraken.Sys_config = "SYS_kraken";
        Ship dragon = Object.Instantiate(list[123], me.transform.TransformPoint(0f, 0f, -6f), me.transform.rotation).GetComponent<Ship>();
        dragon.Sys_config = "SYS_dragon";
        // The serpent prefab keeps its Ship on a child, hence GetComponentInChildren.
        Ship serpent = Object.Instantiate(list[87], me.transform.TransformPoint(6f, 0f, 0f), Quaternion.identity).GetComponentInChildren<Ship>();
        serpent.Sys_config = "SYS_unicorn";
        // Brings the hand-made monsters into Ship.ShipsArray, where the targeting code reads them.
        Ship.RecalcShipList();
        int hull = me.case_HP.Get();
        Act("wait 400");

        // All three monsters take fraction 500.
        Assert.All(new[] { kraken, dragon, serpent }, m => Assert.Equal(500, m.FracIndex));
        Assert.Equal(me, kraken.NearestEnemyShip);
        Assert.Equal(me, serpent.NearestEnemyShip);
        Assert.True(me.case_HP.Get() < hull);
        Assert.True(me.FireOnShip);

        int killed = SavesManager.Statictics.monstersKilled;
        foreach (Ship monster in new[] { kraken, dragon, serpent })
            monster.DamageShip(monster.case_HP.Get() + 100, 0, 0, 0f, false, true);
        // Each of the three counts once as a monster killed.
        Assert.Equal(killed + 3, (int)SavesManager.Statictics.monstersKilled);
        Act("wait 400");
        // Sunk monsters are destroyed within the wait, which Unity's == shows as null.
        Assert.True(kraken == null && dragon == null && serpent == null);
    }

    // The kraken keeps to its waters at the first sea's southern edge (loc_Fight_105, where the map loader lays them):
    // the ship that sails in is struck, and may kill it
    [Fact]
    public void TheKrakenInItsWatersAtTheSeasEdgeStrikesTheShipThatSailsInAndIsFought()
    {
        OnTheMap();
        Vector3 waters = new Vector3(NewGlobalMap.GridToWrldX(63), 0f, NewGlobalMap.GridToWrldY(0));
        // The map grid cell 63, 0 holds the location whose prefab carries the kraken.
        Assert.Equal("loc_Fight_105", NewGlobalMap.prefLocation[63, 0]);
        SailOnTheMap(waters);
        Act("click NEW_UI_aditional/UI_SwitchToWorld", "wait 100");
        Ship me = T_Core.MyShip, kraken = Ship.ShipsArray.Single(s => s.Sys_config == "SYS_kraken");
        // Hull, sails and crew together; any loss at all ends the approach loop.
        Func<int> health = () => me.case_HP.Get() + me.parus_HP.Get() + me.team_HP.Get();
        int was = health();
        Act("key W", "key W");
        for (int i = 0; i < 600 && health() == was; i++)
        {
            // the helm turns the bow (-z) to the kraken; alongside, the sails come down
            Vector3 bow = -me.transform.forward, to = kraken.transform.position - me.transform.position;
            // Within 3 units, with the sails still up, S takes them down.
            if (to.magnitude < 3f && me.Ship_TargetSpeed > 0f) Act("key S");
            // Waits when close or when the bow is within about 18 degrees of the kraken (dot above
            // 0.95); otherwise a positive cross y puts the kraken to starboard, so D, else A.
            Act(to.magnitude < 3f || Vector3.Dot(bow, to.normalized) > 0.95f ? "wait 5" : Vector3.Cross(bow, to).y > 0f ? "hold D 5" : "hold A 5");
        }
        Assert.Equal(me, kraken.NearestEnemyShip);
        Assert.True(health() < was);

        int killed = SavesManager.Statictics.monstersKilled;
        kraken.DamageShip(kraken.case_HP.Get() + 100, 0, 0, 0f, false, true);
        Assert.Equal(killed + 1, (int)SavesManager.Statictics.monstersKilled);
    }

    // The dragon keeps to its waters at the same edge (loc_Fight_104): it turns to the ship that sails in, comes at it,
    // breathes fire and brings its claw down on it
    [Fact]
    public void TheDragonInItsWatersTurnsToTheShipComesAtItAndStrikes()
    {
        OnTheMap();
        // Cell 56, 0 of the same row holds the dragon's location.
        Assert.Equal("loc_Fight_104", NewGlobalMap.prefLocation[56, 0]);
        SailOnTheMap(new Vector3(NewGlobalMap.GridToWrldX(56), 0f, NewGlobalMap.GridToWrldY(0)));
        Act("click NEW_UI_aditional/UI_SwitchToWorld", "wait 30");
        Ship me = T_Core.MyShip, dragon = Ship.ShipsArray.Single(s => s.Sys_config == "SYS_dragon");
        int hull = me.case_HP.Get();
        // The starting distance, to show the dragon closed in.
        float far = (me.transform.position - dragon.transform.position).magnitude;
        Act("wait 1500");
        Vector3 to = me.transform.position - dragon.transform.position;
        // The dragon faces the ship (dot above 0.95) and is nearer than at the start.
        Assert.True(Vector3.Dot(dragon.transform.forward, to.normalized) > 0.95f && to.magnitude < far);
        Assert.True(me.case_HP.Get() < hull);
        // Its attack object lies within 1.5 of the ship, the claw brought down on it.
        Assert.True((dragon.GetComponent<Dragon_AI>().Attack.transform.position - me.transform.position).magnitude < 1.5f);
    }

    [Fact]
    public void ASunkShipPaysTheDeathPenaltyAndComesBackAtTheRespawnPointOnTheMap()
    {
        AtSea();
        int piastres = SavesManager.Profile.piastresAmount, lost = SavesManager.Statictics.lose;
        float morale = SavesManager.Profile.morale;
        // Damage beyond the whole hull sinks the ship at once.
        T_Core.MyShip.DamageShip(T_Core.MyShip.case_HP.Get() + 100, 0, 0, 0f, false, false);
        Assert.True(T_Core.MyShip.DEFEATED);
        Act("wait 400");

        Assert.True(NewGlobalMap.MapShowed);
        // The penalty is the percentage AdvCnfg.LosePiaPerc of the piastres, rounded; with 1000
        // piastres and 10 percent, 100 are taken and 900 remain.
        Assert.Equal(piastres - Mathf.RoundToInt(piastres * 0.01f * AdvCnfg.LosePiaPerc), (int)SavesManager.Profile.piastresAmount);
        Assert.Equal(lost + 1, (int)SavesManager.Statictics.lose);
        Assert.True(SavesManager.Profile.morale < morale);
        // The map's ship marker sits at the respawn point saved in the profile, height 0.
        Assert.Equal(new Vector3(SavesManager.Profile.respawnPosX, 0f, SavesManager.Profile.respawnPosY), NewGlobalMap.singletone.ShipPoint.position);
        Assert.False(T_Core.MyShip.DEFEATED);
        Assert.True(T_Core.MyShip.case_HP.Get() > 0);
        // Single again demands exactly one profile file; spaces are stripped for matching.
        string profile = Directory.GetFiles(Application.persistentDataPath, "profile.tsf", SearchOption.AllDirectories).Single();
        Assert.Contains("\"lose\":" + (lost + 1), File.ReadAllText(profile).Replace(" ", ""));
    }

    [Fact]
    public void FloatingLootComesAboardAlongsideOrAllAtOnceWithTheButton()
    {
        AtSea();
        int piastres = SavesManager.Profile.piastresAmount, sugar = Count("Sugar");
        // Dropped right where the ship is, so it comes aboard with no action.
        T_Core.MySelf.Put_PickUp(T_Core.MyShip.transform.position, -1, 100, false, null);
        // Eight units ahead, too far to come aboard on its own; only the button below brings it.
        T_Core.MySelf.Put_PickUp(T_Core.MyShip.transform.TransformPoint(0f, 0f, 8f), 0, 10, false, null);
        Act("wait 40");
        // The piastres gained from the drop at the ship are asserted as exactly 125.
        Assert.Equal(piastres + 125, (int)SavesManager.Profile.piastresAmount);
        Assert.Equal(sugar, (int)Count("Sugar"));

        Act("click NEW_UI_aditional/UI_fight_pickup", "wait 40");
        Assert.Equal(sugar + 7, (int)Count("Sugar"));
        // Nothing is left floating after the button.
        Assert.Empty(PickUp.list);
        Assert.Contains(H_Notify.singletone.Notify, n => n.gameObject.activeInHierarchy && n.GetComponentInChildren<Text>().text == "+7 ");
    }

    [Fact]
    public void RumRaisesTheCrewsMoraleByDifficultyAndTheBarAndDailyPayFollow()
    {
        AtSea();
        NewControlling helm = NewControlling.singletone;
        // The bar must land at 40 after this change.
        helm.ChangeMorale(-60, -60, -60);
        Assert.Equal(40f, helm.Morale.value);
        string pay = helm.TeamPaymentDaily.text;
        int rum = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Rum._SysIndex);
        // The drink button asks first; Btns0 confirms.
        Act("wait 5", "click NewControlling/moraleDrinkPC", "click H_Message/windowBody/Btns0");

        Assert.Equal(85f, helm.Morale.value);
        // Rum spent is 1 plus the crew total divided by 6, whole numbers only: a total of 20 costs
        // 1 + 3 = 4 bottles.
        Assert.Equal(rum - (1 + Team_managment_new.cnt_summ / 6), (int)SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Rum._SysIndex));
        Assert.NotEqual(pay, helm.TeamPaymentDaily.text);
        // The morale hint shown now is the one for the raised morale.
        Act("click NewControlling/Morale");
        Assert.Equal(H_Localization.GetTextLang("HintMorale2"), H_Message.singletone.MessageText.text);
    }

    [Fact]
    public void TheSailsFollowTheSpeedSettingAndTheWindBendsTheClothSails()
    {
        AtSea();
        // The player's ship must use BasicSails for this cast to work.
        Renderer cloth = ((BasicSails)T_Core.MyShip.sailsController).ParusesRenderer;
        Act("key W");
        // Half sails shift the texture by -0.425 in y; full sails bring it back to zero.
        Assert.Equal(new Vector2(0f, -0.425f), cloth.material.GetTextureOffset("_MainTex"));
        Act("key W");
        Assert.Equal(Vector2.zero, cloth.material.GetTextureOffset("_MainTex"));

        Ship junk = T_Core.MySelf.InitShipAsPlayer(10, 0, 0, 100, 50f, 0f, 0f, false);
        Transform batten = junk.transform.Find("JunkSails/Sail0");
        // Furled, the batten sits at the Lowered0 marker; full speed and SailsRefresh move it to
        // Hoisted0.
        Assert.Equal(junk.transform.Find("JunkSails/Lowered0").localPosition, batten.localPosition);
        junk.Ship_TargetSpeed = 1f;
        junk.SailsRefresh();
        Assert.Equal(junk.transform.Find("JunkSails/Hoisted0").localPosition, batten.localPosition);

        Ship reaper = T_Core.MySelf.InitShipAsPlayer(12, 0, 0, 100, 0f, 50f, 0f, false);
        Transform sail = reaper.transform.Find("Sails/Cloth0");
        reaper.Ship_TargetSpeed = 0.5f;
        reaper.SailsRefresh();
        Act("wait 100");
        // Half speed puts this ship's sails in the Battle setting.
        Assert.Equal(SailSetting.Battle, ((Sails_GrimReaper)reaper.sailsController).GetComponent<Rank13Ship>().CurrentSailSetting);
        // The cloth is drawn to about half height, between 0.45 and 0.55.
        Assert.InRange(sail.localScale.y, 0.45f, 0.55f);
        // A non-zero x angle is the cloth bent by the wind.
        Assert.NotEqual(0f, Mathf.DeltaAngle(0f, sail.localRotation.eulerAngles.x));
    }
}
