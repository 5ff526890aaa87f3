/*
 * Manages a player-owned town event whose level lives in the save profile. At Start it finds the
 * event with ID "OurTown", turns configured good IDs into Tovar lists, and applies the current
 * level to the event's first script entry, setting its location, extra params, goods and icon. An
 * upgrade costs the piastres configured for the current level and needs enough completed quests.
 * Confirming charges the price, raises the level, reapplies it, and behind a black screen reloads
 * the world and the town location and re-enters the town. Update dims the upgrade button while the
 * player is in this town and cannot upgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



public class OurTownScript : MonoBehaviour {
   [Serializable]
   public class ListOfGoods {
      public List<string> goodsList;
   }

   /// <summary>
   /// Indexed by town level, so it needs an entry for every level reachable.
   /// </summary>
   [SerializeField] private List<string> townLocations;
   /// <summary>
   /// One goods list per level; ValidateTown adds the lists of every level up to the current one,
   /// so goods accumulate.
   /// </summary>
   [SerializeField] private List<ListOfGoods> townGoodsNamesLists;
   /// <summary>
   /// Cumulative thresholds of completed quests needed to leave each level. With [2, 5], for
   /// example, level 1 lists quest indices 2–4 and needs 5 done in total.
   /// </summary>
   [SerializeField] private List<int> questsRequirdForNextLevel;
   /// <summary>
   /// Upgrade price indexed by the current level.
   /// </summary>
   [SerializeField] private List<int> piastrsForUpgrade;
   [SerializeField] private ShopRequirements RequirmentsForUpgradeWindow;

   public static OurTownScript Singleton;
   private List<List<Tovar>> townGoodsLists;
   private NewEvent eventTown;

   private int curTownLevel {
      get { return SavesManager.Profile.town.TownLevel; }
      set { SavesManager.Profile.town.TownLevel = value; }
   }

   /// <summary>
   /// Needs a price entry for the current level.
   /// </summary>
   private bool moneyEnough {
      get {
         return (SavesManager.Profile.piastresAmount.Get() >= piastrsForUpgrade[curTownLevel]);
      }
   }

   /// <summary>
   /// Keeps the first event with ID "OurTown" and leaves eventTown unchanged if none matches.
   /// </summary>
   private void UpdateTownEve() {
      foreach (var eve in Events.Singletone.NewEventsList) {
         if (eve.ID == "OurTown") {
            eventTown = eve;
            break;
         }
      }
   }

   /// <summary>
   /// Order matters: ValidateTown needs eventTown and the built goods lists.
   /// </summary>
   private void Start() {
      Singleton = this;
      UpdateTownEve();
      townGoodsLists = new List<List<Tovar>>();
      GetTovarsFromNames();
      ValidateTown();
   }

   /// <summary>
   /// The requirements window shows the price, whether the money is enough, and the colored quest
   /// list; an accept button is offered only when the upgrade is possible.
   /// </summary>
   public void UpgradeBtnAct() {
      var message = Instantiate(RequirmentsForUpgradeWindow);
      message.PersonalizeWindowForUpgradeTown(piastrsForUpgrade[curTownLevel], moneyEnough, GetComplitedQuests());
      
      if (CanUpgradeTown()) {
         H_Message.ShowMessage("DLC_town_can_upgrade", "agree_upgrade", "disagree_upgrade", AcceptBtnAct, null, message.transform);
      }
      else {
         H_Message.ShowMessage("DLC_town_can_upgrade", "OK", null, message.transform);
      }
   }

   private void AcceptBtnAct() {
      UpdateTownEve();
      // The price is charged before UpgradeTown raises the level, so it reads the current level's
      // entry rather than the next one.
      SavesManager.Profile.ChangePiastres(-piastrsForUpgrade[curTownLevel], false);
      UpgradeTown();

      // Runs through the black screen. It drops the old location, reopens the world, loads the
      // location ValidateTown just set for the new level, and attaches a TownDetector before
      // entering the town.
      H_Core.H_delegate lam = () => {
         if (eventTown.loadedLocation != null) {
            Destroy(eventTown.loadedLocation.gameObject);
            Destroy(eventTown.loadedLocation);
         }

         NewGlobalMap.singletone.ClearOpenWorld();
         NewGlobalMap.singletone.OpenWorld(false, false);

         if (H_camera.CurCamera.name != "H_Camera_Main") {
            H_camera.ChangeCamera("H_Camera_Main");
         }

         eventTown.loadedLocation = Location_Load.Instance.LOAD(eventTown.SCR[0].param_strLOC, eventTown.SCR[0].visualComponent.transform.position, eventTown.SCR[0].param_flo[2], true);
         eventTown.loadedLocation.AddComponent<TownDetector>();
         var td = eventTown.loadedLocation.GetComponent<TownDetector>();
         td.timer = 100;
         td.eventLink = eventTown;
         td.eventLinkEXE = 0;
         TownDetector.SysEnterTown(eventTown, (int) eventTown.EXE);
      };

      H_blackScreen.CallBlackScreen(lam);
   }

   public void UpgradeTown() {
      // At level 3 or above both upgrade buttons are hidden.
      curTownLevel++;
      if (curTownLevel >= 3) {
         ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
         ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
      }
      ValidateTown();
   }

   public void ValidateTown() {
      // This is a no-op until the town event has been found.
      if (eventTown == null) {
         return;
      }

      eventTown.SCR[0].param_strLOC = townLocations[curTownLevel];
      // The values "5" and "6" are added once for any level above 0, and the Contains checks keep
      // repeated calls from duplicating them.
      if (curTownLevel > 0 && !eventTown.SCR[0].param_str.Contains("5")) {
         eventTown.SCR[0].param_str.Add("5");
      }

      if (curTownLevel > 0 && !eventTown.SCR[0].param_str.Contains("6")) {
         eventTown.SCR[0].param_str.Add("6");
      }

      // The loop is also bounded by the number of goods lists, so a level without a list adds
      // nothing more.
      for (int i = 0; i <= curTownLevel && i < townGoodsLists.Count; i++) {
         AddGoods(townGoodsLists[i]);
      }

      // The icon number is 8 plus the level; level 2, for example, gives 10, which is converted to
      // EventIcons.
      eventTown.SCR[0].param_int[2] = 8 + curTownLevel;
      eventTown.SCR[0].visualComponent.GetComponent<SpriteRenderer>().sprite = New_Event_Loader.Singleton.GetEventIcon(((int) eventTown.SCR[0].param_int[2]).ToEnum<EventIcons>());
   }

   private void AddGoods(List<Tovar> goods) {
      foreach (var good in goods) {
         // Goods already present are skipped, so calling ValidateTown again never duplicates them.
         if (!eventTown.SCR[0].param_tovar.Contains(good)) {
            eventTown.SCR[0].param_tovar.Add(good);
         }
      }
   }

   private string GetComplitedQuests() {
      string quests = string.Empty;

      // The list covers the quest indices from the previous level's threshold up to the current
      // one.
      int startNum = curTownLevel == 0 ? 0 : questsRequirdForNextLevel[curTownLevel - 1];
      for (int i = startNum; i < questsRequirdForNextLevel[curTownLevel]; i++) {
         // Done quests get one rich-text color and open ones another.
         string color = SavesManager.Profile.town.QuestsDone[i] ? "<color=#00ff00ff>" : "<color=#ff0000ff>";
         // The quest text keys count from 1, so index i shows "DLC_Town_Quest_" followed by i + 1.
         quests += color + H_Localization.GetTextLang("DLC_Town_Quest_" + (i + 1)) + "</color>" + '\n';
      }

      return quests;
   }

   /// <summary>
   /// Takes the first Tovar whose _ID matches and skips unknown names. Each entry still produces a
   /// list, so the lists stay aligned with the levels.
   /// </summary>
   private void GetTovarsFromNames() {
      foreach (var names in townGoodsNamesLists) {
         var goods = new List<Tovar>();
         foreach (var n in names.goodsList) {
            foreach (var good in ConfigPanel.Singleton.TowarListLoad.Tovars) {
               if (good._ID == n) {
                  goods.Add(good);
                  break;
               }
            }
         }
         townGoodsLists.Add(goods);
      }
   }

   /// <summary>
   /// enable Town on Explore global map
   /// </summary>
   public void EnableTown(bool enable) {
      // Needs eventTown to be set.
      eventTown.ENABLE = enable ? int_z.ONE : int_z.ZERO;
   }

   public bool InOurTown() {
      // True only while in a town whose event ID matches this town's event.
      return eventTown != null && Events.Town_Event != null && Events.InTown && eventTown.ID == Events.Town_Event.ID;
   }

   public void CheckQuest(string questID) {
      if (questID.Contains("DLC_Town_Quest")) {
         int num = 0;
         if (int.TryParse(questID.Replace("DLC_Town_Quest_", string.Empty), out num)) {
            // For example, "DLC_Town_Quest_3" gives 3 and marks QuestsDone[2]; a suffix that isn't
            // a number is ignored.
            SavesManager.Profile.town.QuestsDone[num - 1] = true;
         }
      }
   }

   private bool CanUpgradeTown() {
      // Compares the total number of completed quests with the threshold for the current level.
      return moneyEnough && questsRequirdForNextLevel[curTownLevel] <= SavesManager.Profile.town.GetQuestsDone();
   }

   private void Update() {
      if (InOurTown() && ConfigPanel.Singleton.TownUpgradeBtn.activeSelf) {
         // Full brightness when the upgrade is possible and half otherwise; the highlight is 0.1
         // brighter.
         float canUpgrade = CanUpgradeTown() ? 1f : 0.5f;

         var lev = ConfigPanel.Singleton.TownUpgradeBtn.GetComponent<Button>();
         var colors = lev.colors;
         colors.normalColor = new Color(canUpgrade, canUpgrade, canUpgrade);
         colors.highlightedColor = new Color(canUpgrade + 0.1f, canUpgrade + 0.1f, canUpgrade + 0.1f);
         lev.colors = colors;
      }
   }

   public void DisableRequirementsForUpgrade() {
      // Makes every price 1 and every quest threshold 0. The loop runs over the price list, so the
      // quest list must be at least as long.
      for (int i = 0; i < piastrsForUpgrade.Count; i++) {
         piastrsForUpgrade[i] = 1;
         questsRequirdForNextLevel[i] = 0;
      }
   }
}
