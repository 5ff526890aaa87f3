/*
 * Runs a trading tutorial in phases picked by the serialized `questPhase`. The offer phases open
 * the map and show a two-page tutorial window that ends the quest when closed. The wait phases
 * temporarily price the quest item at 50/42, attach a one-time listener to the Buy or Sell button,
 * and highlight the item in the town market or Trum list each `LateUpdate`. Buying moves the event
 * forward, selling shows the reward, and leaving town first moves the event's `EXE` back by two.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialQuest9 : AbstractQuest
{
    public enum QuestPhase
    {
        ShowLowOffer,
        WaitForPlayerBuyGoods,
        ShowHighOffer,
        WaitForPlayerSellGoods,
        None
    }

    /// <summary>
    /// These are the temporary buy and sell prices of the quest item; `SetItemPrice` writes them
    /// and resets both to 0 afterwards.
    /// </summary>
    public const int QUEST_ITEM_PRICE = 50;
    public const int QUEST_ITEM_SELL_PRICE = 42;

    public QuestPhase questPhase;

    public Sprite lowOfferImage;
    public Sprite highOfferImage;

    private HighlightInterface highlight;
    private M_Event_ResultWin ev_result;
    private Button listening_button;
    private UnityAction listening_button_action;
    private GameObject highLightObjectCopy;
    private Tovar questItem;

    /// <summary>
    /// This property rescans the save on every read, so it reflects the current contents of Trum.
    /// </summary>
    private Tovar questItemInTrum => FindItemInTrum();

    private Button BtnBuy => NEW_UI_aditional.singletne.FF_BuySimple.GetComponent<Button>();
    private Button BtnSell => NEW_UI_aditional.singletne.FF_Sell.GetComponent<Button>();

    public override void Launch()
    {
        ev_result = M_Event_ResultWin.singletone;
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        // `List.Find` returns null when no goods have this ID.
        questItem = TowarListLoad.singletone.Tovars.Find(t => t._ID == "t_unique_goods");

        // `QuestPhase.None` launches nothing.
        switch (questPhase)
        {
            case QuestPhase.ShowLowOffer:
                H_blackScreen.ShowBlackScreen(() => OpenMapAndShowOffer(true));
                break;
            case QuestPhase.ShowHighOffer:
                H_blackScreen.ShowBlackScreen(() => OpenMapAndShowOffer(false));
                break;
            case QuestPhase.WaitForPlayerBuyGoods:
                AddListenerOneTime(BtnBuy, CheckIfItemBought);
                AddQuestItemToTown();
                break;
            case QuestPhase.WaitForPlayerSellGoods:
                AddListenerOneTime(BtnSell, CheckIfItemSold);
                SetItemPrice(true, questItemInTrum);
                break;
        }
    }

    private void OpenMapAndShowOffer(bool lowOffer)
    {
        ConfigPanel.Singleton.Call_BACK_All();
        NewGlobalMap.singletone.ShowMap(true, null, false);

        // Each window has two pages, and only the first page has an image.
        string[] text = lowOffer ? new string[] { "t_quest_9_low_offer", "t_quest_9_task_buy" } : new string[] { "t_quest_9_high_offer", "t_quest_9_task_sell" };
        Sprite[] images = lowOffer ? new Sprite[] { lowOfferImage, null } : new Sprite[] { highOfferImage, null };

        ev_result.ShowTutorialTextWindowMobile(
            string.Empty,
            text,
            images,
            string.Empty,
            currentEvent.NAME,
            () => EndQuest(),
            null,
            null
            );
        H_blackScreen.HideBlackScreen();
    }


    /// <summary>
    /// The market and Trum highlight logic runs only in the two wait phases.
    /// </summary>
    private void LateUpdate()
    {
        switch (questPhase)
        {
            case QuestPhase.WaitForPlayerBuyGoods:
            case QuestPhase.WaitForPlayerSellGoods:
                InTownLogic();
                break;
        }
    }

    private RectTransform FindQuestItemInMarket()
    {
        // The match index `i` is passed on as the row slot, relying on each market row's
        // `MyIndex_Slot` matching its sale-list position.
        for (int i = 0; i < Events.InTown_sale_list.Length; i++)
        {
            if(Events.InTown_sale_list[i] == questItem)
            {
                return FindItemToHighlight(i);
            }
        }
        return null;
    }

    private RectTransform FindQuestItemInTrum()
    {
        SaveDataProfile save_DATA = SavesManager.Profile;

        for (int j = 0; j < save_DATA.itemWhere.Length; j++)
        {
            // A save slot counts only if it is in Trum, holds a valid goods index and has a
            // positive count. The slot index `j` then locates the row.
            if (save_DATA.itemWhere[j] == AWE_global.ItemWhere.Trum && save_DATA.itemProduct[j] >= 0 && save_DATA.itemCount[j] > 0)
            {
                Tovar _to = ConfigPanel.Singleton.TowarListLoad.Tovars[save_DATA.itemProduct[j]];
                if (_to == questItem)
                {
                    return FindItemToHighlight(j);
                }
            }
        }
        return null;
    }

    private Tovar FindItemInTrum()
    {
        SaveDataProfile save_DATA = SavesManager.Profile;

        for (int j = 0; j < save_DATA.itemWhere.Length; j++)
        {
            if (save_DATA.itemWhere[j] == AWE_global.ItemWhere.Trum && save_DATA.itemProduct[j] >= 0 && save_DATA.itemCount[j] > 0)
            {
                Tovar _to = ConfigPanel.Singleton.TowarListLoad.Tovars[save_DATA.itemProduct[j]];
                if (_to == questItem)
                {
                    return _to;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// This runs when Buy is clicked. The step advances only once the quest item shows up in Trum;
    /// otherwise the listener stays attached for the next click.
    /// </summary>
    private void CheckIfItemBought()
    {
        if (FindItemInTrum() != null)
        {
            // The bought item's prices are set to 0, the item leaves the town market, the listener
            // is detached, and then the event step advances.
            SetItemPrice(false, questItemInTrum);
            RemoveQuestItemFromTown();

            RemoveListenerOneTime();
            EndQuest();
            IncreaseEventStep();
        }
    }

    private void CheckIfItemSold()
    {
        // The sale counts only when no quest item is left in Trum. Setting `None` stops
        // `LateUpdate` from highlighting anything further.
        if (FindItemInTrum() == null)
        {
            ConfigPanel.Singleton.Call_BACK_All();
            RemoveListenerOneTime();
            questPhase = QuestPhase.None;
            ShowRewardWindow(null);
        }
    }

    private RectTransform FindItemToHighlight(int index)
    {
        Transform itemslist = ConfigPanel.Singleton.ItemsPredlog_LIST;

        // Enumerating a `Transform` yields its direct children.
        foreach (RectTransform rt in itemslist)
        {
            if (rt.GetComponent<PredlogItem>() != null)
            {
                if (rt.GetComponent<PredlogItem>().MyIndex_Slot == index)
                {
                    return rt;
                }
            }
        }
        return null;
    }

    private void SetHighlight(RectTransform itemToHighlight)
    {
        if (itemToHighlight != null)
        {
            // A copy of the shared highlight is parented under the row and pinned to it. While the
            // copy exists, `InTownLogic` makes no new one. Once the row and its copy are
            // destroyed, the field compares equal to null and a new copy is made.
            highLightObjectCopy = Instantiate(highlight.gameObject);
            highLightObjectCopy.transform.parent = itemToHighlight;
            highLightObjectCopy.GetComponent<HighlightInterface>().Set(true, itemToHighlight);
        }
    }

    private void InTownLogic()
    {
        if (Events.InTown)
        {
            switch (questPhase)
            {
                case QuestPhase.WaitForPlayerBuyGoods:
                    if (ConfigPanel.LAST_ListStore && highLightObjectCopy == null)
                    {
                        SetHighlight(FindQuestItemInMarket());
                    }
                    break;
                case QuestPhase.WaitForPlayerSellGoods:
                    if (ConfigPanel.LAST_ListTrum && highLightObjectCopy == null)
                    {
                        SetHighlight(FindQuestItemInTrum());
                    }
                    break;
            }
        }
        else
        {
            // Leaving town during a wait phase rolls the quest back.
            SetPreviousQuestStep();
        }
    }

    private void SetItemPrice(bool forSell, Tovar tovar)
    {
        if (tovar != null)
        {
            // With `forSell` true, the item is priced 50 to buy and 42 to sell; with false, both
            // prices become 0.
            tovar._Price = forSell ? QUEST_ITEM_PRICE : 0;
            tovar._Price_SELL = forSell ? QUEST_ITEM_SELL_PRICE : 0;
        }
    }

    private void RemoveQuestItemFromTown()
    {
        // The quest item is removed from the town goods, the sale array is rebuilt from that list,
        // and the market is redrawn with the last filter.
        if (Events.Town_Event.SCR[0].param_tovar.Contains(questItem))
        {
            Events.Town_Event.SCR[0].param_tovar.Remove(questItem);
        }
        Events.InTown_sale_list = Events.Town_Event.SCR[0].param_tovar.ToArray();
        ConfigPanel.Singleton.Show_MARKET_TOWAR((int)ConfigPanel.LAST_ListFilter);
    }

    private void AddQuestItemToTown()
    {
        // The price is set before the item is added, so the market lists it at 50.
        SetItemPrice(true, questItem);

        // The `Contains` check keeps repeated launches from listing the item twice.
        if (!Events.Town_Event.SCR[0].param_tovar.Contains(questItem))
        {
            Events.Town_Event.SCR[0].param_tovar.Add(questItem);
        }
        Events.InTown_sale_list = Events.Town_Event.SCR[0].param_tovar.ToArray();
    }

    private void AddListenerOneTime(Button btn, UnityAction myAction)
    {
        // The exact delegate is stored so `RemoveListenerOneTime` can remove this one listener and
        // leave the others.
        listening_button = btn;
        listening_button_action = myAction;
        btn.onClick.AddListener(listening_button_action);
    }

    private void RemoveListenerOneTime()
    {
        if (listening_button != null)
        {
            listening_button.GetComponent<Button>().onClick.RemoveListener(listening_button_action);
            listening_button = null;
            listening_button_action = null;
        }
    }

    private void SetPreviousQuestStep()
    {
        // `currentEvent.EXE` moves back by two before the listener is detached, the price of any
        // quest item in Trum is reset, and the quest ends.
        currentEvent.EXE -= 2;
        RemoveListenerOneTime();
        SetItemPrice(false, questItemInTrum);
        EndQuest();
    }
}
