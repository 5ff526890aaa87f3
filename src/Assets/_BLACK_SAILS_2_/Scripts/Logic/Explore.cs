using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;



public class Explore : MonoBehaviour
{

	/// <summary>
	/// Supplies the key bindings, axis inversion, camera sensitivity and land-shadow preference
	/// read every frame. It is assigned only in OnProfileLoaded, which Awake subscribes to
	/// SavesManager.
	/// </summary>
	private SaveDataSettings settings;
	/// <summary>
	/// Do not touch if not in exploring state!
	/// ONLY zero it on exiting from exploring!
	/// </summary>
	public static Vector3 DeltaCoordWrld = Vector3.zero;

	/// <summary>
	/// Upper clamp for the camera pitch RotCZ in Update. It is larger than maxRot, which serves as
	/// the lower clamp, so the pitch stays within -30..35 with the defaults.
	/// </summary>
	[SerializeField] private float minRot = 35f;
	[SerializeField] private float maxRot = -30f;
	/// <summary>
	/// Collects horizontal mouse motion while an attack, block reaction or hit reaction is running,
	/// so the body does not turn mid-action. Update folds it into SubRot once all three actions are
	/// back at zero.
	/// </summary>
	[SerializeField] private float CameraOffset;
    [SerializeField] private GameObject SwitchPers;
    private bool canUsePistol = true;
    private bool canUseCannons = true;
    /// <summary>
    /// When it holds a value, the next pistol shot uses this hit instead of casting a ray. The shot
    /// clears it right after use, so it applies to a single shot only.
    /// </summary>
    private RaycastHit? autoHit;
    [SerializeField] public GameObject MiniMapDLC;//minimap for dlc locations
    [SerializeField] public GameObject[] MiniMapView;//minimap for IS locations
    [SerializeField] private GameObject dlcMapShadow;
    private Vector3 dlc_map_scale;
    private Vector3 dlc_map_pos;
    private bool dlcMapZoomed = false;
    public GameObject ExitToShipFromFreeLanding;
    public Transform MMap_ship;
    public Transform MMap_exit;
    public Transform MMap_player;
    public Transform MMap_quest;
    public Transform[] MMap_loca;
	public Transform[] MMap_vis;
    public bool FREE_EXPLORE;
    public bool WOMAN_PERS;


	//INPUT Landing Logick
	[HideInInspector] public string mainlandScene = null;
	/// <summary>
	/// Active scene captured at the start of LoadLandingScene. ExitBoarding makes it active again
	/// after unloading mainlandScene.
	/// </summary>
	private Scene mainScene;
    [HideInInspector]
    public bool Winner = false;
    /// <summary>
    /// While this is above zero and Level_Type is 8, cannon volleys aim at random children of
    /// FortShootTo instead of at the ground in front of the character.
    /// </summary>
    public static int LandFortHP = 100;

    public GameObject TotLightL;
    public GameObject TotLightR;
    public GameObject TotLightBOTH;
    public Image TotPower;
    public Sprite[] TotPowIcons;
    public Sprite KeyIcon;

    public static int LandQwestWaves;
    public static int LandQwestKeys;
    public static GameObject FortShootFrom;
    public GameObject FortShootTo;

    [Header("Variables for Landing Totems")]

    public GameObject SupportPrefab;
    public GameObject zombieSupportPrefab;
    public GameObject SupportPrefabWillage;

    public GameObject LandQwestWin;
    public Text LandQwestTitle;
    public Text LandQwestDescribe;
    public GameObject LandQwestCounter;
    public Slider CntBar;
    public Text LandQwestCounterTitle;

    [SerializeField]
    private List<EnemySettings> arenaEnemyList;
    [SerializeField]
    private GameObject arenaUI;
    [SerializeField]
    private Text arenaPointsText;
    [SerializeField]
    private Text arenaTimeLeftText;

    public List<EnemySettings> ArenaEnemyList { get => arenaEnemyList; set => arenaEnemyList = value; }
    public Text ArenaPointsText { get => arenaPointsText; set => arenaPointsText = value; }
    public GameObject ArenaUI { get => arenaUI; set => arenaUI = value; }
    public Text ArenaTimeLeftText { get => arenaTimeLeftText; set => arenaTimeLeftText = value;}



    /// <summary>
    /// LockForChest - для блокировки действий игрока для открытия сундука (в DLC скриптах) 
    /// </summary>
    public static bool LockForChest = false;
    public GameObject ExitAreaPref;
    public GameObject ExitAreaPrefLand;
    public GameObject ExitAreaInited;
    public GameObject SkelSpounPref;

    public AudioSource JungleSound;
    public AudioSource BoardingSound;
    public AudioSource SeaAmbient;

    public GameObject ForcesBar;
    public Slider ForcesSlider;

    public GameObject Totems;
    public Slider TotemL;
    public Slider TotemR;

    public static bool SpounFX, SpounSFX;

    /// <summary>
    /// Seconds since the player died, used only by Update. After 3.5 s the death outcome runs once
    /// and the timer is set to 5.5 so the `&lt; 5` test stops it from repeating. Session start
    /// resets it to 0.
    /// </summary>
    public static float CameraSetTimer;

    /// <summary>
    /// Switch but also used for comparison from the main Game Code!
    /// </summary>
    public static bool AbordageMode;

    /// <summary>
    /// CrewPrefab -  [0] - single completly dead skeleton | [1] - SINGLE SKELETON | [2-3] - CREW | [4-5] - Captains | [6-7] - First Mates | [8-9] - Officers
    /// </summary>
    public GameObject[] CrewPrefab;
    public GameObject[] ZombieCrewPrefabList;
    public GameObject CrewPrefabSkel;
    public GameObject CradPrefab;

    /// <summary>
    /// World scale factor for the on-foot scene. Speeds, offsets and splash radii are multiplied by
    /// it, and SetZcoord divides positions by it to read the fixed height profile in unscaled
    /// units.
    /// </summary>
    public const float Scaler = 0.238f;
    [SerializeField]
    private List<EnemiesRankPrefabs> enemiesTypes;

    public List<EnemiesRankPrefabs> EnemiesTypes
    {
        get { return enemiesTypes; }
        set { enemiesTypes = value; }
    }

    public bool PlayerDied;
    public static bool PlayerExitFromLocation;
    /// <summary>
    /// Pimpa area is camera control movement
    /// </summary>
    public RectTransform Pimpa;
    /// <summary>
    /// Virtual stick offset. Beyond ±20 on an axis it counts as a direction press. Between 20 and
    /// 44 in magnitude it forces walking instead of running. Update sets ±50 from the gamepad
    /// d-pad, which is past 44, so the d-pad always runs.
    /// </summary>
    public Vector2 PimpaOffset;
    [SerializeField]
    private float landingOceanScale = 0.5f;
    public ReflectionProbe SeaReflector;

    /// <summary>
    /// Button flags raised by SetUISignal from on-screen controls. At the end of each Update the
    /// attack, cannon, WASD and slow-walk flags are cleared, so each press lasts one frame. Block
    /// and Shoot are not cleared there and stay set until SetUISignal(-1) or SetUISignal(4).
    /// </summary>
    public bool
        UIBTN_SignalAttakc,
        UIBTN_SignalBlock,
        UIBTN_SignalShoot,
        UIBTN_SignalCanons,
        UIBTN_SignalW,
        UIBTN_SignalA,
        UIBTN_SignalS,
        UIBTN_SignalD,
        UIBTN_SignalSLOW_walk;

    public RectTransform UI_CanonZalp;

    public RectTransform UI_Shoot;

    public GameObject UI_HPbar,
        UI_block,
        UI_hit,
        UI_hitL,
        UI_HPbarShadow;
    public RectTransform UI_Target;

    public AudioClip[]
        Footstep,
        FootstepStone,
        FootstepSand,
        FootstepBridge,
        FootstepBoarding,
        SwordHit,
        SwordWhoos,
        Leaves,
        BlockHit,
        Hurt, Might,
        Explosions,
        SkelIdle,
        SkelHrrr,
        SkelDestroy,
        SkelStep,
		HurtWoman,
		MightWoman;


	public AudioClip Equip, UnEquip, AIMing, VictoryCrowd;

    /// <summary>
    /// Accumulates frame time in BackgroundMechanics. When it passes 1 it resets, so the enemy,
    /// chest and foliage proximity scans run about once per second.
    /// </summary>
    float EquipUnequipDecide;
    /// <summary>
    /// Countdown to the next footstep sound. When it goes below zero a clip plays and it resets to
    /// 0.2. Running subtracts 0.5 per second, giving a step every 0.4 s. Walking and aim-walking
    /// subtract 0.3 per second, giving about every 0.67 s.
    /// </summary>
    float footstepFreq;

    public GameObject UI_Land;

    public Transform UI_PistolsPanel;
    public PistolSelect UI_PistolSelectPrefab;
    public PistolData[] PistolsData;
    public GameObject[] UI_HideShow;
    public Image CanonsReload, CanonsIcon;

    public GameObject ExplosionPrefab, ExplosionPrefabHuge, HitFromShipTelegraph, HitFromShip;

    public Vector3 trace;
    /// <summary>
    /// setSeveral counts down to the next cannon impact marker of a volley, and setSeveralCnt is
    /// how many follow-up markers remain. Firing sets the count to 4, or to 7 against a fort.
    /// </summary>
    float setSeveral;int setSeveralCnt;

    public Image UI_ShootIcon, UI_ShootReload;
    public Slider UI_HP;
    /// <summary>
    /// Pistol chosen on the selection screen, shared statically. Null means no pistol: the aiming
    /// and shooting branch is skipped, and the pistol mesh and shoot button stay hidden.
    /// </summary>
    static PistolData PistolSelected;

    /// <summary>
    /// Short cooldown after each shot. Firing sets it to 0.5, BackgroundMechanics fades it back to
    /// 0, and aiming cannot start again until it is 0 or below.
    /// </summary>
    public static float MicroReload;
    /// <summary>
    /// Set when the magazine fraction Reload drops below 0.1. While set, aiming is refused and
    /// Reload refills at 1/PistolData.Reload per second until it reaches 1.
    /// </summary>
    bool NeedReload = false;

    public Animator Pers;
	public Animator PersWoman;
	public Animator PersMen;
    public Gates MainGate;

    public GameObject Fonar, Rapire;
    public ParticleSystem BulletTrail, BulletHit;
    public GameObject Pistol;

    public GameObject WOM_Fonar, WOM_Rapire;
    public GameObject WOM_Pistol;

    public ParticleSystem ShootPFX;

    /// <summary>
    /// Equip or unequip animation clock. It is 0 when idle; EquipToggle sets it to 1, and
    /// CharacterControlls adds frame time to it until it passes 2, then resets it. While it is
    /// non-zero, attacks, aiming, blocking damage and direct damage are all refused.
    /// </summary>
    [SerializeField]
    float showRapire = 0;
    /// <summary>
    /// Animator layer 1 weight contributed by the equip animation. It is added to showAimWeight
    /// every frame in CharacterControlls.
    /// </summary>
    public static float showRapireWeight = 0;
    /// <summary>
    /// Animator layer 1 weight contributed by aiming. It fades toward 1 while aiming and toward 0
    /// otherwise, and every reset path sets it to 0 directly.
    /// </summary>
    public static float showAimWeight = 0;

    /// <summary>
    /// Sword attack clock. 0 is idle and exactly 1 means a swing was just requested.
    /// CharacterControlls then adds frame time, so 1.6 means 0.6 s into the swing. The swing ends
    /// once past 1.6 with the clip beyond 65%.
    /// </summary>
    public static float Attack = 0;
    public bool Block;
    public ParticleSystem BlockSparks;
    public ParticleSystem WOM_BlockSparks;
    public bool AIM;
    /// <summary>
    /// Set to 1 when aiming begins and faded toward 0 each frame. While it is non-zero it keeps the
    /// aim condition true, so even a single click holds the aim briefly before the shot fires on
    /// release.
    /// </summary>
    public static float MinShootTimer;
    /// <summary>
    /// Set when aiming is cancelled by holstering, being hit or choosing a pistol. It blocks the
    /// aim condition, so the next frame goes to the release branch with AIM already false: no shot
    /// is fired, and the flag clears.
    /// </summary>
    public bool AIM_breaked;

    public GameObject MySwordDamageGroup, MySwordDamageGroupLeg;
    public GameObject WOM_MySwordDamageGroup, WOM_MySwordDamageGroupLeg;

    public bool Weapon;
    /// <summary>
    /// Hit-reaction and block-reaction clocks. They work like Attack: DamagePlayer sets 1 to start,
    /// CharacterControlls adds frame time, and each resets to 0 after passing 1.6 once the clip is
    /// far enough along.
    /// </summary>
    float DamageAction, BlockAction;
    [SerializeField]
    private LayerMask PirsTown;

	/// <summary>
	/// While true, DamagePlayer zeroes the incoming value, but block and hit reactions still play.
	/// </summary>
	public static bool isLockedMyCaptainHP;

    public static int LocationBG_Type;
    /// <summary>
    /// Set in Awake. Other code and several methods here (SplashDamage, LoadLandingScene) reach the
    /// live instance through it.
    /// </summary>
    public static Explore Singletone;
    public static bool ExploreMode;

    public H_camera ExplorCamera;
    public Transform Personague;
    public Rigidbody PersonagueRig;
    public CapsuleCollider PersonagueCol;
    public Transform PersonagueSubRot;
    /// <summary>
    /// Rot is the target yaw driven by the mouse, and SubRot is the body's yaw offset relative to
    /// it, set from movement direction. Both are in degrees.
    /// </summary>
    float SubRot, Rot;
    /// <summary>
    /// Camera pitch accumulated from vertical mouse motion. It is clamped between maxRot and minRot
    /// and copied to ExplorCamera.Rot_X.
    /// </summary>
    public static float RotCZ;
    /// <summary>
    /// Yaw actually applied to Personague. Each frame it is stepped toward Rot, and the gap between
    /// them drives the turn animations.
    /// </summary>
    float SmoothRot;

    public Transform[] FoliageReactOnIt;
    public GameObject Barrel, BushCircle, BushLine;
    public GameObject[] Fol_Low, Fol_Mid, Fol_Big, Fol_Larg, Fol_Huge;

    [SerializeField]
    public GameObject mainHero;
    [SerializeField]
    private GameObject fraction;
	public static bool BoardingFinished;

    /// <summary>
    /// Every Skeleton in the scene, allies and enemies alike, used for proximity checks, splash
    /// damage and the forces bar. InitBoarding fills it once with FindObjectsOfType after spawning
    /// both crews; the exit paths destroy its members.
    /// </summary>
    public static Skeleton[] AllEnemOrAllay;
    public static FoliageDestr[] AllFoliageDestr;
    public static ChestOpening[] AllChests;
    /// <summary>
    /// Prevents ExitLandDLC from starting a second black screen. ExitLandDlcChina clears it after
    /// the exit work is done.
    /// </summary>
    bool isExitInitiated;

	//Interactiin with Location
	public static bool ExploreSignal;
	/// <summary>
	/// The ...Signal flags are raised elsewhere and consumed by Update while not in explore mode,
	/// each starting its own landing. The matching ...Ansver events carry the mission parameters
	/// and are answered and cleared in ExitBoarding.
	/// </summary>
	public static NewEvent ExploreAnsver;
    public static bool QuestExploreSignal;
    public static NewEvent QuestExploreAnsver;
    public static bool ArenaSignal;
    public static NewEvent ArenaAnsver;
    /// <summary>
    /// Last accepted character position in free exploration. The terrain check at the end of Update
    /// moves the character back here when a step is rejected.
    /// </summary>
    public static UnityEngine.Vector3 WasPersCoord;
    /// <summary>
    /// Remaining magazine fraction from 0 to 1. Each shot subtracts 1/Shoots; with Shoots = 3 it
    /// goes 1 → 0.667 → 0.333 → about 0. The third shot falls below 0.1 and sets NeedReload.
    /// </summary>
    private float Reload = 1f;

    /// <summary>
    /// Reset to 1 on every exit and increased by frame time while an exit area or exit landing
    /// exists. Sword attacks are accepted only while it is above 0.2.
    /// </summary>
    public static float ExitTimer = 1;
    /// <summary>
    /// Gate for the enemy proximity scan, which runs only while this is above zero.
    /// LoadLandingScene sets 0.42 and InitBoarding sets 2.42; the scan's own distance threshold is
    /// fixed.
    /// </summary>
    public static float AgrRadius = 0.42f;
    public bool NoDeaths = true;
    /// <summary>
    /// Mission-specific behaviour object created by the GoLanding... coroutines. While it is
    /// non-null, further landing starts are ignored. It stays disabled until Prepare finishes, and
    /// OnExit3rdPerson destroys it.
    /// </summary>
    private AbstractExploreLogic exploreLogic;
    /// <summary>
    /// Mission type. InitBoarding sets -1, and the localization keys for the mission title and
    /// description are built from it. Type 2 adds the z limit on auto-equip and fire-trail burning
    /// in SplashDamage; type 8 redirects cannon fire at the fort.
    /// </summary>
    public static int Level_Type = -1;
    /// <summary>
    /// Index of the totem buff granted by EnaTotPow. It stays -1 until the first call picks a
    /// random index from 0 to 8.
    /// </summary>
    public int AwaitTotEnergy = -1;

    /// <summary>
    /// Island whose landing the ship has reached. While it is null, Update keeps checking distances
    /// to the landings. sysExitDlcChina sets it back to null.
    /// </summary>
    private TerrianIniter currentIsland;
    /// <summary>
    /// Ocean scale saved by LoadLandingScene before it switches to landingOceanScale.
    /// sysExitDlcChina restores it.
    /// </summary>
    private float originalOceanScale;
    /// <summary>
    /// Signed gap in degrees between Rot and SmoothRot. It drives the RotSpeed animator float and
    /// the turn-in-place triggers.
    /// </summary>
    private float RotDelta;


    /// <summary>
    /// Pauses the game, hides the HUD and opens the pre-fight screen. When the profile holds item
    /// 356, the character switch panel appears first and its handlers continue to ShowPistols;
    /// otherwise the pistol list appears directly. SelectPistol closes the screen and lifts the
    /// pause.
    /// </summary>
    private void ShowCaptainSelectScreen()
    {
        H_Core.Pause = true;
        for (int i = 0; i < UI_HideShow.Length; i++)
            UI_HideShow[i].SetActive(false);
        UI_Land.SetActive(true);
        if (SavesManager.Profile.GetTowarCountUNIVERSAL(356) > 0)
        {
            SwitchPers.SetActive(true);
        }else
        {
            SwitchPers.SetActive(false);
            ShowPistols();
        }
    }


