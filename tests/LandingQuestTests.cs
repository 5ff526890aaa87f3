using AWE_global;
using Host;
using UnityEngine;
using Xunit;

public class LandingQuestTests
{
    static LandTaskCondition Task(QuestConditionType type) { return new LandTaskCondition { type = type }; }

    static OptionsForTask Branch(int piastres, string nextQuest, int nextStep)
    {
        OptionsForTask option = new OptionsForTask { nextQuest = nextQuest, nextStepInLandQuest = nextStep };
        option.conditions.Add(new TaskCondition { type = TaskTypes.IfHasPiastrs, valueCount = piastres });
        return option;
    }

    [Fact]
    public void BranchTaskMovesToTheTaskOfTheFirstBranchWhoseConditionHolds()
    {
        Program.Start(new Options { DataFolder = System.IO.Directory.CreateTempSubdirectory().FullName });
        CMD landing = new CMD { type = CommandTypes.GoQuestLanding, WAIT = true };
        LandTaskCondition branch = Task(QuestConditionType.BranchingToDifOptions);
        branch.options.Add(Branch(5000, "rich_quest", 1));
        branch.options.Add(Branch(1000, "poor_quest", 2));
        landing.landTasks.conditions.Add(branch);
        landing.landTasks.conditions.Add(Task(QuestConditionType.WaitTime));
        NewEvent quest = new NewEvent { ID = "test_landing", ENABLE = 1 };
        quest.SCR.Add(landing);
        Explore.QuestExploreAnsver = quest;
        SavesManager.Profile.piastresAmount = 900;

        // as Explore.GoLandingQuest makes it (its Prepare, which loads the island scene, is left out)
        new GameObject("LandingQuestLogic", typeof(ExploreLandingQuest));
        Engine.Frame();
        Assert.Equal(0, (int)landing.param_int_save);

        SavesManager.Profile.piastresAmount = 1200;
        Engine.Frame();
        Assert.Equal(2, (int)landing.param_int_save);
        Assert.Equal("poor_quest", landing.landTasks.nextQuest);
    }
}
