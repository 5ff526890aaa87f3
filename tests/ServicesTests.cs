using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The outside services: remote settings, the exception handler, the ad timer, leaderboards, and the multiplayer
// jobs beyond joining and leaving rooms (NetworkTests).
public class ServicesTests
{
    readonly Player player = new Player(TextWriter.Null);

    void Act(string action) { player.Act(action); }

    // A new game's ship out at sea, every window shut (as TradeTests does).
    void AtSea()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, User = "Tester", Seed = 1 });
        SavesManager.Profile.tutorialAsked = true;
        H_Menu.singletone.MM_Play();
        Act("wait 100");
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
        Act("wait 100");
        ConfigPanel.Singleton.Call_BACK_All();
    }

    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    [Fact]
    public void RemoteHalloweenFlagPutsTheHerbsInTheTownShop()
    {
        AtSea();
        RemoteSettings.SetRemoteValue("halloweenSellHerbs", false);
        T_Core.MyShip.transform.position = Object.FindObjectOfType<TownDetector>().transform.position;
        Act("wait 60");
        Assert.True(Events.InTown);
        Assert.DoesNotContain(Events.InTown_sale_list, t => t._ID == "HalloweenHerb1");

        RemoteSettings.SetRemoteValue("halloweenIsActive", true);
        TownDetector.SysEnterTown(Events.Town_Event, Events.Town_EXE);
        Assert.Contains(Events.InTown_sale_list, t => t._ID == "HalloweenHerb1");
    }

    // The ad-timer prefab NEW_UI_aditional carries (nothing in the game places it yet): its countdown text shows its
    // background only while there is a time, and the watch-ad icon follows its flag.
    [Fact]
    public void AdTimerShowsItsBackgroundWithItsCountdownAndTheWatchAdIcon()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, Seed = 1 });
        AdvertisingTimer timer = Object.Instantiate(Field<AdvertisingTimer>(NEW_UI_aditional.singletne, "adTimerPrefab"),
            NEW_UI_aditional.singletne.transform);
        Component background = Field<Component>(timer, "timeBgImage");

        Assert.Equal("", timer.TimeText);
        Assert.False(background.gameObject.activeSelf);
        timer.TimeText = "04:59";
        Assert.True(background.gameObject.activeSelf);
        timer.WatchAdVisibility = false;
        Assert.False(timer.WatchAdVisibility);
        timer.WatchAdVisibility = true;
        Assert.True(timer.WatchAdVisibility);
    }

    // The arena's end (ExploreLandingArena.GiveReward, ExitArena): the score goes to the arena board, and the board is
    // shown only once the black screen has gone.
    [Fact]
    public void ArenaScoreIsKeptAndTheBoardWaitsForTheBlackScreen()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, Seed = 1 });
        Services.Leaderboards.Scores.Clear();
        Services.Leaderboards.Shown.Clear();

        H_Leaderboards.AddScoreToArenaLeaderboard(120);
        Assert.Equal(new long[] { 120 }, Services.Leaderboards.Scores["arena"]);

        H_blackScreen.ShowBlackScreen(null);
        H_Leaderboards.ShowLeaderboardAfterBlackscreen();
        Act("wait 60");
        Assert.Empty(Services.Leaderboards.Shown);
        H_blackScreen.HideBlackScreen();
        Act("wait 60");
        Assert.Equal(new[] { "arena" }, Services.Leaderboards.Shown);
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

    // In a room, Return opens the chat line, the typed text goes out on the second Return with the player's name and
    // through the word filter, it is sent to the others, and the chat hides after its time.
    [Fact]
    public void ChatLineShowsWithTheNameFilteredAndHides()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, User = "Tester", Seed = 1 });
        H_Network network = H_Network.singletone;
        network.BTN_JoinRandomGme();
        Act("wait 10");
        try
        {
            Assert.True(H_Network.InRoom);
            PhotonNetwork.SentRpcs.Clear();
            Act("key Return");
            Assert.True(network.NewChatInput.gameObject.activeSelf);
            UserActions.Set(network.NewChatInput.gameObject, "ahoy shit");
            Act("key Return");

            Assert.False(network.NewChatInput.gameObject.activeSelf);
            string line = network.NewChatText.text.Substring(network.NewChatText.text.LastIndexOf('\n') + 1);
            Assert.Equal("<color=#00BFFFFF>[" + H_profile.SENDPlayerName + "]</color> ahoy ****", line);
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "NewChat" && (string)r.parameters[0] == line);
            Assert.True(network.NewChatText.gameObject.activeSelf);
            Act("wait 600");
            Assert.False(network.NewChatText.gameObject.activeSelf);
        }
        finally { network.LeaveRoom(); PhotonNetwork.Disconnect(); Act("wait 3"); }
    }

    // At sea in a room: the rain another player's weather sends starts it here, and this game's rain goes out to the others.
    [Fact]
    public void RainArrivesFromAnotherPlayerAndOursIsSent()
    {
        AtSea();
        H_Network network = H_Network.singletone;
        network.BTN_JoinRandomGme();
        Act("wait 10");
        try
        {
            Assert.True(H_Network.InRoom);
            WeatherController.RAIN = false;
            PhotonNetwork.DeliverFromServer(network.GetComponent<PhotonView>(), "Rain", true);
            Assert.True(WeatherController.RAIN);

            PhotonNetwork.SentRpcs.Clear();
            H_Network.SendRain();
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "Rain" && (bool)r.parameters[0]);
        }
        finally { network.LeaveRoom(); PhotonNetwork.Disconnect(); Act("wait 3"); }
    }
}
