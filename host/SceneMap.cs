// The world map's part of the main scene: the map, time, weather and towns (issue 11).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupMap(Dictionary<string, GameObject> scene)
        {
            // the map camera looks straight down on the map plane (map units, y = 0), screen up = map north, far enough to
            // see the whole map
            H_camera mapCamera = scene["H_Camera_Map"].GetComponent<H_camera>();
            mapCamera.Rot_X_max = 90f;
            mapCamera.Zoom = 2.5f;
            mapCamera.Zoom_min = 0.5f;
            mapCamera.Zoom_max = 3f;
            mapCamera.PanByDrag = true;
            mapCamera.Pan_As_Align_To_Object = null;
            mapCamera.transform.position = new Vector3(0f, 2.5f, 0f);
            mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

            NEW_UI_aditional ui = scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>();
            NewGlobalMap map = scene["NewGlobalMap"].GetComponent<NewGlobalMap>();

            // the names of the seas written over each of the four maps
            map.MapSignatures = new GameObject[4];
            for (int i = 0; i < map.MapSignatures.Length; i++)
                map.MapSignatures[i] = Kid(map.gameObject, "MapSignature" + i);

            // the dots of a plotted route: one a grid cell, enough for a crossing of the whole map around its islands
            map.WayPoints = new SpriteRenderer[300];
            for (int i = 0; i < map.WayPoints.Length; i++)
            {
                map.WayPoints[i] = Kid(map.gameObject, "WayPoint" + i).AddComponent<SpriteRenderer>();
                map.WayPoints[i].gameObject.SetActive(false);
            }

            // the compass strip at sea is the HUD's compass: the cardinal letters, marks for the ships near and the four
            // nearest map events; NEW_UI_aditional shows it at sea
            Compass compass = scene["Compass"].GetComponent<Compass>();
            compass.transform.SetParent(ui.transform, false);
            Object.DestroyImmediate(ui.UI_Compass);
            ui.UI_Compass = compass.gameObject;
            foreach (string letter in new[] { "N", "S", "W", "E" })
                ((GameObject)GetField<object>(compass, letter)).AddComponent<Text>().text = letter;
            foreach (string marks in new[] { "TownsPoints", "Enemy", "Allay" })
            {
                GameObject[] row = new GameObject[marks == "TownsPoints" ? 4 : 8];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = Kid(compass.gameObject, marks + i);
                    row[i].AddComponent<Image>();
                    row[i].SetActive(false);
                }
                SetField(compass, marks, row);
            }

            // the town's bar: the town's name and faction over the services, and the price offer
            ui.UI_town.AddComponent<TownPanel>();
            ui.UI_town.SetActive(false);
            ui.UI_top_title.transform.SetParent(ui.UI_top_title_parent, false);
            ui.UI_fraction.transform.SetParent(ui.UI_fraction_parent, false);
            // the price offer "+N%" sits on a badge that the map and the town switch on and off
            ConfigPanel config = scene["ConfigPanel"].GetComponent<ConfigPanel>();
            GameObject offers = Kid(config.gameObject, "Offers");
            offers.AddComponent<Image>();
            config.OffersOutput.transform.SetParent(offers.transform, false);
            offers.SetActive(false);

            // the colours of the sun, the haze, the fog and the shadows for each hour: night blue, dawn and dusk warm, noon white
            WeatherController weather = scene["WeatherController"].GetComponent<WeatherController>();
            Color[] light = (Color[])GetField<object>(weather, "HoursColor_Light"), haze = (Color[])GetField<object>(weather, "HoursColor_HAZE");
            Color[] fog = (Color[])GetField<object>(weather, "HoursColor_Fog"), shadow = (Color[])GetField<object>(weather, "HoursColor_Shadow");
            for (int hour = 0; hour < 24; hour++)
            {
                float day = Mathf.Clamp01(Mathf.Sin((hour - 4f) / 16f * Mathf.PI) * 1.6f);
                float warm = Mathf.Clamp01(1f - Mathf.Abs(day - 0.5f) * 2f);
                light[hour] = Color.Lerp(Color.Lerp(new Color(0.2f, 0.25f, 0.42f), new Color(1f, 0.96f, 0.88f), day), new Color(1f, 0.62f, 0.38f), warm * 0.6f);
                haze[hour] = new Color(light[hour].r, light[hour].g, light[hour].b, 0.15f + 0.6f * day);
                fog[hour] = Color.Lerp(new Color(0.08f, 0.1f, 0.16f), new Color(0.62f, 0.7f, 0.78f), day);
                shadow[hour] = Color.Lerp(new Color(0.1f, 0.12f, 0.2f), new Color(0.45f, 0.47f, 0.5f), day);
            }

            // the sea's weather (the water controller makes its own from this prefab): the wind on the water for each
            // state, calm in the sun, rough in a storm
            Resources.Register("ComunityOceanWeather", () =>
            {
                ComunityOceanWeather oceanWeather = new GameObject("ComunityOceanWeather").AddComponent<ComunityOceanWeather>();
                SetField(oceanWeather, "states", new List<WeatherState> { WeatherState.Sunny, WeatherState.Windy, WeatherState.Rainy, WeatherState.RainyAndWindy });
                SetField(oceanWeather, "weatherParams", new[] { 0.1f, 0.6f, 0.3f, 0.9f }.Select(w => new ComunityOceanWeather.WeatherParams { windPower = w }).ToArray());
                return oceanWeather.gameObject;
            });
            SetField(scene["WaterWeatherController"].GetComponent<WaterWeatherController>(), "comunityWeather",
                ((GameObject)Resources.Load("ComunityOceanWeather", typeof(GameObject))).GetComponent<ComunityOceanWeather>());

            // Our Town (DLC): the goods each level adds to its market, the town quests done and the piastres each upgrade
            // asks, and the upgrade button in the town
            OurTownScript ourTown = scene["OurTownScript"].GetComponent<OurTownScript>();
            SetField(ourTown, "townGoodsNamesLists", new List<OurTownScript.ListOfGoods>
            {
                new OurTownScript.ListOfGoods { goodsList = new List<string> { "Rum", "Timber" } },
                new OurTownScript.ListOfGoods { goodsList = new List<string> { "Sugar", "Coffee", "Sails02" } },
                new OurTownScript.ListOfGoods { goodsList = new List<string> { "Silk", "Cannons02", "Case02" } },
                new OurTownScript.ListOfGoods { goodsList = new List<string> { "Cannons03", "ShipBrig" } },
            });
            SetField(ourTown, "questsRequirdForNextLevel", new List<int> { 2, 5, 10 });
            SetField(ourTown, "piastrsForUpgrade", new List<int> { 5000, 15000, 40000 });
            MenuButton(config.gameObject, config.TownUpgradeBtn, "Upgrade town", ourTown.UpgradeBtnAct);
            config.TownUpgradeBtn.SetActive(false);
            config.TownUpgradeBtnBack.SetActive(false);

            // the faction-change window is shut at start: while open it takes the touches on the map
            ui.UI_faction_change_mobile.SetActive(false);

            // the captain's figure stands only ashore: at sea its collider would be in the way of the ship that closing
            // the map puts back at sea (NewGlobalMap.OpenWorld moves it on past anything under or behind it)
            Explore explore = scene["Explore"].GetComponent<Explore>();
            explore.Personague.gameObject.SetActive(false);
            explore.PersonagueCol.gameObject.SetActive(false);

            DlcIslands(scene);
        }

        // The China DLC's sea (map 3): the controller MapLoader puts on that map, with the three islands it streams in
        // around the ship; each island's prefab (its landing and exit points) for the islands factory, the landing and
        // exit points for the DLC resources factory; the additive scenes of each island's details (its camps; the camps' own
        // scenes are the landing's). Positions are in world units from the map's corner (map units x SCALE_COORD).
        static void DlcIslands(Dictionary<string, GameObject> scene)
        {
            Vector2[] centres = { new Vector2(43f, 23f), new Vector2(98f, 43f), new Vector2(122.5f, 52.5f) };
            Vector2[] landings = { new Vector2(47.5f, 23.5f), new Vector2(102.5f, 43.5f), new Vector2(126.5f, 53.5f) };
            // the manager's five factories are its children in the scene: they load what is asked of them over the frames
            RecourcesFactoriesManager factories = scene["RecourcesFactoriesManager"].GetComponent<RecourcesFactoriesManager>();
            foreach (string field in new[] { "dlcResourceFactory", "dlcIslandsFactory", "enemiesFactory", "holidayDecorationsFactory", "tutorialFactory" })
            {
                ResourcesFactory factory = Kid(factories.gameObject, field).AddComponent<ResourcesFactory>();
                factory.folder = field == "dlcIslandsFactory" ? "DLCIslands" : field == "dlcResourceFactory" ? "DLCResources" : string.Empty;
                factory.assetsList = new string[0];
                SetField(factories, field, factory);
            }

            Resources.Register("DLCMapController", () =>
            {
                GameObject root = new GameObject("DLCMapController");
                ChunksController chunks = root.AddComponent<ChunksController>();
                chunks.chunkSize = 40;
                SetField(chunks, "followShip", true);
                MapController controller = root.AddComponent<MapController>();
                SetField(controller, "chunksController", chunks);
                UnityEditor.Events.UnityEventTools.AddPersistentListener(chunks.onPlayerPositionChanged, controller.OnPlayerPositionChanged);
                for (int k = 0; k < centres.Length; k++)
                {
                    Island island = Kid(root, "Island" + k).AddComponent<Island>();
                    island.transform.localPosition = MapWorld(centres[k]);
                    SetField(island, "islandResourceID", "DLC_Island_" + k);
                    island.highLoadingRadius = island.lowLoadingRadius = 240f;
                    island.showingRadius = 200f;
                }
                return root;
            });
            scene["MapLoader"].GetComponent<MapLoader>().DLCMapController = (GameObject)Resources.Load("DLCMapController", typeof(GameObject));

            Resources.Register("DLCResources/DLC_LandingPoint", () =>
            {
                GameObject point = new GameObject("DLC_LandingPoint");
                point.AddComponent<LandingPoint>().ShipPoint = Kid(point, "ShipPoint").transform;
                return point;
            });
            Resources.Register("DLCResources/DLC_ExitPoint", () =>
            {
                // the boat: the captain steps ashore at child 1; back at the boat (child 0) he may leave the island
                GameObject point = new GameObject("DLC_ExitPoint");
                for (int i = 0; i < 4; i++) Kid(point, "Place" + i);
                point.transform.GetChild(1).localPosition = new Vector3(-3f, 0f, 0f);
                point.transform.GetChild(0).gameObject.AddComponent<HealHero>();
                return point;
            });

            for (int k = 0; k < centres.Length; k++)
            {
                int index = k;
                Vector3 landing = MapWorld(landings[k]);
                Resources.Register("DLCIslands/DLC_Island_" + k, () =>
                {
                    GameObject root = new GameObject("DLC_Island_" + index);
                    TerrianIniter initer = root.AddComponent<TerrianIniter>();
                    initer.MapIndex = index;
                    initer.IslDetailsPrefab = "DLC_IslandDetails_" + index;
                    initer.terrain = Kid(root, "Terrain").AddComponent<Terrain>();
                    initer.terrain.gameObject.SetActive(false);
                    initer.meshTerrain = Kid(root, "MeshTerrain");
                    initer.PlaneToHide = Kid(root, "PlaneToHide");
                    initer.PlaneToHide.transform.localPosition = MapWorld(centres[index]);
                    initer.ShoreComplex = Kid(root, "Shore").transform;
                    initer.PalmComplex = Kid(root, "Palms").transform;
                    initer.RockComplex = Kid(root, "Rocks").transform;
                    initer.TowerComplex = Kid(root, "Towers").transform;
                    initer.LandingComplex = Kid(root, "Landings").AddComponent<LandingPointsList>();
                    SetMapPoints(initer.LandingComplex, landing, "DLC_LandingPoint");
                    // the ship anchors off the landing point while the captain is ashore, out of its reach
                    SetField(initer.LandingComplex, "additionalData", new[] { new Vector3(2f, 0f, 0f) });
                    initer.ExitLandingComplex = Kid(root, "Exits").AddComponent<PointsList>();
                    SetMapPoints(initer.ExitLandingComplex, landing, "DLC_ExitPoint");
                    initer.ExitLandingComplex.gameObject.SetActive(false);
                    SetField(initer, "resourcesList", new[] { "DLC_LandingPoint", "DLC_ExitPoint" });
                    initer.LOD_Dst_inSea = initer.LOD_Dst_inLand = initer.LOD_Dst_inSeaPalm = 10000f;
                    initer.LOD_Dst_RockLoop = 100f;
                    return root;
                });

                // the island's details: two camps, one by the landing and one on the far side
                UnityEngine.SceneManagement.SceneManager.Register("DLC_IslandDetails_" + k, () =>
                {
                    GameObject root = new GameObject("IslandDetails");
                    TerrianIniterDet details = root.AddComponent<TerrianIniterDet>();
                    ChunksController chunks = root.AddComponent<ChunksController>();
                    chunks.chunkSize = 10;
                    chunks.onPlayerPositionChanged.AddListener(details.OnPlayerPositionChanged);
                    SetField(details, "chunksController", chunks);
                    SetField(details, "scenesFactory", root.AddComponent<ScenesFactory>());
                    details.forestRenderer = Kid(root, "Forest").AddComponent<BillboardForestRenderer>();
                    details.forestIniter = details.forestRenderer.gameObject.AddComponent<ForestIniter>();
                    details.BigEnviormentComplex = Kid(root, "Environment").transform;
                    GameObject locations = Kid(root, "Locations");
                    Vector3[] camps = { MapWorld(centres[index]) + (landing - MapWorld(centres[index])) * 0.5f, MapWorld(centres[index]) - (landing - MapWorld(centres[index])) };
                    details.AllIslLocationComplex = new IslLocation[camps.Length];
                    for (int c = 0; c < camps.Length; c++)
                    {
                        IslLocation camp = Kid(locations, "Camp" + c).AddComponent<IslLocation>();
                        camp.transform.localPosition = camps[c];
                        camp.locationID = "DLC_Camp_" + index + "_" + c;
                        camp.loadDistance = 200;
                        camp.showDistance = 150;
                        details.AllIslLocationComplex[c] = camp;
                    }
                });
            }
        }

        // A point of the map grid (cells) in world units from the map's corner.
        static Vector3 MapWorld(Vector2 cell)
        {
            return new Vector3(NewGlobalMap.GridToWrldX(cell.x), 0f, NewGlobalMap.GridToWrldY(cell.y)) * NewGlobalMap.SCALE_COORD;
        }

        static void SetMapPoints(PointsList list, Vector3 point, string asset)
        {
            SetField(list, "points", new[] { point });
            SetField(list, "rotations", new[] { Quaternion.identity });
            SetField(list, "assetIDs", new[] { asset });
        }
    }
}
