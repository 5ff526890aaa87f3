using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Boarding and landings, as the player plays them through the start: the deck fight after a boarding, the captain and
// pistol choice, fighting on foot, the land missions, and dying there.
public class LandingJobsTests
{
    static readonly Player player = new Player(TextWriter.Null);

    static void Act(params string[] lines)
    {
        foreach (string line in lines) player.Act(line);
    }

    static string data;

    // a captain past the first start, at sea
    static void AtSea()
    {
        data = Directory.CreateTempSubdirectory().FullName;
        Program.Start(new Options { DataFolder = data });
        if (H_Menu.singletone.Profile.activeSelf) Act("set H_Menu/Profile/PlayerName Morgan", "key Return", "wait 100");
        Act("click H_Menu/Menu/Play_btn", "wait 300");
        Program.Start(new Options { DataFolder = data });
        Act("click H_Menu/Menu/Play_btn", "wait 200", "click NEW_UI_aditional/UI_SwitchToWorld", "wait 50");
        mouseX = 0f;
    }

    // an enemy ship alongside, grappled as NewControlling does when its boarding timer is full
    static Ship Board()
    {
        AtSea();
        return Grapple();
    }

    static Ship Grapple()
    {
        Vector3 at = T_Core.MyShip.transform.position;
        ShipParams pirate = ShipListLoader.SingletoneEnemy.ShipParams.First(s => s.ID == "Пират_2");
        Ship enemy = T_Core.MySelf.InitShipAsPlayer(pirate, -1, 0, at.x, at.z + 0.5f, 15f, false, true, 0f, true);
        T_Core.MyShip.UnderAbordage = enemy;
        enemy.UnderAbordage = T_Core.MyShip;
        enemy.BoardedOnce = true;
        Explore.Singletone.InitBoarding();
        Act("wait 2");
        return enemy;
    }

    // the treasure event's landing (Treasure_1, its location reached as MicroEvent reports it), on the mission the
    // seed picks when the landing logic starts
    static NewEvent LandForTreasure(int seed)
    {
        AtSea();
        NewEvent treasure = Events.Singletone.NewEventsList.First(e => e.ID == "Treasure_1");
        treasure.Answer_FORVARD = true;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(treasure, true);
        for (int i = 0; i < 100 && GameObject.Find("LandingTotemLogic") == null; i++) Act("wait 1");
        Random.InitState(seed);
        Act("wait 60");
        return treasure;
    }

    // the captain turns to a place with the mouse and runs there
    static float mouseX;

    static bool WalkTo(float x, float z)
    {
        Transform me = Explore.Singletone.Personague;
        for (int i = 0; i < 300 && Explore.ExploreMode; i++)
        {
            float dx = x - me.position.x, dz = z - me.position.z;
            if (dx * dx + dz * dz < 0.0004f) return true;
            float turn = Mathf.DeltaAngle(me.eulerAngles.y, (float)System.Math.Atan2(dx, dz) * Mathf.Rad2Deg);
            if (Mathf.Abs(turn) > 4f)
            {
                mouseX += turn / 0.1625f;
                Act("mouse " + (int)mouseX + " 0", "wait 15");
            }
            Act("hold W 4");
        }
        return false;
    }

    static Skeleton[] Crew(bool allies)
    {
        return Explore.AllEnemOrAllay.Where(s => s != null && s.Allay == allies && s.HP > 0f).ToArray();
    }

