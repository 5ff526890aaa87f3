using System.IO;
using System.Linq;
using AWE_global;
using UnityEngine;
using Xunit;
using static SeaJobsTests;

// Events, quests, tutorials and the journal (issue 15), as the player runs them from the start: the faction quest of
// Black Cove (faction 0) taken on its board, its story window, its journal note, its reward; the first tutorial; the
// achievements; the HUD's windows.
public class EventJobsTests
{
    readonly string data = Directory.CreateTempSubdirectory().FullName;

    internal static NewEvent Event(string id)
    {
        return Events.Singletone.NewEventsList.Single(e => e.ID == id);
    }

    // A new captain, the tutorial already asked, sails the map into Black Cove.
    void InBlackCove()
    {
        OnTheMap(data);
        SailInto("Black_Cove");
    }

    const string Board = "NEW_UI_aditional/UI_conf/UI_conf_qwest/QWEST_window/";

    // The board's first slot: the smugglers' tide; its window is read, then accepted.
    void TakeTheSmugglersTide()
    {
        Act("click NEW_UI_aditional/UI_conf/Quests", "click " + Board + "Quest0/Take", "wait 60", "click NEW_UI_aditional/UI_evnt_revard/Accept");
    }

    [Fact]
    public void AQuestTakenRunsItsStepsAndASecondStartRestoresThemFromTheSave()
    {
        InBlackCove();
        TakeTheSmugglersTide();
        NewEvent quest = Event("Frac_0_1");
        Assert.Equal(CommandTypes.WaitHours, quest.SCR[quest.EXE.Get()].type); // the window read, the note made
        Assert.True(quest.NewQwestInJournal);
        int read = quest.SCR[0].param_journ_save.Get();
        Assert.Equal(17531026, read); // the day the window was accepted

        Start(data);
        quest = Event("Frac_0_1");
        Assert.Equal(1, quest.ENABLE.Get());
        Assert.Equal(2, quest.EXE.Get());
        Assert.Equal(read, quest.SCR[0].param_journ_save.Get());
    }

    [Fact]
    public void TheBoardOffersItsQuestsByReputationAndTheTakenQuestPaysOnTheReturnADayLater()
    {
        InBlackCove();
        Act("click NEW_UI_aditional/UI_conf/Quests");
        string board = Screen();
        Assert.Contains("Quest0/Title: The smugglers' tide", board);
        Assert.Contains("Quest0/Take/Text: Available", board);
        Assert.Contains("Quest2/Take/Text: Needs neutral reputation", board); // -17 with faction 0
        Assert.Contains("ReputatoionPoints: -17", board);
        Act("click " + Board + "Quest0/Take", "wait 60", "click NEW_UI_aditional/UI_evnt_revard/Accept");
        Assert.Equal("Taken", QWEST_window.singletone.qwests_available[0].text);

        // a day's sail out and back into the town: its letter waits at the mail
        int piastres = SavesManager.Profile.piastresAmount.Get();
        Act("click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60");
        TapOnTheMap(2.0f, 0.9f);
        Act("wait 1500");
        SailInto("Black_Cove");
        Act("click ConfigPanel/Twn_Btn_MAIL");
        Assert.Contains("Reward0/button/countText: +800", Screen());
        Act("click NEW_UI_aditional/UI_evnt_revard/Accept");

        Assert.Equal(piastres + 800, SavesManager.Profile.piastresAmount.Get());
        Assert.Equal(3, SavesManager.Fractions.fractionToPlayer[0].Get());
        Assert.Contains("Notify1/Text: +20", Screen()); // the reputation's toast, by the piastres'
        Assert.Equal(0, Event("Frac_0_1").ENABLE.Get());
        Act("click NEW_UI_aditional/UI_conf/Quests");
        Assert.Equal("Available again\nin 3 days", QWEST_window.singletone.qwests_available[0].text);
    }

    [Fact]
    public void TheFirstPlayStartsTheTutorialBattleItsSkipButtonLeavesItForTheMapAndTheNextStartPlaysOnTheMap()
    {
        Start(data);
        Act("wait 60", "click H_Menu/Menu/Play_btn", "wait 300");
        TutorialQuest0 tutorial = Object.FindObjectOfType<TutorialQuest0>();
        Assert.NotNull(tutorial);
        Ship pirate = Ship.ShipsArray.Single(s => s.name == "Пират_3");
        Assert.True(pirate.FracIndex >= 100); // a pirate against the pirate player

        Act("click NEW_UI_aditional/skipTutBtn");
        Assert.Contains("MessageText: Leave the tutorial?", Screen());
        Act("click H_Message/windowBody/Btns0", "wait 100");
        Assert.True(tutorial == null);
        Assert.True(SavesManager.Profile.tutorialAsked);
        Assert.True(NewGlobalMap.MapShowed);
        Assert.False(NEW_UI_aditional.singletne.skipTutBtn.activeSelf);

        Start(data); // the next start loads the save: Play goes straight to the map
        Act("click H_Menu/Menu/Play_btn", "wait 100");
        Assert.True(NewGlobalMap.MapShowed);
        Assert.Null(Object.FindObjectOfType<TutorialQuest0>());
    }

