/*
 * Runs the ship configuration screen. It covers equipment slots, the item strip for location 0,
 * town storage and the market, buying, selling and moving goods, crew hiring, and the ship's
 * combined stats, which live in public static fields. A slot or list click calls
 * Show_Refresh_Equipment_Universal. That method copies every argument into the LAST_* statics,
 * turns the action buttons on or off, and can rebuild the strip through Refresh_Predlog_List. The
 * Click_*, BUY_* and SELL_* handlers then act on those LAST_* values, change the profile's
 * parallel arrays (itemProduct, itemCount, itemWhere, allSlotsEqIndx), and call
 * Refresh_Predlog_List and RecalcMass again. CalculateShipParametrs resets every static stat, sums
 * the equipped items into them, updates the HUD, and respawns the ship when the equipped ship
 * changes. The static helpers read the Singleton and its profile, so Awake must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ConfigPanel : MonoBehaviour
{
	/// <summary>
	/// Buff buttons, one per visible totem buff. ShowBufsFrom fills them by position, so they pair
	/// with TotBufsTimers by index. With six active buffs it needs at least six entries.
	/// </summary>
	public Image[] TotBufsBtns;
	/// <summary>
	/// Radial fill images for the buffs. Fill is the buff value divided by 140, so a value of 70
	/// shows half full.
	/// </summary>
	public Image[] TotBufsTimers;

	public GameObject SlotDescribe;

	[SerializeField] private HorizontalLayoutGroup ResourcePanelMobileHLG;

	/// <summary>
	/// Unscaled seconds since the last buff refresh. Update resets it and calls RefreshBufs once it
	/// passes 5.
	/// </summary>
	private float updateBuffsInterval = 0;

	[SerializeField] private GameObject buyShopPartButton;
	[SerializeField] private GameObject townUpgradeBtn;
	[SerializeField] private GameObject townUpgradeBtnBack;

	public GameObject SelectorCONFIG;
	public GameObject[] buttonsCONFIG;
	public AudioClip BuySound;

	public static int DamageAccumC = 0;
    public static int DamageAccumP = 0;

	/// <summary>
	/// Cosmetic indices that CalculateShipParametrs writes from equipped items. Each run first
	/// resets them (FlagIndex 10, FracIndex -1, HerbIndex 0, CaseColorIndex 2, decor -1), so an
	/// emptied slot goes back to its default. A change in FracIndex between runs triggers
	/// ChangeRelationships.
	/// </summary>
	public static int FlagIndex = 10;
	public static int FracIndex = -1;
	public static int HerbIndex = 0;
	public static int CaseColorIndex = 0;
	public static int Decor_Index_Nose = -1;
	public static int Decor_Index_Bort = -1;
	public static int Decor_Index_Aura = -1;
	public static int Decor_Index_Watr = -1;
	public static int Decor_Index_Patch = -1;


    /// <summary>
    /// One entry per artefact position, four in all. This matches the 0..3 range that
    /// CalculateShipParametrs fills.
    /// </summary>
    public static float[] ArtefactACTIVATION = new float[4];
    /// <summary>
    /// Perk totals for each artefact position, rebuilt by CalculateShipParametrs. Power starts from
    /// the artefactPower skill times 6, and perk slots that follow an artefact's main slot add to
    /// that artefact's entry.
    /// </summary>
    public static int[] Artef_perk_EnCost = new int[4];
    public static int[] Artef_perk_Power = new int[4];
    public static int[] Artef_perk_Culldown = new int[4];

	/// <summary>
	/// Replaced by SavesManager.Profile in OnProfileLoaded or by SetSpecialProfile. Until then it
	/// is an empty new profile.
	/// </summary>
	private SaveDataProfile profile = new SaveDataProfile();
	/// <summary>
	/// Last seen equipped ship, stored as -(ship _UnvrsalSysIndex + 1). A ship with index 0 becomes
	/// -1, so the initial 0 means no ship seen yet and any first ship counts as a change.
	/// </summary>
	public static int WasShip = 0;



    /// <summary>
    /// Six-character flag string taken from the last equipped item whose _ScanPARAMS is longer than
    /// two characters. ScanParamCnt counts its '1' characters, so "101001" gives 3.
    /// </summary>
    public static string __ScanPARAMS = "000000";
    public static int ScanParamCnt = 0;

	//info-слоты 
	public RectTransform Money_panel;
	public GameObject Repair_PIASTRES;
	public GameObject MoneyPlusIcon;
	/// <summary>
	/// Alert set by CountAvailableQwests. It shows only in town with a non-zero count.
	/// </summary>
	public Alert AvailableQwestsCounter;
	/// <summary>
	/// Set to a red "!" in Awake. CalculateShipParametrs shows it when the crew is below __TeamMAX
	/// or any wounded crew is present.
	/// </summary>
	public Alert AvailableTeamProblems;
	/// <summary>
	/// Shown by RefreshAvailableSkillPoint once unspent points reach Skills.SkillPrice.
	/// </summary>
	public Alert AvailableSkillPoint;
	public Alert AvailableShipAsSlot;

	//artef-слоты 
	public GameObject Barelief1;//только для ПК
	public GameObject Barelief2;//только для ПК

	public GameObject bgArtefBt;
	public GameObject shineArtefBt1;
	public GameObject shineArtefBt2;
	public GameObject shineArtefBt3;

	public GameObject ArtefBt;

	//параметры-слоты 
	public GameObject MoneyOut;
	public GameObject MoneyOutMobile;
	public GameObject XpPointsParent;
	public Text XpPointsCount;
	public HelpContentData TownButtonsHelpData;
	public HelpContentData ShipControllingHelpData;

	[SerializeField]
	private Button helpButtonMobile;

	private HelpContentData currentHelpDataMobile;

	public GameObject Info_ship;//только для ПК
	public InfoShipParamsMobile Info_ship_mobile;
	public GameObject Close_In_describe;//только для ПК
	public Sprite OpenedPerk;
	public Sprite ClosedPerk;
	public Sprite NullSprite;
	public Sprite NullSprite_abord;
	public Sprite NullSprite_zoom;
	public Sprite NullSprite_parus;
	public Sprite NullSprite_cannon;
	public Sprite NullSprite_case;
	public Sprite NullSprite_artef;
	public Sprite NullSprite_parus_A;
	public Sprite NullSprite_cannon_A;
	public Sprite NullSprite_case_A;
	public Sprite NullSprite_artef_A;


	/// <summary>
	/// Sum of _TrumExtension over enabled equipped items, plus a base of 1 set in
	/// CalculateShipParametrs. RecalcMass divides by it, so it should be computed before mass is
	/// displayed.
	/// </summary>
	public static int __TrumExtension;
	/// <summary>
	/// Mass of all counted items at location 0, in hundredths. RecalcMass shows it times 0.01, so
	/// 2550 displays as 25.5.
	/// </summary>
	public static int __Mass = 0;
	public static int __LootSearching = 0;
	/// <summary>
	/// _UnvrsalSysIndex of the equipped SHIP item, or 0 if none. CalculateShipParametrs compares
	/// the old and new values to decide whether to respawn the ship.
	/// </summary>
	public static int __SHIP_FROM_LIST = 0;
	public static int __TeamMAX = 0;
	public static int __PrecissionOnUs = 0;
	public static int __Speed = 0;
	public static int __Maneur = 0;
	public static int __ParusOpening = 0;
	public static int __ArtefMagicMax = 0;
	public static Tovar[] __ArtefTovarLink = new Tovar[4];

	/// <summary>
	/// XP that feeds Efective_Parus and Efective_Case. It is the officers' _TeamXP by officer type
	/// plus the crew XP added in the display branch.
	/// </summary>
	public static int __TeamXP_pars = 0;
	public static int __TeamXP_case = 0;

	/// <summary>
	/// Required XP for full effect. Zero makes the matching Efective_* fall back to 0.01.
	/// </summary>
	public static int __ReqEffect_pars;
	public static int __ReqEffect_case;
	/// <summary>
	/// Effect multipliers computed as 0.01 + 0.99 * XP / requirement, capped at 1.2. Click_HIRE_BTN
	/// also reads them to pick the deck for new crew.
	/// </summary>
	public static float Efective_Parus = 1;
	public static float Efective_Case = 1;
	public static int __Def_pars = 0;
	public static int __Def_team = 0;
	public static int __Def_case = 0;
	public static int __RepairCase = 0;
	public static int __RepairPars = 0;
	public static int __AbordReload = 0;
	public static int __AbordDamage_min;
	public static int __AbordDamage_max;
	public static int __distance_addon = 0;
	public static int __CanonsShootCount;
	public static int __ShootZone_Precis = 0;
	/// <summary>
	/// Stored in tenths of a second. The HUD shows it times 0.1 with one decimal, so 25 shows as
	/// 2.5.
	/// </summary>
	public static int __ShootZone_PrecisTime = 0;
	public static int __ShootZone_Wide;
	/// <summary>
	/// Kept at 1 or more by CalculateShipParametrs, as is __AbordReload.
	/// </summary>
	public static int __ReloadSpeed;
	public static int __Rotate_speed;
	public static int __Rotate_limit;
	public static int __ScanSpeed;

	public Text ___info_Tov_Gruzopod;//только для ПК
	public Text ___info_Tov_Gruzopod_percent;
	public Text ___info_SHIP_speed;
	public Text ___info_SHIP_maneur;
	public Text ___info_SHIP_parusOpen;
	public Text ___info_SHIP_shootCount;
	public Text ___info_SHIP_reloSpeed;
	public Text ___info_SHIP_distance;
	public Text ___info_SHIP_def_par;
	public Text ___info_SHIP_def_abo;
	public Text ___info_SHIP_def_case;
	public Text ___info_SHIP_abordageDmg;
	public Text ___info_SHIP_abordageRelo;
	public Text ___info_SHIP_Precis;
	public Text ___info_SHIP_PrecisTime;
	public Text ___info_SHIP_Energy;

	[SerializeField] private Color Normal_text_PC;
	[SerializeField] private Color Normal_text_mobile;
	public Color Greeny_text;
	public Color Reddy_text;

	/// <summary>
	/// Previous HUD values for the red/green comparison. The value -1000 means nothing has been
	/// recorded yet, which gives the normal color.
	/// </summary>
	public static int was___info_SHIP_speed = -1000;
	public static int was___info_SHIP_maneur = -1000;
	public static int was___info_SHIP_parusOpen = -1000;
	public static int was___info_SHIP_shootCount = -1000;
	public static int was___info_SHIP_reloSpeed = -1000;
	public static int was___info_SHIP_distance = -1000;
	public static int was___info_SHIP_def_par = -1000;
	public static int was___info_SHIP_def_abo = -1000;
	public static int was___info_SHIP_def_case = -1000;
	/// <summary>
	/// A float because it stores the average of the min and max boarding damage, which can end in
	/// .5.
	/// </summary>
	public static float was___info_SHIP_abordageDmg = -1000;
	public static int was___info_SHIP_abordageRelo = -1000;
	public static int was___info_SHIP_precis = -1000;
	public static int was___info_SHIP_precisTime = -1000;
	public static int was___info_SHIP_energy = -1000;
	public static int was___info_SHIP_trumExtension = -1000;
	public static int was___info_SHIP_rotateLimit = -1000;
	public static int was___info_SHIP_rotateSpeed = -1000;
	public static int was___info_SHIP_shootZoneWide = -1000;

	public static int was___info_SHIP_paruHP = -1000;
	public static int was___info_SHIP_teamHP = -1000;
	public static int was___info_SHIP_caseHP = -1000;
	public static int was___info_SHIP_repairPars = -1000;
	public static int was___info_SHIP_repairCase = -1000;
	public static int was___info_SHIP_teamMAX = -1000;


	public Text ___info_SHIP_HP;

	public static bool PremiumBuy = false;
	public static bool AnyBuy = false;
	public static bool TowEnought = false;


	/// <summary>
	/// Assigned in Awake. Every static method here, including RecalcMass and
	/// CalculateShipParametrs, reads this instance's fields and profile.
	/// </summary>
	public static ConfigPanel Singleton;
	public Button Prev;
	public Button Next;
	public TowarListLoad TowarListLoad;
	public Sprite[] TowarsListSprite;
	public Texture2D[] HerbListIconsAsTextures;
	public Text GoldOutput;//только для ПК
	public Text PiastrOutputPC;
	public Text PiastrOutputMobile;
	public GameObject Unequip;
	public GameObject Change_or_Equip;
	public Text DescName;
	public Text Describe;
	public Text DescribeParam_title;
	public Text DescribeParam_1;
	public Text Tov_Count;
	public GameObject Selector;
	public GameObject Selector_M;
	public GameObject Selector_P1;
	public GameObject Selector_P2;
	public GameObject Selector_P3;
	public RectTransform ItemsPredlog_LIST;
	public GameObject ItemPredlogPrefab;
	/// <summary>
	/// Perk slot groups 0, 1 and 2 match P1, P2 and P3. Child 0 of each group is the icon and child
	/// 1 is the overlay toggled by unlockSlot.
	/// </summary>
	public GameObject[] PerkSlotsAllToHideOrShow;
	public GameObject MainSlotAll;
	/// <summary>
	/// Indexed in parallel with profile.allSlotsEqIndx and profile.buyedPerkSlots. Several methods
	/// use fixed indices: 24–35 are artefact groups of three, 3–8, 15–20, 60–62 and 39–41 are
	/// ship-dependent groups, and 59 holds the ship item.
	/// </summary>
	public EquipSlot_new[] AllSlots_New;
	public Text OffersOutput;

	public GameObject Twn_Btn_MAIL;
	public GameObject Twn_Btn_MAIL_TownVisit;
	public GameObject BackBtn;
	public Button BackBtnMobile;

	public Image ConfigShipBtn_icon;

    /// <summary>
    /// LAST_* mirrors the most recent Show_Refresh_Equipment_Universal call. Con_* are slot
    /// indices, T_* are the tovars shown there, and Tindx_* are profile item indices, with -1 for
    /// none. MP123 is the focused slot, M is the main slot and P1–P3 are the perk slots.
    /// </summary>
    public static int LAST_Con_MP123;
    public static int LAST_Con_M;
    public static int LAST_Con_P1;
    public static int LAST_Con_P2;
    public static int LAST_Con_P3 = -1;
    public static Tovar LAST_T_MP123 = null;
    public static Tovar LAST_T_M = null;
    public static Tovar LAST_T_P1 = null;
    public static Tovar LAST_T_P2 = null;
    public static Tovar LAST_T_P3 = null;
    /// <summary>
    /// Tovar chosen in the item strip. Equip, sell, throw and move handlers act on it only while
    /// LAST_ListClicked is true.
    /// </summary>
    public static Tovar LAST_InList = null;
    public static int LAST_Tindx_MP123;
    public static int LAST_Tindx_M;
    public static int LAST_Tindx_P1;
    public static int LAST_Tindx_P2;
    public static int LAST_Tindx_P3;
    public static int LAST_Tindx_InList;
    public static bool LAST_ListClicked = false;
    public static bool LAST_selectable_M = false;
    public static bool LAST_selectable_P1 = false;
    public static bool LAST_selectable_P2 = false;
    public static bool LAST_selectable_P3 = false;
    public static bool LAST_vis_M = false;
    public static bool LAST_vis_P1 = false;
    public static bool LAST_vis_P2 = false;
    public static bool LAST_vis_P3 = false;
    public static bool LAST_ShowDescribe = false;
    public static bool LAST_ShowList = false;
    public static bool LAST_RebuildList = false;
    /// <summary>
    /// Type filter for Refresh_Predlog_List. ALL and ALL_decor are broad filters with their own
    /// membership rules.
    /// </summary>
    public static AWE_global.SlotType LAST_ListFilter;
    public static bool LAST_ListStore = false;
    public static bool LAST_ListTrum = false;
    public static bool LAST_ListStorage = false;
    /// <summary>
    /// Item count given with the last selection. Click_Throw_Away uses it to reset the counter
    /// slider.
    /// </summary>
    public static int LAST_CountOutput = 0;

    /// <summary>
    /// Item index that Button_GoTo uses to find the location (itemWhere) to point at on the map.
    /// </summary>
    public static int TowIndex = 0;
    public static int TownIndex = 0;
    /// <summary>
    /// Tovar whose stats GenerateDescription_NEW prints. Show_Refresh_Equipment_Universal sets it.
    /// </summary>
    public static Tovar desc_CURRENT = null;
    /// <summary>
    /// Speed multiplier from load, set by RecalcMass: 1 when lightly loaded, 0.8 at exactly full
    /// load, and 0 once over capacity.
    /// </summary>
    public static float GRUZOPODJOMmul = 1f;
    /// <summary>
    /// Starts at -1 and goes up once for each filled artefact position, so two filled artefacts
    /// leave it at 1.
    /// </summary>
    public static int ActiveArtefacts = -1;
    /// <summary>
    /// Slot group counts read from the equipped ship item in RefreshAllSlotsIcons. Values of 2 and
    /// 3 reveal the extra slot groups.
    /// </summary>
    public static int parsslt = 1;
    public static int caseslt = 1;
    public static int canonslt = 1;

	/// <summary>
	/// Moved by Show_Refresh_Equipment_Universal to one of three preset positions, depending on
	/// which of the main and perk slots are visible.
	/// </summary>
	public Transform SlotPositionCalibration;
	public Text[] Hire_Price_output;
	
	private Text CurrentPricer;
	/// <summary>
	/// When true, Click_HIRE_BTN always places new crew on BOARDING_DECK and skips the
	/// effectiveness comparison.
	/// </summary>
	public bool needHireToAbordDeck;

	private Stack<Action> backBtnMobileActions = new Stack<Action>();
	private bool backBtnInteractablePrev = true;

	/// <summary>
	/// Deck chosen by Click_HIRE_BTN. It maps a hired C-rank tovar to its A, P or C variant of the
	/// same rank.
	/// </summary>
	private enum DeckType
	{
		SAIL,
		BOARDING_DECK,
		GUN_DECK
	}

	public SaveDataProfile Profile
	{
		get
		{
			return profile;
		}
	}

	/// <summary>
	/// Shows the message for the id-th active buff on screen. Inactive buffs are skipped when
	/// counting, but the message key uses the array index. For values [0,5,0,3] and id 1, the loop
	/// passes 5 (counter 0) and reaches 3 at i=3, showing "Buf_3".
	/// </summary>
	public void ClickBuf(int id)
	{
		int counter = 0;
		for (int i = 0; i < profile.totemBuffs.Length; i++)
		{
			if (profile.totemBuffs[i].Get() > 0)
			{
				if (counter == id)
				{
					H_Message.ShowMessage("Buf_"+i, "ok");
					break;
				}

				counter++;
			}
		}
	}

	/// <summary>
	/// Lays out active buffs from position bufNumber on, in array order. This matches ClickBuf's
	/// counting when bufNumber is 0.
	/// </summary>
	private void ShowBufsFrom(int bufNumber)
	{
		// Hide everything first, so buttons left from a buff that has since expired do not stay
		// visible.
		for (var i = 0; i < TotBufsBtns.Length; i++)
		{
			TotBufsBtns[i].gameObject.SetActive(false);
		}

		int bufCounter = bufNumber;

		for (var i = 0; i < profile.totemBuffs.Length; i++)
		{
			int val = profile.totemBuffs[i].Get();
			if (val > 0)
			{
				TotBufsBtns[bufCounter].gameObject.SetActive(true);
				TotBufsBtns[bufCounter].sprite = Explore.Singletone.TotPowIcons[i];
				// Cast to float so integer division does not reduce every partial value to 0.
				TotBufsTimers[bufCounter].fillAmount = val / (float)140;
				bufCounter++;

				// At most six buttons are used. Any further active buffs get no button.
				if (bufCounter == 6)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Called from Update every five unscaled seconds so buff timers drain on screen.
	/// </summary>
	public void RefreshBufs()
	{
		ShowBufsFrom(0);
	}

	public void SetActiveMoneyPanel(bool status)
	{
		MoneyOut.SetActive(status);
	}

	/// <summary>
	/// True when either case or parus HP is below its maximum. ShowRepairOrNot uses the same test.
	/// </summary>
	public bool NeedRepair
	{
		get
		{
			return T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() ||
			       T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get();
		}
	}
	
	/// <summary>
	/// Setting a value also hides the mobile help button.
	/// </summary>
	public HelpContentData CurrentHelpDataMobile
	{
		get => currentHelpDataMobile;
		set
		{
			currentHelpDataMobile = value;
			helpButtonMobile.gameObject.SetActive(false);
		}
	}

	public void HelpButtonMobileOnClick()
	{
	}

    /// <summary>
    /// In a town, moves every loose, movable stack at location 0 to the town's save index. Items
    /// referenced by an equip slot, items with _CantThrowAway, and the cosmetic, officer, crew,
    /// ship and XP types listed below stay put.
    /// </summary>
    public void DropAllToStorage()
    {
        // -1 means no town is active, so there is nowhere to move to.
        if (Events.InTown_SAVEINDEX != -1)
        {
            for (int i = 0; i < profile.itemWhere.Length; i++)
            {
                if (profile.itemWhere[i] == 0)
                {
                    // Linear scan over all slots. Any slot pointing at this item index keeps it in
                    // place.
                    bool ainSlot = false;
                    for (int a = 0; a < profile.allSlotsEqIndx.Length; a++)
                    {
                        if (profile.allSlotsEqIndx[a].Get() == i)
                        {
                            ainSlot = true;
                            break;
                        }
                    }
                    // A negative itemProduct marks an empty entry with no Tovar to look up.
                    if (!ainSlot && profile.itemProduct[i] >= 0)
                    {
                        Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
                        if (!t._CantThrowAway && t._Type != AWE_global.SlotType.Case_color && t._Type != AWE_global.SlotType.decor_aura && t._Type != AWE_global.SlotType.decor_bort && t._Type != AWE_global.SlotType.decor_nose && t._Type != AWE_global.SlotType.decor_patch && t._Type != AWE_global.SlotType.decor_water && t._Type != AWE_global.SlotType.Flag && t._Type != AWE_global.SlotType.Fraction && t._Type != AWE_global.SlotType.Herb && t._Type != AWE_global.SlotType.Officer_Abordage && t._Type != AWE_global.SlotType.Officer_Canon && t._Type != AWE_global.SlotType.Officer_Parus && t._Type != AWE_global.SlotType.SHIP && t._Type != AWE_global.SlotType.Team_Abordage && t._Type != AWE_global.SlotType.Team_Canon && t._Type != AWE_global.SlotType.Team_Parus && t._Type != AWE_global.SlotType.Team_wunded && t._Type != AWE_global.SlotType.XP_poin)
                        {
                            // Moves the count GetTowarCountUNIVERSAL reports for this tovar at
                            // location 0, so every unit of the tovar there is moved in one step.
                            int count1 = profile.GetTowarCountUNIVERSAL(t._SysIndex, 0);
                            profile.DecTowarUNIVERSAL(t._SysIndex, count1, 0);
                            profile.AddTovarUNIVERSAL(t._SysIndex, count1, Events.InTown_SAVEINDEX, false, false);
                        }
                    }
                }
            }

            // Mass changes when goods leave location 0, and both trade panes must then show the
            // new contents.
            RecalcMass();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
    }

    /// <summary>
    /// Reverse of DropAllToStorage. It brings everything at the town's save index back to location
    /// 0, except the three Team_* crew types.
    /// </summary>
    public void DropAllToTrum()
    {
        if (Events.InTown_SAVEINDEX != -1)
        {
            for (int i = 0; i < profile.itemWhere.Length; i++)
            {
                if (profile.itemWhere[i] == Events.InTown_SAVEINDEX && profile.itemProduct[i] >= 0)
                {
                    Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
                    // Crew types stay in the town location.
                    if (t._Type != AWE_global.SlotType.Team_Abordage&&t._Type != AWE_global.SlotType.Team_Canon&&t._Type != AWE_global.SlotType.Team_Parus)
                    {
                        int count1 = profile.GetTowarCountUNIVERSAL(t._SysIndex, Events.InTown_SAVEINDEX);
                        profile.DecTowarUNIVERSAL(t._SysIndex, count1, Events.InTown_SAVEINDEX);
                        profile.AddTovarUNIVERSAL(t._SysIndex, count1, 0, false, false);
                    }
                }
            }

            RecalcMass();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
    }

	/// <summary>
	/// Counts entries i = 0..9 that are currently open and shows the result on
	/// AvailableQwestsCounter. In tournament mode the count is 0.
	/// </summary>
	public int CountAvailableQwests()
	{
		int availableNow = 0;

		// Stays -1 without a town event, which selects the town-level thresholds below.
		int fracID = -1;

		if (Events.Town_Event != null)
		{
			fracID = Events.InTownFortFraction;
		}

		// When fracID is -2 the loop is skipped and the count is 0.
		if (!H_Network.TournamentMode && fracID != -2)
		{
			for (int i = 0; i < 10; i++)
			{
				bool result = true;

				// With a fort fraction, each pair of entries needs more standing with it. Entries
				// 0–1 need -1000, 2–3 need 0, 4–5 need 250, 6–7 need 500 and 8–9 need 750. At
				// standing 300, entries 0–5 pass.
				if (fracID >= 0)
				{
					if (i <= 1)
					{
						result = SavesManager.Fractions.fractionToPlayer[fracID].Get() >= -1000;
					}
					else if (i <= 3)
					{
						result = SavesManager.Fractions.fractionToPlayer[fracID].Get() >= 0;
					}
					else if (i <= 5)
					{
						result = SavesManager.Fractions.fractionToPlayer[fracID].Get() >= 250;
					}
					else if (i <= 7)
					{
						result = SavesManager.Fractions.fractionToPlayer[fracID].Get() >= 500;
					}
					else if (i <= 9)
					{
						result = SavesManager.Fractions.fractionToPlayer[fracID].Get() >= 750;
					}
				}
				else
				{
					// Without a fraction, town level gates the entries. Entries 0–2 need level 0,
					// 3–5 need 1, 6–7 need 2 and 8–9 need 3.
					if (i <= 2)
					{
						result = profile.town.TownLevel >= 0;
					}
					else if (i <= 5)
					{
						result = profile.town.TownLevel >= 1;
					}
					else if (i <= 7)
					{
						result = profile.town.TownLevel >= 2;
					}
					else if (i <= 9)
					{
						result = profile.town.TownLevel >= 3;
					}
				}

				// Event ID for entry i. For fraction 2 and i=4 it is "Frac_2_5". Map 3 adds a
				// "DLC" prefix, and our own town swaps in "DLC_Town_Quest_5".
				string q = "Frac_" + fracID + "_" + (i + 1);

				if (profile.map.currentMapNumber == 3)
				{
					q = "DLC" + q;                
				}
				else
				{
					if (OurTownScript.Singleton.InOurTown())
					{
						q = "DLC_Town_Quest_" + (i + 1);
					}
					else
					{
						if (fracID == -2)
						{
							q = "t_quest_" + (i + 1);
						}
					}
				}


				// The matching cooldown event ID. Map 3 uses a "Drac_" form, and our own town uses
				// "_cooldown", which overrides the map-3 form.
				string qCull = q + "_culldown";

				if (profile.map.currentMapNumber == 3)
				{
					qCull = "Drac_" + fracID + "_" + (i + 1) + "_culldown";
				}

				if (OurTownScript.Singleton.InOurTown())
				{
					qCull = q + "_cooldown";
				}



				// irkardExist needs the event to exist. irKards is set when that event or its
				// cooldown is enabled (ENABLE 1), which excludes the entry.
				bool irKards = false;
				bool irkardExist = false;

				// The first event with this ID decides the result, so the loop stops there.
				foreach (var t in Events.Singletone.NewEventsList)
				{
					if (t.ID == q)
					{
						irkardExist = true;
						if (t.ENABLE.Get() == 1)
						{
							irKards = true;
						}

						break;
					}
				}

				foreach (var t in Events.Singletone.NewEventsList)
				{
					if (t.ID == qCull && t.ENABLE.Get() == 1)
					{
						irKards = true;
						break;
					}
				}

				// Counted only when the event exists, neither it nor its cooldown is enabled, and
				// the threshold above passed.
				if (!irKards && result && irkardExist)
				{
					availableNow += 1;
				}
			}
		}

		// Hidden outside town, even if the count is non-zero.
		if (availableNow==0||!Events.InTown)
		{
			AvailableQwestsCounter.gameObject.SetActive(false);
		}
		else if (Events.InTown)
		{
			AvailableQwestsCounter.gameObject.SetActive(true);
			AvailableQwestsCounter.Text = availableNow.ToString();
		}


		return availableNow;
	}

    /// <summary>
    /// Countdown run by Update in town. When it drops below 0, event points are re-evaluated once.
    /// CloseScreens sets it back to 0.01 so that happens again on the next frames.
    /// </summary>
    public float InTownRefreshQwests = 0.01f;

    /// <summary>
    /// Lists each _Price_TOW good of LAST_InList with the count held at location 0. LAST_InList
    /// must be non-null.
    /// </summary>
    public void ShowInfo()
    {
        if (LAST_InList._Price_TOW.Length > 0)
        {
            string to_send = H_Localization.GetTextLang("Require_tow", string.Empty) + "\n";
            for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
            {
                to_send += "\n";
                Tovar t = LAST_InList._Price_TOW[i];
                int count = profile.GetTowarCountUNIVERSAL(t._SysIndex, 0);

                to_send += H_Localization.GetTextLang(t._ID, string.Empty);
                to_send += " ( " + H_Localization.GetTextLang("have", string.Empty) + " " + count + " )";
            }

            H_Message.ShowMessage(to_send, "ok");
        }
    }

	/// <summary>
	/// Callbacks run by Call_MAIL and Call_MAIL_townVisit. Nothing is called while they are null.
	/// </summary>
	public static H_Core.H_delegate Twn_Btn_MAIL_delegate = null;

	public static H_Core.H_delegate Twn_Btn_MAIL_TownVisit_delegate = null;

	/// <summary>
	/// Pending horizontal scroll for the item strip. Click_Prev and Click_Next add to it, and
	/// Update eases it back to 0, moving the strip by each frame's change.
	/// </summary>
	private static float PushSide = 0;




	#region Универсальная шторка показа товаров
    /// <summary>
    /// Sets the counter slider's maximum. Negative values become 0. The value is raised to Max when
    /// lower, so each new selection starts at the full count: Max 7 with value 3 becomes 7.
    /// </summary>
    public void Call_Universal_Counter(int Max)
    {
        if (Max <= 0)
        {
            Max = 0;
        }

        NEW_UI_aditional.singletne.FF_ProgressbarText.text = Max.ToString();
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.maxValue = Max;

        // A value already above Max is left to the slider itself, which keeps value within its
        // range.
        if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.value < Max)
        {
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value = Max;
        }

        Counter_On_Change();
    }
    /// <summary>
    /// One step down, or five with Left Shift held. The slider keeps the value within its range.
    /// </summary>
    public void Dec_valuer()
    {
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value--;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value -= 4;
        }

        Counter_On_Change();
    }
    public void Inc_valuer()
    {
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value++;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value += 4;
        }

        Counter_On_Change();
    }

    /// <summary>
    /// Redraws the buy, sell and resource price labels for the slider's current count and
    /// PredlogItem.CURRENT. It relies on fixed child indices: FF_BuySimple children 1–3 are
    /// resource rows and child 4 holds the money labels.
    /// </summary>
    public void Counter_On_Change()
    {
        NEW_UI_aditional.singletne.FF_ProgressbarText.text = NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString();
        // Total is the rounded unit price times the count. With _Price 33 and offer 1.5, the unit
        // is RoundToInt(49.5) = 50, and a count of 4 shows 200.
        NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = (Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER) * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();
        NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(1).GetComponent<Text>().text = Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER).ToString() + "x" + NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString() + "=";

        // Tovar 353 off map 3 sells at a flat 120 each, ignoring _Price_SELL and the offer factor.
        // SELL_* uses the same rule.
        if (PredlogItem.CURRENT._SysIndex == 353 && profile.map.currentMapNumber != 3)
        {
            NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = (120 * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();
        }
        else
        {
            NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = (Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();
        }

        if (PredlogItem.CURRENT._SysIndex == 353 && profile.map.currentMapNumber != 3)
        {
            NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(1).GetComponent<Text>().text ="120x" + NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString() + "=";
        }
        else
        {
            NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER).ToString() + "x" + NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString() + "=";
        }

        // Hide all three resource rows first, so a tovar needing fewer goods than the last one
        // shows no leftover rows.
        for (int i = 0; i < 3; i++)
        {
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).gameObject.SetActive(false);
        }

        // One row per required good, up to the three rows available. Each row shows the per-unit
        // need times the count.
        for (int i = 0; i < PredlogItem.CURRENT._Price_TOW.Length; i++)
        {
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).gameObject.SetActive(true);
            SetIconTovar(PredlogItem.CURRENT._Price_TOW[i], NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(0).GetComponent<Image>(),false);
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(2).GetComponent<Text>().text = (PredlogItem.CURRENT._Price_TOW_cnt[i].Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();
        }

        //Piastr output color change
        if (profile.IsEnoughPiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), false))
        {
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(0).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
        }
        else
        {
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(0).GetComponent<Text>().color = Color.red;
        }

        //resource
        for (int i = 0; i < PredlogItem.CURRENT._Price_TOW.Length; i++)
        {
            // Each resource amount turns red when location 0 holds less than the per-unit need
            // times the count.
            int haveCount = profile.GetTowarCountUNIVERSAL(PredlogItem.CURRENT._Price_TOW[i]._SysIndex, 0);
            if (haveCount >= Mathf.RoundToInt(PredlogItem.CURRENT._Price_TOW_cnt[i].Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value))
            {
                NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(2).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
            }
            else
            {
                NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(2).GetComponent<Text>().color = Color.red;
            }
        }
    }

    /// <summary>
    /// Opens the strip for items at location 0 (ListTrum) with no slot context. Every slot argument
    /// is -1 or null, the description is hidden, and the list is rebuilt with the given filter,
    /// which is passed as an int and cast to SlotType.
    /// </summary>
    public void Show_TRUMED_TOWAR(int type)
    {
        Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, false, true, false, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Same as Show_TRUMED_TOWAR, but lists the town's save index (ListStorage).
    /// </summary>
    public void Show_STORED_TOWAR(int type)
    {
        Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, false, false, true, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Same as Show_TRUMED_TOWAR, but lists the town's sale list (ListStore).
    /// </summary>
    public void Show_MARKET_TOWAR(int type)
    {
        Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, true, false, false, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Removes the slider count of LAST_InList from location 0. It then rebuilds the strip,
    /// reselecting that tovar, and resets the counter to LAST_CountOutput.
    /// </summary>
    public void Click_Throw_Away()
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }

        Call_Universal_Counter(LAST_CountOutput);
    }

    /// <summary>
    /// Moves the slider count from location 0 to Events.Town_Event.SaveIndex. A town event must be
    /// active.
    /// </summary>
    public void Click_To_STORAGE()
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);

            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }

    /// <summary>
    /// Same as the slider version, but moves an explicit count.
    /// </summary>
    public void Click_To_STORAGE(int value)
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, 0);
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex);

            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }

    /// <summary>
    /// Moves the slider count from the town's save index back to location 0.
    /// </summary>
    public void Click_To_TRUM()
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);

            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }

    /// <summary>
    /// Same as the slider version, but moves an explicit count.
    /// </summary>
    public void Click_To_TRUM(int value)
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex);
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, value, 0);

            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }

    /// <summary>
    /// Empties the focused slot. It also clears any cached M or P slot whose item index matches, so
    /// the panel no longer shows the removed item. It then refreshes the slot view, the strip and
    /// the stats.
    /// </summary>
    public void Click_Unequip()
    {
        Tovar t_towar = LAST_T_MP123;
        // Kept before the cache is cleared so the rebuilt strip can reselect the removed tovar.
        if (LAST_Con_MP123 != -1)
        {
            profile.allSlotsEqIndx[LAST_Con_MP123].Set(-1);
        }

        // If both indices are -1 they still compare equal and LAST_T_M is cleared, which does
        // nothing because that slot is already empty.
        if (LAST_Tindx_MP123 == LAST_Tindx_M)
        {
            LAST_T_M = null;
            LAST_Tindx_M = -1;
        }

        if (LAST_Tindx_MP123 == LAST_Tindx_P1)
        {
            LAST_T_P1 = null;
            LAST_Tindx_P1 = -1;
        }

        if (LAST_Tindx_MP123 == LAST_Tindx_P2)
        {
            LAST_T_P2 = null;
            LAST_Tindx_P2 = -1;
        }

        if (LAST_Tindx_MP123 == LAST_Tindx_P3)
        {
            LAST_T_P3 = null;
            LAST_Tindx_P3 = -1;
        }

        LAST_T_MP123 = null;
        LAST_Tindx_MP123 = -1;
        // Clicking the slot again re-runs Show_Refresh_Equipment_Universal with the now-empty
        // slot.
        if (LAST_Con_MP123 != -1)
        {
            AllSlots_New[LAST_Con_MP123].ClickME();
        }

        // Deep refresh so the HUD values and their red/green colors show the removal.
        Refresh_Predlog_List(t_towar);
        CalculateShipParametrs(true, true);
    }

    /// <summary>
    /// Equips the strip selection into the focused slot. It acts only when something is selected, a
    /// slot is focused, and the selection differs from the slot's current tovar.
    /// </summary>
    public void Click_Change_or_Equip()
    {
        if (LAST_InList != null && LAST_Con_MP123 >= 0)
        {
            if (LAST_T_MP123 != LAST_InList)
            {
                // The item entry is moved to location 0 before the slot points at it.
                profile.itemWhere[LAST_Tindx_InList] = 0;
                profile.allSlotsEqIndx[LAST_Con_MP123].Set(LAST_Tindx_InList);
                AllSlots_New[LAST_Con_MP123].ClickME();
                CalculateShipParametrs(true, true);

                // A new ship changes maximum HP, so the repair offer is re-evaluated.
                if (LAST_ListFilter == AWE_global.SlotType.SHIP)
                {
                    ShowRepairOrNot();
                }
            }
        }
    }

    /// <summary>
    /// Refocuses the panel on the main slot and keeps the cached slot context. It clears the strip
    /// selection, shows the description and list, and rebuilds the list for location 0 with the
    /// last filter.
    /// </summary>
    public void ClickMainSlot()
    {
        if (LAST_selectable_M)
        {
            int last_CountOutput_new = 0;
            if (LAST_T_M != null)
            {
                last_CountOutput_new = profile.GetTowarCountUNIVERSAL(LAST_T_M._SysIndex, 0);
            }
            // CountOutput is the count of the main slot's tovar at location 0, or 0 when the slot
            // is empty.
            Show_Refresh_Equipment_Universal(LAST_Con_M, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_M, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_M, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, last_CountOutput_new);
        }
    }

    /// <summary>
    /// Same as ClickMainSlot, with perk slot 1 as the focus.
    /// </summary>
    public void ClickPerkSlot_1()
    {
        if (LAST_selectable_P1)
        {
            int last_CountOutput_new = 0;
            if (LAST_T_P1 != null)
            {
                last_CountOutput_new = profile.GetTowarCountUNIVERSAL(LAST_T_P1._SysIndex, 0);
            }
            Show_Refresh_Equipment_Universal(LAST_Con_P1, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_P1, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_P1, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, last_CountOutput_new);
        }
    }

    /// <summary>
    /// Same as ClickMainSlot, with perk slot 2 as the focus.
    /// </summary>
    public void ClickPerkSlot_2()
    {
        if (LAST_selectable_P2)
        {
            int last_CountOutput_new = 0;
            if (LAST_T_P2 != null)
            {
                last_CountOutput_new = profile.GetTowarCountUNIVERSAL(LAST_T_P2._SysIndex, 0);
            }
            Show_Refresh_Equipment_Universal(LAST_Con_P2, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_P2, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_P2, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, last_CountOutput_new);
        }
    }

    /// <summary>
    /// Same as ClickMainSlot, with perk slot 3 as the focus.
    /// </summary>
    public void ClickPerkSlot_3()
    {
        if (LAST_selectable_P3)
        {
            int last_CountOutput_new = 0;
            if (LAST_T_P3 != null)
            {
                last_CountOutput_new = profile.GetTowarCountUNIVERSAL(LAST_T_P3._SysIndex, 0);
            }
            Show_Refresh_Equipment_Universal(LAST_Con_P3, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_P3, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_P3, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, last_CountOutput_new);
        }
    }

    public Color Normal_text
    {
        get
        {
            return Normal_text_PC;
        }
    }

    /// <summary>
    /// Adds step, 200 by default, to the pending scroll. Update moves the strip toward positive x.
    /// </summary>
    public void Click_Prev(float step = 200)
    {
        PushSide += step;
    }

    public void Click_Next(float step = 200)
    {
        PushSide -= step;
    }

    public Text PiastrOutput
    {
        get
        {
            return PiastrOutputPC;
        }
    }

    /// <summary>
    /// Opens the details panel, its background and the item strip.
    /// </summary>
    public void Slot_Click(int localF)
    {
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);

        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(true);
        // The strip has just been activated and activeSelf shows that at once, so this resolves to
        // false and hides Close_In_describe.
        Close_In_describe.SetActive((!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf) && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
    }

    /// <summary>
    /// Runs the town-visit callback if one is set. Other windows are closed first, and the NPC
    /// camera is shown when PirateAnimation exists.
    /// </summary>
    public void Call_MAIL_townVisit()
    {
        if (Twn_Btn_MAIL_TownVisit_delegate != null)
        {
            // EnterSubWindow also hides both mail buttons. Hiding this one again before the
            // callback keeps it hidden.
            EnterSubWindow();
            if (PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }

            Twn_Btn_MAIL_TownVisit.SetActive(false);
            Twn_Btn_MAIL_TownVisit_delegate();
        }
    }

    /// <summary>
    /// Same flow as Call_MAIL_townVisit for the regular mail callback. It logs when none is set.
    /// </summary>
    public void Call_MAIL()
    {
        if (Twn_Btn_MAIL_delegate != null)
        {
            EnterSubWindow();
            if (PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }

            Twn_Btn_MAIL.SetActive(false);
            Twn_Btn_MAIL_delegate();
        }
        else
        {
            Debug.Log("CallMail==null! fail!");
        }
    }

    /// <summary>
    /// Shows the repair offer only when a town event is active, the player is in town, the town
    /// offers repair, and case or parus HP is below maximum.
    /// </summary>
    public void ShowRepairOrNot()
    {
        bool isRepairService = Events.Town_Event != null && Events.InTown && Events.InTown_serv_repair;

        bool canRepairShip = false;

        if (isRepairService)
        {
            canRepairShip = T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() || T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get();
        }

        // canRepairShip can only be true when isRepairService is, so both repair panels are
        // switched on here.
        if (canRepairShip)
        {
            NEW_UI_aditional.singletne.UI_RepairServ.SetActive(isRepairService);
            NEW_UI_aditional.singletne.UI_RepairServPiastr.SetActive(isRepairService);

            if (isRepairService)
            {
                // Copies the NOGOLD layout onto the repair slider before the progress bar is
                // updated.
                NEW_UI_aditional.singletne.UI_RepairSlider.sizeDelta = NEW_UI_aditional.singletne.Repair_NOGOLD.sizeDelta;
                NEW_UI_aditional.singletne.UI_RepairSlider.anchoredPosition = NEW_UI_aditional.singletne.Repair_NOGOLD.anchoredPosition;
            }
            Services_Repair.singletone.ProgerssbarChanging();
        }
        else
        {
            // Only the main repair panel is hidden. UI_RepairServPiastr keeps its last state.
            NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the equipment window and marks button 5. Opening closes other windows through
    /// EnterSubWindow and recalculates stats. A second press goes back.
    /// </summary>
    public void CallEquipment()
    {
        // buttonsCONFIG positions: 0 decor, 1 captain skills, 3 artefacts, 4 team, 5 equipment, 6
        // trade.
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[5].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            CalculateShipParametrs();
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(true);
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_9"));
            PushBackActionMobile(Call_BACK);
            SetBackBtnInteractableMobile(false);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Same toggle as CallEquipment for the artefact window.
    /// </summary>
    public void CallArtefact()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[3].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_artef.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            CalculateShipParametrs();
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(true);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the decor window.
    /// </summary>
    public void CallDecor()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[0].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            // Full sails are forced in town while decor is open, and cleared again when it closes.
            if (Events.InTown)
            {
                T_Core.MyShip.AlwaysShowFullSails = true;
            }
            NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(true);
            PushBackActionMobile(Call_BACK);
            SetBackBtnInteractableMobile(false);
        }
        else
        {
            T_Core.MyShip.AlwaysShowFullSails = false;
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the captain skills window. Outside free explore it switches the ship view and
    /// camera. In free explore it frees the cursor instead.
    /// </summary>
    public void CallHeroXP()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[1].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(true);
            SingletonMonoBehaviour<Skills>.Instance.RefreshSkillWindow();

            if (!Explore.Singletone.FREE_EXPLORE)
            {
                T_Core.MyShip.SetShipView(Ship.ViewType.CaptainSkills); // вид для прокачки умений
                H_camera.ChangeCamera("CameraNPCship");
            }
            else
            {
                H_input.Show_Cursor();
                Cursor.lockState = CursorLockMode.None;
            }
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the team window and closes the equipment, artefact, decor and trade windows.
    /// </summary>
    public void Call_TeamWindow()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[4].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_team_by_platform.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            // Tavern layout applies only when the platform team window is UI_conf_team.
            if (NEW_UI_aditional.singletne.UI_conf_team_by_platform == NEW_UI_aditional.singletne.UI_conf_team)
            {
                if (Events.InTown_serv_tabern)
                {
                    Team_managment_new.singletone.TabernBG.SetActive(true);
                    Team_managment_new.singletone.TabernBG_2.SetActive(true);
                    Team_managment_new.singletone.TabernBG_3.SetActive(true);
                }
                else
                {
                    // Without a tavern, the current and target offsets are both set to 410 and the
                    // panel is placed there directly, so it appears in place with no slide.
                    Team_managment_new.OffsetX = 410;
                    Team_managment_new.TargOffsetX = 410;
                    Vector3 newPos = Team_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                    newPos.x = 410;
                    Team_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = newPos;
                    Team_managment_new.singletone.TabernBG.SetActive(false);
                    Team_managment_new.singletone.TabernBG_2.SetActive(false);
                    Team_managment_new.singletone.TabernBG_3.SetActive(false);
                }
            }

            NEW_UI_aditional.singletne.UI_conf_team_by_platform.SetActive(true);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

            // The window shows the ship's crew only.
            if (NEW_UI_aditional.singletne.UI_conf_team_by_platform == NEW_UI_aditional.singletne.UI_conf_team)
            {
                Team_managment_new.SetTabern = false;
                Team_managment_new.SetShipOnly = true;
            }

            HideEquipmentDialog();
            ConfigPanel.Singleton.RefreshAllSlotsIcons();
            SetBackBtnInteractableMobile(false);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the trade window. In town it shows storage and market according to the town's
    /// services and picks the panel offset.
    /// </summary>
    public void Call_Trum_Store_Storage() // ПРИЛАВОК КУПЛИ-ПРОДАЙ
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[6].transform.position;

        if (!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            CalculateShipParametrs();
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            // Each shop opening is reported to Analytics.
            if (Events.Singletone != null && Events.InTown)
            {
                Analytics.singletone.EventShopVisited();

                Trum_managment_new.singletone.Storage.SetActive(Events.InTown_serv_storage);
                Trum_managment_new.singletone.NoStoreText.SetActive(true);
                Trum_managment_new.singletone.Market.SetActive(Events.InTown_serv_market);

                // Offsets: 0 with a market, 428 with storage only, 295 with neither.
                if (Events.InTown_serv_market)
                {
                    Trum_managment_new.OffsetX = 0;
                    Trum_managment_new.TargOffsetX = 0;
                }
                else if (Events.InTown_serv_storage)
                {
                    Trum_managment_new.OffsetX = 428;
                    Trum_managment_new.TargOffsetX = 428;
                }
                else
                {
                    Trum_managment_new.OffsetX = 295;
                    Trum_managment_new.TargOffsetX = 295;
                }

                // The position is set straight to the target offset so there is no slide.
                Vector3 newPos = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                newPos.x = Trum_managment_new.TargOffsetX;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = newPos;
            }
            else
            {
                // Outside town the panel sits at 295 and the storage, market and no-store text are
                // hidden.
                Trum_managment_new.OffsetX = 295;
                Trum_managment_new.TargOffsetX = 295;

                Vector3 newPos = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                newPos.x = 295;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = newPos;

                Trum_managment_new.singletone.Storage.SetActive(false);
                Trum_managment_new.singletone.NoStoreText.SetActive(false);
                Trum_managment_new.singletone.Market.SetActive(false);
            }
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(true);
            HideEquipmentDialog();
            RefreshAllSlotsIcons();
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Leaves configuration for the global map. It does nothing while the boarding result is shown.
    /// </summary>
    public void Call_Exit()
    {
        if (!NewControlling.singletone.BoardingResult.activeSelf)
        {
            if (BackBtn.activeSelf)
            {
                Call_BACK();
            }

            // Unused assets are unloaded and a garbage collection is forced before the map opens.
            Resources.UnloadUnusedAssets();
            GC.Collect();
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

            NewGlobalMap.singletone.ShowMap(true);
        }
    }

    public void CallFactionChange()
    {
        NEW_UI_aditional.singletne.UI_fracBtnChange.ClickME();
    }

    /// <summary>
    /// The Button on BackBtn's first child.
    /// </summary>
    public Button BackBtnSelf
    {
        get
        {
            return BackBtn.transform.GetChild(0).GetComponent<Button>();
        }
    }

    public bool BackBtnInteractable
    {
        get
        {
            return BackBtnSelf.interactable;
        }
        set
        {
            BackBtnSelf.interactable = value;
        }
    }

    public void PushBackActionMobile(Action backAction)
    {
    }

    /// <summary>
    /// Returns null, which ends the loop in Call_BACK_All at once.
    /// </summary>
    public Action PopBackActionMobile()
    {
	    return null;
    }

    public bool AnyBackButtonsActive
    {
	    get { return BackBtn.activeSelf; }
    }

    public GameObject BuyShopPartButton
    {
	    get { return buyShopPartButton; }
    }

    public GameObject TownUpgradeBtn
    {
	    get { return townUpgradeBtn; }
    }

    public GameObject TownUpgradeBtnBack
    {
	    get { return townUpgradeBtnBack; }
    }

    public void SetBackBtnInteractableMobile(bool interactable)
    {
    }

    public void RestoreBackBtnInteractableMobile()
    {
    }

    /// <summary>
    /// Puts the UI in a clean state before a window opens. It closes open screens, hides the
    /// equipment dialog and every config window, shows the back button, hides the mail buttons and
    /// re-checks repair.
    /// </summary>
    public void EnterSubWindow()
    {
	    // Closing goes through CloseScreens, which is skipped while the ship is moving or no back
	    // button is interactable. The explicit SetActive calls below close the windows regardless.
	    Call_BACK_All();
        
        HideEquipmentDialog();
        RefreshAllSlotsIcons();
        NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);
        // Leaving the skills window also leaves first-person view and recalculates stats with a
        // deep refresh.
        if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            H_camera.CurCamera.Exit_firstPerson();
            CalculateShipParametrs(true, true);
        }

        NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

        // Makes the back button visible for the window about to open.
        BackBtn.SetActive(true);
        
	    Twn_Btn_MAIL.SetActive(false);
	    Twn_Btn_MAIL_TownVisit.SetActive(false);
	    
	    ShowRepairOrNot();
    }

    public void CallSettings()
    {
	    H_Menu.singletone.MM_CallMenu();
    }

	/// <summary>
	/// Closes screens and reports false through result.
	/// </summary>
	public void Call_BACK(ref bool result)
	{
		CloseScreens();
		result = false;
	}
	
    /// <summary>
    /// Goes back one level, then saves if the player is in town and no config window is still open.
    /// </summary>
    public void Call_BACK()
    {
	    CloseScreens();
	    // A window can still be open when CloseScreens only closed the item dialog, or skipped
	    // everything because the ship was moving or the back buttons were not interactable. No
	    // save happens then.
	    if (Events.InTown &&
	         !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf &&
	         !NEW_UI_aditional.singletne.UI_conf_team_by_platform.activeSelf &&
	         !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf &&
	         !NEW_UI_aditional.singletne.UI_conf_equip.activeSelf &&
	         !NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf &&
	         !NEW_UI_aditional.singletne.UI_conf_artef.activeSelf)
	    {
		    H_Core.GLOBAL_SAVE();
	    }
    }

	/// <summary>
	/// Runs queued mobile back actions until PopBackActionMobile returns null, then closes screens.
	/// </summary>
	public void Call_BACK_All()
	{
		while (PopBackActionMobile() is Action backAction)
		{
			backAction();
		}

		CloseScreens();
	}

    /// <summary>
    /// Closes in two levels. An open item dialog is closed alone. Otherwise every config window
    /// closes and the cameras and helpers are restored.
    /// </summary>
    private void CloseScreens()
    {
        // Skipped entirely while H_input.Moving[0] is true.
        if (!H_input.Moving[0])
        {
            // Closing needs either back button to be interactable.
            if (BackBtnSelf.interactable || BackBtnMobile.interactable)
            {
                this.SelectorCONFIG.SetActive(false);
                // First level: only the item dialog is hidden, and slot icons are refreshed.
                if (NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf)
                {
                    HideEquipmentDialog();
                    RefreshAllSlotsIcons();
                }
                else
                {
                    if (BackBtn.activeSelf || BackBtnMobile.interactable)
                    {
                        if (PirateAnimation.singletone != null)
                        {
                            PirateAnimation.singletone.gameObject.SetActive(false);
                        }

                        // Leaving equipment updates the main panel.
                        if(NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
                        {
                            NewControlling.singletone.UpdatemainPanel();
                        }

                        // Checked before the windows close, so the forced full sails are released.
                        if (NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf)
                        {
                            T_Core.MyShip.AlwaysShowFullSails = false;
                        }
                        BackBtn.SetActive(false);

                        NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);
                        NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
                        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
                        NEW_UI_aditional.singletne.UI_conf_team_by_platform.SetActive(false);
                        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
                        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
                        NEW_UI_aditional.singletne.UI_faction_change_mobile.SetActive(false);
                        // The main camera is restored only when neither the map nor explore mode
                        // owns the view.
                        if (!NewGlobalMap.MapShowed && !Explore.ExploreMode)
                        {
                            H_camera.ChangeCamera("H_Camera_Main");
                        }

                        T_Core.MyShip.PirateOnShip.SetActive(false);
                        // Leaving skills also leaves first-person view and recalculates stats, as
                        // in EnterSubWindow.
                        if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
                        {
                            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
                            H_camera.CurCamera.Exit_firstPerson();
                            CalculateShipParametrs(true, true);
                        }

                        Twn_Btn_MAIL.SetActive(false);
                        Twn_Btn_MAIL_TownVisit.SetActive(false);

                        // Restarts the short countdown so Update re-evaluates event points once
                        // back in town.
                        InTownRefreshQwests = 0.01f;
                    }
                }
            }
        }

        // In free explore, the cursor is hidden and locked again unless the landing exit is shown
        // or trade, team or skills are still open.
        if (Explore.Singletone.FREE_EXPLORE)
        {
            if (!Explore.Singletone.ExitToShipFromFreeLanding.activeSelf)
            {
                if ((!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf) && (!NEW_UI_aditional.singletne.UI_conf_team.activeSelf) && (!NEW_UI_aditional.singletne.UI_conf_skill.activeSelf))
                {
                    H_input.Hide_Cursor();
                    Cursor.lockState = CursorLockMode.Locked;
                }
            }
        }
    }

    /// <summary>
    /// Points the global map at the town that holds the item. It hides the item UI, looks up the
    /// location (itemWhere) of item TowIndex, and finds the event with that save index.
    /// </summary>
    public void Button_GoTo()
    {
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);

        bool mapOK = false;
        bool gotIndex = false;
        int storageIndex = 0;

        // Only done when a slot tovar is cached. Without one, the "NotOnThisMap" message is shown.
        if (LAST_T_MP123 != null)
        {
            gotIndex = true;
            storageIndex = (int)profile.itemWhere[TowIndex];
        }

        if (gotIndex)
        {
            for (int i = 0; i < Events.Singletone.NewEventsList.Count; i++)
            {
                // The first event with a matching SaveIndex is used. Its Town command must be on
                // the current map.
                if (Events.Singletone.NewEventsList[i].SaveIndex == storageIndex)
                {
                    Vector2 vect = new Vector2(0, 0);
                    for (int j = 0; j < Events.Singletone.NewEventsList[i].SCR.Count; j++)
                    {
                        if (Events.Singletone.NewEventsList[i].SCR[j].type == CommandTypes.Town)
                        {
                            // param_int[0] is compared with the current map number. param_flo[0]
                            // and [1] give the map point.
                            if (Events.Singletone.NewEventsList[i].SCR[j].param_int[0] == profile.map.currentMapNumber)
                            {
                                mapOK = true;

                                vect = new Vector2(Events.Singletone.NewEventsList[i].SCR[j].param_flo[0], Events.Singletone.NewEventsList[i].SCR[j].param_flo[1]);

                                // Turning child 8 off and on raises its OnDisable and OnEnable,
                                // restarting whatever that child does when enabled.
                                Events.Singletone.NewEventsList[i].SCR[j].visualComponent.transform.GetChild(8).gameObject.SetActive(false);
                                Events.Singletone.NewEventsList[i].SCR[j].visualComponent.transform.GetChild(8).gameObject.SetActive(true);
                                break;
                            }
                        }
                    }

                    // The map opens if hidden, follows the ship, marks the point and closes the
                    // journal.
                    if (mapOK)
                    {
                        if (!NewGlobalMap.MapShowed)
                        {
                            NewGlobalMap.singletone.ShowMap(true);
                        }

                        NewGlobalMap.FallowShip = true;

                        NewGlobalMap.ShowPoint = true;
                        NewGlobalMap.PointToShow = vect;
                        Journal.singletone.Close_Journal();
                    }
                    break;
                }
            }
        }


        if (!mapOK)
        {
            H_Message.ShowMessage("NotOnThisMap", "ok");
        }
    }

    /// <summary>
    /// Sets a SpriteRenderer to the tovar's icon. The order is: the XP icon for XP_poin, then
    /// GetIconHere's sprite, then spriteIcon, then TowarsListSprite[_IconID]. If none apply the
    /// sprite is unchanged, and null shows NullSprite.
    /// </summary>
    public static void SetIconTovar(Tovar t, SpriteRenderer where, bool SetRot = true)
    {
        if (t != null)
        {
            if (t._Type == AWE_global.SlotType.XP_poin)
            {
                where.sprite = H_Notify.singletone.XP_Icon;
            }
            else if (t.GetIconHere != null)
            {
                where.sprite = t.GetIconHere.spriteIcon;
            }
            else
            {
                if (t.spriteIcon != null)
                {
                    where.sprite = t.spriteIcon;
                }
                else
                {
                    if (t._IconID >= 0)
                    {
                        where.sprite = Singleton.TowarsListSprite[t._IconID];
                    }
                }
            }

            // Flag and Fraction icons get -90° when SetRot is true. Every other case resets
            // rotation, so a reused renderer does not keep an old tilt.
            int ang = 0;
            if (t._Type == AWE_global.SlotType.Flag)
            {
                ang = -90;
            }
            if (t._Type == AWE_global.SlotType.Fraction)
            {
                ang = -90;
            }

            if (SetRot && ang != 0)
            {
                where.transform.rotation = Quaternion.Euler(0, 0, ang);
            }
            else
            {
                where.transform.rotation = H_math.ZeroAngle;
            }
        }
        else
        {
            where.sprite = Singleton.NullSprite;
        }
    }

    /// <summary>
    /// Same lookup order as SetIconTovar. Returns null for a null tovar or when no source applies.
    /// </summary>
    public static Sprite GetIconTovar(Tovar t)
    {
        if (t != null)
        {
            if (t._Type == AWE_global.SlotType.XP_poin)
            {
                return H_Notify.singletone.XP_Icon;
            }
            else if (t.GetIconHere != null)
            {
                return t.GetIconHere.spriteIcon;
            }
            else
            {
                if (t.spriteIcon != null)
                {
                    return t.spriteIcon;
                }
                else
                {
                    if (t._IconID >= 0)
                    {
                        return Singleton.TowarsListSprite[t._IconID];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Image version of SetIconTovar. It also activates the Image for a tovar and hides it for
    /// null.
    /// </summary>
    public static void SetIconTovar(Tovar t, Image where, bool SetRot = true)
    {
        if (t != null)
        {
            where.gameObject.SetActive(true);

            if (t._Type == AWE_global.SlotType.XP_poin)
            {
                where.sprite = H_Notify.singletone.XP_Icon;
            }
            else if (t.GetIconHere != null)
            {
                where.sprite = t.GetIconHere.spriteIcon;
            }
            else
            {
                if (t.spriteIcon != null)
                {
                    where.sprite = t.spriteIcon;
                }
                else
                {
                    if (t._IconID >= 0)
                    {
                        where.sprite = Singleton.TowarsListSprite[t._IconID];
                    }
                }
            }

            int ang = 0;
            if (t._Type == AWE_global.SlotType.Flag)
            {
                ang = -90;
            }
            if (t._Type == AWE_global.SlotType.Fraction)
            {
                ang = -90;
            }

            if (SetRot && ang != 0)
            {
                where.transform.rotation = Quaternion.Euler(0, 0, ang);
            }
            else
            {
                where.transform.rotation = H_math.ZeroAngle;
            }
        }
        else
        {
            where.sprite = Singleton.NullSprite;
            where.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Appends one line, "value ending   label", to intout when param is non-zero. A leading "+" is
    /// added for positive values when HavePlus is set. SmallNumber shows tenths and VerySmallNumber
    /// shows hundredths.
    /// </summary>
    public static void param(ref string intout, int param, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        // A space is always added before Ending, so an empty Ending leaves one trailing space.
        Ending = " " + Ending;

        // Zero values are left out entirely.
        if (param != 0)
        {
            if (!SmallNumber)
            {
                if (param > 0 && HavePlus)
                {
                    intout += "+" + param.ToString() + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                }
                else
                {
                    intout += param.ToString() + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                }
            }
            else
            {
                if (VerySmallNumber)
                {
                    // Integer division truncates toward zero, so this is non-zero exactly when
                    // param is not a multiple of 100, negatives included. For 150 it prints "1.5".
                    if (param - (param / 100 * 100) != 0)
                    {
                        if (param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.01f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                        else
                        {
                            intout += (param * 0.01f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                    else
                    {
                        // For whole results the float prints with no decimals, so ".0" is added:
                        // 200 prints "2.0".
                        if (param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.01f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                        else
                        {
                            intout += (param * 0.01f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                }
                else
                {
                    // The tenths version: 25 prints "+2.5" and 30 prints "+3.0".
                    if (param - (param / 10 * 10) != 0)
                    {
                        if (param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.1f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                        else
                        {
                            intout += (param * 0.1f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                    else
                    {
                        if (param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.1f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                        else
                        {
                            intout += (param * 0.1f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same formatting as param, but split into two columns. The label goes to intout_Name and the
    /// value to intout1, one line each, so the two Text fields line up row by row.
    /// </summary>
    public static void paramDual(ref string intout_Name, ref string intout1, int param1, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        Ending = " " + Ending;

        if (param1 != 0)
        {
            // The label is added only for a non-zero value, keeping both columns at the same line
            // count.
            intout_Name += H_Localization.GetTextLang(lang, string.Empty) + "\n";

            if (!SmallNumber)
            {
                if (param1 > 0 && HavePlus)
                {
                    intout1 += "+" + param1.ToString() + Ending + "\n";
                }
                else
                {
                    intout1 += param1.ToString() + Ending + "\n";
                }
            }
            else
            {
                if (VerySmallNumber)
                {
                    if (param1 - (param1 / 100 * 100) != 0)
                    {
                        if (param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.01f).ToString() + Ending + "\n";
                        }
                        else
                        {
                            intout1 += (param1 * 0.01f).ToString() + Ending + "\n";
                        }
                    }
                    else
                    {
                        if (param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                        }
                        else
                        {
                            intout1 += (param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                        }
                    }
                }
                else
                {
                    if (param1 - (param1 / 10 * 10) != 0)
                    {
                        if (param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.1f).ToString() + Ending + "\n";
                        }
                        else
                        {
                            intout1 += (param1 * 0.1f).ToString() + Ending + "\n";
                        }
                    }
                    else
                    {
                        if (param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                        }
                        else
                        {
                            intout1 += (param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills a name, a label column and a value column from desc_CURRENT. The bool flags choose
    /// which stat groups are printed. With no current tovar it blanks the fields.
    /// </summary>
    public void GenerateDescription_NEW(ref Text TovName, ref Text Out_Title, ref Text Out_1, bool Movement = true, bool ShootParam = true, bool TelegraphParam = true, bool TeamAbordageInfo = true, bool DefenceInfo = true, bool TeamCountParams = true, bool ArtefactInfo = true, bool ShipParams = true, bool Effectivity = true, bool Zoom = true, bool mass = true)
    {
        var str1 = String.Empty;
        var str2 = String.Empty;

        if (desc_CURRENT != null)
        {
            // False for a SHIP, Canonballs, Artefact or Zoom tovar with perk category 0. Passed as
            // HavePlus, so these print plain values while other items print signed ones, such as
            // "+3".
            bool everyTov_params = !(desc_CURRENT != null && desc_CURRENT._PerkSlotCategory == 0 && (desc_CURRENT._Type == AWE_global.SlotType.SHIP || desc_CURRENT._Type == AWE_global.SlotType.Canonballs || desc_CURRENT._Type == AWE_global.SlotType.Artefact || desc_CURRENT._Type == AWE_global.SlotType.Zoom));
            TovName.text = H_Localization.GetTextLang(desc_CURRENT._ID, "...");

            if (Movement)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._Speed, "_Speed", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._Maneur, "_Maneur", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._ParusOpening, "_ParusOpening", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._TrumExtension, "_TrumExtension", string.Empty, everyTov_params);
                // Loot search always gets a "+" and a percent sign.
                paramDual(ref str1, ref str2, desc_CURRENT._LootSearching, "_LootSearching", "%", true);
            }

            if (ShootParam)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._damage_case, "_damage_case", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._damage_parus, "_damage_parus", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._damage_team, "_damage_team", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._ReloadSpeed, "_ReloadSpeed", H_Localization.GetTextLang("sec"), everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._distance, "_distance", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._CanonsShootCount, "_CanonsShootCount", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._Rotate_limit, "_Rotate_limit", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._Rotate_speed, "_Rotate_speed", string.Empty, everyTov_params, true);
            }
            if (TelegraphParam)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._ShootZone_Wide, "_ShootZone_Wide", string.Empty, everyTov_params, true);
                paramDual(ref str1, ref str2, desc_CURRENT._Precision, "_Shoot_Precis", "%", everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec"), everyTov_params, true);
            }
            if (TeamAbordageInfo)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._AbordDmg_shoot, "_AbordReload", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._AbordDamage_min, "_AbordDamage_min", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._AbordDamage_max, "_AbordDamage_max", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._TeamXP, "_TeamXP", string.Empty, everyTov_params);
            }
            if (DefenceInfo)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._ParuHP, "_ParuHP", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._TeamHP, "_TeamHP", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._CaseHP, "_CaseHP", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._Def_pars, "_Def_pars", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._Def_team, "_Def_team", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._Def_case, "_Def_case", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._RepairCase, "_RepairCase", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._RepairPars, "_RepairPars", string.Empty, everyTov_params);
            }
            if (TeamCountParams)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._TeamMAX, "_TeamMAX", string.Empty, everyTov_params);
            }
            if (ArtefactInfo)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._ArtefEnergyCost, "_ArtefEnergyCost", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._ArtefMagicMax, "_ArtefMagicMax", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._ArtefMagicPow, "_ArtefMagicRes", "%", everyTov_params);
                // Cooldown always gets a "+" and is shown in tenths of a second.
                paramDual(ref str1, ref str2, desc_CURRENT._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec"), true, true);
            }
            if (ShipParams)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._PrecissionOnUs, "_PrecissionOnUs", "%", everyTov_params);
            }
            if (Effectivity)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._ReqEffect_pars, "_ReqEffect_pars", string.Empty, everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._ReqEffect_case, "_ReqEffect_case", string.Empty, everyTov_params);
            }
            if (Zoom)
            {
                paramDual(ref str1, ref str2, desc_CURRENT._Zoom, "_Zoom", "x", everyTov_params);
                paramDual(ref str1, ref str2, desc_CURRENT._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec"), everyTov_params, true);
            }

            // A blank line separates mass and prices. Mass is in hundredths, and prices print
            // unsigned.
            if (mass)
            {
                str1 += "\n";
                str2 += "\n";
                // Mass 2550 prints as 25.5.
                paramDual(ref str1, ref str2, desc_CURRENT._Mass, "_Mass", string.Empty, false, true, true);
                paramDual(ref str1, ref str2, desc_CURRENT._Price.Get(), "_PriceBuy", string.Empty, false);
                paramDual(ref str1, ref str2, desc_CURRENT._Price_SELL.Get(), "_Price", string.Empty, false);
            }

            Out_Title.text = str1;
            Out_1.text = str2;
        }
        else
        {
            // Single spaces in the columns in place of empty strings.
            TovName.text = string.Empty;
            Out_Title.text = " ";
            Out_1.text = " ";
        }
    }

    /// <summary>
    /// Single-string version of the description with the same stat groups. It can start with the
    /// localized name and description.
    /// </summary>
    public string GenerateDescription(Tovar T, bool name = true, bool desc = true, bool Movement = true, bool ShootParam = true, bool TelegraphParam = true, bool TeamAbordageInfo = true, bool DefenceInfo = true, bool TeamCountParams = true, bool ArtefactInfo = true, bool ShipParams = true, bool Effectivity = true, bool Zoom = true, bool mass = true)
    {
        string temp = string.Empty;

        // Same signed or plain rule as GenerateDescription_NEW.
        bool everyTov_params = !(T._PerkSlotCategory == 0 && (T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Canonballs || T._Type == AWE_global.SlotType.Artefact || T._Type == AWE_global.SlotType.Zoom));



        if (name)
        {
            temp += H_Localization.GetTextLang(T._ID, "...") + "\n";
        }

        // The description key is looked up only when non-empty, and is followed by a blank line.
        if (desc)
        {
            if (T._Desc.Length > 0)
            {
                temp += H_Localization.GetTextLang(T._Desc, string.Empty) + "\n\n";
            }
        }

        if (Movement)
        {
            param(ref temp, T._Speed, "_Speed", string.Empty, everyTov_params);
            param(ref temp, T._Maneur, "_Maneur", string.Empty, everyTov_params);
            param(ref temp, T._ParusOpening, "_ParusOpening", string.Empty, everyTov_params);
            param(ref temp, T._TrumExtension, "_TrumExtension", string.Empty, everyTov_params);
            param(ref temp, T._LootSearching, "_LootSearching", "%", true);
        }

        if (ShootParam)
        {
            param(ref temp, T._damage_case, "_damage_case", string.Empty, everyTov_params);
            param(ref temp, T._damage_parus, "_damage_parus", string.Empty, everyTov_params);
            param(ref temp, T._damage_team, "_damage_team", string.Empty, everyTov_params);
            param(ref temp, T._ReloadSpeed, "_ReloadSpeed", "sec", everyTov_params);
            param(ref temp, T._distance, "_distance", string.Empty, everyTov_params);
            param(ref temp, T._CanonsShootCount, "_CanonsShootCount", string.Empty, everyTov_params);
            param(ref temp, T._Rotate_limit, "_Rotate_limit", string.Empty, everyTov_params);
            param(ref temp, T._Rotate_speed, "_Rotate_speed", string.Empty, everyTov_params, true);
        }

        if (TelegraphParam)
        {
            param(ref temp, T._ShootZone_Wide, "_ShootZone_Wide", string.Empty, everyTov_params, true);
            param(ref temp, T._Precision, "_Shoot_Precis", "%", everyTov_params);
            param(ref temp, T._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec"), everyTov_params, true);
        }

        if (TeamAbordageInfo)
        {
            param(ref temp, T._AbordDmg_shoot, "_AbordReload", string.Empty, everyTov_params);
            param(ref temp, T._AbordDamage_min, "_AbordDamage_min", string.Empty, everyTov_params);
            param(ref temp, T._AbordDamage_max, "_AbordDamage_max", string.Empty, everyTov_params);
            param(ref temp, T._TeamXP, "_TeamXP", string.Empty, everyTov_params);
        }

        if (DefenceInfo)
        {
            param(ref temp, T._ParuHP, "_ParuHP", string.Empty, everyTov_params);
            param(ref temp, T._TeamHP, "_TeamHP", string.Empty, everyTov_params);
            param(ref temp, T._CaseHP, "_CaseHP", string.Empty, everyTov_params);
            param(ref temp, T._Def_pars, "_Def_pars", string.Empty, everyTov_params);
            param(ref temp, T._Def_team, "_Def_team", string.Empty, everyTov_params);
            param(ref temp, T._Def_case, "_Def_case", string.Empty, everyTov_params);
            param(ref temp, T._RepairCase, "_RepairCase", string.Empty, everyTov_params);
            param(ref temp, T._RepairPars, "_RepairPars", string.Empty, everyTov_params);
        }

        if (TeamCountParams)
        {
            param(ref temp, T._TeamMAX, "_TeamMAX", string.Empty, everyTov_params);
        }

        if (ArtefactInfo)
        {
            param(ref temp, T._ArtefEnergyCost, "_ArtefEnergyCost", string.Empty, everyTov_params);
            param(ref temp, T._ArtefMagicMax, "_ArtefMagicMax", string.Empty, everyTov_params);
            param(ref temp, T._ArtefMagicPow, "_ArtefMagicRes", "%", everyTov_params);
            param(ref temp, T._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec"), everyTov_params, true);
        }

        if (ShipParams)
        {
            param(ref temp, T._PrecissionOnUs, "_PrecissionOnUs", "%", everyTov_params);
        }

        if (Effectivity)
        {
            param(ref temp, T._ReqEffect_pars, "_ReqEffect_pars", string.Empty, everyTov_params);
            param(ref temp, T._ReqEffect_case, "_ReqEffect_case", string.Empty, everyTov_params);
        }

        if (Zoom)
        {
            param(ref temp, T._Zoom, "_Zoom", "x", everyTov_params);
            param(ref temp, T._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec"), everyTov_params, true);
        }

        // Mass and prices come after a blank line, with mass in hundredths.
        if (mass)
        {
            temp += "\n";
            param(ref temp, T._Mass, "_Mass", string.Empty, false, true, true);
            param(ref temp, T._Price.Get(), "_PriceBuy", string.Empty, false);
            param(ref temp, T._Price_SELL.Get(), "_Price", string.Empty, false);
        }

        return temp;
    }
    #endregion

    /// <summary>
    /// Recomputes total mass at location 0 and the speed multiplier from load, then updates the
    /// capacity label and its color.
    /// </summary>
    public static void RecalcMass()
    {
        SaveDataProfile _profileRef = Singleton.profile;
        __Mass = 0;

        // Only entries at location 0 with a positive count and a valid product are counted.
        for (int i = 0; i < _profileRef.itemProduct.Length; i++)
        {
            if (_profileRef.itemCount[i] > 0 && _profileRef.itemWhere[i] == 0 && _profileRef.itemProduct[i] >= 0)
            {
                Tovar t_temp = Singleton.TowarListLoad.Tovars[_profileRef.itemProduct[i]];
                __Mass += t_temp._Mass * _profileRef.itemCount[i];
            }
        }

        // Load ratio: mass in whole units over capacity. A mass of 5000 with __TrumExtension 100
        // gives 0.5.
        float dd = (__Mass * 0.01f) / __TrumExtension;
        // A linear falloff capped at 1. Ratio 0.2 gives 1.04, capped to 1; 0.5 gives 0.95; 1.0
        // gives 0.8.
        GRUZOPODJOMmul = 1.1f - dd * 0.3f;
        // Any overload sets the multiplier to 0, so ratio 1.01 gives 0 rather than 0.797.
        if (dd > 1)
        {
            GRUZOPODJOMmul = 0;
        }
        if (GRUZOPODJOMmul > 1)
        {
            GRUZOPODJOMmul = 1;
        }
        // At 0 the overload notification is raised, for 7 seconds according to its second
        // argument.
        if (GRUZOPODJOMmul <= 0)
        {
            GRUZOPODJOMmul = 0;
            H_Notify.AddNotify(H_Notify.singletone.Overload, 7, true,"notf_overload");
        }

        // Shows "mass / capacity", for example "50.5 / 100", along with the percentage.
        Singleton.___info_Tov_Gruzopod.text = (__Mass * 0.01f).ToString() + " / " + __TrumExtension.ToString();
        Singleton.___info_Tov_Gruzopod_percent.text = Mathf.RoundToInt(dd * 100) + "%";
        string TEXT = Singleton.___info_Tov_Gruzopod.text;
        // Colors from the decimal point on to just before "/", so "50.5 / 100" dims ".5 ".
        Singleton.___info_Tov_Gruzopod.text = Singleton.___info_Tov_Gruzopod.text.Replace(".", "<color=#665544>.");
        // The closing tag is added only if a "." was found, so tags stay paired for whole-number
        // masses.
        if (TEXT != Singleton.___info_Tov_Gruzopod.text)
        {
            Singleton.___info_Tov_Gruzopod.text = Singleton.___info_Tov_Gruzopod.text.Replace("/", "</color>/");
        }

        // Red from 100% up. Below that a fixed semi-transparent warm color is used.
        if (dd >= 1f) {
            Singleton.___info_Tov_Gruzopod.color = Color.red;
        }
        else
        {
            Singleton.___info_Tov_Gruzopod.color = new Color32(212,179,131,171);
        }
    }

    /// <summary>
    /// Rebuilds every static ship stat from skills, totem buffs and enabled equipped items, and
    /// updates artefact and cosmetic state on MyShip. It refreshes the HUD in map, town or
    /// deep-refresh mode, respawns the ship on a ship change, and keeps current HP within the new
    /// maxima. Does nothing without MyShip.
    /// </summary>
    public static void CalculateShipParametrs(bool DeepRefresh = false,bool RedGreenMechanic = true)
    {
        //CALCULATING!
        SaveDataProfile _profileRef = Singleton.profile;

        if (T_Core.MyShip != null)
        {
            // Kept so that a faction change can trigger ChangeRelationships at the end.
            int oldFraction = FracIndex;

            float wasRatio1 = 1;
            float wasRatio2 = 1;
            // HP fractions are stored only when both maxima are above 250, so a freshly zeroed or
            // tiny maximum does not set the ratios. For case 300/600 the ratio is 0.5; if the
            // maximum becomes 800, case HP is later set to 400.
            if (T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
            {
                wasRatio1 = (float)T_Core.MyShip.case_HP.Get() / T_Core.MyShip.Max_HP_case.Get();
                wasRatio2 = (float)T_Core.MyShip.parus_HP.Get() / T_Core.MyShip.Max_HP_parus.Get();
            }

            // Ship index before recalculation. __TrumExtension is reset to a base of 1 just after
            // this, so capacity is never divided by zero.
            int ship_was = __SHIP_FROM_LIST;


            //Промежуточные
            __TrumExtension = 1;
            __Mass = 0;
            __LootSearching = 0;


            //Настройка корабля
            FlagIndex = 10;
            FracIndex = -1;
            HerbIndex = 0;
            CaseColorIndex = 2;

            Decor_Index_Nose = -1;
            Decor_Index_Bort = -1;
            Decor_Index_Aura = -1;
            Decor_Index_Watr = -1;
            Decor_Index_Patch = -1;



            __SHIP_FROM_LIST = 0;
            __TeamMAX = 0;
            __PrecissionOnUs = 0;
            // Speed and manoeuvre start from the captain's sail skills, and team defence from the
            // boarding defence skill.
            __Speed = (int)SavesManager.Skills.sailsSpeed;
            __Maneur = (int)SavesManager.Skills.sailsManeurity;
            __ParusOpening = 0;
            __ArtefMagicMax = 0;

            //чистка
            __ArtefTovarLink[0] = null;
            __ArtefTovarLink[1] = null;
            __ArtefTovarLink[2] = null;
            __ArtefTovarLink[3] = null;

            __ReqEffect_pars = 0;
            __ReqEffect_case = 0;

            __Def_pars = 0;
            __Def_team = (int)SavesManager.Skills.abordageDefence;
            __Def_case = 0;
			
            __RepairCase = 0;
            __RepairPars = 0;

            // An active offence totem buff adds 2 to each of the three defences.
            if (_profileRef.totemBuffs[(int)SavesManager.TotemsBuffsTypes.offence].Get() > 0)
            {
                __Def_case += 2;
                __Def_pars += 2;
                __Def_team += 2;
            }

            // Maxima are rebuilt from equipment. Team starts at 20, case and parus at 0.
            T_Core.MyShip.Max_HP_case.Set(0);
            T_Core.MyShip.Max_HP_parus.Set(0);
            T_Core.MyShip.Max_HP_team.Set(20);

            __AbordReload = 0;
            __AbordDamage_min = 0;
            // The maximum boarding damage starts from the boarding damage skill and the minimum
            // from 0.
            __AbordDamage_max = (int)SavesManager.Skills.abordageDamage;

            __distance_addon = (int)SavesManager.Skills.shootDistance;
            __CanonsShootCount = 0;

            // Precision is 4 per skill point, plus 15 with the precision totem buff. Skill 3 with
            // the buff gives 27.
            __ShootZone_Precis = (int)SavesManager.Skills.shootPrecision * 4;
            if (_profileRef.totemBuffs[(int)SavesManager.TotemsBuffsTypes.shoot_precision].Get() > 0)
            {
                __ShootZone_Precis += 15;
            }

            __ShootZone_PrecisTime = 0;
            __ShootZone_Wide = 0;
            __ReloadSpeed = 0;
            __Rotate_speed = 0;
            __Rotate_limit = 0;

            __TeamXP_case = 0;
            __TeamXP_pars = 0;

            __ScanSpeed = 0;
            __ScanPARAMS = "000000";

            // Counts artefact main slots taken so far, up to ArtefactsLimit. It is also the
            // position the next artefact uses.
            int active_artif = 0;

            ActiveArtefacts = -1;
            // Counted for empty Canonballs slots.
            int FindCaseBalsCount = 0;

            // Clears the four artefact positions. Perk power starts at 6 per artefactPower skill
            // point, so skill 3 gives 18.
            for (int i = 0; i < 4; i++)
            {
                //ACTIVATION
                NewControlling.singletone.Artefact_ICON[i].gameObject.SetActive(false);
                NewControlling.singletone.Atefact_BG[i].gameObject.SetActive(false);

                Artef_perk_EnCost[i] = 0;
                Artef_perk_Power[i] = (int)SavesManager.Skills.artefactPower * 6;
                // Skill 4 gives 25 rather than 24.
                if (Artef_perk_Power[i] == 24)
                {
                    Artef_perk_Power[i] = 25;
                }
                Artef_perk_Culldown[i] = 0;

                // MyShip's artefact lists are cleared so positions no longer filled do not keep
                // old tovars.
                T_Core.MyShip.ArtefactOnBoard[i] = 0;
                T_Core.MyShip.ArtefactTovar[i] = null;
                __ArtefTovarLink[i] = null;
            }

            // Slot visibility must match ArtefactsLimit before the loop below reads Visible.
            Singleton.RefreshArtefSlotsIcons();



            //НАЧАЛО ОПРЕДЕЛЕНИЯ ПАРАМЕТРОВ

            for (int i = 0; i < _profileRef.allSlotsEqIndx.Length; i++)
            {
                //АРТЕФАКТЫ
                if (Singleton.AllSlots_New[i].Visible && Singleton.AllSlots_New[i].Auto_InedxNumber == Singleton.AllSlots_New[i].MyMainLink && Singleton.AllSlots_New[i].EquipType == AWE_global.SlotType.Artefact)
                {
                    // For each slot in array order: a visible artefact main slot takes the next
                    // position while under ArtefactsLimit. It takes the position even when empty,
                    // so the perk slots that follow belong to it.
                    if (active_artif < T_Core.MyShip.ArtefactsLimit)
                    {
                        // Only filled positions get a HUD icon, a tovar on MyShip and a count in
                        // ActiveArtefacts.
                        if (_profileRef.allSlotsEqIndx[i].Get() >= 0)
                        {
                            Tovar t = Singleton.TowarListLoad.Tovars[_profileRef.itemProduct[_profileRef.allSlotsEqIndx[i]]];
                            ConfigPanel.SetIconTovar(t, NewControlling.singletone.Artefact_ICON[active_artif].GetComponent<Image>(), true);
                            NewControlling.singletone.Artefact_ICON[active_artif].gameObject.SetActive(true);
                            NewControlling.singletone.Atefact_BG[active_artif].gameObject.SetActive(true);

                            T_Core.MyShip.ArtefactOnBoard[active_artif] = t._UnvrsalSysIndex;
                            T_Core.MyShip.ArtefactTovar[active_artif] = t;
                            __ArtefTovarLink[active_artif] = t;
                            ActiveArtefacts++;
                        }
                        active_artif++;
                    }
                }
                //ЭФФЕКТИВНОСТЬ
                if (active_artif > 0 && Singleton.AllSlots_New[i].Auto_InedxNumber != Singleton.AllSlots_New[i].MyMainLink && Singleton.AllSlots_New[i].EquipType == AWE_global.SlotType.Artefact)
                {
                    // A filled artefact perk slot adds to the most recent artefact position. This
                    // depends on perk slots coming after their main slot in AllSlots_New.
                    if (_profileRef.allSlotsEqIndx[i].Get() >= 0)
                    {
                        Tovar t = Singleton.TowarListLoad.Tovars[_profileRef.itemProduct[_profileRef.allSlotsEqIndx[i]]];
                        Artef_perk_EnCost[active_artif - 1] += t._ArtefEnergyCost;
                        Artef_perk_Power[active_artif - 1] += t._ArtefMagicPow;
                        Artef_perk_Culldown[active_artif - 1] += t._ArtefCulldown;
                    }
                }

                //ParamEfector
                if (_profileRef.allSlotsEqIndx[i].Get() >= 0 && Singleton.AllSlots_New[i].Enabled && _profileRef.itemProduct[_profileRef.allSlotsEqIndx[i]] >= 0)
                {
                    // Every filled, enabled slot adds its tovar's stats. Disabled slots add
                    // nothing, even when filled.
                    Tovar t = Singleton.TowarListLoad.Tovars[_profileRef.itemProduct[_profileRef.allSlotsEqIndx[i]]];

                    __TrumExtension += t._TrumExtension;

                    // Cosmetic types set their index and apply it to MyShip right away. An empty
                    // cosmetic slot keeps the default chosen above.
                    if(t._Type == AWE_global.SlotType.Flag)
                    {
                        FlagIndex = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetFlag(FlagIndex);
                    }
                    else if (t._Type == AWE_global.SlotType.Fraction)
                    {
                        FracIndex = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetFlag(FracIndex, true);
                    }
                    else if (t._Type == AWE_global.SlotType.Herb)
                    {
                        HerbIndex = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetHerb(HerbIndex);
                    }
                    else if (t._Type == AWE_global.SlotType.Case_color)
                    {
                        CaseColorIndex = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetCaseColor(CaseColorIndex);
                    }
                    else if (t._Type == AWE_global.SlotType.decor_aura)
                    {
                        Decor_Index_Aura = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Aura(Decor_Index_Aura);
                    }
                    else if (t._Type == AWE_global.SlotType.decor_water)
                    {
                        Decor_Index_Watr = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Water(Decor_Index_Watr);
                    }
                    else if (t._Type == AWE_global.SlotType.decor_patch)
                    {
                        Decor_Index_Patch = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Patch(Decor_Index_Patch);
                    }
                    else if (t._Type == AWE_global.SlotType.decor_bort)
                    {
                        Decor_Index_Bort = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Bort(Decor_Index_Bort);
                    }
                    else if (t._Type == AWE_global.SlotType.decor_nose)
                    {
                        Decor_Index_Nose = t._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Nose(Decor_Index_Nose);
                    }

                    //стандартные навыки
                    if (t._Type == AWE_global.SlotType.SHIP)
                    {
                        // The SHIP item selects the ship model index, which is compared with
                        // ship_was below.
                        __SHIP_FROM_LIST = t._UnvrsalSysIndex;
                    }

                    __TeamMAX += t._TeamMAX;
                    __PrecissionOnUs += t._PrecissionOnUs;
                    __LootSearching += t._LootSearching;
                    __Speed += t._Speed;
                    __Maneur += t._Maneur;
                    __ParusOpening += t._ParusOpening;
                    __ArtefMagicMax += t._ArtefMagicMax;

                    __ReqEffect_pars += t._ReqEffect_pars;
                    __ReqEffect_case += t._ReqEffect_case;

                    __Def_pars += t._Def_pars;
                    __Def_team += t._Def_team;
                    __Def_case += t._Def_case;

                    __RepairCase += t._RepairCase;
                    __RepairPars += t._RepairPars;

                    // Crew HP is left out here and added per head from counts at location 0 after
                    // the loop.
                    if (t._Type != AWE_global.SlotType.Team_Abordage && t._Type != AWE_global.SlotType.Team_Parus && t._Type != AWE_global.SlotType.Team_Canon)
                    {
                        T_Core.MyShip.Max_HP_case.Set((int)T_Core.MyShip.Max_HP_case.Get() + t._CaseHP);
                        T_Core.MyShip.Max_HP_parus.Set((int)T_Core.MyShip.Max_HP_parus.Get() + t._ParuHP);
                        T_Core.MyShip.Max_HP_team.Set((int)T_Core.MyShip.Max_HP_team.Get() + t._TeamHP);
                    }

                    __AbordReload += t._AbordDmg_shoot;
                    __AbordDamage_min += t._AbordDamage_min;
                    __AbordDamage_max += t._AbordDamage_max;

                    __CanonsShootCount += t._CanonsShootCount;
                    __ShootZone_Precis += t._Precision;
                    __ShootZone_PrecisTime += t._ShootZone_PrecisTime;

                    // Officer XP goes to the parus or case total according to officer type.
                    if (t._Type == AWE_global.SlotType.Officer_Parus)
                    {
                        __TeamXP_pars += t._TeamXP;
                    }
                    if (t._Type == AWE_global.SlotType.Officer_Canon)
                    {
                        __TeamXP_case += t._TeamXP;
                    }

                    __ShootZone_Wide += t._ShootZone_Wide;

                    __distance_addon += t._distance;

                    __ReloadSpeed += t._ReloadSpeed;

                    __Rotate_speed += t._Rotate_speed;
                    __Rotate_limit += t._Rotate_limit;

                    __ScanSpeed += t._ScanSpeed;

                    // The last equipped item with a _ScanPARAMS longer than two characters wins.
                    // Such a string is read at positions 0–5, so it needs at least six characters.
                    if (t._ScanPARAMS.Length > 2)
                    {
                        __ScanPARAMS = t._ScanPARAMS;
                    }


                    // Recounted after every item, so the final value matches the final
                    // __ScanPARAMS.
                    ScanParamCnt = 0;
                    if (__ScanPARAMS[0] == '1')
                        ScanParamCnt++;
                    if (__ScanPARAMS[1] == '1')
                        ScanParamCnt++;
                    if (__ScanPARAMS[2] == '1')
                        ScanParamCnt++;
                    if (__ScanPARAMS[3] == '1')
                        ScanParamCnt++;
                    if (__ScanPARAMS[4] == '1')
                        ScanParamCnt++;
                    if (__ScanPARAMS[5] == '1')
                        ScanParamCnt++;
                }
                else if (Singleton.AllSlots_New[i].EquipType == AWE_global.SlotType.Canonballs)
                {
                    FindCaseBalsCount++;
                }
            }

            // Runs after __TrumExtension is fully summed, so capacity matches the current
            // equipment.
            RecalcMass();

            // The reload values are clamped to at least 1.
            if (__AbordReload < 1)
                __AbordReload = 1;

            if (__ReloadSpeed < 1)
                __ReloadSpeed = 1;

            // Each Team_* stack at location 0 adds count times its per-head HP. Ten crew with
            // _TeamHP 5 add 50 to maximum team HP.
            for (int i = 0; i < _profileRef.itemCount.Length; i++)
            {
                if (_profileRef.itemCount[i] > 0 && _profileRef.itemWhere[i] == 0 && _profileRef.itemProduct[i] >= 0)
                {
                    Tovar t_temp = Singleton.TowarListLoad.Tovars[_profileRef.itemProduct[i]];
                    if (t_temp._Type == AWE_global.SlotType.Team_Abordage || t_temp._Type == AWE_global.SlotType.Team_Parus || t_temp._Type == AWE_global.SlotType.Team_Canon)
                    {
                        int cnt = _profileRef.itemCount[i];
                        T_Core.MyShip.Max_HP_case.Set((int)T_Core.MyShip.Max_HP_case.Get() + cnt * t_temp._CaseHP);
                        T_Core.MyShip.Max_HP_parus.Set((int)T_Core.MyShip.Max_HP_parus.Get() + cnt * t_temp._ParuHP);
                        T_Core.MyShip.Max_HP_team.Set((int)T_Core.MyShip.Max_HP_team.Get() + cnt * t_temp._TeamHP);
                    }
                }
            }

            //Skills_______________________
            __ArtefMagicMax += (int)_profileRef.skills.artefactEnergy * 7;




            // Artefact energy was raised by 7 per artefactEnergy skill point just above. These
            // labels show each filled position's power, its own _ArtefMagicPow plus perk power,
            // and a negative energy cost.
            if (T_Core.MyShip != null)
            {
                for (int i = 0; i < active_artif; i++)
                {
                    if (T_Core.MyShip.ArtefactTovar[i] != null)
                    {
                        NewControlling.singletone.Artefact_txt_power[i].text = (T_Core.MyShip.ArtefactTovar[i]._ArtefMagicPow + Artef_perk_Power[i]) + "%";
                        NewControlling.singletone.Artefact_txt_energycost[i].text = "-" + (T_Core.MyShip.ArtefactTovar[i]._ArtefEnergyCost + Artef_perk_EnCost[i]);
                    }
                }
            }

            // HUD text and effectiveness are updated only on the map, in town, or when DeepRefresh
            // is asked for.
            if (NewGlobalMap.MapShowed || Events.InTown || DeepRefresh)
            {
                // Compares each value with the last recorded one: higher is green, lower is red,
                // and the -1000 start or no change is normal. For example, speed 12 to 14 is
                // green.
                if (RedGreenMechanic)
                {
                    if (was___info_SHIP_speed == -1000)
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_speed < __Speed)
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_speed > __Speed)
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_maneur == -1000)
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_maneur < __Maneur)
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_maneur > __Maneur)
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_parusOpen == -1000)
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_parusOpen < __ParusOpening)
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_parusOpen > __ParusOpening)
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_shootCount == -1000)
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_shootCount < __CanonsShootCount)
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_shootCount > __CanonsShootCount)
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Normal_text;
                    }

                    // Reload speed is reversed: a lower value is green.
                    if (was___info_SHIP_reloSpeed == -1000)
                    {
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_reloSpeed > __ReloadSpeed)
                    {
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_reloSpeed < __ReloadSpeed)
                    {
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_distance == -1000)
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_distance < __distance_addon)
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_distance > __distance_addon)
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_def_par == -1000)
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_def_par < __Def_pars)
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_def_par > __Def_pars)
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_def_abo == -1000)
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_def_abo < __Def_team)
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_def_abo > __Def_team)
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_def_case == -1000)
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_def_case < __Def_case)
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_def_case > __Def_case)
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Normal_text;
                    }

                    // Boarding damage compares the min/max average. Going from 4–8 (6) to 5–9 (7)
                    // is green.
                    if (was___info_SHIP_abordageDmg == -1000)
                    {
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_abordageDmg < (__AbordDamage_min + __AbordDamage_max) / 2f)
                    {
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_abordageDmg > (__AbordDamage_min + __AbordDamage_max) / 2f)
                    {
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_abordageRelo == -1000)
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_abordageRelo < __AbordReload)
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_abordageRelo > __AbordReload)
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_precis == -1000)
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_precis < __ShootZone_Precis)
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_precis > __ShootZone_Precis)
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Normal_text;
                    }

                    // Precision time is reversed like reload: lower is green.
                    if (was___info_SHIP_precisTime == -1000)
                    {
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_precisTime > __ShootZone_PrecisTime)
                    {
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_precisTime < __ShootZone_PrecisTime)
                    {
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_energy == -1000)
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_energy < __ArtefMagicMax)
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_energy > __ArtefMagicMax)
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Normal_text;
                    }

                    // Records the new values for the next comparison. Without RedGreenMechanic
                    // they are left unchanged, so later colors compare with the last recorded run.
                    was___info_SHIP_speed = __Speed;
                    was___info_SHIP_maneur = __Maneur;
                    was___info_SHIP_parusOpen = __ParusOpening;
                    was___info_SHIP_trumExtension = __TrumExtension;
                    was___info_SHIP_shootCount = __CanonsShootCount;
                    was___info_SHIP_rotateLimit = __Rotate_limit;
                    was___info_SHIP_rotateSpeed = __Rotate_speed;
                    was___info_SHIP_shootZoneWide = __ShootZone_Wide;
                    was___info_SHIP_reloSpeed = __ReloadSpeed;
                    was___info_SHIP_distance = __distance_addon;
                    was___info_SHIP_def_par = __Def_pars;
                    was___info_SHIP_def_abo = __Def_team;
                    was___info_SHIP_def_case = __Def_case;

                    was___info_SHIP_paruHP = T_Core.MyShip.Max_HP_parus.Get();
                    was___info_SHIP_teamHP = T_Core.MyShip.Max_HP_team.Get();
                    was___info_SHIP_caseHP = T_Core.MyShip.Max_HP_case.Get();
                    was___info_SHIP_repairPars = __RepairPars;
                    was___info_SHIP_repairCase = __RepairCase;
                    was___info_SHIP_teamMAX = __TeamMAX;
                    was___info_SHIP_abordageDmg = (__AbordDamage_min + __AbordDamage_max) / 2f;
                    was___info_SHIP_abordageRelo = __AbordReload;
                    was___info_SHIP_precis = __ShootZone_Precis;
                    was___info_SHIP_precisTime = __ShootZone_PrecisTime;
                    was___info_SHIP_energy = __ArtefMagicMax;
                }

                Singleton.___info_SHIP_speed.text = __Speed.ToString();
                Singleton.___info_SHIP_maneur.text = __Maneur.ToString();
                Singleton.___info_SHIP_parusOpen.text = __ParusOpening.ToString();
                Singleton.___info_SHIP_shootCount.text = __CanonsShootCount.ToString();
                Singleton.___info_SHIP_reloSpeed.text = __ReloadSpeed.ToString() + H_Localization.GetTextLang("sec");
                // Range shows a base of 10 plus the summed distance addon.
                Singleton.___info_SHIP_distance.text = (10 + __distance_addon).ToString();
                Singleton.___info_SHIP_def_par.text = __Def_pars.ToString();
                Singleton.___info_SHIP_def_abo.text = __Def_team.ToString();
                Singleton.___info_SHIP_def_case.text = __Def_case.ToString();

                Singleton.___info_SHIP_abordageDmg.text = __AbordDamage_min + "-" + __AbordDamage_max;
                Singleton.___info_SHIP_abordageRelo.text = __AbordReload.ToString();
                Singleton.___info_SHIP_Precis.text = ((int)__ShootZone_Precis) + "%";
                // Stored in tenths and shown with one decimal.
                Singleton.___info_SHIP_PrecisTime.text = (__ShootZone_PrecisTime * 0.1f).ToString("0.0") + H_Localization.GetTextLang("sec");
                Singleton.___info_SHIP_Energy.text = __ArtefMagicMax.ToString();


                {
                    // Combined case and parus percentage, capped at 100. For (300 + 200) / (600 +
                    // 400) it shows 50%.
                    float pcn = T_Core.MyShip.case_HP.Get() + T_Core.MyShip.parus_HP.Get();
                    float mxpcn = T_Core.MyShip.Max_HP_case.Get() + T_Core.MyShip.Max_HP_parus.Get();
                    int _HP_ = Mathf.RoundToInt((100f / mxpcn) * pcn);
                    if (_HP_ > 100)
                    {
                        _HP_ = 100;
                    }
                    Singleton.___info_SHIP_HP.text = _HP_ + "%";
                }

                //Симуляция опытных / неопытных
                __TeamXP_case += _profileRef.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Canon, 0);
                // Crew XP of gun and parus crews at location 0 is added to the officer XP summed
                // earlier.
                __TeamXP_pars += _profileRef.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Parus, 0);
                int crewCnt_parus = _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus, 0);
                int crewCnt_abord = _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
                int crewCnt_case = _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon, 0);
                int crewCnt_coll = _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);

                // With requirement 100, XP 50 gives 0.01 + 0.0099 × 50 = 0.505. XP 150 gives 1.495
                // before the cap below.
                if (__ReqEffect_pars != 0)
                {
                    Efective_Parus = 0.01f + ((0.99f / __ReqEffect_pars) * __TeamXP_pars);
                }
                else
                {
                    Efective_Parus = 0.01f;
                }
                if (__ReqEffect_case != 0)
                {
                    Efective_Case = 0.01f + ((0.99f / __ReqEffect_case) * __TeamXP_case);
                }
                else
                {
                    Efective_Case = 0.01f;
                }

                // The cap of 1.2 lets extra XP raise the effect a little past 1.
                if (Efective_Parus > 1.2f)
                {
                    Efective_Parus = 1.2f;
                }

                if (Efective_Case > 1.2f)
                {
                    Efective_Case = 1.2f;
                }

                Singleton.RefreshAllSlotsIcons();
                T_Core.MyShip.ResetMyArtefacts();
                // The alert shows when all crew types together, wounded included, are below
                // __TeamMAX, or when any wounded are present.
                Singleton.AvailableTeamProblems.gameObject.SetActive(crewCnt_parus + crewCnt_case + crewCnt_abord + crewCnt_coll < __TeamMAX || crewCnt_coll > 0);


            }

            // On a ship change the current ship object is replaced. Its unique ID, layer, x/z
            // position and heading carry over.
            if (ship_was != __SHIP_FROM_LIST)
            {
                //Он сменил корабль!!! ==(MyShip))
                //Забываем старый и ставим новый
                int SID = T_Core.MyShip.UniqueID;
                int Layer = T_Core.MyShip.gameObject.layer;

                float x = T_Core.MyShip.transform.position.x;
                float y = T_Core.MyShip.transform.position.z;
                float ang = T_Core.MyShip.Ship_RotationCurr360;

	            // Outside main gameplay the new ship always faces -180.
	            if (!H_Core.Main_Gameplay)
	            {
		            ang = -180;
	            }

                // DestroyImmediate removes the old ship within this call rather than at the end of
                // the frame, before InitShipAsPlayer spawns the new one.
                GameObject.DestroyImmediate(T_Core.MyShip.gameObject);

                T_Core.MySelf.InitShipAsPlayer(__SHIP_FROM_LIST, SID, FlagIndex, FracIndex, x, y, ang, true);
                T_Core.LastSpounedShip.gameObject.layer = Layer;
                // HP comes from the profile's saved values for this ship index, not from the
                // stored ratios.
                T_Core.MyShip.case_HP = _profileRef.shipCaseHP[__SHIP_FROM_LIST];
                T_Core.MyShip.parus_HP = _profileRef.shipSailsHP[__SHIP_FROM_LIST];
            }

            // Slot 59's item is used as the ship tovar. Its icon goes on the config button, and
            // its _TeamMAX limits the crew below.
            if (_profileRef.allSlotsEqIndx[59].Get() >= 0)
            {
                Tovar tovMyShip = Singleton.TowarListLoad.Tovars[_profileRef.itemProduct[_profileRef.allSlotsEqIndx[59]]];
                ConfigPanel.SetIconTovar(tovMyShip, Singleton.ConfigShipBtn_icon, false);

                if (NewGlobalMap.MapShowed || Events.InTown)
                {
                    int prevWhShip = WasShip;
                    // WasShip uses the -(index + 1) form, so ship index 0 differs from the initial
                    // 0.
                    WasShip = -(tovMyShip._UnvrsalSysIndex + 1);
                    if (prevWhShip != WasShip)
                    {
                        // Cleanup after a ship change happens only in town.
                        if (Events.InTown)
                        {
                            Singleton.RefreshAllSlotsIcons();

                            // Slots the new ship hides or disables are emptied, so their items no
                            // longer count.
                            for (int i = 0; i < Singleton.AllSlots_New.Length; i++)
                            {
                                if (_profileRef.allSlotsEqIndx[i].Get() >= 0)
                                {
                                    if (!Singleton.AllSlots_New[i].Enabled || !Singleton.AllSlots_New[i].Visible)
                                    {
                                        _profileRef.allSlotsEqIndx[i].Set(-1);
                                    }
                                }
                            }
                            int c_case = _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
                            c_case += _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon, 0);
                            c_case += _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus, 0);
                            c_case += _profileRef.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);


                            // Excess crew is moved off in fixed order: A1–A5 go to the town
                            // location as they are, then C1–C5 and P1–P5 each go there as the A
                            // tovar of the same rank, then wounded Wund1–5 are removed.
                            if (c_case > tovMyShip._TeamMAX)
                            {
                                // Runs once per crew member over the limit. Each pass can remove
                                // one of each type while still over, so 23 crew against a limit of
                                // 20 makes three passes.
                                int OffsetCount = c_case - tovMyShip._TeamMAX;

                                for (int i = 0; i < OffsetCount; i++)
                                {
                                    if (c_case > tovMyShip._TeamMAX)
                                    {
                                        int id = TowarListLoad.TEAM_rank_A1._SysIndex;
                                        if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                        {
                                            _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                            _profileRef.AddTovarUNIVERSAL(id, 1, Events.InTown_SAVEINDEX, false, false);
                                            c_case -= 1;
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_A2._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(id, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_A3._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(id, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_A4._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(id, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_A5._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(id, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }


                                        // These ranks leave location 0 and are added to the town
                                        // as the A tovar of the same rank, not as themselves.
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_C1._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A1._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_C2._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A2._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_C3._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A3._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_C4._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A4._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_C5._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A5._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }



                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_P1._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A1._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_P2._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A2._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_P3._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A3._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_P4._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A4._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_P5._SysIndex;
                                            int swaper = TowarListLoad.TEAM_rank_A5._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                _profileRef.AddTovarUNIVERSAL(swaper, 1, Events.InTown_SAVEINDEX, false, false);
                                                c_case -= 1;
                                            }
                                        }


                                        // Wounded crew are removed and not moved to the town.
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                c_case -= 1;
                                            }
                                        }
                                        if (c_case > tovMyShip._TeamMAX)
                                        {
                                            id = TowarListLoad.TEAM_rank_Wund5._SysIndex;
                                            if (_profileRef.GetTowarCountUNIVERSAL(id, 0) > 0)
                                            {
                                                _profileRef.DecTowarUNIVERSAL(id, 1, 0);
                                                c_case -= 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // When the ship stayed the same, HP keeps its old fraction of the new maxima, as in
            // the wasRatio example.
            if (ship_was == __SHIP_FROM_LIST)
            {
                if (T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
                {
                    T_Core.MyShip.case_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * wasRatio1));
                    T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * wasRatio2));
                }
            }

            // Current HP at or above a maximum is set to that maximum, for example after equipment
            // that lowered it is removed.
            bool repair_case_lowCAP = ((int)T_Core.MyShip.Max_HP_case.Get() <= T_Core.MyShip.case_HP.Get());
            bool repair_parus_lowCAP = ((int)T_Core.MyShip.Max_HP_parus.Get() <= T_Core.MyShip.parus_HP.Get());
            bool repair_crew_lowCAP = ((int)T_Core.MyShip.Max_HP_team.Get() <= T_Core.MyShip.team_HP.Get());

            if (repair_case_lowCAP)
            {
                T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
            }
            if (repair_parus_lowCAP)
            {
                T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
            }
            if (repair_crew_lowCAP)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }

            // In town the repair offer is updated for the new maxima and HP.
            if (Events.InTown)
            {
                Singleton.ShowRepairOrNot();
            }

            // Outside a fight, team HP is always refilled to maximum.
            if (!NEW_UI_aditional.singletne.UI_fight.activeSelf)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }

            // Compares with oldFraction saved at the start, so only an actual change of faction
            // item calls ChangeRelationships.
            if (FracIndex != oldFraction)
            {
                ChangeRelationships();
            }
        }
    }

    /// <summary>
    /// After the player's faction changes, updates the FracIndex of every AI ship other than the
    /// player's by moving it by 100 or 200 according to InitialFracIndex. Each ship then refreshes
    /// its ally or enemy view. Only runs while the map is hidden.
    /// </summary>
    private static void ChangeRelationships()
    {
        if (!NewGlobalMap.MapShowed)
        {
            // Unity's bool test on the component also skips destroyed objects.
            foreach (var ship in Ship.ShipsArray)
            {
                Ship current = ship.GetComponent<Ship>();

                if (current)
                {
                    if (!current.is_Me)
                    {
                        if (current.is_AI)
                        {
                            // Below 100 the offset goes back on when InitialFracIndex is in
                            // 100–199 (+100) or 200–299 (+200). Current 5 with initial 105 becomes
                            // 105.
                            if (current.FracIndex < 100)
                            {
                                if (current.InitialFracIndex >= 100 && current.InitialFracIndex < 200)
                                {
                                    current.FracIndex += 100;
                                }
                                else if (current.InitialFracIndex >= 200 && current.InitialFracIndex < 300)
                                {
                                    current.FracIndex += 200;
                                }
                            }
                            else
                            {
                                // At 100 or more the offset is removed when the remainder equals
                                // the player's FracIndex. With the player at 5, 105 becomes 5 and
                                // 205 becomes 5.
                                if (current.FracIndex - 100 == T_Core.MyShip.FracIndex)
                                {
                                    current.FracIndex -= 100;
                                }
                                else if (current.FracIndex - 200 == T_Core.MyShip.FracIndex)
                                {
                                    current.FracIndex -= 200;
                                }
                            }
                            current.SetAllayOrEnemyView();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the "no_gold" message with an ok button.
    /// </summary>
    public static void NotEnoughtPiastrsMessage()
    {
        H_Message.ShowMessage("no_gold", "ok");
    }

    private static void ShowShopForMoney()
    {

    }

    public void RefreshXpPointsView()
    {
    }

    /// <summary>
    /// Subscribes to profile loads and sets Singleton before any Start runs.
    /// </summary>
    void Awake()
    {
	    SavesManager.Subscribe(OnProfileLoaded);

	    Singleton = this;
        // The team problems alert always shows a red "!".
        AvailableTeamProblems.RedState = true;
        AvailableTeamProblems.Text = "!";
	    SetupBackButtons();
    }

    private void SetupBackButtons()
    {
    }

    /// <summary>
    /// Closes the item dialog and its details. Active trade and team panels refresh to show any
    /// changes, and the main camera returns unless the map or free explore owns the view.
    /// </summary>
    public void HideEquipmentDialog()
    {
        if (Trum_managment_new.singletone.gameObject.activeSelf)
        {
            Trum_managment_new.singletone.RefreshMarket();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

        if (Team_managment_new.singletone.gameObject.activeSelf)
        {
            Team_managment_new.singletone.Refresh();
        }

        if (!NewGlobalMap.MapShowed && !Explore.Singletone.FREE_EXPLORE)
        {
            H_camera.ChangeCamera("H_Camera_Main");
        }
    }

    /// <summary>
    /// Shows artefact slot groups according to MyShip.ArtefactsLimit.
    /// </summary>
    public void RefreshArtefSlotsIcons()
    {
        if (T_Core.MyShip != null)
        {
            // Slots 24–26 are shown for limit 1 or more, 27–29 for 2 or more, 30–32 for 3 or more,
            // and 33–35 for 4. A limit of 2 shows six slots.
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);

            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);

            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);

            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
        }
    }

    /// <summary>
    /// Syncs every slot's visibility, lock state and icon with MyShip and the profile. It also
    /// empties slots whose item ran out or whose slot is disabled.
    /// </summary>
    public void RefreshAllSlotsIcons()
    {
        if (T_Core.MyShip!=null)
        {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);

            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);

            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);

            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);



            // Slot 59's item supplies the group counts for parus, case and cannon slots.
            int id = profile.allSlotsEqIndx[59].Get();


            if (id >= 0)
            {
                Tovar tshipmy = Singleton.TowarListLoad.Tovars[profile.itemProduct[id]];

                parsslt = tshipmy._SlotParus;
                caseslt = tshipmy._SlotCase;
                canonslt = tshipmy._SlotCanon;

                // With _SlotParus 2, slots 3–5 show; with 3, slots 3–8 show. The case (15–20) and
                // cannon (60–62, 39–41) groups follow the same rule.
                AllSlots_New[3].SetVisible(parsslt >= 2);
                AllSlots_New[4].SetVisible(parsslt >= 2);
                AllSlots_New[5].SetVisible(parsslt >= 2);
                AllSlots_New[6].SetVisible(parsslt >= 3);
                AllSlots_New[7].SetVisible(parsslt >= 3);
                AllSlots_New[8].SetVisible(parsslt >= 3);

                AllSlots_New[15].SetVisible(caseslt >= 2);
                AllSlots_New[16].SetVisible(caseslt >= 2);
                AllSlots_New[17].SetVisible(caseslt >= 2);
                AllSlots_New[18].SetVisible(caseslt >= 3);
                AllSlots_New[19].SetVisible(caseslt >= 3);
                AllSlots_New[20].SetVisible(caseslt >= 3);

                AllSlots_New[60].SetVisible(canonslt >= 2);
                AllSlots_New[61].SetVisible(canonslt >= 2);
                AllSlots_New[62].SetVisible(canonslt >= 2);
                AllSlots_New[39].SetVisible(canonslt >= 3);
                AllSlots_New[40].SetVisible(canonslt >= 3);
                AllSlots_New[41].SetVisible(canonslt >= 3);
            }

            // Perk slots, which point to themselves through MyPerkLink_1 or _2, are enabled only
            // once bought. Officer slots keep their state.
            for (int i = 0; i < AllSlots_New.Length; i++)
            {
                EquipSlot_new e = AllSlots_New[i];
                if ((e.MyPerkLink_1 == e.Auto_InedxNumber || e.MyPerkLink_2 == e.Auto_InedxNumber))
                {
	                if (e.EquipType != AWE_global.SlotType.Officer_Abordage && e.EquipType != AWE_global.SlotType.Officer_Canon && e.EquipType != AWE_global.SlotType.Officer_Parus)
	                {
		                if (!e.BuyedPerkSlot)
		                {
			                e.Enabled = false;
			                e.GetComponent<Image>().sprite = ClosedPerk;
		                }
		                else
		                {
			                e.Enabled = true;
			                e.GetComponent<Image>().sprite = OpenedPerk;
		                }
	                }
                }
            }
        }

        // Runs even without MyShip, using the profile alone.
        for (int i = 0; i < AllSlots_New.Length; i++)
        {
            int id = profile.allSlotsEqIndx[i].Get();
            EquipSlot_new e = AllSlots_New[i];

            // A slot pointing at an entry with no items left is emptied.
            if (id >= 0 && profile.itemCount[id] <= 0)
            {
                profile.allSlotsEqIndx[i].Set(-1);
                id = -1;
            }

            // A disabled non-officer slot is emptied, with icon and child 1 hidden. A disabled
            // officer slot keeps its item and shows child 1.
            if (!e.Enabled)
            {
	            if (e.EquipType != AWE_global.SlotType.Officer_Abordage && e.EquipType != AWE_global.SlotType.Officer_Parus && e.EquipType != AWE_global.SlotType.Officer_Canon)
	            {
		            profile.allSlotsEqIndx[i].Set(-1);
		            e.transform.GetChild(1).gameObject.SetActive(false);
	            }
	            else
	            {
		            e.transform.GetChild(1).gameObject.SetActive(true);
	            }
                e.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                // For enabled slots, the icon follows the slot's own active state.
                bool alobBoolMasterSlot = e.gameObject.activeSelf;
                e.transform.GetChild(0).gameObject.SetActive(alobBoolMasterSlot);

                if (alobBoolMasterSlot)
                {
                    // Child 1 shows unless the town offers reconfiguration or the slot type is
                    // visual equipment.
                    bool alongUnlockReconfig = Events.Town_Event != null && Events.InTown_serv_reconfig || EquipSlot_new.IsSlotVisualEquipment(e.EquipType);
                    e.transform.GetChild(1).gameObject.SetActive(!alongUnlockReconfig);
                }
                else
                {
                    e.transform.GetChild(1).gameObject.SetActive(alobBoolMasterSlot);
                }

                // Empty slots get a type-specific placeholder. Parus uses the same one whether
                // main or perk slot, other types only when they are the main slot, and everything
                // else gets NullSprite.
                if (id < 0)
                {
                    if (e.EquipType == AWE_global.SlotType.Zoom && e.MyMainLink == e.Auto_InedxNumber)
                    {
                        e.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_zoom;
                    }
                    else if (e.EquipType == AWE_global.SlotType.Guns && e.MyMainLink == e.Auto_InedxNumber)
                    {
                        e.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_abord;
                    }
                    else if (e.EquipType == AWE_global.SlotType.Parus)
                    {
                        e.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_parus_A;
                    }
                    else if (e.EquipType == AWE_global.SlotType.Canon && e.MyMainLink == e.Auto_InedxNumber)
                    {
                        e.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_cannon_A;
                    }
                    else if (e.EquipType == AWE_global.SlotType.Case && e.MyMainLink == e.Auto_InedxNumber)
                    {
                        e.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_case_A;
                    }
                    else if (e.EquipType == AWE_global.SlotType.Artefact && e.MyMainLink == e.Auto_InedxNumber)
                    {
                        e.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_artef_A;
                    }
                    else
                    {
                        e.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
                    }
                }
                else
                {
                    // A filled slot shows its tovar's icon, rotated for flags and factions.
                    Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[id]];
                    ConfigPanel.SetIconTovar(t, e.transform.GetChild(0).GetComponent<Image>(), true);
                }
            }

            // When MyShip.LockSetDecor is true, decor-type, case color and herb slots show child 1
            // instead of their icon.
            if (e.Enabled)
            {
                bool isRigth = e.gameObject.activeSelf;
                if (isRigth)
                {
                    switch (e.EquipType)
                    {
                        case AWE_global.SlotType.Case_color:

                        case AWE_global.SlotType.decor_aura:
                        case AWE_global.SlotType.decor_water:
                        case AWE_global.SlotType.decor_patch:

                        case AWE_global.SlotType.decor_nose:
                        case AWE_global.SlotType.decor_bort:
                        case AWE_global.SlotType.Herb:
                            if (T_Core.MyShip.LockSetDecor) //Затычка
                            {
                                isRigth = false;
                                e.transform.GetChild(0).gameObject.SetActive(isRigth);
                                e.transform.GetChild(1).gameObject.SetActive(!isRigth);
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the horizontal item strip from the LAST_* state: items at location 0, the town's
    /// save index, and/or the town sale list, filtered by LAST_ListFilter. It then reselects
    /// reselect_tovar if present, or resets the action buttons.
    /// </summary>
    public void Refresh_Predlog_List(Tovar reselect_tovar = null)
    {
        // Compared at the end. Destroy takes effect only at frame end, so the count there still
        // includes the old entries plus the new ones.
        int childs_was = ItemsPredlog_LIST.childCount;


        // Nothing is rebuilt while the list is not shown.
        if (LAST_ShowList)
        {

            // Child 0 is kept and only children from index 1 are destroyed.
            for (int i = 1; i < ItemsPredlog_LIST.childCount; i++)
            {
                GameObject.Destroy(ItemsPredlog_LIST.GetChild(i).gameObject);
            }

            // Width starts at 0 and grows by 70 for each entry added.
            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
            int ColumnCount = 0;
            GameObject reselect = null;
            // List of location 0 entries with at least one unit.
            if (LAST_ListTrum)
            {
                for (int i = 0; i < profile.itemCount.Length; i++)
                {
                    if (profile.itemProduct[i] >= 0)
                    {
                        if (profile.itemCount[i] >= 1)
                        {
                            if (profile.itemWhere[i] == 0)
                            {
                                Tovar t_temp = Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];

                                int ccount = profile.itemCount[i];

                                // For non-cosmetic, non-ship filters, equipped units are left out.
                                // Each slot pointing at this exact entry takes one off the count.
                                if (LAST_ListFilter != AWE_global.SlotType.decor_aura && LAST_ListFilter != AWE_global.SlotType.Case_color && LAST_ListFilter != AWE_global.SlotType.decor_bort && LAST_ListFilter != AWE_global.SlotType.decor_nose && LAST_ListFilter != AWE_global.SlotType.decor_patch && LAST_ListFilter != AWE_global.SlotType.decor_water && LAST_ListFilter != AWE_global.SlotType.Flag && LAST_ListFilter != AWE_global.SlotType.Fraction && LAST_ListFilter != AWE_global.SlotType.Herb && LAST_ListFilter != AWE_global.SlotType.SHIP)
                                {
                                    for (int j = 0; j < AllSlots_New.Length; j++)
                                    {
                                        if (profile.allSlotsEqIndx[j].Get() != -1)
                                        {
                                            if (Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[j]]] == t_temp)
                                            {
                                                if (profile.allSlotsEqIndx[j].Get() == i)
                                                {
                                                    ccount--;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (ccount > 0)
                                {
                                    // Matches the exact type, or ALL with a type value below 8, or
                                    // ALL_decor with Flag, Fraction, Herb or type values 14–19.
                                    if (t_temp._Type == LAST_ListFilter || LAST_ListFilter == AWE_global.SlotType.ALL && (int)t_temp._Type < 8||LAST_ListFilter == AWE_global.SlotType.ALL_decor && (t_temp._Type == AWE_global.SlotType.Flag || t_temp._Type == AWE_global.SlotType.Fraction || t_temp._Type == AWE_global.SlotType.Herb || (int)t_temp._Type >= 14 && (int)t_temp._Type <= 19))
                                    {
                                        // With no slot shown, all matches are listed. A focused
                                        // main slot takes perk category 0, or anything while the
                                        // trade panel is active. A focused perk slot takes
                                        // non-zero categories. The ALL filters list everything.
                                        if (!LAST_vis_M && !LAST_vis_P1 && !LAST_vis_P2 && !LAST_vis_P3 || LAST_Con_MP123 == LAST_Con_M && ((t_temp._PerkSlotCategory == 0 || Trum_managment_new.singletone.gameObject.activeSelf) || LAST_ListFilter == AWE_global.SlotType.ALL || LAST_ListFilter == AWE_global.SlotType.ALL_decor) || LAST_Con_MP123 != LAST_Con_M && t_temp._PerkSlotCategory != 0 || LAST_ListFilter == AWE_global.SlotType.ALL || LAST_ListFilter == AWE_global.SlotType.ALL_decor)
                                        {
                                            GameObject newpredlog = GameObject.Instantiate(ItemPredlogPrefab, new Vector3(0, 5.9f, 0), H_math.ZeroAngle);

                                            ConfigPanel.SetIconTovar(t_temp, newpredlog.transform.GetChild(0).GetComponent<Image>(), true);

                                            // Counts of one leave the label blank.
                                            if (ccount > 1)
                                            {
                                                newpredlog.transform.GetChild(1).GetComponent<Text>().text = ccount.ToString();
                                            }
                                            else
                                            {
                                                newpredlog.transform.GetChild(1).GetComponent<Text>().text = " ";
                                            }

                                            // If several entries match, the last one is
                                            // reselected.
                                            if (reselect_tovar != null)
                                            {
                                                if (reselect_tovar == t_temp)
                                                {
                                                    reselect = newpredlog;
                                                }
                                            }

                                            newpredlog.GetComponent<PredlogItem>().MyIndex_Item = ColumnCount;
                                            // For location entries MyIndex_Slot holds the profile
                                            // item index.
                                            newpredlog.GetComponent<PredlogItem>().MyIndex_Slot = i;//id тов
                                            newpredlog.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                            newpredlog.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);

                                            // Flags and factions are drawn at 0.72 scale, matching
                                            // the slot view.
                                            if (t_temp._Type == AWE_global.SlotType.Flag || t_temp._Type == AWE_global.SlotType.Fraction)
                                            {
                                                newpredlog.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                                            }

                                            // Entry x is 44 + column × 70. The third entry (column
                                            // 2) sits at 184, and the width then becomes 210.
                                            newpredlog.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + ColumnCount * 70, 5.9f);
                                            ColumnCount++;

                                            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ColumnCount * 70);

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Storage list: entries at the town's save index, without the equipped-unit deduction.
            if (LAST_ListStorage)
            {
                // -777777 marks no town, which skips the storage list.
                int current_saveindex = -777777;
                if (Events.InTown)
                {
                    current_saveindex = Events.InTown_SAVEINDEX;
                }

                if (current_saveindex != -777777)
                {
                    for (int i = 0; i < profile.itemCount.Length; i++)
                    {
                        if (profile.itemProduct[i] >= 0)
                        {
                            if (profile.itemCount[i] >= 1)
                            {
                                if (profile.itemWhere[i] == (int)current_saveindex)
                                {
                                    Tovar t_temp = Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
                                    int ccount = profile.itemCount[i];

                                    if (ccount > 0)
                                    {
                                        if (t_temp._Type == LAST_ListFilter || LAST_ListFilter == AWE_global.SlotType.ALL && (int)t_temp._Type < 8||LAST_ListFilter == AWE_global.SlotType.ALL_decor && (t_temp._Type == AWE_global.SlotType.Flag || t_temp._Type == AWE_global.SlotType.Fraction || t_temp._Type == AWE_global.SlotType.Herb || (int)t_temp._Type >= 14 && (int)t_temp._Type <= 19))
                                        {
                                            GameObject newpredlog = GameObject.Instantiate(ItemPredlogPrefab, new Vector3(0, 5.9f, 0), H_math.ZeroAngle);
                                            ConfigPanel.SetIconTovar(t_temp, newpredlog.transform.GetChild(0).GetComponent<Image>(), true);

                                            if (ccount > 1)
                                            {
                                                newpredlog.transform.GetChild(1).GetComponent<Text>().text = ccount.ToString();
                                            }
                                            else
                                            {
                                                newpredlog.transform.GetChild(1).GetComponent<Text>().text = " ";
                                            }

                                            if (reselect_tovar != null)
                                            {
                                                if (reselect_tovar == t_temp)
                                                {
                                                    reselect = newpredlog;
                                                }
                                            }

                                            newpredlog.GetComponent<PredlogItem>().MyIndex_Item = ColumnCount;
                                            newpredlog.GetComponent<PredlogItem>().MyIndex_Slot = i;//id тов
                                            newpredlog.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                            newpredlog.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);

                                            if (t_temp._Type == AWE_global.SlotType.Flag || t_temp._Type == AWE_global.SlotType.Fraction)
                                            {
                                                newpredlog.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                                            }

                                            newpredlog.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + ColumnCount * 70, 5.9f);
                                            ColumnCount++;

                                            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ColumnCount * 70);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Store list from the town's sale list.
            if (LAST_ListStore)
            {
                if (Events.InTown)
                {
                    for (int i = 0; i < Events.InTown_sale_list.Length; i++)
                    {
                        Tovar t_temp = Events.InTown_sale_list[i];

                        bool onetov = false;
                        // One-per-player types are hidden if the player already owns any with a
                        // positive count, in any location.
                        if (t_temp._Type == AWE_global.SlotType.SHIP || t_temp._Type == AWE_global.SlotType.Flag || t_temp._Type == AWE_global.SlotType.Fraction || t_temp._Type == AWE_global.SlotType.Herb || t_temp._Type == AWE_global.SlotType.Case_color || t_temp._Type == AWE_global.SlotType.decor_aura || t_temp._Type == AWE_global.SlotType.decor_water || t_temp._Type == AWE_global.SlotType.decor_patch || t_temp._Type == AWE_global.SlotType.decor_nose || t_temp._Type == AWE_global.SlotType.decor_bort)
                        {
                            for (int j = 0; j < profile.itemProduct.Length; j++)
                            {
                                if (profile.itemCount[j] > 0)
                                {
                                    if (profile.itemProduct[j] == t_temp._SysIndex)
                                    {
                                        onetov = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!onetov)
                        {
                            // Display count: 1 by default, 1000 for Canonballs, 100 for type value
                            // 0.
                            int ccount = 1;
                            if (t_temp._Type == AWE_global.SlotType.Canonballs)
                            {
                                ccount = 1000;
                            }

                            if ((int)t_temp._Type == 0)
                            {
                                ccount = 100;
                            }


                            // For the store, ALL also admits SHIP and Fraction, and the decor
                            // group shows under ALL as well as ALL_decor.
                            if (t_temp._Type == LAST_ListFilter || LAST_ListFilter == AWE_global.SlotType.ALL && ((int)t_temp._Type < 8 || t_temp._Type==AWE_global.SlotType.SHIP||t_temp._Type==AWE_global.SlotType.Fraction) || (LAST_ListFilter == AWE_global.SlotType.ALL_decor || LAST_ListFilter == AWE_global.SlotType.ALL) && (t_temp._Type == AWE_global.SlotType.Flag || t_temp._Type == AWE_global.SlotType.Fraction || t_temp._Type == AWE_global.SlotType.Herb || (int)t_temp._Type >= 14 && (int)t_temp._Type <= 19))
                            {
                                GameObject newpredlog = GameObject.Instantiate(ItemPredlogPrefab, new Vector3(0, 5.9f, 0), H_math.ZeroAngle);
                                ConfigPanel.SetIconTovar(t_temp, newpredlog.transform.GetChild(0).GetComponent<Image>(), true);

                                if (ccount > 1)
                                {
                                    newpredlog.transform.GetChild(1).GetComponent<Text>().text = ccount.ToString();
                                }
                                else
                                {
                                    newpredlog.transform.GetChild(1).GetComponent<Text>().text = " ";
                                }

                                if (reselect_tovar != null)
                                {
                                    if (reselect_tovar == t_temp)
                                    {
                                        reselect = newpredlog;
                                    }
                                }

                                newpredlog.GetComponent<PredlogItem>().MyIndex_Item = ColumnCount;
                                // Here MyIndex_Slot holds the sale list index, not a profile item
                                // index.
                                newpredlog.GetComponent<PredlogItem>().MyIndex_Slot = i;
                                newpredlog.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                newpredlog.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);

                                if (t_temp._Type == AWE_global.SlotType.Flag || t_temp._Type == AWE_global.SlotType.Fraction)
                                {
                                    newpredlog.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                                }

                                newpredlog.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + ColumnCount * 70, 5.9f);
                                ColumnCount++;

                                ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ColumnCount * 70);
                            }
                        }
                    }
                }
            }

            // The selector hides when details are closed or when a reselect is asked for.
            if (!NEW_UI_aditional.singletne.UI_slot_details.activeSelf || reselect_tovar!=null)
            {
                Selector.SetActive(false);
            }

            // Reselecting clicks the new entry so the panel and counter show it again.
            if(reselect!=null)
            {
                reselect.GetComponent<PredlogItem>().ClickOnMe();
            }
            else
            {
                // Without a reselect, all trade and move buttons are hidden until the next
                // selection.
                if (childs_was != ItemsPredlog_LIST.childCount)
                {
                    Selector.SetActive(false);
                }

                NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
                NEW_UI_aditional.singletne.FF_Sell.SetActive(false);
                NEW_UI_aditional.singletne.FF_BuySimple.SetActive(false);
                NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToShip.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToStorage.SetActive(false);

                // With no focused slot the details close and the trade panels refresh.
                if (LAST_Con_MP123 == -1)
                {
                    NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
                    NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

                    if (Trum_managment_new.singletone.gameObject.activeSelf)
                    {
                        Trum_managment_new.singletone.RefreshMarket();
                        Trum_managment_new.singletone.RefreshTrum();
                        Trum_managment_new.singletone.RefreshStorage();
                    }
                }
                else
                {
                    // With a focused slot and a list selection, the slot is clicked again to show
                    // it.
                    if (LAST_ListClicked)
                    {
                        AllSlots_New[LAST_Con_MP123].ClickME();
                    }
                }
            }
        }
    }

    /// <summary> Show_Refresh_Equipment Универсальный показ слотов, + управление магазином </summary>
    public void Show_Refresh_Equipment_Universal(int Con_MP123, int Con_M, int Con_P1, int Con_P2, int Con_P3, Tovar T_MP123, Tovar T_M, Tovar T_P1, Tovar T_P2, Tovar T_P3, Tovar InList, int Tindx_MP123, int Tindx_M, int Tindx_P1, int Tindx_P2, int Tindx_P3, int Tindx_InList, bool ListClicked, bool selectable_M, bool selectable_P1, bool selectable_P2, bool selectable_P3, bool vis_M, bool vis_P1, bool vis_P2, bool vis_P3, bool ShowDescribe, bool ShowList, bool RebuildList, AWE_global.SlotType ListFilter, bool ListStore, bool ListTrum, bool ListStorage, int CountOutput,Sprite custom_sprite=null, bool showFindOnMap=true)
    {
        // Every argument is copied into LAST_* first. Click_*, BUY_*, SELL_* and
        // Refresh_Predlog_List all act on this snapshot, so each call replaces the whole context.
        LAST_Con_MP123 = Con_MP123;
        LAST_Con_M = Con_M;
        LAST_Con_P1 = Con_P1;
        LAST_Con_P2 = Con_P2;
        LAST_Con_P3 = Con_P3;
        LAST_T_MP123 = T_MP123;
        LAST_T_M = T_M;
        LAST_T_P1 = T_P1;
        LAST_T_P2 = T_P2;
        LAST_T_P3 = T_P3;
        LAST_InList = InList;
        LAST_Tindx_MP123 = Tindx_MP123;
        LAST_Tindx_M = Tindx_M;
        LAST_Tindx_P1 = Tindx_P1;
        LAST_Tindx_P2 = Tindx_P2;
        LAST_Tindx_P3 = Tindx_P3;
        LAST_Tindx_InList = Tindx_InList;
        LAST_ListClicked = ListClicked;
        LAST_selectable_M = selectable_M;
        LAST_selectable_P1 = selectable_P1;
        LAST_selectable_P2 = selectable_P2;
        LAST_selectable_P3 = selectable_P3;
        LAST_vis_M = vis_M;
        LAST_vis_P1 = vis_P1;
        LAST_vis_P2 = vis_P2;
        LAST_vis_P3 = vis_P3;
        LAST_ShowDescribe = ShowDescribe;
        LAST_ShowList = ShowList;
        LAST_RebuildList = RebuildList;
        LAST_ListFilter = ListFilter;
        LAST_ListStore = ListStore;
        LAST_ListTrum = ListTrum;
        LAST_ListStorage = ListStorage;
        LAST_CountOutput = CountOutput;

        // Set from the argument here. The journal check below sets it again whenever the object
        // exists, so that later value is the one that stays.
        NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(showFindOnMap);
        // Close_In_describe shows only when details are open without the list.
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(ShowList);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);
        NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
        Close_In_describe.SetActive((!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf) && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);

        //==================view func==============


        #region Может ли снять предмет понравится
        bool CanUnequipIT = false;
        // Unequip needs no list selection, a filled focused slot, a non-cosmetic and non-ship
        // filter, and town reconfiguration.
        if (!ListClicked)
        {
            if (T_MP123 != null && Con_MP123 != -1 && InList == null && ListFilter != AWE_global.SlotType.Case_color && ListFilter != AWE_global.SlotType.SHIP && ListFilter != AWE_global.SlotType.decor_aura && ListFilter != AWE_global.SlotType.decor_bort && ListFilter != AWE_global.SlotType.decor_nose && ListFilter != AWE_global.SlotType.decor_patch && ListFilter != AWE_global.SlotType.decor_water && ListFilter != AWE_global.SlotType.Flag && ListFilter != AWE_global.SlotType.Fraction && ListFilter != AWE_global.SlotType.Herb)// Можно снять предмет, только если новое просмотрено.
            {
                if (Events.InTown_serv_reconfig)
                {
                    CanUnequipIT = true;
                }
            }
        }
        NEW_UI_aditional.singletne.FF_Unequip.SetActive(CanUnequipIT);
        #endregion

        #region Может ли вооружить предмет понравиться
        bool CanEquipIT = false;
        // Equip needs the trade window closed, a non-store strip, a selected entry different from
        // the slot's tovar with a valid item index, and town reconfiguration.
        if (!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
        {
            if (!ListStore)
            {
                if (ListClicked && InList != null)
                {
                    if (InList!=LAST_T_MP123)
                    {
                        if (Tindx_InList>=0)
                        {
                            if (Events.InTown_serv_reconfig)
                            {
                                CanEquipIT = true;
                            }
                        }

                    }
                }
            }
        }
        NEW_UI_aditional.singletne.FF_Equip.SetActive(CanEquipIT);
        #endregion

        #region Может ли выбросить выбранный предмет
        // Throwing away needs a non-store selection that is not crew and not _CantThrowAway. In
        // town it is allowed only from the location 0 list.
        bool CanThrowAway = false;
        if (!ListStore)
        {
            if (ListClicked)
            {
	            if (ItemIsNotCrewMember(ListFilter) && InList != null)
                {
	                if (InList._CantThrowAway == false)
	                {
		                CanThrowAway = true;
	                }
                }
            }
        }

        if (Events.InTown)
        {
            if (!ListTrum)
            {
                CanThrowAway = false;
            }
        }
        NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(CanThrowAway);
        if (CanThrowAway)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }
        #endregion

        #region Может ли купить предмет
        // Buying needs a store selection with a money price or at least one resource price.
        bool CanBuy = false;
        if (ListClicked && ListStore)
        {
            if (InList!=null)
            {
                if (InList._Price.Get() > 0 || InList._Price_TOW.Length >= 1)
                {
                    CanBuy = true;
                }
            }
        }

        NEW_UI_aditional.singletne.FF_BuySimple.SetActive(CanBuy);
        if (CanBuy)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }
        #endregion

        #region Может ли продать предмет
        // Selling needs the town market, a non-store, non-crew selection with a non-zero count and
        // a positive sell price.
        bool CanSell = false;
        if (Events.InTown_serv_market)
        {
            if (!ListStore)
            {
	            if (ItemIsNotCrewMember(ListFilter))
                {
                    if (ListClicked && CountOutput != 0)
                    {
                        if (InList != null)
                        {
                            if (InList._Price_SELL.Get() > 0)
                            {
                                CanSell = true;
                            }
                        }
                    }
                }
            }
        }

        // When selling is possible, the throw-away button is hidden even though CanThrowAway stays
        // true.
        if (CanSell == true && CanThrowAway == true)
        {
            NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);
        }
        NEW_UI_aditional.singletne.FF_Sell.SetActive(CanSell);
        if (CanSell)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }
        #endregion

        #region Перемещение с трюма на склад
        // Moving to storage needs the town storage service, a location 0 selection without
        // _CantThrowAway, the trade window open, and a type that is neither crew nor ship,
        // cosmetic or officer.
        bool CanToStorage = false;
        if (Events.InTown_serv_storage)
        {
            if (!ListStore)
            {
                if (!ListStorage)
                {
                    if (ListTrum)
                    {
                        if (ListClicked)
                        {
                            if (InList != null)
                            {
                                if (InList._CantThrowAway == false)
                                {
                                    if (NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
                                    {
                                        if (ItemIsNotCrewMember(ListFilter))
                                        {
                                            if (ItemIsNotShipDecorOrOfficer(ListFilter))
                                            {
                                                CanToStorage = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        NEW_UI_aditional.singletne.FF_ToStorage.SetActive(CanToStorage);
        if (CanToStorage)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }
        #endregion

        #region Перемещение со склада в трюм
        // Moving back needs a storage selection under the same service, window and type rules, but
        // not the _CantThrowAway rule.
        bool CanToShip = false;
        if (Events.InTown_serv_storage)
        {
            if (!ListStore)
            {
                if (!ListTrum)
                {
                    if (ListStorage)
                    {
                        if (ListClicked)
                        {
                            if (InList != null)
                            {
                                if (NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
                                {
                                    if (ItemIsNotCrewMember(ListFilter))
                                    {
                                        if (ItemIsNotShipDecorOrOfficer(ListFilter))
                                        {
                                            CanToShip = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        NEW_UI_aditional.singletne.FF_ToShip.SetActive(CanToShip);
        if (CanToShip)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }
        #endregion

        if (NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map != null)
        {
            NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(NEW_UI_aditional.singletne.UI_Journal.activeSelf && Journal.singletone.Goods_ShowType == 1);
        }

        //==================view panel==============

        Selector_M.SetActive(LAST_Con_MP123 == LAST_Con_M);
        // Each selector marks whichever slot equals the focused slot index.
        Selector_P1.SetActive(LAST_Con_MP123 == LAST_Con_P1);
        Selector_P2.SetActive(LAST_Con_MP123 == LAST_Con_P2);
        Selector_P3.SetActive(LAST_Con_MP123 == LAST_Con_P3);

        // Main and perk groups follow the visibility flags.
        MainSlotAll.SetActive(vis_M);
        PerkSlotsAllToHideOrShow[0].SetActive(vis_P1);
        PerkSlotsAllToHideOrShow[1].SetActive(vis_P2);
        PerkSlotsAllToHideOrShow[2].SetActive(vis_P3);

        // Only the main slot: y -86. Main with P1 or P2 but not P3: y -56.9. Perks without main: y
        // -17. Other combinations keep the current position.
        if (vis_M && !vis_P1 && !vis_P2 && !vis_P3)
        {
            SlotPositionCalibration.localPosition = new Vector3(-372.5f, -86, 0);
        }
        if (vis_M)
        {
            if (vis_P1 || vis_P2)
            {
                if (!vis_P3)
                {
                    SlotPositionCalibration.localPosition = new Vector3(-372.5f, -56.9f, 0);
                }
            }
        }
        if (!vis_M)
        {
            if (vis_P1 || vis_P2 || vis_P3)
            {
                SlotPositionCalibration.localPosition = new Vector3(-372.5f, -17f, 0);
            }
        }

        // Slots are editable with no focused slot, with town reconfiguration, or for visual
        // equipment filters. Child 1 of each group shows otherwise.
        bool unlockSlot = LAST_Con_MP123 == -1 || Events.InTown_serv_reconfig || EquipSlot_new.IsSlotVisualEquipment(ListFilter);
        MainSlotAll.transform.GetChild(1).gameObject.SetActive(!unlockSlot);
        PerkSlotsAllToHideOrShow[0].transform.GetChild(1).gameObject.SetActive(!unlockSlot);
        PerkSlotsAllToHideOrShow[1].transform.GetChild(1).gameObject.SetActive(!unlockSlot);
        PerkSlotsAllToHideOrShow[2].transform.GetChild(1).gameObject.SetActive(!unlockSlot);
        // The no-reconfig notice shows when nothing can be equipped, unequipped or unlocked for a
        // focused slot.
        if (!(CanUnequipIT || CanEquipIT || unlockSlot || LAST_Con_MP123 == -1))
        {
            NEW_UI_aditional.singletne.FF_NoReconfig.SetActive(true);
        }
        else
        {
            NEW_UI_aditional.singletne.FF_NoReconfig.SetActive(false);
        }

        // Counts of 0 or 1 show nothing.
        Tov_Count.text = CountOutput <= 1 ? string.Empty : CountOutput.ToString();

        if (vis_M)
        {
            if (MainSlotAll.activeSelf == false)
            {
                MainSlotAll.SetActive(true);
            }


            // Main icon source, in order: the main slot's tovar, then a focused tovar with no item
            // index (as in a store preview), then the list selection when no main slot exists, and
            // otherwise NullSprite. custom_sprite replaces the tovar icon when given.
            if (T_M != null)
            {
                if (T_M._Type == AWE_global.SlotType.Fraction || T_M._Type == AWE_global.SlotType.Flag)
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                }

                if (custom_sprite == null)
                {
                    ConfigPanel.SetIconTovar(T_M, MainSlotAll.transform.GetChild(0).GetComponent<Image>(), true);
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
            }
            else
            {
                // Tindx_MP123 of -1 means the focused tovar is not an owned item.
                if (T_MP123 != null && Tindx_MP123 == -1)
                {
                    if (T_MP123._Type == AWE_global.SlotType.Fraction || T_MP123._Type == AWE_global.SlotType.Flag)
                    {
                        MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                    }
                    else if (T_MP123._Type == AWE_global.SlotType.Case_color || T_MP123._Type == AWE_global.SlotType.decor_aura || T_MP123._Type == AWE_global.SlotType.decor_bort || T_MP123._Type == AWE_global.SlotType.decor_nose || T_MP123._Type == AWE_global.SlotType.decor_water || T_MP123._Type == AWE_global.SlotType.decor_patch)
                    {
                        MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    }
                    else
                    {
                        MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                    }

                    if (custom_sprite == null)
                    {
                        ConfigPanel.SetIconTovar(T_MP123, MainSlotAll.transform.GetChild(0).GetComponent<Image>(), true);
                    }
                    else
                    {
                        MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                    }
                }
                else
                {
                    if (InList != null && LAST_Con_M == -1)
                    {
                        if (InList._Type == AWE_global.SlotType.Fraction || InList._Type == AWE_global.SlotType.Flag)
                        {
                            MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                        }
                        else if (InList._Type == AWE_global.SlotType.Case_color || InList._Type == AWE_global.SlotType.decor_aura || InList._Type == AWE_global.SlotType.decor_bort || InList._Type == AWE_global.SlotType.decor_nose || InList._Type == AWE_global.SlotType.decor_water || InList._Type == AWE_global.SlotType.decor_patch)
                        {
                            MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        }
                        else
                        {
                            MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                        }

                        if (custom_sprite == null)
                        {
                            ConfigPanel.SetIconTovar(InList, MainSlotAll.transform.GetChild(0).GetComponent<Image>(), true);
                        }
                        else
                        {
                            MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                        }
                    }
                    else
                    {
                        // Scale is left unchanged for the empty placeholder.
                        MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
                    }
                }
            }
        }
        else
        {
            MainSlotAll.SetActive(false);
        }

        // Perk icons follow the same pattern, with NullSprite for an empty slot.
        if (vis_P1)
        {
            if (PerkSlotsAllToHideOrShow[0].activeSelf == false)
            {
                PerkSlotsAllToHideOrShow[0].SetActive(true);
            }

            if (T_P1 != null)
            {
                ConfigPanel.SetIconTovar(T_P1, PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>(), true);
            }
            else
            {
                PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else
        {
            PerkSlotsAllToHideOrShow[0].SetActive(false);
        }
        if (vis_P2)
        {
            if (PerkSlotsAllToHideOrShow[1].activeSelf == false)
            {
                PerkSlotsAllToHideOrShow[1].SetActive(true);
            }

            if (T_P2 != null)
            {
                ConfigPanel.SetIconTovar(T_P2, PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>(), true);
            }
            else
            {
                PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else
        {
            PerkSlotsAllToHideOrShow[1].SetActive(false);
        }
        if (vis_P3)
        {
            if (PerkSlotsAllToHideOrShow[2].activeSelf == false)
            {
                PerkSlotsAllToHideOrShow[2].SetActive(true);
            }

            if (T_P3 != null)
            {
                ConfigPanel.SetIconTovar(T_P3, PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>(), true);
            }
            else
            {
                PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else
        {
            PerkSlotsAllToHideOrShow[2].SetActive(false);
        }

        Describe.text = string.Empty;

        // The description follows the focused tovar, or the list entry when nothing is focused. A
        // clicked list entry always takes priority.
        desc_CURRENT = T_MP123;
        if (desc_CURRENT == null)
        {
            desc_CURRENT = InList;
        }
        if (ListClicked && InList != null)
        {
            desc_CURRENT = InList;
        }
        if (desc_CURRENT != null)
        {
            // In the localized text, "#" becomes a line break and braces mark orange highlighted
            // text.
            string to_send_ = H_Localization.GetTextLang(desc_CURRENT._Desc).Replace("#", "\n");

            to_send_ = to_send_.Replace("{", "<color=#ff6400ff>");
            to_send_ = to_send_.Replace("}", "</color>");

            Describe.text = to_send_;
            //сюда прикручиваем описание в Text Describe!!!!
        }

        if (desc_CURRENT != null)
        {
            // Stat columns are filled from the desc_CURRENT just chosen.
            GenerateDescription_NEW(ref DescName, ref DescribeParam_title, ref DescribeParam_1);
        }


        // Rebuilding passes InList so the same entry is reselected.
        if (RebuildList)
        {
            Refresh_Predlog_List(InList);
        }

        // With a single unit the counter is hidden, since there is nothing to choose.
        if (CanBuy || CanSell || CanThrowAway || CanToStorage || CanToShip)
        {
            if (CountOutput <= 1)
            {
                NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
            }
        }
    }

    /// <summary>
    /// False for all four crew types, wounded included.
    /// </summary>
    private bool ItemIsNotCrewMember(AWE_global.SlotType itemType)
    {
	    return
		    itemType != AWE_global.SlotType.Team_Abordage &&
		    itemType != AWE_global.SlotType.Team_Canon &&
		    itemType != AWE_global.SlotType.Team_Parus &&
		    itemType != AWE_global.SlotType.Team_wunded;
    }

    /// <summary>
    /// False for the ship, every cosmetic type and the three officer types, which cannot go to or
    /// from storage.
    /// </summary>
    private bool ItemIsNotShipDecorOrOfficer(AWE_global.SlotType itemType)
    {
	    return
		    itemType != AWE_global.SlotType.SHIP &&
		    itemType != AWE_global.SlotType.decor_aura &&
		    itemType != AWE_global.SlotType.decor_bort &&
		    itemType != AWE_global.SlotType.decor_nose &&
		    itemType != AWE_global.SlotType.decor_patch &&
		    itemType != AWE_global.SlotType.decor_water &&
		    itemType != AWE_global.SlotType.Flag &&
		    itemType != AWE_global.SlotType.Fraction &&
		    itemType != AWE_global.SlotType.Herb &&
		    itemType != AWE_global.SlotType.Case_color &&
		    itemType != AWE_global.SlotType.Officer_Abordage &&
		    itemType != AWE_global.SlotType.Officer_Canon &&
		    itemType != AWE_global.SlotType.Officer_Parus;
    }

    /// <summary>
    /// Sells an explicit count. It pays the rounded unit sell price times the count, or 120 each
    /// for tovar 353 off map 3. Units come out of the town location when selling from storage, and
    /// from location 0 otherwise.
    /// </summary>
    public void SELL_Selected(int amount)
    {
        // Payment happens before the selection checks below.
        if (PredlogItem.CURRENT._SysIndex == 353 && profile.map.currentMapNumber != 3)
        {
            profile.ChangePiastres(120 * amount, true);
        }
        else
        {
            profile.ChangePiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount, true);
        }


        // Without a cached selection, PredlogItem.CURRENT is used and marked as clicked.
        if (LAST_InList == null)
        {
            LAST_InList = PredlogItem.CURRENT;
            LAST_ListClicked = true;
        }

        if (LAST_ListClicked && LAST_InList != null)
        {
            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            H_Notify.AddNotify(GetIconTovar(LAST_InList), 5, false, "-" + amount, LAST_InList.NeedRotateIcon, true);

            // Sales of type value 0 add to the totalTrade statistic.
            if ((int)LAST_InList._Type == 0)
            {
                SavesManager.Statictics.totalTrade += Mathf.RoundToInt(amount);
            }

            if (LAST_ListStorage && Events.Town_Event != null)
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, amount, Events.Town_Event.SaveIndex);
            }
            else
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, amount, 0);
            }

            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }

    /// <summary>
    /// Same as the slider version, but throws away an explicit count.
    /// </summary>
    public void Click_Throw_Away(int value)
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, 0);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }

        Call_Universal_Counter(LAST_CountOutput);
    }

    /// <summary>
    /// Buys value units of LAST_InList. Every required good must be held at location 0, at its
    /// per-unit need times value. Then the rounded money total is checked and the money, goods and
    /// new units change hands.
    /// </summary>
    public void BUY_DEFAULT(int value)
    {
        bool counter = true;

        // With per-unit need 2 and value 3, six are needed. One shortfall stops the purchase with
        // a message.
        if (LAST_InList._Price_TOW.Length > 0)
        {
            for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
            {
                int have = profile.GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, 0);
                int need = LAST_InList._Price_TOW_cnt[i].Get() * value;

                if (have < need)
                {
                    counter = false;
                    break;
                }
            }
        }

        if (counter == false)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok");
        }
        else
        {
            // The money price is read from PredlogItem.CURRENT and the goods from LAST_InList, so
            // both must refer to the selected store tovar. A price of 10 at offer 1.2 for 3 units
            // costs 36.
            if (profile.IsEnoughPiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * value), true))
            {
                profile.ChangePiastres(-Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * value), true);

                // Each required good is removed at its per-unit need times value, with a
                // notification.
                for (int i = 0; i < LAST_InList._Price_TOW_cnt.Length; i++)
                {
                    Tovar talp_tovar_temp = LAST_InList._Price_TOW[i];
                    profile.DecTowarUNIVERSAL(talp_tovar_temp._SysIndex, LAST_InList._Price_TOW_cnt[i].Get() * value, 0);
                    H_Notify.AddNotify(GetIconTovar(talp_tovar_temp), 5, false, "-" + Mathf.RoundToInt(LAST_InList._Price_TOW_cnt[i].Get() * value) + " ", false, true);
                }

                // The new units go to location 0. The fourth argument is false only for SHIP.
                profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, value, 0, LAST_InList._Type != AWE_global.SlotType.SHIP);
                H_Notify.AddNotify(GetIconTovar(LAST_InList), 5, false, "+" + value + " ", LAST_InList.NeedRotateIcon, false, true);

                // For one-per-player types the store strip is rebuilt without a reselect, so the
                // bought tovar leaves the list.
                if (LAST_InList._Type == AWE_global.SlotType.SHIP || LAST_InList._Type == AWE_global.SlotType.Fraction || LAST_InList._Type == AWE_global.SlotType.Flag || LAST_InList._Type == AWE_global.SlotType.Herb || LAST_InList._Type == AWE_global.SlotType.Case_color || LAST_InList._Type == AWE_global.SlotType.decor_aura || LAST_InList._Type == AWE_global.SlotType.decor_water || LAST_InList._Type == AWE_global.SlotType.decor_patch || LAST_InList._Type == AWE_global.SlotType.decor_nose || LAST_InList._Type == AWE_global.SlotType.decor_bort)
                {
                    Refresh_Predlog_List();
                }

                Counter_On_Change();
                RecalcMass();
                H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            }
        }
    }

    /// <summary>
    /// Slider-count version of SELL_Selected. It needs a cached selection and uses the same flat
    /// 120 rule.
    /// </summary>
    public void SELL_Selected()
    {
        if (LAST_ListClicked && LAST_InList != null)
        {

            if (PredlogItem.CURRENT._SysIndex == 353 && profile.map.currentMapNumber != 3)
            {
                profile.ChangePiastres(120 * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), true);
            }
            else
            {
                profile.ChangePiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), true);
            }
            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);

            if ((int)LAST_InList._Type == 0)
            {
                SavesManager.Statictics.totalTrade += Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
            }

            if (LAST_ListStorage && Events.Town_Event != null)
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);
            }
            else
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
            }

            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }

    /// <summary>
    /// Slider-count version of BUY_DEFAULT, with the slider value rounded to whole units.
    /// </summary>
    public void BUY_DEFAULT()
    {
        bool counter = true;

        if (LAST_InList._Price_TOW.Length > 0)
        {
            for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
            {
                int have = profile.GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, 0);
                int need = LAST_InList._Price_TOW_cnt[i].Get() * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);

                if (have < need)
                {
                    counter = false;
                    break;
                }
            }
        }

        if (counter == false)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok");
        }
        else
        {
            // The money check multiplies by the raw slider value, while goods and units use the
            // rounded count.
            if (profile.IsEnoughPiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), true))
            {
                profile.ChangePiastres(-Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), true);

                for (int i = 0; i < LAST_InList._Price_TOW_cnt.Length; i++)
                {
                    Tovar talp_tovar_temp = LAST_InList._Price_TOW[i];

                    profile.DecTowarUNIVERSAL(talp_tovar_temp._SysIndex, LAST_InList._Price_TOW_cnt[i].Get() * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
                    H_Notify.AddNotify(GetIconTovar(talp_tovar_temp), 5, false, "-" + Mathf.RoundToInt(LAST_InList._Price_TOW_cnt[i].Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value) + " ", false, true);
                }

                profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0, LAST_InList._Type != AWE_global.SlotType.SHIP);
                H_Notify.AddNotify(GetIconTovar(LAST_InList), 5, false, "+" + Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value) + " ", false, false, true);

                if (LAST_InList._Type == AWE_global.SlotType.SHIP || LAST_InList._Type == AWE_global.SlotType.Fraction || LAST_InList._Type == AWE_global.SlotType.Flag || LAST_InList._Type == AWE_global.SlotType.Herb || LAST_InList._Type == AWE_global.SlotType.Case_color || LAST_InList._Type == AWE_global.SlotType.decor_aura || LAST_InList._Type == AWE_global.SlotType.decor_water || LAST_InList._Type == AWE_global.SlotType.decor_patch || LAST_InList._Type == AWE_global.SlotType.decor_nose || LAST_InList._Type == AWE_global.SlotType.decor_bort)
                {
                    Refresh_Predlog_List(null);
                }

                Counter_On_Change();
                RecalcMass();
                H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            }
        }
    }

    /// <summary>
    /// Buys value units of any tovar without using the LAST_* state. Returns true only when goods
    /// and money were enough and the purchase went through.
    /// </summary>
    public bool BUY_TOVAR_MOBILE(Tovar tovar, int value = 1)
    {
        bool counter = true;

        // Every required good must be held at location 0 at per-unit need times value.
        for (int i = 0; i < tovar._Price_TOW.Length; i++)
        {
            int have = profile.GetTowarCountUNIVERSAL(tovar._Price_TOW[i]._SysIndex, 0);
            int need = tovar._Price_TOW_cnt[i].Get() * value;

            if (have < need)
            {
                counter = false;
                break;
            }
        }

        if (counter == false)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok");
            return false;
        }

        // False here means IsEnoughPiastres refused. Its second argument is true, as in the other
        // buy paths.
        if (profile.IsEnoughPiastres(Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * value), true))
        {
            profile.ChangePiastres(-Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * value), true);

            for (int i = 0; i < tovar._Price_TOW_cnt.Length; i++)
            {
                profile.DecTowarUNIVERSAL(tovar._Price_TOW[i]._SysIndex, tovar._Price_TOW_cnt[i].Get() * value, 0);
                H_Notify.AddNotify(GetIconTovar(tovar._Price_TOW[i]), 5, false, "-" + Mathf.RoundToInt(tovar._Price_TOW_cnt[i].Get() * value), tovar._Price_TOW[i].NeedRotateIcon, true);
            }

            profile.AddTovarUNIVERSAL(tovar._SysIndex, value, 0, tovar._Type != AWE_global.SlotType.SHIP);
            H_Notify.AddNotify(GetIconTovar(tovar), 5, false, "+" + value, tovar.NeedRotateIcon, false, true);

            RecalcMass();
            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Sells amount units of a given tovar from location where, 0 by default, with the same 120
    /// flat rule and trade statistic as SELL_Selected.
    /// </summary>
    public void SELL_Selected_Mobile(Tovar tovar, int amount = 1, int where = 0)
    {
        if (tovar._SysIndex == 353 && profile.map.currentMapNumber != 3)
        {
            profile.ChangePiastres(120 * amount, true);
        }
        else
        {
            profile.ChangePiastres(Mathf.RoundToInt(tovar._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount, true);
        }

        H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
        H_Notify.AddNotify(GetIconTovar(tovar), 5, false, "-" + amount, tovar.NeedRotateIcon, true);

        if ((int)tovar._Type == 0)
        {
            SavesManager.Statictics.totalTrade += Mathf.RoundToInt(amount);
        }

        profile.DecTowarUNIVERSAL(tovar._SysIndex, amount, where);
        RecalcMass();
    }

    #region найм персонала
    /// <summary>
    /// Hires one crew member of rank 1–4 for its C-rank price. Crew goes to the boarding deck when
    /// needHireToAbordDeck is set, and otherwise to whichever of sail and gun deck has the lower
    /// effectiveness.
    /// </summary>
    public void Click_HIRE_BTN(int Hire_chelowek)
    {
        // The price labels are refreshed on every call, for ranks 2–4 only.
        Hire_Price_output[0].text = TowarListLoad.TEAM_rank_C2._Price.Get().ToString();
        Hire_Price_output[1].text = TowarListLoad.TEAM_rank_C3._Price.Get().ToString();
        Hire_Price_output[2].text = TowarListLoad.TEAM_rank_C4._Price.Get().ToString();

        Tovar t2add = null;
        // Other values leave t2add null, and the price read below needs a tovar, so only 1–4 are
        // valid.
        switch(Hire_chelowek)
        {
            case 1: t2add = TowarListLoad.TEAM_rank_C1; break;
            case 2: t2add = TowarListLoad.TEAM_rank_C2; break;
            case 3: t2add = TowarListLoad.TEAM_rank_C3; break;
            case 4: t2add = TowarListLoad.TEAM_rank_C4; break;
        }

        // Free places are __TeamMAX minus the current crew total. With 20 and 20 the team is full.
        int team_freemaxplaces = __TeamMAX - Team_managment_new.cnt_summ;
        if (team_freemaxplaces<=0)
        {
            H_Message.ShowMessage("full_team", "ok");
        }
        else
        {
            // Team_managment_new's profile pays and receives the hire, not this panel's field.
            SaveDataProfile profileRef = Team_managment_new.singletone.Profile;

            
            if (profileRef.IsEnoughPiastres(Mathf.RoundToInt(t2add._Price.Get()), true))
            {
                int crewID_getted = -1;

                // GUN_DECK is the fallback when no effectiveness reaches 0.01.
                DeckType placeTo = DeckType.GUN_DECK;
                

                if (!needHireToAbordDeck)
                {
                    float lowerEffectRate = 1000;

                    // Picks the lower effectiveness of at least 0.01. With parus 0.6 and case 0.4
                    // the result is GUN_DECK.
                    if (Efective_Parus < lowerEffectRate && Efective_Parus >= 0.01f)
                    {
                        lowerEffectRate = Efective_Parus;
                    }
                    if (Efective_Case < lowerEffectRate && Efective_Case >= 0.01f)
                    {
                        lowerEffectRate = Efective_Case;
                    }

                    // Checked first, so a tie goes to SAIL.
                    if (Efective_Parus == lowerEffectRate)
                    {
                        placeTo = DeckType.SAIL;
                    }
                    else if (Efective_Case == lowerEffectRate)
                    {
                        placeTo = DeckType.GUN_DECK;
                    }
                }
                else
                {
                    placeTo = DeckType.BOARDING_DECK;
                }

                // The chosen deck maps the C tovar to the A, P or C tovar of the same rank.
                switch (placeTo)
                {
                    case DeckType.BOARDING_DECK:
                        if (t2add == TowarListLoad.TEAM_rank_C1)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_A1._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C2)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_A2._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C3)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_A3._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C4)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_A4._SysIndex;
                        }
                        break;
                    case DeckType.SAIL:
                        if (t2add == TowarListLoad.TEAM_rank_C1)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_P1._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C2)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_P2._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C3)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_P3._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C4)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_P4._SysIndex;
                        }
                        break;
                    case DeckType.GUN_DECK:
                        if (t2add == TowarListLoad.TEAM_rank_C1)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_C1._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C2)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_C2._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C3)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_C3._SysIndex;
                        }
                        if (t2add == TowarListLoad.TEAM_rank_C4)
                        {
                            crewID_getted = TowarListLoad.TEAM_rank_C4._SysIndex;
                        }
                        break;
                }

                // Pays the C-rank price and adds one unit of the chosen variant at location 0.
                profileRef.ChangePiastres(-Mathf.RoundToInt(t2add._Price.Get()), true);
                profileRef.AddTovarUNIVERSAL(crewID_getted, 1, 0, false, false);

                Team_managment_new.singletone.Refresh();
                H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            }
        }
    }
    #endregion

    #region Универсальная шторка показа товаров

    /// <summary>
    /// Multiplies the object's x and y scale by scale and its border's by borderScale, leaving z as
    /// is.
    /// </summary>
    private void SetLocalScale(GameObject go, float scale, float borderScale)
    {
        Vector3 oldLocalScale = go.transform.localScale;
        go.transform.localScale = new Vector3(oldLocalScale.x * scale, oldLocalScale.y * scale, oldLocalScale.z);

        oldLocalScale = go.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale;
        go.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale = new Vector3(oldLocalScale.x * borderScale, oldLocalScale.y*borderScale, oldLocalScale.z);
    }

    /// <summary>
    /// Multiplies the anchored x and y of the object and its border by ox and oy.
    /// </summary>
    private void SetAnchoredPosition(GameObject go, float ox, float oy)
    {
        RectTransform rTransform = go.GetComponent<RectTransform>();
        rTransform.anchoredPosition = new Vector2(rTransform.anchoredPosition.x * ox, rTransform.anchoredPosition.y * oy);

        rTransform = go.GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>();
        rTransform.anchoredPosition = new Vector2(rTransform.anchoredPosition.x * ox, rTransform.anchoredPosition.y * oy);
    }

    /// <summary>
    /// Run from Start. It keeps the PC money display and destroys the mobile money and XP objects.
    /// </summary>
    private void EditConfigPanel()
    {
	    MoneyOut.SetActive(true);
	    Destroy(MoneyOutMobile);
	    Destroy(XpPointsParent);
    }

    /// <summary>
    /// Sets every config button to buttons and the selector to selector.
    /// </summary>
    public void SetActiveButtons(bool buttons, bool selector)
    {
        foreach(GameObject but in buttonsCONFIG)
        {
            but.SetActive(buttons);
        }

        SelectorCONFIG.SetActive(selector);
    }

    /// <summary>
    /// Hides both bareliefs, the artefact button with its background, and all three shine objects.
    /// </summary>
    public void HideArtefConfig()
    {
        Barelief1.SetActive(false);
        Barelief2.SetActive(false);
        bgArtefBt.SetActive(false);
        shineArtefBt1.SetActive(false);
        shineArtefBt2.SetActive(false);
        shineArtefBt3.SetActive(false);
        ArtefBt.SetActive(false);
    }

    /// <summary>
    /// Opens the agreement link through H_logos.
    /// </summary>
    public void OnOpenAgreementClick()
    {
	    H_logos.OpenAgreementUrl();
    }
    #endregion

    /// <summary>
    /// Takes the loaded profile and copies its bought perk flags onto the slots by index.
    /// buyedPerkSlots must be at least as long as AllSlots_New.
    /// </summary>
    private void OnProfileLoaded(object obj)
    {
	    profile = SavesManager.Profile;

	    for (int i = 0; i < this.AllSlots_New.Length; i++)
	    {
		    this.AllSlots_New[i].BuyedPerkSlot = profile.buyedPerkSlots[i];
	    }
    }

    /// <summary>
    /// Switches to the given profile with the same perk flag copy. Null goes back to the
    /// SavesManager profile.
    /// </summary>
    public void SetSpecialProfile(SaveDataProfile profile_)
    {
        if(profile_!=null)
        {
            profile = profile_;
            for (int i = 0; i < this.AllSlots_New.Length; i++)
            {
                this.AllSlots_New[i].BuyedPerkSlot = profile.buyedPerkSlots[i];
            }
        }
        else
        {
            OnProfileLoaded(null);
        }
    }

    /// <summary>
    /// Both mail buttons start hidden until a callback shows them.
    /// </summary>
    void Start()
    {
        EditConfigPanel();


        Twn_Btn_MAIL.SetActive(false);
        Twn_Btn_MAIL_TownVisit.SetActive(false);
    }

    /// <summary>
    /// Matches the subscription made in Awake.
    /// </summary>
    private void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    /// <summary>
    /// Runs three timers: the event refresh countdown in town, easing of the strip scroll, and the
    /// five-second buff refresh.
    /// </summary>
    void Update()
    {
	    // The countdown runs only in town with the result window closed and no config window open
	    // (back button hidden).
	    if (Events.InTown&&!M_Event_ResultWin.singletone.MySelf.activeSelf&&!BackBtn.activeSelf)
	    {
		    // Decrementing stops once below 0, so the refresh runs once per reset.
		    if (InTownRefreshQwests >= 0)
		    {
			    InTownRefreshQwests -= Time.deltaTime;

			    if (InTownRefreshQwests < 0)
			    {
				    Events.Singletone.NEW_DisablingEnablingEventsPoint();
			    }
		    }
	    }

        if (PushSide != 0)
        {
            float lastPushSide = PushSide;
            // The strip moves by this frame's change in PushSide, so its total shift equals the
            // original push.
            H_math.Flow(ref PushSide, 0, 1, 2);
            H_math.Flow(ref PushSide, 0, 1, 2);
            float delta = lastPushSide - PushSide;

            Vector2 newPos = ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition;
            newPos.x += delta;
            ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition = newPos;
        }

        // Unscaled time keeps buff timers refreshing while the game's time scale is changed.
        updateBuffsInterval += Time.unscaledDeltaTime;
        if (updateBuffsInterval > 5)
        {
            updateBuffsInterval = 0;
            RefreshBufs();
        }
    }

    /// <summary>
    /// Returns slot 59's tovar, or null when that slot is empty.
    /// </summary>
    public Tovar GetMyShipTovar()
    {
        if (profile.allSlotsEqIndx[59].Get() >= 0)
        {
            return Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[59]]];
        }

        return null;
    }

    /// <summary>
    /// Reads unspent points as the count of Skills.SkillCurrency at location 0. The text is updated
    /// even while the alert is hidden.
    /// </summary>
    public void RefreshAvailableSkillPoint()
    {
        int unSpentSkillPointCount = profile.GetTowarCountUNIVERSAL(Skills.SkillCurrency._SysIndex, 0);
        AvailableSkillPoint.gameObject.SetActive(unSpentSkillPointCount >= Skills.SkillPrice);
        AvailableSkillPoint.Text = unSpentSkillPointCount.ToString();
    }

    public void BuyShopPart()
    {
    }
}