	/// <summary>
	/// Switches control to the female rig. Layer weights are zeroed before the swap, so layer 1
	/// does not carry the other rig's aim or equip blend. It then closes the switch panel and moves
	/// on to the pistol choice.
	/// </summary>
	public void SwithPlayerToWoman() {
		WOMAN_PERS = true;
		Pers = PersWoman;
		showAimWeight = 0f;
		showRapireWeight = 0f;
		Pers.SetLayerWeight(1, 0f);
		PersWoman.gameObject.SetActive(true);
		PersMen.gameObject.SetActive(false);
        SwitchPers.SetActive(false);
        ShowPistols();
	}

	public void SwithPlayerToMan() {
		WOMAN_PERS = false;
		Pers = PersMen;
		showAimWeight = 0f;
		showRapireWeight = 0f;
		Pers.SetLayerWeight(1, 0f);
		PersWoman.gameObject.SetActive(false);
		PersMen.gameObject.SetActive(true);
        SwitchPers.SetActive(false);
        ShowPistols();
    }

    [SerializeField, Header("Настройки для внешнего вида капитанов"), Tooltip("Меш МУЖСКОГО персонажа")]
	private SkinnedMeshRenderer manCaptainMesh = null;
	[SerializeField, Tooltip("Стандартный материал")]
	public Material[] manCaptainMat;
	[SerializeField, Tooltip("Зомби материал")]
	public Material[] zombieManCaptainMat;
	[SerializeField, Tooltip("Меш ЖЕНСКОГО персонажа")]
	private SkinnedMeshRenderer womanCaptainMesh = null;
	[SerializeField, Tooltip("Стандартный материал ")]
	private Material[] womanCaptainMat;
	[SerializeField, Tooltip("Зомби материал")]
	private Material[] zombieWomanCaptainMat;
    [Space(10f)]
    public Terrain ConnectedToTerrian;
    private bool EnemyNear;
    [SerializeField]
    private int ImStandWalkRun;
    [SerializeField]
    private int Z;
    private bool PlayedDieANim;

	/// <summary>
	/// Applies the zombie or standard material set according to the player ship's crew type, but
	/// only to the mesh of the rig currently in use.
	/// </summary>
	private void SwitchCaptainAppereance() {
		if (WOMAN_PERS) {
            womanCaptainMesh.materials = T_Core.MyShip.isZombieCrew ? zombieWomanCaptainMat : womanCaptainMat;
        } else {
            manCaptainMesh.materials = T_Core.MyShip.isZombieCrew ? zombieManCaptainMat : manCaptainMat;
        }
    }

	/// <summary>
	/// Fills the pistol panel with one button for each PistolsData entry the profile owns at least
	/// one of. If pistols are disabled for the mission, or none are owned, SelectPistol(null) runs
	/// at once, so the fight starts without a pistol and without waiting on the panel.
	/// </summary>
	private void ShowPistols() {
        if (!canUsePistol) {
            SelectPistol(null);
            return;
        }

		UI_PistolsPanel.DestroyChildren();
		UI_PistolsPanel.gameObject.SetActive(true);
		foreach (var pd in PistolsData) {
			if (SavesManager.Profile.GetTowarCountUNIVERSAL(pd.Id) <= 0) { continue; }
			var ps = Instantiate(UI_PistolSelectPrefab);
			ps.transform.SetParent(UI_PistolsPanel, false);
			ps.Init(pd);
		}

		// if no pistols is found
		if (UI_PistolsPanel.childCount == 0) {
			SelectPistol(null);
		}
	}

	/// <summary>
	/// Per-frame character logic: footsteps, attack start, block, pistol aim and fire, then an
	/// animation state machine. Its priority order is death, chest lock, hit reaction, block
	/// reaction, held block, attack, and finally locomotion or idle. ImStandWalkRun caches the
	/// current state code, so each trigger fires only when the state changes. After that it runs
	/// the equip timeline and the sword hitbox toggle.
	/// </summary>
	void CharacterControlls() {
        if (footstepFreq < 0)
        {
            footstepFreq = 0.2f;
            if (AbordageMode)
            {
                H_Sound_Music.PlayClipAt(FootstepBoarding[UnityEngine.Random.Range(0, FootstepBoarding.Length)], Personague.position, UnityEngine.Random.Range(0.4f, 0.6f), 0.2f, 0.4f);
            }else
            {
                if (FREE_EXPLORE)
                {
                    H_Sound_Music.PlayClipAt(
                        FootstepStone[UnityEngine.Random.Range(0, FootstepStone.Length)],
                        Personague.position, Random.Range(0.35f, 0.6f), 0.2f, 0.4f);
                }else
                {
                    // The surface clip is chosen from the character's z coordinate: exact z values
                    // select sand or stone, the band from 12.492 to 14.509 selects bridge planks,
                    // and anything else gets the default footstep.
                    if (Personague.position.z == 0.1f)//песок в лагере
                    {
                        H_Sound_Music.PlayClipAt(
                            FootstepSand[UnityEngine.Random.Range(0, FootstepSand.Length)],
                            Personague.position, 1f, 0.2f, 0.4f);// 1 - громкость
                    }
                    else if (Personague.position.z == 1.121f || Personague.position.z == 0.5304f || Personague.position.z == 0.3061f)
                    {
                        H_Sound_Music.PlayClipAt(
                            FootstepStone[UnityEngine.Random.Range(0, FootstepStone.Length)],
                            Personague.position, 1f, 0.2f, 0.4f);// 1 - громкость
                    }
                    else if (Personague.position.z >= 12.492f && Personague.position.z <= 14.509f) // для большой док-форт
                    {
                        H_Sound_Music.PlayClipAt(
                            FootstepBridge[UnityEngine.Random.Range(0, FootstepBridge.Length)],
                            Personague.position, UnityEngine.Random.Range(0.35f, 0.6f), 0.2f, 0.4f);
                    }
                    else
                    {
                        H_Sound_Music.PlayClipAt(
                            Footstep[UnityEngine.Random.Range(0, Footstep.Length)],
                            Personague.position, 1f, 0.25f, 0.4f);
                    }
                }

            }
        }
        

        if (!PlayerDied)
        {
            if (H_input.Down[0] || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[3]] || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[15]] || UIBTN_SignalAttakc)
            {
                // A swing starts only with the weapon drawn, the hand IK nearly released, no other
                // action or equip animation running, the boarding result panel hidden, and no aim.
                if (Weapon && IK_hand.WeightIK <= 0.1f && Attack == 0f && !Block && DamageAction == 0 && BlockAction == 0 && showRapire == 0f && !NewControlling.singletone.BoardingResult.activeSelf && ExitTimer > 0.2f && !AIM)
                {
                    Attack = 1;
                    H_Sound_Music.PlayClipAt(SwordWhoos[UnityEngine.Random.Range(0, SwordWhoos.Length)], Personague.position, 0.5f, 0.2f, 0.4f);
                    // Range(0, 100) returns 0 to 99, and only 51 to 99 pass, so the effort grunt
                    // plays on 49% of swings.
                    if (UnityEngine.Random.Range(0, 100) > 50)
                    {
						if (WOMAN_PERS) {
							H_Sound_Music.PlayClipAt(MightWoman[UnityEngine.Random.Range(0, MightWoman.Length)], Personague.position, 0.95f, 0.1f, 0.4f);
						} else {
							H_Sound_Music.PlayClipAt(Might[UnityEngine.Random.Range(0, Might.Length)], Personague.position, 0.8f, 0.1f, 0.4f);

						}
                    }
                }
            }