    [Fact]
    public void BoardingFightsOnTheJoinedDecksAndVictoryGivesTheTrophyShip()
    {
        Ship enemy = Board();
        Assert.True(Explore.AbordageMode);
        Assert.Equal(T_Core.MyShip.CrewSpounPoints.childCount, Crew(true).Length);
        Assert.Equal(enemy.CrewSpounPoints.childCount + 1, Crew(false).Length);
        float forces = Explore.Singletone.ForcesSlider.value;
        float enemyHP = Crew(false).Sum(s => s.HP);

        Act("wait 500");
        Assert.True(Crew(false).Sum(s => s.HP) < enemyHP);
        Assert.NotEqual(forces, Explore.Singletone.ForcesSlider.value);

        // the last blows
        foreach (Skeleton foe in Crew(false)) foe.DamageIt(500f, true, false, Explore.Singletone.Personague);
        Assert.True(NewControlling.singletone.BoardingResult.activeSelf);
        int ships = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.SHIP);
        Act("click NewControlling/BoardingResult/Trophy_btn");
        Assert.Equal(ships + 1, SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.SHIP));
        Vector3 exit = Explore.Singletone.ExitAreaInited.transform.position;
        WalkTo(exit.x, exit.z);
        Act("wait 60");
        Assert.False(Explore.AbordageMode);
        Assert.Equal("H_Camera_Main", H_camera.CurCamera.name);
        Assert.Equal(0, enemy.team_HP.Get());
    }

    [Fact]
    public void TheGamePausesUntilTheCaptainAndAPistolAreChosen()
    {
        AtSea();
        int pistol = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == "Pistol01")._SysIndex;
        SavesManager.Profile.AddTovarUNIVERSAL(356, 1);
        SavesManager.Profile.AddTovarUNIVERSAL(pistol, 1);
        Grapple();
        Assert.True(H_Core.Pause);
        Assert.False(Explore.Singletone.UI_PistolsPanel.gameObject.activeSelf);

        Act("click Explore/UI_Land/SwitchPers/Woman_btn");
        Assert.True(Explore.Singletone.WOMAN_PERS);
        Assert.True(H_Core.Pause);
        Act("wait 1");
        GameObject tile = Explore.Singletone.UI_PistolsPanel.GetChild(0).gameObject;
        Assert.Equal("15 + " + ConfigPanel.__AbordReload, tile.transform.Find("Damage").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Damage", tile.transform.Find("pistol_damage").GetComponent<UnityEngine.UI.Text>().text);

        Act("click Explore/UI_Land/UI_PistolsPanel/" + tile.name);
        Assert.False(H_Core.Pause);
        Assert.True(Explore.Singletone.UI_Shoot.gameObject.activeSelf);
        Assert.True(Explore.Singletone.PersWoman.gameObject.activeSelf);
        Assert.False(Explore.Singletone.PersMen.gameObject.activeSelf);
    }

    [Fact]
    public void TheTreasureLandingOpensItsGatesToTheTreasureAndTheEventMovesOn()
    {
        NewEvent treasure = LandForTreasure(4);
        Assert.Equal(3, Explore.Level_Type);
        Assert.Equal("Open gates", Explore.Singletone.LandQwestTitle.text);
        Assert.False(H_Core.Pause);

        Assert.True(WalkTo(-0.12f, 4.05f));
        Act("wait 30");
        Assert.True(GameObject.Find("MainGateFnd").GetComponent<Gates>().Opened);
        WalkTo(-0.12f, 4.283f);
        Act("wait 60");
        Assert.False(Explore.ExploreMode);
        Assert.Equal(2, treasure.EXE.Get());
        Assert.Equal("You passed the traps and found the treasure.", M_Event_ResultWin.singletone.mainText.text);
    }

    [Fact]
    public void OnFootTheCaptainRunsCallsTheShipsVolleyAndCutsASkeleton()
    {
        LandForTreasure(4);
        Transform me = Explore.Singletone.Personague;
        Vector3 start = me.position;
        Act("hold W 25");
        Assert.True((me.position - start).magnitude > 0.08f);

        Act("key Space", "wait 2");
        Assert.True(Explore.Singletone.CanonsReload.fillAmount < 0.1f);
        Assert.NotNull(Object.FindObjectOfType<LandShoot>());

        Skeleton foe = Crew(false).OrderBy(f => (f.transform.position - me.position).sqrMagnitude).First();
        for (int i = 0; i < 30 && foe.HP >= 100f; i++)
        {
            WalkTo(foe.transform.position.x, foe.transform.position.z);
            Act("press 0", "wait 60");
        }
        Assert.True(Explore.Singletone.Weapon);
        Assert.True(foe.HP < 100f);
    }

    [Fact]
    public void ACaptainKilledOnLandWakesOnTheMapAndTheGameIsSaved()
    {
        LandForTreasure(4);
        string profile = Directory.GetFiles(data, "profile.tsf", SearchOption.AllDirectories).Single();
        File.SetLastWriteTimeUtc(profile, System.DateTime.UtcNow.AddHours(-1));
        Explore.Singletone.DamagePlayer(500f, true);
        Act("wait 250");
        Assert.True(File.GetLastWriteTimeUtc(profile) > System.DateTime.UtcNow.AddMinutes(-1));
        Assert.False(Explore.ExploreMode);
        Assert.True(NewGlobalMap.MapShowed);
        Assert.Null(Explore.Singletone.mainlandScene);
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("LOCATION_LAND").isLoaded);
    }

    [Fact]
    public void AQuestLandingRunsItsTasksAndTheEventMovesOnWhenTheCaptainSailsAway()
    {
        AtSea();
        NewEvent quest = Events.Singletone.NewEventsList.First(e => e.ID == "Frac_2_1");
        int map = ConfigPanel.Singleton.TowarListLoad.Tovars[310]._SysIndex;
        int maps = SavesManager.Profile.GetTowarCountUNIVERSAL(map);
        quest.ENABLE.Set(1);
        quest.EXE.Set(2);
        quest.Answer_FORVARD = true;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(quest, true);
        Act("wait 80");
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
        Assert.Equal(4, quest.EXE.Get());
        Assert.Equal(7, (int)landing.param_int_save);
    }

    [Fact]
    public void TheArenaBuysItsWavesPaysForThemAndTheRewardGoesToTheLeaderboard()
    {
        AtSea();
        NewEvent arena = Events.Singletone.NewEventsList.First(e => e.ID == "DLC_Town_Arena");
        arena.ENABLE.Set(1);
        arena.EXE.Set(1);
        Events.Singletone.NEW_DisablingEnablingEventsPoint(arena, true);
        Act("wait 80", "key Return", "wait 5");
        Assert.True(Explore.ExploreMode);
        Assert.Equal("1", Explore.Singletone.ArenaTimeLeftText.text);
        // wave 1's budget of 9 buys three sailors (3 points each)
        Assert.Equal(3, Crew(false).Length);

        foreach (Skeleton fighter in Crew(false)) fighter.DamageIt(500f, true, false, Explore.Singletone.Personague);
        Act("wait 100");
        Assert.Equal("200", Explore.Singletone.ArenaPointsText.text);
        Assert.Equal("2", Explore.Singletone.ArenaTimeLeftText.text);
        Assert.Equal(100f, Explore.Singletone.UI_HP.value);
        Assert.Equal("Take the reward", H_Message.singletone.Btns[0].GetComponentInChildren<UnityEngine.UI.Text>().text);

        int piastres = SavesManager.Profile.piastresAmount;
        Act("key Return", "wait 60");
        Assert.False(Explore.ExploreMode);
        Assert.Equal(piastres + 200, (int)SavesManager.Profile.piastresAmount);
        Assert.Contains(200L, Services.Leaderboards.Scores.Values.SelectMany(s => s));
    }

    [Fact]
    public void ACaptainKilledOnDeckWatchesTheCrewAndTheBoardingIsLostWithIt()
    {
        Board();
        Explore.Singletone.DamagePlayer(500f, true);
        Assert.True(Explore.Singletone.PlayerDied);
        Act("wait 200");
        Assert.Equal("H_Camera_Killed", H_camera.CurCamera.name);
        Assert.True(Explore.AbordageMode);

        foreach (Skeleton mate in Crew(true)) mate.DamageIt(500f, true, false, null);
        Assert.False(Explore.AbordageMode);
        Assert.Equal(0, T_Core.MyShip.team_HP.Get());
        Assert.Equal(1, (int)SavesManager.Statictics.abordagesFailed);
    }
}
