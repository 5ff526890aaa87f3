// Multiplayer and the other outside services (issue 16): what the network code reads in the scene beyond its fields.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupNetwork(Dictionary<string, GameObject> scene)
        {
            // the sea camera's first two children are its rain and its wind (WeatherController turns both on and off,
            // H_Network.Rain the rain another player's weather sends)
            Transform seaCamera = scene["H_Camera_Main"].transform;
            string[] names = { "Rain", "Wind" };
            for (int i = 0; i < names.Length; i++)
            {
                GameObject effect = seaCamera.childCount > i ? seaCamera.GetChild(i).gameObject : Kid(seaCamera.gameObject, names[i]);
                if (effect.GetComponent<ParticleSystem>() == null) effect.AddComponent<ParticleSystem>();
            }

            // another player's ship on the world map (H_Network.Shp): a MapShip tinted by its SpriteRenderer, the
            // player's name, and the two flags under its model (children 0/3 and 0/4)
            H_Network network = scene["H_Network"].GetComponent<H_Network>();
            Object.DestroyImmediate(network.OtherShipOnMap_Prefab);
            Resources.Register("OtherShipOnMap", () =>
            {
                GameObject ship = new GameObject("OtherShipOnMap", typeof(SpriteRenderer), typeof(MapShip));
                GameObject model = Kid(ship, "Model");
                for (int i = 0; i < 5; i++)
                {
                    GameObject part = Kid(model, "Part" + i);
                    if (i >= 3) part.AddComponent<MeshFilter>().gameObject.AddComponent<MeshRenderer>().gameObject.AddComponent<H_Flag>();
                }
                ship.GetComponent<MapShip>().PlayerName = Kid(ship, "PlayerName").AddComponent<TextMesh>();
                return ship;
            });
            network.OtherShipOnMap_Prefab = (GameObject)Resources.Load("OtherShipOnMap", typeof(GameObject));
            // the multiplayer panel: its button opens the list; the first panel joins any game; in a game, leave it; the
            // tournament's toggle (its tick Tournament_V), its info, and the spectator's toggle (its tick ON_Spactator)
            network.MAIN_button.GetComponent<Button>().onClick.AddListener(network.Toggle_LIST_ref);
            Kid(network.MAIN_button, "Text").AddComponent<Text>().text = "Multiplayer";
            foreach (GameObject panel in new[] { network.FIRST_PANEL, network.LOADING, network.ANYGAME, network.PRIVATE })
                panel.transform.SetParent(network.MAIN_List.transform, false);
            // the room joined shows in the in-game panel; the region button beside the multiplayer one names the region
            // and opens its list, an entry for each of H_Network's regions (auto, EU, US, AU, Asia, JP)
            network.JoinedTo.transform.SetParent(network.ANYGAME.transform, false);
            network.MAIN_button_region.GetComponent<Button>().onClick.AddListener(network.ToggleRegionList);
            network.RegionText.transform.SetParent(network.MAIN_button_region.transform, false);
            network.RegionList.transform.SetParent(network.MAIN_button_region.transform, false);
            string[] regions = { "Auto", "EU", "US", "AU", "Asia", "JP" };
            for (int i = 0; i < regions.Length; i++)
            {
                GameObject region = Kid(network.RegionList, regions[i]);
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(region.AddComponent<Button>().onClick, network.ChangeRegion, i);
                Text label = Kid(region, "Text").AddComponent<Text>();
                label.text = regions[i];
                if (i == 0) label.gameObject.AddComponent<H_locaHolder>().LocaLink = "network_auto";
            }
            network.RegionList.SetActive(false);
            // the first panel: any game, a named game (the join menu: its name field and join button), and the
            // automatic search with its tick
            MenuButton(network.FIRST_PANEL, Kid(network.FIRST_PANEL, "AnyGame_btn"), "Any game", network.BTN_JoinRandomGme);
            MenuButton(network.FIRST_PANEL, Kid(network.FIRST_PANEL, "NamedGame_btn"), "Named game", network.ShowJoinMenu);
            network.RoomName.transform.SetParent(network.PRIVATE.transform, false);
            network.RoomName.onValueChanged.AddListener(name => network.OnChangeRoomName());
            MenuButton(network.PRIVATE, network.joinOrCreate.gameObject, "Join", network.JoinOrCreate);
            GameObject autoFind = Kid(network.FIRST_PANEL, "AutoFind_btn");
            MenuButton(network.FIRST_PANEL, autoFind, "Auto find", network.Toggle_AutoFind);
            Tick(network.AutoFindON, autoFind);
            // in a game: leave it, open it to the public (its creator only) with its tick
            MenuButton(network.ANYGAME, Kid(network.ANYGAME, "Leave_btn"), "Leave", network.LeaveRoom);
            MenuButton(network.ANYGAME, network.OpenPublicBtn, "Open to all", network.Toggle_openToPublic);
            Tick(network.ON_openpublic, network.OpenPublicBtn);
            // all players allies, with its tick (the tournament hides it)
            MenuButton(network.MAIN_List, network.ON_alliesBTN, "All allies", network.Toggle_allay);
            Tick(network.ON_allies, network.ON_alliesBTN);
            GameObject tournament = Kid(network.MAIN_List, "Tournament_btn");
            MenuButton(network.MAIN_List, tournament, "Tournament", network.ToggleTournament);
            Tick(network.Tournament_V, tournament);
            network.Tournament_V.SetActive(false);
            MenuButton(network.MAIN_List, Kid(network.MAIN_List, "TournamentInfo_btn"), "?", network.TournInfoMsg);
            MenuButton(network.MAIN_List, network.ON_SpactatorBTN, "Spectator", network.Toggle_Spectat);
            Tick(network.ON_Spactator, network.ON_SpactatorBTN);
            // the quick chat: its button opens the list of phrases, each a button saying its phrase (its text by key)
            NEW_UI_aditional ui = scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>();
            MenuButton(ui.gameObject, ui.UI_chat_btn.gameObject, "Chat", network.ToggleChatList);
            string[] phrases = { "chat_hello", "chat_follow_me", "chat_help", "chat_attack", "chat_thanks", "chat_bye" };
            for (int i = 0; i < phrases.Length; i++)
            {
                GameObject phrase = Kid(ui.UI_chat_list.gameObject, phrases[i]);
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(phrase.AddComponent<Button>().onClick, network.Say, i);
                Kid(phrase, "Text").AddComponent<Text>().gameObject.AddComponent<H_locaHolder>().LocaLink = phrases[i];
            }
            ui.UI_chat_list.gameObject.SetActive(false);
            // the room's timings and sizes: ships sent each second, their HP and place twice a second; a try to connect
            // every 5 s; ten players to a room; the connection key is the game's version
            network.SendDataFrequency1 = 1f;
            network.SendDataFrequency2 = 0.5f;
            network.ReconectrFrequencySec = 5f;
            network.Room_Players_Max = 10;
            network.Room_Players_MaxTournament = 10;
            network.GameVersion = Application.version;
            // the frames of a flag in the wind (H_Flag plays them in a loop of 38)
            T_Core core = scene["T_Core"].GetComponent<T_Core>();
            if (core.Anim.Length == 0) core.Anim = Enumerable.Range(0, 38).Select(i => new Mesh()).ToArray();
        }

        // A switch's tick "V" on its button, shown while the switch is on.
        static void Tick(GameObject tick, GameObject button)
        {
            tick.transform.SetParent(button.transform, false);
            tick.AddComponent<Text>().text = "V";
        }
    }
}