            // Recomputed every frame from two key bindings, two gamepad buttons or the UI flag. A
            // non-zero BlockAction keeps it true through a block reaction. It is always false
            // while aiming or unarmed, and the next line cancels any swing in progress while
            // blocking.
            Block = 
                (Input.GetKey((KeyCode)this.settings.keys[20]) || 
                Input.GetKey((KeyCode)this.settings.keys[21]) ||

                H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[5]] ||
                H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[14]] ||
                UIBTN_SignalBlock || BlockAction != 0f)
                && !AIM && Weapon;
            if (Block) Attack = 0f;


			// The pistol branch runs only with the weapon drawn, a pistol chosen, and pistols
			// allowed for this mission.
			if (Weapon && PistolSelected != null && canUsePistol) {

			    H_math.Fade(ref MinShootTimer, 0f, 1.5f, false);

				// The aim branch holds while the shoot input, MinShootTimer or the UI flag is
				// active, and no reload, cooldown, cancel, swing, block or reaction is blocking
				// it. The shot is fired in the else branch, on the first frame this condition
				// fails.
				if ((H_input.Downed[1] || H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[13]] ||
				    MinShootTimer != 0f ||
				    UIBTN_SignalShoot) &&
				    !NeedReload && MicroReload <= 0f && !AIM_breaked && Attack == 0f && !Block && BlockAction == 0f && DamageAction == 0f && showRapire == 0f) {
					// The aim sound and MinShootTimer start only on the first frame of a new aim,
					// so holding the button does not restart them.
					if (!AIM) {
						H_Sound_Music.PlayClipAt(AIMing, Singletone.Personague.position, 0.3f, 0.119f, 5.95f);
						MinShootTimer = 1f;
					}
					if (!AIM) {
						AIM = true; Pers.SetTrigger("AIM");
					}


					H_math.Fade(ref showAimWeight, 1f, 6f, false);
					float camFov = (H_camera.CurCamera.GetComponent<Camera>().fieldOfView);
					// The body offset is stepped toward 0 twice per frame, so the character turns
					// to face along the camera while aiming.
					H_math.AngularFlow_GRAD(ref SubRot, 0f, 1);
					H_math.AngularFlow_GRAD(ref SubRot, 0f, 1);
					PersonagueSubRot.localRotation = Quaternion.Euler(0f, SubRot, 0f);
					H_math.Fade(ref IK_hand.WeightIK, 1f, 3f, false);
					// Narrows the field of view toward 32 while aiming. The release branch widens
					// it back toward 57, and the stereo eye cameras are given the same value each
					// time.
					H_math.Fade(ref camFov, 32, 70, false);
					H_camera.CurCamera.GetComponent<Camera>().fieldOfView = camFov;
					if (H_camera.Stereo3D) {
						H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = camFov;
						H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = camFov;
					}
				} else {
					AIM_breaked = false;
					float camFov2 = (H_camera.CurCamera.GetComponent<Camera>().fieldOfView);
					// AIM is still true here only if the previous frame was aiming, so this block
					// is the shot fired on release.
					if (AIM) {
						MinShootTimer = 0f;
						ShootPFX.Play();
						H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingShoot[UnityEngine.Random.Range(0, 3)], ShootPFX.transform.position, 1f, 0.5f, 3f);
						H_light.PutLight(ShootPFX.transform.position, 0.595f, 5f, H_light.colorGunFire);
						AIM = false; MicroReload = 0.5f;
						// Each shot uses 1/Shoots of the magazine. Below 0.1 the magazine counts
						// as empty: the icon greys out and the refill in BackgroundMechanics
						// starts from 0.
						Reload -= 1f / PistolSelected.Shoots;
						if (Reload < 0.1f) {
							NeedReload = true; UI_ShootIcon.color = Color.white * 0.7f; Reload = 0f;
						}


						// The bullet trail starts at whichever rig's pistol is visible, points
						// along the camera, and is pushed 0.6·Scaler forward so it starts in front
						// of the muzzle.
						if (Pistol.activeInHierarchy) {
							BulletTrail.transform.position = Pistol.transform.position;
							BulletTrail.transform.rotation = Quaternion.LookRotation(ExplorCamera.transform.forward);
							BulletTrail.transform.Translate(BulletTrail.transform.forward * 0.6f *Scaler, Space.World);
							BulletTrail.Play();
						} else if (WOM_Pistol.activeInHierarchy) {
							BulletTrail.transform.position = WOM_Pistol.transform.position;
							BulletTrail.transform.rotation =  Quaternion.LookRotation(ExplorCamera.transform.forward);
							BulletTrail.transform.Translate(BulletTrail.transform.forward * 0.6f * Scaler, Space.World);
							BulletTrail.Play();
						}

						RaycastHit hit;
						bool didHit = false;
						// A stored autoHit takes priority. Otherwise the shot is a 10-unit ray
						// along the camera's forward axis from GetShootOrigin.
						if (autoHit != null) {
							didHit = true;
							hit = autoHit.Value;
							autoHit = null;
						} else {
							didHit = Physics.Raycast(GetShootOrigin(),
								ExplorCamera.CameraComponent.transform.forward,
								out hit,
								10f);
						}

						if (didHit) {
							BulletHit.transform.position = hit.point + hit.normal*0.01f;
							BulletHit.Play();
							H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingHit[UnityEngine.Random.Range(0, T_Core.MySelf.BoardingHit.Length)], hit.point, 1f, 0.119f, 0.714f);
							if (hit.collider != null) {
								var skeleton = hit.collider.GetComponent<Skeleton>();
								if (skeleton != null && !skeleton.Allay) {
									// Hits register only while no exit area exists and the
									// boarding is not finished, so shots after victory do no harm.
									if (ExitAreaInited == null && !BoardingFinished) {
										// Pistol damage plus the boarding bonus truncated to int,
										// plus 7 while totem buff 6 is active, then halved by
										// integer division against crabs. For example 20 + 3.7
										// gives 23, plus 7 gives 30, and against a crab 15.
										int damage = PistolSelected.Damage + (int)ConfigPanel.__AbordReload;
										if (SavesManager.Profile.totemBuffs[6].Get()>0) {
											damage += 7;
										}
										if (skeleton.IsCrabe) {
											damage /= 2;
										}
										skeleton.DamageIt(damage, true, false, Personague, true);
									}
								} else {
									// A collider whose name starts with "BOC" explodes: the object
									// is deactivated, and a radius-0.15, 70-damage SplashDamage
									// follows, which can chain to other such objects.
									if (hit.collider.gameObject.name[0] == 'B' && hit.collider.gameObject.name[1] == 'O' && hit.collider.gameObject.name[2] == 'C') {
										Instantiate(ExplosionPrefab, hit.collider.transform.position, H_math.ZeroAngle);
										hit.collider.gameObject.SetActive(false);
										H_light.PutLight(hit.collider.transform.position + Vector3.up*0.01f, 0.595f, 5f, H_light.colorBarrelExplosion);

										if (ExitAreaInited == null && !BoardingFinished) {
											Singletone.SplashDamage(hit.collider.transform.position, 0.15f, 70f, true);
										}
										if (ExitAreaInited == null && !BoardingFinished && !AbordageMode) {
											// Marks the blast point for the foliage reactor.
											// Update moves it back to zero every frame after
											// CharacterControlls, so the mark lasts only this
											// frame.
											Singletone.FoliageReactOnIt[1].transform.position = hit.collider.transform.position;
										}
										H_camera.ShakeOnce(20f);
										H_Sound_Music.PlayClipAt(Explosions[UnityEngine.Random.Range(0, Explosions.Length)], hit.collider.transform.position, 1f, 0.3f, 1.8f);
									}
								}
							}
						}
					}

					H_math.Fade(ref showAimWeight, 0f, 6f, false);
					H_math.Fade(ref IK_hand.WeightIK, 0f, 8f, false);
					H_math.Fade(ref camFov2, 57, 70, false);
					H_camera.CurCamera.GetComponent<Camera>().fieldOfView = camFov2;
					if (H_camera.Stereo3D) {
						H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = camFov2;
						H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = camFov2;
					}
				}

			}

        }
        // The death clip is picked once from Death0 to Death4. PlayedDieANim resets when the
        // locomotion branch runs again after respawn.
        if (PlayerDied)
        {
            if (!PlayedDieANim)
            {
                PlayedDieANim = true;
                Pers.Play("Death" + UnityEngine.Random.Range(0, 5).ToString());
            }
        }
        else
        {
            if (LockForChest)
            {
                if (ImStandWalkRun != 104)
                {
                    ImStandWalkRun = 104;
                    Singletone.Pers.Play("Chest");
                }
            }
            else
			{
				// logic

				if (DamageAction > 0f)
				{
					// This test is true only on the first frame, because DamageAction is increased
					// after it. That frame plays a hurt sound and one of twelve "Hited" clips,
					// then sets state code 103.
					if (DamageAction == 1f)
					{ 
						if (WOMAN_PERS)
						{ 
							H_Sound_Music.PlayClipAt(HurtWoman[UnityEngine.Random.Range(0, HurtWoman.Length)], Personague.position, 1f, 0.08f, 0.25f);
						}else
						{
							H_Sound_Music.PlayClipAt(Hurt[UnityEngine.Random.Range(0, Hurt.Length)], Personague.position, 0.9f, 0.08f, 0.25f);
						}
						Z = UnityEngine.Random.Range(0, 12);
						Pers.Play("Hited (" + Z.ToString() + ")");
						ImStandWalkRun = 103;
					}

					DamageAction += UnityEngine.Time.deltaTime;
					// For the first half of the hit clip the body is pushed backwards. The speed
					// is scaled by deltaTime, so it is a slight drift rather than a knockback.
					if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
					{
						PersonagueRig.velocity = -PersonagueSubRot.forward * 1.8f * UnityEngine.Time.deltaTime;
					}
					// The reaction ends at least 0.6 s after it starts (1 → 1.6) and only once the
					// clip is past 90%, so the earliest release is whichever of the two comes
					// later.
					if (DamageAction > 1.6f)
					{
						if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
						{
							DamageAction = 0f;
						}
					}
				}
				else
				if (BlockAction > 0f)
				{
					// First-frame setup of a block reaction: a grunt, a block clang, sparks on
					// whichever rapier is visible, and one of 16 block clips.
					if (BlockAction == 1f)
					{
						if (WOMAN_PERS) {
							H_Sound_Music.PlayClipAt(MightWoman[UnityEngine.Random.Range(0, MightWoman.Length)], Personague.position, 0.92f, 0.1f, 0.7f);
						} else {
							H_Sound_Music.PlayClipAt(Might[UnityEngine.Random.Range(0, Might.Length)], Personague.position, 0.8f, 0.1f, 0.7f);
						}
						H_Sound_Music.PlayClipAt(Singletone.BlockHit[UnityEngine.Random.Range(0, Singletone.BlockHit.Length)], Personague.position, 0.9f, 0.2f, 1.2f);
						if (Rapire.activeInHierarchy) {
							BlockSparks.Play();
							H_light.PutLight(BlockSparks.transform.position, 0.476f, 3f, H_light.colorSparks);
						} else {
							WOM_BlockSparks.Play();
							H_light.PutLight(WOM_BlockSparks.transform.position, 0.476f, 3f, H_light.colorSparks);
						}

						ImStandWalkRun = 101;
						Z = UnityEngine.Random.Range(0, 16);
						Pers.Play("Block (" + Z.ToString() + ")");
					}


					BlockAction += UnityEngine.Time.deltaTime;
					PersonagueRig.velocity = -PersonagueSubRot.forward * 1.8f * UnityEngine.Time.deltaTime;
					// The block reaction ends after 0.6 s, once the clip is past half.
					if (BlockAction > 1.6f)
					{
						if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
						{
							BlockAction = 0f;
						}
					}
				}else
				if (Block)
				{
					// Holding block fires the Block trigger only once, tracked by state code 102,
					// rather than every frame.
					if (ImStandWalkRun != 102)
					{
						ImStandWalkRun = 102;
						Pers.SetTrigger("Block");
					}
				}else
				if (Attack > 0f)
				{
					// On the first frame one of 36 attack clips is chosen. The clip index stays in
					// Z and selects the lunge strength below.
					if (Attack == 1f)
					{
						Z = UnityEngine.Random.Range(0, 36);
						Pers.Play("HQ_A (" + Z + ")");
						ImStandWalkRun = 100;
					}

					Attack += UnityEngine.Time.deltaTime;
					// Forward lunge factor for the chosen clip: 0.5 for fifteen clips, 0.8 for
					// five, 1.5 for clips 1 and 4, and 0 (no slide) for the rest. Velocity is
					// HE·1.4·deltaTime along the body's forward axis.
					float HE = 0;
					if (Z == 2 || Z == 3 || Z == 5 || Z == 8 || Z == 12 || Z == 13 || Z == 14 || Z == 16 || Z == 17 || Z == 18 || Z == 19 || Z == 23 || Z == 24 || Z == 25 || Z == 26)
					{
						HE = 0.5f;
					}
					if (Z == 11 || Z == 21 || Z == 22 || Z == 27 || Z == 28)
					{
						HE = 0.8f;
					}
					if (Z == 1 || Z == 4)
					{
						HE = 1.5f;
					}
					PersonagueRig.velocity = PersonagueSubRot.forward * HE * 1.4f * UnityEngine.Time.deltaTime;

					// The swing ends only after 0.6 s and once the clip is past 65%. The sword
					// hitbox below uses the same 65% mark.
					if (Attack > 1.6f)
					{
						if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.65f)
						{
							Attack = 0f;
						}
					}
				}else
				if (!PlayerDied)
				{
					PlayedDieANim = false;

					// Each direction combines a primary and an alternate key binding with the
					// virtual stick past ±20.
					bool ThrowForward = Input.GetKey((KeyCode)this.settings.keys[0]) ||
					                    Input.GetKey((KeyCode)this.settings.keys[10]) ||
					                    (PimpaOffset.y > 20f);
					bool ThrowBack =	Input.GetKey((KeyCode)this.settings.keys[1]) ||
					                    Input.GetKey((KeyCode)this.settings.keys[11]) ||
					                    (PimpaOffset.y < -20f);
					bool ThrowLeft =    Input.GetKey((KeyCode)this.settings.keys[2]) ||
					                    Input.GetKey((KeyCode)this.settings.keys[12]) ||
					                    (PimpaOffset.x < -20f);
					bool ThrowRight =	Input.GetKey((KeyCode)this.settings.keys[3]) ||
					                    Input.GetKey((KeyCode)this.settings.keys[13]) ||
					                    (PimpaOffset.x > 20f);


                    // True means full speed. For example, a virtual stick at y = 30 is past 20, so
                    // it presses forward, but it is also inside the 20–44 band, so the character
                    // walks.
                    bool NormalWalk =!Input.GetKey(KeyCode.LeftShift) &&//нормальная скорость если не нажат левый Shift
                                     !Input.GetKey(KeyCode.RightShift) &&//и не нажат правый Shift
                                     !((Mathf.Abs(PimpaOffset.x) > 20f && Mathf.Abs(PimpaOffset.x) < 44f) || (Mathf.Abs(PimpaOffset.y) > 20f && Mathf.Abs(PimpaOffset.y) < 44f));
                    //NormalWalk is true if no shift is held and the UI offset is not in the walking range

					Vector3 CameraTake = Vector3.zero;
					// Builds the move direction from the body's axes. Forward wins over back and
					// left over right, and a diagonal sum is scaled by 0.7, which gives a length
					// of about 0.99 instead of 1.41.
					if (ThrowForward) {
						CameraTake = PersonagueSubRot.forward;
					} else if (ThrowBack)
					{
						CameraTake = -PersonagueSubRot.forward;
					}
					if (ThrowLeft) {
						if (CameraTake == Vector3.zero) {
							CameraTake = -PersonagueSubRot.right;
						}
						else {
							CameraTake += -PersonagueSubRot.right;
							CameraTake *= 0.7f;
						}
					}
					else if(ThrowRight)
					{
						if (CameraTake == Vector3.zero) {
							CameraTake = PersonagueSubRot.right;
						}
						else {
							CameraTake += PersonagueSubRot.right;
							CameraTake *= 0.7f;
						}
					}


					// Wraps the yaw gap using C#'s sign-keeping remainder, so only gaps below -180
					// are folded. For example Rot = 10 and SmoothRot = 350 give -340, which
					// becomes +20.
					RotDelta = Rot - SmoothRot;
					RotDelta = RotDelta % 360f;
					if (RotDelta < -180f) RotDelta += 360f;

					// During any action the turn speed is forced to zero, so the turn-in-place
					// blend does not play over attacks, blocks, aiming or the chest animation.
					if (Block || AIM || Attack != 0f || showRapire != 0f || LockForChest || DamageAction != 0f)
					{
						RotDelta = 0f;
					}
					Pers.SetFloat("RotSpeed", Mathf.Abs(RotDelta) * 0.09f);
					//если не AIM, там отдельно скорость

                    if (ThrowForward || ThrowBack || ThrowLeft || ThrowRight)
                    {
                        // While aiming, the character moves at walk speed along the combined
                        // direction and uses the aim-walk state 200, whatever the shift key says.
                        if (AIM)
                        {
                            PersonagueRig.velocity = CameraTake * 0.63f * 0.9f*Scaler;
                            footstepFreq -= 0.3f * UnityEngine.Time.deltaTime;
                            if (ImStandWalkRun != 200)
                            {
                                ImStandWalkRun = 200;
                                Pers.SetTrigger("AIMwalk");
                            }
                        }else
                        {
                            if (NormalWalk)//если не зажат шифт и нет нажатия клавиш сверх нормальной скорости бега
	                        {
		                        if (Weapon)
		                        {
			                        // Armed running follows CameraTake, so the character strafes
			                        // with the camera. Unarmed running below uses the body's
			                        // forward axis, which Update has already turned toward the
			                        // pressed direction through SubRot.
			                        PersonagueRig.velocity = CameraTake * 1.19f * 0.9f * Scaler;
			                        // Eight directional run clips use state codes 12 to 19, one
			                        // per single or diagonal direction. Only the first matching,
			                        // not-yet-active combination fires a trigger, and pressing
			                        // opposite directions together matches none of them.
			                        if (ThrowForward && !ThrowLeft && !ThrowRight && ImStandWalkRun != 12)
			                        {
				                        ImStandWalkRun = 12;
				                        Pers.SetTrigger("EQrunW");
			                        }else
				                    if (ThrowBack && !ThrowLeft && !ThrowRight && ImStandWalkRun != 13)
				                    {
					                    ImStandWalkRun = 13;
					                    Pers.SetTrigger("EQrunS");
				                    }else
				                    if (ThrowLeft && !ThrowBack && !ThrowForward && ImStandWalkRun != 14)
				                    {
					                    ImStandWalkRun = 14;
					                    Pers.SetTrigger("EQrunA");
				                    }else
				                    if (ThrowRight && !ThrowBack && !ThrowForward && ImStandWalkRun != 15)
				                    {
					                    ImStandWalkRun = 15;
					                    Pers.SetTrigger("EQrunD");
				                    }else
				                    if (ThrowForward && ThrowLeft && !ThrowRight && ImStandWalkRun != 16)
				                    {
					                    ImStandWalkRun = 16;
					                    Pers.SetTrigger("EQrunWA");
				                    }else
				                    if (ThrowForward && !ThrowLeft && ThrowRight && ImStandWalkRun != 17)
				                    {
					                    ImStandWalkRun = 17;
					                    Pers.SetTrigger("EQrunWD");
				                    }else
				                    if (ThrowBack && ThrowLeft && !ThrowRight && ImStandWalkRun != 18)
				                    {
					                    ImStandWalkRun = 18;
					                    Pers.SetTrigger("EQrunSA");
				                    }else
				                    if (ThrowBack && !ThrowLeft && ThrowRight && ImStandWalkRun != 19)
				                    {
					                    ImStandWalkRun = 19;
					                    Pers.SetTrigger("EQrunSD");
				                    }
		                        }else
		                        {
			                        PersonagueRig.velocity = PersonagueSubRot.forward * 1.19f * 0.9f * Scaler;
			                        if (ImStandWalkRun != 3)
			                        {
				                        ImStandWalkRun = 3;
				                        Pers.SetTrigger("Run");
			                        }
		                        }
		                        footstepFreq -= 0.5f * UnityEngine.Time.deltaTime;
                            }else
                            {
                                if (Weapon)
                                {
                                    // The armed walk mirrors the run block above at 0.63 instead
                                    // of 1.19 speed, with state codes 4 to 11 for the directional
                                    // walk clips.
                                    PersonagueRig.velocity = CameraTake * 0.63f * 0.9f*Scaler;
                                    if (ThrowForward && !ThrowLeft && !ThrowRight && ImStandWalkRun != 4)
                                    {
                                        ImStandWalkRun = 4;
                                        Pers.SetTrigger("EQwalkW");
                                    }else
                                    if (ThrowBack && !ThrowLeft && !ThrowRight && ImStandWalkRun != 5)
                                    {
                                        ImStandWalkRun = 5;
                                        Pers.SetTrigger("EQwalkS");
                                    }else
                                    if (ThrowLeft && !ThrowBack && !ThrowForward && ImStandWalkRun != 6)
                                    {
                                        ImStandWalkRun = 6;
                                        Pers.SetTrigger("EQwalkA");
                                    }else
                                    if (ThrowRight && !ThrowBack && !ThrowForward && ImStandWalkRun != 7)
                                    {
                                        ImStandWalkRun = 7;
                                        Pers.SetTrigger("EQwalkD");
                                    }else
                                    if (ThrowForward && ThrowLeft && !ThrowRight && ImStandWalkRun != 8)
                                    {
                                        ImStandWalkRun = 8;
                                        Pers.SetTrigger("EQwalkWA");
                                    }else
                                    if (ThrowForward && !ThrowLeft && ThrowRight && ImStandWalkRun != 9)
                                    {
                                        ImStandWalkRun = 9;
                                        Pers.SetTrigger("EQwalkWD");
                                    }else
                                    if (ThrowBack && ThrowLeft && !ThrowRight && ImStandWalkRun != 10)
                                    {
                                        ImStandWalkRun = 10;
                                        Pers.SetTrigger("EQwalkSA");
                                    }else
                                    if (ThrowBack && !ThrowLeft && ThrowRight && ImStandWalkRun != 11)
                                    {
                                        ImStandWalkRun = 11;
                                        Pers.SetTrigger("EQwalkSD");
                                    }
                                }else
                                {
                                    PersonagueRig.velocity = PersonagueSubRot.forward * 0.63f * 0.9f*Scaler;
                                    if (ImStandWalkRun != 2)
                                    {
                                        ImStandWalkRun = 2;
                                        Pers.SetTrigger("Walk");
                                    }
                                }
                                footstepFreq -= 0.3f * UnityEngine.Time.deltaTime;
                            }
                        }
					}
					else
					{
						// With no direction pressed: aiming holds the aim idle, otherwise a turn
						// clip plays while RotDelta exceeds ±1°. The idle trigger fires only once
						// the gap is within ±0.1°.
						if (AIM)
						{
							if (ImStandWalkRun != 201)
							{
								ImStandWalkRun = 201;
								Pers.SetTrigger("AIMidle");
							}
						}else
						if (Weapon)
						{
							if (RotDelta < -1f && ImStandWalkRun != 22)
							{
								ImStandWalkRun = 22;
								Pers.SetTrigger("EQRotCW");
							}
							if (RotDelta > 1f && ImStandWalkRun != 23)
							{
								ImStandWalkRun = 23;
								Pers.SetTrigger("EQRotCCW");
							}
						}else
						{
							if (RotDelta < -1f && ImStandWalkRun != 20)
							{
								ImStandWalkRun = 20;
								Pers.SetTrigger("RotCW");
							}
							if (RotDelta > 1f && ImStandWalkRun != 21)
							{
								ImStandWalkRun = 21;
								Pers.SetTrigger("RotCCW");
							}
						}

						if (!AIM)
						if (RotDelta >= -0.1f && RotDelta <= 0.1f)
						{
							if (Weapon)
							{
								if (ImStandWalkRun != 1)
								{
									ImStandWalkRun = 1;
									Pers.SetTrigger("EQidle");
								}
							}else
							if (ImStandWalkRun != 0)
							{
								ImStandWalkRun = 0;
								Pers.SetTrigger("Idle");
							}
						}
					}
				}
			}
        }

		//Rapire stuff
		if (showRapire > 0f)
		{
			// Layer weight fades in during the first 0.3 s of the equip clock (1 → 1.3) and fades
			// out after 1.7. Between those it is held.
			if (showRapire < 1.3f)
			{
				H_math.Fade(ref showRapireWeight, 1f, 6f, false);
			}else
				if (showRapire > 1.7f) {
					H_math.Fade(ref showRapireWeight, 0f, 6f, false);
				}

			// The Equip or Unequip trigger fires only on the first frame, while the clock is
			// exactly 1.
			if (showRapire == 1f)
			{
				if (Weapon) { 
					Pers.SetTrigger("Equip");
				}
				if (!Weapon) { 
					Pers.SetTrigger("Unequip");
				}
			}

			showRapire += UnityEngine.Time.deltaTime;

			if (Weapon)
			{
				// Weapon meshes appear for both rigs 0.24 s into drawing, and disappear 0.6 s into
				// sheathing. The pistol mesh appears only if a pistol is selected and allowed.
				if (showRapire > 1.24f)
				{
					Rapire.SetActive(true); WOM_Rapire.SetActive(true);
                    Pistol.SetActive(PistolSelected != null && canUsePistol); WOM_Pistol.SetActive(PistolSelected != null && canUsePistol);
				}
			}else
			{
				if (showRapire > 1.6f)
				{
					Rapire.SetActive(false); Pistol.SetActive(false);
					WOM_Rapire.SetActive(false); WOM_Pistol.SetActive(false);
				}
			}

			if (showRapire > 2f)
			{
				showRapire = 0f;
				Pers.SetLayerWeight(1, showAimWeight);
			}
		}

		// Final layer 1 weight for this frame is the sum of the aim and equip contributions.
		Pers.SetLayerWeight(1, showAimWeight + showRapireWeight);

        // The sword and leg damage colliders are live from 0.15 s into a swing until the clip
        // reaches 65%. Both rigs' colliders are toggled together.
        bool HelpSwordDamage = Attack > 1.15f && Weapon && Pers.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.65f;

		MySwordDamageGroupLeg.SetActive(HelpSwordDamage);
		MySwordDamageGroup.SetActive(HelpSwordDamage);
		WOM_MySwordDamageGroupLeg.SetActive(HelpSwordDamage);
		WOM_MySwordDamageGroup.SetActive(HelpSwordDamage);
    }

    void BackgroundMechanics() {
        // All scanning, cannon and reload logic pauses while a chest is opening or the boarding
        // result panel is up. In that case only the cannon gauge keeps filling, in the else branch
        // at the end.
        if (!LockForChest && !NewControlling.singletone.BoardingResult.activeSelf)
        {
            EquipUnequipDecide += UnityEngine.Time.deltaTime;
            if (EquipUnequipDecide > 1f) {
				EquipUnequipDecide = 0f;

                // EnemyNear is rebuilt once per second, and Update draws or sheathes the weapon to
                // match it. Any live enemy within squared distance 0.7, about 0.84 units, counts.
                EnemyNear = false;
                if (AllEnemOrAllay != null)
                {
                    foreach (Skeleton item in AllEnemOrAllay)
                    {
                        if (AgrRadius > 0f)
                        if (item != null)
                        if (item.gameObject.activeSelf)
                        if (!item.Allay)
                        if (item.HP > 0f)
                        {
                            float dist = (item.transform.position - Personague.position).sqrMagnitude;
                            if (dist < 0.7f)
                            {
                                EnemyNear = true;
                                break;
                            }
                        }
                    }
                }
                // A closed chest within squared distance 0.02, about 0.14 units, sets Chesting.
                // This skips the foliage and z checks below, so the weapon stays sheathed next to
                // a chest.
                bool Chesting = false;
                if (!EnemyNear)
                if (!AbordageMode)
                if (AllChests != null)
                {
                    foreach (ChestOpening item in AllChests)
                    {
                        if (item != null)
                        if (!item.Take1)
                        {
                            float dist = (item.OpenArea.position - Personague.position).sqrMagnitude;
                            if (dist < 0.02f)
                            {
                                Chesting = true;
                                break;
                            }
                        }
                    }
                }

                if (!Chesting)
                if (!AbordageMode)
                if (AllFoliageDestr != null)
                {
                    foreach (FoliageDestr item in AllFoliageDestr)
                    {
                        if (item != null)
                        if (item.gameObject.activeSelf)
                        if (item.HP > 0f)
                        {
                            // Destructible foliage within squared distance 0.03 also counts as
                            // near, so the weapon comes out to cut it.
                            float dist = (item.transform.position - Personague.position).sqrMagnitude;
                            if (dist < 0.03f)
                            {
                                EnemyNear = true;
                                break;
                            }
                        }
                    }
                }
    

        
                if (!Chesting)
                if (Level_Type == 2)
                if (!Winner)
                {
                    // On level type 2, until the player has won, standing beyond z = 1.98 keeps
                    // the weapon drawn.
                    if (Personague.position.z > 1.98f)
                    {
                        EnemyNear = true;
                    }
                }
            }


            // Lets the current mission object run its own periodic logic each frame, after the
            // built-in scans.
            if (exploreLogic != null) {
                exploreLogic.UpdateBackgroundMechanics();
            }

            // Follow-up volley markers. Each time the random 0.15–0.6 s delay expires, one more
            // marker spawns, until setSeveralCnt reaches zero.
            if (setSeveralCnt > 0) {
                setSeveral -= Time.deltaTime;
                if (setSeveral < 0f) {
					setSeveralCnt--;
                    if (Level_Type == 8 && LandFortHP > 0)
                    {
                        setSeveral = UnityEngine.Random.Range(0.15f, 0.6f);
                        // Against the fort, each marker lands on a random child of FortShootTo,
                        // lies flat (rotated 90° on X) and is doubled in size.
                        trace = FortShootTo.transform.GetChild(Random.Range(0, FortShootTo.transform.childCount)).position;
                        GameObject Hitalert = Instantiate(HitFromShipTelegraph, trace, Quaternion.Euler(90f, 0f, 0f));
                        Hitalert.transform.localScale *= 2f;
                    }
                    else
                    {
                        // Otherwise each marker drifts from the previous impact by up to
                        // ±0.35·Scaler on x and z, which forms a random walk. It is then snapped
                        // to the terrain or the height profile just above the ground.
                        setSeveral = UnityEngine.Random.Range(0.15f, 0.6f);
                        trace.x += UnityEngine.Random.Range(-0.35f, 0.35f) * Scaler;
                        trace.z += UnityEngine.Random.Range(-0.35f, 0.35f) * Scaler;
                        if (FREE_EXPLORE)
                        {
                            trace = SetZcoordTerra(trace, ConnectedToTerrian, 0.00119f);
                        }else
                        {
                            trace.y = SetZcoord(trace) + 0.00119f;
                        }
                        Instantiate(HitFromShipTelegraph, trace, H_math.ZeroAngle);
                    }
                }
            }




			//ZalpReload mechanic
			if (!AbordageMode && CanonsReload.fillAmount >= 1f && canUseCannons) {
				// Fires when either cannon key binding, the UI flag or the gamepad button is
				// pressed. The surrounding check only allows this outside boarding, with the gauge
				// full and cannons enabled for the mission.
				if (Input.GetKeyDown((KeyCode)this.settings.keys[4]) ||
				  Input.GetKeyDown((KeyCode)this.settings.keys[14]) ||
				  UIBTN_SignalCanons	||
				  H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[12]]) {
                    if (Level_Type == 8 && LandFortHP > 0)
                    {
						CanonsIcon.color = Color.white * 0.7f;
						CanonsReload.fillAmount = 0f;
						trace = FortShootTo.transform.GetChild(UnityEngine.Random.Range(0, FortShootTo.transform.childCount)).position;
						// The fort volley is the first marker plus 7 follow-ups, 8 in all. The
						// gauge empties and refills at 0.05 per second, so it takes 20 s to be
						// ready again.
						setSeveral = UnityEngine.Random.Range(0.15f, 0.6f); setSeveralCnt = 7;
						GameObject Hitalert = Instantiate(HitFromShipTelegraph, trace, Quaternion.Euler(90f, 0f, 0f));
						Hitalert.transform.localScale *= 2f;

                    }
                    else
                    {
                        bool canTarget = true;
                        if (FREE_EXPLORE)
                        {
                            // In free exploration the player's ship must be within squared
                            // distance 575, about 24 units. Otherwise a too-far notice is shown
                            // and the gauge is kept.
                            float dist = (T_Core.MyShip.transform.position - Personague.position).sqrMagnitude;
                            canTarget = dist < 575f;
                        }
                        if (canTarget)
                        {
                            CanonsIcon.color = Color.white * 0.7f;
                            CanonsReload.fillAmount = 0f;
                            // The first marker lands 0.65·Scaler ahead of the character, jittered
                            // by ±0.07·Scaler, followed by 4 more markers, 5 in all.
                            trace = Personague.position + Personague.forward * 0.65f * Scaler + Vector3.up * 2f * Scaler;
                            trace.x += UnityEngine.Random.Range(-0.07f, 0.07f) * Scaler;
                            trace.z += UnityEngine.Random.Range(-0.07f, 0.07f) * Scaler;
                            if (FREE_EXPLORE)
                            {
                                trace = SetZcoordTerra(trace, ConnectedToTerrian, 0.00119f);
                            }else
                            {
                                trace.y = SetZcoord(trace) + 0.00119f;
                            }
                            setSeveral = UnityEngine.Random.Range(0.15f, 0.6f); setSeveralCnt = 4;
                            Instantiate(HitFromShipTelegraph, trace, H_math.ZeroAngle);
                        }else
                        {
                            H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
                        }
                    }
                }
			}else
			{
				// Also reached when the gauge is already full or during boarding, so adding here
				// is harmless. The icon returns to full colour once the gauge reaches 1.
				CanonsReload.fillAmount += 0.05f * UnityEngine.Time.deltaTime;
				if (CanonsReload.fillAmount >= 1f)
				{
					CanonsIcon.color = Color.white;
				}
			}
			

			if (PistolSelected != null) {
				H_math.Fade(ref MicroReload, 0f, 1f, false);
				if (NeedReload) {
					// For example, PistolData.Reload = 2 refills 0.5 per second, so an empty
					// magazine is ready in 2 s. The fill image mirrors Reload every frame.
					Reload += 1f/PistolSelected.Reload*UnityEngine.Time.deltaTime;
					if (Reload >= 1f) {
						NeedReload = false; Reload = 1f; UI_ShootIcon.color = Color.white;
					}
				}
				UI_ShootReload.fillAmount = Reload;
			}
        }
        else
        {
            //ZalpReload mechanic
            if (!AbordageMode)
            if (CanonsReload.fillAmount < 1f)
            {
                CanonsReload.fillAmount += 0.05f * UnityEngine.Time.deltaTime;
                if (CanonsReload.fillAmount >= 1f)
                {
                    CanonsIcon.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Finds where the front of the character's capsule projects onto the camera's forward line.
    /// The ray then starts on the crosshair line but about as far out as the character, so it
    /// begins past the character rather than at the camera.
    /// </summary>
    private Vector3 GetShootOrigin() {
        var shootOrigin = PersonagueCol.bounds.center + Personague.transform.forward*PersonagueCol.radius;
        var distance = (shootOrigin  - ExplorCamera.transform.position).magnitude;
        return ExplorCamera.transform.position + ExplorCamera.transform.forward*distance;
    }


    /// <summary>
    /// Shows or hides the totem power lights. On success it grants 140 of a randomly chosen totem
    /// buff, reusing the same index on later calls. Then it enables the matching GET or FAIL event,
    /// disables the other, and rewinds both to their first step.
    /// </summary>
    public void EnaTotPow(bool Get = true)
    {
        TotLightBOTH.SetActive(Get);
        TotLightL.SetActive(Get);
        TotLightR.SetActive(Get);
		if (AwaitTotEnergy == -1) {
			AwaitTotEnergy = Random.Range(0, 9);
		}

		if (Get) {
			SavesManager.Profile.totemBuffs[AwaitTotEnergy].Set(140);
            ConfigPanel.Singleton.RefreshBufs();
        }

		foreach(var item in Events.Singletone.NewEventsList) {
			if (item.ID == "DLC_TotPowerGET" || item.ID == "DLC_TotPowerFAIL") {
				if ((Get && item.ID == "DLC_TotPowerGET") || (item.ID == "DLC_TotPowerFAIL" && !Get))
                {
					item.ENABLE.Set(1);
				}else
				{
					item.ENABLE.Set(0);
				}
				item.EXE.Set(0);
				item.debug_EXE = 0;
			}
		}
	}

    /// <summary>
    /// Codes: 0 attack, 1 press block, -1 release block, 2 cannons, 3 press shoot, 4 release shoot.
    /// Other values are ignored.
    /// </summary>
    public void SetUISignal(int a) {
        if (a == 0) UIBTN_SignalAttakc = true;
        if (a == 1) UIBTN_SignalBlock = true;
        if (a == -1) UIBTN_SignalBlock = false;
        if (a == 2) UIBTN_SignalCanons = true;
        if (a == 3) UIBTN_SignalShoot = true;
        if (a == 4) UIBTN_SignalShoot = false;
    }

    /// <summary>
    /// Area damage around coord. For example, radius 0.15 reaches skeletons within 0.15·0.238·2.3 ≈
    /// 0.082 units, and allies take damage too. The physics push uses radius·0.8 without Scaler.
    /// The player takes a fixed 30 when inside the skeleton radius.
    /// </summary>
    public void SplashDamage(Vector3 coord, float radius, float Damage, bool Burn = false)
    {
        foreach (Skeleton item in AllEnemOrAllay)
        {
            if (item != null)
            if (item.transform != null)
            if (item.gameObject.activeSelf)
            if (item.HP > 0f)
            {
                if ((item.transform.position - coord).magnitude < radius * Scaler * 2.3f)
                {
                    item.DamageIt(Damage, false, false, null, true);
                }
            }
        }

        // On level type 2, fire trails within radius·1.1·Scaler·2 are ignited when Burn is set.
        // Otherwise only about 2% of calls ignite them.
        if (Level_Type == 2)
        if (Burn || UnityEngine.Random.value > 0.98f)
        {
            foreach (FireTrail item in UnityEngine.Object.FindObjectsOfType(typeof(FireTrail)))
            {
                if (item != null)
                if (item.gameObject.activeSelf)
                if (!item.Trail)
                {
                    if ((item.transform.position - coord).magnitude < radius * 1.1f * Scaler * 2f)
                    {
                        item.BurnIt();
                    }
                }
            }
        }

        Collider[] MinusHp;
        MinusHp = Physics.OverlapSphere(coord, radius * 0.8f);
        if (MinusHp.Length > 0)
        {
            foreach (Collider item in MinusHp)
            {
                if (item != null)
                if (item.GetComponent<Rigidbody>() != null)
                {
                    item.GetComponent<Rigidbody>().AddExplosionForce(0.4f, coord, radius * 1.2f, 0.02f, ForceMode.Impulse);

                    // Each "BOC" object caught in the blast has a 50% chance to explode. It is
                    // deactivated before the nested SplashDamage, which keeps it out of that
                    // call's OverlapSphere, so the chain cannot revisit it.
                    if (item.gameObject.name[0] == 'B' && item.gameObject.name[1] == 'O' && item.gameObject.name[2] == 'C' && UnityEngine.Random.value > 0.5f)
                    {
                        Instantiate(ExplosionPrefab, item.transform.position, H_math.ZeroAngle);
                        item.gameObject.SetActive(false);
                        H_light.PutLight(item.transform.position + Vector3.up*0.01f, 0.595f, 5f, H_light.colorBarrelExplosion);

                        if (ExitAreaInited == null && !BoardingFinished)
                        {
                            Singletone.SplashDamage(item.transform.position, 0.15f, 70f, true);
                        }
                        if (ExitAreaInited == null && !BoardingFinished)
						if (!AbordageMode)
						{
							Singletone.FoliageReactOnIt[1].transform.position = item.transform.position;
						}
						H_camera.ShakeOnce(20f);
                        H_Sound_Music.PlayClipAt(Explosions[UnityEngine.Random.Range(0, Explosions.Length)], item.transform.position, 1f, 0.3f, 1.8f);
                    }
                }
            }
        }

        if ((Personague.position - coord).magnitude < radius * Scaler * 2.3f)
        {
            DamagePlayer(30f,true, true);
        }
    }



    /// <summary>
    /// Draws or sheathes the weapon, but only when no swing, block, aim or equip animation is
    /// running. Otherwise the call does nothing, and Update's auto-equip simply retries on a later
    /// frame.
    /// </summary>
    public void EquipToggle()
    {
        if (Attack == 0f && !Block && !AIM && showRapire == 0f)
        {
            if (!Weapon)
            {
                Weapon = true;
                H_Sound_Music.PlayClipAt(Singletone.Equip, Singletone.Personague.position, 0.8f, 0.05f, 0.5f);
            }else
            {
                Weapon = false;
                H_Sound_Music.PlayClipAt(Singletone.UnEquip, Singletone.Personague.position, 0.8f, 0.05f, 0.5f);
            }

            if (Weapon)
            {
                // Drawing the weapon starts combat track 17 or 18 only when no track is playing
                // and the session is not a boarding.
                if (H_Sound_Music.singletone.PlayIt == -1)
                if (!AbordageMode)
                {
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        H_Sound_Music.playTrack(17);
                    }else
                    {
                        H_Sound_Music.playTrack(18);
                    }
                }

                showRapire = 1f;
                UI_Shoot.gameObject.SetActive(PistolSelected != null && canUsePistol);
                UI_block.SetActive(false);UI_hit.SetActive(false);UI_hitL.SetActive(false);
            }else
            {
                // Sheathing cancels any aim the same way a hit does, and resets the field of view
                // straight to 57. In free exploration it also stops the music.
                if (FREE_EXPLORE) {
                    H_Sound_Music.playTrack(-1);
                }
                showRapire = 1f;
                MinShootTimer = 0f;
                AIM_breaked = true;
                IK_hand.WeightIK = 0f;
                showAimWeight = 0f;
                AIM = false;
                MicroReload = 0f;
                H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 57f;
                UI_Shoot.gameObject.SetActive(false);
                UI_block.SetActive(false);UI_hit.SetActive(false);UI_hitL.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes the pre-fight screen with the chosen pistol, or null for none. It shows the HP and
    /// target HUD, shows the cannon button only on land with cannons enabled, locks the cursor,
    /// re-enables the foliage reactors from index 2 on, and lifts the pause set by
    /// ShowCaptainSelectScreen.
    /// </summary>
    public void SelectPistol(PistolData choose) {
        PistolSelected = choose;
		UI_PistolsPanel.gameObject.SetActive(false);
        UI_PistolsPanel.DestroyChildren();
        SwitchPers.SetActive(false);
		for (int i = 0; i < UI_HideShow.Length; i++)
			UI_HideShow[i].SetActive(false);
        UI_HPbarShadow.SetActive(true);
        UI_HPbar.SetActive(true);
        UI_CanonZalp.gameObject.SetActive(!AbordageMode && canUseCannons);
        UI_Target.gameObject.SetActive(true);

        if (AIM) AIM_breaked = true;
        UI_ShootReload.fillAmount = 1f;
        UI_Shoot.gameObject.SetActive(PistolSelected != null && canUsePistol);
        if (!Weapon)
        {
            UI_block.SetActive(false);UI_hit.SetActive(false);UI_hitL.SetActive(false);
        }

        if (PistolSelected != null && canUsePistol) {
            UI_ShootIcon.sprite = PistolSelected.Icon;
        }

        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;

		for (int i = 2; i < FoliageReactOnIt.Length; i++) {
			FoliageReactOnIt[i].gameObject.SetActive(true);
		}

		H_Core.Pause = false;
    }

    /// <summary>
    /// Returns what with y replaced by the terrain height, less a fixed offset, plus offset. With
    /// CheckPirs set near a town, it also casts down from 20 units above on the PirsTown layer and
    /// keeps the higher of the two surfaces. With no terrain it logs an error and returns the input
    /// unchanged.
    /// </summary>
    public Vector3 SetZcoordTerra(Vector3 what, Terrain terr, float offset = 0f, bool CheckPirs = false)
    {
        if (terr == null)
        {
            Debug.LogError("No terrain in SetZcoordTerra");
            return what;
        }



        float Hit = terr.SampleHeight(what) - 15.70f - 0.19929f;

        //nov2024 - bugfix high minaret
        if (CheckPirs)
        if (TerrianIniterDet.Nearest != null)
        if (TerrianIniterDet.Nearest.Town)
        {
            RaycastHit hit;
            Vector3 rayOrigin = what+Vector3.up*20f;           
            if (Physics.Raycast(rayOrigin, Vector3.down, out hit, 40f, PirsTown))
            {
                rayOrigin = hit.point;
                if (rayOrigin.y > Hit)
                {
                    Hit = rayOrigin.y;
                }
            }
        }
        
        what.y = Hit + offset;
        return what;
    }

    /// <summary>
    /// Deck height under a character during boarding, in ship-relative terms. A point on the
    /// enemy's side of the boarding sizer is measured from the enemy ship, with x and z mirrored
    /// because that ship is turned 180°. Each CaseIndex then maps z to a deck profile made of flat
    /// stretches and straight ramps.
    /// </summary>
    private Vector3 CharacterMovementOnShip(Transform character, float offset) {
        Vector3 relativeCoord = character.position - T_Core.MyShip.transform.position;
        Transform boardingSizer = T_Core.MyShip.BoardingSizer;
        float height = 0.2293f; //if inside of ld ship cabines
        int CaseIndex = T_Core.MyShip.CaseIndex;
        if (relativeCoord.x < boardingSizer.transform.localPosition.x) {
            CaseIndex = T_Core.MyShip.UnderAbordage.CaseIndex;
            relativeCoord = character.position - T_Core.MyShip.UnderAbordage.transform.position;
            boardingSizer = T_Core.MyShip.UnderAbordage.BoardingSizer;
            relativeCoord.x *= -1f;
            relativeCoord.z *= -1f;
        }

        //if is balacca
        if (CaseIndex == 2) {
            if (relativeCoord.z >= 0.295f && relativeCoord.z <= 0.3416f)
            {
                // For example, z = 0.32 gives 0.2293 + 1.4764·0.025 ≈ 0.2662, partway up the ramp.
                height = 0.2293f + 1.4763942f * (relativeCoord.z - 0.295f); //высота спуска по трапу на таране 1.4763942 k=(0.295 - 0.3416)/0.2293
            } else if (relativeCoord.z > 0.3416f)
            {
                height = 0.295f;
            }
        } else if (CaseIndex == 3)
        {
            float y1 = 0.2293f;
            float y2 = 0.298f;
            float x1 = 0.287f;
            float x2 = 0.3545f;
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                // Straight ramp from (x1, y1) to (x2, y2). For example z = 0.32 gives 0.2293 +
                // (0.0687/0.0675)·0.033 ≈ 0.2629, and beyond x2 the deck stays at y2.
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            }
        } else if (CaseIndex == 4) {
            float y1 = 0.2303f;
            float y2 = 0.294f;
            float x1 = 0.318f;
            float x2 = 0.3832f;
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            }
        } else if (CaseIndex == 5) {
            float y1 = 0.229f;
            float y2 = 0.297f;
            float y3 = 0.275f;
            float x1 = 0.3175f;
            float x2 = 0.3879f;
            float a1 = -0.3303f;
            float a2 = -0.3802f;
            // This hull also has a ramp toward the other end, at negative z between a2 and a1,
            // rising from y1 to y3, with y3 held beyond a2.
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z >= a2 && relativeCoord.z <= a1)
            {
                height = y1 + ((y3 - y1) / (a2 - a1)) * (relativeCoord.z - a1);
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            } else if (relativeCoord.z < a2)
            {
                height = y3;
            }
            
            
        } else if (CaseIndex == 6) {
            float y1 = 0.2285f;
            float y2 = 0.305f;
            float y3 = 0.28f;
            float y4 = 0.354f;
            float x1 = 0.3384f;
            float x2 = 0.4153f;
            float x3 = 0.5547f;
            float x4 = 0.6091f;
            float a1 = -0.4153f;
            float a2 = -0.4719f;
            // Two stacked ramps forward (y1→y2, then y2→y4) and one toward negative z. Ranges are
            // tested before the flat stretches, so a z inside a ramp never falls through to a
            // plateau value.
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z >= x3 && relativeCoord.z <= x4)
            {
                height = y2 + ((y4 - y2) / (x4 - x3)) * (relativeCoord.z - x3);
            } else if (relativeCoord.z >= a2 && relativeCoord.z <= a1)
            {
                height = y1 + ((y3 - y1) / (a2 - a1)) * (relativeCoord.z - a1);
            } else if (relativeCoord.z > x3)
            {
                height = y4;
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            } else if (relativeCoord.z < a2)
            {
                height = y3;
            }          
        } else if (CaseIndex == 7) {
            float y1 = 0.2293f;
            float y2 = 0.313f;
            float y3 = 0.2889f;
            float y4 = 0.366f;
            float x1 = 0.502f;
            float x2 = 0.597f;
            float x3 = 0.728f;
            float x4 = 0.797f;
            float a1 = -0.4727f;
            float a2 = -0.54f;
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z >= x3 && relativeCoord.z <= x4)
            {
                height = y2 + ((y4 - y2) / (x4 - x3)) * (relativeCoord.z - x3);
            } else if (relativeCoord.z >= a2 && relativeCoord.z <= a1)
            {
                height = y1 + ((y3 - y1) / (a2 - a1)) * (relativeCoord.z - a1);
            } else if (relativeCoord.z > x3)
            {
                height = y4;
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            } else if (relativeCoord.z < a2)
            {
                height = y3;
            }     
        } else if (CaseIndex == 8) {
            float y1 = 0.2293f;
            float y2 = 0.316f;
            float y3 = 0.2913f;
            float y4 = 0.3707f;
            float x1 = 0.4949f;
            float x2 = 0.5848f;
            float x3 = 0.7226f;
            float x4 = 0.7986f;
            float a1 = -0.4992f;
            float a2 = -0.5679f;
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z >= x3 && relativeCoord.z <= x4)
            {
                height = y2 + ((y4 - y2) / (x4 - x3)) * (relativeCoord.z - x3);
            } else if (relativeCoord.z >= a2 && relativeCoord.z <= a1)
            {
                height = y1 + ((y3 - y1) / (a2 - a1)) * (relativeCoord.z - a1);
            } else if (relativeCoord.z > x3)
            {
                height = y4;
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            } else if (relativeCoord.z < a2)
            {
                height = y3;
            }
        } 
        else if (CaseIndex == 10) {
            float y1 = 0.2263f;
            float y2 = 0.313f;
            float y3 = 0.313f;
            float y4 = 0.3511f;
            float y5 = 0.4294f;
            float y6 = 0.4433f;
            float x1 = -0.0342f;
            float x2 = 0.0388f;
            float x3 = 0.4271f;
            float x4 = 0.4627f;
            float x5 = 0.5208f;
            float x6 = 0.5862f;
            float x7 = 0.8243f;
            float a1 = -0.3286f;
            float a2 = -0.4022f;
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z >= x3 && relativeCoord.z <= x4)
            {
                height = y2 + ((y4 - y2) / (x4 - x3)) * (relativeCoord.z - x3);
            } else if (relativeCoord.z >= x5 && relativeCoord.z <= x6)
            {
                height = y4 + ((y5 - y4) / (x6 - x5)) * (relativeCoord.z - x5);
            } else if (relativeCoord.z >= x6 && relativeCoord.z <= x7)
            {
                height = y5 + ((y6 - y5) / (x7 - x6)) * (relativeCoord.z - x6);
            } else if (relativeCoord.z >= a2 && relativeCoord.z <= a1)
            {
                height = y1 + ((y3 - y1) / (a2 - a1)) * (relativeCoord.z - a1);
            } else if (relativeCoord.z > x3)
            {
                height = y4;
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            } else if (relativeCoord.z < a2)
            {
                height = y3;
            }     
        } else if (CaseIndex == 11) {
            float y1 = 0.2293f;
            float y2 = 0.2417f;
            float y3 = 0.2461f;
            float y4 = 0.3079f;
            float x1 = 0.0060f;
            float x2 = 0.0165f;
            float x3 = 0.2622f;
            float x4 = 0.2924f;
            float a1 = -0.3673f;
            float a2 = -0.4654f;
            if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
            {
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            } else if (relativeCoord.z >= x3 && relativeCoord.z <= x4)
            {
                height = y2 + ((y4 - y2) / (x4 - x3)) * (relativeCoord.z - x3);
            } else if (relativeCoord.z >= a2 && relativeCoord.z <= a1)
            {
                height = y1 + ((y3 - y1) / (a2 - a1)) * (relativeCoord.z - a1);
            } else if (relativeCoord.z > x3)
            {
                height = y4;
            } else if (relativeCoord.z > x2)
            {
                height = y2;
            } else if (relativeCoord.z < a2)
            {
                height = y3;
            }
        } else if (CaseIndex == 12) {
            float y1 = 0.2293f;
            float y2 = 0.3155f;
            float y3 = 0.2869f;
            float y4 = 0.3213f;
			float x1 = 0.187f;
			float x2 = 0.3196f;
            float x3 = -0.0302f;
			float a1 = -0.5066f;
			float a2 = -0.5066f;
			float a3 = -0.7143f;
			// Here a1 and a2 are equal, so a point between -0.5066 and x3 takes the first negative
			// ramp, and a point at or below -0.5066 continues on a second ramp from y3 toward y4.
			if (relativeCoord.z >= x1 && relativeCoord.z <= x2)
			{
                height = y1 + ((y2 - y1) / (x2 - x1)) * (relativeCoord.z - x1);
            }else if (relativeCoord.z >= a1 && relativeCoord.z <= x3)
			{
                height = y1 + ((y3 - y1) / (a1 - x3)) *(relativeCoord.z - x3);
			}else if (relativeCoord.z <= a2)
			{
                height = y3 + ((y4 - y3) / (a3 - a2)) *(relativeCoord.z - a2);
			}else if (relativeCoord.z > x2)
			{
				height = y2;
			}
        }

		//Калека:
		if (CaseIndex == 13)
		{
			float y1 = 0.2220f;
			float y2 = 0.3353f;
			float y3 = 0.2947f;
			float y4 = 0.2748f;
			float x1 = 0.2220f;
			float x2 = 0.2996f;
			float x3 = 0.3218f;
			float t1 = 0.08218f;
			float t2 = 0.6200f;
			float t3 = 0.065097f;
			float t4 = 0.023881f;
			float t5 = -0.0227f;
			float t6 = -0.2462f;
			float t7 = -0.3000f;
			float t8 = -0.5100f;
			// Piecewise profile over nine z breakpoints. Any z outside every band gets the base
			// height y1, which the next block uses to detect the base deck.
			if (relativeCoord.z >= t1 && relativeCoord.z <= t2)
			{
				height = y3 + ((y2 - y3) / (t2 - t1)) * (relativeCoord.z - t1);
			}else if (relativeCoord.z >= t3 && relativeCoord.z <= t1)
			{
				height = y4 + ((y3 - y4) / (t1 - t3)) * (relativeCoord.z - t3);
			}else if (relativeCoord.z >= t4 && relativeCoord.z <= t3)
			{
				height = y4;
			}else if (relativeCoord.z >= t5 && relativeCoord.z <= t4)
			{
				height = x1 + ((y4 - x1) / (t4 - t5)) * (relativeCoord.z - t5);
			}else if (relativeCoord.z >= t7 && relativeCoord.z <= t6)
			{
				height = x1 + ((x2 - x1) / (t7 - t6)) * (relativeCoord.z - t6);
			}else if (relativeCoord.z >= t8 && relativeCoord.z <= t7)
			{
				height = x2 + ((x3 - x2) / (t8 - t7)) * (relativeCoord.z - t7);
			}else
			{
				height = y1;
			}
		}
		//---Додж::::
		if (CaseIndex == 13)
		{
			float doddge_x1 = 0.2220f;
			float doddge_x2 = 0.25771f;
			float doddge_y1 = -0.03966f;
			float doddge_y2 = -0.05423f;
			float doddge_a1 = -0.226594f;
			float doddge_a2 = -0.211939f;
			float doddge_dist = 0.03f;
			float doddge_dist_null = 0.08f;
			// Applies only on the base deck. Within 0.08 of the boarding sizer's x, two short
			// ramps rise to a raised middle strip. For example, a lateral distance of 0.055 gives
			// a top height of 0.2220 + (0.03571/0.05)·0.025 ≈ 0.2399. Within 0.03 the full 0.25771
			// applies.
			if (height == doddge_x1)
			{
				float doddge_y;
				float doddge_dist_cur = Mathf.Abs(boardingSizer.transform.localPosition.x - relativeCoord.x);
				if (doddge_dist_cur <= doddge_dist_null)
				{
					if (doddge_dist_cur <= doddge_dist)
					{
						doddge_y = doddge_x2;
					}else
					{
						doddge_y = doddge_x1 + ((doddge_x2 - doddge_x1) / (doddge_dist_null - doddge_dist)) * (doddge_dist_null - doddge_dist_cur);
					}
					if (relativeCoord.z >= doddge_y2 && relativeCoord.z <= doddge_y1)
					{
						height = doddge_x1 + ((doddge_y - doddge_x1) / (doddge_y2 - doddge_y1)) * (relativeCoord.z - doddge_y1);
					}else if (relativeCoord.z >= doddge_a1 && relativeCoord.z <= doddge_a2)
					{
						height = doddge_x1 + ((doddge_y - doddge_x1) / (doddge_a2 - doddge_a1)) * (relativeCoord.z - doddge_a1);
					}else if (relativeCoord.z > doddge_a2 && relativeCoord.z < doddge_y2)
					{
						height = doddge_y;
					}
				}
			}
		}
		else if (height <= 0.2417f)
		{
			//Донный трюм: выравнивание
			float dist = Mathf.Abs(boardingSizer.transform.localPosition.x - relativeCoord.x);
	        // For other hulls, low decks rise toward the centre line: within 0.07 of the boarding
	        // sizer's x they are lifted by up to 0.07·0.45 = 0.0315. For example, 0.03 off-centre
	        // adds 0.018.
	        dist = 0.07f - dist;
            if (dist < 0f) {
                dist = 0f;
            }
            height +=  dist * 0.45f;
		}
        Vector3 vec = character.position;
        vec.y = height + offset;
        return vec;
    }

    public void SetZcoord(Transform what, float offset = 0f, bool CheckPirs = false)
    {
        // Free exploration snaps to the terrain, with the same optional town-surface raycast as
        // SetZcoordTerra. With no terrain the transform is left as is.
        if (FREE_EXPLORE)
        {
            if (ConnectedToTerrian != null)
            {
                Vector3 vec = what.position;
                float Hit = ConnectedToTerrian.SampleHeight(vec) - 15.70f - 0.19929f;

                if (CheckPirs)
                if (TerrianIniterDet.Nearest != null)
                if (TerrianIniterDet.Nearest.Town)
                {
                    RaycastHit hit;
                    Vector3 rayOrigin = what.position + Vector3.up*20f;
                    if (Physics.Raycast(rayOrigin, Vector3.down, out hit, 40f, PirsTown))
                    {
                        rayOrigin = hit.point;
                        if (rayOrigin.y > Hit)
                        {
                            Hit = rayOrigin.y;
                        }
                    }
                }

                vec.y = Hit + offset;
                what.position = vec;
            }
        }else
        {
            // Boarding uses the ship deck profiles. All other landings use the fixed profile
            // below, read in unscaled units.
            if (AbordageMode) {
                what.position = CharacterMovementOnShip(what, offset);
                return;
            }
            float vega1 = 0.537f;
            float vega2 = 0.321f;
            Vector3 flg = what.position / Scaler;
            float Hit = 0.1f;
            // Unscaled profile along z: 0.1 up to 5.227, ramps to 0.321 by 5.391, ramps to 0.537
            // between 8.214 and 8.386, then a bridge from 12.492 to 14.509. The bridge rises
            // linearly to 1.121 and sags by up to 0.2 in a sine. At its midpoint, 0.829 − 0.2 =
            // 0.629, and the result is multiplied by Scaler.
            if (flg.z >= 5.227f && flg.z <= 5.391f)
            {
                Hit = 0.1f + (vega2 - 0.1f) / (5.391f - 5.227f) * (flg.z - 5.227f);
            }else
                if (flg.z >= 8.214f && flg.z <= 8.386f)
                {
                    Hit = vega2 + (vega1 - vega2) / (8.386f - 8.214f) * (flg.z - 8.214f);
                }else
                    if (flg.z >= 12.492f && flg.z <= 14.509f)
                    {
                        Hit = vega1 + (1.121f - vega1) / (14.509f - 12.492f) * (flg.z - 12.492f);
                        Hit -= H_math.RADsin(((flg.z - 12.492f) / (14.509f - 12.492f)) * H_math.PI) * 0.2f;
                    }else
                        if (flg.z > 14.509f)
                        {
                            Hit = 1.121f;
                        }else
                            if (flg.z > 8.386f)
                            {
                                Hit = vega1;
                            }else
                                if (flg.z > 5.391f)
                                {
                                    Hit = vega2;
                                }

            Vector3 cord = what.position;
            cord.y = Hit * Scaler + offset;
            what.position = cord;
        }
    }

    /// <summary>
    /// Same unscaled z profile as the transform overload, returned as a scaled height. It has no
    /// terrain or ship branch, so callers choose it only outside free exploration and boarding.
    /// </summary>
    public float SetZcoord(Vector3 what) {
        float vega1 = 0.537f;
        float vega2 = 0.321f;
        float Hit = 0.1f;
        what /= Scaler;
        if (what.z >= 5.227f && what.z <= 5.391f)
        {
            Hit = 0.1f + (vega2 - 0.1f) / (5.391f - 5.227f) * (what.z - 5.227f);
        }
        else
        if (what.z >= 8.214f && what.z <= 8.386f)
        {
            Hit = vega2 + (vega1 - vega2) / (8.386f - 8.214f) * (what.z - 8.214f);
        }
        else
        if (what.z >= 12.492f && what.z <= 14.509f)
        {
            Hit = vega1 + (1.121f - vega1) / (14.509f - 12.492f) * (what.z - 12.492f);
            Hit -= H_math.RADsin(((what.z - 12.492f) / (14.509f - 12.492f)) * H_math.PI) * 0.2f;
        }
        else
        if (what.z > 14.509f)
        {
            Hit = 1.121f;
        }
        else
        if (what.z > 8.386f)
        {
            Hit = vega1;
        }
        else
        if (what.z > 5.391f)
        {
            Hit = vega2;
        }

        return Hit * Scaler;
    }

    public void OpenGates()
    {
        // Reveals the last child of the current background variant and opens the main gate,
        // looking it up by name if it is not wired. It then spawns the exit area, whose proximity
        // Update watches to end the mission.
        var mainLand = exploreLogic.GetMainLand().GetComponent<TotemsMissionAdditionalData>();
    	Transform t = mainLand.CentralBG[LocationBG_Type].transform;

        t.GetChild(t.childCount - 1).gameObject.SetActive(true);
        if (MainGate == null)
        {
            MainGate = GameObject.Find("MainGateFnd").GetComponent<Gates>();
        }
        MainGate.Opened = true;
        ExitAreaInited = Instantiate(ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.283f), H_math.ZeroAngle);
    }

    void HideAllIn_UI_LAND()
    {
        int kids = UI_Land.transform.childCount;
        for (int i = 0; i < kids; i++)
        {
            UI_Land.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Damage the player.
    /// WARING! Do not call recursevly!
    /// </summary>
    /// <param name="Value"> Damage amount.</param>
    /// <param name="IsShoot">Avoid block;BlockAction == 0 </param> 
    public void DamagePlayer(float Value, bool IsShoot = false, bool Ouch = true) {
		
		// Locked HP only zeroes the amount. The block and hit reactions below still run.
		if (isLockedMyCaptainHP) {
			Value = 0f;
		}
		
		if (!PlayerDied && !LockForChest)
        {
            // A melee hit taken while blocking, and not during the equip animation, costs only 1–2
            // HP and starts the block reaction instead of the hit reaction. Shots ignore blocking.
            if (Block && !IsShoot && showRapire == 0f)
            {
                BlockAction = 1f;

                UI_HP.value -= Random.Range(1f, 2f);
				RefreshForcesBar();

                if (UI_HP.value <= 0f)
                {
                    DamageAction = 0f;
                    BlockAction = 0f;


                    PlayerDied = true;
                    HideAllIn_UI_LAND();
                    ForcesBar.SetActive(true);
					H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 57f;
					if (H_camera.Stereo3D) {
						H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
						H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
					}
				}
            }
            else
            {
                // During the equip animation an unblocked hit is ignored entirely.
                if (showRapire == 0f)
                {
                    if (!IsShoot)
                    {
                        H_Sound_Music.PlayClipAt(Singletone.SwordHit[UnityEngine.Random.Range(0, Singletone.SwordHit.Length)], Personague.position, 1f, 0.3f, 1f);
                    }

                    UI_HP.value -= Value;
					RefreshForcesBar();

                    // With Ouch set, a hit reaction starts unless one is already running, any
                    // swing is cancelled, and aiming is broken without firing. Without Ouch there
                    // is only a 50% hurt sound.
                    if (Ouch) {
                        if (DamageAction == 0f) {
                            DamageAction = 1f;
                        }
                        Attack = 0f;
                        if (AIM) {
                            MinShootTimer = 0f;
                            AIM_breaked = true;
                            IK_hand.WeightIK = 0f;
                            showAimWeight = 0f;
							showRapireWeight = 0f;
                            AIM = false;
                            MicroReload = 0f;
                        }
                    } else {
						if (Random.value > 0.5f) {
							if (WOMAN_PERS) {
								H_Sound_Music.PlayClipAt(HurtWoman[UnityEngine.Random.Range(0, HurtWoman.Length)], Personague.position, 1f, 0.08f, 0.25f);
							} else {
								H_Sound_Music.PlayClipAt(Hurt[UnityEngine.Random.Range(0, Hurt.Length)], Personague.position, 0.9f, 0.08f, 0.25f);
							}
						}
					}

                    // Reaching zero HP marks death, hides the land HUD, shows the forces bar and
                    // resets the field of view. Update then handles the outcome after 3.5 s.
                    if (UI_HP.value <= 0f)
                    {
                       PlayerDied = true;
                       HideAllIn_UI_LAND();
                       ForcesBar.SetActive(true);
					   H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 57f;
					   if (H_camera.Stereo3D) {
						   H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
						   H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
					   }

					}
                }
            }
        }

    }

    /// <summary>
    /// Awake this instance. First time on prefab Intantiate.
    /// </summary>
    void Awake()
    {
        // Registers the live instance, hides every weapon mesh, and anchors the shoot button to
        // the bottom-right and the cannon button to the bottom-left corner. It then subscribes so
        // settings arrive when the profile loads.
        Singletone = this;
        MiniMapDLC.SetActive(false);
		Rapire.SetActive(false);
		Pistol.SetActive(false);
		WOM_Rapire.SetActive(false);
		WOM_Pistol.SetActive(false);
        mainlandScene = null;
		UI_Shoot.pivot = UI_Shoot.anchorMax = UI_Shoot.anchorMin = new Vector2(1f, 0f);
		UI_Shoot.anchoredPosition = new Vector2(-3f, 3f);
		UI_CanonZalp.pivot = UI_CanonZalp.anchorMax = UI_CanonZalp.anchorMin = new Vector2(0f, 0f);
		UI_CanonZalp.anchoredPosition = new Vector2(0f, 0f);
        SavesManager.Subscribe(OnProfileLoaded);
	}

    private void OnProfileLoaded(object obj) {
        this.settings = SavesManager.Instance.Settings;
    }

    /// <summary>
    /// Boarding only. The slider shows the player's HP plus living allies' HP as a share of all
    /// living HP; for example 80 + 200 against 120 enemies gives 280/400 = 0.7. BoardingFinished
    /// makes the win or loss outcome below run once.
    /// </summary>
    public void RefreshForcesBar()
    {
        if (AbordageMode)
        {
            float HP1 = UI_HP.value; if (HP1 < 0f) HP1 = 0f;
            float HP2 = 0f;
            foreach (Skeleton item in AllEnemOrAllay)
            {
                if (item.HP > 0f)
                {
                    if (item.Allay)
                    {
                        HP1 += item.HP;
                    }else
                    {
                        HP2 += item.HP;
                    }
                }
            }
            ForcesSlider.value = HP1 / (HP1 + HP2);

			if (!BoardingFinished) {
				// Loss: enemies remain while the player side has no HP left. The crew HP is
				// zeroed, a failure is counted, and the session exits through ExitBoarding. If
				// both sides are at zero, the win branch runs instead.
				if (HP2 > 0f && HP1 <= 0f) {
					BoardingFinished = true;
					if (T_Core.MyShip.team_HP.Get() > 0) {
						T_Core.MyShip.team_HP.Set(0);
						SavesManager.Statictics.abordagesFailed += 1;
					}
					H_camera.ChangeCamera("H_Camera_Main");
					ExitBoarding(true, true);
				} else if (HP2 <= 0f) {
					H_Sound_Music.PlayClipAt(VictoryCrowd, Personague.position, 0.9f, 0.7f,5f);
					for (int i = 0; i < AllEnemOrAllay.Length; i++) {
						if (AllEnemOrAllay[i] != null && AllEnemOrAllay[i].HP > 0f) {
							AllEnemOrAllay[i].Victory = 1f;
						}
					}
					BoardingFinished = true;
					NewControlling.singletone.WasUnderBoarding = T_Core.MyShip.UnderAbordage;
                    ActivateAbordageFinalPanel();
					H_input.SetCursorLockState();
					H_input.Show_Cursor();
					SavesManager.Statictics.abordagesTotal += 1;
					T_Core.MyShip.UnderAbordage.CountItQuest(true, true, true);
					if (NoDeaths) {
						SavesManager.Profile.achievements.UpdateAchievement(Achievement.Boarding, 1);
					}
				}
			}
		}
    }

    private void ActivateAbordageFinalPanel()
    {
        // The repair option is marked unavailable when sails and hull are both at full HP.
        // Recruitment is marked unavailable when the four crew slot types together reach the team
        // maximum.
        NewControlling.singletone.BRcannotRepair.SetActive(
            T_Core.MyShip.parus_HP.Get() == T_Core.MyShip.Max_HP_parus.Get()
            &&
            T_Core.MyShip.case_HP.Get() == T_Core.MyShip.Max_HP_case.Get()
        );

        int captains = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
        captains += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
        captains += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
        captains += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

        //глючит, когда полный экипаж собран, и захватываешь противника с полной командой
        NewControlling.singletone.BRcannotDobor.SetActive(captains >= ConfigPanel.__TeamMAX);

        // Scans the goods list from index 30 for the first ship entry whose system index matches
        // the captured ship's hull. It reports it to analytics and shows its icon as the trophy.
        for (int i = 30; i< ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++) {
            var towar = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
            if (towar._Type == AWE_global.SlotType.SHIP && towar._UnvrsalSysIndex == T_Core.MyShip.UnderAbordage.ParamsLink.CaseIndex) {
                Analytics.singletone.EventShipAchived(towar._ID);
                NewControlling.singletone.TrophyShipIcon.sprite = ConfigPanel.GetIconTovar(towar);
                break;
            }
        }
        if (T_Core.MyShip.UnderAbordage.isDisabledRecruitment) {
            NewControlling.singletone.BRcannotDobor.SetActive(true);
        }

        if (T_Core.MyShip.UnderAbordage.isDisabledRepair) {
            NewControlling.singletone.BRcannotRepair.SetActive(true);
        }

        NewControlling.singletone.BoardingResult.SetActive(true);
    }


    public void OnLanguageChanged(){
        // The title, description and counter keys are built from Level_Type, for example
        // "Land_Title_8". This handler is subscribed in LoadLandingScene and removed in
        // OnExit3rdPerson.
        LandQwestTitle.text = H_Localization.GetTextLang("Land_Title_" + Level_Type, string.Empty);
        LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_" + Level_Type, string.Empty);
        LandQwestCounterTitle.text = H_Localization.GetTextLang("Land_Cnt_" + Level_Type, string.Empty);
    }

    /// <summary>
    /// Инициация боя, 
    /// :AbordageMode
    /// </summary>
    public void InitBoarding() {
        // Starts a boarding. It resets the combat state, freezes both ships by making them
        // kinematic and disabling their colliders and scripts, turns the enemy ship 180° and
        // places it where the boarding sizers meet, and builds the deck wall collider. It spawns
        // both crews, disables the sea-side systems, and opens the pre-fight screen on the next
        // frame.
        FREE_EXPLORE = false;
        Totems.SetActive(false);
        ArenaUI.SetActive(false);
        Level_Type = -1;
        LandQwestWin.SetActive(false);

        if (NewControlling.zoom) NewControlling.SetZoom(false);

        if (Random.value > 0.5f)
        {
            H_Sound_Music.playTrack(15);
        }else
        H_Sound_Music.playTrack(16);



        CameraSetTimer = 0f;
        Weapon = false;
        NoDeaths = true;
        Attack = 0f;
        DamageAction = 0f;
        showRapire = 0f;
        Block = false;
        AIM = false;
        MinShootTimer = 0f;
        AIM_breaked = false;
        showAimWeight = 0f;
		showRapireWeight = 0f;
        Pers.SetLayerWeight(1, 0f);
        AgrRadius = 2.42f;
        BoardingFinished = false;
        ForcesBar.SetActive(true);
        Personague.gameObject.SetActive(true);

        JungleSound.Stop();
        BoardingSound.Play(); SeaAmbient.volume = 0.22f;


        AbordageMode = true;
        PlayerDied = false;

        SeaReflector.enabled = false;
        bool nightTime = SavesManager.Profile.map.IsNightTime();

        Fonar.SetActive(nightTime);
		WOM_Fonar.SetActive(nightTime);

        Ship MyCase = T_Core.MyShip;
        Ship EnemyCase = T_Core.MyShip.UnderAbordage;

        MyCase.Telegraph_LEFT.SetVisible(false);
        MyCase.Telegraph_RIGHT.SetVisible(false);
        MyCase.BoardingArea1.SetActive(false);
        MyCase.BoardingArea2.SetActive(false);
        MyCase.Ship_CurrentSpeed = 0f;
        MyCase.Ship_TargetSpeed = 0f;
        MyCase.SailsRefresh();
        MyCase.GetComponent<Rigidbody>().isKinematic = true;
        MyCase.GetComponent<CapsuleCollider>().enabled = false;
        MyCase.enabled = false;

        MyCase.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        MyCase.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);

        MyCase.SetShipView(Ship.ViewType.Boarding);

        MyCase.transform.rotation = H_math.ZeroAngle;
        MyCase.MyFireSound.Pause();

        if (MyCase.MyMarker != null) MyCase.MyMarker.SetActive(false);

        EnemyCase.Telegraph_LEFT.SetVisible(false);
        EnemyCase.Telegraph_RIGHT.SetVisible(false);
        EnemyCase.BoardingArea1.SetActive(false);
        EnemyCase.BoardingArea2.SetActive(false);
        EnemyCase.Ship_CurrentSpeed = 0f;
        EnemyCase.Ship_TargetSpeed = 0f;
        EnemyCase.GetComponent<Rigidbody>().isKinematic = true;
        EnemyCase.GetComponent<CapsuleCollider>().enabled = false;
        EnemyCase.enabled = false;

        EnemyCase.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        EnemyCase.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        EnemyCase.SetShipView(Ship.ViewType.Boarding);
        EnemyCase.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        EnemyCase.MyFireSound.Pause();
        if (EnemyCase.MyMarker != null) EnemyCase.MyMarker.SetActive(false);

        Vector3 MyCo = MyCase.transform.position;
        // Each ship root is set to a fixed per-hull height from GetShipHeight, so the deck
        // profiles in CharacterMovementOnShip line up.
        MyCo.y = GetShipHeight(MyCase.CaseIndex);
        MyCase.transform.position = MyCo;

        // The enemy is placed at the player ship's position plus both boarding-sizer offsets, so
        // the two boarding edges meet.
        MyCo = MyCase.transform.position + MyCase.BoardingSizer.localPosition + EnemyCase.BoardingSizer.localPosition;
        MyCo.y = GetShipHeight(EnemyCase.CaseIndex);
        EnemyCase.transform.position = MyCo;

        var MyClld = MyCase.boardingCollider;
        var EnClld = EnemyCase.boardingCollider;

        Vector3[] BoardingAreaPoints;

        // Two ships of the same hull share the full boarding area polygon. Otherwise the smaller
        // overlap of the two hulls is used.
        if (MyCase.CaseIndex == EnemyCase.CaseIndex) {
            BoardingAreaPoints =  MyClld.GetBoardingAreaAsPolygon();
        } else {
            BoardingAreaPoints = MyClld.GetSmallestBoardingAreaAsPolygon(EnClld);
        }

        // The walls are built from the union of the own deck, the boarding area and the enemy deck
        // in this collider's space. The collider's original points are restored afterwards, so
        // only the built walls keep the combined shape.
        var prePoints = MyClld.GetPoints();
        var res = MyClld.FindPolygonUnion(BoardingAreaPoints);
        MyClld.SetPoints(res.ToArray());
        res = MyClld.FindPolygonUnion(EnClld.GetPolygonTransformed(MyClld));
        MyClld.SetPoints(res.ToArray());
        MyClld.BuildWallCollider(res.ToArray());
        MyClld.SetPoints(prePoints);

        Personague.position = T_Core.MyShip.FirstPersonCampos.position;
        Vector3 lm = Personague.position;
        Personague.position = lm;
        SetZcoord(Personague);

        ExplorCamera.Rot_X = 0f;
        SmoothRot = Rot = 180f;
        Personague.rotation = Quaternion.Euler(0f, SmoothRot, 0f);

        int Caps = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex);
        int Offi = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);
        int Firs = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex);
        int Bos = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex);
        int Crew = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex);

        float warPotential = MyCase.team_HP.Get();
        float maxWarPotential = MyCase.Max_HP_team.Get();

        // Ally HP starts at 120 and drops as the ship's crew HP falls. For example, at 45% of max
        // the 0.8, 0.75 and 0.5 steps apply, giving 60. Below 25% all five apply, giving 30.
        int InGameHP = 120;
        if (warPotential < maxWarPotential * 0.8f) {
            InGameHP -= 20;
        }
        if (warPotential < maxWarPotential * 0.75f) {
            InGameHP -= 20;
        }

        if (warPotential < maxWarPotential * 0.5f) {
            InGameHP -= 20;
        }

        if (warPotential < maxWarPotential * 0.4f) {
            InGameHP -= 15;
        }

        if (warPotential < maxWarPotential * 0.25f) {
            InGameHP -= 15;
        }

        var crewList = MyCase.isZombieCrew ? ZombieCrewPrefabList : CrewPrefab;

        // Spawn points are filled in rank order from the profile counts: ranked prefabs 8–9, then
        // 6–7, 4–5, 2–3 and finally 1. Points beyond the total crew stay empty. Range(8, 10)
        // yields 8 or 9.
        for (int i = 0; i < MyCase.CrewSpounPoints.childCount; i++) {
            GameObject DisposableToy = null;
            Vector3 SpounPos = MyCase.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f;
            if (i < Crew) {
                DisposableToy = Instantiate(crewList[Random.Range(8, 10)], SpounPos, Quaternion.identity);
            } else if (i < Crew + Bos) {
                DisposableToy = Instantiate(crewList[Random.Range(6, 8)], SpounPos, Quaternion.identity);
            } else if (i < Crew + Bos + Firs) {
                DisposableToy = Instantiate(crewList[Random.Range(4, 6)], SpounPos, Quaternion.identity);
            } else if (i < Crew + Bos + Firs + Offi) {
                DisposableToy = Instantiate(crewList[Random.Range(2, 4)], SpounPos, Quaternion.identity);
            } else if (i < Crew + Bos + Firs + Offi + Caps) {
                DisposableToy = Instantiate(crewList[1], SpounPos, Quaternion.identity);
            }

            if (DisposableToy != null) {
                DisposableToy.GetComponent<Skeleton>().Allay = true;
                DisposableToy.GetComponent<Skeleton>().HP = InGameHP;
            }
        }
        // The enemy crew is split into fifths, each rank rounded up, with the remainder going to
        // the first group. For example, 10 points gives 2 per rank and Crew = 10 − 8 = 2.
        float quarterChilds = EnemyCase.CrewSpounPoints.childCount / 5f;
        Caps = Mathf.CeilToInt(quarterChilds);
        Offi = Mathf.CeilToInt(quarterChilds);
        Firs = Mathf.CeilToInt(quarterChilds);
        Bos = Mathf.CeilToInt(quarterChilds);
        Crew = EnemyCase.CrewSpounPoints.childCount - (Caps + Offi + Firs + Bos);

        warPotential = EnemyCase.team_HP.Get();
        maxWarPotential = EnemyCase.Max_HP_team.Get();

        // Enemy HP starts at 130 and loses 20 per crew-damage step, so at most it drops to 30.
        InGameHP = 130;
        if (warPotential < maxWarPotential * 0.8f) {
            InGameHP -= 20;
        }
        if (warPotential < maxWarPotential * 0.75f) {
            InGameHP -= 20;
        }

        if (warPotential < maxWarPotential * 0.5f) {
            InGameHP -= 20;
        }

		if (warPotential < maxWarPotential * 0.4f) {
			InGameHP -= 20;
		}

		if (warPotential < maxWarPotential * 0.25f) {
			InGameHP -= 20;
		}

		crewList = EnemyCase.isZombieCrew ? ZombieCrewPrefabList : CrewPrefab;
        if (EnemyCase.CrewSpounPoints != null)
        {
            // Runs one step past the last spawn point. That extra step spawns prefab 10 at the
            // wheel with HP midway between 140 and the crew HP, for example 135 at full crew.
            // Ships with FracIndex % 100 == 1 get only plain skeletons and no wheel spawn.
            for (int i = 0; i <= EnemyCase.CrewSpounPoints.childCount; i++)
            {
                bool badass = false;
                GameObject DisposableToy = null;
                if (EnemyCase.FracIndex % 100 != 1)
                {
                    if (i == EnemyCase.CrewSpounPoints.childCount) {
                        badass = true;

                        DisposableToy = Instantiate(crewList[10], EnemyCase.Wheel.transform.position - Vector3.forward * 0.1f, H_math.ZeroAngle);
                    } else if (i < Crew) {
						DisposableToy = Instantiate(crewList[Random.Range(8, 10)], EnemyCase.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (i < Crew + Bos) {
						DisposableToy = Instantiate(crewList[Random.Range(6, 8)], EnemyCase.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (i < Crew + Bos + Firs) {
						DisposableToy = Instantiate(crewList[Random.Range(4, 6)], EnemyCase.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (i < Crew + Bos + Firs + Offi) {
						DisposableToy = Instantiate(crewList[Random.Range(2, 4)], EnemyCase.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (i < Crew + Bos + Firs + Offi + Caps) {
						DisposableToy = Instantiate(crewList[1], EnemyCase.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, Quaternion.identity);
					}
				} else {
                    if (i < EnemyCase.CrewSpounPoints.childCount) {
                        DisposableToy = Instantiate(CrewPrefabSkel, EnemyCase.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, Quaternion.identity);
					}
				}

				// Only spawned enemies with a highlight are set up as enemies with their HP. The
				// highlight is recoloured green for non-human crews and red for humans.
				if (DisposableToy != null && DisposableToy.GetComponent<Skeleton>().UnityHighlight != null) {
                    DisposableToy.GetComponent<Skeleton>().Allay = false;
					if (badass) {
						DisposableToy.GetComponent<Skeleton>().HP = (140f + InGameHP) / 2f;
					} else {
						DisposableToy.GetComponent<Skeleton>().HP = InGameHP;
					}

					DisposableToy.GetComponent<Skeleton>().UnityHighlight.color = Color.red;
                    if (DisposableToy.GetComponent<Skeleton>().UnityHighlight.transform.childCount > 0) {
                        if (!DisposableToy.GetComponent<Skeleton>().HumanMode) {
                            DisposableToy.GetComponent<Skeleton>().UnityHighlight.color = new Color32(68, 118, 0, 255);
                            DisposableToy.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(83, 144, 00, 109);
                            for (int k = 0; k < 7; k++) {
                                DisposableToy.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetChild(k).GetComponent<SpriteRenderer>().color = new Color32(75, 167, 0, 144);
                            }
                        } else {
                            DisposableToy.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 0, 0, 109);
                            for (int k = 0; k < 7; k++) {
                                DisposableToy.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetChild(k).GetComponent<SpriteRenderer>().color = new Color32(255, 16, 0, 144);
                            }
                        }
                    }
                }
            }
        }

        // Collects every Skeleton active in the scene at this moment, covering both crews just
        // spawned. Anything spawned later is not in the array.
        AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];

        RefreshForcesBar();

        T_Core.MyShip.SetShipView(Ship.ViewType.Boarding);

        H_camera.ChangeCamera("CameraEXPLORE");
        H_camera.CurCamera.Zoom = 0f;
        H_input.Show_Cursor();
        Cursor.lockState = CursorLockMode.None;
        T_Core.MyShip.Ship_CurrentSpeed = 0f;
        T_Core.MyShip.Ship_TargetSpeed = 0f;
        T_Core.MyShip.SailsRefresh();

        Events.Singletone.enabled = false;

        QualitySettings.shadowDistance = 1.5f;
        WeatherController.Singleton.mainLight.shadowBias = 0.005f;

        NewGlobalMap.singletone.enabled = false;
        NewControlling.singletone.enabled = false;
        NEW_UI_aditional.singletne.enabled = false;

        NEW_UI_aditional.singletne.UI_town.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_controll.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight.SetActive(false);
        NEW_UI_aditional.singletne.UI_morale.SetActive(false);
        NEW_UI_aditional.singletne.UI_artefact_btns.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf.SetActive(false);
        NEW_UI_aditional.singletne.UI_journBtn.SetActive(false);
        NEW_UI_aditional.singletne.UI_SwitchToMap.SetActive(false);
        // The pre-fight screen is deferred by a frame through ActionAfterFrame, and the captain's
        // materials are applied now for the player ship's crew type.
        this.ActionAfterFrame(ShowCaptainSelectScreen);
        SwitchCaptainAppereance();

		UI_Target.gameObject.SetActive(false);


		ExploreMode = true;
    }


    /// <summary>
    /// Ending Boarding
    /// </summary>
    public void ExitBoarding(bool ChangeCamera = true, bool Victory = true) {
        // Shared exit for boarding and for totem, quest and arena landings. It destroys the
        // mission object and all skeletons, restores both ships' physics and view, and restores
        // shadow settings and sea-side systems. It unloads an additive mainland scene if one was
        // loaded, answers the pending mission events, and unloads island locations. ChangeCamera
        // false is used when the map has already taken over.
        OnExit3rdPerson();
        SeaAmbient.volume = 0.22f; H_Sound_Music.playTrack(-1);
        if (ExitAreaInited) DestroyImmediate(ExitAreaInited);
        JungleSound.Stop();
        LandQwestWin.SetActive(false);
        Winner = false;
        ExitTimer = 1f;
        PistolSelected = null;
        if (AllEnemOrAllay != null)
            foreach (Skeleton item in AllEnemOrAllay)
                if (item != null)
                    DestroyImmediate(item.gameObject);

        Personague.gameObject.SetActive(false);
        AbordageMode = false;
        ExploreMode = false;

        Auto_camera.singletone.enabled = true;
        T_Core.MyShip.BoardingArea1.SetActive(false);
        T_Core.MyShip.BoardingArea2.SetActive(false);

        if (T_Core.MyShip.UnderAbordage != null) {
            T_Core.MyShip.UnderAbordage.BoardingArea1.SetActive(false);
            T_Core.MyShip.UnderAbordage.BoardingArea2.SetActive(false);
        }

        if (ChangeCamera)
            H_camera.CurCamera.Exit_firstPerson();

        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = true;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
        T_Core.MyShip.enabled = true;

        if (T_Core.MyShip.UnderAbordage != null) {
            T_Core.MyShip.UnderAbordage.GetComponent<CapsuleCollider>().enabled = true;
            T_Core.MyShip.UnderAbordage.GetComponent<Rigidbody>().isKinematic = false;
            T_Core.MyShip.UnderAbordage.enabled = true;
            T_Core.MyShip.UnderAbordage.UnderAbordage = null;
            T_Core.MyShip.UnderAbordage.SetShipView(Ship.ViewType.Default);
            T_Core.MyShip.UnderAbordage = null;
        }

        T_Core.MyShip.SetShipView(Ship.ViewType.Default);
        T_Core.MyShip.boardingCollider.Clean();

        ForcesBar.SetActive(false);

        QualitySettings.shadowDistance = 27f;
        WeatherController.Singleton.mainLight.shadowBias = 0.05f;
        Events.Singletone.enabled = true;
        NewGlobalMap.singletone.enabled = true;
        NewControlling.singletone.enabled = true;
        NEW_UI_aditional.singletne.enabled = true;
        UI_Land.SetActive(false);
        UI_HP.value = 100f;
        PlayerDied = false;
        Pers.SetTrigger("idle");
        showAimWeight = 0f;
		showRapireWeight = 0f;
        Pers.SetLayerWeight(1, 0f);
        ImStandWalkRun = 0;
        MinShootTimer = 0f;
        AIM_breaked = true;
        IK_hand.WeightIK = 0f;
        AIM = false;
        MicroReload = 0f;

        if (Auto_camera.FirstPerson && ChangeCamera)
        H_camera.CurCamera.Exit_firstPerson();


		Debug.Log("mainlandScene=" + mainlandScene);
        // A loaded mainland scene is unloaded and the saved main scene made active again. The ship
        // returns to the origin, and the open world is either reopened or cleared, depending on
        // ChangeCamera.
        if (!string.IsNullOrEmpty(mainlandScene))
        {
            SceneManager.UnloadSceneAsync(mainlandScene);
            mainlandScene = null;
			SceneManager.SetActiveScene(mainScene);
			T_Core.MyShip.transform.position = Vector3.zero;
			T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			if (ChangeCamera)
			NewGlobalMap.singletone.OpenWorld(false);
			else
			NewGlobalMap.singletone.ClearOpenWorld();
        }

		// The landing event is answered forward only on a normal, victorious exit. Either way the
		// reference is dropped, so it cannot be answered twice.
		if (ExploreAnsver != null) {
			if (ChangeCamera && Victory)
			{
				ExploreAnsver.Answer_FORVARD = true;
				Events.Singletone.NEW_DisablingEnablingEventsPoint(ExploreAnsver, false, false, "Land_Win_" + Level_Type.ToString(),"Land_Title_" + Level_Type.ToString());
			}
			ExploreAnsver = null;
		}

        if (QuestExploreAnsver != null)
        {
            // If the current step's land condition has the default type, the next quest is enabled
            // and the quest advances one step. nextQuest is then cleared on whatever step is now
            // current.
            if (QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.conditions[QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_int_save].type == default(AWE_global.QuestConditionType))
            {//стандартное уничтожение
                if (QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest != string.Empty)
                {
                    Events.Singletone.EnableQuest(QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest);
                }
                QuestExploreAnsver.EXE++;
                QuestExploreAnsver.debug_EXE++;
            }

            QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest = string.Empty;

            QuestExploreAnsver = null;
        }

        if (ArenaAnsver != null)
        {
            ArenaAnsver = null;
        }

        if (currentIsland != null && currentIsland.InitedDetail != null)
        {
            currentIsland.InitedDetail.GetComponent<TerrianIniterDet>().UnloadAllLocations();
        }
    }

	/// <summary>
	/// Exit from free island exploration. Besides the shared resets, it adds DeltaCoordWrld back to
	/// every island's terrain, the ship's target positions and the character, re-enables chunk
	/// streaming, restores the ocean scale, and releases currentIsland so Update can detect the
	/// next landing.
	/// </summary>
	public void sysExitDlcChina() {
		JungleSound.Stop();
		H_Sound_Music.playTrack(-1);
		ExitTimer = 1f;
		PistolSelected = null;
		if (AllEnemOrAllay != null)
			foreach (Skeleton item in AllEnemOrAllay)
				if (item != null)
					DestroyImmediate(item.gameObject);

		Personague.gameObject.SetActive(false);
		AbordageMode = false;
		ExploreMode = false;
        MiniMapDLC.SetActive(false);

        Ocean.Singleton.scale = originalOceanScale;

		int c = SingletonMonoBehaviour<MapController>.Instance.GetIslandsCount();
		for (int i = 0; i < c; i++)
		{
			Island island = SingletonMonoBehaviour<MapController>.Instance.GetIsland(i);
			if (island.terrainIniter != null)
			{
				island.terrainIniter.transform.position += DeltaCoordWrld;
			}
		}

		T_Core.MyShip.PrevMustBeHere += DeltaCoordWrld;
		T_Core.MyShip.MustBeHereSmooth += DeltaCoordWrld;
		T_Core.MyShip.MustBeHere += DeltaCoordWrld;
		T_Core.MyShip.transform.position += DeltaCoordWrld;
		Personague.position += DeltaCoordWrld;

		MapController mc = SingletonMonoBehaviour<MapController>.Instance;
		mc.SetChunksControllerActive(true);
		mc.UpdateIslands(mc.transform.position);

		Auto_camera.singletone.enabled = true;
		T_Core.MyShip.BoardingArea1.SetActive(false);
		T_Core.MyShip.BoardingArea2.SetActive(false);

		if (T_Core.MyShip.UnderAbordage != null) {
			T_Core.MyShip.UnderAbordage.BoardingArea1.SetActive(false);
			T_Core.MyShip.UnderAbordage.BoardingArea2.SetActive(false);
		}

		T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = true;
		T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
		T_Core.MyShip.enabled = true;
		T_Core.MyShip.SetShipView(Ship.ViewType.Default);		

		QualitySettings.shadowDistance = 27f;
		WeatherController.Singleton.mainLight.shadowBias = 0.05f;
		Events.Singletone.enabled = true;
		NewGlobalMap.singletone.enabled = true;
		NewControlling.singletone.enabled = true;
		NEW_UI_aditional.singletne.enabled = true;
		UI_Land.SetActive(false);
		UI_HP.value = 100f;
		PlayerDied = false;
		Pers.SetTrigger("idle");
		showAimWeight = 0f;
		showRapireWeight = 0f;
		Pers.SetLayerWeight(1, 0f);
		ImStandWalkRun = 0;
		MinShootTimer = 0f;
		AIM_breaked = true;
		IK_hand.WeightIK = 0f;
		AIM = false;
		MicroReload = 0f;

		if (!NewGlobalMap.MapShowed && Auto_camera.FirstPerson)
			H_camera.CurCamera.Exit_firstPerson();

		FREE_EXPLORE = false;
        currentIsland.ExitLandingAditionalSetup();
		currentIsland = null;
	}

	/// <summary>
	/// Exits the land DLC.
	/// </summary>
	public void ExitLandDLC() {
		// Ignored while a chest is opening or an exit is already in progress. The actual exit runs
		// as the black-screen callback.
		if (LockForChest || isExitInitiated) {
			return;
		}
		isExitInitiated = true;
        H_Core.H_delegate del = ExitLandDlcChina;
        H_blackScreen.ShowBlackScreen(del);
    }

    /// <summary>
    /// Keeps the black screen up until the island factory reports loading done, then hides it.
    /// </summary>
    IEnumerator WaitForUnloadDLC()
    {
        while (!RecourcesFactoriesManager.GetDLCIslandsFactory().LoadingDone)
        {
            yield return null;
        }
		H_blackScreen.HideBlackScreen();
	}

    void ExitLandDlcChina()
    {
        // Stops the island's chunk controller first, so it does not keep streaming while the world
        // is shifted back.
        if (currentIsland != null  && currentIsland.GetInitedDetail != null)
        {
            currentIsland.GetInitedDetail.GetComponent<TerrianIniterDet>().GetChunksController.active = false;
        }

        BoardingFinished = true;
		ExitToShipFromFreeLanding.SetActive(false);
		OnExit3rdPerson();
		H_camera.ChangeCamera("H_Camera_Main");
		sysExitDlcChina();
        Resources.UnloadUnusedAssets();
        isExitInitiated = false;

		StartCoroutine(WaitForUnloadDLC());
	}

	/// <summary>
	/// Creates the free-exploration mission object, disabled, then runs the shared landing setup,
	/// which enables it after Prepare. If a mission object already exists, nothing happens.
	/// </summary>
	IEnumerator GoLandingChina() {
		if (exploreLogic != null) {
			yield break;
		}
		GameObject go = new GameObject("LandingChina", new Type[]{typeof(ExploreLandingChina)});
		exploreLogic = go.GetComponent<ExploreLandingChina>();
		exploreLogic.enabled = false;
        NewControlling.SetZoom(false);
        yield return LoadLandingScene();
	}

	/// <summary>
	/// Ends per-mission hooks: unsubscribes the language handler, re-allows pistol and cannons for
	/// the next session, and destroys the mission object, so a new landing can start.
	/// </summary>
	private void OnExit3rdPerson() {
        H_Localization.LanguageChanged -= OnLanguageChanged;
        canUsePistol = true;
        canUseCannons = true;
        if (exploreLogic != null) {
			exploreLogic.gameObject.SetActive(false);
			Destroy(exploreLogic.gameObject);
			exploreLogic = null;
		}
	}

    /// <summary>
    /// Removes every ship except the player's and towers, plus all reparentIt objects, before a
    /// land or boarding session takes over the scene.
    /// </summary>
    public static void DestroySeaContent()
    {
        for (int i = 0, c = Ship.ShipsArray.Length; i < c; i++)
        {
            if (Ship.ShipsArray[i] != T_Core.MyShip)
            {
                if (!Ship.ShipsArray[i].IsTower)
                {
                    Destroy(Ship.ShipsArray[i].gameObject);
                }
            }
        }
        foreach (reparentIt rei in UnityEngine.Object.FindObjectsOfType(typeof (reparentIt))) {
            Destroy(rei.gameObject);
        }
    }


    /// <summary>
    /// Returns to the male rig without touching layer weights or the switch panel.
    /// </summary>
    public void ResetCharacter() {
        WOMAN_PERS = false;
        Pers = PersMen;
        PersWoman.gameObject.SetActive(false);
        PersMen.gameObject.SetActive(true);
    }

    public void ZoomDlcMap() {
    }

    void Update() {
        if (ExploreMode)
        {
            // Hotkeys for UI visibility, slow motion and free camera work only while no map or
            // management overlay is open.
            if (!NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !NEW_UI_aditional.singletne.UI_conf_team.activeSelf && !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
            {
                if (Input.GetKeyDown((KeyCode)this.settings.keys[38]) || Input.GetKeyDown((KeyCode)this.settings.keys[39]))
                {
                    NEW_UI_aditional.ToggleUiDisplay();
                    UI_Land.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);
                }
                if (Input.GetKeyDown((KeyCode)this.settings.keys[40]) || Input.GetKeyDown((KeyCode)this.settings.keys[41]))
                {
                    H_Core.ToggleSlowMo();
                }
                if (Input.GetKeyDown((KeyCode)this.settings.keys[42]) || Input.GetKeyDown((KeyCode)this.settings.keys[43]))
                {
                    H_camera.ToggleFreeCamera();
                }

            }

            if (!AbordageMode)
            {
                // On land, the main light's shadows follow the shadowsOnLand setting, switching
                // only between None and Soft.
                if (settings.shadowsOnLand && WeatherController.Singleton.mainLight.shadows == LightShadows.None)
                {
                      WeatherController.Singleton.mainLight.shadows = LightShadows.Soft;
                }
                if (!settings.shadowsOnLand && WeatherController.Singleton.mainLight.shadows == LightShadows.Soft)
                {
                    WeatherController.Singleton.mainLight.shadows = LightShadows.None;
                }
            }

            if (PlayerDied && CameraSetTimer < 5f)
            {
                CameraSetTimer += Time.deltaTime;
                if (CameraSetTimer > 3.5f)
                {
                    CameraSetTimer = 5.5f;
                    Winner = false;
                    // Death in a boarding switches to the killed camera, placed at the player
                    // ship's first crew spawn height, and frees the cursor. The loss itself is
                    // handled by RefreshForcesBar.
                    if (AbordageMode)
                    {
                        UI_Target.gameObject.SetActive(false);
                        H_camera.ChangeCamera("H_Camera_Killed");
                        Vector3 vec = T_Core.MyShip.transform.position;
                        vec.y = T_Core.MyShip.CrewSpounPoints.GetChild(0).transform.position.y;
                        Auto_camera.singletone.transform.position = vec;
						H_input.SetCursorLockState();
						H_input.Show_Cursor();
                    }
                    else
                    {
                        // Death on land respawns the ship and leaves free exploration if active.
                        // It then opens the map with a callback that exits the session, clears the
                        // open world, saves, and re-allows map movement and loot spawns.
                        Ship.PlayerRespawn();
                        BoardingFinished = true;
						if (FREE_EXPLORE) {
							sysExitDlcChina();
						}
                        H_Core.H_delegate del2 = delegate() {
                            ExitBoarding(false);
                            NewGlobalMap.singletone.ClearOpenWorld();
                            H_Core.GLOBAL_SAVE(true, true, true, true);
                            NewGlobalMap.AnyMapMovement = true;
                            NewGlobalMap.AllowSpounLoot = true;
                        };
                        NewGlobalMap.singletone.ShowMap(true, del2, false);
                    }
                }
            }
        }
        if (!ExploreMode) {
            // On map 3, with no fight UI and no current island, the ship within squared distance
            // 0.7 of an active landing starts free exploration of that island behind a black
            // screen.
            if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && SavesManager.Profile.map.currentMapNumber == 3 && SingletonMonoBehaviour<MapController>.Instance != null) {
                if (currentIsland == null) {
                    int c = SingletonMonoBehaviour<MapController>.Instance.GetIslandsCount();
                    for (int i = 0; i < c; i++) {
                        Island island = SingletonMonoBehaviour<MapController>.Instance.GetIsland(i);
                        if (island.terrainIniter != null && island.terrainIniter.NearestLanding != null && island.terrainIniter.NearestLanding.gameObject.activeSelf) {
                            if ((T_Core.MyShip.transform.position - island.terrainIniter.NearestLanding.transform.position).sqrMagnitude < 0.7f) {
                                currentIsland = island.terrainIniter;
                                H_Core.SetSlowMo(1f);
                                NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                                Explore.DestroySeaContent();
                                ConnectedToTerrian = currentIsland.terrain;
                                SpounFX = false;
                                H_blackScreen.ShowBlackScreen(LoadIslandScene);
                            }
                        }
                    }
                }
            }
            // Each landing signal is consumed once. Slow motion and sea content are cleared, then
            // the matching coroutine starts as the black-screen callback.
            if (ExploreSignal)
            {
                ExploreSignal = false;
                H_Core.SetSlowMo(1f); NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                DestroySeaContent();
                SpounFX = false;
                if (!FREE_EXPLORE) {
					LandQwestWin.SetActive(true);
				}
                H_blackScreen.ShowBlackScreen(LandingTotemsLoad);
                
            }
            if (QuestExploreSignal)
            {
                QuestExploreSignal = false;
                H_Core.SetSlowMo(1f);
                NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false); 
                DestroySeaContent();
                SpounFX = false;

                H_blackScreen.ShowBlackScreen(LandingQuestLoad);
                
            }
            if (ArenaSignal)
            {
                ArenaSignal = false;
                H_Core.SetSlowMo(1f);
                NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                DestroySeaContent();
                SpounFX = false;

                H_blackScreen.ShowBlackScreen(LandingArenaLoad);
            }
        }
        else
        {
            // While the pistol or character choice panel is open, the cursor is kept free and
            // nothing else runs.
            if (UI_PistolsPanel.gameObject.activeSelf || SwitchPers.gameObject.activeSelf)
            {//Панель выбора пистолета в начале бабордажа - пока не выбран персонаж и пистолет - не перескочит - отнимает победу
                if (Cursor.lockState != CursorLockMode.None) {
                    H_input.Show_Cursor();
                    Cursor.lockState = CursorLockMode.None;
                }
            }else
            if (!H_Core.Pause && !PlayerDied)
            {
                // The virtual stick is rebuilt every frame. The d-pad sets ±50, which counts as a
                // press and is past the walk band, so it runs.
                PimpaOffset.x = 0f; PimpaOffset.y = 0f;
                if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[18]]) PimpaOffset.x = -50f;
                if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[19]]) PimpaOffset.x = +50f;
                if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[16]]) PimpaOffset.y = +50f;
                if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[17]]) PimpaOffset.y = -50f;

                // Mouse look is zeroed while a reward, market, team or skill screen is open, or in
                // free-camera mode.
                float MouseX = UnityEngine.Input.GetAxis("Mouse X") * H_input.DivMultiplayer * 20f; 
                float MouseY = UnityEngine.Input.GetAxis("Mouse Y") * H_input.DivMultiplayer * 10f;

                if (NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf ||
                NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf ||
                NEW_UI_aditional.singletne.UI_conf_team.activeSelf ||
                NEW_UI_aditional.singletne.UI_conf_skill.activeSelf ||
                H_camera.FreeCameraMode)
                {
                    MouseX = 0f;
                    MouseY = 0f;
                }

                // Gamepad look adds a fixed rate per second, slower horizontally while aiming (0.2
                // instead of 0.9).
                if (AIM)
                {
                    if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[20]]) MouseX += 0.2f * UnityEngine.Time.deltaTime;
                    if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[21]]) MouseX -= 0.2f * UnityEngine.Time.deltaTime;
                }else
                {
                    if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[20]]) MouseX += 0.9f * UnityEngine.Time.deltaTime;
                    if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[21]]) MouseX -= 0.9f * UnityEngine.Time.deltaTime;
                }
                if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[22]]) MouseY -= 0.3f * UnityEngine.Time.deltaTime;
                if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[23]]) MouseY += 0.3f * UnityEngine.Time.deltaTime;


                // The look gain is 120·(0.7 + sensitivity); for example sensitivity 0.3 gives 120.
                // The inversion settings flip the sign per axis.
                if (SavesManager.Instance.Settings.invertedY)
                {
                    RotCZ += MouseY * 120f * (0.7f + settings.mainCameraSensitivity);
                }
                else
                {
                    RotCZ -= MouseY * 120f * (0.7f + settings.mainCameraSensitivity);
                }

                if (SavesManager.Instance.Settings.invertedX)
                {
                    Rot -= MouseX * 120f * (0.7f + settings.mainCameraSensitivity);
                }
                else
                {
                    Rot += MouseX * 120f * (0.7f + settings.mainCameraSensitivity);
                }

                if (RotCZ > minRot) RotCZ = minRot;
                if (RotCZ < maxRot) RotCZ = maxRot;
                ExplorCamera.Rot_X = RotCZ;

                // Three steps per frame move the applied yaw toward the target, giving a faster
                // but still smoothed turn.
                H_math.AngularFlow_GRAD(ref SmoothRot, Rot, 1); H_math.AngularFlow_GRAD(ref SmoothRot, Rot, 1); H_math.AngularFlow_GRAD(ref SmoothRot, Rot, 1);
                Personague.rotation = Quaternion.Euler(0f, SmoothRot, 0f);


                // Armed or aiming, the body faces along the camera. Unarmed, it turns toward the
                // pressed direction: ±45 for forward diagonals, ±90 for sideways and ±135 for back
                // diagonals. Straight back picks -180 or 180 on the side SubRot already leans
                // toward.
                if (AIM || Weapon)
                {
                    H_math.AngularFlow_GRAD(ref SubRot, 0f, 1); H_math.AngularFlow_GRAD(ref SubRot, 0f, 1);
                }else
                if (Input.GetKey((KeyCode)this.settings.keys[2])||
                    Input.GetKey((KeyCode)this.settings.keys[12])||
                    (PimpaOffset.x < -20f))
                {
                    if (Input.GetKey((KeyCode)this.settings.keys[0])||
                        Input.GetKey((KeyCode)this.settings.keys[10])||
                        (PimpaOffset.y > 20f))
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, -45f, 1); H_math.AngularFlow_GRAD(ref SubRot, -45f, 1);
                    }else
                    if (Input.GetKey((KeyCode)this.settings.keys[1])||
                        Input.GetKey((KeyCode)this.settings.keys[11])||
                        (PimpaOffset.y < -20f))
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, -135f, 1); H_math.AngularFlow_GRAD(ref SubRot, -135f, 1);
                    }else
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, -90f, 1); H_math.AngularFlow_GRAD(ref SubRot, -90f, 1);
                    }
                }else
                if (Input.GetKey((KeyCode)this.settings.keys[3])||
                    Input.GetKey((KeyCode)this.settings.keys[13])||
                    (PimpaOffset.x > 20f))
                {
                    if (Input.GetKey((KeyCode)this.settings.keys[0])||
                        Input.GetKey((KeyCode)this.settings.keys[10])||
                        (PimpaOffset.y > 20f))
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, 45f, 1); H_math.AngularFlow_GRAD(ref SubRot, 45f, 1);
                    }else
                    if (Input.GetKey((KeyCode)this.settings.keys[1])||
                        Input.GetKey((KeyCode)this.settings.keys[11])||
                        (PimpaOffset.y < -20f))
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, 135f, 1); H_math.AngularFlow_GRAD(ref SubRot, 135f, 1);
                    }else
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, 90f, 1); H_math.AngularFlow_GRAD(ref SubRot, 90f, 1);
                    }
                }else
                if (Input.GetKey((KeyCode)this.settings.keys[1])||
                    Input.GetKey((KeyCode)this.settings.keys[11])||
                    (PimpaOffset.y < -20f))
                {
                    if (SubRot <= 0f) 
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, -180f, 1); H_math.AngularFlow_GRAD(ref SubRot, -180f, 1);
                    }else
                    {
                        H_math.AngularFlow_GRAD(ref SubRot, 180f, 1); H_math.AngularFlow_GRAD(ref SubRot, 180f, 1);
                    }
                }else
                {
                    H_math.AngularFlow_GRAD(ref SubRot, 0f, 1); H_math.AngularFlow_GRAD(ref SubRot, 0f, 1);
                }

                // During attack, block or hit reactions the mouse moves CameraOffset instead of
                // the body. Afterwards the offset is folded into SubRot in one step.
                if (Attack != 0f || BlockAction != 0 || DamageAction != 0f)
                {
                    if (SavesManager.Instance.Settings.invertedX)
                    {
                        CameraOffset += MouseX * 80f * (0.7f + settings.mainCameraSensitivity);
                    }
                    else
                    {
                        CameraOffset -= MouseX * 80f * (0.7f + settings.mainCameraSensitivity);
                    }

                }else
                if (CameraOffset != 0f)
                {
                    SubRot += CameraOffset;
                    CameraOffset = 0f;
                }

                PersonagueSubRot.localRotation = Quaternion.Euler(0f, SubRot + CameraOffset, 0f);

                // Keeps the weapon state matching enemy proximity. EquipToggle refuses during
                // actions, so the switch happens on a later frame once the character is idle.
                if (EnemyNear != Weapon)
                {
                    EquipToggle();
                }

                // The order matters: movement sets velocity, the height snap follows, the foliage
                // marker set by explosions this frame is cleared, and only then do the background
                // scans and reloads run.
                CharacterControlls();
                //setting SetZcoord
                SetZcoord(Personague, 0f, true);
                //resetting debug
                FoliageReactOnIt[1].transform.position = Vector3.zero;

                BackgroundMechanics();
            }else
            {
                CharacterControlls();
            }
        }

        // One-shot UI flags are cleared. Block and Shoot are left alone, because they are held
        // signals.
        UIBTN_SignalAttakc =
            UIBTN_SignalCanons =
            UIBTN_SignalW =
            UIBTN_SignalA =
            UIBTN_SignalS =
            UIBTN_SignalD =
            UIBTN_SignalSLOW_walk = false;

        if (FREE_EXPLORE)
        {
			if (ExitToShipFromFreeLanding.activeSelf) {
				// In free exploration, the exit key or gamepad button works only while the exit
				// prompt is shown.
				if (Input.GetKeyDown((KeyCode)this.settings.keys[9]) || Input.GetKeyDown((KeyCode)this.settings.keys[19]) || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[13]]) {
					ExitLandDLC();
				}
			}
            if (TerrianIniter.NearestExitLanding != null)
            {
                ExitTimer += Time.deltaTime;
                // Reaching child 2 of the nearest exit landing, within squared distance 0.003
                // (about 0.055 units), or being dead after the session has finished, triggers the
                // exit.
                var dist = (TerrianIniter.NearestExitLanding.GetChild(2).position - Personague.position).sqrMagnitude;
                if (dist < 0.003f || (PlayerDied && BoardingFinished))
                {
                    ExitLandDLC();
                }
            }
        }
        else
        {
            if (ExitAreaInited != null)
            {
                ExitTimer += Time.deltaTime;
                // Other landings end the same way at the spawned exit area. The land achievement
                // is updated for the mission type, and the exit runs behind a black screen.
                var dist = (ExitAreaInited.transform.position - Personague.position).sqrMagnitude;
                if (dist < 0.003f || (PlayerDied && BoardingFinished))
                {
                
                    if (Level_Type != -1)
                    {
                        SavesManager.Profile.achievements.UpdateLandGameplayAchivement(Level_Type);
                    }
                    if (ExitAreaInited)
                    {
                        DestroyImmediate(ExitAreaInited);
                    }
                    H_Core.H_delegate del = delegate () {
                        H_camera.ChangeCamera("H_Camera_Main");
                        ExitBoarding();
                    };
                    H_blackScreen.CallBlackScreen(del);
                }
            }
        }

		if (FREE_EXPLORE && ConnectedToTerrian != null) {


			// Terrain guard for free exploration. A move is kept when the new ground is above the
			// water line or higher than before, and the height change is under 0.025. Otherwise
			// the character snaps back to WasPersCoord. For example, going from 0.01 to 0.05 is a
			// 0.04 step and is rejected. DEV_MODE skips the revert.
			float water = -0.035f;
			Vector3 olpos = SetZcoordTerra(WasPersCoord, ConnectedToTerrian, 0f, true);
			Vector3 newpos = SetZcoordTerra(Personague.position,ConnectedToTerrian,0f, true);
			bool goback = (newpos.y > water || newpos.y > olpos.y) &&  Mathf.Abs(olpos.y - newpos.y) < 0.025f;
			if (!goback && !H_Core.DEV_MODE)
			{
				PersonagueRig.velocity = Vector3.zero;
				Personague.position = WasPersCoord;
			}
			WasPersCoord = Personague.position;
        }
    }
    
    /// <summary>
    /// Root height for each hull index during boarding, matched to the deck profiles in
    /// CharacterMovementOnShip. An unknown index logs an error and returns 0.
    /// </summary>
    float GetShipHeight(int caseIndex) {
        if (caseIndex == 1) {
            return 0.1905f;
        }
        if (caseIndex == 2) {
            return 0.1900f;
        }
        if (caseIndex == 3) {
            return 0.1855f;
        }
        if (caseIndex == 4) {
            return 0.1491f;
        }
        if (caseIndex == 5) {
            return 0.1514f;
        }
        if (caseIndex == 6) {
            return 0.0908f;
        }
        if (caseIndex == 7) {
            return 0.088f;
        }
        if (caseIndex == 8) {
            return 0.0196f;
        }
        if (caseIndex == 10) {
            return 0.1168f;
        }
        if (caseIndex == 11) {
            return 0.1939f;
        }
        if (caseIndex == 12) {
            return 0.1918f;
        }
        if (caseIndex == 13) {
            return 0.1867f;
        }
        Debug.LogError("Please add ship height for caseIndex " + caseIndex);
        return 0;
	}

    /// <summary>
    /// Black-screen callbacks only ever start a coroutine, so the landing setup can yield across
    /// frames.
    /// </summary>
    private void LandingTotemsLoad()
    {
        StartCoroutine(GoLandingTotems());
    }

    private void LandingQuestLoad()
    {
        StartCoroutine(GoLandingQuest());
    }

    private void LandingArenaLoad()
    {
        StartCoroutine(GoLandingArena());
    }

    /// <summary>
    /// Totem landings always allow both pistol and cannons. A running mission object makes the call
    /// a no-op.
    /// </summary>
    IEnumerator GoLandingTotems() {
        if (exploreLogic != null) {
            yield break;
        }

        canUsePistol = true;
        canUseCannons = true;
        GameObject go = new GameObject("LandingTotemLogic", new Type[]{typeof(ExploreLandingTotems)});
        exploreLogic = go.GetComponent<ExploreLandingTotems>();
        exploreLogic.enabled = false;
        yield return LoadLandingScene();
    }

    IEnumerator GoLandingQuest()
    {
        if (exploreLogic != null)
        {
            yield break;
        }

        GameObject go = new GameObject("LandingQuestLogic", new Type[] {typeof(ExploreLandingQuest)});
        exploreLogic = go.GetComponent<ExploreLandingQuest>();
        exploreLogic.enabled = false;

        // Quest step flags: param_bool[0] enables cannons and param_bool[1] enables the pistol.
        // The cannon button is refreshed after setup, because SelectPistol may have run before
        // these values were known.
        canUseCannons = QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_bool[0];

        canUsePistol = QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_bool[1];

        yield return LoadLandingScene();

        UI_CanonZalp.gameObject.SetActive(!AbordageMode && canUseCannons);
    }

    IEnumerator GoLandingArena()
    {
        if (exploreLogic != null)
        {
            yield break;
        }

        GameObject go = new GameObject("LandingQuestLogic", new Type[] { typeof(ExploreLandingArena) });
        exploreLogic = go.GetComponent<ExploreLandingArena>();
        exploreLogic.enabled = false;

        // Arena landings take the cannon permission from the arena event's current step and always
        // allow the pistol.
        canUseCannons = ArenaAnsver.SCR[ArenaAnsver.EXE].param_bool[0];

        canUsePistol = true;

        yield return LoadLandingScene();

        UI_CanonZalp.gameObject.SetActive(!AbordageMode && canUseCannons);
    }



    /// <summary>
    /// Shared landing setup. It subscribes the language handler, saves the active scene and render
    /// settings, and waits one frame before clearing sea content and resetting combat state. It
    /// moves the ship to the origin, shrinks the ocean, and disables sea systems and UI. It then
    /// waits for the mission's Prepare before enabling it.
    /// </summary>
    IEnumerator LoadLandingScene()
    {
		H_Localization.LanguageChanged += OnLanguageChanged;
        mainScene = SceneManager.GetActiveScene();
		RenderSettingsSaver.Instance.SaveSettings();
        BoardingFinished = false;
        PlayerDied = false;
        
        yield return null;

        DestroySeaContent();
        Attack = 0f;
        DamageAction = 0f;
        H_Sound_Music.playTrack(-1);
        H_Core.SetSlowMo(1f);
        AgrRadius = 0.42f;
        SeaReflector.enabled = false;
        CameraSetTimer = 0f;
        AbordageMode = false;
        ForcesBar.SetActive(false);
        bool nightTime = SavesManager.Profile.map.IsNightTime();
        Fonar.SetActive(nightTime);
        WOM_Fonar.SetActive(nightTime);
        ExploreMode = true;
		T_Core.MyShip.SetShipView(Ship.ViewType.Default);
        NewGlobalMap.singletone.ClearOpenWorld();

        Singletone.Personague.gameObject.SetActive(true);
        ExplorCamera.Rot_X = 0f;
        SmoothRot = Rot = -45f;
        Personague.rotation = Quaternion.Euler(0f, SmoothRot, 0f);
        H_camera.ChangeCamera("CameraEXPLORE");
        H_input.Show_Cursor();
        Cursor.lockState = CursorLockMode.None;


		// The ship and all its target positions are zeroed together, so its movement smoothing
		// does not pull it back toward its sea position.
		T_Core.MyShip.transform.position = T_Core.MyShip.MustBeHereSmooth = T_Core.MyShip.MustBeHere = T_Core.MyShip.PrevMustBeHere = Vector3.zero;
        T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
        T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        T_Core.MyShip.BoardingArea1.SetActive(false);
        T_Core.MyShip.BoardingArea2.SetActive(false);
        T_Core.MyShip.Ship_CurrentSpeed = 0f;
        T_Core.MyShip.Ship_TargetSpeed = 0f;
        T_Core.MyShip.Ship_RotationChange = 0f;
        T_Core.MyShip.SailsRefresh();

        Events.Singletone.enabled = false;

        QualitySettings.shadowDistance = 1.5f;
        WeatherController.Singleton.mainLight.shadowBias = 0.005f;

        originalOceanScale = Ocean.Singleton.scale;
        Ocean.Singleton.scale = landingOceanScale;

        NewGlobalMap.singletone.enabled = false;
        NewControlling.singletone.enabled = false;
        NEW_UI_aditional.singletne.enabled = false;
        NEW_UI_aditional.singletne.UI_town.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_controll.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight.SetActive(false);
        NEW_UI_aditional.singletne.UI_morale.SetActive(false);
        NEW_UI_aditional.singletne.UI_artefact_btns.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf.SetActive(false);
        NEW_UI_aditional.singletne.UI_journBtn.SetActive(false);
        NEW_UI_aditional.singletne.UI_SwitchToMap.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);


		SwitchCaptainAppereance();

        // Prepare gets the island picked in Update, which is null for non-island landings. The
        // mission stays disabled until Prepare completes.
        yield return exploreLogic.Prepare(currentIsland);
        exploreLogic.enabled = true;

        showAimWeight = 0f;
        showRapireWeight = 0f;
        Pers.SetLayerWeight(1, 0f);
		// Render settings are restored after Prepare, which may have changed them, and then the
		// fog density is set to 0.3 for the landing.
		RenderSettingsSaver.Instance.RestoreSettings();
		RenderSettings.fogDensity = 0.3f;
        NewGlobalMap.singletone.SaveRespawnParameters();
        this.ActionAfterFrame(ShowCaptainSelectScreen);

        H_blackScreen.HideBlackScreen();
    }

    /// <summary>
    /// Black-screen callback for island landings, which starts the free-exploration setup
    /// coroutine.
    /// </summary>
    void LoadIslandScene()
    {
        StartCoroutine(GoLandingChina());
    }
}
