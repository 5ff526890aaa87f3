using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SeaJobsTests;

// The outside services: remote settings, the exception handler, and the multiplayer jobs beyond joining and leaving
// rooms (NetworkTests).
public class ServicesTests
{
    // A signed-in captain at sea and in a random room.
    H_Network InARoomAtSea()
    {
        AtSea(user: "Tester");
        Act("click H_Network/MAIN_button", "click H_Network/MAIN_List/FIRST_PANEL/AnyGame_btn", "wait 10");
        Assert.True(H_Network.InRoom);
        return H_Network.singletone;
    }

    // Another player, Bob: what his game sends reaches this one through the server.
    const int Bob = 777;

    void BobSends(string call) { Act("receive " + call); }

    // a point that far east of this ship, as the three numbers of a Vector3 on the line
    static string OffUs(float metres)
    {
        Vector3 at = T_Core.MyShip.transform.position + NewGlobalMap.OFFSET + new Vector3(metres, 0f, 0f);
        return string.Join(" ", new[] { at.x, at.y, at.z }.Select(f => f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
    }

    // his ship as his game sends it each second (H_Network.Shp), then its HP, place and artefacts (ShpHPcrd)
    Ship BobsShip(int hull, int artefact)
    {
        int map = SavesManager.Profile.map.currentMapNumber;
        BobSends($"Shp 0 {Bob} {OffUs(20f)} 90 false {map} 0 false 0 false 1 2 0 0 500 300 40 5 5 5 0 0 0 0 0 Bob false");
        BobSends($"ShpHPcrd {Bob} false 0 {OffUs(25f)} 45 false {map} {hull} 100 20 2 {artefact} 0 0 0 true");
        return Ship.ShipsArray.First(s => s.UniqueID == Bob);
    }

    [Fact]
    public void RemoteHalloweenFlagPutsTheHerbsInTheTownShop()
    {
        AtSea();
        Act("remote halloweenSellHerbs false");
        T_Core.MyShip.transform.position = Object.FindObjectOfType<TownDetector>().transform.position;
        Act("wait 60");
        Assert.True(Events.InTown);
        Assert.DoesNotContain(Events.InTown_sale_list, t => t._ID == "HalloweenHerb1");

        Act("remote halloweenIsActive true");
        TownDetector.SysEnterTown(Events.Town_Event, Events.Town_EXE);
        Assert.Contains(Events.InTown_sale_list, t => t._ID == "HalloweenHerb1");
    }

    // An exception the game logs ends it (the handler is armed as H_Core wakes), unless the crash is switched off.
    [Fact]
    public void LoggedExceptionEndsTheGameUnlessTheCrashIsSwitchedOff()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, Seed = 1 });
        ExceptionsHandler.DisableCrashOnException();
        Debug.LogException(new System.InvalidOperationException("test"));
        Assert.False(Engine.QuitRequested);

