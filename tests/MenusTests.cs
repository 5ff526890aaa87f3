/*
 * Each test starts a game through the shared SeaJobsTests helpers (Start, OnTheMap or AtSea),
 * works the menus with text actions given to Act ("click path", "set path value", "key name",
 * "wait n"), and then reads Unity state, the singletons and SavesManager's settings and profile to
 * check the effect. Tests of persistence keep the data folder that Start returns and start again
 * in it, so the second start must load what the first one wrote. Label and Pad are small helpers
 * over GameObject.Find and Input.SetAxis.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SeaJobsTests;
using Object = UnityEngine.Object;
using Screen = UnityEngine.Screen;

// The menus: main menu, game speed, settings (PC and mobile), controls, progress reset, saves, messages, Escape/Enter
// and the gamepad cursor, as the player works them through the start.
public class MenusTests
{
    /// <summary>
    /// Looks up the object by its path in the hierarchy and returns its Text; a wrong or hidden
    /// path makes GameObject.Find return null, so the failure shows up here and not in an
    /// assertion.
    /// </summary>
    static Text Label(string path)
    {
        return GameObject.Find(path).GetComponent<Text>();
    }

    [Fact]
    public void TheMenuShowsTheVersionPausesResumesAndQuits()
    {
        OnTheMap();
        Assert.Equal(Application.version, H_Menu.singletone.versionText.text);
        // Pausing is checked two ways, through the H_Core.Pause flag and through a timeScale of 0,
        // so the button has to stop the clock as well as set the flag.
        Act("click NEW_UI_aditional/PauseBt", "wait 2");
        Assert.True(H_Core.Pause);
        Assert.Equal(0f, Time.timeScale);
        Act("click H_Menu/Menu/Resume_btn", "wait 2");
        Assert.False(H_Core.Pause);
        Assert.False(H_Menu.singletone.Menu.activeSelf);
        // a number the start can't read is refused as any action it can't do, and the game goes on
        Assert.Throws<ArgumentException>(() => Act("wait 1.5"));
        // The exit button is pressed from a paused menu, and Engine.QuitRequested shows that the
        // quit was asked for.
        Act("click NEW_UI_aditional/PauseBt", "click H_Menu/Menu/exitButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SpeedButtonDoublesTimeAndBackAndTheSlowMoKeyStopsIt()
    {
        SeaJobsTests.AtSea();
        Text label = Label("ButtonSpeedUpDown/textButton");
        // Each click toggles the speed between 1 and 2, and the label names the next action: at 2
        // it reads Slow down, at 1 Speed up.
        Act("click ButtonSpeedUpDown", "wait 60");
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal("Slow down", label.text);
        Act("click ButtonSpeedUpDown", "wait 60");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Speed up", label.text);
        // B is the slow-motion key here, and the bindings test reads slot 41 back as B. The first
        // press sets timeScale to 0 and the second sets it back to 1.
        Act("key B", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Act("key B", "wait 60");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SettingsChangeTheGameLiveAndANewStartRestoresThem()
    {
        // Start returns the data folder, which is kept so the second Start reloads from the same
        // place.
        string data = Start();
        // Lang1 switches to Russian, and labels already on screen, in the menu and on the speed
        // button, change at once without a restart.
        Act("click H_Menu/Menu/Settings_btn", "click H_Settings/SettingsWindow/Lang1");
        Assert.Equal("Играть", Label("H_Menu/Menu/Play_btn/Text").text);
        Assert.Equal("Ускорить", Label("ButtonSpeedUpDown/textButton").text);
        // A single Act runs all these changes in order and ends with a wait, so the assertions
        // read the state after every action has been handled.
        Act("set H_Settings/SettingsWindow/Snd 0.3", "set H_Settings/SettingsWindow/Mus 0.2", "set H_Settings/SettingsWindow/Cam 0.9",
            "set H_Settings/SettingsWindow/CamCinemat 20", "set H_Settings/SettingsWindow/MapSpd 0.8", "set H_Settings/SettingsWindow/UIsize -700",
            "click H_Settings/SettingsWindow/Difficult2", "click H_Settings/SettingsWindow/AA2", "click H_Settings/SettingsWindow/WaterQ0",
            "click H_Settings/SettingsWindow/Resol1", "click H_Settings/SettingsWindow/LockCursorInWindow", "click H_Settings/SettingsWindow/InvY",
            "click H_Settings/SettingsWindow/Autoshoot", "click H_Settings/SettingsWindow/Lighting", "click H_Settings/SettingsWindow/TV3D_render",
            "click H_Settings/SettingsWindow/Wheel",
            "set H_Settings/SettingsWindow/EyeDst 0.02", "click H_Settings/SettingsWindow/SoundTest_btn", "wait 50");
        // Each control is checked through the engine state it drives: AA2 gives antiAliasing 4,
        // WaterQ0 the Low ocean preset, Resol1 a width of 1600, LockCursorInWindow a confined
        // cursor and TV3D_render stereo 3D.
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal("Low", Ocean.Singleton.loadedPreset);
        Assert.Equal(1600, Screen.width);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(H_camera.Stereo3D);
        Assert.Equal(0.02f, H_camera.Stereo3D_eyeDst);
        Act("click H_Settings/SettingsWindow/Close_btn");
        Assert.False(H_Settings.singletone.SettingsWindow.activeSelf);

        // The restart in the same folder must both reload these values and apply them again, so
        // the engine state is checked as well as the stored settings.
        Start(data);
        SaveDataSettings s = SavesManager.Instance.Settings;
        Assert.Equal(GameLanguage.Russian, s.language);
        Assert.Equal("Играть", Label("H_Menu/Menu/Play_btn/Text").text);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal("Low", Ocean.Singleton.loadedPreset);
        Assert.True(H_camera.Stereo3D);
        // Difficult2 is stored as 1.4. The Lighting click leaves lightnings false, while the other
        // toggles clicked once read true.
        Assert.Equal((0.2f, 0.9f, 20f, 0.8f, -700, 1.4f), (s.musicVolume, s.mainCameraSensitivity, s.cinematicCameraDuration, s.mapTimeSpeed, s.UISize, s.difficulty));
        Assert.Equal((true, true, true, false, true), (s.lockCursorInWindow, s.invertedY, s.autoshoot, s.lightnings, s.wheelEnabled));
        // Reopening the window must set its widgets from the loaded settings, so each toggle and
        // slider shows the saved value.
        Act("click H_Menu/Menu/Settings_btn");
        Assert.True(GameObject.Find("H_Settings/SettingsWindow/Wheel").GetComponent<Toggle>().isOn && s.wheelEnabled);
        Assert.True(GameObject.Find("H_Settings/SettingsWindow/Difficult2").GetComponent<Toggle>().isOn);
        Assert.Equal(0.3f, GameObject.Find("H_Settings/SettingsWindow/Snd").GetComponent<Slider>().value);
    }

    [Fact]
    public void TheNextKeyPressedBecomesTheBindingAndWorksAtSea()
    {
        SeaJobsTests.AtSea();
        // Clicking a key slot puts it into capture mode, shown as "?", until the next key is
        // pressed.
        Act("click NEW_UI_aditional/PauseBt", "click H_Menu/Menu/Settings_btn", "click H_Settings/SettingsWindow/Controls/Key40");
        Text slowMo = Label("H_Settings/SettingsWindow/Controls/Key40/Text");
        Assert.Equal("?", slowMo.text);
        Act("key N");
        Assert.Equal("N", slowMo.text);
        // Escape during capture cancels it: slot 41 keeps B both on screen and in settings.keys,
        // which stores KeyCode values as ints.
        Act("click H_Settings/SettingsWindow/Controls/Key41", "key Escape");
        Assert.Equal("B", Label("H_Settings/SettingsWindow/Controls/Key41/Text").text);
        Assert.Equal((int)KeyCode.B, SavesManager.Instance.Settings.keys[41]);
        // an arrow and a joystick's button are taken too
        Act("click H_Settings/SettingsWindow/Controls/Key42", "key UpArrow", "click H_Settings/SettingsWindow/Controls/Key43", "key Joystick1Button2");
        Assert.Equal("UpArrow", Label("H_Settings/SettingsWindow/Controls/Key42/Text").text);
        Assert.Equal((int)KeyCode.Joystick1Button2, SavesManager.Instance.Settings.keys[43]);

        // Pad slots store the joystick button's number, not a KeyCode, so JoystickButton5 is saved
        // and shown as 5.
        Act("click H_Settings/SettingsWindow/Controls/Pad3", "key JoystickButton5");
        Assert.Equal(5, SavesManager.Instance.Settings.gamepadMap[3]);
        Assert.Equal("5", Label("H_Settings/SettingsWindow/Controls/Pad3/Text").text);
        // The Xbox preset rewrites the pad map at once, and Pad0 then shows 6.
        Act("click H_Settings/SettingsWindow/Controls/PresetXbox");
        Assert.Equal("6", Label("H_Settings/SettingsWindow/Controls/Pad0/Text").text);

        // Slot 40 now answers to N, so after resuming, N does that slot's job and the game ends up
        // paused.
        Act("click H_Settings/SettingsWindow/Close_btn", "click H_Menu/Menu/Resume_btn", "key N", "wait 2");
        Assert.True(H_Core.Pause);
    }

    [Fact]
    public void TheMenuOpensTheMobileSettingsWindow()
    {
        Start();
        Settings_mobile mobile = Settings_mobile.singletone;
        Act("click H_Menu/Menu/SettingsMobile_btn");
        string body = "Settings_mobile/windowBody/";
        // Dropdowns are set by the text of an option; the choice goes into the settings at once
        // and shows as the caption.
        Act("set " + body + "Language Russian");
        Assert.Equal(GameLanguage.Russian, SavesManager.Instance.Settings.language);
        Assert.Equal("Russian", mobile.Language.captionText.text);
        // Index 2 is stored as 1.4, the same value that the PC window's Difficult2 saves.
        Act("set " + body + "Difficulty 2");
        Assert.Equal("Высокий", mobile.Difficulty.captionText.text);
        Assert.Equal(1.4f, SavesManager.Instance.Settings.difficulty);
        // The music toggle sets musicVolume to 0.
        Act("click " + body + "MusToggle");
        Assert.Equal(0f, SavesManager.Instance.Settings.musicVolume);

        // a resolution picked from the list asks first: "no" keeps the screen, "yes" takes it
        Act("click " + body + "Resolution", "set " + body + "Resolution 1600x900");
        Assert.Equal("Оставить новое разрешение экрана?", H_Message.singletone.MessageText.text);
        // Btns1 answers no: the width stays 1920 and the list goes back to index 0.
        Act("click H_Message/windowBody/Btns1");
        Assert.Equal((1920, 0), (Screen.width, mobile.Resolution.value));
        // Btns0 answers yes: the width becomes 1600, and index 1 is also stored in PlayerPrefs
        // under H_Settings.SelectedResolutionKey.
        Act("click " + body + "Resolution", "set " + body + "Resolution 1600x900", "click H_Message/windowBody/Btns0");
        Assert.Equal((1600, 1), (Screen.width, PlayerPrefs.GetInt(H_Settings.SelectedResolutionKey)));

        Act("click " + body + "achievesButton");
        Assert.True(GameObject.Find("H_Achieves/windowBody/Tutor") != null);
        Act("click H_Achieves/windowBody/Close_btn", "click " + body + "Credits_btn");
        Assert.NotNull(GameObject.Find("Credits/windowBody"));
        // the leaderboards' screen shows the arena's board
        TextWriter console = Console.Out;
        StringWriter shown = new StringWriter();
        Console.SetOut(shown);
        Act("click Credits/windowBody/Close_btn", "click " + body + "Leaderboards_btn");
        Console.SetOut(console);
        Assert.StartsWith("leaderboard arena:", shown.ToString());
        // opened again, the window lists each resolution once
        Act("click " + body + "Close_btn", "click H_Menu/Menu/SettingsMobile_btn");
        Assert.Equal(H_Settings.ResoultionCount, mobile.Resolution.options.Count);
    }

    // The mobile window's controls are the settings (kept by the next start); opening it leaves the sound as it was; the
    // wheel switched on shows at sea
    [Fact]
    public void TheMobileSettingsControlTheGameAndTheWheelShowsAtSea()
    {
        // The fresh folder is made here so that AtSea and the later Start both use it.
        string data = Directory.CreateTempSubdirectory().FullName;
        SeaJobsTests.AtSea(data);
        string body = "Settings_mobile/windowBody/";
        Act("click NEW_UI_aditional/PauseBt", "click H_Menu/Menu/SettingsMobile_btn");
        Assert.Equal(0.7f, SavesManager.Instance.Settings.soundVolume);
        // ClickToSwim and the other clicked toggles end true, while CamFallow ends with
        // cameraFollow false; WaterQ 1 is stored as WaterQuality 1.
        Act("click " + body + "Wheel", "click " + body + "Autoshoot", "click " + body + "ClickToSwim", "click " + body + "CamFallow",
            "set " + body + "CamSens 0.3", "set " + body + "CamCinemat 20", "set " + body + "WaterQ 1", "click " + body + "Close_btn",
            "click H_Menu/Menu/Resume_btn", "wait 5");
        Assert.True(GameObject.Find("NEW_UI_aditional/UI_fight_controll/WheelInGame").activeInHierarchy);
        Act("click NEW_UI_aditional/UI_SwitchToMap/Map", "wait 100");

        Start(data);
        SaveDataSettings s = SavesManager.Instance.Settings;
        Assert.Equal((true, true, true, false, 0.3f, 20f, 1), (s.wheelEnabled, s.autoshoot, s.clickToSwim, s.cameraFollow,
            s.mainCameraSensitivity, s.cinematicCameraDuration, s.WaterQuality));
    }

    [Fact]
    public void ResetAfterTheConfirmKeepsNameAchievementsPurchasesAndDlcAndStartsTheTutorial()
    {
        SeaJobsTests.AtSea();
        // Purchases, a DLC flag, an achievement value and money are all set before the reset, so
        // the test can tell the kept fields from the reset ones.
        SavesManager.Profile.purchases.mapsPurchased = 1;
        SavesManager.Profile.dlcChine = true;
        SavesManager.Profile.achievements.achievementValues[(int)Achievement.Boarding] = 4;
        SavesManager.Profile.ChangePiastres(5000);
        Act("click NEW_UI_aditional/PauseBt", "wait 50", "click H_Menu/Menu/Settings_btn", "click H_Settings/SettingsWindow/ResetSaves_btn");
        Assert.StartsWith("Reset all progress?", H_Message.singletone.MessageText.text);
        // Btns0 confirms the reset question.
        Act("click H_Message/windowBody/Btns0", "wait 100");

        SaveDataProfile profile = SavesManager.Profile;
        Assert.Equal("Morgan", profile.playerName);
        Assert.Equal(1, (int)profile.purchases.mapsPurchased);
        Assert.True(profile.dlcChine);
        Assert.Equal(4, (int)profile.achievements.achievementValues[(int)Achievement.Boarding]);
        // The money must equal that of a newly created profile, so the reset rebuilds the profile
        // instead of only clearing some fields.
        Assert.Equal((int)SavesManager.Instance.CreateProfile().piastresAmount, (int)profile.piastresAmount);
        // A TutorialQuest0 in the scene shows that the tutorial was started again.
        Assert.NotNull(Object.FindObjectOfType<TutorialQuest0>());
        Assert.False(H_Settings.singletone.SettingsWindow.activeSelf);
    }

    [Fact]
    public void SaveFoldersOldFormatAndCloudString()
    {
        string data = Directory.CreateTempSubdirectory().FullName;
        string root = Path.Combine(data, "default");
        Directory.CreateDirectory(root);
        // a save of the old format: settings lines (name, language, ... 40 keys ...) and the DLC flag file
        string[] old = { "Morgan", "1", "0.7", "30", "True", "0.25", "0.4", "0.6", "True", "False", "False", "1.4", "False", "True",
            "False", "False", "False", "1", "-300", "True", "True", "False" };
        // Layout: 22 leading values, then 40 key lines of "97", then 8 trailing values.
        File.WriteAllLines(Path.Combine(root, "nw_settings.save"), old.Concat(Enumerable.Repeat("97", 40))
            .Concat(new[] { "False", "0.01", "0.35", "2", "False", "False", "True", "0" }));
        // This file's content is read back as purchases.dlc_unlock = 1.
        File.WriteAllText(Path.Combine(root, "nw_p1.save"), "chptd1\n");
        // older dated folders: five, the newest a day old
        for (int day = 5; day >= 1; day--)
            Directory.CreateDirectory(Path.Combine(root, DateTime.Now.AddDays(-day).ToString("yyyy-MM-dd-HH-mm-ss")));

        // This start migrates the old save: it reads the lines, writes Settings/settings.tsf,
        // removes nw_settings.save and prunes the dated folders.
        Program.Start(new Options { DataFolder = data });
        Assert.Equal(("Morgan", GameLanguage.Russian, 0.25f, 1.4f), (SavesManager.Profile.playerName, SavesManager.Instance.Settings.language,
            SavesManager.Instance.Settings.mapTimeSpeed, SavesManager.Instance.Settings.difficulty));
        Assert.Equal(1, (int)SavesManager.Profile.purchases.dlc_unlock);
        Assert.False(File.Exists(Path.Combine(root, "nw_settings.save")));
        Assert.True(File.Exists(Path.Combine(root, "Settings", "settings.tsf")));
        string[] folders = Directory.GetDirectories(root).Select(Path.GetFileName).Where(f => f != "Settings").OrderBy(f => f).ToArray();
        // The five dated folders plus the one this start saves into make six, and three remain.
        // Sorted by their yyyy-MM-dd-HH-mm-ss names, the first is two days old and the last is the
        // newest, which holds profile.tsf.
        Assert.Equal(3, folders.Length);
        Assert.Equal(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"), folders[0].Substring(0, 10));
        Assert.True(File.Exists(Path.Combine(root, folders[2], "profile.tsf")));

        // the cloud string carries the profile back; a tampered one is refused
        string cloud = SavesManager.Instance.CreateCloudSave();
        int piastres = SavesManager.Profile.piastresAmount;
        SavesManager.Profile.ChangePiastres(1000);
        Assert.True(SavesManager.Instance.LoadCloudSave(cloud));
        Assert.Equal(piastres, (int)SavesManager.Profile.piastresAmount);
        // The edited number no longer fits the string's check, so LoadCloudSave returns false and
        // the profile keeps its value.
        Assert.False(SavesManager.Instance.LoadCloudSave(cloud.Replace("\"piastresAmount\":" + piastres, "\"piastresAmount\":99999")));
        Assert.Equal(piastres, (int)SavesManager.Profile.piastresAmount);
    }

    [Fact]
    public void MessagesWithOneToThreeButtonsTheWindowStackHelpPopupsAndToasts()
    {
        Start();
        CanvasGroup mainUI = H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup>();
        // answer records which callback ran, since each button has its own callback.
        int answer = -1;
        // While a message is open, the main UI's CanvasGroup can't be used; the button keys are
        // shown as localised text such as Yes and Close.
        H_Message.ShowMessage("reset_question", "yes", "no", "close", () => answer = 0, () => answer = 1, () => answer = 2);
        Assert.False(mainUI.interactable);
        Assert.Equal("Yes", Label("H_Message/windowBody/Btns0/Text").text);
        Assert.Equal("Close", Label("H_Message/windowBody/Btns2/Text").text);
        Act("click H_Message/windowBody/Btns2");
        Assert.Equal(2, answer);
        // Any button closes the window and gives input back to the main UI.
        Assert.False(H_Message.singletone.MsgWin.activeSelf);
        Assert.True(mainUI.interactable);

        H_Message.ShowMessage("ok", "ok", () => answer = 10);
        // With one button, Btns1 is not active, so Find returns null, which Unity's Object turns
        // into false.
        Assert.False(GameObject.Find("H_Message/windowBody/Btns1"));
        Act("click H_Message/windowBody/Btns0");
        Assert.Equal(10, answer);

        // The title and the texts are localisation keys, and the shown window carries the
        // localised text, active.
        HelpContentData help = new HelpContentData { Title = "TooLong3D", Texts = new[] { "HintMorale2" } };
        H_Message.ShowHelpMessage(help);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text.StartsWith("You have been playing in 3D") && t.isActiveAndEnabled);
        H_Message.singletone.Close();
        Assert.True(mainUI.interactable);

        // A popup removes itself: it is there right after the call and gone after wait 100.
        H_Message.ShowPopupMessage("+50", Color.green, H_Menu.singletone.transform, Vector3.zero);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "+50");
        Act("wait 100");
        Assert.DoesNotContain(Object.FindObjectsOfType<Text>(), t => t.text == "+50");

        // The notify shows localised text. After wait 30 its y position is below 0, and after
        // another 300 its icon slot is cleared to a null sprite.
        H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 1f, false, "trum_no_place");
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "No room in the hold" && t.isActiveAndEnabled);
        Act("wait 30");
        Assert.True(H_Notify.singletone.Notify[0].rectTransform.anchoredPosition.y < 0f);
        Act("wait 300");
        Assert.Null(H_Notify.singletone.NotifyIcon[0].sprite);
    }

    // a d-pad push: the axis one frame, then back
    static void Pad(string axis, float value)
    {
        // Setting the axis back on a separate step makes each call a single push, so four calls,
        // as below, move the cursor four items.
        Input.SetAxis(axis, value);
        Act("wait 1");
        Input.SetAxis(axis, 0f);
        Act("wait 1");
    }

    [Fact]
    public void EscapeAndEnterPressTheirButtonsAndTheGamepadCursorWorksTheMenu()
    {
        SeaJobsTests.AtSea();
        // At sea, Escape opens the menu and pauses the game.
        Act("key Escape");
        Assert.True(H_Menu.singletone.Menu.activeSelf);
        Assert.True(H_Core.Pause);
        bool? answer = null;
        H_Message.ShowMessage("reset_question", "yes", "no", () => answer = true, () => answer = false);
        // With a message open, Escape picks the no callback and Return the yes callback, and the
        // menu behind it stays open.
        Act("key Escape");
        Assert.False(answer);
        H_Message.ShowMessage("reset_question", "yes", "no", () => answer = true, () => answer = false);
        Act("key Return");
        Assert.True(answer);
        Assert.True(H_Menu.singletone.Menu.activeSelf);

        // the gamepad: switched on in the settings, its d-pad (PS preset: axis 7) moves the cursor, X presses what it is on
        Act("click H_Menu/Menu/Settings_btn", "click H_Settings/SettingsWindow/Controls/UseGamepad", "click H_Settings/SettingsWindow/Close_btn", "wait 2");
        H_input input = H_input.singletone;
        Assert.True(input.Gamepad_Cursor.activeSelf);
        Assert.Equal("Tutorial_btn", input.UnderCursorBtn.name);
        // Axis_7 at -1 moves one item, from Tutorial_btn to Settings_btn.
        Pad("Axis_7", -1f);
        Assert.Equal("Settings_btn", input.UnderCursorBtn.name);
        Act("key JoystickButton2");
        Assert.True(H_Settings.singletone.SettingsWindow.activeSelf);
        // Axis_6 moves sideways, onto the InvZoom toggle, which the next X press flips.
        Pad("Axis_6", 1f);
        Assert.Equal("InvZoom", input.UnderCursorTog.name);
        Act("key JoystickButton2");
        Assert.True(SavesManager.Instance.Settings.invertedZoom);
        for (int i = 0; i < 4; i++) Pad("Axis_7", 1f);
        Assert.Equal("UIsize", input.UnderCursorSli.name);
        // On a slider, X and JoystickButton1 move the value in opposite directions: -311 after X,
        // then -150 after the other button, and the window stays open.
        Act("key JoystickButton2");
        Assert.Equal(-311, SavesManager.Instance.Settings.UISize);
        Act("key JoystickButton1");
        Assert.Equal(-150, SavesManager.Instance.Settings.UISize);
        Assert.True(H_Settings.singletone.SettingsWindow.activeSelf);
    }
}
