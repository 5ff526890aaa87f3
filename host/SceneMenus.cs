// The menus' part of the scene: the main menu's settings button, the settings screen with its widgets wired to
// H_Settings's setters (and the controls page to H_Settings.ListenKey / H_input.Gamepad_ListenSet), the mobile settings
// window, the message box, the toasts, the speed button, the Escape/Enter keys and the gamepad cursor's list.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class MainScene
    {
        /// <summary>
        /// Hands the whole scene table, keyed by object name, to MenusScene, which does all the
        /// menu wiring in one pass.
        /// </summary>
        static partial void SetupMenus(Dictionary<string, GameObject> scene)
        {
            MenusScene.Setup(scene);
        }

        /// <summary>
        /// Nested so that its helpers share MainScene's Kid, MenuButton, GetField, SetField and
        /// AddObject without exposing them outside the class.
        /// </summary>
        static class MenusScene
        {
            /// <summary>
            /// Order matters here: SetupSettings builds the toggles and buttons under the settings
            /// window before GetComponentsInChildren collects them for the gamepad list, so moving
            /// that call below the collection would leave those widgets out of LinkMenu.
            /// </summary>
            public static void Setup(Dictionary<string, GameObject> scene)
            {
                // Each lookup uses the dictionary indexer, so a missing scene key throws
                // KeyNotFoundException rather than returning null.
                H_Menu menu = scene["H_Menu"].GetComponent<H_Menu>();
                H_Settings settings = scene["H_Settings"].GetComponent<H_Settings>();
                H_input input = scene["H_core"].GetComponent<H_input>();
                NEW_UI_aditional ui = scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>();
                // Captured by the settings button's lambda and by the widget layout below, so both
                // act on the same window object.
                GameObject window = settings.SettingsWindow;

                // the main menu: a settings button, the labels in the player's language, the buttons one under another
                MenuButton(menu.Menu, Kid(menu.Menu, "Settings_btn"), "Settings", () =>
                {
                    // The window is made active before OnSettingsOpenned and ShowControlls run, in
                    // that order, on every click.
                    window.SetActive(true);
                    settings.OnSettingsOpenned();
                    settings.ShowControlls();
                });
                // Find returns null when no child has that name, so Settings_btn must already be
                // under menu.Menu by the time this array is built.
                GameObject[] menuButtons = { menu.Play_btn, menu.Resume_btn, menu.Menu.transform.Find("Tutorial_btn").gameObject,
                    menu.Menu.transform.Find("Settings_btn").gameObject, menu.exitButton };
                // Index-matched to menuButtons: the button at i gets the localisation key at i.
                string[] menuKeys = { "play", "resume", "tutorial", "settings", "exit" };
                for (int i = 0; i < menuButtons.Length; i++)
                {
                    // Stacks the buttons 100 units apart from y = 200 down, so play sits at 200,
                    // resume at 100, tutorial at 0, settings at -100 and exit at -200.
                    menuButtons[i].transform.localPosition = new Vector3(0f, 200f - 100f * i, 0f);
                    // Each button needs a child named Text, or Find returns null and AddComponent
                    // throws.
                    menuButtons[i].transform.Find("Text").gameObject.AddComponent<H_locaHolder>().LocaLink = menuKeys[i];
                }
                ui.PauseBt.transform.Find("Text").gameObject.AddComponent<H_locaHolder>().LocaLink = "menu";

                // the captain's name, asked for on a new profile before the menu
                H_profile profile = scene["H_profile"].GetComponent<H_profile>();
                Kid(menu.Profile, "Title").AddComponent<Text>().gameObject.AddComponent<H_locaHolder>().LocaLink = "captain_name";
                // Passing false keeps the name field's local position and size instead of its
                // world placement when it moves under the profile panel.
                profile.PlayerName.transform.SetParent(menu.Profile.transform, false);
                // The label starts empty because the H_locaHolder added next supplies its text by
                // key.
                Text ok = ButtonIn(menu.Profile, "Ok_btn", "", profile.ConfirmName);
                ok.gameObject.AddComponent<H_locaHolder>().LocaLink = "ok";
                // The Enter_key goes on the button itself, the label's parent, not on the label.
                ok.transform.parent.gameObject.AddComponent<Enter_key>();
                menu.Profile.SetActive(false);
                menu.UserMainUI = ui.gameObject;

                // the settings screen
                SetupSettings(settings, input, window);

                // the speed button: twice as fast, and back
                ButtonSpeedUpDown speed = scene["ButtonSpeedUpDown"].GetComponent<ButtonSpeedUpDown>();
                // The listener always passes 2f, so any return to normal speed depends on what
                // SetSlowMo_nonstatc does with a repeated call.
                speed.gameObject.AddComponent<Button>().onClick.AddListener(() => speed.SetSlowMo_nonstatc(2f));

                SetupMobileSettings(scene, scene["Settings_mobile"].GetComponent<Settings_mobile>());
                // SetupMessage returns the same component it receives, so message.MsgWin and
                // message.Btns are available for the key bindings below.
                H_Message message = SetupMessage(scene["H_Message"].GetComponent<H_Message>());
                SetupNotify(scene["H_Notify"].GetComponent<H_Notify>());

                // Escape calls the menu in the game (not over the menu or a message); Enter and Escape answer a message
                ui.PauseBt.AddComponent<Escape_key>().CheckItOver = new[] { menu.Menu, message.MsgWin };
                // Btns needs at least two entries: the first answers Enter and the second answers
                // Escape.
                message.Btns[0].gameObject.AddComponent<Enter_key>();
                message.Btns[1].gameObject.AddComponent<Escape_key>();

                // the gamepad cursor goes over the menu and the settings screen (right of it, in columns) while the menu is shown
                Selectable[] widgets = window.GetComponentsInChildren<Selectable>(true);
                for (int i = 0; i < widgets.Length; i++)
                    widgets[i].transform.position = new Vector3(300f + 200f * (i / 20), 380f - 40f * (i % 20), 0f);
                // Overwrites the first slot only, so Panels must already have at least one
                // element.
                scene["H_core"].GetComponent<GamepadAddon>().Panels[0] = menu.Menu;
                // The menu buttons come first and the settings widgets after them, so the cursor
                // list follows that order.
                input.LinkMenu = menuButtons.Select(b => b.transform).Concat(widgets.Select(w => w.transform)).ToArray();
            }

            static void SetupSettings(H_Settings settings, H_input input, GameObject window)
            {
                // Three names, one for each of the three water toggles made next.
                settings.oceanPresetNames = new[] { "Low", "Medium", "High" };
                SetField(settings, "WaterQ", Toggles(window, "WaterQ", 3));
                // Creates Lang0 and Lang1; their labels are set directly and are not localised.
                settings.Lang = Toggles(window, "Lang", 2);
                Label(settings.Lang[0].gameObject, "English");
                Label(settings.Lang[1].gameObject, "Русский");
                // Only the first eight resolution toggles share a group; Resol[8] stays outside it
                // and gets its own listener below.
                foreach (var group in new[] { settings.Lang, GetField<Toggle[]>(settings, "WaterQ"), GetField<Toggle[]>(settings, "Difficult"), settings.AA, settings.Resol.Take(8).ToArray() })
                {
                    // The group object is named after the first toggle plus Group, for example
                    // Lang0Group, so each group in the list needs at least one toggle.
                    ToggleGroup toggleGroup = Kid(window, group[0].name + "Group").AddComponent<ToggleGroup>();
                    toggleGroup.allowSwitchOff = true; // none on until the screen shows the settings
                    foreach (Toggle t in group) t.group = toggleGroup;
                }

                // slider ranges (SaveDataSettings), set before the calls are wired
                GetField<Slider>(settings, "Cam").maxValue = 1f;
                GetField<Slider>(settings, "CamCinemat").maxValue = 100f;
                GetField<Slider>(settings, "EyeDst").minValue = 0.005f;
                GetField<Slider>(settings, "EyeDst").maxValue = 0.03f;
                GetField<Slider>(settings, "AddDepth").maxValue = 0.9f;
                Slider uiSize = GetField<Slider>(settings, "UIsize");
                // With wholeNumbers on, the UI size slider moves in whole steps from -1300 to
                // -150.
                uiSize.minValue = -1300f;
                uiSize.maxValue = -150f;
                uiSize.wholeNumbers = true;

                OnValue(settings, "Snd", settings.SetGlobalVolumeGame);
                OnValue(settings, "Mus", settings.SetGlobalVolumeMusic);
                OnValue(settings, "Cam", settings.SetCamSens);
                OnValue(settings, "CamCinemat", settings.SetCamCinemat);
                OnValue(settings, "MapSpd", settings.SetMapSpeed);
                OnValue(settings, "EyeDst", settings.OnEyeDistanceChanged);
                OnValue(settings, "AddDepth", settings.OnAddDepthChanged);
                // The slider value is dropped; OnUIsizeChanged is called with no argument.
                uiSize.onValueChanged.AddListener(v => settings.OnUIsizeChanged());
                OnToggle(settings, "TV3D_render", v => settings.SetTV3D_render());
                OnToggle(settings, "Wheel", settings.SetWheel);
                // the steering wheel in the game is hidden as a new player's settings leave it; the saved setting shows it
                GetField<GameObject>(settings, "WheelInGame").SetActive(false);
                OnToggle(settings, "InvX", settings.SetInvX);
                OnToggle(settings, "InvY", settings.SetInvY);
                OnToggle(settings, "InvZoom", settings.SetInvZoom);
                OnToggle(settings, "Autoshoot", settings.SetAutoshoot);
                OnToggle(settings, "ClickToSwim", settings.SetMouseSwim);
                OnToggle(settings, "CamFallow", settings.SetCamFallow);
                OnToggle(settings, "TouchCntrl", settings.SetTouchControl);
                OnToggle(settings, "LockCursorInWindow", settings.SetLockCursor);
                OnToggle(settings, "Lighting", settings.SetLightnings);
                OnToggle(settings, "ShadowsLanding", settings.SetShadowsOnLand);
                // Index-matched to the difficulty toggles: the middle toggle passes 1f, the first
                // 0.6f and the last 1.4f.
                float[] difficulty = { 0.6f, 1f, 1.4f };
                // The anti-aliasing toggle at index 2 passes 4, at index 1 passes 2, and at index
                // 0 passes 0.
                int[] antiAliasing = { 0, 2, 4 };
                Toggle[] water = GetField<Toggle[]>(settings, "WaterQ");
                Toggle[] difficult = GetField<Toggle[]>(settings, "Difficult");
                // The count is fixed at three, so WaterQ, Difficult and AA each need at least
                // three toggles or indexing throws.
                for (int i = 0; i < 3; i++)
                {
                    // Copied because a C# for loop reuses one variable; without the copy every
                    // lambda would see its final value, 3, and index past the arrays.
                    int n = i;
                    // Inside a toggle group, a change turns the old toggle off and the new one on,
                    // so the if (on) check makes only the newly chosen toggle call the setter.
                    water[i].onValueChanged.AddListener(on => { if (on) settings.SetWaterQ(n); });
                    difficult[i].onValueChanged.AddListener(on => { if (on) settings.SetDifficulty(difficulty[n]); });
                    settings.AA[i].onValueChanged.AddListener(on => { if (on) settings.SetAA(antiAliasing[n]); });
                }
                for (int i = 0; i < settings.Lang.Length; i++)
                {
                    int n = i;
                    settings.Lang[i].onValueChanged.AddListener(on => { if (on) settings.SetLanguage(n); });
                }
                // Wires only indexes 0 to 7, the grouped resolutions, so Resol needs at least nine
                // entries for the line after this loop.
                for (int i = 0; i < 8; i++)
                {
                    int n = i;
                    settings.Resol[i].onValueChanged.AddListener(on => { if (on) settings.SetResolution(n); });
                }
                // Without an if (on) check, this toggle calls SetResolution(8) both when it is
                // switched on and when it is switched off.
                settings.Resol[8].onValueChanged.AddListener(on => settings.SetResolution(8));
                ButtonIn(window, "SoundTest_btn", "Sound test", settings.PlaySoundTest);
                // The reset object arrives without a Button, so one is added before the listener.
                settings.ResetSaves_btn.AddComponent<Button>().onClick.AddListener(settings.ResetSaves);
                Label(settings.ResetSaves_btn, "Reset progress");

                // the controls page: a button per key and per gamepad button, the gamepad presets and switch
                GameObject controls = Kid(window, "Controls");
                // Replaces KeyTitle with 44 labels, one for each key button made below.
                settings.KeyTitle = new Text[44];
                for (int i = 0; i < settings.KeyTitle.Length; i++)
                {
                    int n = i;
                    // Each key button has an empty label, and its click passes its own index to
                    // ListenKey.
                    settings.KeyTitle[i] = ButtonIn(controls, "Key" + i, "", () => settings.ListenKey(n));
                }
                // Twenty-four gamepad labels, each tied to Gamepad_ListenSet with its own index.
                input.Gamepad_Title = new Text[24];
                for (int i = 0; i < input.Gamepad_Title.Length; i++)
                {
                    int n = i;
                    input.Gamepad_Title[i] = ButtonIn(controls, "Pad" + i, "", () => input.Gamepad_ListenSet(n));
                }
                ButtonIn(controls, "PresetXbox", "Xbox", input.Gamepad_PresetXbox);
                ButtonIn(controls, "PresetPS", "PS", input.Gamepad_PresetPS);
                ButtonIn(controls, "PresetPS4", "PS4", input.Gamepad_PresetPS4);
                input.UseGamepad.transform.SetParent(controls.transform, false);
                // The toggle's new state is dropped; GamepadEnaTogg is called on every change.
                input.UseGamepad.onValueChanged.AddListener(on => input.GamepadEnaTogg());

                // the window's close button (shut while a gamepad button is being listened for) saves the settings
                GameObject close = input.Gamepad_Close.gameObject;
                close.name = "Close_btn";
                close.transform.SetParent(window.transform, false);
                // CloseSettings runs before the window is hidden.
                input.Gamepad_Close.onClick.AddListener(() =>
                {
                    settings.CloseSettings();
                    window.SetActive(false);
                });
                Kid(close, "Text").AddComponent<Text>().gameObject.AddComponent<H_locaHolder>().LocaLink = "close";
            }

            static void SetupMobileSettings(Dictionary<string, GameObject> scene, Settings_mobile mobile)
            {
                // Widgets are moved into windowBody so they show and hide with it when Shut or
                // Open act on the body.
                GameObject body = GetField<GameObject>(mobile, "windowBody");
                // ToList takes a snapshot first, because SetParent changes the transform's
                // children while they would otherwise be enumerated.
                foreach (Transform widget in mobile.transform.Cast<Transform>().ToList())
                    if (widget.gameObject != body && widget.gameObject != GetField<GameObject>(mobile, "backScreenShield"))
                        widget.SetParent(body.transform, false);
                Shut(mobile);
                foreach (Dropdown dropdown in new[] { mobile.Language, mobile.Resolution, mobile.WaterQ, mobile.Difficulty })
                {
                    // Each dropdown gets a Label child with a Text as its caption, and
                    // RefreshShownValue then writes the current option into it.
                    dropdown.captionText = Kid(dropdown.gameObject, "Label").AddComponent<Text>();
                    dropdown.RefreshShownValue();
                }
                // The chosen index is dropped; each setter is called with no argument.
                mobile.Language.onValueChanged.AddListener(v => mobile.SetLanguage());
                mobile.Difficulty.onValueChanged.AddListener(v => mobile.SetDifficulty());
                mobile.Resolution.onValueChanged.AddListener(v => mobile.SetResolution());
                // a person picks a resolution from the list: its item's pointer-down marks the choice as the player's
                EventTrigger.Entry pick = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
                pick.callback.AddListener(e => mobile.ResolutionItemOnPointerDown());
                mobile.Resolution.gameObject.AddComponent<EventTrigger>().triggers.Add(pick);
                // Unity makes a toggle on: opening the window on a saved sound leaves it as it is
                mobile.MusToggle.isOn = mobile.SndToggle.isOn = true;
                mobile.MusToggle.onValueChanged.AddListener(mobile.OnMusicChanged);
                mobile.SndToggle.onValueChanged.AddListener(mobile.OnSoundChanged);
                // the game's controls, joined to the settings' own setters as the PC window's are
                H_Settings settings = scene["H_Settings"].GetComponent<H_Settings>();
                // Same upper limit as the PC window's CamCinemat slider.
                mobile.CamCinemat.maxValue = 100f;
                mobile.Wheel.onValueChanged.AddListener(settings.SetWheel);
                mobile.Autoshoot.onValueChanged.AddListener(settings.SetAutoshoot);
                mobile.ClickToSwim.onValueChanged.AddListener(settings.SetMouseSwim);
                mobile.CamFallow.onValueChanged.AddListener(settings.SetCamFallow);
                mobile.CamSens.onValueChanged.AddListener(settings.SetCamSens);
                mobile.CamCinemat.onValueChanged.AddListener(settings.SetCamCinemat);
                // The dropdown's selected index goes straight to SetWaterQ, the same index the PC
                // water toggles pass.
                mobile.WaterQ.onValueChanged.AddListener(settings.SetWaterQ);
                mobile.Close_btn.AddComponent<Button>().onClick.AddListener(mobile.Close);
                Label(mobile.Close_btn, "Close");

                H_Achieves achieves = scene["H_Achieves"].GetComponent<H_Achieves>();
                Shut(achieves);
                GameObject achievesBody = GetField<GameObject>(achieves, "windowBody");
                // One Text per Achievement name, named after it; Enum.GetNames orders the names by
                // their underlying value, so progressTexts follows that order.
                SetField(achieves, "progressTexts", Enum.GetNames(typeof(Achievement)).Select(a => Kid(achievesBody, a).AddComponent<Text>()).ToArray());
                ButtonIn(achievesBody, "Close_btn", "Close", achieves.Close);
                // The achievements button arrives without a Button, so one is added before the
                // click is wired.
                GameObject achievesButton = GetField<GameObject>(mobile, "achievesButton");
                achievesButton.AddComponent<Button>().onClick.AddListener(mobile.onAchievementsButtonClicked);
                Label(achievesButton, "Achievements");

                // A BaseWindow obtained through AddObject under the name Credits; it is shut at
                // once, like the other windows.
                BaseWindow credits = AddObject(scene, "Credits", typeof(BaseWindow)).GetComponent<BaseWindow>();
                Shut(credits);
                GameObject creditsBody = GetField<GameObject>(credits, "windowBody");
                Kid(creditsBody, "Text").AddComponent<Text>().text = "Pirates";
                ButtonIn(creditsBody, "Close_btn", "Close", credits.Close);
                // Gives Settings_mobile the credits window that its credits button opens.
                SetField(mobile, "creditsWindow", credits);
                ButtonIn(body, "Credits_btn", "Credits", mobile.OnCredirtsButtonClicked);
                ButtonIn(body, "Leaderboards_btn", "Leaderboards", mobile.OnLeaderboardsButtonClicked);

                // the menu's entry under the others opens the window over the menu; its first opening starts it
                // (Settings_mobile.OnStart: the saved choices and the resolutions H_Settings lists)
                H_Menu menu = scene["H_Menu"].GetComponent<H_Menu>();
                menu.SettingsMobile = mobile;
                // Captured by the click lambda, so OnStart runs only on the first opening and
                // later clicks skip it.
                bool started = false;
                MenuButton(menu.Menu, Kid(menu.Menu, "SettingsMobile_btn"), "More settings", () =>
                {
                    if (!started) mobile.OnStart();
                    started = true;
                    // The window is pushed on the GUIWindowsController stack before Open is
                    // called.
                    GUIWindowsController.Instance.Push(menu.SettingsMobile);
                    menu.SettingsMobile.Open();
                });
                // y = -300 keeps the 100-unit spacing, one step below the exit button at -200.
                menu.Menu.transform.Find("SettingsMobile_btn").localPosition = new Vector3(0f, -300f, 0f);
            }

            static H_Message SetupMessage(H_Message message)
            {
                // Again a snapshot, so reparenting parts into MsgWin does not disturb the loop.
                foreach (Transform part in message.transform.Cast<Transform>().ToList())
                    if (part.gameObject != message.MsgWin && part.gameObject != GetField<GameObject>(message, "backScreenShield"))
                        part.SetParent(message.MsgWin.transform, false);
                // Three actions for the buttons, index-matched, so Btns may hold at most three
                // entries or acts[i] throws.
                UnityEngine.Events.UnityAction[] acts = { message.Act_Btn_1, message.Act_Btn_2, message.Act_Btn_3 };
                for (int i = 0; i < message.Btns.Length; i++)
                {
                    // Each button gets a Text child for its caption.
                    Kid(message.Btns[i].gameObject, "Text").AddComponent<Text>();
                    message.Btns[i].onClick.AddListener(acts[i]);
                }
                // Gives the size fitter a fresh array with three entries.
                SetField(GetField<MobileLayoutGroupSizeFitter>(message, "mobSizeFitter"), "maxSizes", new Vector2[3]);
                message.MsgPopupPrefab.gameObject.AddComponent<Text>();
                return message;
            }

            // the toasts: nine slots, each an icon and its text at child 4
            static void SetupNotify(H_Notify notify)
            {
                // Both arrays hold nine slots and are filled together, so Notify[i] and
                // NotifyIcon[i] belong to the same toast.
                notify.Notify = new Image[9];
                notify.NotifyIcon = new Image[9];
                for (int i = 0; i < notify.Notify.Length; i++)
                {
                    notify.Notify[i] = Kid(notify.gameObject, "Notify" + i).AddComponent<Image>();
                    notify.NotifyIcon[i] = Kid(notify.Notify[i].gameObject, "Icon").AddComponent<Image>();
                    // Part1 to Part3 are made between Icon and Text, so the Text is created after
                    // four children.
                    for (int c = 1; c < 4; c++) Kid(notify.Notify[i].gameObject, "Part" + c);
                    Kid(notify.Notify[i].gameObject, "Text").AddComponent<Text>();
                }
            }

            // a window of the scene starts shut
            static void Shut(BaseWindow window)
            {
                // Both the body and its backScreenShield are hidden; a window type without either
                // field fails here.
                GetField<GameObject>(window, "windowBody").SetActive(false);
                GetField<GameObject>(window, "backScreenShield").SetActive(false);
            }

            static Toggle[] Toggles(GameObject parent, string name, int count)
            {
                // Names the toggles name + index, for example WaterQ0 to WaterQ2, each with a
                // RectTransform for UI layout; with count 0 the array is empty.
                return Enumerable.Range(0, count).Select(i => new GameObject(name + i, typeof(RectTransform), typeof(Toggle))).Select(go =>
                {
                    go.transform.SetParent(parent.transform, false);
                    return go.GetComponent<Toggle>();
                }).ToArray();
            }

            // a button in the parent with its label; returns the label
            static Text ButtonIn(GameObject parent, string name, string label, UnityEngine.Events.UnityAction onClick)
            {
                // The button is placed under the parent with local values kept, and it gets a Text
                // label through Label.
                GameObject button = new GameObject(name, typeof(RectTransform), typeof(Button));
                button.transform.SetParent(parent.transform, false);
                button.GetComponent<Button>().onClick.AddListener(onClick);
                return Label(button, label);
            }

            static Text Label(GameObject go, string text)
            {
                // The label lives in a child named Text, the same name the menu code looks for
                // with Find.
                Text label = Kid(go, "Text").AddComponent<Text>();
                label.text = text;
                return label;
            }

            static void OnValue(H_Settings settings, string slider, UnityEngine.Events.UnityAction<float> call)
            {
                // The slider is looked up by field name, so a misspelt name fails here when Setup
                // runs.
                GetField<Slider>(settings, slider).onValueChanged.AddListener(call);
            }

            static void OnToggle(H_Settings settings, string toggle, UnityEngine.Events.UnityAction<bool> call)
            {
                // Same as OnValue, but for a Toggle field whose listener takes the new on/off
                // state.
                GetField<Toggle>(settings, toggle).onValueChanged.AddListener(call);
            }
        }
    }
}
