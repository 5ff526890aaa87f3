/*
 * Holds one part of a partial MonoBehaviour for a ship in the scene: the many scene references and
 * combat, artefact and network fields it shares with the rest of the class, and a few behaviours.
 * CountItQuest credits a defeated or boarded ship to the player's statistics, faction standing and
 * quest event counters, and a flag stops it from counting the same ship twice. The static
 * PlayerRespawn moves the player to the saved respawn point, loading another map first when
 * needed, then records the loss and saves. ChargeDeathPenalty takes a share of coins and of items
 * marked as lost on defeat. OnEnable and OnDisable subscribe to language changes so the player's
 * compass labels are re-localized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour
{
	public const float MOVEMENT_SMOOTH_SPEED = 4f;

	bool _inMapTown;

	public bool InMapTown { get { return _inMapTown; } set { _inMapTown = value; } }

	/// <summary>
	/// A FracIndex of 100 or more marks an enemy, so the default of -1 is not an enemy; the
	/// boarding branch of CountItQuest strips up to three hundreds to get the base faction.
	/// </summary>
	public bool IsEnemy { get { return FracIndex >= 100; } }

	public PolygonCollider boardingCollider;

	bool AllowOffixerSprite = true;

	public bool wasCountedInQuests = false;

	public SailsController sailsController;

	public GameObject[] DamagesDeck;
	public float BlockRam;
	int ArtefUseCount;
	float AntibugTimer;

	public Transform MapFP;
	public float ShowHide;
	public Transform MapPointFP;
	float smoothMID;
	public GameObject CaseLOD;
	public GameObject CaseDET;
	public GameObject CaseDET_Macht;
	public GameObject BoardingArea1;
	public GameObject BoardingArea2;
	public bool BoardedOnce;
	Ship lastLeftTarget;
	Ship lastRightTarget;
	int myLastTargetZoneLeft;
	int myLastTargetZoneRight;
	public bool IsQwest;
	public GameObject PirateOnShip;
	public Transform[] Canons;
	float[] Otbros;
	public Transform[] ShootPoint;
	public Transform FirstPersonCampos;
	public Transform Wheel;
	public bool[] LootSolver;
	public Camera[] LeftRightDamageCamera;
	public bool Spoted_weak_areas;
	[Tooltip("If checked crew morale always maximum")]
	public bool maximumMorale;
	public bool LockSetDecor;
	public GameObject[] Decor_NOSE;
	public GameObject[] Decor_BORT;
	public GameObject[] Decor_AURA;
	public GameObject[] Decor_WATR;
	public GameObject[] Decor_PTCH;
	public bool debuf_C_reload;
	public bool debuf_P_slow;
	public bool debuf_P_freez;
	public ShipParams ParamsLink;
	public float ZoomInfoRevelation;
	public Telegraph Telegraph_LEFT;
	public Telegraph Telegraph_RIGHT;
	public float PrecissionTime_LEFT;
	public float PrecissionTime_RIGHT;
	public bool ESC_SURREND;
	public GameObject CameraOffsetGO;
	public GameObject MyMarker;
	float MarkerOffset;
	public Text MyMarkerLabel;
	bool shown_main;
	bool shown_left;
	bool shown_right;
	float AutoScanTimer;
	float AlarmSygnal_L_2sec;
	float AlarmSygnal_R_2sec;
	public Ship lastHitedBy;
	float mypositionAround;
	public Loot LootLink;
	[HideInInspector]
	public bool lockOnTarget;
	public Ship NearestEnemyShip;
	public float NearestEnemyShip_dst;
	float ArtefUseTimer;
	int ArtefUse;
	int Artef_Wait;
	public int ArtefactsLimit;
	public int[] ArtefactOnBoard;
	float Artef_01_period;
	public float Artef_Shld;
	public float Artef_Heal;
	public float Artef_Reload;
	public float Artef_Octo;
	public float Artef_OctoKraken;
	public float Artef_Meteor;
	public float Artef_Flash;
	public float Artef_speedUP;
	public float Artef_Flamethrow;
	public float Artef_magnetto;
	public float Artef_Rotor;
	public float Artef_Freez;
	public float Artef_Poison;
	public Transform MagnCache;
	public Ship FlameThisShip;
	public Transform FlameCache;
	public H_AnimRotation PropellerCache;
	FxTexTrans MyHealer;
	FxTexTrans MyReload;
	AudioSource MyHealerSFX;
	public Octopus OctoOnMe;
	bool OneByOne;
	public GameObject[] ArtefactGO;
	bool AlreadyLooted;
	Transform MyTransform;
	public Transform MyVisualTransform;
	public Transform MyNewVisualTransform;
	public AudioSource MyFireSound;
	public bool IsTower;
	public bool AutoSyncHPwhenStaticObject;
	public Mesh Damaged_Tower;
	float Waves;
	float WavesSpeedIndivid;
	public bool FireOnShip;
	bool IsFireOnShip;
	float WindFreq;
	public int UnfireInt;
	public float UnfireAuto;
	public Material[] ParusesDamage;
	int NewTexPrs1;
	int NewTexCase;
	public bool is_Me;
	public bool is_AI;
	public bool is_Preview;
	public float RadialTarget;
	public int UniqueID;
	public float SyncTime;
	public Vector3 PrevMustBeHere;
	public Vector3 NetworkCoordSmooth;
	public float PrevMustBeRotation;
	public Vector3 MustBeHere;
	public Vector3 MustBeHereSmooth;
	public float MustBeRotation;
	public int AI_AmunitionDst;
	public Tovar AI_AmunitionDmg;
	public float Ship_CurrentSpeed;
	public float Ship_TargetSpeed;
	public float Ship_RotationChange;
	public float Ship_RotationCurr;
	public float Ship_RotationCurr360;
	float NearestLeft;
	float NearestRight;
	public int ZalpLeft;
	public int ZalpRight;
	public int ZalpLeftMAX;
	public int ZalpRightMAX;
	public Tovar ZalpLeft_CANON_TOVAR;
	public Tovar ZalpRight_CANON_TOVAR;
	public float ZalpLeft_Precission;
	public float ZalpRight_Precission;
	public GameObject TargetLeft;
	public GameObject TargetRight;
	float ReloadBetweenSame_Left;
	float ReloadBetweenSame_Right;
	/// <summary>
	/// NonSerialized keeps these hit point values out of Unity serialization, so they are set at
	/// runtime rather than stored with the prefab or scene.
	/// </summary>
	[NonSerialized]
	public int_z case_HP;
	[NonSerialized]
	public int_z parus_HP;
	[NonSerialized]
	public int_z team_HP;
	[NonSerialized]
	public int_z Max_HP_case;
	[NonSerialized]
	public int_z Max_HP_parus;
	[NonSerialized]
	public int_z Max_HP_team;
	public bool DEFEATED;
	public float sinkin;
	public Ship UnderAbordage;
	public GameObject Shoot;
	public GameObject CanonBall_pref;
	public int DamageType;
	public int DamageValue;
	public int MyShootPointCount;
	public float PoisonTimer;
	public float BlindTimer;
	public int FlagIndex;
	public int HerbIndex;
	public int CaseColor;
	public H_Flag[] FlagsArray;
	public ParticleSystem MyFirePFX;
	public ParticleSystem MySmokePFX;
	public PFX_Officers Officers1;
	public Renderer ParusesModel;
	public Renderer ParusesModelCloth;
	public Transform MyShootTargets;
	public Transform MyShootPoints;
	public ParticleSystem MyBlindness;
	public ParticleSystem MyPoison;
	public GameObject[] Damages;
	public Light MyNightLight;
	public ParticleSystem MyNightLightsPFX;
	public ParticleSystem DecorativeMagicTowerFX1;
	public ParticleSystem DecorativeMagicTowerFX2;
	public ParticleSystem DecorativeMagicTowerFX3;
	public Transform DestructibleHolder;
	public Transform ArtefactPlacingGO;
	public float telegrCulldownL;
	public float telegrCulldownR;
	[Header("Reward after boarding: ")]
	public bool isDisabledRepair;
	public bool isDisabledRecruitment;
	Vector3 DetailCaseCoord;
	Quaternion DetailCaseRot;

	public float AI_surrender_value = 0.35f;
	public float AI_surrender_value_team = 0.35f;
	float MarkerFactor = 1f;
	int[] WasArtefactOnBoard = new int[4];
	public Tovar[] ArtefactTovar = new Tovar[4];
	bool[] Artefact_ON_pfx = new bool[4];
	public Vector2[] bounce = new Vector2[9];
	float[] height = new float[9];
	float FireFreq = 1f;
	int CurTexPrs1 = -1;
	int CurTexTeam = -1;
	int NewTexTeam = 3;
	int CurTexCase = -1;
	public float AUTO_reload_left = 5f;
	public float AUTO_reload_right = 5f;
	public string MultiplayerName = string.Empty;
	public int AI_Amunition = -1;
	float SinkinLeft = 1.5f;
	float SinkinRotation = -0.5f;
	float SinkinFront = 1f;
	public bool canBeTargeted = true;
	public int FracIndex = -1;
	public int DecoInx_Aura = -2;
	public int DecoInx_Path = -2;
	public int DecoInx_Watr = -2;
	public int DecoInx_Bort = -2;
	public int DecoInx_Nose = -2;
	public int DefenceCase = 2;
	public int DefenceTeam = 2;
	public int DefenceParus = 2;
	public int ZalpCnt = 10;
	public float ShootPrecission_z = 60f;

	/// <summary>
	/// AddXp, AddFracRate and asBoarding choose which rewards and counters apply; event counters
	/// are updated whatever the flags, and boarding counters only when asBoarding is true.
	/// </summary>
	public void CountItQuest(bool AddXp, bool AddFracRate, bool asBoarding)
	{
		if (wasCountedInQuests == false)
		{
			// Player rewards apply only when the player's ship dealt the last hit; a kill still
			// counts in statistics and morale when XP_and_POP is zero, but no XP is granted.
			if (AddXp && lastHitedBy == T_Core.MyShip)
			{// this ship player was attacker and looter
				string ShipName = T_Core.MyShip.name;
				SavesManager.Statictics.kills += 1;
                NewControlling.singletone.ChangeMorale(10, 8, 6);

				if (ParamsLink.XP_and_POP > 0)
				{
					SavesManager.Profile.ChangeXpPoints(ParamsLink.XP_and_POP);
					H_Network.GainXP_call(ParamsLink.XP_and_POP);
				}
			}
			
			if (AddFracRate && FracIndex >= 100)
			{
				// The player counts as the same side when their FracIndex equals this ship's index
				// or that index minus 100 or 200, e.g. ship 105 and player 5; then standing with
				// the ship's fraction drops by frac_points plus frac_points_allay.
				if(T_Core.MyShip.FracIndex == FracIndex || T_Core.MyShip.FracIndex == FracIndex - 100 || T_Core.MyShip.FracIndex == FracIndex - 200)
				{
					if (lastHitedBy == T_Core.MyShip)
						SavesManager.Fractions.ChangeFrac2Player(ParamsLink.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
				}
				else
				{
					// Against a foreign enemy, standing with the ship's fraction drops by
					// frac_points and, except for wild animals, the player's own FracIndex gains
					// frac_points_allay.
					if(lastHitedBy == T_Core.MyShip)
					{
						SavesManager.Fractions.ChangeFrac2Player(ParamsLink.Fraction, -AdvCnfg.frac_points);
						if(ParamsLink.Fraction != (int)Fracs.WILD_ANIMALS)
							SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
					}
				}

			}

			// Each enabled event is scanned from its current step EXE. A waiting current step is
			// passed over, but any later step that is waiting or marked DO ends the scan. The
			// first IfDoneEnemyDestructions step whose fraction filter is -1 (any) or equals this
			// ship's fraction gets +1, and the scan stops, so one event counts at most one kill.
			foreach (NewEvent x in Events.Singletone.NewEventsList)
				if (x.ENABLE == 1)
				{
					int ex = x.EXE;
					for (int i = ex; i < x.SCR.Count; i++)
						if ((i == ex && x.SCR[i].WAIT == false) || i != ex)
						{
							if (x.SCR[i].DO || x.SCR[i].WAIT)
								break;
							if (x.SCR[i].type == CommandTypes.IfDoneEnemyDestructions)
							{
								if (x.SCR[i].param_int[0] == -1 || ParamsLink.Fraction == x.SCR[i].param_int[0])
								{
									Debug.Log(x.ID);
									Debug.Log("Qwest kill = " + x.SCR[i].param_int_save.Get());
									x.SCR[i].param_int_save += 1;
									break;
								}
							}
						}
				}

			// The counters on InitedFromHere look at the step after the current one; each check
			// first tests ex + 1 against SCR.Count so a current step that is the last one is never
			// indexed past.
			if (InitedFromHere != null && InitedFromHere.ENABLE == 1)
			{
				int ex = InitedFromHere.EXE;
				if (ex + 1 < InitedFromHere.SCR.Count &&
					InitedFromHere.SCR[ex + 1].type == CommandTypes.IfEnemyDestroyedInPreviousFight)
				{
					InitedFromHere.SCR[ex + 1].param_int_save += 1;
					Debug.Log("ThisQwest kill = " + InitedFromHere.SCR[ex + 1].param_int_save.Get());
				}

				if (ex + 1 < InitedFromHere.SCR.Count &&
					InitedFromHere.SCR[ex + 1].type == CommandTypes.MultiChice)
				{
					// In a multi-choice step, every generic destroyed condition counts up, while
					// special-ship conditions count only when this ship's ParamsLink.ID equals
					// their valueName.
					foreach (var choice in InitedFromHere.SCR[ex + 1].multiChoice)
					{
						foreach (var item in choice.conditions)
						{
							if (item.type == TaskTypes.IfDestroyedInPreviousFight)
								item.counterForTask++;
                            if(item.type == TaskTypes.IfDestroyedSpecialShipInPreviousFight)
                                if(ParamsLink.ID == item.valueName)
									item.counterForTask++;
						}
					}
				}

				// Unlike the checks above, this one reads the current step itself, so a running
				// multi-phase sea battle records the ship in its ShipsDestroid statistic.
				if (InitedFromHere.SCR[ex].type == CommandTypes.MultiPhaseSeaBattle)
				{
					InitedFromHere.SCR[ex].waterMultiPhase.statistics[WaterFightCondiotonType.ShipsDestroid]++;
				}
			}

			// Boarding counters follow the same next-step pattern as the destruction counters,
			// plus IfSpecialShipBoarded, which matches param_str[0] against this ship's ID.
			if (asBoarding)
			{
				if (InitedFromHere != null && InitedFromHere.ENABLE == 1)
				{
					int ex = InitedFromHere.EXE;
					if (ex + 1 < InitedFromHere.SCR.Count &&
						InitedFromHere.SCR[ex + 1].type == CommandTypes.IfBoardedInPreviousFight)
					{
						InitedFromHere.SCR[ex + 1].param_int_save += 1;
						Debug.Log("ThisQwest Abord = " + InitedFromHere.SCR[ex + 1].param_int_save.Get() + " of " + InitedFromHere.SCR[ex + 1].param_int[0]);
					}

					if (ex + 1 < InitedFromHere.SCR.Count &&
						InitedFromHere.SCR[ex + 1].type == CommandTypes.MultiChice)
					{
						foreach (var choice in InitedFromHere.SCR[ex + 1].multiChoice)
						{
							foreach (var item in choice.conditions)
							{
								if (item.type == TaskTypes.IfBoardedInPreviousFight)
									item.counterForTask++;
								if (item.type == TaskTypes.IfBoardedSpecialShipInPreviousFight)
									if (ParamsLink.ID == item.valueName)
										item.counterForTask++;
							}
						}
					}

					if (ex + 1 < InitedFromHere.SCR.Count &&
						InitedFromHere.SCR[ex + 1].type == CommandTypes.IfSpecialShipBoarded)
					{
						if(ParamsLink.ID == InitedFromHere.SCR[ex + 1].param_str[0])
						    InitedFromHere.SCR[ex + 1].param_int_save += 1;
					}
				}


				// Each subtraction removes one hundred offset, so for example 214 becomes 114 and
				// then 14, and the third check covers indices up to 399; the result is compared
				// with the IfDoneBoardings fraction filter.
				int Frac = FracIndex;
				if (Frac >= 100) Frac = Frac - 100;
				if (Frac >= 100) Frac = Frac - 100;
				if (Frac >= 100) Frac = Frac - 100;
				foreach (NewEvent x in Events.Singletone.NewEventsList)
					if (x.ENABLE == 1)
					{
						int ex = x.EXE;
						for (int i = ex; i < x.SCR.Count; i++)
							if ((i == ex && x.SCR[i].WAIT == false) || i != ex)
							{
								if (x.SCR[i].DO || x.SCR[i].WAIT)
									break;
								if (x.SCR[i].type == CommandTypes.IfDoneBoardings)
								{
									if (x.SCR[i].param_int[0] == -1 || Frac == x.SCR[i].param_int[0])
									{
										x.SCR[i].param_int_save += 1;
										Debug.Log("Qwest Abord = " + x.SCR[i].param_int_save.Get() + " of " + x.SCR[i].param_int[1]);
										break;
									}
								}
							}
					}
			}

			// Setting the flag last turns every later call into a no-op, so a ship that is both
			// destroyed and boarded is not credited twice.
			wasCountedInQuests = true;
		}
	}

	Rigidbody shipRigid;
	public bool isZombieCrew;

	public Rigidbody rigidBody { get { return shipRigid; } }

	[SerializeField] Transform[] ParusJunk;
	[SerializeField] Transform[] ParusJunkFinPos;
	[SerializeField] Transform[] ParusJunkStartPos;

	WindDirection windDirection;

	public bool WasDestroyed { get { return _wasDestroyed; } set { _wasDestroyed = value; } }

	bool _wasDestroyed;

	/// <summary>
	/// The first-person camera is left only outside free explore, boarding and explore modes.
	/// </summary>
	public static void PlayerRespawn()
	{ 
		if(Auto_camera.FirstPerson == true)
			if((Explore.Singletone.FREE_EXPLORE == false) && (Explore.AbordageMode == false) && (Explore.ExploreMode == false))
				H_camera.CurCamera.Exit_firstPerson();

		// A respawnMap of -1 leaves the map position unchanged. Otherwise the game is saved before
		// another map loads, and the point is then placed at respawnPosX and respawnPosY, with the
		// saved Y going into the world Z axis because the map lies on the XZ plane.
		if (SavesManager.Profile.respawnMap != -1)
		{
			if (SavesManager.Profile.respawnMap != SavesManager.Profile.map.currentMapNumber)
			{
				H_Core.GLOBAL_SAVE(false, false, true, false);
				MapLoader.singletone.LOAD_MAP(SavesManager.Profile.respawnMap);
			}

			var Instance = NewGlobalMap.singletone;
			var pos = new Vector3(SavesManager.Profile.respawnPosX,
									0f,
									SavesManager.Profile.respawnPosY);
			// Both the visible ShipPoint and ShipPointVirtual are set, so the two positions agree
			// after respawn.
			NewGlobalMap.singletone.ShipPoint.position = pos;
			Instance.ShipPointVirtual = pos;
		}

        NewGlobalMap.AnyMapMovement = true;

		NewGlobalMap.AllowSpounLoot = true;

		// The player's ship is flagged as destroyed and counted as a loss before the morale
		// penalty and the map track reset; the full save comes last, so all of these changes are
		// stored.
		T_Core.MyShip.WasDestroyed = true;
		SavesManager.Statictics.lose += 1;

        NewControlling.singletone.ChangeMorale(-20, -28, -35); 

        NewGlobalMap.ClearMapTrack();

        H_Core.GLOBAL_SAVE(true, true, true, true);
	}

	static void ChargeDeathPenalty()
	{ 
		// consequencies of death

		var profile = SavesManager.Profile;

		// The coin loss is LosePiaPerc percent of current piastres, rounded; for example 2000
		// piastres at 10 gives 2000 * 0.01 * 10 = 200 removed.
		profile.ChangePiastres(-Mathf.RoundToInt(profile.piastresAmount * 0.01f * AdvCnfg.LosePiaPerc));

		for(int i = 0; i < profile.itemCount.Length; i++)
		{
			// Only slots with a positive count, an itemWhere of 0 and a non-negative product index
			// are considered, and only when the item is flagged _LostOnDefeat.
			if(profile.itemCount[i] <= 0 || profile.itemWhere[i] != 0) 
				continue;

			int indexStat = profile.itemProduct[i];

			if(indexStat < 0)
				continue;

			var item = ConfigPanel.Singleton.TowarListLoad.Tovars[indexStat];

			if(!item._LostOnDefeat)
				continue;

			// Integer division removes a third, so 7 loses 2. A count of 2 gives 0, which is
			// raised to 1, so any eligible item loses at least one. Items described as
			// "EnchanceDLC" lose their whole count.
			int changeValue = profile.itemCount[i] / 3;
			if(item._Desc == "EnchanceDLC")
				changeValue = profile.itemCount[i];

			if(changeValue == 0)
				changeValue = 1;

			if(changeValue != 0)
			{ 
				profile.DecTowarUNIVERSAL(indexStat, changeValue);
				// The notification shows the item icon with the negated amount, e.g. "-2".
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(item), 10f, false, (-changeValue).ToString(), false, true, false, -1, false);
			}
		}
	}

	public GameObject[] LootChests;

	public Renderer[] PaintParts;
	public Renderer Deck;
	public Transform BoardingSizer;

	/// <summary>
	/// The handler is added on enable and removed in OnDisable, so disabled or destroyed ships stop
	/// receiving language events.
	/// </summary>
	void OnEnable()
	{
		H_Localization.LanguageChanged += OnLanguageChanged;
	}

	void OnDisable()
	{
		H_Localization.LanguageChanged -= OnLanguageChanged;
	}

	public float Speed
	{
		get;
		private set;
	}

	/// <summary>
	/// Only the player's ship relabels its four compass texts, in the order north, south, west,
	/// east, and refreshes the main control panel.
	/// </summary>
	void OnLanguageChanged()
	{
		if(is_Me)
		{
			Compass[0].text = H_Localization.GetTextLang("Nor");
			Compass[1].text = H_Localization.GetTextLang("Sou");
			Compass[2].text = H_Localization.GetTextLang("Wes");
			Compass[3].text = H_Localization.GetTextLang("Eas");

			NewControlling.singletone.UpdatemainPanel();
		}
	}

	public Transform CrewSpounPoints;
	List<CanonBall> canonBallsLeft = new List<CanonBall>();
	List<CanonBall> canonBallsRight = new List<CanonBall>();
	int initialFracIndex = -1;

	public int InitialFracIndex
	{
		get
		{
			return initialFracIndex;
		}
		set
		{
			initialFracIndex = value;
		}
	}

	public int CaseIndex;

	public GameObject[] WithCollisionsOrRigid;
	public TextMesh[] Compass;

    /// <summary>
    /// Returns the cloth renderer, not ParusesModel.
    /// </summary>
    public UnityEngine.Renderer ParusesRenderer
    {
        get { return this.ParusesModelCloth;  }
    }

    public string Sys_config = string.Empty;
	/// <summary>
	/// Reads the Image on the fifth child of MyMarker, and returns null when no marker is assigned.
	/// </summary>
	public UnityEngine.UI.Image PrecisionImage
	{
		get
		{
			if (this.MyMarker)
				return this.MyMarker.transform.GetChild(4).GetComponent<UnityEngine.UI.Image>();
			return null;
		}
	}

	/// <summary>
	/// A tower with a DestructibleHolder uses that object's Renderer. Other ships, and towers
	/// without a holder, use CaseDET's Renderer. The result is null when the chosen object has no
	/// Renderer or neither object is set.
	/// </summary>
	public Bounds? ModelBounds
	{
		get
		{
			Renderer render = null;
			if (IsTower && DestructibleHolder)
			{
				render = DestructibleHolder.GetComponent<Renderer>();
			}
			else if (CaseDET)
			{
				render = CaseDET.GetComponent<Renderer>();
			}

			if (render)
			{
				return render.bounds;
			}

			return null;
		}
	}

	/// <summary>
	/// Takes the Renderer on the eleventh child of MyMarker, so MyMarker must be assigned and have
	/// at least eleven children.
	/// </summary>
	public UnityEngine.Renderer RelationsRenderer
	{
		get
		{
			return this.MyMarker.transform.GetChild(10).GetComponent<UnityEngine.Renderer>();
		}
	}

	public bool AlwaysShowFullSails
	{
		get;
		set;
	}
}