    // The tutorial's window, once it is up, read and accepted.
    void ReadTheWindow()
    {
        for (int i = 0; i < 1500 && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf; i++) Act("wait 1");
        Act("click NEW_UI_aditional/UI_evnt_revard/Accept");
    }

    [Fact]
    public void TheFirstTutorialBattleIsFoughtUntilTheKrakenSinksTheShipAndTheCaptainsOwnProfileSailsTheMap()
    {
        Start(data);
        Act("wait 60", "click H_Menu/Menu/Play_btn");
        ReadTheWindow(); // the pirate is in the broadside
        Ship pirate = Ship.ShipsArray.Single(s => s.name == "Пират_3");
        Act("click NewControlling/Shoot");
        Assert.True(pirate.parus_HP.Get() <= 0); // the first broadside brings his sails down
        ReadTheWindow(); // the guns reload
        Act("wait 30", "click NewControlling/Shoot");
        ReadTheWindow(); // the aim fills, then the guns fire by themselves
        ReadTheWindow(); // the kraken
        Assert.True(pirate.DEFEATED);

        for (int i = 0; i < 3000 && !NewGlobalMap.MapShowed; i++) Act("wait 1");
        Assert.Null(Object.FindObjectOfType<TutorialQuest0>());
        Assert.True(SavesManager.Profile.tutorialAsked);
        Assert.Equal(700, SavesManager.Profile.piastresAmount.Get()); // not the tutorial's profile, paid for the pirate
    }

    [Fact]
    public void TheJournalListsTheQuestWithItsNoteTheGoodsInTheHoldAndTheReputationWithEachFaction()
    {
        InBlackCove();
        TakeTheSmugglersTide();
        Act("click NEW_UI_aditional/UI_journBtn");
        string quests = Screen();
        Assert.Contains("Task/Text: The smugglers' tide\n26.10.1753: Smugglers are loading", quests);
        Assert.Contains("Wait one day at sea, then return to Black Cove.", quests);

        Act("click Journal/UI_Journal/Goods_btn");
        Assert.Contains("Goods/Goods0: Map fragment x2\nSloop x1", Screen());
        Act("click Journal/UI_Journal/Reputation_btn");
        string reputation = Screen();
        Assert.DoesNotContain("Task/Text", reputation);
        Assert.Contains("Status/Flag0/Reputation: -17", reputation);
        Assert.Contains("Status/Flag2/Reputation: +10", reputation);
        Assert.Same(NewGlobalMap.singletone.FractionFlags[0], Journal.singletone.Status_Flags[0].sprite);
        Act("click Journal/UI_Journal/Close");
        Assert.False(NEW_UI_aditional.singletne.UI_Journal.activeSelf);
    }

