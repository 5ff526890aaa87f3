/*
 * Checks that the saved profile survives a restart. Each test starts the game in a temporary data
 * folder through StartIn, changes and saves the profile, starts again in the same folder and reads
 * SavesManager's new profile. One test edits profile.tsf so its hash no longer matches the JSON
 * and expects a new default profile. The other moves the save into a folder two hours old and
 * checks that a later save of the settings alone still leaves the profile loadable.
 */
using System.IO;
using System.Linq;
using Host;
using Xunit;

public class SaveDataTests
{
    /// <summary>
    /// Starts the game with this data folder and returns it, so the same folder can be passed to
    /// later starts.
    /// </summary>
    static string StartIn(string folder)
    {
        Program.Start(new Options { DataFolder = folder });
        return folder;
    }

    [Fact]
    public void SavedProfileComesBackOnTheNextStartAndATamperedOneIsIgnored()
    {
        string folder = StartIn(Directory.CreateTempSubdirectory().FullName);
        SaveDataProfile profile = SavesManager.Profile;
        Tovar rum = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == "Rum");
        int rumBefore = profile.GetTowarCountUNIVERSAL(rum._SysIndex);
        profile.ChangePiastres(1234);
        profile.AddTovarUNIVERSAL(rum._SysIndex, 7);
        profile.skills.shootDistance = 3;
        int piastres = profile.piastresAmount;
        SavesManager.Instance.SaveProfile();

        StartIn(folder);
        // A new instance after the restart proves the values came from disk.
        Assert.NotSame(profile, SavesManager.Profile);
        Assert.Equal(piastres, (int)SavesManager.Profile.piastresAmount);
        Assert.Equal(rumBefore + 7, SavesManager.Profile.GetTowarCountUNIVERSAL(rum._SysIndex));
        // skills.shootDistance is read back as the Gunner skill level.
        Assert.Equal(3, SavesManager.Skills.GetSkillLevel(SkillTypes.Gunner));

        // the hash no longer matches the JSON: the file is dropped and a new profile starts
        string file = Directory.GetFiles(SaveLoadUtils.GetPersistentFilePath(""), "profile.tsf", SearchOption.AllDirectories)
            .OrderBy(File.GetLastWriteTimeUtc).Last();
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"piastresAmount\":" + piastres, "\"piastresAmount\":99999"));
        StartIn(folder);
        SaveDataProfile fresh = SavesManager.Instance.CreateProfile();
        Assert.Equal((int)fresh.piastresAmount, (int)SavesManager.Profile.piastresAmount);
        Assert.Equal(0, SavesManager.Skills.GetSkillLevel(SkillTypes.Gunner));
    }

    // more than an hour after the last backup folder, the settings window's close saves the settings and the events
    // alone, in a new folder: the next start still finds the profile
    [Fact]
    public void ASaveInANewBackupFolderKeepsTheProfile()
    {
        string folder = StartIn(Directory.CreateTempSubdirectory().FullName);
        SavesManager.Profile.playerName = "Jack";
        SavesManager.Profile.ChangePiastres(1234);
        int piastres = SavesManager.Profile.piastresAmount;
        SavesManager.Instance.SaveProfile();
        string saved = Directory.GetFiles(SaveLoadUtils.GetPersistentFilePath(""), "profile.tsf", SearchOption.AllDirectories).Single();
        // Renaming the folder to a time two hours back makes the last backup more than an hour
        // old, so the next save goes into a new folder.
        Directory.Move(Path.GetDirectoryName(saved), SaveLoadUtils.GetPersistentFilePath(System.DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd-HH-mm-ss")));

        StartIn(folder);
        Player player = new Player(TextWriter.Null);
        player.Act("click H_Menu/Menu/Settings_btn");
        player.Act("click H_Settings/SettingsWindow/Close_btn");
        StartIn(folder);
        Assert.Equal(piastres, (int)SavesManager.Profile.piastresAmount);
    }
}
