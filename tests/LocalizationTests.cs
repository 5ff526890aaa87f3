/*
 * Checks how a language table loaded from a tab-separated Localization.txt resolves text. A key
 * falls back from the chosen language to English, then to the caller's fallback, then to the key
 * itself. A label holder fills its Text from its link and follows language changes. The game
 * starts on a temporary data folder. Resources.Root points at a temporary folder holding the table
 * and is restored afterwards.
 */
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void MissingTextFallsBackToEnglishThenFallbackThenKeyAndHoldersFollowTheLanguage()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName });
        string root = Directory.CreateTempSubdirectory().FullName;
        // Header row ID/English/Russian: "sail" has an empty Russian cell and "blank" has both
        // cells empty, so each lookup below takes a different step of the fallback chain.
        File.WriteAllText(Path.Combine(root, "Localization.txt"),
            "ID\tEnglish\tRussian\nship\tShip\tКорабль\nsail\tSail\t\nblank\t\t\n");
        string before = Resources.Root;
        Resources.Root = root;
        try
        {
            // Reloads the languages so the table is read from the redirected root.
            H_Localization.LoadLanguages(true);
            H_Localization.SetLang(GameLanguage.Russian);
            Assert.Equal("Корабль", H_Localization.GetTextLang("ship"));
            Assert.Equal("Sail", H_Localization.GetTextLang("sail"));
            Assert.Equal("fallback", H_Localization.GetTextLang("blank", "fallback"));
            Assert.Equal("unknown", H_Localization.GetTextLang("unknown"));

            GameObject label = new GameObject("Label", typeof(Text), typeof(H_locaHolder));
            // The link is set while the object is inactive, so it is in place when the holder is
            // activated, and the next assertion shows the text filled from it.
            label.SetActive(false);
            label.GetComponent<H_locaHolder>().LocaLink = "ship";
            label.SetActive(true);
            Assert.Equal("Корабль", label.GetComponent<Text>().text);
            int raised = 0;
            System.Action count = () => raised++;
            H_Localization.LanguageChanged += count;
            // Switching languages raises LanguageChanged exactly once and rewrites the holder's
            // text in English.
            H_Localization.SetLang(GameLanguage.English);
            H_Localization.LanguageChanged -= count;
            Assert.Equal(1, raised);
            Assert.Equal("Ship", label.GetComponent<Text>().text);
        }
        finally
        {
            // Restoring the root and reloading keeps the test table from leaking into later tests.
            Resources.Root = before;
            H_Localization.LoadLanguages(true);
        }
    }
}
