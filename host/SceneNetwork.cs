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
            // the room joined shows in the in-game panel, the region and its list in the first panel
            network.JoinedTo.transform.SetParent(network.ANYGAME.transform, false);
            network.RegionText.transform.SetParent(network.FIRST_PANEL.transform, false);
            network.RegionList.transform.SetParent(network.FIRST_PANEL.transform, false);
            MenuButton(network.FIRST_PANEL, Kid(network.FIRST_PANEL, "AnyGame_btn"), "Any game", network.BTN_JoinRandomGme);
            MenuButton(network.ANYGAME, Kid(network.ANYGAME, "Leave_btn"), "Leave", network.LeaveRoom);
            GameObject tournament = Kid(network.MAIN_List, "Tournament_btn");
            MenuButton(network.MAIN_List, tournament, "Tournament", network.ToggleTournament);
            network.Tournament_V.transform.SetParent(tournament.transform, false);
            network.Tournament_V.SetActive(false);
            network.Tournament_V.AddComponent<Text>().text = "V";
            MenuButton(network.MAIN_List, Kid(network.MAIN_List, "TournamentInfo_btn"), "?", network.TournInfoMsg);
            MenuButton(network.MAIN_List, network.ON_SpactatorBTN, "Spectator", network.Toggle_Spectat);
            network.ON_Spactator.transform.SetParent(network.ON_SpactatorBTN.transform, false);
            network.ON_Spactator.AddComponent<Text>().text = "V";
            // the frames of a flag in the wind (H_Flag plays them in a loop of 38)
            T_Core core = scene["T_Core"].GetComponent<T_Core>();
            if (core.Anim.Length == 0) core.Anim = Enumerable.Range(0, 38).Select(i => new Mesh()).ToArray();
        }
    }
}
