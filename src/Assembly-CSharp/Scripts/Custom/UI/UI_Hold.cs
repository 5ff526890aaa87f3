/*
 * Drives one mobile item window in three modes chosen by the static WindowType: 0 shows the ship's
 * hold, 1 the town market and 2 the port storage, each with its own sprites, title and action
 * buttons set in OnEnable. Picking a category asks ConfigPanel for a group of entries and raises
 * addInlist. LateUpdate then runs AddItems, which clones the template at ItemList child 0 once per
 * qualifying ContentList entry and, for merged categories, requests a second group. SelectAmount
 * fixes a batch size of 1, 10 or 50 and rewrites the button captions. SellOne and SellTen pass
 * that size to ConfigPanel, then RefreshUIAfterTrade or UpdateCapacity redraw the counts and the
 * capacity bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Hold : MonoBehaviour
{
    /// <summary>
    /// Mode read by nearly every branch here: 0 hold, 1 market, 2 storage, matching the sprite sets
    /// OnEnable applies. Set it before enabling the window, because OnEnable builds the layout from
    /// it.
    /// </summary>
    public static int WindowType = 0;
    /// <summary>
    /// Copied from ConfigPanel.__Mass and __TrumExtension only when SellOne or SellTen runs, and
    /// before the trade happens, so these hold the figures from just before the last action; the
    /// 2000 start values stand until then.
    /// </summary>
    public static int currentCapacity = 2000;
    public static int maxCapacity = 2000;

    /// <summary>
    /// Live instance, assigned in Start. Unity runs an object's first OnEnable before its Start, so
    /// during a first instance's first enable this is still unset.
    /// </summary>
    public static UI_Hold singletne;

    public Image WindowUpPanel;
    public Image ItemsPanel;
    public ScrollRect ItemsScrollRect;
    public Image WindowDownPanel;
    public Text ItemName;
    public Text ItemDescription;
    public Text ItemParamsTitle;
    public Text ItemParamsTitleOLD;
    public Text ItemParams;
    public Text ItemParamsOLD;
    public Text ItemParamsTitle2;
    public Text ItemParams2;
    public ScrollRect ItemParamsScrollRect;
    public GameObject[] Trum_Categories;
    public GameObject All;
    public GameObject Cannons;
    public GameObject Rigging;
    public GameObject Artefacts;
    public GameObject Equipment;
    public GameObject Goods;
    public GameObject SellWindow;
    public GameObject ItemList;
    public GameObject CapacityTXT;
    public RectTransform SellOneBTN;
    public RectTransform SellTenBTN;
    public GameObject SellOnePanel;
    public GameObject SellTenPanel;
    public Text SellOneTXT;
    public Text SellTenTXT;
    public Text SellOneTitle;
    public Text SellTenTitle;
    public GameObject SellWeightTXT;
    public GameObject SellWeightICN;
    public GameObject SellCoinstICN;
    public Sprite WeightICN;
    public Sprite CoinsICN;
    public GameObject ContentList;
    public Text ItemAmountParam;
    public Text ItemPriceParam;
    public Text ItemWeightParam;
    /// <summary>
    /// Entry whose details fill the sell panel; SelectAmount and the trade methods read its t_curr
    /// and itemAmount, so they need an item to be selected.
    /// </summary>
    public Hold_Item seletdedItem;
    public Sprite HoldUpPanel;
    public Sprite HoldItemsPanel;
    public Sprite HoldDownPanel;
    public Sprite MarketUpPanel;
    public Sprite MarketItemsPanel;
    public Sprite MarketDownPanel;
    public Sprite StorageUpPanel;
    public Sprite StorageItemsPanel;
    public Sprite StorageDownPanel;

    public RectTransform AmountLeftBTN;
    public RectTransform AmountCenterBTN;
    public RectTransform AmountRightBTN;
    public CraftComponentMobile craftComponentPrefab;
    public RectTransform craftComponentsPanel;
    public HelpContentData ShopHelpData;
    public Slider CapacitySlider;

    /// <summary>
    /// Raised by SelectCategory and AddItems; LateUpdate clears it and calls AddItems, so the list
    /// is filled on the next late update rather than inside the call that asked for it.
    /// </summary>
    bool addInlist;
    /// <summary>
    /// Raised for categories 2, 3 and 5, whose list is built from two ConfigPanel groups; AddItems
    /// requests the second group and clears it.
    /// </summary>
    bool uniteCategorys;
    /// <summary>
    /// Batch size used by every trade button: 1, 10 or 50, set by SelectAmount.
    /// </summary>
    public int currentAmountValue = 1;
    /// <summary>
    /// Last category chosen, 1 to 6; AddItems uses it to pick the second group and
    /// RefreshUIAfterTrade reopens it for Fraction items.
    /// </summary>
    public int selectedCategory = 1;
    public string SelectedTXT = string.Empty;
    /// <summary>
    /// Default height of the amount buttons, read in Start; SelectAmount resets all three to it
    /// before raising the chosen one.
    /// </summary>
    float amountStartHeight;

    /// <summary>
    /// Item to select once the list is rebuilt, set through SetTovarForSelect and consumed by the
    /// next LateUpdate pass.
    /// </summary>
    Tovar need_select_tovar;

    /// <summary>
    /// Per-mode availability flags, eight each, written outside this class; CheckCategorys reads
    /// the array for the current mode to grey out category buttons.
    /// </summary>
    public static bool[] categorysHoldEnabled = new bool[8];
    public static bool[] categorysMarketEnabled = new bool[8];
    public static bool[] categorysStorageEnabled = new bool[8];

    public Transform TUT_Coord_Item;

    /// <summary>
    /// Colour of a category label that is not chosen; Unselect restores it and SelectCategory turns
    /// the chosen label white.
    /// </summary>
    Color colorCategotyText = new Color(0.769f, 0.659f, 0.373f, 1);
    Color colorCategotyEnable = new Color(1f, 1f, 1f, 1);
    Color colorCategotyDisable = new Color(0.5f, 0.5f, 0.5f, 1);

    /// <summary>
    /// Maps button 0 to a batch of 1, button 1 to 10 and any other value to 50, raises that button
    /// 10 units above the rest, and rewrites both action captions for the mode. Example in market
    /// mode with button 1, _Price 40, offer 1.2 and _Mass 250: SellOneTXT becomes "-480" through
    /// GetTotalPrice and the weight label becomes "+25".
    /// </summary>
    public void SelectAmount(int button)
    {
        // Закрыли все режимы размера вещей в окне покупки/продажи
        AmountLeftBTN.sizeDelta = AmountCenterBTN.sizeDelta = AmountRightBTN.sizeDelta = new Vector2(AmountLeftBTN.sizeDelta.x, amountStartHeight);

        if (button == 0)
        {
            AmountLeftBTN.sizeDelta = new Vector2(AmountLeftBTN.sizeDelta.x, AmountLeftBTN.sizeDelta.y + 10);
            currentAmountValue = 1;
        }

        else if (button == 1)
        {
            AmountCenterBTN.sizeDelta = new Vector2(AmountCenterBTN.sizeDelta.x, AmountCenterBTN.sizeDelta.y + 10);
            currentAmountValue = 10;
        }

        else
        {
            AmountRightBTN.sizeDelta = new Vector2(AmountRightBTN.sizeDelta.x, AmountRightBTN.sizeDelta.y + 10);
            currentAmountValue = 50;
        }

        // Продаем в городе или выбрасываем в море/проливе
        if (WindowType == 1)
        {
            // In the market the left figure is coins spent, hence the minus sign.
            SellOneTXT.text = "-" + GetTotalPrice(seletdedItem.t_curr, currentAmountValue);
        }
        else if (seletdedItem.t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
        {
            // Outside map 3, the item with _SysIndex 353 sells at a flat 120 per unit instead of
            // its sell price, so a batch of 10 shows +1200.
            SellOneTXT.text = "+" + (120 * currentAmountValue).ToString();
        }
        else
        {
            // The unit price times the town offer is rounded before it is multiplied by the batch:
            // price 40 and offer 1.13 give 45.2, which rounds to 45, so a batch of 10 shows +450
            // rather than +452.
            SellOneTXT.text = "+" + (Mathf.RoundToInt(seletdedItem.t_curr._Price_SELL.Get() * Events.InTown_serv_OFFER) * currentAmountValue).ToString();
        }

        // Weight the batch takes out of its current place, shown to two decimals: _Mass 125 with a
        // batch of 1 gives -1.25.
        SellTenTXT.text = "-" + Math.Round((seletdedItem.t_curr._Mass / 100f) * currentAmountValue, 2);

        if (WindowType == 0)
        {
            // In town the left button of the hold sells. Elsewhere it throws the batch away, so
            // its figure switches from coins to the weight shed.
            if (Events.Singletone != null && Events.InTown)
            {
                SellOneTitle.text = GetSellLocalization() + " " + currentAmountValue;
            }
            else
            {
                SellOneTitle.text = GetThrowAwayLocalization() + " " + currentAmountValue;
                // Unlike the SellTenTXT figure, this weight is not rounded to two decimals.
                SellOneTXT.text = "-" + (seletdedItem.t_curr._Mass / 100f) * currentAmountValue;
            }
            SellTenTitle.text = GetToWarehouseLocalization() + " " + currentAmountValue;
        }
        else if (WindowType == 1)
        {
            SellOneTitle.text = GetBuyLocalization() + " " + currentAmountValue;
            // Weight the purchase adds to the hold; SellWeightTXT is only made visible in market
            // mode, by OnEnable.
            singletne.SellWeightTXT.GetComponent<Text>().text = "+" + Math.Round((seletdedItem.t_curr._Mass / 100f) * currentAmountValue, 2);
        }
        else if (WindowType == 2)
        {
            SellOneTitle.text = GetSellLocalization() + " " + currentAmountValue;
            SellTenTitle.text = GetToShipLocalization() + " " + currentAmountValue;
            // Moving goods from storage to the ship adds weight to the hold, hence the plus sign.
            SellTenTXT.text = "+" + Math.Round((seletdedItem.t_curr._Mass / 100f) * currentAmountValue, 2);
        }

        SellOneTitle.text = SellOneTitle.text.ToUpper();
        SellTenTitle.text = SellTenTitle.text.ToUpper();

        // Обновляем состав изделия
        if (WindowType == 1) seletdedItem.CraftComponents();
    }

    /// <summary>
    /// Left action button. In hold or storage it sells the batch when in town or throws it away at
    /// sea, then redraws at once. In the market it buys, but first asks for confirmation if the
    /// purchase would exceed capacity.
    /// </summary>
    public void SellOne()
    {
        maxCapacity = ConfigPanel.__TrumExtension;
        currentCapacity = ConfigPanel.__Mass;

        // Продаем в городе/выбрасываем в море
        if (UI_Hold.WindowType == 0 || UI_Hold.WindowType == 2)
        {
            if (Events.Singletone != null && Events.InTown)
            {
                ConfigPanel.Singleton.SELL_Selected(currentAmountValue);
            }
            else
            {
                ConfigPanel.Singleton.Click_Throw_Away(currentAmountValue);
            }
            RefreshUIAfterTrade();
        }
        else if (CheckOverload(seletdedItem.t_curr, currentAmountValue))
        {
            // ProceedBuy is handed over as the accept action, so in this case the buy and the
            // redraw happen only from the message.
            ShowOverloadConfirmation(ProceedBuy);
        }
        else
        {
            ProceedBuy();
        }
    }

    /// <summary>
    /// Buys the current batch and redraws; it is shared by the direct path and the overload
    /// confirmation.
    /// </summary>
    private void ProceedBuy()
    {
        // Покупаем в магазине
        ConfigPanel.Singleton.BUY_DEFAULT(currentAmountValue);
        RefreshUIAfterTrade();
    }

    /// <summary>
    /// Redraws the panel after a trade. Hold and storage lower the selected entry's shown amount by
    /// the batch and reselect it. The market looks the bought item up in the profile to show the
    /// player's new holdings of it.
    /// </summary>
    private void RefreshUIAfterTrade()
    {
        // Обновляем вместимость трюма
        UpdateCapacity();

        // В случае с продажей/выбрасыванием мы должны выбрать первый слот трюма
        if (WindowType == 0 || WindowType == 2)
        {
            // Expects the label to hold an integer, since Convert.ToInt32 throws FormatException
            // otherwise; AddItems turns a lone-space amount into "1". Example: 12 shown minus a
            // batch of 10 leaves 2.
            singletne.seletdedItem.itemAmount.text = (System.Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();

            singletne.seletdedItem.SelectItem(true);
        }
        else if (WindowType == 1)
        {
            int count = 0;
            // itemWhere, itemProduct and itemCount are treated as parallel arrays indexed
            // together. When several entries hold the product, the count of the last match is
            // kept, and the trade panel is refreshed once per match.
            for (int i = 0; i < SavesManager.Profile.itemWhere.Length; i++)
            {
                if ((int)SavesManager.Profile.itemProduct[i] == singletne.seletdedItem.t_curr._SysIndex)
                {
                    count = (int)SavesManager.Profile.itemCount[i];
                    Trum_managment_new.singletone.RefreshTrum();
                    // For Fraction items the whole category is rebuilt through SelectCategory, and
                    // the labels below are skipped.
                    if (singletne.seletdedItem.t_curr._Type == AWE_global.SlotType.Fraction)
                    {
                        SelectCategory(selectedCategory);
                        return;
                    }
                }
            }

            // У нас есть этот предмет в трюме
            if (count != 0)
            {
                // Labels show totals for all owned units: 7 owned at sell price 40 with _Mass 150
                // give price 280 and weight Ceiling(10.5) = 11.
                singletne.ItemAmountParam.text = count.ToString();
                if (singletne.seletdedItem.t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
                {
                    // Same flat 120 per unit that SelectAmount uses for this item outside map 3.
                    singletne.ItemPriceParam.text = (120 * count).ToString();
                }
                else
                {
                    singletne.ItemPriceParam.text = (singletne.seletdedItem.t_curr._Price_SELL.Get() * count).ToString();
                }
                singletne.ItemWeightParam.text = Math.Ceiling((singletne.seletdedItem.t_curr._Mass / 100f) * count).ToString();
            }
        }
    }

    /// <summary>
    /// Right action button. The hold sends the batch to port storage and storage sends it to the
    /// ship. Any other mode buys exactly 10, whatever currentAmountValue is.
    /// </summary>
    public void SellTen()
    {
        maxCapacity = ConfigPanel.__TrumExtension;
        currentCapacity = ConfigPanel.__Mass;
        // Переносим записи в портовое хранилище
        if (WindowType == 0)
        {
            ConfigPanel.Singleton.Click_To_STORAGE(currentAmountValue);
        }
        // Переносим записи на корабль
        else if (WindowType == 2)
        {
            ConfigPanel.Singleton.Click_To_TRUM(currentAmountValue);
        }
        // Покупка 10 штук в портовом магазине
        else
        {
            ConfigPanel.Singleton.BUY_DEFAULT(10);
        }

        // Обновляем вместимость трюма
        UpdateCapacity();

        // Hold and storage lower the shown amount and reselect the entry, as RefreshUIAfterTrade
        // does for SellOne.
        if (UI_Hold.WindowType == 0 || UI_Hold.WindowType == 2)
        {
            singletne.seletdedItem.itemAmount.text = (System.Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();
            singletne.seletdedItem.SelectItem(true);
        }
    }
    /// <summary>
    /// Resets the panel to an empty list: clears the name and description, scrolls to the top,
    /// hides the sell window, restores the category colours and switches off each entry's first
    /// child. It then destroys every entry except child 0, the template that AddItems clones.
    /// </summary>
    public void Unselect()
    {
        ItemDescription.text = ItemName.text = string.Empty;
        ItemsScrollRect.normalizedPosition = new Vector2(0f, 1f);

        SellWindow.SetActive(false);

        All.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Cannons.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Rigging.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Artefacts.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Equipment.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Goods.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;

        for (int i = 0; i < ItemList.transform.childCount; i++)
        {
            ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
        }

        // Starts at 1 so that the template at index 0 survives for AddItems.
        for (int i = 1; i < ItemList.transform.childCount; i++)
        {
            Destroy(ItemList.transform.GetChild(i).gameObject);
        }
        IndexingTovar();
    }

    /// <summary>
    /// Does the same per-entry child-0 switch-off as Unselect, without touching the list or the
    /// texts.
    /// </summary>
    public void UnselectItems()
    {
        for (int i = 0; i < ItemList.transform.childCount; i++)
        {
            ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the list, turns the chosen label white and asks ConfigPanel for one group by mode:
    /// Show_TRUMED_TOWAR for the hold, Show_MARKET_TOWAR for the market, Show_STORED_TOWAR
    /// otherwise. Categories map to groups 1→25, 2→6, 3→3, 4→5, 5→2 and 6→0; categories 2, 3 and 5
    /// also set uniteCategorys so that AddItems fetches a second group. Any other number marks no
    /// label and requests no group, yet the list is still rebuilt from ContentList.
    /// </summary>
    public void SelectCategory(int category)
    {
        Unselect();

        switch (category)
        {
            // Все товары
            case 1:
                // Выбираем Все товары
                All.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                // Покупка/продажа
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(25);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(25);
                }
                // Хранилище
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(25);
                }
                break;
            // Пушки
            case 2:
                // Выбираем Пушечные товары
                Cannons.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                // Покупка/продажа
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(6);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(6);
                }
                // Хранилище
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(6);
                }
                uniteCategorys = true;
                break;
            // Снасти
            case 3:
                // Выбираем Товары снастей
                Rigging.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                // Покупка/продажа
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(3);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(3);
                }
                // Хранилище
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(3);
                }
                uniteCategorys = true;
                break;
            // Артефакты
            case 4:
                // Выбираем Весь остальной товар
                Artefacts.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                // Покупка/продажа
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(5);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(5);
                }
                // Хранилище
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(5);
                }
                break;
            // Экипировка
            case 5:
                // Выбираем Экипировка
                Equipment.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                // Покупка/продажа
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(2);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(2);
                }
                // Хранилище
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(2);
                }
                uniteCategorys = true;
                break;
            // Товары
            case 6:
                // Выбираем Товары
                Goods.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                // Покупка/продажа
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(0);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(0);
                }
                // Хранилище
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(0);
                }
                break;

            default: break;
        }

        SellWindow.SetActive(false);

        selectedCategory = category;

        addInlist = true;
    }

    /// <summary>
    /// Back action registered in OnEnable. Deactivating the object triggers OnDisable, which brings
    /// the trade panel back.
    /// </summary>
    void CloseHold()
    {
        // Закрываем инвентарь
        SellWindow.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies each ContentList child tagged ItemInventory whose MyIndex_Item is not -1 into a clone
    /// of the ItemList template: the icon from the source's child 0, the amount text from its child
    /// 1, and both indexes. In market mode, ships and decor items (looked up by MyIndex_Slot in
    /// Events.InTown_sale_list) are skipped, and amount backgrounds are hidden. For merged
    /// categories it then requests the second group and raises addInlist again, so the next
    /// LateUpdate appends to the same list.
    /// </summary>
    public void AddItems()
    {
        for (int i = 0; i < ContentList.transform.childCount; i++)
        {
            if (ContentList.transform.GetChild(i).tag.Equals("ItemInventory") && ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Item != -1)
            {
                if (UI_Hold.WindowType == 1)
                {
                    // Исключаем корабли и украшения
                    int index = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Slot;
                    Tovar T = Events.InTown_sale_list[index];
                    if (T._Type == AWE_global.SlotType.SHIP || T.IsDecor) continue;
                }
                GameObject clonedPrefab = Instantiate(ItemList.transform.GetChild(0).gameObject);
                clonedPrefab.transform.SetParent(ItemList.transform);
                // Names follow the source index, so skipped entries leave gaps such as Item0
                // followed by Item2.
                clonedPrefab.name = "Item" + i;

                clonedPrefab.transform.GetChild(1).GetComponent<Image>().sprite =
                    ContentList.transform.GetChild(i).GetChild(0).GetComponent<Image>().sprite;

                clonedPrefab.GetComponent<Hold_Item>().itemAmountBG.SetActive(UI_Hold.WindowType != 1);
                clonedPrefab.GetComponent<Hold_Item>().itemAmount.text =
                    ContentList.transform.GetChild(i).GetChild(1).GetComponent<Text>().text;
                // A lone space stands for an entry without a number; it is shown as 1 so the
                // amount stays parseable for trade updates.
                if (clonedPrefab.GetComponent<Hold_Item>().itemAmount.text.Equals(" "))
                {
                    clonedPrefab.GetComponent<Hold_Item>().itemAmount.text = "1";
                }

                clonedPrefab.GetComponent<PredlogItem>().MyIndex_Item = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Item;
                clonedPrefab.GetComponent<PredlogItem>().MyIndex_Slot = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Slot;

                clonedPrefab.SetActive(true);

                // Every added clone re-triggers selection of child 1, the first real entry, so the
                // first entry ends up selected with its details shown.
                if (ItemList.transform.GetChild(1) != null)
                {
                    ItemList.transform.GetChild(1).GetComponent<Hold_Item>().SelectItem(false);
                    ItemList.transform.GetChild(1).GetComponent<PredlogItem>().ClickOnMe();
                }
            }
        }

        if (uniteCategorys)
        {
            // Second groups are 2→7, 3→1 and 5→4, each requested in the same mode as the first.
            if (selectedCategory == 2)
            {
                if (UI_Hold.WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(7);
                }
                else if (UI_Hold.WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(7);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(7);
                }
            }
            else if (selectedCategory == 3)
            {
                if (UI_Hold.WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(1);
                }
                else if (UI_Hold.WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(1);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(1);
                }
            }
            else if (selectedCategory == 5)
            {
                if (UI_Hold.WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(4);
                }
                else if (UI_Hold.WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(4);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(4);
                }
            }


            // One more pass appends the second group; clearing uniteCategorys stops a third pass.
            addInlist = true;
            uniteCategorys = false;
        }

        IndexingTovar();
    }

    /// <summary>
    /// Links each entry, starting at child 1, to the t_curr of the entries before and after it. The
    /// first entry gets no prevTovar and the last gets no nextTovar; those fields keep whatever
    /// they held before.
    /// </summary>
    public void IndexingTovar()
    {
        int count = ItemList.transform.childCount;
        for (int i = 1; i < count; i++)
        {
            Hold_Item hi = ItemList.transform.GetChild(i).GetComponent<Hold_Item>();

            GameObject prev = (i > 1) ? ItemList.transform.GetChild(i - 1).gameObject : null;
            GameObject next = (i < (count - 1)) ? ItemList.transform.GetChild(i + 1).gameObject : null;

            if (prev != null)
            {
                hi.prevTovar = prev.GetComponent<Hold_Item>().t_curr;
            }
            if (next != null)
            {
                hi.nextTovar = next.GetComponent<Hold_Item>().t_curr;
            }
        }
    }

    /// <summary>
    /// Queues a selection that is applied after the next list rebuild in LateUpdate.
    /// </summary>
    public void SetTovarForSelect(Tovar tovar)
    {
        need_select_tovar = tovar;
    }

    /// <summary>
    /// Matches entries by _ID and selects every match, just as a click on it would.
    /// </summary>
    void SelectNextTovar()
    {
        if (need_select_tovar == null) return;

        int count = ItemList.transform.childCount;
        for (int i = 1; i < count; i++)
        {
            Hold_Item hi = ItemList.transform.GetChild(i).GetComponent<Hold_Item>();
            if (hi.t_curr._ID == need_select_tovar._ID)
            {
                hi.GetComponent<Hold_Item>().SelectItem(false);
                hi.GetComponent<PredlogItem>().ClickOnMe();
            }
        }
    }

    /// <summary>
    /// Greys out Trum_Categories[category]: turning off raycastTarget blocks clicks, the colour is
    /// dimmed and the first child is hidden. The argument indexes that array; it is not a
    /// SelectCategory number.
    /// </summary>
    public void DisableCategory(int category)
    {
        // Выключаем кнопку
        Trum_Categories[category].GetComponent<Image>().raycastTarget = false;

        // Выключаем подсветку цвета кнопки
        Trum_Categories[category].GetComponent<Image>().color = colorCategotyDisable;

        // Выключаем активную подсветку
        Trum_Categories[category].transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes DisableCategory for the first six buttons, so Trum_Categories needs at least six
    /// entries.
    /// </summary>
    public void EnableCategorys()
    {
        for (int i = 0; i < 6; i++)
        {
            Trum_Categories[i].GetComponent<Image>().raycastTarget = true;
            Trum_Categories[i].GetComponent<Image>().color = colorCategotyEnable;
            Trum_Categories[i].transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Greys out buttons 1 to 5 when all of their flags in the current mode's array are false:
    /// button 1 needs flag 6 or 7, button 2 needs 1 or 3, button 3 needs 5, button 4 needs 2 or 4,
    /// and button 5 needs 0. Button 0 is never disabled. Since this only disables buttons, run
    /// EnableCategorys first, as OnEnable does.
    /// </summary>
    public void CheckCategorys()
    {
        // Доступные категории товаров в трюме
        if (WindowType == 0)
        {
            // Нет снастей - выключаем
            if (!categorysHoldEnabled[6] && !categorysHoldEnabled[7])
                DisableCategory(1);

            // Нет Пушек и боеприпасов - выключаем
            if (!categorysHoldEnabled[1] && !categorysHoldEnabled[3])
                DisableCategory(2);

            // Снасти
            if (!categorysHoldEnabled[5])
                DisableCategory(3);

            // Нет боеприпасов и аптечек - выключаем
            if (!categorysHoldEnabled[2] && !categorysHoldEnabled[4])
                DisableCategory(4);

            // Нет товаров - выключаем
            if (!categorysHoldEnabled[0])
                DisableCategory(5);
        }
        // Доступные категории товаров на рынке
        else if (WindowType == 1)
        {
            // Нет снастей - выключаем
            if (!categorysMarketEnabled[6] && !categorysMarketEnabled[7])
                DisableCategory(1);

            // Нет Пушек и боеприпасов - выключаем
            if (!categorysMarketEnabled[1] && !categorysMarketEnabled[3])
                DisableCategory(2);

            // Снасти
            if (!categorysMarketEnabled[5])
                DisableCategory(3);

            // Нет боеприпасов и аптечек - выключаем
            if (!categorysMarketEnabled[2] && !categorysMarketEnabled[4])
                DisableCategory(4);

            // Нет товаров - выключаем
            if (!categorysMarketEnabled[0])
                DisableCategory(5);
        }
        // Доступные категории товаров в хранилище
        else if (WindowType == 2)
        {
            // Нет снастей - выключаем
            if (!categorysStorageEnabled[6] && !categorysStorageEnabled[7])
                DisableCategory(1);

            // Нет Пушек и боеприпасов - выключаем
            if (!categorysStorageEnabled[1] && !categorysStorageEnabled[3])
                DisableCategory(2);

            // Снасти
            if (!categorysStorageEnabled[5])
                DisableCategory(3);

            // Нет боеприпасов и аптечек - выключаем
            if (!categorysStorageEnabled[2] && !categorysStorageEnabled[4])
                DisableCategory(4);

            // Нет товаров - выключаем
            if (!categorysStorageEnabled[0])
                DisableCategory(5);
        }
    }

    void Start()
    {
        singletne = this;
        SellWindow.SetActive(false);
        // SelectAmount relies on this height; before Start runs it is still 0.
        amountStartHeight = AmountLeftBTN.sizeDelta.y;
    }

    /// <summary>
    /// Hides the trade panel in favour of this window and registers CloseHold as the back action.
    /// It then resets the category buttons and the capacity bar, opens category 1, and skins the
    /// panels, title, help and buttons for the mode. In the hold, the right button appears only
    /// when the town offers storage, and the left one sells in town or throws goods away at sea.
    /// </summary>
    void OnEnable()
    {
        Trum_managment_new.singletone.gameObject.SetActive(false);

        ConfigPanel.Singleton.PushBackActionMobile(CloseHold);
        ConfigPanel.Singleton.SelectorCONFIG.SetActive(false);

        EnableCategorys();
        CheckCategorys();

        // Gives the left button the right button's size again, undoing the width of 180 that
        // market mode sets below.
        SellOneBTN.sizeDelta = new Vector2(SellTenBTN.sizeDelta.x, SellTenBTN.sizeDelta.y);

        SellWeightTXT.SetActive(false);
        SellWeightICN.SetActive(false);

        UpdateCapacity();

        SelectCategory(1);

        SellCoinstICN.GetComponent<Image>().sprite = CoinsICN;

        if (WindowType == 0)
        {
            WindowUpPanel.sprite = HoldUpPanel;
            ItemsPanel.sprite = HoldItemsPanel;
            WindowDownPanel.sprite = HoldDownPanel;

            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_5"));

            // Добавляем справку только в магазине
            ConfigPanel.Singleton.CurrentHelpDataMobile = null;

            // Кнопки соотвествующии кнопкам PC версии
            if (Events.Singletone != null && Events.InTown)
            {
                SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue).ToUpper();
                SellCoinstICN.GetComponent<Image>().sprite = CoinsICN;
            }
            else
            {
                SellOneTitle.text = (GetThrowAwayLocalization() + " " + currentAmountValue).ToUpper();
                SellCoinstICN.GetComponent<Image>().sprite = WeightICN;
            }

            if (Events.InTown_serv_storage)
            {
                SellTenPanel.SetActive(true);
                SellTenTitle.text = (GetToWarehouseLocalization() + " " + currentAmountValue).ToUpper();
            }
            else
            {
                SellTenPanel.SetActive(false);
            }
        }
        else if (WindowType == 1)
        {
            WindowUpPanel.sprite = MarketUpPanel;
            ItemsPanel.sprite = MarketItemsPanel;
            WindowDownPanel.sprite = MarketDownPanel;

            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_6"));

            // Добавляем справку только в магазине
            ConfigPanel.Singleton.CurrentHelpDataMobile = ShopHelpData;

            SellOneTitle.text = (GetBuyLocalization() + " " + currentAmountValue).ToUpper();
            SellTenTitle.text = (GetBuyLocalization() + " 10").ToUpper();
            SellTenPanel.SetActive(false);

            SellWeightTXT.SetActive(true);
            SellWeightICN.SetActive(true);
            // Widened while the right button is hidden in market mode.
            SellOneBTN.sizeDelta = new Vector2(180, SellOneBTN.sizeDelta.y);
        }
        else if (WindowType == 2)
        {
            WindowUpPanel.sprite = StorageUpPanel;
            ItemsPanel.sprite = StorageItemsPanel;
            WindowDownPanel.sprite = StorageDownPanel;

            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_4"));

            // Добавляем справку только в магазине
            ConfigPanel.Singleton.CurrentHelpDataMobile = null;

            SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue).ToUpper();
            SellTenTitle.text = (GetToShipLocalization() + " " + currentAmountValue).ToUpper();
            SellTenPanel.SetActive(true);
        }

        // Перезагружаем скролл рект при смене категорий
        ItemsScrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Reverses OnEnable: shows the trade panel again, empties the list, hides the detail panels,
    /// restores the trading title and the trade panel's help, and destroys the craft component
    /// views.
    /// </summary>
    void OnDisable()
    {
        Trum_managment_new.singletone.gameObject.SetActive(true);

        Unselect();

        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
        NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("trading"));

        ConfigPanel.Singleton.CurrentHelpDataMobile = Trum_managment_new.singletone.HelpData;

        // Очищаем информацию о составе изделия при закрытии окна
        if (craftComponentsPanel != null)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during the
            // loop and every child is reached.
            for (int i = 0; i < craftComponentsPanel.childCount; i++)
            {
                Destroy(craftComponentsPanel.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Clears addInlist before calling AddItems, so each raise causes exactly one pass. A pending
    /// item is searched for only after the first pass and is then dropped, so it is found only if
    /// that pass listed it.
    /// </summary>
    void LateUpdate()
    {
        if (addInlist == true)
        {
            addInlist = false;
            AddItems();
            if (need_select_tovar != null)
            {
                SelectNextTovar();
                need_select_tovar = null;
            }
        }
    }

    #region Trade Helpers
    string GetBuyLocalization()
    {
        return H_Localization.GetTextLang("buy");
    }

    string GetSellLocalization()
    {
        return H_Localization.GetTextLang("sell");
    }

    string GetThrowAwayLocalization()
    {
        return H_Localization.GetTextLang("throw_away");
    }

    string GetToWarehouseLocalization()
    {
        return H_Localization.GetTextLang("to_warehouse");
    }

    string GetToShipLocalization()
    {
        return H_Localization.GetTextLang("to_ship");
    }

    /// <summary>
    /// Checks whether buying the item will result in exceeding weight capacity.
    /// </summary>
    /// <param name="tovar">Item object</param>
    /// <param name="amount">Buy amount</param>
    bool CheckOverload(Tovar tovar, int amount)
    {
        // Masses are divided by 100 before being compared with capacity: __Mass 150000 plus 10
        // units of _Mass 600 gives 1560, which is more than 1500, so confirmation is asked.
        return (ConfigPanel.__Mass + tovar._Mass * amount) / 100f > ConfigPanel.__TrumExtension;
    }

    /// <summary>
    /// Shows UI notifying player that buying the item will result in exceeding weight capacity.
    /// </summary>
    /// <param name="onConfirmAction">Action that is performed once player accepts the message.</param>
    void ShowOverloadConfirmation(Action onConfirmAction)
    {
        H_Message.ShowMessage("warn_buy_overload", "buy", "cancel", onConfirmAction);
    }

    /// <summary>
    /// Returns total price based on buy amount and the town's price offer.
    /// </summary>
    public int GetTotalPrice(Tovar tovar, int amount)
    {
        // Unlike the sell figure in SelectAmount, rounding happens once for the whole batch:
        // _Price 40, offer 1.13 and 10 units give 452.
        return Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * amount);
    }

    /// <summary>
    /// Updates trum's capacity bar and values.
    /// </summary>
    void UpdateCapacity()
    {
        // __Mass 123450 with capacity 2000 shows "1235 / 2000" and sets the slider to about 0.62.
        CapacityTXT.GetComponent<Text>().text = Math.Ceiling(ConfigPanel.__Mass * 0.01f) + " / " + ConfigPanel.__TrumExtension;
        CapacitySlider.value = ConfigPanel.__Mass * 0.01f / ConfigPanel.__TrumExtension;
    }
    #endregion
}
