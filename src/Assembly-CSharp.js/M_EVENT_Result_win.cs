/*
 * Drives one modal message window that shows event text, tutorial pages and item rewards, and
 * turns its Accept and Decline clicks into answers on the event that opened it. Event scripts open
 * it through SHOW_TEXT_WIN. That method reads the current command of Events.ShowText_Event, scans
 * the next commands for a journal note and for a run of item-amount changes, and fills the reward
 * slots from them. Each show path rewires the button listeners, records whether the config panel's
 * back button was visible and then hides it; each close path restores it. The default Accept marks
 * the event as answered forward, stamps a journal date when asked and saves the game. Decline
 * rewinds the event and reopens the quest window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class M_Event_ResultWin : MonoBehaviour
{
    public static Tovar[] ChooseTov = new Tovar[5];
    public static int[] ChooseCOUNT = new int[5];
    /// <summary>
    /// Set true only while a choice-type text window waits for a reward to be picked; Accept is
    /// disabled during that state.
    /// </summary>
    public static bool RequireChoose = false;
    /// <summary>
    /// True when the shown command marks the listed items as still to be received, which switches
    /// the reward heading to the future-tense labels in SetupRewardsButtons.
    /// </summary>
    public static bool WillReciveGlobal = false;
    /// <summary>
    /// Assigned in Start; OnAcceptButtonSame hides the window through it, so Start must have run
    /// before any accept.
    /// </summary>
    public static M_Event_ResultWin singletone;
    public GameObject MySelf;
    public Button[] Choose;
    [SerializeField]
    [Header("Кнопки с наградами")]
    private RewardInMessageBox[] rewards;
    /// <summary>
    /// Running sum of the scripted item amounts for the current window; its sign picks the gain or
    /// loss heading. ClearAllRewards resets it to 0.
    /// </summary>
    private int sumTovarCount;
    public Color Disab;
    public Button Accept;
    public Button Decline;
    [SerializeField]
    private Text acceptText;
    [SerializeField]
    private Text declineText;
    public Text EventTitle;
    [SerializeField]
    private GameObject imageAndTextPrefab;
    public Text mainText;
    public ScrollRect scroll;
    public Image closeWinText;
    public Text TrophyToChoose;
    private bool backActionInStack;
    [SerializeField]
    private RectTransform visibleAreaTransform;
    [SerializeField]
    private RectTransform contentTransform;
    [SerializeField]
    private GridLayoutGroup contentRewardLayoutGroup;

    [SerializeField]
    private Color mobileBgColor;
    [SerializeField]
    private Image bgImage;
    private const float VisibleAreaMaxHeight = 547f;
    /// <summary>
    /// Rows instantiated by ShowTutorialTextWindowMobile for its extra texts;
    /// ClearAdditionalTextFields destroys them on accept and sets this back to null.
    /// </summary>
    private GameObject[] tutorialTextFields;
    /// <summary>
    /// -1 means nothing is picked yet in choice mode; the other show paths set 0, so the first slot
    /// counts as chosen.
    /// </summary>
    public int SelectedTrophy = -1;
    /// <summary>
    /// Visibility of the back button captured as the window opens, after a show path may have
    /// switched it on for towns; every close path restores it from here.
    /// </summary>
    private bool BackWasVisible;
    /// <summary>
    /// Handed to QWEST_window.singletone in Start; DeclineBtnAct reopens the quest window through
    /// that static.
    /// </summary>
    public QWEST_window callit;
    private bool closeWin;
    /// <summary>
    /// The setter also hides the text object when the new value is null or empty, so an empty
    /// window keeps no blank text block; writing mainText.text directly skips that.
    /// </summary>
    public string MainTextValue
    {
        get
        {
            return this.mainText.text;
        }
        set
        {
            this.mainText.text = value;
            this.mainText.gameObject.SetActive(!string.IsNullOrEmpty(this.MainTextValue));
        }
    }

    public System.Action OnAcceptAction { get; set; }

    /// <summary>
    /// Loads a clip from Resources under "Speech/" plus the given key and plays it only if one
    /// exists, so keys without a recording stay silent.
    /// </summary>
    public void Play_speech(string LocaName)
    {
        AudioClip clip = Resources.Load("Speech/" + LocaName) as AudioClip;
        if (clip != null)
        {
            H_Sound_Music.PlayClipAt(clip, Vector3.zero, 1f, 100f, 100f);
        }
    }

    /// <summary>
    /// Shows a plain town-visit text window with only an Accept button and no rewards. Clearing
    /// Events.ShowText_Event means Accept later takes the branch in OnAcceptButtonSame that only
    /// hides the window and saves, touching no event. The text key also names the speech clip.
    /// </summary>
    public void SYS_RUN_WIN_as_townVisit(string title, string _mainText, float offsetX = 0f)
    {
        this.SetWindowOffset(offsetX);
        Accept.transform.localPosition = new Vector3(0f, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);

        this.ValidateAcceptBtnListeners();
        Events.ShowText_Event = null;
        foreach (RewardInMessageBox box in this.rewards)
        {
            box.DisableReward();
        }
        this.TrophyToChoose.text = string.Empty;
        this.Play_speech(_mainText);
        this.EventTitle.text = H_Localization.GetTextLang(title, string.Empty);
        // '#' in localized strings marks a line break.
        this.MainTextValue = H_Localization.GetTextLang(_mainText, string.Empty).Replace('#', '\n');
        NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);

        this.Accept.gameObject.SetActive(true);
        this.Decline.gameObject.SetActive(false);
        this.Accept.interactable = true;
        // Captured before hiding the button so the accept path can put it back as it was.
        BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
        ConfigPanel.Singleton.BackBtn.SetActive(false);
        this.CheckButtonsMobile();
        SetupContentMobile(false);

        ScrollUp();
    }

    /// <summary>
    /// Shows a tutorial page: main text, optional rows (one per extra text, each with an optional
    /// image) and optional rewards built from parallel type and count arrays. The callback runs on
    /// Accept before the normal forward accept action, because it is added to the listener list
    /// first.
    /// </summary>
    public void ShowTutorialTextWindowMobile(string text, string[] extraTexts = null, 
        Sprite[] extraImages = null, string tutorType = "", 
        string title = "t_title", System.Action callback = null, 
        int[] tovarTypes = null, int[] tovarCount = null)
    {
        // Analytics gets the main text key. When that is empty it gets the extra keys, each
        // followed by ';', so ["a","b"] sends "a;b;".
        if (!string.IsNullOrEmpty(text))
            Analytics.singletone.EventTutorial(text);
        else if (extraTexts != null)
        {
            string include=string.Empty;
            for (int i = 0; i < extraTexts.Length; i++)
            {
                include += extraTexts[i] + ";";
            }
            Analytics.singletone.EventTutorial(include);
        }

        Accept.gameObject.SetActive(true);
        Decline.gameObject.SetActive(false);
        Accept.transform.localPosition = new Vector3(0f, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
        this.SetWindowOffset(0f);

        System.Action useCallback = callback;

        this.ValidateAcceptBtnListeners(true, useCallback);

        this.EventTitle.text = H_Localization.GetTextLang(title, string.Empty);
        // An empty key gives empty main text, which the MainTextValue setter then hides.
        this.MainTextValue = text.Equals(string.Empty) ? string.Empty : H_Localization.GetTextLang(text, string.Empty);

        int length = extraTexts == null ? 0 : extraTexts.Length;

        this.tutorialTextFields = new GameObject[length];
        for (int i = 0; i < length; i++)
        {
            this.tutorialTextFields[i] = Instantiate(this.imageAndTextPrefab);
            this.tutorialTextFields[i].transform.SetParent(this.contentTransform, false);
            // The prefab's first child holds the image and its second child holds the text.
            Transform imageTransform = this.tutorialTextFields[i].transform.GetChild(0);
            Transform textTransform = this.tutorialTextFields[i].transform.GetChild(1);
            
            // The image starts hidden and is shown only when a non-null sprite is given at the
            // same index.
            imageTransform.GetComponent<Image>().gameObject.SetActive(false);
            string val = H_Localization.GetTextLang(extraTexts[i], string.Empty).Replace('#', '\n');
            // Curly braces mark highlighted words: '{' opens a color tag and '}' closes it, so a
            // braced word ends up inside a colored rich-text span.
            val = val.Replace("{", "<color=#FF4400>");
            val = val.Replace("}", "</color>");
            textTransform.GetComponent<Text>().text = val;

            // extraImages is indexed in step with extraTexts, so when given it must be at least as
            // long.
            if (extraImages != null)
            {
                if (extraImages[i] == null)
                {
                    imageTransform.GetComponent<Image>().gameObject.SetActive(false);
                }
                else
                {
                    // The tutorial type only changes sizing: fixed image sizes for "teampos" and
                    // "qmarker", a taller row for the three listed screen types, and nothing for
                    // any other value.
                    switch (tutorType)
                    {
                        case "teampos":
                            imageTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(265f, 300f);
                            break;
                        case "upgrade":
                        case "market":
                        case "battleevent":
                            this.tutorialTextFields[i].GetComponent<LayoutElement>().preferredHeight = 250f;
                            break;
                        case "qmarker":
                            imageTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);
                            break;
                    }

                    imageTransform.GetComponent<Image>().sprite = extraImages[i];
                    imageTransform.GetComponent<Image>().gameObject.SetActive(true);
                }
            }

            // With no image, the text rect is stretched over the whole row and centered, taking
            // the space the image would use.
            if (!imageTransform.GetComponent<Image>().gameObject.activeSelf)
            {
                textTransform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                textTransform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                textTransform.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            }
        }

        // Applies the same brace-to-color conversion to the main text, after localization, so the
        // localized strings themselves carry the braces.
        string newMainText = this.mainText.text.Replace("{", "<color=#FF4400FF>");
        newMainText = newMainText.Replace("}", "</color>");
        this.MainTextValue = newMainText;


        this.TrophyToChoose.gameObject.SetActive(false);
        ClearAllRewards();
        // Tutorial rewards are shown as already gained, never as future gains.
        WillReciveGlobal = false;
        if (tovarTypes != null)
        {
            // Copies the arrays; tovarCount must be non-null and line up index by index with
            // tovarTypes.
            this.tovarIndexes = new List<int>(tovarTypes);
            this.tovarCounts = new List<int>(tovarCount);
            foreach (int val in this.tovarCounts)
            {
                // Counts {50, -20} sum to 30, so the heading later reads as a gain.
                this.sumTovarCount += val;
            }
            SetupRewardsButtons();
        }
        // The button is switched on here and hidden again below, so the only effect is that
        // BackWasVisible becomes true and closing leaves the button visible.
        if (!NewGlobalMap.MapShowed && Events.InTown && PirateAnimation.singletone != null)
        {
            ConfigPanel.Singleton.BackBtn.SetActive(true);
        }
        NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);
        if (!NewGlobalMap.MapShowed)
        {
            // A time scale of 0 freezes gameplay behind the window when the global map isn't open;
            // OnAcceptButtonClick raises it back to 1.
            H_Core.SetSlowMo(0f);
        }
        this.SelectedTrophy = 0;
        M_Event_ResultWin.RequireChoose = false;
        this.Accept.interactable = true;
        NewControlling.singletone.ExitMouseLook();

        this.BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
        ConfigPanel.Singleton.BackBtn.SetActive(false);
        this.CheckButtonsMobile();
        SetupContentMobile(true);

        ScrollUp();
    }


    /// <summary>
    /// Gives the reward window its own Canvas, sorted above its parent with order 2, and a
    /// GraphicRaycaster so its buttons receive clicks on that canvas. Each component is added only
    /// if missing, so repeated calls don't stack them.
    /// </summary>
    private void AddCanvasAndRaycastToWindow()
    {
        if (NEW_UI_aditional.singletne.UI_evnt_revard.GetComponent<Canvas>() == null)
        {
            Canvas rewardWindowCanvas = NEW_UI_aditional.singletne.UI_evnt_revard.AddComponent<Canvas>();
            rewardWindowCanvas.overrideSorting = true;
            rewardWindowCanvas.sortingOrder = 2;
        }
        
        if (NEW_UI_aditional.singletne.UI_evnt_revard.GetComponent<GraphicRaycaster>() == null)
        {
            NEW_UI_aditional.singletne.UI_evnt_revard.AddComponent<GraphicRaycaster>();
        }
    }

    /// <summary>
    /// Simpler tutorial window with a fixed title key, main text only and no extra rows. The reward
    /// slots are first disabled, then each gets SetStatusToActive.
    /// </summary>
    public void ShowTutorialTextWindow(string text)
    {
        this.Decline.gameObject.SetActive(false);
        this.Accept.transform.localPosition = new Vector3(0f, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
        this.SetWindowOffset(0f);

        this.ValidateAcceptBtnListeners();

        this.EventTitle.text = H_Localization.GetTextLang("t_title", string.Empty);
        this.MainTextValue = H_Localization.GetTextLang(text, string.Empty).Replace('#', '\n');

        string newMainText = this.mainText.text.Replace("{", "<color=#FF4400FF>");
        newMainText = newMainText.Replace("}", "</color>");
        this.MainTextValue = newMainText;

        this.TrophyToChoose.gameObject.SetActive(false);
        foreach (RewardInMessageBox box in this.rewards)
        {
            box.DisableReward();
        }
        if (!NewGlobalMap.MapShowed && Events.InTown && PirateAnimation.singletone != null)
        {
            ConfigPanel.Singleton.BackBtn.SetActive(true);
        }
        NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);
        foreach (RewardInMessageBox box2 in this.rewards)
        {
            box2.SetStatusToActive();
        }
        if (!NewGlobalMap.MapShowed)
        {
            H_Core.SetSlowMo(0f);
        }
        this.SelectedTrophy = 0;
        M_Event_ResultWin.RequireChoose = false;
        this.Accept.interactable = true;
        NewControlling.singletone.ExitMouseLook();

        this.BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
        ConfigPanel.Singleton.BackBtn.SetActive(false);
    }

    /// <summary>
    /// Two-button variant in which each button runs a caller action and then closes the window. It
    /// builds the base window through SHOW_TEXT_WIN with decline allowed and listener setup
    /// skipped, then installs its own listeners. The title argument "  " has length 2 and fails
    /// SHOW_TEXT_WIN's length check, so the event's own name becomes the title.
    /// </summary>
    public void SHOW_TEXT_WIN_CHOICE(string OverrideTextBtnAccept, string OverrideTextBtnDecline, float offsetX = 0f, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "", bool moveForward = true, H_Core.H_delegate firstBtnAct = null, H_Core.H_delegate secondBtnAct = null)
    {
        this.SHOW_TEXT_WIN(offsetX, true, OverrideTextAccept, "  ", moveForward, false, true);

        if (firstBtnAct != null)
        {
            this.Accept.onClick.RemoveAllListeners();
            this.Accept.onClick.AddListener(() => {
                firstBtnAct();
            });
            // СloseWindow runs after the action; it restores the back button and drops
            // ShowText_Event without marking an answer or saving.
            this.Accept.onClick.AddListener(СloseWindow);
            Accept.interactable = true;
            this.acceptText.color = this.acceptColorTextEnabled;
        }
        else
        {
            Accept.interactable = false;
            this.acceptText.color = this.acceptColorTextDisabled;
        }
        this.acceptText.text = H_Localization.GetTextLang(OverrideTextBtnAccept, string.Empty);

        if (secondBtnAct != null)
        {
            this.Decline.onClick.RemoveAllListeners();
            this.Decline.onClick.AddListener(() =>
            {
                secondBtnAct();
            });
            this.Decline.onClick.AddListener(СloseWindow);
            Decline.interactable = true;
            this.declineText.color = this.acceptColorTextEnabled;
        }
        else
        {
            Decline.interactable = false;
            this.declineText.color = this.acceptColorTextDisabled;
        }
        this.declineText.text = H_Localization.GetTextLang(OverrideTextBtnDecline, string.Empty);

        // Both buttons use the accept background here; ValidateAcceptBtnListeners puts the decline
        // color back on the next default show.
        this.Decline.gameObject.GetComponent<Image>().color = this.acceptColorBack;
    }
    /// <summary>
    /// Main event text window. Requires Events.ShowText_Event to be set and Events.ShowText_EXE to
    /// point at the show-text command, whose first string parameter is the text key and whose first
    /// int parameter picks the mode. Outside free exploration it closes the config panels; in free
    /// exploration it frees the cursor unless the exit-to-ship prompt is up.
    /// </summary>
    public void SHOW_TEXT_WIN(float offsetX = 0f, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "", bool moveForward = true, bool validateBtns=true, bool isMultiChoiseWindow = false)
    {
        // Copied to an array once; all later reads in this method, and the amount rewrites in
        // SetRandomPiastresForLandingQuest, use this array.
        CMD[] eventSCR = Events.ShowText_Event.SCR.ToArray();
        string NAME = Events.ShowText_Event.NAME;
        Decline.interactable = true;
        Accept.interactable = true;
        if (!Explore.Singletone.FREE_EXPLORE)
        {
            ConfigPanel.Singleton.Call_BACK_All();
            ConfigPanel.Singleton.SelectorCONFIG.SetActive(false);
            ConfigPanel.Singleton.SelectorCONFIG.transform.position = ConfigPanel.Singleton.buttonsCONFIG[3].transform.position + new Vector3(1f, 1, 1);
        }
        else
        {
            if (!Explore.Singletone.ExitToShipFromFreeLanding.activeSelf)
            {
                H_input.Show_Cursor();
                Cursor.lockState = CursorLockMode.None;
            }
        }
        this.Accept.gameObject.SetActive(true);
        this.Decline.gameObject.SetActive(AllowDecline);

        if (validateBtns)
        {
            this.ValidateAcceptBtnListeners(moveForward);
        }
        if (AllowDecline)
        {
            // With Decline visible, Accept shifts to x 200 to make room; alone it sits centered at
            // 0.
            Accept.transform.localPosition = new Vector3(200f, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
        }
        else
        {
            Accept.transform.localPosition = new Vector3(0f, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
        }
        this.SetWindowOffset(offsetX);

        string travel_text = string.Empty;
        bool find = false;
        // Looks ahead at most seven commands, EXE+1 through EXE+7, for the next journal action. A
        // note command supplies extra text to append, while a window or remove-note command ends
        // the search with none. For EXE 3 this checks commands 4 to 10.
        for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++)
        {
            if (i > Events.ShowText_EXE + 7)
            {
                break;
            }
            switch (eventSCR[i].type)
            {
                case CommandTypes.ShowWindow:
                case CommandTypes.RemoveAnyNoteFromJournal:
                    travel_text = string.Empty;
                    find = true;
                    break;
                case CommandTypes.MakeNoteInJournal:
                    travel_text = eventSCR[i].param_str[0];
                    find = true;
                    break;
            }
            if (find)
            {
                break;
            }
        }

        // Overrides count only when longer than two characters, so empty or near-empty strings
        // fall back to the event's name and the command's text key.
        if (OverrideTextTitle.Length > 2)
        {
            this.EventTitle.text = H_Localization.GetTextLang(OverrideTextTitle, string.Empty);
        }
        else
        {
            this.EventTitle.text = H_Localization.GetTextLang(NAME, string.Empty);
        }

        if (OverrideTextAccept.Length > 2)
        {
            this.MainTextValue = H_Localization.GetTextLang(OverrideTextAccept, string.Empty).Replace('#', '\n');
        }
        else
        {
            this.mainText.text = H_Localization.GetTextLang(eventSCR[Events.ShowText_EXE].param_str[0], string.Empty).Replace('#', '\n');
        }

        const string ColorString = "EAEAECFF";
        if (travel_text.Length > 1)
        {
            // The journal note is appended after a blank line in a fixed color; its own braces are
            // stripped so the highlight pass below leaves it alone.
            this.MainTextValue += string.Format("\n\n<color=#{0}>", ColorString) + H_Localization.GetTextLang(travel_text, string.Empty).Replace('#', '\n').Replace("{", string.Empty).Replace("}", string.Empty) + "</color>";
        }

        string newMainText = this.mainText.text.Replace("{", "<color=#FF4400FF>");
        newMainText = newMainText.Replace("}", "</color>");
        this.MainTextValue = newMainText;

        bool RecieveReward = false;
        bool CHOISE_X = false;

        // Mode 1 means the listed items are still to be received, and mode 2 means the player must
        // pick one reward before Accept works. Any other value, or no parameter, gives a plain
        // window.
        if (eventSCR[Events.ShowText_EXE].param_int.Count >= 1) //Параметры для переменных. Сброс резкльтата, а ти ещий доп режим - выбор
        {
            if (eventSCR[Events.ShowText_EXE].param_int[0] == 1)
            {
                RecieveReward = true;
            }
            if (eventSCR[Events.ShowText_EXE].param_int[0] == 2)
            {
                CHOISE_X = true;
            }
        }
        M_Event_ResultWin.WillReciveGlobal = RecieveReward;
        // The order matters: clear the lists and sum, rewrite the random amounts in the command
        // array, collect indexes and counts from that same array, then build the slots.
        ClearAllRewards();
        SetRandomPiastresForLandingQuest(eventSCR);
        GetAllRewardIndexesFromEvents(eventSCR);

        SetupRewardsButtons();
        if (!NewGlobalMap.MapShowed && Events.InTown && PirateAnimation.singletone != null)
        {
            ConfigPanel.Singleton.BackBtn.SetActive(true);
        }
        NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);
        foreach (RewardInMessageBox box in this.rewards)
        {
            box.SetStatusToActive();
        }
        // In choice mode nothing is preselected and Accept stays disabled; nothing in this class
        // turns it back on. Modes 1 and 2 come from one value, so the else branch always runs when
        // CHOISE_X is set.
        if (!CHOISE_X)
        {
            this.SelectedTrophy = 0;
            M_Event_ResultWin.RequireChoose = false;
            this.Accept.interactable = true;
        }
        else if (!RecieveReward)
        {
            this.SelectedTrophy = -1;
            M_Event_ResultWin.RequireChoose = true;
            this.Accept.interactable = false;
        }
        if (!Explore.Singletone.FREE_EXPLORE)
        {
            NewControlling.singletone.ExitMouseLook();
        }

        this.BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
        ConfigPanel.Singleton.BackBtn.SetActive(false);
        this.CheckButtonsMobile();
        SetupContentMobile(false);

        ScrollUp();
    }

    /// <summary>
    /// Walks the contiguous run of item-amount commands right after the show-text command and stops
    /// at the first command of another type. Each amount is added to sumTovarCount before any
    /// rewrite, so the heading sign follows the scripted value. An entry with item index -200 gets
    /// its amount replaced by a base that depends on the current explore level, or 700 for levels
    /// not listed.
    /// </summary>
    private void SetRandomPiastresForLandingQuest(CMD[] eventSCR)
    {
        for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++)
        {
            if (eventSCR[i].type == CommandTypes.ChangeItemAmount)
            {
                int index = eventSCR[i].param_int[0];
                this.sumTovarCount += eventSCR[i].param_int[1];
                if (index == -200)
                {
                    switch ((ExploreLevelName)((int)Explore.Level_Type))
                    {
                        case ExploreLevelName.TheSealOfDeath:
                            eventSCR[i].param_int[1] = 1000;
                            break;

                        case ExploreLevelName.ThePirateCamp:
                            eventSCR[i].param_int[1] = 600;
                            break;

                        case ExploreLevelName.TheFieryPaths:
                            eventSCR[i].param_int[1] = 1200;
                            break;

                        case ExploreLevelName.TheValleyOfDeath:
                            eventSCR[i].param_int[1] = 500;
                            break;

                        case ExploreLevelName.SwordsAndPincers:
                            eventSCR[i].param_int[1] = 600;
                            break;

                        case ExploreLevelName.TheForsakenTown:
                            eventSCR[i].param_int[1] = 800;
                            break;

                        case ExploreLevelName.TheBesiegedTown:
                            eventSCR[i].param_int[1] = 500;
                            break;

                        default:
                            eventSCR[i].param_int[1] = 700;
                            break;
                    }
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Fills reward slots from tovarIndexes and tovarCounts, resolving negative placeholder indexes
    /// into concrete items and amounts, then sets the heading text. With no entries the heading is
    /// hidden and the slots stay as ClearAllRewards left them.
    /// </summary>
    private void SetupRewardsButtons()
    {
        int length = this.tovarIndexes.Count;
        if (length == 0)
        {
            this.TrophyToChoose.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < length && i < this.rewards.Length; i++)
            {
                int index = this.tovarIndexes[i];
                int tovarCount = this.tovarCounts[i];
                if (index == -200)
                {
                    // Integer Random.Range excludes the maximum, so a base of 1000 gives a spread
                    // of 250 and an amount from 750 to 1249. A base under 4 gives a spread of 0,
                    // and Range(n, n) returns n.
                    int spread = tovarCount / 4;
                    tovarCount = UnityEngine.Random.Range(tovarCount - spread, tovarCount + spread);
                }
                // -201 rolls a random item for the current explore level. The scaled roll falls
                // into equal 0.1-wide bands, so scaling by 0.6 gives each of six branches about
                // one chance in six, 0.4 gives one in four, and 0.3 gives one in three.
                if (index == -201)
                {
                    tovarCount = 1;
                    float roll = 0f;
                    switch ((ExploreLevelName)((int)Explore.Level_Type))
                    {
                        case ExploreLevelName.TheSealOfDeath:
                            roll = UnityEngine.Random.value * 0.6f;
                            if (roll < 0.1f)
                            {
                                index = UnityEngine.Random.Range(0x22, 0x25);
                            }
                            else if (roll < 0.2f)
                            {
                                index = UnityEngine.Random.Range(0x29, 0x2b);
                            }
                            else if (roll < 0.3f)
                            {
                                index = UnityEngine.Random.Range(0x106, 0x108);
                            }
                            else if (roll < 0.4f)
                            {
                                index = UnityEngine.Random.Range(0x114, 280);
                            }
                            else if (roll < 0.5f)
                            {
                                tovarCount = UnityEngine.Random.Range(50, 70);
                                index = 0x139;
                            }
                            else
                            {
                                tovarCount = UnityEngine.Random.Range(10, 30);
                                index = 0x13f;
                            }
                            break;

                        case ExploreLevelName.ThePirateCamp:
                            roll = UnityEngine.Random.value * 0.4f;
                            if (roll < 0.1f)
                            {
                                index = UnityEngine.Random.Range(0x22, 0x25);
                            }
                            else if (roll < 0.2f)
                            {
                                index = UnityEngine.Random.Range(0x29, 0x2b);
                            }
                            else if (roll < 0.3f)
                            {
                                tovarCount = UnityEngine.Random.Range(50, 80);
                                index = UnityEngine.Random.Range(0x17, 0x21);
                            }
                            else
                            {
                                index = UnityEngine.Random.Range(0xc5, 0xcb);
                            }
                            break;

                        case ExploreLevelName.TheFieryPaths:
                            roll = UnityEngine.Random.value * 0.3f;
                            if (roll < 0.1f)
                            {
                                index = 220;
                            }
                            else if (roll < 0.2f)
                            {
                                tovarCount = UnityEngine.Random.Range(70, 80);
                                index = 0x1c;
                            }
                            else
                            {
                                tovarCount = UnityEngine.Random.Range(120, 200);
                                index = 0x33;
                            }
                            break;

                        case ExploreLevelName.TheValleyOfDeath:
                            index = UnityEngine.Random.Range(0x11d, 0x124);
                            break;

                        case ExploreLevelName.SwordsAndPincers:
                            tovarCount = 6;
                            index = 0x39;
                            break;

                        case ExploreLevelName.TheForsakenTown:
                            roll = UnityEngine.Random.value * 0.3f;
                            if (roll < 0.1f)
                            {
                                tovarCount = UnityEngine.Random.Range(7, 15);
                                index = 0x3b;
                            }
                            else if (roll < 0.2f)
                            {
                                tovarCount = UnityEngine.Random.Range(15, 20);
                                index = 0x131;
                            }
                            else
                            {
                                tovarCount = UnityEngine.Random.Range(10, 15);
                                index = 0x132;
                            }
                            break;

                        case ExploreLevelName.TheBesiegedTown:
                            roll = UnityEngine.Random.value * 0.3f;
                            if (roll < 0.1f)
                            {
                                tovarCount = UnityEngine.Random.Range(40, 60);
                                index = 0x13a;
                            }
                            else if (roll < 0.2f)
                            {
                                tovarCount = UnityEngine.Random.Range(150, 200);
                                index = 30;
                            }
                            else
                            {
                                tovarCount = UnityEngine.Random.Range(40, 60);
                                index = 0x1d;
                            }
                            break;

                        default:
                            roll = UnityEngine.Random.value * 0.3f;
                            if (roll < 0.1f)
                            {
                                tovarCount = UnityEngine.Random.Range(150, 200);
                                index = 0x19;
                            }
                            else if (roll < 0.2f)
                            {
                                tovarCount = UnityEngine.Random.Range(150, 200);
                                index = 30;
                            }
                            else
                            {
                                index = 0xc5;
                            }
                            break;
                    }
                }
                // -202 gives one item drawn from a fixed index range, with the upper bound
                // excluded.
                if (index == -202)
                {
                    tovarCount = 1;
                    index = UnityEngine.Random.Range(0x150, 0x15d);
                }
                // -203 gives 2 to 5 of one of two items, chosen by a coin flip, or 10 to 12 when
                // Explore.Level_Type is 7.
                if (index == -203)
                {
                    tovarCount = UnityEngine.Random.Range(2, 6);
                    if (Explore.Level_Type == 7)
                    {
                        tovarCount = UnityEngine.Random.Range(10, 13);
                    }
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        index = 0x2c;
                    }
                    else
                    {
                        index = 0x146;
                    }
                }
                // Slot i receives the resolved values; entries past the last slot are cut off by
                // the loop condition.
                this.rewards[i].SetupButton(index, tovarCount);
            }
            this.TrophyToChoose.gameObject.SetActive(true);
            // The heading depends on the mode and on the sign of sumTovarCount; a sum of exactly
            // zero leaves the heading's previous text in place.
            if (M_Event_ResultWin.WillReciveGlobal)
            {
                if (this.sumTovarCount > 0)
                {
                    this.TrophyToChoose.text = H_Localization.GetTextLang("will_you_gain", string.Empty);
                }
                else if (this.sumTovarCount < 0)
                {
                    this.TrophyToChoose.text = H_Localization.GetTextLang("will_you_lost", string.Empty);
                }
            }
            else if (this.sumTovarCount > 0)
            {
                this.TrophyToChoose.text = H_Localization.GetTextLang("you_gain", string.Empty);
            }
            else if (this.sumTovarCount < 0)
            {
                this.TrophyToChoose.text = H_Localization.GetTextLang("you_lost", string.Empty);
            }
        }
    }

    [Space(10)]
    private List<int> tovarIndexes = new List<int>();
    private List<int> tovarCounts = new List<int>();
    /// <summary>
    /// Must run before new rewards are collected, because the collectors append to the lists and
    /// add to the sum.
    /// </summary>
    private void ClearAllRewards()
    {
        this.tovarIndexes.Clear();
        this.tovarCounts.Clear();
        this.sumTovarCount = 0;
        foreach (RewardInMessageBox box in this.rewards)
        {
            box.DisableReward();
        }
    }

    /// <summary>
    /// Collects the same contiguous run of item-amount commands that
    /// SetRandomPiastresForLandingQuest walks. It reads the item index from the first int parameter
    /// and the amount from the second, so -200 entries already carry their level base here.
    /// </summary>
    private void GetAllRewardIndexesFromEvents(CMD[] eventSCR)
    {
        for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++)
        {
            if (eventSCR[i].type == CommandTypes.ChangeItemAmount)
            {
                this.tovarIndexes.Add(eventSCR[i].param_int[0]);
                this.tovarCounts.Add(eventSCR[i].param_int[1]);
                continue;
            }
            break;
        }
    }

    /// <summary>
    /// The argument is a reward slot position, not an item index; the slot's stored item index is
    /// looked up in the loaded goods list.
    /// </summary>
    public Tovar GetTovarByIndex(int index)
    {
        int tovarIndex = this.rewards[index].TovarIndex;
        return ConfigPanel.Singleton.TowarListLoad.Tovars[tovarIndex];
    }

    public int GetTovarCountByIndex(int index)
    {
        return this.rewards[index].TovarCount;
    }

    /// <summary>
    /// Default forward accept. It relocks the cursor in free exploration unless the exit-to-ship
    /// prompt is up, restores the back button, removes tutorial rows, completes the event and
    /// saves. In towns it then returns the config panel and refreshes event points. The time scale
    /// goes back to 1 only outside the global map and only while the user slow motion is below 1.
    /// </summary>
    private void OnAcceptButtonClick()
    {
        if (Explore.Singletone.FREE_EXPLORE && !Explore.Singletone.ExitToShipFromFreeLanding.activeSelf)
        {
            H_input.Hide_Cursor();
            Cursor.lockState = CursorLockMode.Locked;
        }
        ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);
        this.ClearAdditionalTextFields();
        ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);
        this.OnAcceptButtonSame();
        if (Events.InTown)
        {
            ConfigPanel.Singleton.Call_BACK();
        }
        Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, string.Empty, string.Empty);
        if (!NewGlobalMap.MapShowed && H_Core.UserSlowMo < 1f)
        {
            H_Core.SetSlowMo(1f);
        }
    }

    public void ClearAdditionalTextFields()
    {
        if (this.tutorialTextFields != null)
        {
            foreach (GameObject field in this.tutorialTextFields)
            {
                Destroy(field);
            }

            this.tutorialTextFields = null;
        }
    }

    /// <summary>
    /// With an event open, it stamps the journal date if requested, hides the window, marks the
    /// answer as forward, refreshes the event point and icons, and recalculates mass. Without an
    /// event it only hides the window. In both cases the game is saved.
    /// </summary>
    private void OnAcceptButtonSame()
    {
        if (Events.ShowText_Event != null)
        {
            if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save != -1)
            {
                SaveDataMap map = SavesManager.Profile.map;
                // Packs the date as year*10000 + month*100 + day, so larger numbers mean later
                // dates, since month and day each fit in two digits.
                int dateNum = ((int)map.year * 10000) + ((int)map.month * 100) + (int)map.day;
                Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save.Set(dateNum);
            }
            singletone.MySelf.SetActive(false);
            Events.ShowText_Event.Answer_FORVARD = true;
			Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event, false, false, string.Empty, string.Empty);
			Events.ShowText_Event = null;
			if (Events.InTown)
			{
				Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, string.Empty, string.Empty);
			}
			Events.Singletone.Refresh_small_icons(null);
			ConfigPanel.RecalcMass();
		}
        else
        {
            this.MySelf.SetActive(false);
        }

        H_Core.GLOBAL_SAVE(true, true, true, true);
    }

    public void AcceptBtnAct()
    {
        this.OnAcceptButtonClick();
    }

    /// <summary>
    /// Accept variant used when moveForward is false: it records a back answer instead of a forward
    /// one and does not save. With no event open, only the back button is restored and the window
    /// stays visible.
    /// </summary>
    public void AcceptBtnActOptionBack()
    {
        ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);
        if (Events.ShowText_Event != null)
        {
            Events.ShowText_Event.Answer_BACK = true;
            Events.ShowText_Event.Answer_FORVARD = false;
            Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event, false, false, string.Empty, string.Empty);
            Events.ShowText_Event = null;
            this.MySelf.SetActive(false);
        }
    }

    /// <summary>
    /// Closes without answering or saving; SHOW_TEXT_WIN_CHOICE runs it after its custom actions.
    /// </summary>
    public void СloseWindow()
    {
        ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);
        if (Events.InTown)
        {
            ConfigPanel.Singleton.Call_BACK();
        }
        this.MySelf.SetActive(false);
        Events.ShowText_Event = null;
    }

    /// <summary>
    /// Declining rewinds the event: the enabled flag, execution index and debug index go to 0, both
    /// answers are cleared and the first command's first bool parameter is set false, then the
    /// quest window reopens. With no event open, only the back button is restored.
    /// </summary>
    public void DeclineBtnAct()
    {
        ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);
        if (Events.ShowText_Event != null)
        {
            this.MySelf.SetActive(false);
            Events.ShowText_Event.ENABLE.Set(0);
            Events.ShowText_Event.EXE.Set(0);
            Events.ShowText_Event.debug_EXE = 0;
            Events.ShowText_Event.Answer_BACK = false;
            Events.ShowText_Event.Answer_FORVARD = false;
            Events.ShowText_Event.SCR[0].param_bool[0] = false;
            Events.ShowText_Event = null;
            QWEST_window.singletone.CallWindow();
        }
    }

    /// <summary>
    /// Registers this instance as the static singletone, then passes the inspector-assigned quest
    /// window to QWEST_window.singletone before initializing it.
    /// </summary>
    private void Start()
    {
        singletone = this;
        QWEST_window.singletone = this.callit;
        QWEST_window.singletone.InitForFreeVersion();
        SetupUIMobile();
    }
    private void SetupUIMobile()
    {
    }

    public float deltaTime;

    private void Update()
    {
    }

    private void CheckButtonsMobile()
    {
    }

    public void BgOnPointerClick()
    {
    }

    private void SetupContentMobile(bool isTutorial)
    {
    }

    /// <summary>
    /// A normalized position of 1 is the top of the scroll range, so each new window starts at its
    /// first line.
    /// </summary>
    private void ScrollUp()
    {
        scroll.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Places the window horizontally by offsetX. When H_Core.IsIphoneX is set, a nonzero offset is
    /// also shifted by the UI root's left inset, so 100 with an inset of 44 gives 144; an offset of
    /// 0 always stays at 0.
    /// </summary>
    private void SetWindowOffset(float offsetX = 0f)
    {
        float pivotX = 0;
        if (H_Core.IsIphoneX && offsetX != 0)
        {
            pivotX = NEW_UI_aditional.singletne.RectTransform.offsetMin.x;
        }
        MySelf.GetComponent<RectTransform>().anchoredPosition = new Vector2(offsetX + pivotX, 0f);
    }

    /// <summary>
    /// Fixed button colors, given as 0–255 channel values divided by 255.
    /// </summary>
    private readonly Color declineColorBack = new Color(203f / 255f, 113f / 255f, 73f / 255f, 255f / 255f);
    private readonly Color declineColorText = new Color(255f / 255f, 165f / 255f, 83f / 255f, 255f / 255f);
    private readonly Color acceptColorBack = new Color(175f / 255f, 195f / 255f, 173f / 255f, 255f / 255f);
    private readonly Color acceptColorTextEnabled = new Color(255f / 255f, 208f / 255f, 137f / 255f, 255f / 255f);
    private readonly Color acceptColorTextDisabled = new Color(76f / 255f, 76f / 255f, 76f / 255f, 255f / 255f);
    /// <summary>
    /// Resets both buttons to the default two-button setup. Accept gets the optional callback
    /// first, then the forward or back accept action, and Decline gets DeclineBtnAct. Colors and
    /// labels are restored, undoing what SHOW_TEXT_WIN_CHOICE changed.
    /// </summary>
    private void ValidateAcceptBtnListeners(bool moveForward = true, System.Action callback = null)
    {
        this.Accept.onClick.RemoveAllListeners();
        if (callback != null)
        {
            this.Accept.onClick.AddListener(() => {
                callback();
            });
        }
        if (moveForward)
        {
            this.Accept.onClick.AddListener(AcceptBtnAct);
        }
        else
        {
            this.Accept.onClick.AddListener(this.AcceptBtnActOptionBack);
        }
        this.Decline.gameObject.GetComponent<Image>().color = this.declineColorBack;
        this.declineText.color = this.declineColorText;
        this.acceptText.color = this.acceptColorTextEnabled;


        this.Decline.onClick.RemoveAllListeners();
        this.Decline.onClick.AddListener(DeclineBtnAct);
        this.acceptText.text = H_Localization.GetTextLang("Accept", string.Empty);
        this.declineText.text = H_Localization.GetTextLang("cancel", string.Empty);
    }

    /// <summary>
    /// Signed amount label with a trailing space: -5 gives "-5 ", 0 gives "+0 " and 12 gives "+12
    /// ".
    /// </summary>
    public static string GetAmmountChangeString(int ammount)
    {
        if (ammount < 0)
            return ammount.ToString() + " ";
        else
            return "+" + ammount.ToString() + " ";
    }
}
