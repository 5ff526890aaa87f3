using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Multiplayer as the network panel's buttons drive it (H_Network's methods) over the Photon stand-in.
public class NetworkTests
{
    static H_Network OpenGame()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, User = "Tester", Seed = 1 });
        return H_Network.singletone;
    }


    // Photon's rooms and connection outlive Engine.Reset(); H_Network reconnects while a connection is asked for.
    static void Disconnect(H_Network network)
    {
        network.LeaveRoom();
        PhotonNetwork.Disconnect();
        SeaBattleTests.Frames(3);
    }

    [Fact]
    public void NamedRoomIsCreatedClosedToThePublicAndLeft()
    {
        H_Network network = OpenGame();
        try
        {
            network.ShowJoinMenu();
            network.JoinOrCreate();
            SeaBattleTests.Frames(10);
            Assert.False(PhotonNetwork.connected || PhotonNetwork.connecting);
            Assert.False(network.LOADING.activeSelf);

            UserActions.Set(network.RoomName.gameObject, "Harbour");
            network.JoinOrCreate();
            SeaBattleTests.Frames(10);

            Assert.True(H_Network.InRoom);
            Assert.Equal("Harbour", PhotonNetwork.room.Name);
            Assert.False(PhotonNetwork.room.IsVisible);
            Assert.True(network.ANYGAME.activeSelf && network.StatusText.activeSelf && network.OpenPublicBtn.activeSelf);
            Assert.EndsWith(" Harbour", network.JoinedTo.text);

            network.Toggle_openToPublic();
            Assert.True(PhotonNetwork.room.IsVisible);

            network.LeaveRoom();
            SeaBattleTests.Frames(5);
            Assert.False(H_Network.InRoom);
            Assert.Null(PhotonNetwork.room);
            Assert.False(network.StatusText.activeSelf);
            Assert.True(network.FIRST_PANEL.activeSelf);
        }
        finally { Disconnect(network); }
    }

    [Fact]
    public void RandomJoinWithNoOpenRoomCreatesAPublicOne()
    {
        H_Network network = OpenGame();
        try
        {
            network.BTN_JoinRandomGme();
            SeaBattleTests.Frames(10);

            Assert.True(H_Network.InRoom);
            Assert.True(PhotonNetwork.room.IsVisible);
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.False(network.OpenPublicBtn.activeSelf);
            Assert.EndsWith(H_Localization.GetTextLang("Radnom"), network.JoinedTo.text);
        }
        finally { Disconnect(network); }
    }

    // After leaving, the client is back on the master server and idle; joining again must not be cut by the idle
    // timeout (idleDisconnectTimeoutSec, 30 s) that started when the first room was left.
    [Fact]
    public void RoomJoinedAfterLeavingOneIsKeptPastTheIdleTimeout()
    {
        H_Network network = OpenGame();
        try
        {
            network.BTN_JoinRandomGme();
            SeaBattleTests.Frames(10);
            network.LeaveRoom();
            SeaBattleTests.Frames(5);
            network.BTN_JoinRandomGme();
            SeaBattleTests.Frames(10);
            Assert.True(H_Network.InRoom);

            SeaBattleTests.Frames(1600);
            Assert.True(H_Network.InRoom);
            Assert.True(PhotonNetwork.connected);
        }
        finally { Disconnect(network); }
    }

    // The tournament, from the multiplayer list at sea: behind the black screen the game is saved, the quests' markers
    // hide, the totems' blessings go and the client reconnects into a tournament room; the spectator's ship leaves the
    // sea; leaving the tournament loads the saved game back.
    [Fact]
    public void TournamentSavesHidesTheQuestsReconnectsAndLeavingLoadsTheSavedGame()
    {
        H_Network network = OpenGame();
        Player player = new Player(TextWriter.Null);
        SavesManager.Profile.tutorialAsked = true;
        H_Menu.singletone.MM_Play();
        foreach (string action in new[] { "wait 100", "click NEW_UI_aditional/UI_SwitchToWorld", "wait 100",
            "click H_Network/MAIN_button", "click H_Network/MAIN_List/FIRST_PANEL/AnyGame_btn", "wait 10" })
            player.Act(action);
        try
        {
            Room room = PhotonNetwork.room;
            GameObject fight = Events.Singletone.NewEventsList.Where(e => e.ENABLE.Get() == 1).SelectMany(e => e.SCR.Skip(e.EXE.Get()))
                .First(c => c.type == AWE_global.CommandTypes.Fight && c.visualComponent != null && c.visualComponent.activeSelf).visualComponent;
            SavesManager.Profile.totemBuffs[2] = 3;
            int money = SavesManager.Profile.piastresAmount.Get();

            player.Act("click H_Network/MAIN_List/Tournament_btn");
            player.Act("wait 200");
            Assert.True(H_Network.TournamentMode && network.Tournament_V.activeSelf);
            Assert.False(fight.activeSelf);
            Assert.Equal(0, SavesManager.Profile.totemBuffs[2].Get());
            Assert.True(H_Network.InRoom);
            Assert.NotSame(room, PhotonNetwork.room);

            SavesManager.Profile.ChangePiastres(500);
            player.Act("click H_Network/MAIN_List/ON_SpactatorBTN");
            Assert.False(T_Core.MyShip.gameObject.activeSelf);

            player.Act("click H_Network/MAIN_List/Tournament_btn");
            player.Act("wait 200");
            Assert.False(H_Network.TournamentMode || network.Tournament_V.activeSelf);
            Assert.True(T_Core.MyShip.gameObject.activeSelf);
            Assert.Equal(money, SavesManager.Profile.piastresAmount.Get());
            Assert.Equal(3, SavesManager.Profile.totemBuffs[2].Get());
        }
        finally { Disconnect(network); }
    }
}
