/*
 * Drives the trade screens with Act clicks on UI paths, then checks the profile's piastres and
 * counts and the UI texts. Most tests begin with InTown, which sets Mother's Cape's price offer
 * before sailing in. They then open the trade window and one side of the hold with OpenHold, pick
 * a line with Select, and read results through Count, Item and Says. Counts take a save index: 0
 * for the ship's hold, Events.InTown_SAVEINDEX for the town's storage. Several asserts take 700
 * piastres as the captain's purse before any trade.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static SeaJobsTests;

// Trade: the catalogues, the hold, market and storage, equipment, repair, the crew, the skills and the premium shop.
public class TradeTests
{
    /// <summary>
    /// Path prefixes that are joined with child names to make Act "click" commands.
    /// </summary>
    const string Hold = "NEW_UI_aditional/UI_Hold/";
    const string Team = "NEW_UI_aditional/Team_managment_new/";
    const string Skill = "NEW_UI_aditional/UI_conf/UI_conf_skill/Skills/";
    const string MessageYes = "H_Message/windowBody/Btns0";

    static SaveDataProfile Profile { get { return SavesManager.Profile; } }

    // The ship sails into Mother's Cape: its town detector takes it in (market, storage, tavern, shipyard) at the
    // town's price offer (100% in the catalogue).
    void InTown(int offer = 100)
    {
        AtSea();
        // The offer is written into the town's first command before the ship arrives, so entering
        // the town reads it. InTown(150) is the 1.5 factor that the hold test applies to the sell
        // price.
        Events.Singletone.NewEventsList.Find(e => e.ID == "Mothers_CAP").SCR[0].param_int_save = offer;
        // The ship is put on the town detector's position and given a wait to be taken in; the
        // assert fails if some other town was entered.
        T_Core.MyShip.transform.position = Object.FindObjectOfType<TownDetector>().transform.position;
        Act("wait 60");
        Assert.Equal("Mothers_CAP", Events.Town_Event.ID);
    }

    // In the trade window, a short press on the hold's area (the window's own), the market's or the storage's opens that
    // side in the hold window.
    void OpenHold(string side)
    {
        // The side is appended to the trade window's path: "" clicks Trum_managment_new itself,
        // while "/Market" and "/Storage" click its children. The short wait lets the hold window
        // open before the next click.
        Act("click NEW_UI_aditional/Trum_managment_new" + side);
        Act("wait 2");
    }

    internal static void Select(string id)
    {
        // Only active lines holding an item are searched, and the first whose _ID matches is
        // clicked by its object name. With no match, First throws and the test fails here.
        Transform item = UI_Hold.singletne.ItemList.transform.Cast<Transform>()
            .First(t => t.gameObject.activeSelf && t.GetComponent<Hold_Item>().t_curr != null && t.GetComponent<Hold_Item>().t_curr._ID == id);
        Act("click " + Hold + "ItemList/" + item.name);
    }

    static string[] Listed()
    {
        // Returns the active lines' item IDs in list order, so an Equal assert checks both the
        // contents and their order.
        return UI_Hold.singletne.ItemList.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<Hold_Item>().t_curr._ID).ToArray();
    }

    /// <summary>
    /// where is a save index: 0 reads the ship's hold, Events.InTown_SAVEINDEX reads the town's
    /// storage.
    /// </summary>
    static int Count(Tovar item, int where = 0) { return Profile.GetTowarCountUNIVERSAL(item._SysIndex, where); }

    static Tovar Item(string id) { return ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == id); }

    // The message box's text, and whether it is the text of that key.
    static bool Says(string key)
    {
        // Is false while the message window is closed, so text left over from an earlier box
        // cannot match.
        return H_Message.singletone.MsgWin.activeSelf && H_Message.singletone.MessageText.text == H_Localization.GetTextLang(key);
    }

    [Fact]
    public void HoldWindowListsACategoryAndShowsTheChosenItemItsParametersBy1And50()
    {
        InTown(150);
        Act("click NEW_UI_aditional/UI_conf/Trade");
        OpenHold("");
        Act("click " + Hold + "Goods");
        // The Goods category lists exactly these three items, in this order.
        Assert.Equal(new[] { "Map_fragment", "Rum", "Medicine" }, Listed());

        Act("click " + Hold + "All");
        Select("AmmoB01");
        Assert.Equal("Round shot", UI_Hold.singletne.ItemName.text);
        Assert.Equal("500", UI_Hold.singletne.ItemAmountParam.text);
        Assert.StartsWith(Item("AmmoB01")._damage_case + "\n", UI_Hold.singletne.ItemParams.text); // its parameters, the hull damage first
        // The title's amount starts at 1; the centre button makes it 10 and the right button 50.
        Assert.EndsWith(" 1", UI_Hold.singletne.SellOneTitle.text);
        Act("click " + Hold + "SellWindow/AmountCenterBTN");
        Assert.EndsWith(" 10", UI_Hold.singletne.SellOneTitle.text);
        Act("click " + Hold + "SellWindow/AmountRightBTN");
        Assert.EndsWith(" 50", UI_Hold.singletne.SellOneTitle.text);
        // Each item's price is rounded before being multiplied by 50. A sell price of 7 gives
        // 10.5, which Mathf.RoundToInt rounds to the even 10, so the text is "+500".
        Assert.Equal("+" + 50 * Mathf.RoundToInt(Item("AmmoB01")._Price_SELL.Get() * 1.5f), UI_Hold.singletne.SellOneTXT.text);
    }

    [Fact]
    public void MarketSellsByTheTownsOfferWarnsOfOverloadAndOfMissingPiastresAndNamesEachTownsGoods()
    {
        // At a 120% offer the ten bales below cost 240, that is 24 each, taken from the 700
        // piastres.
        InTown(120);
        Act("click NEW_UI_aditional/UI_conf/Trade");
        OpenHold("/Market");
        Select("Cotton");
        // The centre button sets the amount to 10, so one press of the buy button takes ten bales.
        Act("click " + Hold + "SellWindow/AmountCenterBTN");
        Act("click " + Hold + "SellWindow/SellOnePanel/SellOneBTN");

        Assert.Equal(700 - 240, Profile.piastresAmount.Get());
        Assert.Equal(10, Count(Item("Cotton")));
        // The ten bales add 1000 to the mass that ConfigPanel totals.
        Assert.Equal(3050 + 1000, ConfigPanel.__Mass);

        // Fifty bales at 24 would cost 1200, more than the 460 left. So after the overload warning
        // is accepted, the purchase stops at no_gold and the count stays 10.
        Act("click " + Hold + "SellWindow/AmountRightBTN");
        Act("click " + Hold + "SellWindow/SellOnePanel/SellOneBTN");
        Assert.True(Says("warn_buy_overload"));
        Act("click " + MessageYes);
        Assert.True(Says("no_gold"));
        Assert.Equal(10, Count(Item("Cotton")));
        Assert.Equal("10", UI_Hold.singletne.ItemAmountParam.text);

        // Sandy Bay's market sells goods that Mother's Cape doesn't, each under its name
        Act("click " + MessageYes, "click " + Hold + "Close", "click ConfigPanel/BackBtn/BackBtn0", "wait 2", "click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60");
        SailInto("Sandy_Bay");
        Act("click NEW_UI_aditional/UI_conf/Trade");
        OpenHold("/Market");
        // Select throws unless Case02 is on Sandy Bay's market list.
        Select("Case02");
        Assert.Equal("Double planking", UI_Hold.singletne.ItemName.text);
    }

    // Mother's Cape's oak planking is made to order from timber: without it in the hold the market asks for it, with
    // it the timber goes into the planking; the equipped sails' panel names each of their parameters
    [Fact]
    public void ACraftedGoodIsBoughtOnlyWithItsComponentsAndThePanelNamesItsParameters()
    {
        InTown();
        Act("click NEW_UI_aditional/UI_conf/Trade");
        OpenHold("/Market");
        // The extra piastres rule out no_gold as the reason the first purchase is refused.
        Profile.ChangePiastres(5000, false);
        Select("Case01");
        int piastres = Profile.piastresAmount.Get(), planking = Count(Item("Case01"));
        // With no timber in the hold, the purchase is refused and neither the planking count nor
        // the piastres change.
        Act("click " + Hold + "SellWindow/SellOnePanel/SellOneBTN");
        Assert.True(Says("Not_enought_mtrl"));
        Assert.Equal(planking, Count(Item("Case01")));
        Assert.Equal(piastres, Profile.piastresAmount.Get());
        Act("click " + MessageYes);

        Select("Timber");
        // Six single timbers are bought. One planking later the hold keeps one, so making it used
        // five, the number the next test's message reports.
        for (int i = 0; i < 6; i++) Act("click " + Hold + "SellWindow/SellOnePanel/SellOneBTN");
        Select("Case01");
        piastres = Profile.piastresAmount.Get();
        Act("click " + Hold + "SellWindow/SellOnePanel/SellOneBTN");
        Assert.Equal(planking + 1, Count(Item("Case01")));
        Assert.Equal(1, Count(Item("Timber")));
        Assert.True(Profile.piastresAmount.Get() < piastres);
        Act("click " + Hold + "Close", "click NEW_UI_aditional/UI_conf/Equipment", "click NEW_UI_aditional/UI_conf_equip/Parus_0");
        // The title lists the equipped sails' parameter names, one per line, speed first.
        Assert.StartsWith("Speed\nManoeuvrability\nSail setting\n", ConfigPanel.Singleton.DescribeParam_title.text);
    }

    // In the trade window's market, the oak planking's buy button shows the timber it is made of: a tap on it tells the
    // goods needed and how many of each the hold has
    [Fact]
    public void ACraftedGoodsComponentTellsTheGoodsNeededAndWhatTheHoldHas()
    {
        InTown();
        // Both constants are whole Act commands; the component button sits inside the buy panel.
        const string Planking = "click NEW_UI_aditional/UI_slot_predlog/Viewport/ItemsPredlog_LIST/ItemPredlog(Clone)";
        const string Component = "click NEW_UI_aditional/FF_PANEL/FF_BuySimple/FF_BuySimple1";
        Act("click NEW_UI_aditional/UI_conf/Trade", "click NEW_UI_aditional/Trum_managment_new/Market/Market3", Planking, Component);
        // Nothing has been bought yet, so the message reports no timber in the hold.
        Assert.Equal("Goods needed:\n\nTimber ( you have 0 )", H_Message.singletone.MessageText.text);

        // From Market0, with the slider set to 5, five timbers are bought; the second message then
        // reports them.
        Act("click " + MessageYes, "click NEW_UI_aditional/Trum_managment_new/Market/Market0", Planking + "#6",
            "set NEW_UI_aditional/FF_PANEL/FF_Progressbar/FF_ProgressbarSlider 5", "click NEW_UI_aditional/FF_PANEL/FF_BuySimple");
        Act("click NEW_UI_aditional/Trum_managment_new/Market/Market3", Planking, Component);
        Assert.Equal("Goods needed:\n\nTimber ( you have 5 )", H_Message.singletone.MessageText.text);
    }

    [Fact]
    public void HoldSellsInTownAndThrowsOverboardAtSea()
    {
        InTown();
        Act("click NEW_UI_aditional/UI_conf/Trade");
        OpenHold("");
        Select("Rum");
        Act("click " + Hold + "SellWindow/SellOnePanel/SellOneBTN");
        // Selling one rum in town pays 10: 700 becomes 710 and the hold's five rums become four.
        Assert.Equal(710, Profile.piastresAmount.Get());
        Assert.Equal(4, Count(TowarListLoad.Rum));

        Act("click " + Hold + "Close");
        // Moving 20 units east leaves the town, as the next assert checks. At sea the same button
        // throws one rum overboard, so the piastres stay at 710.
        T_Core.MyShip.transform.position += new Vector3(20f, 0f, 0f);
        Act("wait 60");
        Assert.False(Events.InTown);
        Act("click NEW_UI_aditional/UI_conf/Trade");
        OpenHold("");
        Select("Rum");
        Act("click " + Hold + "SellWindow/SellOnePanel/SellOneBTN");
        Assert.Equal(710, Profile.piastresAmount.Get());
        Assert.Equal(3, Count(TowarListLoad.Rum));
    }

    [Fact]
    public void GoodsMoveFromTheHoldToTheTownsStorageAndBack()
    {
        InTown();
        Act("click NEW_UI_aditional/UI_conf/Trade");
        OpenHold("");
        Select("Medicine");
        Act("click " + Hold + "SellWindow/AmountCenterBTN");
        // With the amount at 10, the SellTen button moves all ten medicines from the hold into the
        // storage kept under Events.InTown_SAVEINDEX.
        Act("click " + Hold + "SellWindow/SellTenPanel/SellTenBTN");
        Assert.Equal(0, Count(Item("Medicine")));
        Assert.Equal(10, Count(Item("Medicine"), Events.InTown_SAVEINDEX));

        Act("click " + Hold + "Close");
        OpenHold("/Storage");
        Select("Medicine");
        // From the storage side only one medicine comes back this time: the hold has 1 and the
        // storage 9.
        Act("click " + Hold + "SellWindow/SellTenPanel/SellTenBTN");
        Assert.Equal(1, Count(Item("Medicine")));
        Assert.Equal(9, Count(Item("Medicine"), Events.InTown_SAVEINDEX));

        // the journal lists the goods left in the town's storage: a tap on them, then on "show on map", shows the town
        Act("click " + Hold + "Close", "click ConfigPanel/BackBtn/BackBtn0", "click NEW_UI_aditional/UI_journBtn", "click Journal/UI_Journal/Goods_btn",
            "click Journal/UI_Journal/Goods/Warehouses_btn");
        Assert.Contains("Goods/Lines/Line(Clone)/Text: Mother's Cape: Medicine x9", Screen());
        Act("click Journal/UI_Journal/Goods/Lines/Line(Clone)#2", "click NEW_UI_aditional/UI_slot_details/UI_slot_Functions_FF_show_on_map", "wait 30");
        Assert.True(NewGlobalMap.MapShowed);
        CMD town = Events.Town_Event.SCR[0];
        // The map must centre on the town's position, which is kept as the first two floats of its
        // first command.
        Assert.Equal(new Vector2(town.param_flo[0], town.param_flo[1]), NewGlobalMap.PointToShow);
    }

    [Fact]
    public void SailsComeOffAndGoBackOnAPerkSlotIsBoughtAndDecorIsLocked()
    {
        InTown();
        Act("click NEW_UI_aditional/UI_conf/Equipment");
        int speed = ConfigPanel.__Speed;
        Act("click NEW_UI_aditional/UI_conf_equip/Parus_0");
        Act("click NEW_UI_aditional/FF_PANEL/FF_Unequip");
        // An index of -1 marks the sails slot as empty, and the speed drops while the sails are
        // off.
        Assert.Equal(-1, Profile.allSlotsEqIndx[0].Get());
        Assert.True(ConfigPanel.__Speed < speed);
        Act("click NEW_UI_aditional/UI_slot_predlog/Viewport/ItemsPredlog_LIST/ItemPredlog(Clone)");
        Act("click NEW_UI_aditional/FF_PANEL/FF_Equip");
        // The slot's entry in itemProduct now holds Sails01's _SysIndex, and the speed is back to
        // its earlier value.
        Assert.Equal(Item("Sails01")._SysIndex, Profile.itemProduct[Profile.allSlotsEqIndx[0]].Get());
        Assert.Equal(speed, ConfigPanel.__Speed);

        EquipSlot_new perk = ConfigPanel.Singleton.AllSlots_New[1];
        perk.BuyedPerkSlot = false;
        // The slot's price is added first, so buying the slot brings the purse back to exactly
        // 700.
        Profile.ChangePiastres(AdvCnfg.OpenSlotPrc1);
        Act("click NEW_UI_aditional/UI_conf_equip/Parus_1");
        Act("click " + MessageYes);
        Assert.True(perk.BuyedPerkSlot);
        Assert.Equal(700, Profile.piastresAmount.Get());

        // With LockSetDecor set, choosing a decor only shows the grim_reaper_lock_decor message.
        T_Core.MyShip.LockSetDecor = true;
        Act("click ConfigPanel/BackBtn/BackBtn0");
        Act("click NEW_UI_aditional/UI_conf/Decor");
        Act("click NEW_UI_aditional/UI_conf_decor/Herb_42");
        Assert.True(Says("grim_reaper_lock_decor"));
    }

    [Fact]
    public void ShipyardRepairsTheShareOnTheSliderForItsPrice()
    {
        InTown();
        T_Core.MyShip.case_HP.Set(300);
        T_Core.MyShip.parus_HP.Set(230);
        Act("click NEW_UI_aditional/UI_conf/Crew");
        // The slider at 50 repairs half of what is missing, at half the full price.
        Act("set NEW_UI_aditional/UI_RepairServ/Services_Repair/RepairVal 50");
        // (300 missing hull + 200 missing sails) x 0.5 piastres x difficulty 1 x 50%
        Assert.Equal("125", Services_Repair.singletone.Pricing_Piastr.text);

        Act("click NEW_UI_aditional/UI_RepairServ/Services_Repair/Repair");

        // 700 − 125 = 575. The hull gets back half of its 300 missing (300 → 450) and the sails
        // half of their 200 (230 → 330).
        Assert.Equal(575, Profile.piastresAmount.Get());
        Assert.Equal(450, T_Core.MyShip.case_HP.Get());
        Assert.Equal(330, T_Core.MyShip.parus_HP.Get());
        // the ship's HP in its info panel tells of the hull, the sails and the crew
        Act("click ConfigPanel/Info_ship/___info_SHIP_HP");
        Assert.StartsWith("Hull, sails and crew of your ship.", H_Message.singletone.MessageText.text);
    }

    [Fact]
    public void CrewMovesBetweenDecksIsHealedHiredAndTakenBackUntilTheShipIsFull()
    {
        InTown();
        // One wounded sailor goes into the hold and one P2 sailor under the town's storage index.
        Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0, false, false);
        Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 1, Events.InTown_SAVEINDEX, false, true);
        Act("click NEW_UI_aditional/UI_conf/Crew");

        // Boarding1_next moves the A1 sailor to the next deck, leaving no A1 and two P1.
        Act("click " + Team + "Boarding1_next");
        Assert.Equal(0, Count(TowarListLoad.TEAM_rank_A1));
        Assert.Equal(2, Count(TowarListLoad.TEAM_rank_P1));
        // Healing clears the wounded and uses one medicine: ten become nine.
        Act("click " + Team + "HealButton");
        Assert.Equal(0, Count(TowarListLoad.TEAM_rank_Wund1));
        Assert.Equal(9, Count(Item("Medicine")));
        Act("click " + Team + "TabernBG/hire_salag");
        // After one tavern hire and Back at team_rest1, the hold counts two A2 and the storage has
        // no P2 left.
        Act("click " + Team + "team_rest1/Back");
        Assert.Equal(2, Count(TowarListLoad.TEAM_rank_A2));
        Assert.Equal(0, Count(TowarListLoad.TEAM_rank_P2, Events.InTown_SAVEINDEX));

        // The second hire fills the ship to __TeamMAX, and a third is refused with full_team. So
        // only two C1 prices leave the 700.
        Act("click " + Team + "TabernBG/hire_salag");
        Assert.Equal(ConfigPanel.__TeamMAX, Team_managment_new.cnt_summ);
        Act("click " + Team + "TabernBG/hire_salag");
        Assert.True(Says("full_team"));
        Assert.Equal(700 - 2 * TowarListLoad.TEAM_rank_C1._Price.Get(), Profile.piastresAmount.Get());
    }

    [Fact]
    public void BooksWrittenFromExperienceLearnSkillsThatLockTheirPairAndAResetGivesThemBack()
    {
        AtSea();
        // The 150 XP pays for three books, each confirmed with Yes, and each gives one skill
        // point.
        Profile.ChangeXpPoints(150);
        Act("click NEW_UI_aditional/UI_conf/Captain");
        for (int i = 0; i < 3; i++)
        {
            Act("click " + Skill + "BookPanel/WriteBook");
            Act("click " + MessageYes);
        }
        Assert.Equal(3, Count(TowarListLoad.Skill_pointTowar));
        int speed = ConfigPanel.__Speed;

        // ButtonsPos9 is the sails-speed skill. Each learn adds one level and one speed, and the
        // paired skill's lock, ButtonsLOCK[8], turns on.
        Act("click " + Skill + "ButtonsPos9");
        for (int i = 0; i < 3; i++) Act("click " + Skill + "LearnBtn");
        Assert.Equal(3, (int)Profile.skills.sailsSpeed);
        Assert.Equal(speed + 3, ConfigPanel.__Speed);
        Assert.True(Skills.Instance.ButtonsLOCK[8].activeSelf);

        Act("click " + Skill + "ResetBtn");
        Act("click " + MessageYes);
        Assert.Equal(0, (int)Profile.skills.sailsSpeed);
        // The reset restores the level, the speed and the lock, but leaves one skill point rather
        // than three.
        Assert.Equal(1, Count(TowarListLoad.Skill_pointTowar));
        Assert.Equal(speed, ConfigPanel.__Speed);
        Assert.False(Skills.Instance.ButtonsLOCK[8].activeSelf);
    }

    [Fact]
    public void PremiumShopShowsItsBundlesAndGrantsNothingTheStoreLeavesUnpaid()
    {
        AtSea();
        Act("click ConfigPanel/MoneyPlusIcon");
        BundleWindow[] bundles = Object.FindObjectsOfType<BundleWindow>();
        // The bundles are compared in the order FindObjectsOfType returns them.
        Assert.Equal(new[] { "piastres_chest", Purchaser.MobileDLC1SaveId }, bundles.Select(b => b.Info.Id).ToArray());

        Services.Billing.Requests.Clear();
        // The click only records a billing request. Since the store completes nothing, the
        // piastres and the gold-purchase flag stay as they were.
        Act("click NEW_UI_aditional/ShopDialogNew/container/" + bundles[0].name + "/buy_button");

        Assert.Equal(new[] { "piastres_chest" }, Services.Billing.Requests);
        Assert.Equal(700, Profile.piastresAmount.Get());
        Assert.False(Profile.purchases.wasGoldPurchased);
    }

    // On the China DLC's sea the captain steps ashore in the first island's town and walks ahead through the market's
    // circle, then the tavern's.
    [Fact]
    public void OnFootTheMarketAndTavernCirclesOpenAndCloseTheirWindows()
    {
        LandingJobsTests.AshoreOnTheDlcSea(47.25f, 23.25f); // beside the first island
        Assert.Equal("Sandy_Bay", Events.Town_Event.ID);

        GameObject trade = NEW_UI_aditional.singletne.UI_trum_storage_market, team = NEW_UI_aditional.singletne.UI_conf_team;
        // Each loop walks forward in hold W 2 steps, at most 100 of them, until the window opens
        // or closes. The market's circle comes first, then the tavern's.
        for (int i = 0; i < 100 && !trade.activeSelf; i++) Act("hold W 2");
        Assert.True(trade.activeSelf);
        for (int i = 0; i < 100 && trade.activeSelf; i++) Act("hold W 2");
        Assert.False(trade.activeSelf);
        for (int i = 0; i < 100 && !team.activeSelf; i++) Act("hold W 2");
        Assert.True(team.activeSelf);
        Assert.True(Team_managment_new.singletone.TabernBG.activeSelf);
        for (int i = 0; i < 100 && team.activeSelf; i++) Act("hold W 2");
        Assert.False(team.activeSelf);
    }
}
