// The events area of the scene: the event result window, the quest board, the journal, the tutorial quests' prefabs
// and the HUD parts they point at.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupEvents(Dictionary<string, GameObject> scene)
        {
            NEW_UI_aditional ui = scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>();
            ResultWindow(scene["M_Event_ResultWin"].GetComponent<M_Event_ResultWin>(), ui);
            QuestBoard(scene["QWEST_window"].GetComponent<QWEST_window>(), scene["ConfigPanel"].GetComponent<ConfigPanel>(), ui);
            FightBars(scene["Events"].GetComponent<Events>());
            JournalWindow(scene["Journal"].GetComponent<Journal>(), ui);
            ConfigPanel config = scene["ConfigPanel"].GetComponent<ConfigPanel>();
            // the HUD's map button (in a town and at sea) opens the map; the world button closes it again
            Button toMap = ui.UI_SwitchToMap.GetComponentInChildren<Button>(true);
            toMap.onClick.RemoveAllListeners();
            toMap.onClick.AddListener(config.Call_Exit);
            toMap.name = "Map";
            // the info bar over the game (hidden while a window is open): the piastres and gold, the auto-fight alert
            GameObject infoBar = scene["InfoBar"];
            Object.DestroyImmediate(GetField<GameObject>(ui, "ui_InfoBar_PC"));
            SetField(ui, "ui_InfoBar_PC", infoBar);
            infoBar.transform.SetParent(ui.transform, false);
            config.MoneyOut.transform.SetParent(infoBar.transform, false);
            config.PiastrOutputPC.transform.SetParent(config.MoneyOut.transform, false);
            config.GoldOutput.transform.SetParent(config.MoneyOut.transform, false);
            // a town's letters: an event waiting for this town (or for a visit to it) lights its button
            MenuButton(config.gameObject, config.Twn_Btn_MAIL, "Mail", config.Call_MAIL);
            MenuButton(config.gameObject, config.Twn_Btn_MAIL_TownVisit, "Visit", config.Call_MAIL_townVisit);
            config.Twn_Btn_MAIL.SetActive(false);
            config.Twn_Btn_MAIL_TownVisit.SetActive(false);

            // the first tutorial shows its skip button; it is shut in the game
            ui.skipTutBtn.SetActive(false);
            // the tutorials' helpers in the HUD: the task line, the pointer at a button and the explanation
            ui.taskWindow = HudPart<TaskWindow>(ui, "TaskWindow");
            ui.highlightInterface = HudPart<HighlightInterface>(ui, "HighlightInterface");
            ui.taskExplanationWindow = HudPart<TaskExplanationWindow>(ui, "TaskExplanationWindow");
            GameObject explanation = GetField<GameObject>(ui.taskExplanationWindow, "explanationWindow");
            GetField<Text>(ui.taskExplanationWindow, "explanationText").transform.SetParent(explanation.transform, false);
            explanation.SetActive(false);
            // a ship's aim ring (marker child 4) shows only while a broadside aims at it: the first tutorial waits for it,
            // then shrinks the marker's circle (child 9) over the enemy
            T_Core core = scene["T_Core"].GetComponent<T_Core>();
            GameObject marker = core.Marker;
            marker.transform.GetChild(4).gameObject.SetActive(false);
            marker.transform.GetChild(9).gameObject.AddComponent<RectTransform>();
            // the first tutorial's kraken that sinks the player: the sea's kraken hull (14)
            Resources.Register("TutorialQuest0", () =>
            {
                GameObject go = new GameObject("TutorialQuest0", typeof(TutorialQuest0));
                SceneFiller.Fill(new[] { go }, arrayLengths);
                SetField(go.GetComponent<TutorialQuest0>(), "kraken", core.AllShipTypeList[13]);
                return go;
            });
            // the academy's sea: the tutorials sail, shoot and board in it, on the main scene's own water
            UnityEngine.SceneManagement.SceneManager.Register("Scenes/TUTORIAL/LOCATION_TUTORIAL", () => { });
            // the trade-offer tutorial: one prefab for each phase of the academy's t_quest_9
            foreach (TutorialQuest9.QuestPhase phase in new[] { TutorialQuest9.QuestPhase.ShowLowOffer, TutorialQuest9.QuestPhase.WaitForPlayerBuyGoods,
                TutorialQuest9.QuestPhase.ShowHighOffer, TutorialQuest9.QuestPhase.WaitForPlayerSellGoods })
            {
                string path = "TutorialQuest9_" + phase;
                Resources.Register(path, () =>
                {
                    GameObject go = new GameObject(path, typeof(TutorialQuest9));
                    SceneFiller.Fill(new[] { go }, arrayLengths);
                    go.GetComponent<TutorialQuest9>().questPhase = phase;
                    return go;
                });
            }
        }

        // The event's story window: the HUD shows it (UI_evnt_revard) and the window shuts itself (MySelf), one object.
        // Its title, the scrolled text, the reward row with a button for each reward, Accept and Decline with labels.
        static void ResultWindow(M_Event_ResultWin result, NEW_UI_aditional ui)
        {
            GameObject window = ui.UI_evnt_revard;
            Object.DestroyImmediate(result.MySelf);
            result.MySelf = window;
            GetField<RectTransform>(result, "visibleAreaTransform").SetParent(result.scroll.transform, false);
            RectTransform content = GetField<RectTransform>(result, "contentTransform");
            content.SetParent(GetField<RectTransform>(result, "visibleAreaTransform"), false);
            result.mainText.transform.SetParent(content, false);
            result.EventTitle.transform.SetParent(window.transform, false);
            result.scroll.transform.SetParent(window.transform, false);
            result.TrophyToChoose.transform.SetParent(window.transform, false);
            GridLayoutGroup rewardRow = GetField<GridLayoutGroup>(result, "contentRewardLayoutGroup");
            rewardRow.transform.SetParent(window.transform, false);
            RewardInMessageBox[] rewards = new RewardInMessageBox[M_Event_ResultWin.ChooseTov.Length];
            for (int i = 0; i < rewards.Length; i++)
            {
                GameObject reward = Kid(rewardRow.gameObject, "Reward" + i);
                rewards[i] = reward.AddComponent<RewardInMessageBox>();
                SceneFiller.Fill(new[] { reward }, arrayLengths);
                GetField<Button>(rewards[i], "button").onClick.AddListener(rewards[i].OnClickReward);
                GetField<Text>(rewards[i], "countText").transform.SetParent(GetField<Button>(rewards[i], "button").transform, false);
            }
            SetField(result, "rewards", rewards);
            foreach (Button button in new[] { result.Accept, result.Decline })
            {
                button.transform.SetParent(window.transform, false);
                With<Image>(button.gameObject);
            }
            GetField<Text>(result, "acceptText").transform.SetParent(result.Accept.transform, false);
            GetField<Text>(result, "declineText").transform.SetParent(result.Decline.transform, false);
            result.closeWinText.transform.SetParent(window.transform, false);
            GetField<Image>(result, "bgImage").transform.SetParent(window.transform, false);
            // a picture and a line of the tutorial's text, one to each extra text
            Resources.Register("ImageAndText", () =>
            {
                GameObject line = new GameObject("ImageAndText", typeof(RectTransform), typeof(LayoutElement));
                Kid(line, "Image").AddComponent<Image>();
                Kid(line, "Text").AddComponent<Text>();
                return line;
            });
            SetField(result, "imageAndTextPrefab", Resources.Load("ImageAndText", typeof(GameObject)));
        }

        // The town's quest board: the board's button on the config bar (2) opens it in the quest panel; the faction's
        // text and reputation, ten quest slots (a title and a button that reads what the slot offers) and the faction
        // services, one button for each of the nine factions.
        static void QuestBoard(QWEST_window board, ConfigPanel config, NEW_UI_aditional ui)
        {
            config.buttonsCONFIG[2].name = "Quests";
            MenuButton(ui.UI_conf, config.buttonsCONFIG[2], "Quests", board.CallWindow);
            Object.DestroyImmediate(board.MyWindow);
            board.MyWindow = ui.UI_conf_qwest;
            board.MyWindow.transform.SetParent(ui.UI_conf.transform, false);
            board.transform.SetParent(board.MyWindow.transform, false);
            board.MyWindow.SetActive(false);
            int slots = 10;
            board.qwests_titles = new Text[slots];
            board.qwests_buttons = new Button[slots];
            board.qwests_available = new Text[slots];
            for (int i = 0; i < slots; i++)
            {
                int slot = i;
                GameObject quest = Kid(board.gameObject, "Quest" + i);
                board.qwests_titles[i] = Kid(quest, "Title").AddComponent<Text>();
                board.qwests_buttons[i] = Kid(quest, "Take").AddComponent<Button>();
                board.qwests_buttons[i].onClick.AddListener(() => board.Run_QWEST(slot));
                board.qwests_available[i] = Kid(board.qwests_buttons[i].gameObject, "Text").AddComponent<Text>();
            }
            foreach (GameObject old in board.Fraction_spec_button)
                Object.DestroyImmediate(old);
            board.Fraction_spec_button = new GameObject[9];
            for (int i = 0; i < board.Fraction_spec_button.Length; i++)
            {
                int fraction = i;
                board.Fraction_spec_button[i] = Kid(board.Fraction_spec_panel.gameObject, "Service" + i);
                MenuButton(board.Fraction_spec_panel.gameObject, board.Fraction_spec_button[i], "Favour", () => board.CALL_SPEC(fraction));
            }
        }

        // The journal keeps the HUD's journal window (it wakes with the scene, the window opens on the journal button):
        // a button for each tab (the tab shown, its lines refreshed), the tabs' lines, the nine faction flags of the
        // reputation tab with the reputation on each, and a close button.
        static void JournalWindow(Journal journal, NEW_UI_aditional ui)
        {
            GameObject window = ui.UI_Journal;
            window.transform.SetParent(journal.transform, false);
            window.SetActive(false);
            GameObject[] tabs = { journal.Task, journal.Legend, journal.Goods, journal.Status, journal.Statistic };
            UnityEngine.Events.UnityAction[] refreshes = { journal.Task_refresh, journal.Legend_refresh, journal.Goods_refresh, journal.Status_Refresh, journal.Statistic_Refresh };
            string[] labels = { "Quests", "Legends", "Goods", "Reputation", "Statistics" };
            for (int i = 0; i < tabs.Length; i++)
            {
                GameObject tab = tabs[i];
                UnityEngine.Events.UnityAction refresh = refreshes[i];
                tab.transform.SetParent(window.transform, false);
                if (tab.GetComponentInChildren<Text>(true) == null)
                    Kid(tab, "Text").AddComponent<Text>();
                MenuButton(window, Kid(window, labels[i] + "_btn"), labels[i], () =>
                {
                    foreach (GameObject other in tabs)
                        other.SetActive(other == tab);
                    refresh();
                });
                tab.SetActive(i == 0);
            }
            journal.Status_Flags = new Image[9];
            for (int i = 0; i < journal.Status_Flags.Length; i++)
            {
                journal.Status_Flags[i] = Kid(journal.Status, "Flag" + i).AddComponent<Image>();
                Kid(journal.Status_Flags[i].gameObject, "Reputation").AddComponent<Text>();
            }
            // the goods tab shows the hold or the town warehouses, these a line for each item stored (under Lines)
            MenuButton(journal.Goods, Kid(journal.Goods, "Hold_btn"), "Hold", () => journal.Goods_Show(0));
            MenuButton(journal.Goods, Kid(journal.Goods, "Warehouses_btn"), "Warehouses", () => journal.Goods_Show(1));
            journal.Goods_Line = Kid(Kid(journal.Goods, "Lines"), "Line").AddComponent<Button>();
            Kid(journal.Goods_Line.gameObject, "Text").AddComponent<Text>();
            journal.Goods_Line.gameObject.SetActive(false);
            MenuButton(window, Kid(window, "Close"), "Close", journal.Close_Journal);
        }

        // The map's fight bars, up to three: the faction flags, the title, the skip timer and the auto-fight button on
        // each.
        static void FightBars(Events events)
        {
            int bars = events.FightBAR.Length;
            events.FightBAR_rect = new RectTransform[bars];
            events.FightBAR_f1 = new Image[bars];
            events.FightBAR_f2 = new Image[bars];
            events.FightBAR_title = new Text[bars];
            events.FightBAR_skipSpeed = new float[bars];
            events.FightBarEXE = new int[bars];
            for (int i = 0; i < bars; i++)
            {
                GameObject bar = events.FightBAR[i];
                events.FightBAR_rect[i] = bar.GetComponent<RectTransform>();
                events.FightBAR_f1[i] = Kid(bar, "Flag1").AddComponent<Image>();
                events.FightBAR_f2[i] = Kid(bar, "Flag2").AddComponent<Image>();
                events.FightBAR_title[i] = Kid(bar, "Title").AddComponent<Text>();
                foreach (Component part in new Component[] { events.FightBAR_icon[i], events.FightBAR_auto[i].transform, events.FightBAR_skip1[i], events.FightBAR_skip2[i], events.FightBAR_skip3[i] })
                    part.transform.SetParent(bar.transform, false);
                bar.SetActive(false);
            }
        }

        // A part of the HUD, shut until a tutorial shows it.
        static T HudPart<T>(NEW_UI_aditional ui, string name) where T : Component
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(ui.transform, false);
            T part = go.AddComponent<T>();
            SceneFiller.Fill(new[] { go }, arrayLengths);
            go.SetActive(false);
            return part;
        }
    }
}
