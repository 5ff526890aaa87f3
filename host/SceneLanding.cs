// Boarding and landings: the parts of the scene that Explore and the landing logics read (the player's figure and
// its camera, the crews, the land HUD, the captain and pistol choice, the boarding result), the decks of the ship
// prefabs, and the additive scenes the landings load.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupLanding(Dictionary<string, GameObject> scene)
        {
            Explore explore = scene["Explore"].GetComponent<Explore>();
            T_Core core = scene["T_Core"].GetComponent<T_Core>();
            for (int i = 0; i < core.AllShipTypeList.Length; i++) LandShipDeck(core.AllShipTypeList[i].GetComponent<Ship>(), i + 1);
            LandSounds(explore);
            LandSounds(core);
            core.BoardingShoot = LandClips(3);

            // the player's figure: the body moves by its rigidbody (its drag stops it when nothing drives it), the
            // sub-rotation holds both captains
            GameObject body = explore.Personague.gameObject;
            explore.PersonagueRig = body.AddComponent<Rigidbody>();
            explore.PersonagueRig.drag = 5f;
            explore.PersonagueCol = body.AddComponent<CapsuleCollider>();
            explore.PersonagueCol.radius = 0.02f;
            explore.PersonagueCol.height = 0.1f;
            explore.PersonagueCol.center = Vector3.up * 0.05f;
            explore.PersonagueSubRot.SetParent(explore.Personague, false);
            explore.PersMen.transform.SetParent(explore.PersonagueSubRot, false);
            explore.PersWoman.transform.SetParent(explore.PersonagueSubRot, false);
            explore.Pers = explore.PersMen;
            explore.PersWoman.gameObject.SetActive(false);
            foreach (GameObject part in new[] { explore.Fonar, explore.Rapire, explore.Pistol, explore.MySwordDamageGroup, explore.MySwordDamageGroupLeg, explore.BlockSparks.gameObject })
                part.transform.SetParent(explore.PersMen.transform, false);
            foreach (GameObject part in new[] { explore.WOM_Fonar, explore.WOM_Rapire, explore.WOM_Pistol, explore.WOM_MySwordDamageGroup, explore.WOM_MySwordDamageGroupLeg, explore.WOM_BlockSparks.gameObject })
                part.transform.SetParent(explore.PersWoman.transform, false);
            explore.MySwordDamageGroup.AddComponent<SwordDamage>();
            explore.WOM_MySwordDamageGroup.AddComponent<SwordDamage>();
            // the land camera (H_camera.ChangeCamera("CameraEXPLORE")): a rig just behind the captain, turning with him;
            // its stereo eyes are cameras of its own
            GameObject camera = Kid(explore.gameObject, "CameraEXPLORE");
            camera.SetActive(false);
            explore.ExplorCamera = camera.AddComponent<Camera>().gameObject.AddComponent<H_camera>();
            explore.ExplorCamera.FirstEyeCamera = Kid(camera, "FirstEye").AddComponent<Camera>();
            explore.ExplorCamera.SecondEyeCamera = Kid(camera, "SecondEye").AddComponent<Camera>();
            SceneFiller.Fill(new[] { camera }, arrayLengths);
            explore.ExplorCamera.Pan_As_Align_To_Object = explore.Personague;
            explore.ExplorCamera.Rot_As_Fallow_object = explore.Personague;
            explore.ExplorCamera.Rot_As_Fallow_Active = true;
            explore.ExplorCamera.Zoom_min = 0f;
            explore.ExplorCamera.Zoom = 0.2f;
            explore.UI_HP.maxValue = 100f;
            explore.UI_HP.value = 100f;

            // the land HUD: the captain's choice, the pistols, health, the fight buttons, the forces bar, the mission
            // panels; all under UI_Land, which a death empties but for the forces bar
            GameObject land = explore.UI_Land;
            GameObject switchPers = GetField<GameObject>(explore, "SwitchPers");
            foreach (GameObject part in new[] { switchPers, explore.UI_PistolsPanel.gameObject, explore.UI_HPbarShadow, explore.UI_HPbar,
                explore.UI_block, explore.UI_hit, explore.UI_hitL, explore.UI_Target.gameObject, explore.UI_Shoot.gameObject, explore.UI_CanonZalp.gameObject,
                explore.ForcesBar, explore.Totems, explore.LandQwestWin, explore.ArenaUI, explore.ExitToShipFromFreeLanding })
                part.transform.SetParent(land.transform, false);
            explore.UI_HP.transform.SetParent(explore.UI_HPbar.transform, false);
            explore.ForcesSlider.transform.SetParent(explore.ForcesBar.transform, false);
            explore.TotemL.transform.SetParent(explore.Totems.transform, false);
            explore.TotemR.transform.SetParent(explore.Totems.transform, false);
            explore.CanonsReload.transform.SetParent(explore.UI_CanonZalp, false);
            explore.CanonsIcon.transform.SetParent(explore.UI_CanonZalp, false);
            explore.UI_ShootReload.transform.SetParent(explore.UI_Shoot, false);
            explore.UI_ShootIcon.transform.SetParent(explore.UI_Shoot, false);
            foreach (Component part in new Component[] { explore.LandQwestTitle, explore.LandQwestDescribe, explore.LandQwestCounter.transform, explore.TotPower })
                part.transform.SetParent(explore.LandQwestWin.transform, false);
            explore.CntBar.transform.SetParent(explore.LandQwestCounter.transform, false);
            explore.LandQwestCounterTitle.transform.SetParent(explore.LandQwestCounter.transform, false);
            explore.ArenaPointsText.transform.SetParent(explore.ArenaUI.transform, false);
            explore.ArenaTimeLeftText.transform.SetParent(explore.ArenaUI.transform, false);
            MenuButton(switchPers, Kid(switchPers, "Man_btn"), "Captain", explore.SwithPlayerToMan);
            MenuButton(switchPers, Kid(switchPers, "Woman_btn"), "Woman captain", explore.SwithPlayerToWoman);
            LandSignalButton(explore.UI_hit, explore, 0);
            LandSignalButton(explore.UI_CanonZalp.gameObject, explore, 2);
            MenuButton(land, explore.ExitToShipFromFreeLanding, "To the ship", explore.ExitLandDLC);
            explore.ExitToShipFromFreeLanding.SetActive(false);
            explore.UI_PistolSelectPrefab = LandPistolTile();
            explore.PistolsData = new[] { LandPistol("Pistol01", 15, 5, 1), LandPistol("Pistol02", 22, 5, 2), LandPistol("Pistol03", 30, 4, 2), LandPistol("Pistol04", 40, 4, 3) };
            switchPers.SetActive(false);
            explore.UI_PistolsPanel.gameObject.SetActive(false);
            land.SetActive(false);

            // the crews: [1] captain, [2-3] officers, [4-5] first mates, [6-7] boatswains, [8-9] sailors, [10] the enemy captain
            int[] ranks = { 5, 1, 2, 2, 3, 3, 4, 4, 5, 5, 1 };
            explore.CrewPrefab = ranks.Select((rank, i) => LandCrewman("Crewman" + i, rank, true)).ToArray();
            explore.ZombieCrewPrefabList = ranks.Select((rank, i) => LandCrewman("ZombieCrewman" + i, rank, true)).ToArray();
            explore.CrewPrefabSkel = LandCrewman("CrewSkeleton", 5, false);

            // what the landings spawn: barrels that blow up (named BOC...), bushes to cut, trees, crabs, the crew that
            // lands with the captain, the villagers, the ship's volley and the exits
            explore.Barrel = LandPrefab("BOCHKA", go => go.AddComponent<BoxCollider>().size = Vector3.one * 0.03f, typeof(Rigidbody));
            explore.BushCircle = LandPrefab("BushCircle", null, typeof(FoliageDestr));
            explore.BushLine = LandPrefab("BushLine", null, typeof(FoliageDestr));
            explore.Fol_Low = new[] { LandPrefab("Fol_Low", null) };
            explore.Fol_Mid = new[] { LandPrefab("Fol_Mid", null) };
            explore.Fol_Big = new[] { LandPrefab("Fol_Big", null) };
            explore.Fol_Larg = new[] { LandPrefab("Fol_Larg", null) };
            explore.Fol_Huge = new[] { LandPrefab("Fol_Huge", null) };
            explore.CradPrefab = LandCrab();
            explore.SupportPrefab = LandGroup("SupportCrew", explore.CrewPrefab[8], 4, new Vector3(0.1f, 0.024f, 1.0f));
            explore.zombieSupportPrefab = LandGroup("SupportZombieCrew", explore.ZombieCrewPrefabList[8], 4, new Vector3(0.1f, 0.024f, 1.0f));
            explore.SupportPrefabWillage = LandGroup("SupportVillagers", explore.CrewPrefab[9], 11, new Vector3(-0.3f, 0.03f, 1.9f));
            explore.SkelSpounPref = LandPrefab("SkelSpoun", null);
            explore.ExitAreaPref = LandPrefab("ExitArea", null);
            explore.ExitAreaPrefLand = LandPrefab("ExitAreaLand", null);
            explore.ExplosionPrefab = LandPrefab("Explosion", null);
            explore.ExplosionPrefabHuge = LandPrefab("ExplosionHuge", null);
            explore.HitFromShip = LandPrefab("HitFromShip", null);
            explore.HitFromShipTelegraph = LandPrefab("HitFromShipTelegraph", null, typeof(LandShoot));
            explore.TotPowIcons = Enumerable.Range(0, 9).Select(i => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
            explore.TotemL.maxValue = explore.TotemR.maxValue = 22f;
            explore.MainGate = null;
            SceneManager.Register("LOCATION_LAND", LandTreasureIsland);
            SceneManager.Register("LOCATION_LAND_quest", LandQuestIsland);
            SceneManager.Register("LOCATION_LAND_arena", LandArena);
            explore.mainHero = explore.Personague.gameObject;

            // the arena's fighters, bought from a wave's budget (wave * 4 + 5): sailors, officers from the second wave,
            // captains from the fourth
            explore.ArenaEnemyList = new List<EnemySettings>
            {
                LandFighter(new[] { explore.CrewPrefab[8], explore.CrewPrefab[9] }, 3, 1, 100f, 30, 1, false),
                LandFighter(new[] { explore.CrewPrefab[2], explore.CrewPrefab[3] }, 5, 2, 140f, 50, 1, false),
                LandFighter(new[] { explore.CrewPrefab[1] }, 9, 4, 200f, 60, 2, true),
            };

            // the DLC islands (map 3): a flat ground that Explore.SetZcoordTerra (terrain height - 15.70 - 0.19929) puts at
            // the height 0 the islands' places stand at, above the water line it keeps the captain out of; their camps
            // (three islands, two camps each) hold a prisoner's cage, a totem and a camp fire
            float shore = (15.70f + 0.19929f) / 40f;
            foreach (Island island in scene["MapLoader"].GetComponent<MapLoader>().DLCMapController.GetComponentsInChildren<Island>(true))
            {
                TerrainData ground = new TerrainData { heightmapResolution = 2, size = new Vector3(1000f, 40f, 1000f) };
                ground.SetHeights(0, 0, new[,] { { shore, shore }, { shore, shore } });
                ((GameObject)Resources.Load("DLCIslands/" + island.GetResourceID(), typeof(GameObject))).GetComponent<TerrianIniter>().terrain.terrainData = ground;
            }
            for (int k = 0; k < 3; k++)
                for (int c = 0; c < 2; c++)
                    SceneManager.Register("DLC_Camp_" + k + "_" + c, LandCamp);
            // the HUD's icons of the totems' powers (up to six), each with its time left; a tap tells what the power does
            ConfigPanel config = scene["ConfigPanel"].GetComponent<ConfigPanel>();
            config.TotBufsBtns = Enumerable.Range(0, 6).Select(i => LandOff(config.gameObject, "TotBuf" + i).AddComponent<Image>()).ToArray();
            for (int i = 0; i < config.TotBufsBtns.Length; i++)
            {
                int icon = i;
                config.TotBufsBtns[i].gameObject.AddComponent<Button>().onClick.AddListener(() => config.ClickBuf(icon));
            }
            config.TotBufsTimers = config.TotBufsBtns.Select(icon => Kid(icon.gameObject, "Timer").AddComponent<Image>()).ToArray();
            // the DLC minimap's marks of the places seen (the quest mark is child 3) and visited (child 2)
            explore.MMap_loca = Enumerable.Range(0, 12).Select(i => LandMark(explore.MiniMapDLC, "Place" + i, 4)).ToArray();
            explore.MMap_vis = Enumerable.Range(0, 12).Select(i => LandMark(explore.MiniMapDLC, "Visited" + i, 3)).ToArray();

            // the boarding result: repair, crew or the trophy ship
            NewControlling controlling = scene["NewControlling"].GetComponent<NewControlling>();
            GameObject result = controlling.BoardingResult;
            MenuButton(result, Kid(result, "Repair_btn"), "Repair", controlling.AfterBoardRepair);
            MenuButton(result, Kid(result, "Team_btn"), "Crew", controlling.AfterBoardTeam);
            MenuButton(result, Kid(result, "Trophy_btn"), "Trophy ship", controlling.AfterBoarTrophyShip);
            result.SetActive(false);
        }

        // A ship's deck for the boarding: the outline the walls are built from (in a frame turned to face the other
        // ship, which lies to the left of the boarding strip), the boarding strip, the crew's places, the gun ports
        // its volleys on land leave from, the captain's place and the wheel.
        static void LandShipDeck(Ship ship, int caseIndex)
        {
            // a hull floats this high while boarded (Explore.GetShipHeight); the deck is 0.2293 up
            float[] boardingHeight = { 0f, 0.1905f, 0.19f, 0.1855f, 0.1491f, 0.1514f, 0.0908f, 0.088f, 0.0196f, 0.19f, 0.1168f, 0.1939f, 0.1918f, 0.1867f };
            float deckY = 0.2293f - (caseIndex < boardingHeight.Length ? boardingHeight[caseIndex] : 0.19f);
            GameObject deckFrame = Kid(ship.gameObject, "Deck");
            deckFrame.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            PolygonCollider deck = deckFrame.AddComponent<PolygonCollider>();
            deck.SetPoints(new[] { new Vector3(-0.12f, 0f, -0.55f), new Vector3(-0.12f, 0f, 0.55f), new Vector3(0.12f, 0f, 0.55f), new Vector3(0.12f, 0f, -0.55f) });
            SetField(deck, "boardingArea", new Rect(0.05f, -0.1f, 0.1f, 0.4f));
            SetField(deck, "wallHeight", 0.1f);
            ship.boardingCollider = deck;
            ship.BoardingSizer.localPosition = new Vector3(-0.15f, 0f, 0f);
            while (ship.CrewSpounPoints.childCount < 6) Kid(ship.CrewSpounPoints.gameObject, "Crew" + ship.CrewSpounPoints.childCount);
            for (int i = 0; i < 6; i++)
                ship.CrewSpounPoints.GetChild(i).localPosition = new Vector3(i % 2 == 0 ? -0.06f : 0.06f, deckY, -0.3f + 0.2f * (i / 2));
            for (int i = 0; i < 4; i++)
                Kid(ship.MyShootPoints.gameObject, "Port" + i).transform.localPosition = new Vector3(i % 2 == 0 ? -0.1f : 0.1f, 0.2f, i < 2 ? -0.2f : 0.2f);
            ship.MyShootPointCount = ship.MyShootPoints.childCount;
            ship.FirstPersonCampos.localPosition = new Vector3(0f, deckY, 0.1f);
            ship.Wheel.localPosition = new Vector3(0f, deckY, -0.4f);
        }

        // A crewman or skeleton of the fights on land and on deck.
        static GameObject LandCrewman(string name, int rank, bool human)
        {
            Resources.Register(name, () =>
            {
                GameObject man = new GameObject(name, typeof(Rigidbody), typeof(CapsuleCollider));
                man.GetComponent<Rigidbody>().drag = 5f;
                CapsuleCollider col = man.GetComponent<CapsuleCollider>();
                col.radius = 0.02f;
                col.height = 0.1f;
                col.center = Vector3.up * 0.05f;
                Skeleton skeleton = man.AddComponent<Skeleton>();
                skeleton.Rank = rank;
                skeleton.HumanMode = human;
                skeleton.MyAnim = Kid(man, "Model").AddComponent<Animator>();
                skeleton.ShootPFX = Kid(man, "ShootPFX").AddComponent<ParticleSystem>();
                skeleton.BlockSparks = Kid(man, "BlockSparks").AddComponent<ParticleSystem>();
                GameObject highlight = Kid(man, "Highlight");
                skeleton.UnityHighlight = highlight.AddComponent<SpriteRenderer>();
                GameObject bar = Kid(highlight, "HP");
                bar.AddComponent<SpriteRenderer>();
                for (int i = 0; i < 7; i++) Kid(bar, "HP" + i).AddComponent<SpriteRenderer>();
                return man;
            });
            return (GameObject)Resources.Load(name, typeof(GameObject));
        }

        // The treasure island of the totem missions (ExploreLandingTotems): the beach where the captain lands (facing
        // inland, Explore.LoadLandingScene) and the way back to the boats behind him (EscapeLand), the camp, the two
        // totems, the gates up to the treasure (MainGateFnd), the fort
        // with its guns and the spots the ship's volleys hit, and a part for each mission: the 24 counters of the
        // skeletons, the chests with the keys, the powder trails. Heights follow Explore.SetZcoord.
        static void LandTreasureIsland()
        {
            GameObject root = new GameObject("LOCATION_LAND");
            root.SetActive(false);
            TotemsMissionAdditionalData data = root.AddComponent<TotemsMissionAdditionalData>();
            LandAt(root, "EscapeLand", 0.279f, 0.839f);
            LandAt(root, "FireCamp", -0.1f, 1.2f);
            GameObject totem1 = LandAt(root, "Totem1", -0.35f, 1.5f);
            GameObject totem2 = LandAt(root, "Totem2", 0.45f, 1.5f);
            data.TotLinkL = LandTotem(totem1);
            data.TotLinkR = LandTotem(totem2);
            data.TotFxL = Enumerable.Range(0, 4).Select(i => LandOff(totem1, "Fx" + i)).ToArray();
            data.TotFxR = Enumerable.Range(0, 4).Select(i => LandOff(totem2, "Fx" + i)).ToArray();
            GameObject gate = LandAt(root, "MainGateFnd", -0.12f, 4.35f);
            foreach (float side in new[] { -0.03f, 0.03f })
                Kid(gate, "Leaf").transform.localPosition = new Vector3(side, 0f, 0f);
            gate.AddComponent<Gates>();
            GameObject fortFrom = LandAt(root, "FORT_SHOOT_POINT", -0.12f, 4.8f);
            GameObject fortTo = LandAt(root, "FORT_HIT_HERE", -0.12f, 4.6f);
            for (int i = 0; i < 3; i++)
            {
                Kid(fortFrom, "Gun" + i).transform.localPosition = new Vector3(0.1f * (i - 1), 0.1f, 0f);
                Kid(fortTo, "Wall" + i).transform.localPosition = new Vector3(0.1f * (i - 1), 0.3f, 0f);
            }
            data.FortUnDestr = new[] { Kid(fortTo, "Fort") };
            data.FortDestr = new[] { LandOff(fortTo, "Ruins0"), LandOff(fortTo, "Ruins1") };
            data.CentralBG = Enumerable.Range(0, 5).Select(i =>
            {
                GameObject bg = LandOff(root, "CentralBG" + i);
                Kid(bg, "Ground");
                LandOff(bg, "GateOpened");
                return bg;
            }).ToArray();
            data.LevelTYPE = Enumerable.Range(0, 9).Select(i => LandOff(root, "LevelTYPE" + i)).ToArray();
            GameObject counters = Kid(data.LevelTYPE[0], "Counters");
            for (int i = 0; i < 24; i++) Kid(counters, "Skeleton" + i);
            foreach (int level in new[] { 1, 6 })
                foreach (Vector2 at in new[] { new Vector2(-0.6f, 1.8f), new Vector2(0.7f, 2.5f), new Vector2(-0.9f, 3.6f) })
                {
                    GameObject chest = LandAt(data.LevelTYPE[level], "Chest", at.x, at.y);
                    GameObject area = LandAt(chest, "OpenArea", at.x, at.y - 0.03f);
                    chest.AddComponent<ChestOpening>().OpenArea = area.transform;
                }
            for (int trail = 0; trail < 5; trail++)
            {
                float x = -0.8f + 0.4f * trail;
                GameObject barrel = LandAt(data.LevelTYPE[2], "BOCHKA", x, 2.45f);
                barrel.AddComponent<Rigidbody>();
                barrel.AddComponent<BoxCollider>().size = Vector3.one * 0.03f;
                for (int piece = 0; piece < 4; piece++)
                {
                    GameObject powder = LandAt(data.LevelTYPE[2], "Powder" + trail, x, 2.5f + 0.05f * piece);
                    Kid(powder, "Fire").AddComponent<ParticleSystem>().gameObject.SetActive(false);
                    FireTrail fire = powder.AddComponent<FireTrail>();
                    fire.Trail = piece > 0;
                    fire.Final = piece == 3;
                }
            }
            data.HousesCheckAsAztectNoFoliage = new[] { LandAt(data.LevelTYPE[6], "House", 0.3f, 2.2f).transform };
            data.TrapCircMud = LandPrefab("TrapCircMud", null);
            data.TrapCirc = LandPrefab("TrapCirc", null);
            data.TrapMud = LandPrefab("TrapMud", null);
            data.Trap = LandPrefab("Trap", null);
            data.Azt_complx = Enumerable.Range(0, 12).Select(i => LandPrefab("Azt_complx" + i, null)).ToArray();
            root.SetActive(true);
        }

        // The islet of a quest landing (ExploreLandingQuest): the beach, the camp and the way back to the boats.
        static void LandQuestIsland()
        {
            GameObject root = new GameObject("LOCATION_LAND_quest");
            LandAt(root, "EscapeLand", 0.279f, 0.839f);
            LandAt(root, "FireCamp", -0.1f, 1.2f);
        }

        // The arena of the town (ExploreLandingArena): where the captain comes in, the gates the fighters come out of.
        static void LandArena()
        {
            GameObject root = new GameObject("LOCATION_LAND_arena");
            root.SetActive(false);
            ArenaVariableStore store = root.AddComponent<ArenaVariableStore>();
            store.fireCamp = LandAt(root, "FireCamp", 0f, 1.4f).transform;
            store.escapeLand = LandAt(root, "EscapeLand", 0.07f, 0.83f).transform;
            store.playerSpawnPoint = LandAt(root, "PlayerSpawn", 0f, 0.9f).transform;
            store.enemySpawnPoints = new List<Transform> { LandAt(root, "Gate0", -0.4f, 1.8f).transform, LandAt(root, "Gate1", 0.4f, 1.8f).transform };
            root.SetActive(true);
        }

        // A camp of the DLC islands (IslLocation loads it as the captain comes near and places it): the camp fire where
        // the captain heals and may go back to the ship, a cage with a prisoner to free, a totem that calls up the dead
        // while the captain stands at it (its bar over it), its pieces and lights; no guards.
        static void LandCamp()
        {
            CampData camp = EmptyCamp("Camp");
            Kid(camp.smallPart.gameObject, "FireCamp").AddComponent<HealHero>();

            GameObject cage = Kid(camp.bigPart.gameObject, "Cage");
            cage.transform.localPosition = new Vector3(0.3f, 0f, 0f);
            CageOpening opening = cage.AddComponent<CageOpening>();
            opening.OpenArea = Kid(cage, "OpenArea").transform;
            opening.OpenArea.localPosition = new Vector3(0f, 0f, -0.04f);
            H_AnimRotation door = Kid(cage, "Door").AddComponent<H_AnimRotation>();
            door.enabled = false;
            SetField(opening, "OpenAnim", door);
            opening.HumInCage = Kid(cage, "Prisoner").AddComponent<Animator>();
            camp.AllCages = new[] { opening };

            GameObject place = Kid(camp.bigPart.gameObject, "Totem");
            place.transform.localPosition = new Vector3(-0.3f, 0f, 0f);
            DLC_totem totem = place.AddComponent<DLC_totem>();
            totem.MyTotem = camp.totem = Kid(place, "TotemStone").AddComponent<Totem>();
            totem.Kuski = Enumerable.Range(0, 20).Select(i => Kid(totem.MyTotem.gameObject, "Piece" + i)).ToArray();
            foreach (GameObject piece in totem.Kuski) piece.AddComponent<Rigidbody>().isKinematic = true;
            totem.Light1 = LandOff(place, "Light1");
            totem.Light2 = LandOff(place, "Light2");
            totem.Light3 = LandOff(place, "Light3");
            totem.Light4 = LandOff(place, "Light4");
            GameObject bar = LandOff(place, "Bar");
            Slider slider = bar.AddComponent<Slider>();
            slider.maxValue = 22f;
            SetField(totem, "totem", bar);
            SetField(totem, "totemSlider", slider);
        }

        // A place on a DLC island (CampData): no cages, chests or guards, its near and far parts.
        static CampData EmptyCamp(string name)
        {
            CampData camp = new GameObject(name).AddComponent<CampData>();
            camp.AllCages = new CageOpening[0];
            camp.AllChests = new ChestOpening[0];
            camp.AllEnemies = Kid(camp.gameObject, "Enemies").AddComponent<PointsList>();
            SetField(camp.AllEnemies, "points", new Vector3[0]);
            camp.bigPart = Kid(camp.gameObject, "Big").transform;
            camp.smallPart = Kid(camp.gameObject, "Small").transform;
            return camp;
        }

        static Transform LandMark(GameObject map, string name, int parts)
        {
            GameObject mark = LandOff(map, name);
            for (int i = 0; i < parts; i++) Kid(mark, "Part" + i);
            return mark.transform;
        }

        static EnemySettings LandFighter(GameObject[] models, int cost, int minWave, float hp, int blockChance, int shots, bool fastReload)
        {
            EnemySettings fighter = new EnemySettings();
            SetField(fighter, "models", models.ToList());
            SetField(fighter, "costPoints", cost);
            SetField(fighter, "minWave", minWave);
            SetField(fighter, "hp", hp);
            SetField(fighter, "blockChance", blockChance);
            SetField(fighter, "shots", shots);
            SetField(fighter, "fastReload", fastReload);
            return fighter;
        }

        // A place of a land scene at (x, z), on the ground's height there.
        static GameObject LandAt(GameObject parent, string name, float x, float z)
        {
            GameObject go = Kid(parent, name);
            go.transform.position = new Vector3(x, 0f, z);
            Explore.Singletone.SetZcoord(go.transform);
            return go;
        }

        static GameObject LandOff(GameObject parent, string name)
        {
            GameObject go = Kid(parent, name);
            go.SetActive(false);
            return go;
        }

        // A totem: 36 pieces, held still until it breaks.
        static Totem LandTotem(GameObject place)
        {
            Totem totem = Kid(place, "TotemStone").AddComponent<Totem>();
            totem.Childs = Enumerable.Range(0, 36).Select(i => Kid(totem.gameObject, "Piece" + i).AddComponent<Rigidbody>().transform).ToArray();
            foreach (Transform piece in totem.Childs) piece.GetComponent<Rigidbody>().isKinematic = true;
            return totem;
        }

        // A prefab of the landings: an asset holding the given components; build adds its parts.
        static GameObject LandPrefab(string name, Action<GameObject> build, params Type[] components)
        {
            Resources.Register(name, () =>
            {
                GameObject go = new GameObject(name, components);
                build?.Invoke(go);
                return go;
            });
            return (GameObject)Resources.Load(name, typeof(GameObject));
        }

        // A giant crab (level 5): it walks sideways, its death has its own sound.
        static GameObject LandCrab()
        {
            return LandPrefab("GiantCrab", go =>
            {
                go.GetComponent<Rigidbody>().drag = 5f;
                CapsuleCollider col = go.AddComponent<CapsuleCollider>();
                col.radius = 0.05f;
                col.height = 0.1f;
                Skeleton crab = go.AddComponent<Skeleton>();
                crab.IsCrabe = true;
                crab.MyAnim = Kid(go, "Model").AddComponent<Animator>();
                crab.CrabeDeathSound = go.AddComponent<AudioSource>();
                crab.ShootPFX = Kid(go, "ShootPFX").AddComponent<ParticleSystem>();
                crab.BlockSparks = Kid(go, "BlockSparks").AddComponent<ParticleSystem>();
            }, typeof(Rigidbody), typeof(Animation));
        }

        // A group of allies landing together at a place of the island.
        static GameObject LandGroup(string name, GameObject man, int count, Vector3 at)
        {
            return LandPrefab(name, go =>
            {
                go.transform.position = at;
                for (int i = 0; i < count; i++)
                {
                    GameObject ally = Object.Instantiate(man, go.transform);
                    ally.transform.localPosition = new Vector3(0.05f * (i % 4), 0f, 0.05f * (i / 4));
                    ally.GetComponent<Skeleton>().Allay = true;
                }
            });
        }

        // A fight button of the mobile HUD: its press is the signal Explore reads.
        static void LandSignalButton(GameObject button, Explore explore, int signal)
        {
            UnityEditor.Events.UnityEventTools.AddIntPersistentListener(With<Button>(button).GetComponent<Button>().onClick, explore.SetUISignal, signal);
        }

        // A pistol of the choice before a fight: its titles (localized when shown), damage, reload, shots and icon;
        // a click picks it.
        static PistolSelect LandPistolTile()
        {
            Resources.Register("PistolSelect", () =>
            {
                GameObject tile = new GameObject("PistolSelect", typeof(RectTransform), typeof(Image), typeof(Button));
                PistolSelect select = tile.AddComponent<PistolSelect>();
                string[] titles = { "pistol_damage", "pistol_reload", "pistol_shots" };
                SetField(select, "titles", titles.Select(key => { Text t = Kid(tile, key).AddComponent<Text>(); t.text = key; return t; }).ToArray());
                SetField(select, "damageText", Kid(tile, "Damage").AddComponent<Text>());
                SetField(select, "reloadText", Kid(tile, "Reload").AddComponent<Text>());
                SetField(select, "shootsText", Kid(tile, "Shoots").AddComponent<Text>());
                SetField(select, "iconImage", tile.GetComponent<Image>());
                UnityEditor.Events.UnityEventTools.AddPersistentListener(tile.GetComponent<Button>().onClick, select.IconOnClick);
                return tile;
            });
            return ((GameObject)Resources.Load("PistolSelect", typeof(GameObject))).GetComponent<PistolSelect>();
        }

        static PistolData LandPistol(string id, int damage, int reload, int shoots)
        {
            PistolData pistol = new PistolData();
            SetField(pistol, "id", id);
            SetField(pistol, "damage", damage);
            SetField(pistol, "reload", reload);
            SetField(pistol, "shoots", shoots);
            return pistol;
        }

        // Every sound list the object picks from at random holds a clip.
        static void LandSounds(Component owner)
        {
            foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType == typeof(AudioClip[]) && !(f.GetValue(owner) is AudioClip[] clips && clips.Length > 0))
                    f.SetValue(owner, LandClips(1));
        }

        static AudioClip[] LandClips(int count)
        {
            return Enumerable.Range(0, count).Select(i => new AudioClip()).ToArray();
        }
    }
}
