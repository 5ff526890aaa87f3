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
        SeaJobsTests.Start(user: "Tester");
        return H_Network.singletone;
    }

    // Photon's rooms and connection outlive Engine.Reset(); H_Network reconnects while a connection is asked for.
    internal static void Disconnect(H_Network network)
    {
        network.LeaveRoom();
        PhotonNetwork.Disconnect();
        SeaBattleTests.Frames(3);
    }

    // The lobby from its buttons: a named game is created closed to the public (its creator opens it) and left; while
    // another player keeps it, joining the same name joins that room; the region list picks a region; the allies' and
    // the automatic search's switches (on, the search joins any game).
    [Fact]
    public void NamedRoomIsCreatedOpenedLeftJoinedAgainAndTheLobbySwitches()
    {
        H_Network network = OpenGame();
        Player player = new Player(TextWriter.Null);
        try
        {
            player.Act("click H_Network/MAIN_button");
            player.Act("click H_Network/MAIN_List/FIRST_PANEL/NamedGame_btn");
            player.Act("click H_Network/MAIN_List/PRIVATE/joinOrCreate");
            player.Act("wait 10");
            Assert.False(PhotonNetwork.connected || PhotonNetwork.connecting);
            Assert.False(network.LOADING.activeSelf);

            player.Act("set H_Network/MAIN_List/PRIVATE/RoomName Har");
            Assert.False(network.joinOrCreate.interactable);
            player.Act("set H_Network/MAIN_List/PRIVATE/RoomName Harbour");
            player.Act("click H_Network/MAIN_List/PRIVATE/joinOrCreate");
            player.Act("wait 10");
            Assert.True(H_Network.InRoom);
            Assert.Equal("Harbour", PhotonNetwork.room.Name);
            Assert.False(PhotonNetwork.room.IsVisible);
            Assert.True(network.ANYGAME.activeSelf && network.StatusText.activeSelf);
            Assert.EndsWith(" Harbour", network.JoinedTo.text);
            player.Act("click H_Network/MAIN_List/ANYGAME/OpenPublicBtn");
            Assert.True(PhotonNetwork.room.IsVisible && network.ON_openpublic.activeSelf);

            Room room = PhotonNetwork.room;
            PhotonNetwork.OtherPlayerInRoom(true);
            player.Act("click H_Network/MAIN_List/ANYGAME/Leave_btn");
            player.Act("wait 5");
            Assert.False(H_Network.InRoom || network.StatusText.activeSelf);
            Assert.True(network.FIRST_PANEL.activeSelf);
            player.Act("click H_Network/MAIN_List/FIRST_PANEL/NamedGame_btn");
            player.Act("click H_Network/MAIN_List/PRIVATE/joinOrCreate");
            player.Act("wait 10");
            Assert.Same(room, PhotonNetwork.room);
            Assert.False(PhotonNetwork.isMasterClient || network.OpenPublicBtn.activeSelf);
            PhotonNetwork.OtherPlayerInRoom(false);
            player.Act("click H_Network/MAIN_List/ANYGAME/Leave_btn");
            player.Act("wait 5");

            player.Act("click H_Network/MAIN_button_region");
            player.Act("click H_Network/MAIN_button_region/RegionList/JP");
            Assert.False(network.RegionList.activeSelf);
            Assert.Equal("JP", network.RegionText.text);
            Assert.Equal(5, SavesManager.Instance.Settings.networkRegion);

            bool allies = SavesManager.Instance.Settings.networkAllAlly;
            player.Act("click H_Network/MAIN_List/ON_alliesBTN");
            Assert.NotEqual(allies, SavesManager.Instance.Settings.networkAllAlly);
            Assert.Equal(!allies, network.ON_allies.activeSelf);
            player.Act("click H_Network/MAIN_List/FIRST_PANEL/AutoFind_btn");
            Assert.True(SavesManager.Instance.Settings.networkAutofind && network.AutoFindON.activeSelf);
            player.Act("wait 300");
            Assert.True(H_Network.InRoom);
        }
        finally { Disconnect(network); }
    }

    // Any game with no open room creates a public one, its creator the master; in it a quick chat phrase is said with
    // the player's name and goes to the others by its key; Return opens the chat line, the typed text goes out on the
    // second Return with the name and through the word filter, and the chat hides after its time; the room sends at
    // the scene's frequencies (the tornadoes each second, the ship's HP and place twice a second).
    [Fact]
    public void AnyGameCreatesAPublicRoomWhereTheChatIsSaidAndTheRoomSendsAtItsFrequencies()
    {
        H_Network network = OpenGame();
        Player player = new Player(TextWriter.Null);
        try
        {
            player.Act("click H_Network/MAIN_button");
            player.Act("click H_Network/MAIN_List/FIRST_PANEL/AnyGame_btn");
            player.Act("wait 10");
            Assert.True(H_Network.InRoom && PhotonNetwork.room.IsVisible && PhotonNetwork.isMasterClient);
            Assert.False(network.OpenPublicBtn.activeSelf);
            Assert.EndsWith(H_Localization.GetTextLang("Radnom"), network.JoinedTo.text);
            PhotonNetwork.SentRpcs.Clear();
            player.Act("click NEW_UI_aditional/UI_chat_btn");
            player.Act("click NEW_UI_aditional/UI_chat_list/chat_help");
            Assert.False(NEW_UI_aditional.singletne.UI_chat_list.gameObject.activeSelf);
            Assert.EndsWith("[" + H_profile.SENDPlayerName + "]</color> Help!", network.NewChatText.text);
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "NewChat"
                && ((string)r.parameters[0]).EndsWith("<localization>chat_help</localization>"));
            player.Act("key Return");
            player.Act("set H_Network/NewChatInput ahoy shit");
            player.Act("key Return");
            Assert.False(network.NewChatInput.gameObject.activeSelf);
            string line = network.NewChatText.text.Substring(network.NewChatText.text.LastIndexOf('\n') + 1);
            Assert.Equal("<color=#00BFFFFF>[" + H_profile.SENDPlayerName + "]</color> ahoy ****", line);
            Assert.Contains(PhotonNetwork.SentRpcs, r => r.methodName == "NewChat" && (string)r.parameters[0] == line);

            PhotonNetwork.SentRpcs.Clear();
            player.Act("wait 250");
            Assert.InRange(PhotonNetwork.SentRpcs.Count(r => r.methodName == "Torn1"), 4, 5);
            Assert.InRange(PhotonNetwork.SentRpcs.Count(r => r.methodName == "ShpHPcrd" && (int)r.parameters[0] == T_Core.MyShip.UniqueID), 9, 10);
            player.Act("wait 350");
            Assert.False(network.NewChatText.gameObject.activeSelf);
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
        SeaJobsTests.AtSea(user: "Tester");
        H_Network network = H_Network.singletone;
        Player player = new Player(TextWriter.Null);
        foreach (string action in new[] { "click H_Network/MAIN_button", "click H_Network/MAIN_List/FIRST_PANEL/AnyGame_btn", "wait 10" })
            player.Act(action);
        try
        {
            Room room = PhotonNetwork.room;
            GameObject fight = Events.Singletone.NewEventsList.Where(e => e.ENABLE.Get() == 1).SelectMany(e => e.SCR.Skip(e.EXE.Get()))
                .First(c => c.type == AWE_global.CommandTypes.Fight && c.visualComponent != null && c.visualComponent.activeSelf).visualComponent;
            SavesManager.Profile.totemBuffs[2] = 3;
            int money = SavesManager.Profile.piastresAmount.Get();

            player.Act("click H_Network/MAIN_List/Tournament_btn");
            player.Act("wait 350");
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