        ExceptionsHandler.RestoreCrashOnException();
        Debug.LogException(new System.InvalidOperationException("test"));
        Assert.True(Engine.QuitRequested);
    }

    // The multiplayer button is there only for a signed-in player (--user); the region chosen is kept and named; when
    // every try to connect fails, the panel goes back to its first menu and the chat says so.
    [Fact]
    public void MultiplayerNeedsASignedInPlayerAndFailingEveryTryReturnsToTheMenu()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, Seed = 1 });
        Act("wait 5");
        Assert.False(H_Network.singletone.MAIN_button.activeSelf);

        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, User = "Tester", Seed = 1 });
        H_Network network = H_Network.singletone;
        Act("wait 5");
        Assert.True(network.MAIN_button.activeSelf);

        network.ChangeRegion(2);
        Assert.Equal(2, SavesManager.Instance.Settings.networkRegion);
        Assert.Equal("US", network.RegionText.text);

        PhotonNetwork.ServerUnreachable = true;
        try
        {
            network.BTN_JoinRandomGme();
            Act("wait 600");
        }
        finally { PhotonNetwork.ServerUnreachable = false; }
        Assert.False(PhotonNetwork.connected || PhotonNetwork.connecting);
        Assert.True(network.FIRST_PANEL.activeSelf);
        Assert.False(network.LOADING.activeSelf);
        Assert.EndsWith("\n" + H_Localization.GetTextLang("no_internet_connection"), network.NewChatText.text, System.StringComparison.OrdinalIgnoreCase);
    }

    // Bob's ship comes in with his name over it, in the players' list and on the world map, and follows the HP and
    // place he sends; his chat line, his meeting the developer and his rain arrive too; and this game's own ship and
    // rain go out.
    [Fact]
    public void AnotherPlayersShipChatAndRainArriveAndOursGoOut()
    {
        H_Network network = InARoomAtSea();
        try
        {
            Ship bob = BobsShip(123, 0);
            Assert.Equal("Bob", bob.MyMarkerLabel.text);
            Assert.False(bob.is_AI);
            Assert.Contains("Bob", network.players_name.text);
            Assert.EndsWith("Bob", Ship.MapShipsArray.Select(m => m.GetComponent<MapShip>()).Single(m => m.UniquieID == Bob).PlayerName.text);
            Assert.Equal(123, bob.case_HP.Get());
            Assert.Equal(T_Core.MyShip.transform.position.x + 25f, bob.MustBeHere.x, 3);
            BobSends($"ShpHPfromClient {Bob} 50 10 false");
            Assert.Equal(10, bob.team_HP.Get());

            BobSends("NewChat \"<color=#00BFFFFF>[Bob]</color> <localization>network_player_left_game</localization>\"");
            Assert.EndsWith("[Bob]</color> left the game", network.NewChatText.text);
            BobSends("DevMeterMeet Bob");
            Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.MeetDev));
            WeatherController.RAIN = false;
            BobSends("Rain true");
            Assert.True(WeatherController.RAIN);
            Assert.Throws<System.ArgumentException>(() => BobSends("Rain yes"));

            PhotonNetwork.SentRpcs.Clear();
            Act("wait 60");
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "Shp" && (int)r.parameters[1] == T_Core.MyShip.UniqueID
                && (string)r.parameters[25] == H_profile.SENDPlayerName);
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "ShpHPcrd" && (int)r.parameters[0] == T_Core.MyShip.UniqueID);
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "DevMeterMeet");
            PhotonNetwork.SentRpcs.Clear();
            H_Network.SendRain();
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "Rain" && (bool)r.parameters[0]);
        }
        finally { NetworkTests.Disconnect(network); }
    }

    // Bob's broadside and his poison artefact reach this ship; the colossus he meets strikes here too and starts the
    // fight; a kill he makes while we fight gives half its XP, and ours is sent to him.
    [Fact]
    public void AnotherPlayersVolleyArtefactColossusAndKillReachThisGame()
    {
        H_Network network = InARoomAtSea();
        try
        {
            Ship bob = BobsShip(500, 12);
            Ship me = T_Core.MyShip;
            int hull = me.case_HP.Get();
            int ball = ConfigPanel.Singleton.TowarListLoad.Tovars.First(t => t._Type == AWE_global.SlotType.Canonballs)._SysIndex;
            BobSends($"ShootL {Bob} {me.UniqueID} {ball} 0 100 3");
            Act("wait 200");
            Assert.True(me.case_HP.Get() < hull);

            BobSends($"Artef_USE {Bob} 0 1 50777 {me.UniqueID} 50777");
            Assert.True(me.PoisonTimer > 0f);

            BobSends($"Collosus {OffUs(10f)} 3");
            Assert.Equal(2, ColossusAttack.AttackCount);
            Act("wait 5");
            Assert.True(NEW_UI_aditional.singletne.UI_fight.activeSelf);

            int xp = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);
            BobSends($"giveXP 40 {Bob}");
            Assert.Equal(xp + 20, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0));

            // and a kill of ours goes out to the others
            ShipParams brig = ShipListLoader.SingletoneEnemy.ShipParams.Find(p => p.ID == "Бриг_2");
            Ship enemy = T_Core.MySelf.InitShipAsPlayer(brig, 0, 2, me.transform.position.x + 60f, me.transform.position.z, 0f, false, true, 0f, false);
            PhotonNetwork.SentRpcs.Clear();
            enemy.DamageShip(enemy.case_HP.Get() + brig.Base_DefCase, 0, 0, 0f, false, true);
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "giveXP" && (int)r.parameters[1] == me.UniqueID);
        }
        finally { NetworkTests.Disconnect(network); }
    }
}