    [Fact]
    public void TheTopReputationUnlocksItsAchievementWithAToastAndTheProfileKeepsIt()
    {
        InBlackCove();
        Assert.False(H_Achieves.singletone.IsAchUnlocked(Achievement.FractionRating));
        SavesManager.Fractions.ChangeFrac2Player(0, 1100); // as a quest's ChangeFactionReputation step
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.FractionRating));
        Assert.Contains("Notify0/Text: FractionRating", Screen());
        Act("wait 60");
        H_Core.GLOBAL_SAVE();

        Start(data);
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.FractionRating));
    }

    [Fact]
    public void TheConfigBarOpensTheBoardOverTheInfoBarTheBackButtonShutsItAndTheMapButtonOpensTheMap()
    {
        InBlackCove();
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        Assert.True(ui.UI_SwitchToMap.activeSelf);
        Assert.Contains("InfoBar/MoneyOut/PiastrOutputPC: 700", Screen());
        Act("click NEW_UI_aditional/UI_conf/Quests", "wait 1");
        Assert.True(ui.UI_conf_qwest.activeSelf);
        Assert.True(ConfigPanel.Singleton.BackBtn.activeSelf);
        Assert.False(ui.UI_SwitchToMap.activeSelf);
        Assert.False(ui.UI_InfoBar.activeSelf);

        Act("click ConfigPanel/BackBtn/BackBtn0", "wait 1");
        Assert.False(ui.UI_conf_qwest.activeSelf);
        Assert.False(ConfigPanel.Singleton.BackBtn.activeSelf);
        Assert.True(ui.UI_SwitchToMap.activeSelf);
        Assert.True(ui.UI_InfoBar.activeSelf);

        Act("click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60");
        Assert.True(NewGlobalMap.MapShowed);
        Assert.True(ui.UI_map.activeSelf);
        Assert.False(Events.InTown);
    }

    // With the Brethren's trust every slot of Black Cove's board offers its quest, its window declined gives it back;
    // the second, the marooned quartermaster, lands on his islet where the landing runs the land tasks of its kind one
    // by one, and pays on the return to the Cove.
    [Fact]
    public void EverySlotOfTheBoardOffersItsQuestAndTheQuartermastersLandingRunsItsTasksAndPays()
    {
        InBlackCove();
        SavesManager.Fractions.ChangeFrac2Player(0, 800); // as the quests' ChangeFactionReputation steps
        Act("click NEW_UI_aditional/UI_conf/Quests");
        for (int k = 0; k < 10; k++)
        {
            string title = H_Localization.GetTextLang("Frac_0_" + (k + 1));
            Assert.Contains("Quest" + k + "/Title: " + title + "\n", Screen());
            Assert.Equal("Available", QWEST_window.singletone.qwests_available[k].text);
            Act("click " + Board + "Quest" + k + "/Take");
            string window = Screen();
            Assert.Contains("UI_evnt_revard/EventTitle: " + title + "\n", window);
            Assert.Contains("declineText: Cancel", window);
            Act("click NEW_UI_aditional/UI_evnt_revard/Decline"); // gives the quest back
            Assert.Equal(0, Event("Frac_0_" + (k + 1)).ENABLE.Get());
        }

        Act("click " + Board + "Quest1/Take", "wait 60", "click NEW_UI_aditional/UI_evnt_revard/Accept");
        NewEvent quest = Event("Frac_0_2");
        Act("click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60");
        SailToTheMarker(quest, () => Explore.ExploreMode);
        Act("wait 80");
        Assert.Equal("A signal fire smokes inland. The quartermaster must be by it.", H_Message.singletone.MessageText.text);
        Act("key Return", "wait 5");

        // the fire to visit, then the choice: rest there heals the captain
        Transform fire = GameObject.Find("FireCamp").transform;
        Assert.True(LandingJobsTests.WalkTo(fire.position.x, fire.position.z));
        Act("wait 5");
        Assert.StartsWith("The quartermaster is alive", H_Message.singletone.MessageText.text);
        Explore.Singletone.DamagePlayer(30f, true);
        Act("click H_Message/windowBody/Btns0", "wait 5");
        Assert.Equal(100f, Explore.Singletone.UI_HP.value);

        // the mutineers come back; three seconds later the boat's volley kills them
        Skeleton[] mutineers = Explore.AllEnemOrAllay.Where(s => s != null && !s.Allay && s.HP > 0f).ToArray();
        Assert.Equal(2, mutineers.Length);
        Act("wait 100");
        Assert.Equal(6, (int)quest.SCR[3].param_int_save); // still waiting
        Act("wait 60");
        Assert.Equal("Your boat's crew fires a volley from the beach!", H_Message.singletone.MessageText.text);
        int piastres = SavesManager.Profile.piastresAmount.Get();
        Act("key Return", "wait 5");
        Assert.All(mutineers, s => Assert.True(s.HP <= 0f));
        // the branch for a captain the Brethren trust: the quartermaster's stash
        Assert.Equal(piastres + 500, SavesManager.Profile.piastresAmount.Get());
        Assert.Equal("The quartermaster leans on your shoulder. Back to the boat!", H_Message.singletone.MessageText.text);
        Act("key Return", "wait 5");

        Transform boat = GameObject.Find("EscapeLand").transform;
        LandingJobsTests.WalkTo(boat.position.x, boat.position.z);
        Act("wait 10");
        Assert.False(Explore.ExploreMode);
        Assert.Equal(4, quest.EXE.Get());

        Act("click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 60");
        SailInto("Black_Cove");
        Act("click ConfigPanel/Twn_Btn_MAIL", "click NEW_UI_aditional/UI_evnt_revard/Accept");
        Assert.Equal(piastres + 500 + 900, SavesManager.Profile.piastresAmount.Get());
        Assert.Equal(0, quest.ENABLE.Get());
    }
}
