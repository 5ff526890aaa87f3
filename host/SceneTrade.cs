// Trade's part of the main scene: the hold, the market and the storage, equipment, repair, the crew, the skills and the
// premium shop (issue 14).
using System.Collections.Generic;
using System.Linq;
using AWE_global;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupTrade(Dictionary<string, GameObject> scene)
        {
            NEW_UI_aditional ui = scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>();
            ConfigPanel config = scene["ConfigPanel"].GetComponent<ConfigPanel>();

            // the config bar under the ship's panel: decor, captain, artefacts, crew, equipment, trade (2, the quests, is
            // the quest window's); the back button shuts the open window
            string[] bar = { "Decor", "Captain", null, "Artefacts", "Crew", "Equipment", "Trade" };
            UnityAction[] calls = { config.CallDecor, config.CallHeroXP, null, config.CallArtefact, config.Call_TeamWindow, config.CallEquipment, config.Call_Trum_Store_Storage };
            for (int i = 0; i < bar.Length; i++)
                if (bar[i] != null)
                {
                    config.buttonsCONFIG[i].name = bar[i];
                    MenuButton(ui.UI_conf, config.buttonsCONFIG[i], bar[i], calls[i]);
                }
            config.BackBtnSelf.onClick.AddListener(config.Call_BACK);
            Kid(config.BackBtnSelf.gameObject, "Text").AddComponent<Text>().text = "Back";

            // the trade window is the trade manager (Trum_managment_new) and the crew window the crew manager: the code
            // asks whether they are open by the managers' own objects; they and the equipment, artefact and decor
            // windows stand beside the config bar (UI_conf), not in it: the bar hides while the item list
            // (UI_slot_predlog) is open, and these windows open it
            GameObject trum = scene["Trum_managment_new"], team = scene["Team_managment_new"];
            foreach (GameObject manager in new[] { trum, team, scene["UI_Hold"] })
            {
                manager.AddComponent<RectTransform>();
                manager.transform.SetParent(ui.transform, false);
            }
            Object.DestroyImmediate(ui.UI_trum_storage_market);
            Object.DestroyImmediate(ui.UI_conf_team);
            ui.UI_trum_storage_market = trum;
            ui.UI_conf_team = team;
            foreach (GameObject window in new[] { ui.UI_conf_equip, ui.UI_conf_artef, ui.UI_conf_decor })
            {
                window.transform.SetParent(ui.transform, false);
                window.SetActive(false);
            }

            TradeSlots(scene, ui, config);
            TradeItemPanel(ui, config);
            TradeHold(scene, ui, config);
            TradeRepair(scene, ui);
            TradeCrew(scene, config);
            TradeTownOnFoot();
            TradeSkills(scene);
            TradeShop(scene, ui, config);
        }

        // The ship's 64 slots as the equipment, artefact, decor and crew windows show them: sails, hull, cannons and
        // artefacts in threes (a main slot and its two perk slots), the spyglass, the pistol, the decor, the officers
        // and the ship. The rest (11, 21-23, 53-58) stay hidden.
        static void TradeSlots(Dictionary<string, GameObject> scene, NEW_UI_aditional ui, ConfigPanel config)
        {
            EquipSlot_new[] slots = config.AllSlots_New;
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].Auto_InedxNumber = i;
                slots[i].MyMainLink = slots[i].MyPerkLink_1 = slots[i].MyPerkLink_2 = slots[i].MyPerkLink_3 = -1;
                slots[i].gameObject.AddComponent<Button>().onClick.AddListener(slots[i].ClickME);
            }
            void Group(GameObject window, SlotType type, int main, params int[] perks)
            {
                foreach (int i in new[] { main }.Concat(perks))
                {
                    slots[i].EquipType = type;
                    slots[i].MyMainLink = main;
                    slots[i].MyPerkLink_1 = perks.Length > 0 ? perks[0] : -1;
                    slots[i].MyPerkLink_2 = perks.Length > 1 ? perks[1] : -1;
                    slots[i].name = type + "_" + i;
                    slots[i].transform.SetParent(window.transform, false);
                }
            }
            foreach (int main in new[] { 0, 3, 6 }) Group(ui.UI_conf_equip, SlotType.Parus, main, main + 1, main + 2);
            foreach (int main in new[] { 12, 15, 18 }) Group(ui.UI_conf_equip, SlotType.Case, main, main + 1, main + 2);
            foreach (int main in new[] { 36, 60, 39 }) Group(ui.UI_conf_equip, SlotType.Canon, main, main + 1, main + 2);
            Group(ui.UI_conf_equip, SlotType.Zoom, 9);
            Group(ui.UI_conf_equip, SlotType.Guns, 10);
            Group(ui.UI_conf_equip, SlotType.SHIP, 59);
            foreach (int main in new[] { 24, 27, 30, 33 }) Group(ui.UI_conf_artef, SlotType.Artefact, main, main + 1, main + 2);
            SlotType[] decor = { SlotType.Herb, SlotType.Fraction, SlotType.decor_aura, SlotType.Case_color, SlotType.decor_water,
                SlotType.decor_nose, SlotType.decor_patch, SlotType.decor_bort };
            for (int i = 0; i < decor.Length; i++) Group(ui.UI_conf_decor, decor[i], 42 + i);
            Group(ui.UI_conf_decor, SlotType.Flag, 63);
            Group(ui.UI_conf_team, SlotType.Officer_Parus, 50);
            Group(ui.UI_conf_team, SlotType.Officer_Abordage, 51);
            Group(ui.UI_conf_team, SlotType.Officer_Canon, 52);
            foreach (EquipSlot_new unused in slots.Where(s => s.MyMainLink < 0))
            {
                unused.Visible = false;
                unused.gameObject.SetActive(false);
            }

            // the views the decor slots turn to: the bow (8), the herb (9), the flag (10), the side (11)
            foreach (GameObject prefab in scene["T_Core"].GetComponent<T_Core>().AllShipTypeList)
            {
                Ship ship = prefab.GetComponent<Ship>();
                if (ship.LeftRightDamageCamera.Length < 8) continue;
                List<Camera> views = ship.LeftRightDamageCamera.Take(8).ToList();
                for (int i = views.Count; i < 12; i++) views.Add(Kid(prefab, "DecorCamera" + i).AddComponent<Camera>());
                ship.LeftRightDamageCamera = views.ToArray();
            }
        }

        // The item list (UI_slot_predlog), the chosen item's details (UI_slot_details) with the slot and its perks, and
        // the buttons under them (FF_PANEL) with the amount slider and its - and + (five with Left Shift held).
        static void TradeItemPanel(NEW_UI_aditional ui, ConfigPanel config)
        {
            ui.UI_slot_predlog.SetActive(false);
            ui.UI_slot_details.SetActive(false);
            ui.UI_slot_details_BG.SetActive(false);
            ui.FF_PANEL.SetActive(false);
            // the list sits in the popup's viewport: the popup (two levels up) holds its arrows and the space around it
            config.ItemsPredlog_LIST.SetParent(Kid(ui.UI_slot_predlog, "Viewport").transform, false);
            Resources.Register("ItemPredlog", () =>
            {
                GameObject item = new GameObject("ItemPredlog", typeof(RectTransform), typeof(PredlogItem), typeof(Button));
                item.tag = "ItemInventory";
                Kid(item, "Icon").AddComponent<Image>();
                Kid(item, "Count").AddComponent<Text>();
                UnityEventTools.AddPersistentListener(item.GetComponent<Button>().onClick, item.GetComponent<PredlogItem>().ClickOnMe);
                return item;
            });
            config.ItemPredlogPrefab = (GameObject)Resources.Load("ItemPredlog", typeof(GameObject));

            foreach (Component part in new Component[] { config.DescName, config.Describe, config.DescribeParam_title, config.DescribeParam_1,
                config.Tov_Count, config.MainSlotAll.transform, config.Close_In_describe.transform })
                part.transform.SetParent(ui.UI_slot_details.transform, false);
            config.MainSlotAll.AddComponent<Button>().onClick.AddListener(config.ClickMainSlot);
            MenuButton(ui.UI_slot_details, ui.UI_slot_Functions_FF_show_on_map, "Show on map", config.Button_GoTo);
            UnityAction[] perkClicks = { config.ClickPerkSlot_1, config.ClickPerkSlot_2, config.ClickPerkSlot_3 };
            for (int i = 0; i < config.PerkSlotsAllToHideOrShow.Length; i++)
            {
                GameObject perk = config.PerkSlotsAllToHideOrShow[i];
                perk.transform.SetParent(ui.UI_slot_details.transform, false);
                Kid(perk, "Icon").AddComponent<Image>();
                Kid(perk, "Lock");
                perk.AddComponent<Button>().onClick.AddListener(perkClicks[i]);
            }

            // the buy button shows up to three component goods (icon, -, amount) before its price; a tap on one tells
            // what goods the item needs and how many of each the hold has
            for (int i = 1; i <= 3; i++)
            {
                Transform component = ui.FF_BuySimple.transform.GetChild(i);
                component.gameObject.AddComponent<Button>().onClick.AddListener(config.ShowInfo);
                Kid(component.gameObject, "Icon").AddComponent<Image>();
                Kid(component.gameObject, "X");
                Kid(component.gameObject, "Amount").AddComponent<Text>();
            }
            TradeButton(ui.FF_PANEL, ui.FF_Equip, "Equip", config.Click_Change_or_Equip);
            TradeButton(ui.FF_PANEL, ui.FF_Unequip, "Unequip", config.Click_Unequip);
            TradeButton(ui.FF_PANEL, ui.FF_BuySimple, "Buy", config.BUY_DEFAULT);
            TradeButton(ui.FF_PANEL, ui.FF_Sell, "Sell", config.SELL_Selected);
            TradeButton(ui.FF_PANEL, ui.FF_ThrowAway, "Throw away", config.Click_Throw_Away);
            TradeButton(ui.FF_PANEL, ui.FF_ToStorage, "To storage", config.Click_To_STORAGE);
            TradeButton(ui.FF_PANEL, ui.FF_ToShip, "To ship", config.Click_To_TRUM);
            ui.FF_Progressbar.transform.SetParent(ui.FF_PANEL.transform, false);
            ui.FF_ProgressbarSlider.transform.SetParent(ui.FF_Progressbar.transform, false);
            ui.FF_ProgressbarText.transform.SetParent(ui.FF_Progressbar.transform, false);
            ui.FF_ProgressbarSlider.wholeNumbers = true;
            ui.FF_ProgressbarSlider.onValueChanged.AddListener(v => config.Counter_On_Change());
            MenuButton(ui.FF_Progressbar, Kid(ui.FF_Progressbar, "Dec"), "-", config.Dec_valuer);
            MenuButton(ui.FF_Progressbar, Kid(ui.FF_Progressbar, "Inc"), "+", config.Inc_valuer);
        }

        // The trade window (Trum_managment_new): the hold's, the storage's and the market's category icons, each showing
        // the item list of its goods' type (a market's 8 and 10 are ships and decor; its 9, which the code never shows
        // or hides, opens the hold window on the market); a short press on a side's area opens the hold window (UI_Hold)
        // on that side. The hold window lists the items of a category and sells, buys, throws overboard or moves the
        // chosen one, 1, 10 or 50 at a time.
        static void TradeHold(Dictionary<string, GameObject> scene, NEW_UI_aditional ui, ConfigPanel config)
        {
            Trum_managment_new trum = scene["Trum_managment_new"].GetComponent<Trum_managment_new>();
            trum.Trum_Categories = TradeIcons(trum.gameObject, "Hold", 8, type => () => config.Show_TRUMED_TOWAR(type));
            trum.Storage_Categories = TradeIcons(trum.Storage, "Storage", 8, type => () => config.Show_STORED_TOWAR(type));
            trum.Market_Categories = TradeIcons(trum.Market, "Market", 11, i => i == 9 ? () => ui.onHoldPointUP(1)
                : (UnityAction)(() => config.Show_MARKET_TOWAR(i < 8 ? i : i == 8 ? (int)SlotType.SHIP : (int)SlotType.ALL_decor)));
            GameObject[] sides = { trum.gameObject, trum.Market, trum.Storage };
            for (int i = 0; i < sides.Length; i++)
            {
                int window = i;
                sides[i].AddComponent<Button>().onClick.AddListener(() => ui.onHoldPointUP(window));
            }
            MenuButton(trum.Storage, trum.buttonAllToStorage, "All to storage", config.DropAllToStorage);
            MenuButton(trum.Storage, trum.buttonAllToShip, "All to ship", config.DropAllToTrum);

            UI_Hold hold = scene["UI_Hold"].GetComponent<UI_Hold>();
            hold.gameObject.SetActive(false);
            roots.Remove(hold.gameObject);
            ui.UI_Hold_Window = hold.gameObject;
            hold.ContentList = config.ItemsPredlog_LIST.gameObject;
            string[] categories = { "All", "Cannons", "Rigging", "Artefacts", "Equipment", "Goods" };
            GameObject[] categoryButtons = { hold.All, hold.Cannons, hold.Rigging, hold.Artefacts, hold.Equipment, hold.Goods };
            hold.Trum_Categories = categoryButtons;
            for (int i = 0; i < categoryButtons.Length; i++)
            {
                int category = i + 1;
                categoryButtons[i].AddComponent<Image>();
                categoryButtons[i].AddComponent<Button>().onClick.AddListener(() => hold.SelectCategory(category));
                categoryButtons[i].transform.GetChild(0).GetComponent<Text>().text = categories[i];
            }
            GameObject close = Kid(hold.gameObject, "Close");
            close.AddComponent<Button>().onClick.AddListener(() => hold.gameObject.SetActive(false));
            Kid(close, "Text").AddComponent<Text>().text = "Close";

            // an entry of the list: the selection mark (0), the icon (1), the amount; a tap selects it
            GameObject entry = Kid(hold.ItemList, "Item");
            entry.SetActive(false);
            Kid(entry, "Selected");
            Kid(entry, "Icon").AddComponent<Image>();
            Hold_Item holdItem = entry.AddComponent<Hold_Item>();
            holdItem.itemAmountBG = Kid(entry, "AmountBG");
            holdItem.itemAmount = Kid(holdItem.itemAmountBG, "Amount").AddComponent<Text>();
            PredlogItem entryItem = entry.AddComponent<PredlogItem>();
            Button entryButton = entry.AddComponent<Button>();
            UnityEventTools.AddBoolPersistentListener(entryButton.onClick, holdItem.SelectItem, false);
            UnityEventTools.AddPersistentListener(entryButton.onClick, entryItem.ClickOnMe);

            // the chosen item: name, description, what the hold has of it, the amounts and the two actions
            foreach (Component part in new Component[] { hold.ItemName, hold.ItemDescription, hold.ItemAmountParam, hold.ItemPriceParam,
                hold.ItemWeightParam, hold.ItemParamsTitle, hold.ItemParams, hold.ItemParamsTitle2, hold.ItemParams2, hold.AmountLeftBTN,
                hold.AmountCenterBTN, hold.AmountRightBTN, hold.SellOnePanel.transform, hold.SellTenPanel.transform, hold.craftComponentsPanel })
                part.transform.SetParent(hold.SellWindow.transform, false);
            // the chosen item's parameters are copied from the config panel's description, which the game fills
            Object.DestroyImmediate(hold.ItemParamsTitleOLD.gameObject);
            Object.DestroyImmediate(hold.ItemParamsOLD.gameObject);
            hold.ItemParamsTitleOLD = config.DescribeParam_title;
            hold.ItemParamsOLD = config.DescribeParam_1;
            RectTransform[] amounts = { hold.AmountLeftBTN, hold.AmountCenterBTN, hold.AmountRightBTN };
            string[] amountLabels = { "1", "10", "50" };
            for (int i = 0; i < amounts.Length; i++)
            {
                int amount = i;
                amounts[i].gameObject.AddComponent<Button>().onClick.AddListener(() => hold.SelectAmount(amount));
                Kid(amounts[i].gameObject, "Text").AddComponent<Text>().text = amountLabels[i];
            }
            hold.SellOneBTN.SetParent(hold.SellOnePanel.transform, false);
            hold.SellOneBTN.gameObject.AddComponent<Button>().onClick.AddListener(hold.SellOne);
            foreach (Component part in new Component[] { hold.SellOneTitle, hold.SellOneTXT, hold.SellCoinstICN.transform, hold.SellWeightTXT.transform, hold.SellWeightICN.transform })
                part.transform.SetParent(hold.SellOneBTN, false);
            hold.SellTenBTN.SetParent(hold.SellTenPanel.transform, false);
            hold.SellTenBTN.gameObject.AddComponent<Button>().onClick.AddListener(hold.SellTen);
            hold.SellTenTitle.transform.SetParent(hold.SellTenBTN, false);
            hold.SellTenTXT.transform.SetParent(hold.SellTenBTN, false);
        }

        // The repair offered in a town's shipyard (UI_RepairServ): the share to repair, its price and the repair button.
        static void TradeRepair(Dictionary<string, GameObject> scene, NEW_UI_aditional ui)
        {
            Services_Repair repair = scene["Services_Repair"].GetComponent<Services_Repair>();
            repair.transform.SetParent(ui.UI_RepairServ.transform, false);
            repair.RepairVal.minValue = 1f;
            repair.RepairVal.maxValue = 100f;
            repair.RepairVal.wholeNumbers = true;
            repair.RepairVal.value = 100f;
            repair.RepairVal.onValueChanged.AddListener(v => repair.ProgerssbarChanging());
            MenuButton(repair.gameObject, repair.Repair, "Repair", repair.Repair_Act_Btn);
            MenuButton(repair.gameObject, repair.Repair_Prem, "Repair (premium)", repair.Repair_PREM_Act_Btn);
        }

        // The crew screen (Team_managment_new): a sailor moves to the next or the previous deck, the wounded are healed
        // with medicine; in a town's tavern, sailors are hired and those left there taken back.
        static void TradeCrew(Dictionary<string, GameObject> scene, ConfigPanel config)
        {
            Team_managment_new team = scene["Team_managment_new"].GetComponent<Team_managment_new>();
            string[] decks = { "Boarding", "Sails", "Guns" };
            for (int i = 0; i < team.MoveBtns.Length; i++)
            {
                int button = i;
                team.MoveBtns[i].name = decks[i % 15 / 5] + (i % 5 + 1) + (i < 15 ? "_next" : "_prev");
                MenuButton(team.gameObject, team.MoveBtns[i], i < 15 ? ">" : "<", () => team.Click_Move(button));
            }
            Image[][] cells = { team.team_abor, team.team_paru, team.team_case };
            for (int deck = 0; deck < cells.Length; deck++)
                for (int rank = 0; rank < cells[deck].Length; rank++)
                {
                    int cell = deck * 5 + rank;
                    cells[deck][rank].gameObject.AddComponent<Button>().onClick.AddListener(() => team.Click_Crewman(cell));
                }
            for (int i = 0; i < team.team_rest.Length; i++)
            {
                int rank = i;
                team.team_rest[i].transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => team.Click_FromTabern(rank));
            }
            MenuButton(team.gameObject, team.HealButton, "Heal", team.Click_Heal);
            MenuButton(team.TabernBG, team.hire_salag, "Hire a sailor", () => config.Click_HIRE_BTN(1));
            for (int i = 0; i < team.team_hire.Length; i++)
            {
                int rank = i + 2;
                MenuButton(team.TabernBG, team.team_hire[i], "Hire rank " + rank, () => config.Click_HIRE_BTN(rank));
            }
            for (int i = 0; i < config.Hire_Price_output.Length; i++)
                config.Hire_Price_output[i].transform.SetParent(team.team_hire[i].transform, false);
        }

        // On foot in a town of the China DLC's islands: the town is a location of the island's details (an IslLocation
        // with Town) that enters its town event when it shows, and its scene holds the market's and the tavern's circles
        // (MarketCircle). The data holds no town of that sea: the first island's town is Sandy Bay. The town stands where
        // the captain steps ashore (child 1 of the exit point); he faces north-west there, the market's circle a few steps
        // ahead of him, the tavern's beyond it.
        static void TradeTownOnFoot()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += TownOnTheIsland;
            UnityEngine.SceneManagement.SceneManager.Register("DLC_Town_0", () =>
            {
                GameObject root = EmptyCamp("Town").gameObject;
                TownCircle(root, "Market", new Vector3(-0.07f, 0f, 0.07f), "OpenStore");
                TownCircle(root, "Tavern", new Vector3(-0.21f, 0f, 0.21f), "OpenTabern");
            });
        }

        // The island's details scene is the map's (DLC_IslandDetails_0): the town joins its locations as it comes in.
        static void TownOnTheIsland(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            if (scene.name != "DLC_IslandDetails_0") return;
            TerrianIniterDet details = scene.GetRootGameObjects()[0].GetComponent<TerrianIniterDet>();
            TerrianIniter island = ((GameObject)Resources.Load("DLCIslands/DLC_Island_0", typeof(GameObject))).GetComponent<TerrianIniter>();
            GameObject exit = (GameObject)Resources.Load("DLCResources/DLC_ExitPoint", typeof(GameObject));
            IslLocation town = Kid(details.AllIslLocationComplex[0].transform.parent.gameObject, "Town").AddComponent<IslLocation>();
            town.transform.localPosition = island.ExitLandingComplex.GetPointPosition(0) + exit.transform.GetChild(1).localPosition;
            town.Town = true;
            SetField(town, "TownEventLink", "Sandy_Bay");
            town.locationID = "DLC_Town_0";
            town.loadDistance = 200;
            town.showDistance = 150;
            details.AllIslLocationComplex = details.AllIslLocationComplex.Concat(new[] { town }).ToArray();
        }

        // A circle on the ground (its open area) that opens the trade window or the crew window with the tavern.
        static void TownCircle(GameObject town, string name, Vector3 at, string opens)
        {
            GameObject circle = Kid(town, name);
            circle.transform.localPosition = at;
            MarketCircle market = circle.AddComponent<MarketCircle>();
            GameObject area = Kid(circle, "OpenArea");
            area.SetActive(false);
            SetField(market, "OpenArea", area);
            SetField(market, opens, true);
        }

        // The captain's skills: twelve skills in pairs (learning one locks its pair), a book written from experience is a
        // skill point, learning spends one, the reset gives them back.
        static void TradeSkills(Dictionary<string, GameObject> scene)
        {
            Skills skills = scene["Skills"].GetComponent<Skills>();
            // the camera on the captain at his ship's wheel while the skills are open, off until then
            GameObject captainCamera = AddObject(scene, "CameraNPCship", typeof(Camera), typeof(H_camera));
            roots.Remove(captainCamera);
            RectTransform[] positions = new RectTransform[12];
            for (int i = 0; i < positions.Length; i++)
            {
                int skill = i;
                GameObject button = i < skills.ButtonsPos.Length ? skills.ButtonsPos[i].gameObject : Kid(skills.gameObject, "ButtonsPos" + i);
                MenuButton(skills.gameObject, button, H_Localization.GetTextLang("skill_" + i).Split('#')[0], () => skills.SelectSkill(skill));
                positions[i] = button.AddComponent<RectTransform>();
                skills.ButtonsLOCK[i].transform.SetParent(button.transform, false);
            }
            skills.ButtonsPos = positions;
            skills.LearnedRepair = SkillMarks(skills, "LearnedRepair");
            skills.LearnedHeal = SkillMarks(skills, "LearnedHeal");
            skills.LearnedShoot = SkillMarks(skills, "LearnedShoot");
            skills.LearnedArtef = SkillMarks(skills, "LearnedArtef");
            skills.LearnedSail = SkillMarks(skills, "LearnedSail");
            skills.LearnedAbord = SkillMarks(skills, "LearnedAbord");
            MenuButton(skills.gameObject, skills.LearnBtn, "Learn", skills.Learn);
            skills.ResetBtn.GetComponent<Button>().onClick.AddListener(skills.ResetAct);
            skills.ResetBtn.transform.GetChild(0).GetComponent<Text>().text = "Reset";
            MenuButton(skills.BookPanel.gameObject, Kid(skills.BookPanel.gameObject, "WriteBook"), "Write a book", skills.WriteBook);
            skills.BooksHave.transform.SetParent(skills.BookPanel, false);
        }

        // The premium shop (ShopDialogNew), shut until the piastres' "+" opens it: a bundle of piastres and the first
        // chapter's DLC, each bought through the store.
        static void TradeShop(Dictionary<string, GameObject> scene, NEW_UI_aditional ui, ConfigPanel config)
        {
            GameObject shop = AddObject(scene, "ShopDialogNew", typeof(ShopDialogNew));
            shop.transform.SetParent(ui.transform, false);
            shop.SetActive(false);
            roots.Remove(shop);
            ShopDialogNew dialog = shop.GetComponent<ShopDialogNew>();
            SetField(dialog, "premiumBundles", new List<BundleInfo>
            {
                new BundleInfo { Id = "piastres_chest", Title = "bundle_piastres_chest", Price = "$1.99", Piastres = 5000 },
            });
            SetField(dialog, "dlcBundles", new List<BundleInfo>
            {
                new BundleInfo { Id = Purchaser.MobileDLC1SaveId, Title = "bundle_dlc1", Price = "$2.99" },
            });
            MenuButton(shop, Kid(shop, "Close"), "Close", () => shop.SetActive(false));
            config.MoneyPlusIcon.AddComponent<Button>().onClick.AddListener(ui.OnGoldClicked);
        }

        // The four marks of a pair of skills' levels.
        static GameObject[] SkillMarks(Skills skills, string name)
        {
            return Enumerable.Range(0, 4).Select(i => Kid(skills.gameObject, name + i)).ToArray();
        }

        static GameObject[] TradeIcons(GameObject parent, string name, int count, System.Func<int, UnityAction> onClick)
        {
            GameObject[] icons = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                icons[i] = Kid(parent, name + i);
                icons[i].AddComponent<Image>();
                icons[i].AddComponent<Button>().onClick.AddListener(onClick(i));
            }
            return icons;
        }

        // A button the scene already shaped (or a blank one) under its panel, with its label and its call.
        static void TradeButton(GameObject panel, GameObject button, string label, UnityAction onClick)
        {
            button.transform.SetParent(panel.transform, false);
            if (button.GetComponent<Button>() == null) button.AddComponent<Button>();
            button.GetComponent<Button>().onClick.AddListener(onClick);
            Kid(button, "Label").AddComponent<Text>().text = label;
        }
    }
}
