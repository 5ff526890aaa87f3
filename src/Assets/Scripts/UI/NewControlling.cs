/*
 * Drives the player's sea HUD and ship controls from one scene object. Each frame Update first
 * runs ProcessControlls for keys, gamepad and touch; then, unless the global map is open, it runs
 * UpdateMyShip for HUD, reload, pickup and boarding checks, and ProcessSeaMovement for map
 * waypoints and fog. Morale, rum and violin actions go through the CurrentMorale property, which
 * reads and writes the saved profile, and through ChangeMorale, which recolours the bar and
 * recomputes the AllowDrinkRum and AllowPlayViolin flags. The ammunition choice lives in both the
 * static SelectedAmunition and the profile's selectedAmunition_index; SetAmunition updates both
 * and ends with UpdatemainPanel, which clears them when their stack is empty. Boarding starts from
 * the 0.1-second check in UpdateMyShip, and each After... handler that proceeds ends in
 * CloseBoardingDialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleFogOfWar;

public class NewControlling : MonoBehaviour
{
    /// <summary>
    /// Cached settings object whose keys array maps each SaveDataSettings.Keys entry to a KeyCode.
    /// Start sets it, and it is replaced whenever the OnSettingsLoaded event fires, so rebinding
    /// takes effect without recreating this component.
    /// </summary>
    private SaveDataSettings settings;

    /// <summary>
    /// Boarding progress panel. It is shown when a distance check in UpdateMyShip passes, and its
    /// timer image fills at 0.33 per second; boarding begins when the fill reaches 1, which takes
    /// about three seconds in range.
    /// </summary>
    [SerializeField]
    GameObject PCBoardingWaiter;
    [SerializeField]
    Image PCBoardingTimer;

    /// <summary>
    /// Parallel arrays indexed by target-button slot: CamAlign holds the buttons, CamAlignHP their
    /// health bars, CamAlignIcon their icons and CamShipLink the ship each slot points at.
    /// SetCamAligns fills them, and Update2PerSec refreshes the HP fills from CamShipLink.
    /// </summary>
    public GameObject[] CamAlign;
    public Image[] CamAlignHP;
    public GameObject[] CamAlignEye;

    public Ship[] CamShipLink;
    public Image[] CamAlignIcon;
    [SerializeField]
    private AutoFocusIcons AutoFocusIcons;

    private float lastSetSpeedTime;

    public WindDirection WindDirectionPrefab;
    public RectTransform MORALE_BAR_speed;

    /// <summary>
    /// Switches other scripts can set to block single player actions. Those read in this class are
    /// checked where the action would start, for example isDisabledShooting at the top of
    /// Manual_Shoot and isDisabledShipRotation in ProcessControlls and ProcessPointToSwim, so a
    /// change applies on the next call.
    /// </summary>
    public static bool isDisabledShipRotation = false;
    public static bool isDisabledShipSails = false;
    public static bool isDisabledSpyGlass = false;
    public static bool isDisabledJournalCall = false;
    public static bool isDisabledPointToSwim = false;
    public static bool isDisabledArtefact = false;
    public static bool isDisabledCannonRotation = false;
    public static bool isDisabledShooting = false;
    public static bool isDisabledAmmmunitionSwitch = false;
    public static bool isDisabledHintHP = false;
    public static bool isDisabledHintMorale = false;
    public static bool isDisabledEnemyShipSpawning = false;
    public static bool isDisabledLiteVersionVerification = false;

    /// <summary>
    /// Number of candidate ships found by the previous SetCamAligns call. When the new count
    /// differs, every visible target button is hidden before the buttons are filled again.
    /// </summary>
    int enemiesCount = 0;

    [Header("Параметры для морали")]
    public Slider Morale;
    [SerializeField]
    Text moraleTitlePC;
    [SerializeField]
    Text moraleTitleMobile;
    public Color MoraleMax;
    public Color MoraleMid;
    public Color MoraleMin;

    [SerializeField]
    GameObject moraleDrinkPC;
    [SerializeField]
    GameObject moraleDrinkMobile;

    [SerializeField]
    GameObject moraleViolinPC;
    [SerializeField]
    GameObject moraleViolinMobile;

    [SerializeField]
    Image moraleViolinPCFiller;
    [SerializeField]
    Image moraleViolinMobileFiller;

    /// <summary>
    /// Remaining violin cooldown steps. PlayViolin sets it from violinCooldownPerUse,
    /// UpdateViolinUseFiller lowers it by one per call, and AllowPlayViolin stays false until it is
    /// exactly zero.
    /// </summary>
    float violinCooldown = 0f;
    [SerializeField]
    float violinCooldownPerUse;

    [Space(10)]
    public Text TeamPayment;
    public Text TeamPaymentDaily;


    /// <summary>
    /// Public gates for the rum and violin actions: CheckRumAvailable writes AllowDrinkRum and
    /// ChangeMorale writes AllowPlayViolin. DringRum and PlayViolin do their own checks and do not
    /// read these flags.
    /// </summary>
    public static bool AllowDrinkRum;
    public static bool AllowPlayViolin;

    public GameObject ArefactBlock;
    public GameObject BoardingResult;
    public GameObject BRcannotRepair;
    public GameObject BRcannotDobor;
    public Image TrophyShipIcon;
    /// <summary>
    /// Enemy ship of the last boarding, read by the boarding result handlers for rewards and HP
    /// changes. AfterBoarTrophyShip needs it set; the other handlers skip their ship changes when
    /// it is null.
    /// </summary>
    public Ship WasUnderBoarding;
    /// <summary>
    /// Seconds of fixed time spent in stereo 3D. FixedUpdate resets it when stereo is off and after
    /// the one-hour reminder.
    /// </summary>
    public float timer3D = 0f;

    /// <summary>
    /// Nearest enemies at two search radii, refreshed every half second by Update2PerSec:
    /// EnemyInAGR at 400 (and again after an artefact use), EnemyInVISION at 1800.
    /// ProcessSeaMovement tells the day clock whether EnemyInVISION is null.
    /// </summary>
    public static Ship EnemyInAGR;
    public static Ship EnemyInVISION;

    public GameObject settingsWindows;

    /// <summary>
    /// Set on each new press when a menu, reward, message, back button or black screen is up, or
    /// when the black screen object is missing. While it is true, a click cannot set a
    /// point-to-swim target.
    /// </summary>
    static bool LockPointSea = false;

    public ParticleSystem TrackHlight;
    /// <summary>
    /// Point-to-swim target: x is world x and y is the negated world z, so every read converts back
    /// with -Patch.y.
    /// </summary>
    public static Vector2 Patch;
    /// <summary>
    /// True while the ship steers itself toward Patch. ProcessControlls skips manual turning, sail
    /// keys and the wheel graphic while it is set, and ProcessPointToSwim clears it on arrival or
    /// on any turn or sail input.
    /// </summary>
    public static bool PointTarget = false;

    public static float Player_Wind_Affect_keeper = 0f;
    /// <summary>
    /// Seconds left before another sail sound may play. SetParusSpeed sets it to 10 and
    /// UpdateMyShip counts it down by frame time.
    /// </summary>
    static float SoundScreamBlock = 0f;

    /// <summary>
    /// Cinematic camera timing. CinematicSeconds is how long Manual_Shoot asks for a damage camera.
    /// cinematic_culldown blocks new cinematics while it is positive and is reset to
    /// cinematic_culldown_set after each one. cinematic counts down in UpdateMyShip until
    /// Auto_camera.OffRakurs is called.
    /// </summary>
    public const float CinematicSeconds = 3f;
    public static float cinematic_culldown = 0f;
    public const float cinematic_culldown_set = 0f;
    public static float cinematic = 0f;
    public static bool ShowSecondaryRakurs;

    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance is the one stored.
    /// </summary>
    public static NewControlling singletone;

    /// <summary>
    /// Countdown to the next ProcessPickup pass. UpdateMyShip reloads it to 0.5 seconds, and PickUP
    /// sets it to -1 so the pass runs on the very next frame.
    /// </summary>
    float CheckPickUp = 0f;
    public static bool AnyLootAround = false;
    /// <summary>
    /// Set by PickUP for exactly one ProcessPickup pass. That pass collects all eligible loot at
    /// any distance at 70% and then clears the flag.
    /// </summary>
    bool PickUpAllWithPercent = false;

    public static int LinkIt = -1;

    public static float WIDE = 29f;
    /// <summary>
    /// Last map grid cell the ship was in. -7777 means none is recorded yet, so the first
    /// ProcessSeaMovement call adopts the current cell without reopening the world.
    /// </summary>
    private int PrevOWcrdX = -7777;
    private int PrevOWcrdY = -7777;

    /// <summary>
    /// Seconds of aiming needed for full precision, recomputed by SetPrecission. The aim factor 0.3
    /// + 0.7 / PrecissionShootTime × aim time reaches 1.0 exactly when the aim time equals this
    /// value.
    /// </summary>
    public static float PrecissionShootTime = 2.3f;

    public static int SelectedAmunition_indexDEC = -1;

    /// <summary>
    /// Accumulators for the half-second Update2PerSec call and the 0.1-second boarding check in
    /// UpdateMyShip.
    /// </summary>
    static float timer05 = 0f;
    static float timer01 = 0f;

    // ZOOM
    public static bool zoom = false;

    // Boating sounds
    bool RightSound = false;
    /// <summary>
    /// Latches for the manoeuvre sounds. A side's sound plays once when the rudder passes ±0.95,
    /// and it can play again only after the opposite side has played.
    /// </summary>
    bool LeftSound = false;

    public AudioClip ManeurLeft;
    public AudioClip ManeurRight;

    /// <summary>
    /// Frames during which a click cannot cancel zoom. Zoom_Btn_Act sets it to 10 and UpdateMyShip
    /// lowers it by one per frame, so the click that opened the spyglass does not also close it.
    /// </summary>
    private static int BlockUnzoomOneFrame = 0;
    public Image ICON_ZOOM;
    public GameObject BTTN_ZOOM;

    /// <summary>
    /// While true, SetAmunition neither resets the reload timers nor hides the telegraphs.
    /// </summary>
    public static bool NoShootsYet = true;

    // AMUNITION
    public static Tovar SelectedAmunition = null;

    public Image SelectedAmunIcon;
    public Text SelectedAmunText;

    /// <summary>
    /// Popup holding the ammunition choices. OpenList toggles it, and SelectAmunitionSlot closes it
    /// after a choice.
    /// </summary>
    public GameObject AmunList_group;

    /// <summary>
    /// Slot widgets for the popup, indexed in step with Potencial_Amun_Index. OpenList shows at
    /// most AmunList.Length of them.
    /// </summary>
    public GameObject[] AmunList;
    public Image[] AmunList_icon;
    public Text[] AmunList_text;
    public Image CANON_SHOOT_BUTTON_ICON;

    public Sprite DefaultCanon;

    public Text Speed_Percent_text;
    public Text CanonRotation_text;

    public Image SpeedToggle_Icon;
    public Sprite ParusIcon_0;
    public Sprite ParusIcon_50;
    public Sprite ParusIcon_100;


    public Transform shturwal;
    public Image shturwal_img;
    bool SpriteBlured = false;
    public Sprite whell_normal;
    public Sprite whell_blured;
    /// <summary>
    /// Wheel angle in degrees, kept within 0..360 by ProcessControlls. UpdateMyShip mirrors it onto
    /// the first-person wheel with the sign flipped.
    /// </summary>
    public float Roter;

    /// <summary>
    /// Touch state of the on-screen turn buttons, set by setLeft_touch and setRight_touch. They act
    /// like held turn keys and also cancel point-to-swim.
    /// </summary>
    public static bool Pressed_Left;
    public static bool Pressed_Right;

    public GameObject Arrow1_area;
    public GameObject Arrow2_area;

    public Image RightBg;
    public Image LeftBg;

    /// <summary>
    /// Ship heading from the previous frame. Its difference from the current heading turns the
    /// camera along with the ship.
    /// </summary>
    float WasShip_Rot = 0f;
    /// <summary>
    /// Aim rotation per side in degrees, clamped to ±ConfigPanel.__Rotate_limit. The on-screen text
    /// shows the side the camera faces.
    /// </summary>
    public static float ShootRotationL = 0f;
    public static float ShootRotationR = 0f;
    /// <summary>
    /// Held-state flags for cannon rotation. PressedINC and PressedDEC come from the UI buttons and
    /// stay set until release; the _keyb pair is cleared and re-read every frame from keys and
    /// gamepad. INC lowers the rotation and DEC raises it.
    /// </summary>
    public static bool PressedINC = false;
    public static bool PressedDEC = false;
    public static bool PressedINC_keyb = false;
    public static bool PressedDEC_keyb = false;


    public Slider ArtefactPower;
    public Text[] Artefact_reload_culldown;
    public Text[] Artefact_txt_power;
    public Text[] Artefact_txt_energycost;
    public Button[] Artefact_ICON;
    public Image[] Atefact_BG;


    /// <summary>
    /// Touch-zoom guard. Each press records the camera zoom; if the zoom changes while the press is
    /// held, wasCameraZoom stops that press from setting a swim target. Both values reset when no
    /// touch is down.
    /// </summary>
    bool wasCameraZoom = false;
    float ZoomAwait = 0f;
    float wasZoom_targ = 0;

    /// <summary>
    /// Maps each visible ammo popup slot to an inventory index. OpenList writes it,
    /// SelectAmunitionSlot reads it, and it holds 10 entries.
    /// </summary>
    public int[] Potencial_Amun_Index = new int[10];

    public void LinkToIt(int id)
    {
    }

    public void HideCamPanel()
    {
    }

    public void RefreshCamPanel()
    {
    }

    /// <summary>
    /// Rebuilds the quick-target buttons from Ship.ShipsArray. Candidates are active, not defeated,
    /// have CaseIndex at most 12 and FracIndex at least 100. The scan stops once it has found
    /// goCount candidates that are neither surrendering nor towers, so surrendering ships and
    /// towers can push the list past goCount. The list is then ordered and its first goCount
    /// entries fill the buttons. When no button was visible on entry, the list is ordered by
    /// distance and the first button is clicked.
    /// </summary>
    private void SetCamAligns()
    {
        int goCount = CamAlign.Length;
        List<Ship> potencialShipList = new List<Ship>();

        int EnemyCount = 0;

        // armed is true only when every button is hidden, that is when the panel is filled fresh
        // rather than refreshed.
        bool armed = !System.Array.Exists(CamAlign, (c) => c.activeSelf);

        for (int i = 0; i < Ship.ShipsArray.Length && EnemyCount < goCount; i++)
        {
            Ship otherShip = Ship.ShipsArray[i];

            if (otherShip.gameObject.activeSelf && !otherShip.DEFEATED && otherShip.CaseIndex <= 12 && otherShip.FracIndex >= 100)
            {
                potencialShipList.Add(otherShip);

                if (!otherShip.ESC_SURREND && !otherShip.IsTower)
                {
                    EnemyCount++;
                }
            }
        }

        for (int i = 0; i < goCount; i++)
        {
            // When the candidate count changed since the last call, all visible buttons are
            // hidden, so slots beyond the new count do not keep showing old ships.
            if (CamAlign[i].activeSelf && enemiesCount != potencialShipList.Count && CamAlign[i].activeSelf)
            {
                CamAlign[i].SetActive(false);
            }
        }


        // Sums two comparisons so that non-surrendering ships come before surrendering ones and
        // non-towers before towers. The terms can cancel, so a surrendering ship and a
        // non-surrendering tower compare as equal. When armed, the distance sort that follows
        // decides the order instead.
        potencialShipList.Sort((Ship e1, Ship e2) => e1.ESC_SURREND.CompareTo(e2.ESC_SURREND) + e1.IsTower.CompareTo(e2.IsTower));

        // Create a profile based on distance to my ship and target surrendering.
        if (armed)
            potencialShipList.Sort((Ship e1, Ship e2) => (e1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude.CompareTo((e2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude));

        for (int i = 0; i < potencialShipList.Count && i < goCount; i++)
        {
            Ship Target = potencialShipList[i];

            Sprite MyIcon = null;

            // Sea-monster configurations get the monster icon and towers the fort icon. All other
            // ships take the ship icon at CaseIndex, which the filter above keeps at or below 12.
            if (
            Target.Sys_config == "SYS_kraken" ||
            Target.Sys_config == "SYS_crab" ||
            Target.Sys_config == "SYS_unicorn" ||
            Target.Sys_config == "SYS_dragon" ||
            Target.Sys_config == "SYS_crab_small" ||
            Target.Sys_config == "SYS_kraken_small" ||
            Target.Sys_config == "SYS_kraken_qween" ||
            Target.Sys_config == "SYS_kraken_child"
            )
            {
                MyIcon = AutoFocusIcons.MonsterIcon;
            }
            else if (Target.IsTower)
            {
                MyIcon = AutoFocusIcons.FortIcon;
            }
            else
            {
                MyIcon = AutoFocusIcons.ShipIcons[Target.CaseIndex];
            }

            CamAlignIcon[i].sprite = MyIcon;

            CamShipLink[i] = Target;

            if (CamAlign[i].activeSelf == false)
            {
                CamAlign[i].SetActive(true);
            }
        }

        // On a fresh fill only, invoking the first button's onClick runs its handler as if tapped,
        // which selects the nearest target.
        if (armed)
            if (CamAlign[0].activeSelf) CamAlign[0].GetComponent<Button>().onClick.Invoke();

        // Stores the full candidate count, surrendering ships and towers included, for the change
        // check on the next call.
        enemiesCount = potencialShipList.Count;
    }

    /// <summary>
    /// Morale value shown on the slider. With maximumMorale the getter reports 100 and the setter
    /// leaves the profile untouched, so changes are not saved; in both cases the setter refreshes
    /// the slider.
    /// </summary>
    public float CurrentMorale
    {
        get
        {
            return T_Core.MyShip.maximumMorale ? 100.0f : SavesManager.Profile.morale;
        }
        set
        {
            if (!T_Core.MyShip.maximumMorale)
            {
                SavesManager.Profile.morale = value;
            }

            UpdateMoraleBar();
        }
    }

    /// <summary>
    /// Refreshes the bar and the title. The title path also calls ChangeMorale(0, 0, 0), which
    /// recolours the bar and recomputes the rum, violin and daily pay displays.
    /// </summary>
    public void UpdateMoraleUI()
    {
        UpdateMoraleBar();

        UpdateMoraleTitle();
    }

    void UpdateMoraleTitle()
    {
        string localLoca = T_Core.MyShip.maximumMorale ? "unlimitedMorale" : "FightSpirit";

        H_Localization.ChangeLocaHolder(moraleTitlePC, localLoca);

        ChangeMorale(0, 0, 0);
    }

    void UpdateMoraleBar()
    {
        Morale.value = CurrentMorale;
    }

    public GameObject MoraleDrink { get { return moraleDrinkPC; } }
    public GameObject MoraleViolin { get { return moraleViolinPC; } }

    public void HintMorale()
    {
        if (!isDisabledHintMorale)
        {
            H_Message.ShowMessage("HintMorale2", "ok");
        }
    }

    public void HintHP()
    {
        if (!isDisabledHintHP)
        {
            H_Message.ShowMessage("HP_desc", "ok");

            // Runs after ShowMessage has filled MessageText: each line break that follows "olor="
            // is replaced with '#'. The replacement only works in this order of the two calls.
            H_Message.singletone.MessageText.text = H_Message.singletone.MessageText.text.Replace("olor=\n", "olor=#");
        }
    }

    /// <summary>
    /// Offers a rum party to the crew. The rum needed is 1 + cnt_summ / 6 in integer math, never
    /// below 1; for example, 14 crew need 3. With too little rum it throws instead of returning.
    /// Otherwise it shows a yes/no message, and only the yes action removes the rum, posts a
    /// notification and changes morale by +50, +45 or +40 on easy, normal or hard.
    /// </summary>
    public void DringRum()
    {
        // When cnt_summ is zero, the crew manager is refreshed first so the rum needed is computed
        // from a current crew count.
        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }

        int RomReq = 1 + (Team_managment_new.cnt_summ / 6);

        if (RomReq < 1)
        {
            RomReq = 1;
        }

        // Same threshold that CheckRumAvailable uses for AllowDrinkRum.
        if (RomReq > SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Rum._SysIndex))
        {
            throw new Exception("Not enough rum!");
        }

        // Deferred until the player confirms; RomReq is captured from this call.
        var rumParty = new Action(() => {

            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.Rum._SysIndex, RomReq);

            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Rum), 5f, false, "-" + RomReq.ToString() + " ", false, true, false, -1, false);

            ChangeMorale(50, 45, 40);
        });

        H_Message.ShowMessage(H_Localization.GetTextLang("rum_party").Replace("$", RomReq.ToString()), "yes", "no", rumParty);
    }

    /// <summary>
    /// The violin raises morale in one step: 33 or more jumps to 100 and below 33 to 66, so 40
    /// becomes 100 and 20 becomes 66. It does nothing while violinCooldown is positive. The item
    /// and AllowPlayViolin conditions are evaluated in ChangeMorale, not here.
    /// </summary>
    public void PlayViolin()
    {
        if (violinCooldown > 0)
        {
            return;
        }

        if (CurrentMorale >= 33)
        {
            CurrentMorale = 100;
        }
        else
        {
            CurrentMorale = 66;
        }

        // Recolours the bar and recomputes the flags. Morale is now 66 or 100, so AllowPlayViolin
        // comes out false whatever the cooldown is.
        ChangeMorale(0, 0, 0);

        // Starts the cooldown, then UpdateViolinUseFiller immediately takes one step off, leaving
        // violinCooldownPerUse − 1. With 5, four more UpdateViolinUseFiller calls are needed
        // before the violin can play again.
        violinCooldown = violinCooldownPerUse;

        UpdateViolinUseFiller();
    }

    /// <summary>
    /// Lowers violinCooldown by one per call while it is positive; the caller decides how often
    /// this runs.
    /// </summary>
    public void UpdateViolinUseFiller()
    {
        if (violinCooldown > 0)
        {
            violinCooldown -= 1;
        }
    }

    /// <summary>
    /// Applies one of three morale deltas chosen by difficulty: above 1.35 uses valHard, above 0.65
    /// valNorm, and otherwise valEasy. Difficulty 1.0 picks valNorm, and exactly 0.65 picks
    /// valEasy. Morale is then floored at 5, and the bar is coloured for the bands ≥66, ≥33 and
    /// below. AllowPlayViolin, rum availability, the analytics event and the daily pay text are
    /// recomputed, so calling it with zeros just refreshes all of this.
    /// </summary>
    public void ChangeMorale(int valEasy, int valNorm, int valHard)
    {
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty > 1.35f)
        {
            CurrentMorale += valHard;
        }
        else if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty > 0.65f)
        {
            CurrentMorale += valNorm;
        }
        else
        {
            CurrentMorale += valEasy;
        }

        // The floor is written back through the property, which also refreshes the slider.
        if (CurrentMorale < 5.0f) { CurrentMorale = 5.0f; }

        if (CurrentMorale >= 66.0f)
        {
            // GetChild(0).GetChild(0) reaches the slider's fill image, so this depends on the
            // slider keeping that child layout.
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMax;
        }
        else if (CurrentMorale >= 33.0f)
        {
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMid;
        }
        else
        {
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMin;
        }

        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }

        // The violin is allowed only with the town content flag on, morale below 66, at least one
        // Artefact_violin item and violinCooldown exactly zero.
        AllowPlayViolin = H_Core.DLC_TOWN && CurrentMorale < 66f     && SavesManager.Profile.GetTowarCountUNIVERSAL("Artefact_violin", 0) > 0 && violinCooldown == 0;

        CheckRumAvailable();

        // Reports whether morale is below 66 on every call, including refresh-only calls with zero
        // deltas.
        Analytics.singletone.EventMoraleDown(CurrentMorale < 66.0f);

        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }

        // The daily pay text grows as morale falls: half the crew count, in integer math, times 1,
        // 2 or 3 for the high, middle and low bands. With 7 crew it reads (+3), (+6) or (+9).
        if (CurrentMorale >= 66.0f)
        {
            TeamPaymentDaily.text = "(+" + (Team_managment_new.cnt_summ / 2) + ")";
        }
        else if (CurrentMorale >= 33.0f)
        {
            TeamPaymentDaily.text = "(+" + ((Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2)) + ")";
        }
        else
        {
            TeamPaymentDaily.text = "(+" + ((Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2)) + ")";
        }
    }

    /// <summary>
    /// Event handler for item count changes. The payload is cast to int as an item index, and only
    /// a rum change triggers a recheck.
    /// </summary>
    void OnRumCountChanged(object Type)
    {
        if ((int)Type == TowarListLoad.Rum._SysIndex)
        {
            CheckRumAvailable();
        }
    }

    /// <summary>
    /// Rum is allowed when the slider shows morale under 66 and the hold has at least 1 + cnt_summ
    /// / 6 rum. It reads Morale.value, so it reflects the last UpdateMoraleBar rather than the
    /// profile directly.
    /// </summary>
    void CheckRumAvailable()
    {
        int RomReq = 1 + (Team_managment_new.cnt_summ / 6);

        if (RomReq < 1)
        {
            RomReq = 1;
        }

        AllowDrinkRum = Morale.value < 66.0f && !(SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Rum._SysIndex) < RomReq);
    }

    /// <summary>
    /// Boarding bonus: 100 to 299 piastres, because Random.Range excludes the upper int bound. When
    /// a boarded ship is known, it also gives 30 to 39 of that ship's Amunition_case item and 20 to
    /// 29 of its Amunition_paru item, each with a notification.
    /// </summary>
    public void AditionalReward()
    {
        int aditional_cash = UnityEngine.Random.Range(100, 300);

        SavesManager.Profile.ChangePiastres(aditional_cash, true, false);

        if (WasUnderBoarding != null)
        {
            aditional_cash = UnityEngine.Random.Range(30, 40);

            SavesManager.Profile.AddTovarUNIVERSAL((WasUnderBoarding.ParamsLink.Amunition_case._SysIndex), aditional_cash, 0, false, false);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_case), 3f, false, "+" + aditional_cash.ToString() + " ", false, false, true, -1, false);

            aditional_cash = UnityEngine.Random.Range(20, 30);
            SavesManager.Profile.AddTovarUNIVERSAL((WasUnderBoarding.ParamsLink.Amunition_paru._SysIndex), aditional_cash, 0, false, true);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_paru), 3f, false, "+" + aditional_cash.ToString() + " ", false, false, true, -1, false);
        }
    }

    /// <summary>
    /// Repair reward after boarding, skipped while the cannot-repair marker is visible. Hull and
    /// sails each gain 300 to 499 HP, capped at their maxima. Both values are copied to profile
    /// slot CaseIndex − 1, so CaseIndex counts from one here. Boarding then ends with the enemy
    /// destroyed.
    /// </summary>
    public void AfterBoardRepair()
    {
        if (BRcannotRepair.activeSelf == false)
        {
            T_Core.MyShip.case_HP += UnityEngine.Random.Range(300, 500);
            T_Core.MyShip.parus_HP += UnityEngine.Random.Range(300, 500);

            if (T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get())
            {
                T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
            }

            if (T_Core.MyShip.parus_HP.Get() > T_Core.MyShip.Max_HP_parus.Get())
            {
                T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
            }

            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1].Set(T_Core.MyShip.case_HP.Get());
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1].Set(T_Core.MyShip.parus_HP.Get());
            T_Core.HEAL_SHIP(true);

            EndBoardingWithDestroy();
        }
    }

    /// <summary>
    /// Crew reward after boarding, skipped while the cannot-recruit marker is visible. It counts
    /// boarding, cannon, sail and wounded crew and adds one random recruit per free place up to
    /// ConfigPanel.__TeamMAX. With a limit of 20 and 17 aboard, three are added; when the crew is
    /// full, none are.
    /// </summary>
    public void AfterBoardTeam()
    {
        if (BRcannotDobor.activeSelf == false)
        {
            int current_team = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
            current_team += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
            current_team += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
            current_team += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

            for (int i = 0; i < ConfigPanel.__TeamMAX - current_team; i++)
            {
                Tovar new_team = null;
                // Random.Range(0, 90) yields 0..89, so each of the nine ranks below has one chance
                // in nine; the last branch covers 80..89.
                int rndWeight = UnityEngine.Random.Range(0, 90);

                if (rndWeight < 10)
                {
                    new_team = TowarListLoad.TEAM_rank_A2; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight < 20)
                {
                    new_team = TowarListLoad.TEAM_rank_A3; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight < 30)
                {
                    new_team = TowarListLoad.TEAM_rank_A4; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight < 40)
                {
                    new_team = TowarListLoad.TEAM_rank_C2; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight < 50)
                {
                    new_team = TowarListLoad.TEAM_rank_C3; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight < 60)
                {
                    new_team = TowarListLoad.TEAM_rank_C4; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight < 70)
                {
                    new_team = TowarListLoad.TEAM_rank_P2; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight < 80)
                {
                    new_team = TowarListLoad.TEAM_rank_P3; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }
                else if (rndWeight <= 100)
                {
                    new_team = TowarListLoad.TEAM_rank_P4; SavesManager.Profile.AddTovarUNIVERSAL(new_team._SysIndex, 1, 0, false, true);
                }

                if (new_team != null)
                {
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(new_team), 3f, false, "+1", false, false, true, -1, false);
                }
            }

            // Refreshes the crew manager so that later reads of cnt_summ, used for morale pay and
            // rum cost, include the new recruits.
            Team_managment_new.singletone.Refresh();

            EndBoardingWithDestroy();
        }
    }

    /// <summary>
    /// Ends boarding with the enemy sunk: pays AditionalReward, then sets the enemy's crew HP to 1
    /// and hull HP to 0 before closing.
    /// </summary>
    public void EndBoardingWithDestroy()
    {
        // Deminishing Loots
        AditionalReward();

        // End battle with my victory
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.team_HP.Set(1);
            WasUnderBoarding.case_HP.Set(0);
        }

        CloseBoardingDialog();
    }

    /// <summary>
    /// Ends boarding and keeps the enemy hull: only its crew HP drops to 0, and no AditionalReward
    /// is paid on this path.
    /// </summary>
    public void EndBoardingWithTrophy()
    {
        // End battle with my victory
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.team_HP.Set(0);
        }


        CloseBoardingDialog();
    }

    /// <summary>
    /// Shared exit for every boarding result. It clears the enemy's DEFEATED flag, sends its
    /// current hull HP through H_Network, hides the result panel, hides and locks the cursor, and
    /// spawns the exit area at the first-person camera position with the exit timer reset to zero.
    /// </summary>
    void CloseBoardingDialog()
    {
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.DEFEATED = false;
            H_Network.ShpFrmClnt(WasUnderBoarding.UniqueID, WasUnderBoarding.case_HP.Get(), 0, false);
        }

        // Close All
        BoardingResult.SetActive(false);

        H_input.Hide_Cursor();

        Cursor.lockState = CursorLockMode.Locked;

        Explore.Singletone.ExitAreaInited = (GameObject)Instantiate(Explore.Singletone.ExitAreaPref, T_Core.MyShip.FirstPersonCampos.position, H_math.ZeroAngle);
        Explore.ExitTimer = 0f;
    }

    /// <summary>
    /// Trophy-ship reward: finds the ship item for the boarded hull and adds one. With the landing
    /// content flag and CaseIndex 10 it uses item 350 directly. Otherwise it scans items from index
    /// 30 for the first SHIP-type item whose _UnvrsalSysIndex matches ParamsLink.CaseIndex. If none
    /// matches, no item is given, but boarding still ends with the trophy outcome.
    /// </summary>
    public void AfterBoarTrophyShip()
    {
        Tovar Ship_tovar = null;

        if (H_Core.DLC_LANDING && WasUnderBoarding.CaseIndex == 10)
        {
            Ship_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[350];
        }
        else
        {
            for (int i = 30; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
            {
                Tovar analiz_type = ConfigPanel.Singleton.TowarListLoad.Tovars[i];

                if (analiz_type._Type == AWE_global.SlotType.SHIP && analiz_type._UnvrsalSysIndex == WasUnderBoarding.ParamsLink.CaseIndex)
                {
                    Ship_tovar = analiz_type;
                    break;
                }
            }
        }

        if (Ship_tovar != null)
        {
            SavesManager.Profile.AddTovarUNIVERSAL(Ship_tovar._SysIndex, 1, 0, false, false);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(Ship_tovar), 5f, false, "+1", false, false, true, -1, false);
        }

        EndBoardingWithTrophy();
    }

    /// <summary>
    /// Static switch between the spyglass view and the normal view. It is ignored in free camera
    /// mode and outside main gameplay. Both directions carry the current camera yaw (Rot_Z) across
    /// the camera change, so the view heading does not jump.
    /// </summary>
    public static void SetZoom(bool IsZoom)
    {
        if (H_camera.FreeCameraMode) return;

        if (H_Core.Main_Gameplay)
        {
            zoom = IsZoom;

            if (IsZoom)
            {
                // Zooming needs the additional UI and all notification slots visible, so they are
                // switched on when that UI was hidden.
                if (NEW_UI_aditional.singletne.gameObject.activeSelf == false)
                {
                    NEW_UI_aditional.singletne.gameObject.SetActive(true);

                    for (int i = 0; i < H_Notify.singletone.Notify.Length; i++)
                    {
                        H_Notify.singletone.Notify[i].gameObject.SetActive(true);
                    }
                }

                float newRotationZ = H_camera.CurCamera.Rot_Z;
                H_camera.ChangeCamera("H_Camera_Zoom");
                // Sets both current and target Rot_X to 720, so the zoom camera does not ease in
                // from its previous pitch.
                H_camera.CurCamera.Rot_X = H_camera.CurCamera.Targ_Rot_X = 720;
                H_camera.CurCamera.Rot_Z = H_camera.CurCamera.Targ_Rot_Z = newRotationZ;

                T_Core.MyShip.SetShipView(Ship.ViewType.Zoom);

                ConfigPanel.Singleton.CurrentHelpDataMobile = null;
            }
            else
            {
                NEW_UI_aditional.singletne.UI_Zoom.SetActive(false);

                float newRotationZ = H_camera.CurCamera.Rot_Z;
                H_camera.ChangeCamera("H_Camera_Main");

                H_camera.CurCamera.Rot_Z = newRotationZ;
                H_camera.CurCamera.Targ_Rot_Z = newRotationZ;

                // Restores the ship view that matches the current camera mode.
                if (Auto_camera.FirstPerson)
                {
                    T_Core.MyShip.SetShipView(Ship.ViewType.FirstPerson);
                }
                else
                {
                    T_Core.MyShip.SetShipView(Ship.ViewType.Default);
                }

                ConfigPanel.Singleton.Call_BACK();
            }
        }
    }

    /// <summary>
    /// Refreshes the shoot and zoom button icons from equipment slots 36 and 9, and the
    /// selected-ammo badge. A negative slot entry means nothing is equipped; for zoom this leaves
    /// ICON_ZOOM.sprite null, which ProcessControlls reads as no spyglass. If the selected ammo
    /// stack has run out, the selection is cleared before the badge is drawn.
    /// </summary>
    public void UpdatemainPanel()
    {
        // BUTTON SHOOT ICON
        if (SavesManager.Profile.allSlotsEqIndx[36].Get() >= 0)
        {
            // The equipment slot stores an inventory index, itemProduct maps it to a catalogue
            // index, and Tovars maps that to the item whose icon is shown.
            Tovar my_gun = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[SavesManager.Profile.allSlotsEqIndx[36]]];

            CANON_SHOOT_BUTTON_ICON.sprite = ConfigPanel.GetIconTovar(my_gun);
        }
        else
        {
            CANON_SHOOT_BUTTON_ICON.sprite = DefaultCanon;
        }

        // BUTTON ZOOM ICON
        if (SavesManager.Profile.allSlotsEqIndx[9].Get() >= 0)
        {
            Tovar my_gun = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[SavesManager.Profile.allSlotsEqIndx[9]]];

            ICON_ZOOM.sprite = ConfigPanel.GetIconTovar(my_gun);
        }
        else
        {
            ICON_ZOOM.sprite = null;
        }

        if (SavesManager.Profile.selectedAmunition_index != -1 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] == 0)
        {
            SelectedAmunition = null;
            SavesManager.Profile.selectedAmunition_index = -1;
        }

        // The badge shows only when both the static Tovar and the saved index are set; otherwise
        // both are cleared so they stay in step.
        if (SelectedAmunition != null && SavesManager.Profile.selectedAmunition_index != -1)
        {
            SelectedAmunIcon.gameObject.SetActive(true);
            SelectedAmunIcon.sprite = ConfigPanel.GetIconTovar(SelectedAmunition);
            SelectedAmunText.text = SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index].Get().ToString();
        }
        else
        {
            SelectedAmunIcon.gameObject.SetActive(false);
            SelectedAmunText.text = " ";
            SelectedAmunition = null;
            SavesManager.Profile.selectedAmunition_index = -1;
        }
    }

    /// <summary>
    /// Popup slot click: translates the slot through Potencial_Amun_Index, selects that stack
    /// manually, then closes the popup.
    /// </summary>
    public void SelectAmunitionSlot(int slot)
    {
        SetAmunition(Potencial_Amun_Index[slot], false);

        AmunList_group.SetActive(false);
    }

    /// <summary>
    /// Fires each broadside that is reloaded and has a target, using the selected ammo. A side
    /// counts as reloaded once AUTO_reload exceeds __ReloadSpeed / (0.1 + Efective_Case × 0.9): 10
    /// / 1.0 = 10 at full case efficiency, or 10 / 0.55 ≈ 18.2 at half. Precision is 0.3 plus up to
    /// 0.7 by aim time, so 1.15 s of 2.3 s gives 0.65. A fired side resets its aim time and reload
    /// counter and hides its telegraph. Firing both sides in one call advances the Manuevers
    /// achievement.
    /// </summary>
    public void Manual_Shoot()
    {
        if (!isDisabledShooting)
        {
            float PrecissionSlot = (0.3f + ((0.7f / PrecissionShootTime) * T_Core.MyShip.PrecissionTime_LEFT));
            int shoot_result = 0;
            int shoot_result_total = 0;

            if (T_Core.MyShip.AUTO_reload_left > (ConfigPanel.__ReloadSpeed / (0.1f + (ConfigPanel.Efective_Case * 0.9f))) && T_Core.MyShip.Telegraph_LEFT.MyTargets[0] != null)
            {
                // No shot is tried without a selected, non-empty ammo stack; shoot_result stays 0
                // and nothing below runs for this side.
                if (SavesManager.Profile.selectedAmunition_index >= 0 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
                {
                    shoot_result = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, true, false, PrecissionSlot, true);
                }

                if (shoot_result != 0)
                {
                    shoot_result_total++;

                    // Random.Range(0, 100) below cinematicCameraDuration makes that setting a
                    // percentage chance. The cinematic is skipped while the cooldown runs or while
                    // pointer 0 is pressed or held, or pointer 1 is held.
                    if (UnityEngine.Random.Range(0, 100) < SingletonMonoBehaviour<SavesManager>.Instance.Settings.cinematicCameraDuration && cinematic_culldown <= 0f && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                    {
                        if (T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO != null)
                        {
                            // The left side uses damage cameras 0 to 3 (Range excludes 4), and the
                            // right side below uses 4 to 7. The target's CameraOffsetGO is passed
                            // as the focus when it exists.
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], CinematicSeconds, T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO.transform);
                        }
                        else
                        {
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], CinematicSeconds);
                        }

                        cinematic_culldown = cinematic_culldown_set;
                    }

                    T_Core.MyShip.PrecissionTime_LEFT = 0;

                    // With the reload debuff the counter restarts at −5, adding five to the wait;
                    // an active totem buff 1 then takes two off.
                    if (T_Core.MyShip.debuf_C_reload)
                    {
                        T_Core.MyShip.AUTO_reload_left = -5;
                    }
                    else
                    {
                        T_Core.MyShip.AUTO_reload_left = 0;
                    }

                    if (SavesManager.Profile.totemBuffs[1] > 0)
                    {
                        T_Core.MyShip.AUTO_reload_left += 2;
                    }

                    T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                    T_Core.MyShip.TargetLeft.GetComponent<Ship>().ChangeMyAimState(false);
                }
            }

            PrecissionSlot = (0.3f + ((0.7f / PrecissionShootTime) * T_Core.MyShip.PrecissionTime_RIGHT));
            shoot_result = 0;

            if (T_Core.MyShip.AUTO_reload_right > (ConfigPanel.__ReloadSpeed / (0.1f + (ConfigPanel.Efective_Case * 0.9f))) && T_Core.MyShip.Telegraph_RIGHT.MyTargets[0] != null)
            {
                if (SavesManager.Profile.selectedAmunition_index >= 0 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
                {
                    shoot_result = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, false, true, PrecissionSlot, true);
                }

                if (shoot_result != 0)
                {
                    shoot_result_total++;
                    if (UnityEngine.Random.Range(0, 100) < SingletonMonoBehaviour<SavesManager>.Instance.Settings.cinematicCameraDuration && cinematic_culldown <= 0f && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                    {
                        if (T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO != null)
                        {
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], CinematicSeconds, T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO.transform);
                        }
                        else
                        {
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], CinematicSeconds);
                        }

                        cinematic_culldown = cinematic_culldown_set;
                    }

                    T_Core.MyShip.PrecissionTime_RIGHT = 0;

                    if (T_Core.MyShip.debuf_C_reload)
                    {
                        T_Core.MyShip.AUTO_reload_right = -5;
                    }
                    else
                    {
                        T_Core.MyShip.AUTO_reload_right = 0;
                    }

                    if (SavesManager.Profile.totemBuffs[1] > 0)
                    {
                        T_Core.MyShip.AUTO_reload_right += 2;
                    }

                    T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
                    T_Core.MyShip.TargetRight.GetComponent<Ship>().ChangeMyAimState(false);
                }
            }

            if (shoot_result_total == 2)
            {
                SavesManager.Profile.achievements.UpdateAchievement(Achievement.Manuevers, 1);
            }
        }
    }

    /// <summary>
    /// The sail button cycles 0 → 0.5 → 1 → 0 using exact float equality, so any other target
    /// speed, such as 0.3, falls to the stop branch. Stopping also cancels point-to-swim and zeroes
    /// the rudder.
    /// </summary>
    public void Toggle_Speed()
    {
        if (!isDisabledShipSails)
        {
            if (T_Core.MyShip.Ship_TargetSpeed == 0.0f)
            {
                SetParusSpeed(0.5f);
                Set_spd_Icon(50);
            }
            else
                if (T_Core.MyShip.Ship_TargetSpeed == 0.5f)
                {
                    SetParusSpeed(1.0f);
                    Set_spd_Icon(100);
                }
                else
                {
                    PointTarget = false;
                    TrackHlight.Stop();

                    SetParusSpeed(0.0f);
                    Set_spd_Icon(0);

                    T_Core.MyShip.Ship_RotationChange = 0.0f;
                }
        }
    }

    public void setLeft_touch(bool set)
    {
        Pressed_Left = set;
    }

    public void setRight_touch(bool set)
    {
        Pressed_Right = set;
    }

    /// <summary>
    /// Leaves mouse-look mode for both the zoom and main cameras and restores the cursor; it does
    /// nothing when mouse-look is off.
    /// </summary>
    public void ExitMouseLook()
    {
        if (H_input.MouseMoveCam_ON)
        {
            H_input.MouseMoveCam_ON = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;

            H_input.Show_Cursor();
            H_input.SetCursorLockState();
        }
    }

    /// <summary>
    /// The turn helpers ease Ship_RotationChange toward −1, +1 or 0 through H_math.Fade with a rate
    /// argument of 2. ProcessControlls calls one of them each frame during manual steering.
    /// </summary>
    public void Rot_LEFT()
    {
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1f, 2);
    }

    public void Rot_RIGHT()
    {
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1f, 2);
    }

    public void Rot_STOP()
    {
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0f, 2);
    }

    /// <summary>
    /// Only 0 and 50 are matched; every other value, 100 included, shows the full-sail icon.
    /// </summary>
    public void Set_spd_Icon(int parus)
    {
        if (parus == 0)
        {
            SpeedToggle_Icon.sprite = ParusIcon_0;
        }
        else if (parus == 50)
        {
            SpeedToggle_Icon.sprite = ParusIcon_50;
        }
        else
        {
            SpeedToggle_Icon.sprite = ParusIcon_100;
        }
    }

    /// <summary>
    /// Toggles the ammo popup. On open it hides every slot, then fills one slot per cannonball
    /// stack in the hold (itemWhere 0) whose item is not the selected one. It records each
    /// inventory index in Potencial_Amun_Index and stops when all slots are used. Stacks are
    /// compared by catalogue item, so another stack of the selected ammo is not offered.
    /// </summary>
    public void OpenList()
    {
        if (AmunList_group.activeSelf)
        {
            AmunList_group.SetActive(false);
        }
        else
        {
            for (int i = 0; i < AmunList.Length; i++)
            {
                AmunList[i].SetActive(false);
            }

            int ShowCount = 0;

            for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
            {
                if (SavesManager.Profile.itemCount[i] > 0 && SavesManager.Profile.itemWhere[i] == 0 && SavesManager.Profile.itemProduct[i] >= 0)
                {
                    Tovar my_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[i]];

                    if (my_tovar._Type == AWE_global.SlotType.Canonballs && my_tovar != SelectedAmunition)
                    {
                        Potencial_Amun_Index[ShowCount] = i;

                        // Show Amunition Slot
                        AmunList[ShowCount].SetActive(true);

                        AmunList_icon[ShowCount].sprite = ConfigPanel.GetIconTovar(my_tovar);
                        AmunList_text[ShowCount].text = SavesManager.Profile.itemCount[i].Get().ToString();

                        ShowCount++;

                        if (ShowCount == AmunList.Length) break;
                    }
                }
            }

            AmunList_group.SetActive(true);
        }
    }

    /// <summary>
    /// Auto-selects the first cannonball stack only when nothing is selected. Because Auto is set,
    /// the slot argument does not decide the stack.
    /// </summary>
    public void SetAmunitionIfEmpty()
    {
        if(SelectedAmunition == null)
        {
            SetAmunition(0,true);
        }
    }

    /// <summary>
    /// Selects ammunition by inventory index. It scans instead when Auto is true or the index is
    /// negative, empty, outside the hold, unmapped or not cannonballs, and the scan takes the first
    /// cannonball stack in the hold. When the scan finds nothing, the previous selection stays, and
    /// UpdatemainPanel at the end clears it if its stack is empty.
    /// </summary>
    public void SetAmunition(int Int_Slot_link, bool Auto)
    {
        if (Int_Slot_link < 0)
        {
            Auto = true;
        }
        else if (SavesManager.Profile.itemCount[Int_Slot_link] <= 0 || SavesManager.Profile.itemWhere[Int_Slot_link] != 0 || SavesManager.Profile.itemProduct[Int_Slot_link] < 0)
        {
            Auto = true;
        }
        else
        {
            Tovar my_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[Int_Slot_link]];

            if (my_tovar._Type != AWE_global.SlotType.Canonballs)
            {
                Auto = true;
            }
        }



        if (Auto)
        {
            for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
            {
                if (SavesManager.Profile.itemCount[i] > 0 && SavesManager.Profile.itemWhere[i] == 0 && SavesManager.Profile.itemProduct[i] >= 0)
                {
                    Tovar my_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[i]];

                    if (my_tovar._Type == AWE_global.SlotType.Canonballs)
                    {
                        SelectedAmunition = my_tovar;
                        SavesManager.Profile.selectedAmunition_index = i;
                        break;
                    }
                }
            }
        }
        else
        {
            SelectedAmunition = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[Int_Slot_link]];
            SavesManager.Profile.selectedAmunition_index = Int_Slot_link;
        }

        // After the first shot, changing ammo costs a full reload on both sides, with the same −5
        // debuff and +2 totem rules as Manual_Shoot.
        if (SelectedAmunition != null)
        {
            if (!NoShootsYet)
            {
                if (T_Core.MyShip.debuf_C_reload)
                {
                    T_Core.MyShip.AUTO_reload_left = -5;
                    T_Core.MyShip.AUTO_reload_right = -5;
                }
                else
                {
                    T_Core.MyShip.AUTO_reload_left = 0;
                    T_Core.MyShip.AUTO_reload_right = 0;
                }

                if (SavesManager.Profile.totemBuffs[1] > 0)
                {
                    T_Core.MyShip.AUTO_reload_left += 2f;
                    T_Core.MyShip.AUTO_reload_right += 2f;
                }
            }

            // Telegraph length is (__distance_addon + the ammo's _distance) × DistanceEtalon, for
            // example (2 + 5) × 10 = 70, with width WIDE.
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line(ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon + (SelectedAmunition._distance * AdvCnfg.DistanceEtalon), WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line(ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon + (SelectedAmunition._distance * AdvCnfg.DistanceEtalon), WIDE);

            if (!NoShootsYet)
            {
                T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
            }
        }
        else
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }

        // Runs after the telegraphs are sized, because SetPrecission reuses their current Radius,
        // and before UpdatemainPanel redraws the badge.
        SetPrecission();

        UpdatemainPanel();
    }

    /// <summary>
    /// Registers this instance and its two event handlers. OnDestroy removes the same two
    /// subscriptions, so the pair must stay matched.
    /// </summary>
    void Awake()
    {
        singletone = this;

        InGameEventManager.Subsribe(InGameEvents.OnSettingsLoaded, OnSettingsLoaded);
        InGameEventManager.Subsribe(InGameEvents.OnItemsCountChanged, OnRumCountChanged);
    }

    void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnSettingsLoaded, OnSettingsLoaded);
        InGameEventManager.Unsubsribe(InGameEvents.OnItemsCountChanged, OnRumCountChanged);
    }

    /// <summary>
    /// Sets the sail target as a fraction from 0 to 1, except while boarding or while the boarding
    /// result is open. The sail sound and crew shout play only when the new value is more than 0.2
    /// from the current target and the 10-second block has run out. The block restarts on every
    /// call that passes the timer check, even a silent one such as 0.5 → 0.6. The sail visuals are
    /// refreshed in every case.
    /// </summary>
    public void SetParusSpeed(float speedSet01)
    {
        if (T_Core.MyShip.UnderAbordage == null && !BoardingResult.activeSelf)
        {
            if (SoundScreamBlock <= 0)
            {
                SoundScreamBlock = 10;

                if (Math.Abs(speedSet01 - T_Core.MyShip.Ship_TargetSpeed) > 0.2f)
                {
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.DeployingSails[0], T_Core.MyShip.transform.position, 1.0f, 1.0f, 11f);
                    T_Core.MySelf.PutTeamScreem(T_Core.MyShip.transform.position);
                }
            }

            T_Core.MyShip.Ship_TargetSpeed = speedSet01;
        }

        T_Core.MyShip.SailsRefresh();
    }

    /// <summary>
    /// The button handlers store held state crosswise: INCREASE drives PressedDEC, which raises
    /// ShootRotation in ProcessControlls, and DECREASE drives PressedINC, which lowers it.
    /// </summary>
    public void RotateTelegraph_INCREASE(bool increase)
    {
        if (!isDisabledCannonRotation)
        {
            PressedDEC = increase;
        }
    }

    public void RotateTelegraph_DECREASE(bool increase)
    {
        if (!isDisabledCannonRotation)
        {
            PressedINC = increase;
        }
    }

    /// <summary>
    /// Resets aim time on both sides and recomputes PrecissionShootTime = __ShootZone_PrecisTime ×
    /// 0.1 / (0.1 + Efective_Case × 0.9), so 23 at full efficiency gives 2.3 s. It re-applies the
    /// telegraph lines at their current radius, or hides them when no ammo is selected.
    /// </summary>
    public void SetPrecission()
    {
        T_Core.MyShip.PrecissionTime_LEFT = 0;
        T_Core.MyShip.PrecissionTime_RIGHT = 0;

        PrecissionShootTime = (ConfigPanel.__ShootZone_PrecisTime * 0.1f) / (0.1f + (ConfigPanel.Efective_Case * 0.9f));

        if (SelectedAmunition != null)
        {
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line(T_Core.MyShip.Telegraph_LEFT.Radius, WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line(T_Core.MyShip.Telegraph_RIGHT.Radius, WIDE);
        }
        else
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }
    }

    /// <summary>
    /// Activates the artefact in slot loc. FindNearesShip stores its result in NearestEnemyShip, so
    /// each result is read right after its call: a presence check at Ship.searchRadius, then three
    /// more searches with different arguments, all passed to RunArtefact. A final search refreshes
    /// EnemyInAGR.
    /// </summary>
    public void DownArtefacet(int loc)
    {
        if (!isDisabledArtefact)
        {
            bool enemy_in_view = false;

            T_Core.MyShip.FindNearesShip(false, Ship.searchRadius, true, true);
            enemy_in_view = T_Core.MyShip.NearestEnemyShip != null;

            T_Core.MyShip.FindNearesShip(false, 210f, true, true);
            Ship vision = T_Core.MyShip.NearestEnemyShip;

            T_Core.MyShip.FindNearesShip(true, 210f, false, true);
            Ship limonka = T_Core.MyShip.NearestEnemyShip;

            T_Core.MyShip.FindNearesShip(true, 2.5f, false, false);
            Ship nexShip = T_Core.MyShip.NearestEnemyShip;

            T_Core.MyShip.RunArtefact(loc, 1, vision, limonka, nexShip, enemy_in_view, true);

            T_Core.MyShip.FindNearesShip(true, Ship.searchRadius, false, true);
            EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
        }
    }

    /// <summary>
    /// Requests one collect-all pass: ProcessPickup runs on the next frame with
    /// PickUpAllWithPercent set, and the loot indicator stays off until that pass recomputes it.
    /// </summary>
    public void PickUP()
    {
        PickUpAllWithPercent = true;
        CheckPickUp = -1f;

        AnyLootAround = false;
    }

    /// <summary>
    /// Opens the spyglass when not zoomed, not boarding, with no boarding result open and the
    /// spyglass not disabled. Held turn buttons are released and the chat input is hidden first.
    /// </summary>
    public void Zoom_Btn_Act()
    {
        if (!zoom && !BoardingResult.activeSelf && T_Core.MyShip.UnderAbordage == null && !isDisabledSpyGlass)
        {
            setLeft_touch(false);
            setRight_touch(false);

            H_Network.singletone.NewChatInput.gameObject.SetActive(false);

            SetZoom(true);
            BlockUnzoomOneFrame = 10;
        }
    }

    /// <summary>
    /// Makes each filled artefact slot's button interactable when energy covers its cost plus that
    /// slot's perk cost, its activation timer is at or below zero, and artefacts are not disabled.
    /// Empty slots are left unchanged.
    /// </summary>
    public void CheckArtefactEnabing()
    {
        for (int i = 0; i < T_Core.MyShip.ArtefactsLimit; i++)
        {
            if (T_Core.MyShip.ArtefactTovar[i] != null)
            {
                bool isEnabled = SavesManager.Profile.currentArtefactPower >= (T_Core.MyShip.ArtefactTovar[i]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[i]) && ConfigPanel.ArtefactACTIVATION[i] <= 0 && !isDisabledArtefact;
                Artefact_ICON[i].interactable = isEnabled;
            }
        }
    }

    public void OnSettingsLoaded(object obj)
    {
        settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
    }

	/// <summary>
	/// Reads the settings, hides the boarding waiter and forces the normal camera. It moves the
	/// victory speed-up UI under the morale bar as its first child, so it draws behind its
	/// siblings, and leaves the track highlight stopped with emission enabled.
	/// </summary>
	void Start ()
    {
        settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;

        PCBoardingWaiter.SetActive(false);

        NewControlling.SetZoom(false);

        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.transform.SetParent(MORALE_BAR_speed);
        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.transform.SetAsFirstSibling();

        var main = TrackHlight.emission;
        main.enabled = true;
        TrackHlight.Stop();
    }

    /// <summary>
    /// Counts stereo 3D play in fixed time. Past 3600 seconds it waits until the global map is
    /// shown, then resets the counter and asks the player; the off choice turns TV3DRender off.
    /// </summary>
    private void FixedUpdate()
    {
        if (H_camera.Stereo3D)
        {
            timer3D += Time.fixedDeltaTime;

            if (timer3D > 3600f && NewGlobalMap.MapShowed)
            {
                timer3D = 0f;
                H_Message.ShowMessage("TooLong3D", "close", "off", () => { }, () => SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender = false);
            }
        }
        else if (timer3D != 0f)
        {
            timer3D = 0f;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Controls run first, even while the map is shown; the HUD and sea logic below stop while
        // the map is open.
        ProcessControlls();

        if (NewGlobalMap.MapShowed)
        {
            return;
        }

        if (T_Core.MyShip != null && !T_Core.MyShip.DEFEATED && H_Core.Main_Gameplay)
        {
            UpdateMyShip();
        }

        if (H_Core.Main_Gameplay)
        {
            ProcessSeaMovement();
        }
	}

    /// <summary>
    /// Per-frame HUD and state for the player's ship. It covers speed text, the pickup timer, the
    /// wheel, manoeuvre sounds, click-to-unzoom, artefact energy, reload and precision displays,
    /// cinematic timers, the half-second tick and the boarding check every 0.1 s.
    /// </summary>
    void UpdateMyShip()
    {
        // Wind factor to signed percent: 1.25 shows +25%, 0.8 shows −20% in the warning colour,
        // and 1.0 shows 0%.
        Speed_Percent_text.text = Mathf.RoundToInt((Player_Wind_Affect_keeper * 100f) - 100f).ToString() + "%";

        if ((Player_Wind_Affect_keeper * 100f) - 100f > 0f)
        {
            Speed_Percent_text.text = Speed_Percent_text.text.Insert(0, "+");
        }

        if (Player_Wind_Affect_keeper < 1f)
        {
            Speed_Percent_text.color = new Color32(248, 107, 66, 255); // F86B42
        }
        else
        {
            Speed_Percent_text.color = new Color32(238, 255, 161, 255); // EEFFA1
        }

        if (SoundScreamBlock > 0)
        {
            SoundScreamBlock -= Time.deltaTime;
        }

        // Loot is scanned twice a second, or on the next frame after PickUP sets the timer
        // negative.
        CheckPickUp -= Time.deltaTime;
        if (CheckPickUp < 0f)
        {
            CheckPickUp = 0.5f;
            ProcessPickup();
        }

        T_Core.MyShip.ShootPrecission_z = ConfigPanel.__ShootZone_Precis;

        // Stearn Rotation
        if (Auto_camera.FirstPerson)
        {
            T_Core.MyShip.Wheel.localRotation = Quaternion.Euler(0f, -Roter, 0f);
        }

        // Boating sound
        if ((T_Core.MyShip.Ship_RotationChange) > 0.95f && !RightSound)
        {
            RightSound = true;
            LeftSound = false;

            H_Sound_Music.PlayClipAt(ManeurRight, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7f);
        }

        if ((T_Core.MyShip.Ship_RotationChange) < -0.95f && !LeftSound)
        {
            LeftSound = true;
            RightSound = false;

            H_Sound_Music.PlayClipAt(ManeurLeft, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7f);
        }
        // ZOOM RESET BY CLICK

        if (zoom)
        {
            // A click or either zoom key closes the spyglass, unless BlockUnzoomOneFrame is still
            // counting down or a chat, menu or settings window is open.
            if (H_input.Click[0] || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.Zoom]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.Zoom_keyb]))
            {
                if (BlockUnzoomOneFrame == 0 && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf && !H_Menu.singletone.Menu.activeSelf && !settingsWindows.activeSelf)
                {
                    SetZoom(false);
                }
            }
        }
        if (BlockUnzoomOneFrame > 0)
        {
            BlockUnzoomOneFrame--;
        }

        // ARTEFACT ENERGY FILLER
        if (ConfigPanel.__ArtefMagicMax != 0 && ConfigPanel.ActiveArtefacts != -1)
        {
            // The filler shows energy as a fraction of __ArtefMagicMax. The zero check avoids
            // dividing by zero, and the update is skipped when ActiveArtefacts is −1.
            ArtefactPower.value = (SavesManager.Profile.currentArtefactPower * 1.0f) / ConfigPanel.__ArtefMagicMax;
        }

        // RELOAD UPDATE AND TIME

        float RememberCopy_LEFT = Mathf.Clamp((ConfigPanel.__ReloadSpeed / (0.1f + (ConfigPanel.Efective_Case * 0.9f))) - T_Core.MyShip.AUTO_reload_left, 0, 100);
        // Seconds left per side: the reload threshold minus the AUTO_reload counter, clamped to
        // 0..100. Zero means that side can fire in Manual_Shoot.
        float RememberCopy_RIGHT = Mathf.Clamp((ConfigPanel.__ReloadSpeed / (0.1f + (ConfigPanel.Efective_Case * 0.9f))) - T_Core.MyShip.AUTO_reload_right, 0, 100);

        // '!' marks that no ammo is selected. When ready, the text shows precision as
        // ShootPrecission_z times the 0.3..1.0 aim factor, for example 80 × 0.65 = 52%; it is
        // blank before aiming starts, and the dial sits at half.
        if (RememberCopy_LEFT == 0 || SelectedAmunition == null)
        {
            if (SelectedAmunition == null)
            {
                NEW_UI_aditional.singletne.ReloadTimeL.text = "!";
                NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0;
            }
            else
            {
                float value = T_Core.MyShip.ShootPrecission_z;
                float PrecissionSlot = value * (0.3f + ((0.7f / PrecissionShootTime) * T_Core.MyShip.PrecissionTime_LEFT));

                if (T_Core.MyShip.PrecissionTime_LEFT > 0)
                {
                    NEW_UI_aditional.singletne.ReloadTimeL.text = Mathf.RoundToInt(PrecissionSlot).ToString() + "%";
                }
                else
                {
                    NEW_UI_aditional.singletne.ReloadTimeL.text = string.Empty;
                }

                NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f;
            }
        }
        else
        {
            // Under one second the countdown shows one decimal, otherwise whole seconds.
            if (RememberCopy_LEFT <= 1f)
            {
                NEW_UI_aditional.singletne.ReloadTimeL.text = RememberCopy_LEFT.ToString("0.0") + " " + H_Localization.GetTextLang("sec");
            }
            else
            {
                NEW_UI_aditional.singletne.ReloadTimeL.text = RememberCopy_LEFT.ToString("0") + " " + H_Localization.GetTextLang("sec");
            }

            // The dial fills from 0 to 0.5 during reload: with a 10 s threshold and 4 s left it
            // shows 0.5 − 0.4 × 0.5 = 0.3.
            NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f - (1f / (ConfigPanel.__ReloadSpeed / (0.1f + (ConfigPanel.Efective_Case * 0.9f))) * RememberCopy_LEFT) * 0.5f;
        }


        if (RememberCopy_RIGHT == 0 || SelectedAmunition == null)
        {
            if (SelectedAmunition == null)
            {
                NEW_UI_aditional.singletne.ReloadTimeR.text = "!";
                NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0;
            }
            else
            {
                float value = T_Core.MyShip.ShootPrecission_z;
                float PrecissionSlot = value * (0.3f + ((0.7f / PrecissionShootTime) * T_Core.MyShip.PrecissionTime_RIGHT));

                if (T_Core.MyShip.PrecissionTime_RIGHT > 0)
                {
                    NEW_UI_aditional.singletne.ReloadTimeR.text = Mathf.RoundToInt(PrecissionSlot).ToString() + "%";
                }
                else
                {
                    NEW_UI_aditional.singletne.ReloadTimeR.text = string.Empty;
                }

                NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f;
            }

        }
        else
        {
            if (RememberCopy_RIGHT <= 1f)
            {
                NEW_UI_aditional.singletne.ReloadTimeR.text = RememberCopy_RIGHT.ToString("0.0") + " " + H_Localization.GetTextLang("sec");
            }
            else
            {
                NEW_UI_aditional.singletne.ReloadTimeR.text = RememberCopy_RIGHT.ToString("0") + " " + H_Localization.GetTextLang("sec");
            }

            NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f - (1f / (ConfigPanel.__ReloadSpeed / (0.1f + (ConfigPanel.Efective_Case * 0.9f))) * RememberCopy_RIGHT) * 0.5f;
        }

        if (cinematic_culldown > 0)
        {
            cinematic_culldown -= Time.deltaTime;
        }

        // While a cinematic runs, camera follow turns on once less than 1.95 s remain and a follow
        // object exists; at zero, Auto_camera.OffRakurs is called.
        if (cinematic > 0)
        {
            cinematic = cinematic - Time.deltaTime;
            H_camera.CurCamera.Rot_As_Fallow_Active = cinematic < 1.95f && H_camera.CurCamera.Rot_As_Fallow_object != null;
            if (cinematic <= 0)
            {
                Auto_camera.OffRakurs();
            }
        }

        timer05 += Time.deltaTime;

        if (timer05 > 0.5f)
        {
            timer05 = 0f;
            Update2PerSec();
        }

        // The waiter fill grows by 0.33 per second while not boarding, reaching 1 after about
        // three seconds; the 0.1 s check below reads it.
        if (PCBoardingWaiter.activeSelf)
        {
            if (T_Core.MyShip.UnderAbordage == null)
            {
                PCBoardingTimer.fillAmount += 0.33f * Time.deltaTime;
            }
        }

        timer01 += Time.deltaTime;

        if (timer01 > 0.1f)
        {
            timer01 = 0;
            // Boarding
            if (T_Core.MyShip.UnderAbordage == null)
            {
                // The squared distances start far out of range, so no boarding triggers unless one
                // of the two checks below overwrites them.
                float D1 = 10000;
                float D2 = 10000;

                // The first check measures the enemy's centre against this ship's active boarding
                // areas. It needs this ship undefeated and an enemy that is not defeated, not yet
                // boarded, not being boarded, and whose MultiplayerName has at most one character.
                if (T_Core.MyShip.NearestEnemyShip != null && !T_Core.MyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.BoardedOnce && T_Core.MyShip.NearestEnemyShip.MultiplayerName.Length <= 1 && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null)
                {
                    if (T_Core.MyShip.BoardingArea1.activeSelf || T_Core.MyShip.BoardingArea2.activeSelf)
                    {
                        D1 = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea1.transform.position).sqrMagnitude;
                        D2 = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea2.transform.position).sqrMagnitude;
                    }
                }

                // Проотвник согласен сдаться
                if (T_Core.MyShip.NearestEnemyShip != null && T_Core.MyShip.case_HP.Get() > 0 &&
                T_Core.MyShip.NearestEnemyShip.BoardedOnce &&
                !T_Core.MyShip.NearestEnemyShip.DEFEATED)
                {
                    // An enemy already boarded once and not yet defeated is marked DEFEATED here,
                    // as long as this ship still has hull.
                    T_Core.MyShip.NearestEnemyShip.DEFEATED = true;
                }

                if (T_Core.MyShip.NearestEnemyShip != null && T_Core.MyShip.team_HP.Get() > 0 && T_Core.MyShip.case_HP.Get() > 0 &&
                    !T_Core.MyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.DEFEATED && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null && !T_Core.MyShip.NearestEnemyShip.BoardedOnce)
                {
                    // The second check measures this ship's centre against the enemy's boarding
                    // areas and overwrites D1 and D2 when either area exists and is active. It
                    // needs crew and hull HP on this ship.
                    if (T_Core.MyShip.NearestEnemyShip.BoardingArea1 != null && T_Core.MyShip.NearestEnemyShip.BoardingArea1.activeSelf || T_Core.MyShip.NearestEnemyShip.BoardingArea2 != null && T_Core.MyShip.NearestEnemyShip.BoardingArea2.activeSelf)
                    {
                        D1 = (T_Core.MyShip.NearestEnemyShip.BoardingArea1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                        D2 = (T_Core.MyShip.NearestEnemyShip.BoardingArea2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                    }
                }

                // 0.3 is a squared distance, so the trigger radius is about 0.55. Entering range
                // shows the waiter with an empty timer; leaving range hides and resets it.
                if (D1 < 0.3f || D2 < 0.3f)
                {
                    if (!PCBoardingWaiter.activeSelf)
                    {
                        if (T_Core.MyShip.UnderAbordage == null)
                        {
                            PCBoardingWaiter.SetActive(true);
                            PCBoardingTimer.fillAmount = 0f;
                        }
                    }

                    // When the timer is full, both ships are linked as each other's boarding
                    // partner, the enemy records this ship as its last hitter and is marked as
                    // boarded once, and the boarding scene starts through the black-screen
                    // transition.
                    if (PCBoardingTimer.fillAmount >= 1)
                    {
                        PCBoardingWaiter.SetActive(false);
                        PCBoardingTimer.fillAmount = 0;

                        T_Core.MyShip.UnderAbordage = T_Core.MyShip.NearestEnemyShip;
                        T_Core.MyShip.NearestEnemyShip.UnderAbordage = T_Core.MyShip;
                        T_Core.MyShip.UnderAbordage.lastHitedBy = T_Core.MyShip;
                        T_Core.MyShip.NearestEnemyShip.BoardedOnce = true;

                        var startBoarding = new H_Core.H_delegate(()=>
                        {
                            Explore.Singletone.InitBoarding();
                        });

                        H_blackScreen.CallBlackScreen(startBoarding);
                    }
                }
                else if (PCBoardingWaiter.activeSelf)
                {
                    PCBoardingWaiter.SetActive(false);
                    PCBoardingTimer.fillAmount = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each frame it updates world position bookkeeping. A grid-cell change triggers OpenWorld, and
    /// the day clock advances by 0.019 per second. A map waypoint is placed whenever the ship has
    /// moved more than √95 ≈ 9.7 from the last one; each waypoint also adds to the distance
    /// statistic and updates the fog of war.
    /// </summary>
    void ProcessSeaMovement()
    {
        int CoordX = NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD);
        int CoordY = NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD);

        if (PrevOWcrdX == -7777) PrevOWcrdX = CoordX;
        if (PrevOWcrdY == -7777) PrevOWcrdY = CoordY;

        if (PrevOWcrdX != CoordX || PrevOWcrdY != CoordY)
        {
            PrevOWcrdX = CoordX;
            PrevOWcrdY = CoordY;

            NewGlobalMap.singletone.OpenWorld(false, true);
        }

        // The second argument says whether no enemy is within vision range.
        NewGlobalMap.DayProcAdd(0.019f * Time.deltaTime, EnemyInVISION == null);

        // Waypoints on map in sea.
        if (NewGlobalMap.WriteFromOpenWorld >= NewGlobalMap.singletone.WayPoints.Length - 1)
        {
            // The waypoint index wraps at Length − 1 and then advances, so it runs from 1 to
            // Length − 1: with 5 points, 4 wraps to 0 and is raised to 1. It advances every frame,
            // whether or not a point is written.
            NewGlobalMap.WriteFromOpenWorld = 0;
        }

        if (NewGlobalMap.WriteFromOpenWorld < NewGlobalMap.singletone.WayPoints.Length - 1)
        {
            NewGlobalMap.WriteFromOpenWorld++;

            if ((T_Core.MyShip.transform.position - NewGlobalMap.OpenWrldLastCrd).sqrMagnitude > 95f)// Проверка на смещение
            {
                // World to map coordinates: add OFFSET, divide by SCALE_COORD, and flatten the
                // height to 0.
                Vector3 your_new_pos = (T_Core.MyShip.transform.position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD;
                your_new_pos.y = 0f;

                NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = your_new_pos;

                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].gameObject.SetActive(true);
                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].sprite = NewGlobalMap.singletone.PassedPointWay;
                // The waypoint arrow is rotated −heading + 90 degrees in the map plane.
                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.localRotation = Quaternion.Euler(0f, 0f, -T_Core.MyShip.Ship_RotationCurr360 + 90);
                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.position = new Vector3(((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD), 0f, ((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD));

                SavesManager.Statictics.distancePassed += 1;

                SingletonMonoBehaviour<FogOfWarSystem>.Instance.ExternalUpdate((T_Core.MyShip.transform.position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD);

                NewGlobalMap.OpenWrldLastCrd = T_Core.MyShip.transform.position;
            }
        }
    }

    /// <summary>
    /// Twice-a-second tick. It refreshes EnemyInAGR (400) and EnemyInVISION (1800), and when an
    /// enemy is near it closes the journal and updates the target HP bars. It may remove one far AI
    /// ship and spawns at most one queued event ship. The last FindNearesShip call leaves
    /// NearestEnemyShip at the 400 search, which the boarding check reads.
    /// </summary>
    void Update2PerSec()
    {
        T_Core.MyShip.FindNearesShip(true, 400f, false, true);
        EnemyInAGR = T_Core.MyShip.NearestEnemyShip;

        if (EnemyInAGR != null)
        {
            if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
            {
                Journal.singletone.Close_Journal();
            }

            for (int i = 0; i < CamAlignHP.Length; i++)
            {
                if (CamShipLink[i] != null)
                {
                    // The HP fill is hull HP over max hull HP, computed in floats.
                    CamAlignHP[i].fillAmount = (1f * CamShipLink[i].case_HP.Get()) / (1f * CamShipLink[i].Max_HP_case.Get());
                }
            }
        }

        T_Core.MyShip.FindNearesShip(false, 1800f, false, true);
        EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

        T_Core.MyShip.FindNearesShip(false, 400f, false, true);

        // Destroying extra AI
        GameObject extraEnemy = T_Core.MyShip.FindFarShip(1900f);

        // The ship from FindFarShip(1900) is destroyed only if it is AI and no ship in
        // Ship.MapShipsArray lies within 1800 of it. Map positions are converted back to world by
        // × SCALE_COORD − OFFSET for that distance.
        if (extraEnemy != null)
        {
            if (extraEnemy.GetComponent<Ship>().is_AI)// Проверка что враг = АИ
            {
                bool stillHaveEnemies = false;

                for (int i = 0; i < Ship.MapShipsArray.Length; i++)
                {
                    float distToTarget = H_math.FindDistance2D_opt(new Vector2(Ship.MapShipsArray[i].transform.position.x * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET.x, Ship.MapShipsArray[i].transform.position.z * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET.z), new Vector2(extraEnemy.transform.position.x, extraEnemy.transform.position.z));
                    if (distToTarget < 1800f)
                    {
                        stillHaveEnemies = true;
                    }
                }

                if (!stillHaveEnemies)
                {
                    Destroy(extraEnemy);
                }
            }
        }

        // Spawning enemies
        if (Events.init_count != -1 && Events.Singletone.init_param.Length - 1 > Events.init_count)
        {
            // Events.init_count walks the spawn queue downward, one entry per tick, while the
            // arrays hold more than init_count + 1 entries; starting at 3, entries 3, 2, 1 and 0
            // spawn over two seconds. In tournament mode or with spawning disabled the entry is
            // still consumed, so it is skipped rather than delayed.
            if (!H_Network.TournamentMode && !isDisabledEnemyShipSpawning)
            {
                // Spawn logics
                T_Core.MySelf.InitShipAsPlayer(Events.Singletone.init_param[Events.init_count], 0, Events.Singletone.init_frac[Events.init_count],
                    Events.Singletone.init_coord[Events.init_count].x, Events.Singletone.init_coord[Events.init_count].y,
                    Events.Singletone.init_angle[Events.init_count], false, true, 0.7f, Events.Singletone.init_as_quest[Events.init_count], Events.Singletone.init_as_questChangeTeam[Events.init_count], Events.Singletone.init_initial_frac[Events.init_count], Events.Singletone.init_loot[Events.init_count]);
                // The reward options and origin come from the same queue entry and are applied to
                // the ship just spawned.
                T_Core.LastSpounedShip.isDisabledRecruitment = Events.Singletone.init_boarding_reward_recruitment[Events.init_count];
                T_Core.LastSpounedShip.isDisabledRepair = Events.Singletone.init_boarding_reward_repair[Events.init_count];

                T_Core.LastSpounedShip.InitedFromHere = Events.Singletone.initEventThis;
            }

            Events.init_count -= 1;
        }
    }

    /// <summary>
    /// Reads input every frame. In main gameplay without the menu it handles spectator moves, the
    /// UI, slow-motion and free-camera hotkeys, cannon side and rotation, and the journal and map
    /// keys. For the player's undefeated ship outside the map it handles camera follow, touch-zoom
    /// guards, point-to-swim, steering, sails, the wheel, shooting, zoom, ammo and artefact keys.
    /// While a blocking window is open, the rudder eases to zero.
    /// </summary>
    void ProcessControlls()
    {
        if (H_Core.Main_Gameplay && !H_Menu.singletone.Menu.activeSelf)
        {
            #region Observer controlls
            // Spectator mode: drag, WASD or the gamepad move the ship object along camera-relative
            // axes, using C1 = −sin and C2 = −cos of the camera yaw. Each held key shifts it by
            // 0.005 × 20 = 0.1 per frame.
            if (H_Network.TournamentSpectator)
            {
                float C1 = -H_math.GRADsin(H_camera.CurCamera.Rot_Z);
                float C2 = -H_math.GRADcos(H_camera.CurCamera.Rot_Z);

                if (H_input.Moving[0] && !H_input.Moving[1])
                {
                    T_Core.MyShip.transform.position += new Vector3(
                        H_input.Frame_delta[0].y * 20f * C1 + H_input.Frame_delta[0].x * 20f * C2, 0f,
                        -(H_input.Frame_delta[0].x * 20f * C1 - H_input.Frame_delta[0].y * 20f * C2));
                }

                Vector2 shiftCrd = Vector2.zero;

                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Left]] || Input.GetKey(KeyCode.A))
                {
                    shiftCrd.x = 0.005f;
                }

                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Right]] || Input.GetKey(KeyCode.D))
                {
                    shiftCrd.x = -0.005f;
                }

                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Up]] || Input.GetKey(KeyCode.W))
                {
                    shiftCrd.y = -0.005f;
                }

                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Down]] || Input.GetKey(KeyCode.S))
                {
                    shiftCrd.y = 0.005f;
                }

                T_Core.MyShip.transform.position += new Vector3(
                        shiftCrd.y * 20f * C1 + shiftCrd.x * 20f * C2, 0f,
                        -(shiftCrd.x * 20f * C1 - shiftCrd.y * 20f * C2));
            }
            #endregion
            #region Additional UI hotkey
            if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.HideUiShow]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.HideUiShow_keyb]))
            {
                NEW_UI_aditional.ToggleUiDisplay();
            }

            if (!H_Network.InRoom && !NewGlobalMap.MapShowed)
            {
                if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SlowMoOn]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SlowMoOn_keyb]))
                {
                    H_Core.ToggleSlowMo();
                }
            }

            if (!NewGlobalMap.MapShowed)
            {
                if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.FreeCamera]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.FreeCamera_keyb]))
                {
                    H_camera.ToggleFreeCamera();
                }
            }
            #endregion
            #region Cannon rotation UI
            // Camera yaw relative to the ship, normalised to 0..360, where below 180 counts as the
            // left side. With the camera at 30° and the ship at 300°: −270 % 360 = −270, +360 =
            // 90, so left.
            float cannonRot = H_camera.CurCamera.Rot_Z - T_Core.MyShip.Ship_RotationCurr360;
            cannonRot %= 360;
            if (cannonRot < 0)
                cannonRot += 360;

            if (cannonRot < 180f)
            {
                CanonRotation_text.text = ShootRotationL.ToString("0.0") + "°";
            }
            else
            {
                CanonRotation_text.text = ShootRotationR.ToString("0.0") + "°";
            }

            if (Auto_camera.FirstPerson)
            {
                float oldPos = T_Core.MyShip.ShowHide;

                // The first-person map slides in while looking between 123° and 167° and slides
                // out otherwise. Its ship marker follows world position × 1.15e-5 only inside that
                // range.
                if (cannonRot > 83 + 40 && cannonRot < 127 + 40)
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0088f, 1, 2);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0088f, 0.003f);

                    T_Core.MyShip.MapPointFP.transform.localPosition = new Vector3((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) * 1.15e-5f, (T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) * 1.15e-5f, -0.00024f);
                    T_Core.MyShip.MapPointFP.transform.localRotation = Quaternion.Euler(0f, 0f, -T_Core.MyShip.Ship_RotationCurr360 - 180f);
                }
                else
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0166f, 9, 10);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0166f, 0.001f);
                }

                // The map object is moved only when ShowHide changed this frame.
                if (oldPos != T_Core.MyShip.ShowHide)
                {
                    T_Core.MyShip.MapFP.transform.localPosition = new Vector3(-0.0122f, T_Core.MyShip.ShowHide, 0.01651f);
                }
            }

            // Rotation changes by __Rotate_speed × 0.1 per unscaled second, so slow motion does
            // not slow aiming, and is clamped to ±__Rotate_limit. INC lowers and DEC raises the
            // side the camera faces.
            if (PressedINC || PressedINC_keyb)
            {
                if (cannonRot < 180)
                {
                    ShootRotationL -= ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationL < -ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationL = -ConfigPanel.__Rotate_limit;
                    }
                }
                else
                {
                    ShootRotationR -= ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationR < -ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationR = -ConfigPanel.__Rotate_limit;
                    }
                }
            }

            if (PressedDEC || PressedDEC_keyb)
            {
                if (cannonRot < 180)
                {
                    ShootRotationL += ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationL > ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationL = ConfigPanel.__Rotate_limit;
                    }
                }
                else
                {
                    ShootRotationR += ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationR > ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationR = ConfigPanel.__Rotate_limit;
                    }
                }
            }
            #endregion
            #region Controlls
            // Journal and map keys are ignored while the network list or the chat input is open.
            if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
            {
                if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.Journal]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.Journal_keyb]))
                {
                    if (NEW_UI_aditional.singletne.UI_journBtn.activeSelf && !isDisabledJournalCall)
                    {
                        NEW_UI_aditional.singletne.Call_Journal();
                    }
                }

                if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.MapOpenAndReady]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.MapOpenAndReady_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.TableBack]])
                {
                    if (!NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                    {
                        // The map key acts only when the switch-to-map or map button is
                        // interactable or the pickup prompt is up; the pickup prompt takes
                        // precedence.
                        if ((NEW_UI_aditional.singletne.UI_SwitchToMap.activeInHierarchy && NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(0).GetComponent<Button>().interactable) || (NEW_UI_aditional.singletne.UI_map.transform.GetChild(0).gameObject.activeInHierarchy && NEW_UI_aditional.singletne.UI_map.transform.GetChild(0).GetChild(0).GetComponent<Button>().interactable) || NEW_UI_aditional.singletne.UI_fight_pickup.activeInHierarchy)
                        {
                            if (NEW_UI_aditional.singletne.UI_fight_pickup.activeSelf)// PICKUP LOOT
                            {
                                PickUP();
                                NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
                            }
                            else
                            {
                                // No toggle while the map is changing state, that is while the
                                // shown state differs from the target state.
                                if (NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed)
                                {
                                    if (NewGlobalMap.MapShowed)
                                    {
                                        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();// GO TO THE SEA
                                    }
                                    else
                                    {
                                        ConfigPanel.Singleton.Call_Exit();// EXIT INTO MAP
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        // process my ship things
        if (T_Core.MyShip != null && !T_Core.MyShip.DEFEATED && H_Core.Main_Gameplay && !NewGlobalMap.MapShowed)
        {
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.cameraFollow && Auto_camera.singletone.MainCamera.enabled)
            {
                // Camera correction
                float correction = WasShip_Rot - T_Core.MyShip.Ship_RotationCurr360;
                // The heading change is wrapped into −180..180 and applied at 75% to the camera
                // yaw. From heading 350° to 10° the raw value 340 wraps to −20, and Rot_Z rises by
                // 15. WasShip_Rot updates even while the black screen suppresses the turn.
                WasShip_Rot = T_Core.MyShip.Ship_RotationCurr360;

                if (correction > 180f) correction -= 360f;
                if (correction > 180f) correction -= 360f;
                if (correction < -180f) correction += 360f;
                if (correction < -180f) correction += 360f;

                if (!H_blackScreen.singletone.gameObject.activeSelf)
                {
                    H_camera.CurCamera.Rot_Z -= correction * 0.75f;
                }
            }

            // Zoom Lock Reset on Mobile
            if (ZoomAwait > 0)
            {
                ZoomAwait -= Time.deltaTime;
            }

            // A new press records the camera zoom. If the zoom differs while the press is still
            // held, wasCameraZoom marks the gesture as a pinch, so it does not set a swim target.
            if (H_input.Down[0])
            {
                wasCameraZoom = false;
                ZoomAwait = 0.2f;
                wasZoom_targ = H_camera.CurCamera.Zoom;
            }

            if (H_input.Downed[0] && !wasCameraZoom && wasZoom_targ != H_camera.CurCamera.Zoom)
            {
                wasCameraZoom = true;
            }

            // LockPointSea is decided when the press starts, from the windows open at that moment,
            // so a click that began over a window cannot become a swim order.
            if (H_input.Down[0])
            {
                LockPointSea = !(!H_Menu.singletone.Menu.activeSelf
                    && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf
                    && !H_Message.singletone.MsgWin.activeSelf
                    && !ConfigPanel.Singleton.BackBtn.activeSelf
                    && H_blackScreen.singletone != null
                    && !H_blackScreen.singletone.gameObject.activeSelf);
            }


            if (!H_input.Downed[0] && !H_input.Downed[1])// Zoom Lock Reset on Mobile
            {
                wasCameraZoom = false;
                ZoomAwait = -0.1f;
            }

            // Ship input runs only with no menu, reward, message or back button up; otherwise the
            // rudder eases to zero.
            if (!H_Menu.singletone.Menu.activeSelf && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf)
            {
                ProcessPointToSwim();

                // Manual steering, sail keys and the wheel graphic are skipped while point-to-swim
                // steers the ship.
                if (!PointTarget)
                {
                    if (!isDisabledShipRotation)
                    {
                        if (Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnLeft]) || Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnLeft_keyb]) || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Left]] || Pressed_Left)
                        {
                            Rot_LEFT();
                        }
                        else if (Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnRight]) || Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnRight_keyb]) || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Right]] || Pressed_Right)
                        {
                            Rot_RIGHT();
                        }
                        else
                        {
                            Rot_STOP();
                        }
                    }
                    else
                    {
                        Rot_STOP();
                    }

                    if (!isDisabledShipSails && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                    {
                        // The gamepad sail button cycles with tolerances: ≤0.1 goes to half, ≤0.9
                        // to full, and anything higher to stopped.
                        if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Spd0]])
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed <= 0.1f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                            {
                                if (T_Core.MyShip.Ship_TargetSpeed <= 0.9f)
                                {
                                    SetParusSpeed(1.0f);
                                    Set_spd_Icon(100);
                                }
                                else
                                {
                                    SetParusSpeed(0f);
                                    Set_spd_Icon(0);
                                }
                            }
                        }

                        // Keyboard steps: decrease goes from full to half and otherwise to stop;
                        // increase goes from stopped to half and otherwise to full.
                        if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedDec]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedDec_keyb]))
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed > 0.9f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                            {
                                SetParusSpeed(0.0f);
                                Set_spd_Icon(0);
                            }
                        }

                        if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedInc]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedInc_keyb]))
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed <= 0.1f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                            {
                                SetParusSpeed(1.0f);
                                Set_spd_Icon(100);
                            }
                        }
                    }

                    // The wheel switches to the blurred sprite when the rudder exceeds 0.9 in
                    // either direction, and back when it drops.
                    if (!SpriteBlured)
                        if (Mathf.Abs(T_Core.MyShip.Ship_RotationChange) > 0.9f)
                        {
                            SpriteBlured = true;
                            shturwal_img.sprite = whell_blured;
                        }

                    if (SpriteBlured)
                        if (Mathf.Abs(T_Core.MyShip.Ship_RotationChange) <= 0.9f)
                        {
                            SpriteBlured = false;
                            shturwal_img.sprite = whell_normal;
                        }

                    // The wheel spins 380° per second at full rudder, opposite to the rudder sign,
                    // and is wrapped into 0..360.
                    Roter -= (T_Core.MyShip.Ship_RotationChange * 380f) * Time.deltaTime;

                    if (Roter > (360f))
                    {
                        Roter -= 360f;
                    }

                    if (Roter < (0f))
                    {
                        Roter += 360f;
                    }

                    shturwal.rotation = Quaternion.Euler(0f, 0f, Roter);

                }

                // The keyboard rotation flags are cleared each frame and set again only while a
                // key or gamepad button is held.
                PressedINC_keyb = false;
                PressedDEC_keyb = false;
                if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                {
                    if (!isDisabledCannonRotation)
                    {
                        if (Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.RotationInc]) || Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.RotationInc_keyb]) || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.RotarL]])
                        {
                            PressedINC_keyb = true;
                        }


                        if (Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.RotationDec]) || Input.GetKey((KeyCode)settings.keys[(int)SaveDataSettings.Keys.RotationDec_keyb]) || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.RotarR]])
                        {
                            PressedDEC_keyb = true;
                        }
                    }

                    if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ShootCannon]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ShootCannon_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.TableBack]])
                    {
                        if (T_Core.MyShip.UnderAbordage == null)
                        {
                            Manual_Shoot();
                        }
                    }

                    // The zoom key closes an open spyglass. Opening needs a zoom icon, which
                    // UpdatemainPanel sets only when slot 9 is equipped.
                    if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.Zoom]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.Zoom_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.ZoomPerk]])
                    {
                        if (zoom)
                        {
                            SetZoom(false);
                        }
                        else
                        {
                            if (ICON_ZOOM.sprite != null)
                            {
                                Zoom_Btn_Act();
                            }
                        }
                    }

                    if (!isDisabledAmmmunitionSwitch)
                    {
                        if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.AmmoChange]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.AmmoChange_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.SwitchAmmo]])
                        {
                            // Ammo switch: scans the hold's cannonball stacks in inventory order
                            // and selects the first stack holding a different item that comes
                            // after a stack of the selected item. If none follows, the first stack
                            // of a different item is taken, which wraps around. With only one ammo
                            // item nothing changes.
                            bool go_next = false;
                            bool JumpToNext = false;

                            for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
                            {
                                if (SavesManager.Profile.itemCount[i] > 0 && SavesManager.Profile.itemWhere[i] == 0 && SavesManager.Profile.itemProduct[i] >= 0)
                                {
                                    Tovar my_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[i]];

                                    if (my_tovar._Type == AWE_global.SlotType.Canonballs)
                                    {
                                        if (my_tovar == SelectedAmunition)
                                        {
                                            go_next = true;
                                        }
                                        else
                                            if (my_tovar != SelectedAmunition && go_next)
                                        {
                                            JumpToNext = true;
                                            SetAmunition(i, false);
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!JumpToNext)
                            {
                                for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
                                {
                                    if (SavesManager.Profile.itemCount[i] > 0 && SavesManager.Profile.itemWhere[i] == 0 && SavesManager.Profile.itemProduct[i] >= 0)
                                    {
                                        Tovar newAmun = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[i]];

                                        if (newAmun._Type == AWE_global.SlotType.Canonballs && newAmun != SelectedAmunition)
                                        {
                                            SetAmunition(i, false);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!isDisabledArtefact && T_Core.MyShip.UnderAbordage == null)
                    {
                        // && binds tighter than ||, so the CurrLinkList != 8 check applies only to
                        // the gamepad button, and only for the first two slots.
                        if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactFirst]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactFirst_keyb]) || (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.PerkN1]]) && GamepadAddon.CurrLinkList != 8)
                        {
                            // A slot fires only when its button is visible and interactable, as
                            // set by CheckArtefactEnabing.
                            if (Artefact_ICON[0].gameObject.activeSelf && Artefact_ICON[0].interactable)
                            {
                                DownArtefacet(0);
                            }
                        }

                        if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactSecond]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactSecond_keyb]) || (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.PerkN2]]) && GamepadAddon.CurrLinkList != 8)
                        {
                            if (Artefact_ICON[1].gameObject.activeSelf && Artefact_ICON[1].interactable)
                            {
                                DownArtefacet(1);
                            }
                        }

                        if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactThird]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactThird_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.PerkN3]])
                        {
                            if (Artefact_ICON[2].gameObject.activeSelf && Artefact_ICON[2].interactable)
                            {
                                DownArtefacet(2);
                            }
                        }

                        if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactFourth]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.ArtefactFourth_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.PerkN4]])
                        {
                            if (Artefact_ICON[3].gameObject.activeSelf && Artefact_ICON[3].interactable)
                            {
                                DownArtefacet(3);
                            }
                        }
                    }
                }
            }
            else
            {
                Rot_STOP();
            }
        }
    }

    #region PointToSwimming
    /// <summary>
    /// Click-to-swim. A valid click needs the setting on, no boarding, no lock, no UI under the
    /// pointer, no zoom or pinch, and not being in town. It casts a ray 6.5 down from height 6 at
    /// the clicked sea point; a hit rejects the click, otherwise the target is set, sails go full
    /// and the highlight plays there. Any turn or sail input, or boarding, cancels it. While
    /// active, rudder strength follows how far off the heading is, and the ship stops within 1.8 of
    /// the target.
    /// </summary>
    void ProcessPointToSwim()
    {
        if (!H_Core.Pause && !H_Settings.singletone.SettingsWindow.activeSelf)
        {
            // по одному клику ставим режим точки
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.clickToSwim && !isDisabledPointToSwim && T_Core.MyShip.UnderAbordage == null && H_input.Click[0] && !LockPointSea && !H_input.OnGui && !zoom && !wasCameraZoom && !H_input.OverGui && !Events.InTown)
            {
                Vector3 RaySto4ka = new Vector3(H_input.PlaneIntersect[0].x, 6f, H_input.PlaneIntersect[0].z);

                bool cancelPointToSwim = false;
                // A collider under the click point cancels the order.
                if (cancelPointToSwim ||
                    Physics.Raycast(RaySto4ka, Vector3.down, 6.5f)
                    )
                { }
                else
                {
                    PointTarget = true;
                    SetParusSpeed(1f);
                    Set_spd_Icon(100);

                    Patch.x = H_input.PlaneIntersect[0].x;
                    // z is stored negated, matching the -Patch.y used wherever the target is read
                    // back.
                    Patch.y = -H_input.PlaneIntersect[0].z;

                    TrackHlight.transform.position = new Vector3(Patch.x, 0f, -Patch.y);
                    TrackHlight.Play(true);
                }
            }
        }

        // курсорные клавиши возвращают нас в режим ручного прыгания
        bool keyboard = (T_Core.MyShip.UnderAbordage != null);
        if (!isDisabledShipRotation)
        {
            if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnLeft]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnLeft_keyb]) || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Left]] || Pressed_Left)
            {
                keyboard = true;
            }
            else if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnRight]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.TurnRight_keyb]) || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Right]] || Pressed_Right)
            {
                keyboard = true;
            }
        }

        if (!isDisabledShipSails && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
        {
            if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedInc]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedInc_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Spd0]])
            {
                keyboard = true;
            }

            if (Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedDec]) || Input.GetKeyDown((KeyCode)settings.keys[(int)SaveDataSettings.Keys.SpeedDec_keyb]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[(int)SaveDataSettings.GamepadKeys.Spd0]])
            {
                keyboard = true;
            }
        }

        if (keyboard)
        {
            PointTarget = false;
            TrackHlight.Stop();
        }

        //= ПРОДОЛЬЖЕНИЕ РАБОТЫ ТОЧКИ ДВИЖЕНИЯ ============

        if (PointTarget)
        {
            // Turn thresholds scale with __Maneur: 0.035 × (__Maneur × 0.5 + 5), so 10 gives 0.35,
            // and the large variant is 0.015 × the same, giving 0.15. The interval passed to the
            // angle helper is each threshold plus 0.05.
            float maneurL = 0.035f * ((ConfigPanel.__Maneur * 0.5f) + 5);
            float maneurL_large = 0.015f * ((ConfigPanel.__Maneur * 0.5f) + 5);

            float Interval = maneurL + 0.05f;
            float Interval_large = maneurL_large + 0.05f;

            float angle = H_math.GetAngle2D(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z, Patch.x, -Patch.y);
            float myAngle = T_Core.MyShip.Ship_RotationCurr;
            float DiffLrgRot = H_math.AngularInterpol_RAD_noTimeFactor(myAngle, angle, Interval * 0.8f);

            // The rudder is chosen in tiers: beyond 0.8 × maneurL a full turn, beyond 0.4 × half,
            // beyond 0.2 × a fifth, and otherwise straight. Each tier calls the helper with a
            // matching fraction of Interval, and positive values turn right.
            if (DiffLrgRot > maneurL * 0.8f)
            {
                H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1f, 2);
            }
            else if (DiffLrgRot < -maneurL * 0.8f)
            {
                H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1f, 2);
            }
            else
            {
                bool FirstStat = false;

                float DiffLrgRot_mid = H_math.AngularInterpol_RAD_noTimeFactor(myAngle, angle, Interval * 0.4f);

                if (DiffLrgRot_mid > maneurL * 0.4f)
                {
                    H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.5f, 2);
                    FirstStat = true;
                }
                else if (DiffLrgRot_mid < -maneurL * 0.4f)
                {
                    H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.5f, 2);
                    FirstStat = true;
                }


                if (!FirstStat)
                {
                    float DiffLrgRot_min = H_math.AngularInterpol_RAD_noTimeFactor(myAngle, angle, Interval * 0.2f);
                    if (DiffLrgRot_min > maneurL * 0.2f)
                    {
                        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.2f, 2);
                        FirstStat = true;
                    }
                    else if (DiffLrgRot_min < -maneurL * 0.2f)
                    {
                        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.2f, 2);
                        FirstStat = true;
                    }
                }

                if (!FirstStat)
                {
                    H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0f, 2);
                }
            }

            float pointDistance = H_math.FindDistance3D_opt(T_Core.MyShip.transform.position, new Vector3(Patch.x, 0f, -Patch.y));
            int RotNessValid = 0;

            float DiffDeg_large = H_math.AngularInterpol_RAD_noTimeFactor(myAngle, angle, Interval_large);

            if (Mathf.Abs(DiffDeg_large) > maneurL_large)
            {
                RotNessValid++;
            }

            float DiffDeg = H_math.AngularInterpol_RAD_noTimeFactor(myAngle, angle, Interval);

            if (Mathf.Abs(DiffDeg) > maneurL)
            {
                RotNessValid++;
            }

            // Arrival within 1.8 ends point-to-swim: the sails go to zero and the rudder is zeroed
            // at once.
            if (pointDistance < 1.8f)
            {
                PointTarget = false;
                TrackHlight.Stop();

                SetParusSpeed(0f);
                Set_spd_Icon(0);

                T_Core.MyShip.Ship_RotationChange = 0f;
            }
        }
    }
    #endregion

    #region Loot controlls
    /// <summary>
    /// Collects loot from PickUp.list. Items farther than 12000 are destroyed after one second.
    /// Items within 2.2 are granted and destroyed, and in a collect-all pass so is every visible
    /// item not spawned from a location. Other items set AnyLootAround unless they were spawned
    /// from a location, and anything granted triggers a global save.
    /// </summary>
    void ProcessPickup()
    {
        // Loot Logic
        AnyLootAround = false;
        Vector3 MP = T_Core.MyShip.transform.position;

        int MoneyPickup = 0;
        bool showTempseLoot = false;

        foreach (GameObject go in PickUp.list)
        {
            float dist = H_math.FindDistance3D_opt(go.transform.position, MP);

            if (dist > 12000f)
                Destroy(go, 1f);

            PickUp pickupTrigger = go.GetComponent<PickUp>();

            if (dist < 2.2f || (PickUpAllWithPercent && pickupTrigger != null && pickupTrigger.MeshesEnabled() && !pickupTrigger.spawnedFromLocation))
            {
                int pickUp_coutn = pickupTrigger.Count;
                int type = pickupTrigger.Type;

                // Money types are −1 and −2. On easy difficulty (≤0.65) half is added, and at
                // exactly 1.0 a quarter, in integer math: 40 becomes 60 or 50.
                if (type <= -1)// Only money - has Type -1 -2
                {
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty <= 0.65f)
                    {
                        pickUp_coutn += pickUp_coutn / 2;
                    }

                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty == 1f)
                    {
                        pickUp_coutn += pickUp_coutn / 4;
                    }
                }

                if (PickUpAllWithPercent)
                {
                    // A collect-all pass keeps 70%, rounded, so 60 becomes 42.
                    pickUp_coutn = Mathf.RoundToInt(pickUp_coutn * 0.7f);
                }

                if (pickUp_coutn != 0)
                {
                    // A collect-all pass pools money and pays it once after the loop, while a
                    // normal pickup pays each item at once. Type −2 is worth 13 piastres per unit.
                    if (PickUpAllWithPercent)
                    {
                        if (type >= 0)
                        {
                            Tovar my_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[type];
                            // The notification and save flag apply only when AddTovarUNIVERSAL
                            // reports success.
                            if (SavesManager.Profile.AddTovarUNIVERSAL(type, pickUp_coutn, 0, false, true)) {
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(my_tovar), 5f, false, "+" + pickUp_coutn.ToString() + " ", my_tovar._Type == AWE_global.SlotType.Flag || my_tovar._Type == AWE_global.SlotType.Fraction, false, true, -1, false);
                                showTempseLoot = true;
                            }
                        }

                        if (type == -1)
                        {
                            MoneyPickup += pickUp_coutn;
                        }
                        
                        if (type == -2)// Golden QUAD Cross (fraction reputation)
                        {
                            MoneyPickup += (pickUp_coutn * 13);
                        }
                    }
                    else
                    {
                        if (type >= 0)
                        {
                            Tovar my_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[type];
                            if (SavesManager.Profile.AddTovarUNIVERSAL(type, pickUp_coutn, 0, false, true))
                            {
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(my_tovar), 5f, false, "+" + pickUp_coutn.ToString() + " ", my_tovar._Type == AWE_global.SlotType.Flag || my_tovar._Type == AWE_global.SlotType.Fraction, false, true, -1, false);
                                showTempseLoot = true;
                            }
                        }

                        if (type == -1)
                        {
                            SavesManager.Profile.ChangePiastres(pickUp_coutn, true, true);
                            showTempseLoot = true;
                        }

                        if (type == -2)// Golden QUAD Cross (fraction reputation)
                        {
                            SavesManager.Profile.ChangePiastres(pickUp_coutn * 13, true, true);
                            showTempseLoot = true;
                        }
                    }
                }

                Destroy(go);
            }
            else
            {
                if (!go.GetComponent<PickUp>().spawnedFromLocation)
                {
                    AnyLootAround = true;
                }
            }
        } // Собрали

        // Pooled money is paid in one call, and the collect-all request ends after this single
        // pass.
        if (PickUpAllWithPercent)
        {
            if (MoneyPickup > 0)
            {
                SavesManager.Profile.ChangePiastres(MoneyPickup, true, false);
                MoneyPickup = 0;
                showTempseLoot = true;
            }
            PickUpAllWithPercent = false;
        }

        if (showTempseLoot)
        {
            H_Core.GLOBAL_SAVE(true, true, true, true);
        }
    }

    #endregion
}
