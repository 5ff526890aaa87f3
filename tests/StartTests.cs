using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class StartTests
{
    static string PlayOnce(string data)
    {
        Program.Start(new Options { DataFolder = data });
        Player player = new Player(TextWriter.Null);
        player.Act("set H_Menu/Profile/PlayerName Jack");
        player.Act("click H_Menu/Profile/Ok_btn");
        player.Act("wait 100");
        player.Act("click H_Menu/Menu/Play_btn");
        player.Act("wait 300");
        return data;
    }

    [Fact]
    public void PlayOpensTheMapAndTheGameSavesTheProfile()
    {
        string data = PlayOnce(Directory.CreateTempSubdirectory().FullName);

        Assert.True(H_Core.Main_Gameplay);
        Assert.True(T_Core.MyShip != null);
        string profile = Directory.GetFiles(Path.Combine(data, "default"), "profile.tsf", SearchOption.AllDirectories).Single();
        Assert.Equal("TSF", File.ReadLines(profile).First().Substring(0, 3));
        Assert.Contains("\"tutorialAsked\":true", File.ReadAllText(profile).Replace(" ", ""));
    }

    [Fact]
    public void ASecondStartLoadsTheSaveAndPlayGoesStraightToTheMap()
    {
        string data = PlayOnce(Directory.CreateTempSubdirectory().FullName);

        Program.Start(new Options { DataFolder = data });
        Assert.True(SavesManager.Profile.tutorialAsked);
        Assert.False(H_Core.Main_Gameplay);
        new Player(TextWriter.Null).Act("click H_Menu/Menu/Play_btn");
        new Player(TextWriter.Null).Act("wait 100");

        Assert.True(NewGlobalMap.MapShowed);
        Assert.Equal(0, SavesManager.Profile.map.currentMapNumber);
        Assert.Null(Object.FindObjectOfType<TutorialQuest0>());
    }
}
