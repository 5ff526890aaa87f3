// The sea's part of the main scene: sailing and battle at sea (issue 12). The helm, the sea camera, the ships' broadside
// and chaser guns, sails and artefact effects, the cannonballs and floating loot, the sea monsters, the tornados and the
// colossus's strikes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupSea(Dictionary<string, GameObject> scene)
        {
            // windows shut at start: they block the helm and the sails while open
            NEW_UI_aditional ui = scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>();
            ui.UI_evnt_revard.SetActive(false);
            ui.UI_Journal.SetActive(false);
            ConfigPanel config = scene["ConfigPanel"].GetComponent<ConfigPanel>();
            config.BackBtn.SetActive(false);
            config.BackBtnMobile.gameObject.SetActive(false);
            scene["H_Network"].GetComponent<H_Network>().NewChatInput.gameObject.SetActive(false);
            NewControlling controlling = scene["NewControlling"].GetComponent<NewControlling>();
            controlling.BoardingResult.SetActive(false);

            // the sea camera looks down on the ship from behind; the right button (two fingers) turns it
            H_camera seaCamera = scene["H_Camera_Main"].GetComponent<H_camera>();
            seaCamera.transform.rotation = Quaternion.Euler(40f, 0f, 0f);
            seaCamera.Zoom = 10f;
            seaCamera.Zoom_min = 3f;
            seaCamera.Zoom_max = 25f;
            seaCamera.Rot_X_min = 10f;
            seaCamera.Rot_By_RMB_or_TwoFingers = true;
            seaCamera.Pan_As_Align_To_Object = scene["Auto_camera"].transform;

            // the helm and the guns' turn: held down while pressed (the panel lets them go when it hides)
            SeaHoldButton(ui.UI_fight_controll, "ROT_LEFT", "Left", controlling.setLeft_touch);
            SeaHoldButton(ui.UI_fight_controll, "ROT_RIGHT", "Right", controlling.setRight_touch);
            SeaHoldButton(ui.UI_fight_controll, "CANNONS_INC", "Guns +", controlling.RotateTelegraph_INCREASE);
            SeaHoldButton(ui.UI_fight_controll, "CANNONS_DEC", "Guns -", controlling.RotateTelegraph_DECREASE);

            // the take-all button over floating loot (shut until loot floats near); the ammunition list (its slots choose the shot)
            ui.UI_fight_pickup.AddComponent<Button>().onClick.AddListener(controlling.PickUP);
            Kid(ui.UI_fight_pickup, "Text").AddComponent<Text>().text = "Take all";
            ui.UI_fight_pickup.SetActive(false);
            controlling.AmunList = new GameObject[controlling.Potencial_Amun_Index.Length];
            controlling.AmunList_icon = new Image[controlling.AmunList.Length];
            controlling.AmunList_text = new Text[controlling.AmunList.Length];
            for (int i = 0; i < controlling.AmunList.Length; i++)
            {
                int slot = i;
                controlling.AmunList[i] = Kid(controlling.AmunList_group, "Ammo" + i);
                controlling.AmunList[i].AddComponent<Button>().onClick.AddListener(() => controlling.SelectAmunitionSlot(slot));
                controlling.AmunList_icon[i] = Kid(controlling.AmunList[i], "Icon").AddComponent<Image>();
                controlling.AmunList_text[i] = Kid(controlling.AmunList[i], "Count").AddComponent<Text>();
                controlling.AmunList[i].SetActive(false);
            }
            controlling.AmunList_group.SetActive(false);

            // each artefact button: its recharge seconds, power and energy cost
            controlling.Artefact_reload_culldown = new Text[controlling.Artefact_ICON.Length];
            controlling.Artefact_txt_power = new Text[controlling.Artefact_ICON.Length];
            controlling.Artefact_txt_energycost = new Text[controlling.Artefact_ICON.Length];
            for (int i = 0; i < controlling.Artefact_ICON.Length; i++)
            {
                controlling.Artefact_reload_culldown[i] = Kid(controlling.Artefact_ICON[i].gameObject, "Recharge").AddComponent<Text>();
                controlling.Artefact_txt_power[i] = Kid(controlling.Artefact_ICON[i].gameObject, "Power").AddComponent<Text>();
                controlling.Artefact_txt_energycost[i] = Kid(controlling.Artefact_ICON[i].gameObject, "Energy").AddComponent<Text>();
            }

            // the crew's morale: the bar (its hint), the rum and the violin
            controlling.Morale.maxValue = 100f;
            controlling.Morale.gameObject.AddComponent<Button>().onClick.AddListener(controlling.HintMorale);
            controlling.MoraleDrink.AddComponent<Button>().onClick.AddListener(controlling.DringRum);
            controlling.MoraleViolin.AddComponent<Button>().onClick.AddListener(controlling.PlayViolin);
            // the ship's HP in the ship's info panel: its hint
            scene["ConfigPanel"].GetComponent<ConfigPanel>().___info_SHIP_HP.gameObject.AddComponent<Button>().onClick.AddListener(controlling.HintHP);

            // the queue of enemy ships a fight at sea spawns (NewControlling.Update2PerSec): as long as its ships and loots
            Events events = scene["Events"].GetComponent<Events>();
            int queue = events.init_param.Length;
            events.init_as_quest = new bool[queue];
            events.init_as_questChangeTeam = new bool[queue];
            events.init_frac = new int[queue];
            events.init_angle = new float[queue];
            events.init_coord = new Vector2[queue];
            events.init_initial_frac = new int[queue];
            events.init_boarding_reward_repair = new bool[queue];
            events.init_boarding_reward_recruitment = new bool[queue];

            // the core's shots, hit numbers and floating loot (0 piastres, 1 gold, 2 goods)
            T_Core core = scene["T_Core"].GetComponent<T_Core>();
            core.Shooting = SeaClips(4);
            core.Hit = SeaClips(3);
            core.AllSnarTypeList = new[] { SeaPrefab("CanonBall", null, typeof(CanonBall)), SeaPrefab("CanonBall_Knippel", null, typeof(CanonBall)) };
            core.HPDamage = SeaPrefab("HPDamage", null, typeof(TextMesh));
            core.PickUpTypeList = new[] { SeaLoot("PickUp_Piastres"), SeaLoot("PickUp_Gold"), SeaLoot("PickUp_Goods") };

            // the ships: broadside guns (telegraphs pointing out of each side), chasers fore and aft, sails by hull;
            // the hulls from 14 on are the sea monsters: the kraken, the crab, the serpent and the dragon
            for (int i = 0; i < core.AllShipTypeList.Length; i++)
                SeaShip(core.AllShipTypeList[i], i);
            SeaKraken(core.AllShipTypeList[13]);
            SeaKraken(core.AllShipTypeList[14]);
            core.AllShipTypeList[16] = SeaDragon(core.AllShipTypeList[16]);
            // the monsters the sea battles and the locations put at sea by their number in the list
            PrefabList list = ((GameObject)Resources.Load("PrefabList", typeof(GameObject))).GetComponent<PrefabList>();
            list.prefabs[55] = core.AllShipTypeList[14];
            list.prefabs[87] = SeaUnicorn(core.AllShipTypeList[15]);
            list.prefabs[88] = core.AllShipTypeList[13];
            list.prefabs[56] = SeaTower(core.AllShipTypeList[0]);

            // the hazards: two tornados circling the map's middle, and the colossus's strikes near a colossus
            SeaTornado(scene, "Tornado1", 180f, false);
            SeaTornado(scene, "Tornado2", 330f, true);
            ColossusAttack colossus = AddObject(scene, "ColossusAttack", typeof(ColossusAttack)).GetComponent<ColossusAttack>();
            colossus.AttackPrefab = SeaCircle("ColossusStrike", 3.5f, null).GetComponent<Telegraph>();
            colossus.Colossus.SetActive(false);
        }

        // A button of the sea's controls that is held: down calls press(true), up press(false).
        static void SeaHoldButton(GameObject parent, string name, string label, Action<bool> press)
        {
            GameObject button = new GameObject(name, typeof(RectTransform), typeof(Button), typeof(EventTrigger));
            button.transform.SetParent(parent.transform, false);
            EventTrigger trigger = button.GetComponent<EventTrigger>();
            foreach (bool down in new[] { true, false })
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = down ? EventTriggerType.PointerDown : EventTriggerType.PointerUp };
                entry.callback.AddListener(data => press(down));
                trigger.triggers.Add(entry);
            }
            Kid(button, "Text").AddComponent<Text>().text = label;
        }

        // A prefab of the sea: an asset, not in the scene, holding the given components; build adds its children.
        static GameObject SeaPrefab(string path, Action<GameObject> build, params Type[] components)
        {
            Resources.Register(path, () =>
            {
                GameObject go = new GameObject(path, components);
                build?.Invoke(go);
                return go;
            });
            return (GameObject)Resources.Load(path, typeof(GameObject));
        }

        // A part of a prefab, built as an asset and hung under the prefab.
        static GameObject SeaPart(GameObject prefab, string name, Vector3 localPosition, float yaw, Action<GameObject> build, params Type[] components)
        {
            GameObject part = SeaPrefab(prefab.name + "/" + name, build, components);
            part.transform.SetParent(prefab.transform, false);
            part.transform.localPosition = localPosition;
            part.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
            return part;
        }

        static AudioClip[] SeaClips(int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++) clips[i] = new AudioClip();
            return clips;
        }

        // Floating loot: its mesh shows it, PickUp counts it.
        static GameObject SeaLoot(string path)
        {
            return SeaPrefab(path, loot =>
            {
                SetField(loot.GetComponent<PickUp>(), "meshes", new[] { Kid(loot, "Mesh").AddComponent<MeshRenderer>() });
                SetField(loot.GetComponent<PickUp>(), "particleSystems", new ParticleSystem[0]);
            }, typeof(PickUp));
        }

        static void SeaShip(GameObject prefab, int hull)
        {
            Ship ship = prefab.GetComponent<Ship>();
            // the references the ship fills as it sails (the filler gave them the prefab's own ship): none at first
            foreach (FieldInfo f in typeof(Ship).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(Ship) || f.FieldType == typeof(Octopus)) f.SetValue(ship, null);
            Object.DestroyImmediate(ship.TargetLeft);
            Object.DestroyImmediate(ship.TargetRight);
            ship.TargetLeft = ship.TargetRight = null;

            // boarding: a ship is grappled along either side
            ship.BoardingArea1.transform.localPosition = new Vector3(-0.7f, 0f, 0f);
            ship.BoardingArea2.transform.localPosition = new Vector3(0.7f, 0f, 0f);
            // the bow looks along -z (Ship.LockOnTarget: the left side is +x): each side's telegraph points out of it
            ship.Telegraph_LEFT = SeaBroadside(prefab, "Telegraph_LEFT", 90f);
            ship.Telegraph_RIGHT = SeaBroadside(prefab, "Telegraph_RIGHT", -90f);
            // artefacts that put a creature on the target: the octopus (4) and the kraken (13)
            ship.ArtefactGO = new GameObject[14];
            ship.ArtefactGO[4] = SeaOctopus(prefab.name + "/Octopus");
            ship.ArtefactGO[13] = SeaOctopus(prefab.name + "/OctopusKraken");
            if (hull >= 13)
                return;

            // artefacts carried: more on the bigger hulls
            ship.ArtefactsLimit = new[] { 1, 1, 2, 2, 2, 2, 3, 3, 3, 4, 2, 3, 4 }[hull];

            // the shot cameras a broadside may cut to: four on the left side, four on the right
            ship.LeftRightDamageCamera = new Camera[8];
            for (int i = 0; i < 8; i++)
                ship.LeftRightDamageCamera[i] = SeaPart(prefab, "ShotCamera" + i, new Vector3(i < 4 ? 3f : -3f, 1f, (i % 4) * 1.5f - 2.25f), i < 4 ? -90f : 90f, null, typeof(Camera)).GetComponent<Camera>();
            SeaChasers(prefab, ship, "BowGuns", -1f, true);
            SeaChasers(prefab, ship, "SternGuns", 1f, false);
            if (hull == 10 || hull == 11)
            {
                // junks: two battened sails slide between hoisted and lowered
                ship.sailsController = SeaPart(prefab, "JunkSails", Vector3.zero, 0f, rig =>
                {
                    Transform[] sails = new Transform[2], hoisted = new Transform[2], lowered = new Transform[2];
                    for (int i = 0; i < 2; i++)
                    {
                        sails[i] = Kid(rig, "Sail" + i).transform;
                        hoisted[i] = Kid(rig, "Hoisted" + i).transform;
                        hoisted[i].localPosition = new Vector3(0f, 1f, 0.4f - i * 0.8f);
                        lowered[i] = Kid(rig, "Lowered" + i).transform;
                        lowered[i].localPosition = new Vector3(0f, 0.3f, 0.4f - i * 0.8f);
                    }
                    JunkSails junk = rig.GetComponent<JunkSails>();
                    SetField(junk, "ParusJunk", sails);
                    SetField(junk, "ParusJunkStartPos", hoisted);
                    SetField(junk, "ParusJunkFinPos", lowered);
                }, typeof(JunkSails)).GetComponent<JunkSails>();
            }
            else if (hull == 12)
            {
                // the thirteenth hull: cloth sails set and furled, bent by the wind
                Sails_GrimReaper reaper = SeaPart(prefab, "Sails", Vector3.zero, 0f, rig =>
                {
                    Transform[] cloths = new Transform[3];
                    for (int i = 0; i < cloths.Length; i++)
                    {
                        cloths[i] = Kid(rig, "Cloth" + i).AddComponent<MeshRenderer>().transform;
                        cloths[i].localPosition = new Vector3(0f, 1f, 0.6f - i * 0.6f);
                    }
                    SetField(rig.GetComponent<Rank13Ship>(), "Sails", cloths);
                    SetField(rig.GetComponent<Sails_GrimReaper>(), "shipSails", rig.GetComponent<Rank13Ship>());
                }, typeof(Rank13Ship), typeof(Sails_GrimReaper)).GetComponent<Sails_GrimReaper>();
                SetField(reaper, "ship", ship);
                ship.sailsController = reaper;
            }
            else
            {
                // square sails: the cloth's texture rolls up as they are furled
                BasicSails sails = SeaPart(prefab, "Sails", Vector3.zero, 0f, null, typeof(MeshRenderer), typeof(BasicSails)).GetComponent<BasicSails>();
                sails.ParusesModel = sails.ParusesModelCloth = ship.ParusesModelCloth = sails.GetComponent<MeshRenderer>();
                ship.sailsController = sails;
            }
        }

        // A side's guns: a linear telegraph pointing out of that side.
        static Telegraph SeaBroadside(GameObject prefab, string name, float yaw)
        {
            Telegraph telegraph = SeaPart(prefab, name, Vector3.zero, yaw, null, typeof(MeshRenderer), typeof(Telegraph)).GetComponent<Telegraph>();
            telegraph.Linear = true;
            return telegraph;
        }

        // Chasers fore or aft (AditionalCanons): a cone telegraph on the same object, and their muzzles.
        static void SeaChasers(GameObject prefab, Ship ship, string name, float z, bool front)
        {
            GameObject guns = SeaPart(prefab, name, new Vector3(0f, 0f, z), 0f, go =>
            {
                Telegraph cone = go.GetComponent<Telegraph>();
                cone.Cone = true;
                cone.Tel_Cone_RAD = new Material((Shader)null);
                cone.Wide = Kid(go, "Wide");
                cone.Mid = Kid(go, "Mid");
                cone.Thin = Kid(go, "Thin");
                foreach (GameObject band in new[] { cone.Wide, cone.Mid, cone.Thin }) band.AddComponent<MeshRenderer>();
                GameObject muzzles = Kid(go, "ShootPoints");
                Kid(muzzles, "Muzzle0").transform.localPosition = new Vector3(-0.1f, 0.2f, 0f);
                Kid(muzzles, "Muzzle1").transform.localPosition = new Vector3(0.1f, 0.2f, 0f);
                AditionalCanons chasers = go.GetComponent<AditionalCanons>();
                SetField(chasers, "MyShootPoints", muzzles.transform);
                SetField(chasers, "MyTeleg", cone);
                SetField(chasers, "FrontCanons", front);
            }, typeof(Telegraph), typeof(AditionalCanons));
            SetField(guns.GetComponent<AditionalCanons>(), "MyShip", ship);
        }

        // The octopus an artefact puts on a ship: eight tentacles that rise, hold it and sink.
        static GameObject SeaOctopus(string path)
        {
            return SeaPrefab(path, octopus =>
            {
                for (int i = 0; i < 8; i++)
                {
                    GameObject tentacle = Kid(octopus, "Tentacle" + i);
                    tentacle.transform.localPosition = new Vector3(i < 4 ? -0.5f : 0.5f, 0f, (i % 4) * 0.4f - 0.6f);
                    tentacle.AddComponent<Animation>();
                }
            }, typeof(Octopus));
        }

        // A round telegraph that strikes what stands in it (the monsters' blows, the colossus).
        static GameObject SeaCircle(string path, float radius, Action<Telegraph> damage)
        {
            return SeaPrefab(path, go =>
            {
                Telegraph telegraph = go.GetComponent<Telegraph>();
                telegraph.Radius = radius;
                telegraph.Tel_Cone_RAD = new Material((Shader)null);
                telegraph.Circle = Kid(go, "Circle");
                telegraph.Circle.AddComponent<MeshRenderer>();
                damage?.Invoke(telegraph);
            }, typeof(Telegraph));
        }

        // A monster's blow: a round telegraph that strikes once a second after it shows, then hides.
        static Telegraph SeaBlow(GameObject monster, string name, Vector3 localPosition, float radius, int dmgCase, int dmgPars, int dmgTeam)
        {
            GameObject blow = SeaCircle(monster.name + "/" + name, radius, telegraph =>
            {
                telegraph.WithDamage = true;
                telegraph.DmgStartAfterSec = 1f;
                telegraph.DmgFrecSec = 10f;
                telegraph.DmgEndAfterSec = 1.3f;
                telegraph.DmdDestroyAfter = false;
                telegraph.DmgCase = dmgCase;
                telegraph.DmgPars = dmgPars;
                telegraph.DmgTeam = dmgTeam;
            });
            blow.transform.SetParent(monster.transform, false);
            blow.transform.localPosition = localPosition;
            return blow.GetComponent<Telegraph>();
        }

        // The kraken (and the crab): twelve tentacles around a head under water; one strikes where the nearest ship goes.
        static void SeaKraken(GameObject prefab)
        {
            Octopus_kraken kraken = SeaPart(prefab, "Kraken", Vector3.zero, 0f, go =>
            {
                Octopus_kraken k = go.GetComponent<Octopus_kraken>();
                k.Head = Kid(go, "Head").transform;
                k.Laps = new GameObject[12];
                for (int i = 0; i < k.Laps.Length; i++)
                {
                    k.Laps[i] = Kid(go, "Tentacle" + i);
                    k.Laps[i].transform.localPosition = new Vector3(Mathf.Sin(i * 0.52f) * 1.5f, 0f, Mathf.Cos(i * 0.52f) * 1.5f);
                    k.Laps[i].AddComponent<Animation>();
                }
                k.DeathSound = go.AddComponent<AudioSource>();
                k.CrabSound = go.AddComponent<AudioSource>();
            }, typeof(Octopus_kraken)).GetComponent<Octopus_kraken>();
            kraken.Me = prefab.GetComponent<Ship>();
            kraken.Attack = SeaBlow(kraken.gameObject, "Attack", Vector3.zero, 0.8f, 60, 30, 20);
        }

        // The sea dragon (on the hull the list names it by): walks up to the nearest ship, breathes fire on it or
        // strikes it with a claw.
        static GameObject SeaDragon(GameObject hull)
        {
            Resources.Register("BLACK_DRAGON_PBR", () =>
            {
                GameObject go = Object.Instantiate(hull);
                Dragon_AI dragon = go.AddComponent<Dragon_AI>();
                dragon.MyShip = go.GetComponent<Ship>();
                dragon.MyShip.Sys_config = "SYS_dragon";
                dragon.MyAnim = go.AddComponent<Animator>();
                dragon.DeathSound = go.AddComponent<AudioSource>();
                dragon.FireAttack = go.AddComponent<AudioSource>();
                dragon.PFXfire = new[] { Kid(go, "Fire").AddComponent<ParticleSystem>() };
                SetField(dragon, "FireLight", Kid(go, "FireLight").AddComponent<Light>());
                return go;
            });
            GameObject prefab = (GameObject)Resources.Load("BLACK_DRAGON_PBR", typeof(GameObject));
            Dragon_AI ai = prefab.GetComponent<Dragon_AI>();
            // the claw comes down in front of the dragon (its head is +z: it swims along transform.forward)
            ai.Attack = SeaBlow(prefab, "Attack", new Vector3(0f, 0f, 2f), 1.5f, 80, 40, 30);
            ai.SplashHit = ai.Attack.transform;
            return prefab;
        }

        // A fort's tower (the forts' locations put them by their number in the list): a hull that stands where it is
        // put and fires both broadsides.
        static GameObject SeaTower(GameObject hull)
        {
            Resources.Register("Tower", () =>
            {
                GameObject go = Object.Instantiate(hull);
                Ship tower = go.GetComponent<Ship>();
                tower.IsTower = tower.is_AI = true;
                tower.Sys_config = "SYS_tower"; // its hull, sails and crew from the enemies' list, as the monsters'
                return go;
            });
            return (GameObject)Resources.Load("Tower", typeof(GameObject));
        }

        // The sea serpent: four rolling segments (the head last, carrying the ship) and the head's horn.
        static GameObject SeaUnicorn(GameObject hull)
        {
            Resources.Register("Unicorn", () =>
            {
                GameObject root = new GameObject("Unicorn");
                UNICORN_part head = null;
                for (int i = 0; i < 4; i++)
                {
                    GameObject segment = i == 3 ? Object.Instantiate(hull) : new GameObject("Segment" + i);
                    segment.name = i == 3 ? "Head" : segment.name;
                    segment.transform.SetParent(root.transform, false);
                    segment.transform.localPosition = new Vector3(0f, 0f, i * 0.8f);
                    segment.AddComponent<MeshFilter>();
                    head = segment.AddComponent<UNICORN_part>();
                    head.its_Hwist = i < 3;
                    head.its_Head = i == 3;
                }
                head.MyShip = head.GetComponent<Ship>();
                head.Death = head.gameObject.AddComponent<AudioSource>();
                head.HeadTech = Kid(root, "Horn").transform;
                return root;
            });
            return (GameObject)Resources.Load("Unicorn", typeof(GameObject));
        }

        // A tornado: two funnels seen and a spray of particles; it circles the map's middle at this distance.
        static void SeaTornado(Dictionary<string, GameObject> scene, string name, float distance, bool backward)
        {
            GameObject go = AddObject(scene, name, typeof(Tornado), typeof(AudioSource));
            Tornado tornado = go.GetComponent<Tornado>();
            tornado.Mysound = go.GetComponent<AudioSource>();
            tornado.globalDistance = distance;
            tornado.Backward = backward;
            Kid(go, "Funnel").AddComponent<MeshRenderer>().enabled = false;
            Kid(go, "Clouds").AddComponent<MeshRenderer>().enabled = false;
            Kid(go, "Spray").AddComponent<ParticleSystem>();
        }
    }
}
