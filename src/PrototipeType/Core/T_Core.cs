/*
 * Holds the player's ship and the scene's shared sounds, prefabs and effects in static and
 * instance fields, and builds ships. Both InitShipAsPlayer overloads follow the same order.
 * SpounShip instantiates the hull prefab and sets the starting pose. The caller then fills in
 * ownership, faction and looks, including ParamsLink. SetupShip runs last: it reads ParamsLink and
 * is_Me to set HP, loot, marker and telegraphs, then re-scans the ship list. HEAL_SHIP mends the
 * player's ship and writes its hull and sail HP into the save profile. The Put methods spawn
 * short-lived effects and floating loot at a point.
 */
using UnityEngine;

// Ядро сцены (один на главной сцене): корабль игрока, общие звуки/префабы/эффекты и создание кораблей
public class T_Core : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; other classes reach the prefabs, sounds and Put methods through it, for
	/// example T_Core.MySelf.PutEpicBoom.
	/// </summary>
	public static T_Core MySelf;
	/// <summary>
	/// Only InitShipAsPlayer sets it, and only when IsMe is true.
	/// </summary>
	public static Ship MyShip;
	/// <summary>
	/// Set by SpounShip as soon as the prefab is instantiated, before SetupShip has filled in HP
	/// and loot.
	/// </summary>
	public static Ship LastSpounedShip;
	/// <summary>
	/// Put_PickUp copies this into each pickup's spawnedFromLocation when the pickup is created.
	/// </summary>
	public static bool LocaLoad;		// идёт загрузка локации (Location_Load)
	public static int LAST_VALUE;

	/// <summary>
	/// The list index is the zero-based hull number; SpounShip stores it on the ship plus one, so
	/// index 0 becomes CaseIndex 1.
	/// </summary>
	[Header("Корабли по номеру корпуса (0 - шлюп ...)")]
	public GameObject[] AllShipTypeList;

	[Header("Звуки")]
	public AudioClip[] Hit;
	public AudioClip[] Shooting;
	public AudioClip[] BoardingHit;
	public AudioClip[] BoardingShoot;
	public AudioClip[] BoardingSword;
	public AudioClip[] AllLandingFX;
	public AudioClip[] DeployingSails;
	public AudioClip[] TeamScreem;
	public AudioClip[] EpicBoomSound;
	public AudioClip DLC_cageOpen;

	[Header("Префабы")]
	public GameObject[] AllSnarTypeList;	// ядра: 0 - ядро, 1 - книппель
	public GameObject HPDamage;				// всплывающий "-N" (TextMesh)
	public GameObject TownArea;
	public GameObject Marker;				// метка над чужим кораблём
	public GameObject ChangeOrEquip_BTN_remote;
	/// <summary>
	/// Put_PickUp maps Type -1 to element 0, Type -2 to element 1, and any other type to element 2.
	/// </summary>
	public GameObject[] PickUpTypeList;		// плавающий лут: 0 - пиастры, 1 - золото, 2 - товар
	public TowarLootLoad TowarLootLoad;

	[Header("Эффекты")]
	public GameObject EpicWaterSplash;
	public GameObject SinkinFast;
	public GameObject EpicBoom;

	[Header("Флаг и карта")]
	public Mesh[] Anim;						// кадры развевающегося флага
	public Material MapSmall0;
	public Material MapSmall1;
	public Material MapSmall2;
	public Material MapSmall3;

	void Awake()
	{
		MySelf = this;
	}

	// Фракция из списков (ShipsListEnemy): номер 0-8
	public static int ParseFraction(string str)
	{
		// Trims, then parses. " 3 " gives 3 and "x" gives -1. No range check is made, so "12"
		// returns 12.
		int frac;
		if (int.TryParse(str.Trim(), out frac))
			return frac;
		return -1;
	}

	// Починка корабля игрока: раз в час ремонт корпуса и парусов (OnlyRefresh - только сохранить и показать),
	// потопленный корабль поднимается
	public static void HEAL_SHIP(bool OnlyRefresh)
	{
		// With no player ship there is nothing to heal or save.
		Ship s = MyShip;
		if (s == null)
			return;

		// A sunk ship is raised even when OnlyRefresh is set. Its defeat, surrender, debuff and
		// effect state is cleared so that Ship.Update stops the sinking path.
		if (s.DEFEATED)
		{
			s.DEFEATED = false;
			s.ESC_SURREND = false;
			s.debuf_P_slow = false;
			s.debuf_C_reload = false;
			s.debuf_P_freez = false;
			s.sinkin = 0f;
			s.ClearPFX_caller();

			// Hull and sails are floored at a tenth of their maximum, using integer division: a
			// maximum of 250 gives at least 25.
			if (s.case_HP.Get() < s.Max_HP_case.Get() / 10)
				s.case_HP.Set(s.Max_HP_case.Get() / 10);
			if (s.parus_HP.Get() < s.Max_HP_parus.Get() / 10)
				s.parus_HP.Set(s.Max_HP_parus.Get() / 10);
			// The crew is always fully restored on raising.
			s.team_HP.Set(s.Max_HP_team.Get());
		}
		else if (!OnlyRefresh)
		{
			// Ремонт_корпс_час / Ремонт_парус_час - процентов прочности в час
			if (ConfigPanel.__RepairCase > 0)
				s.case_HP += Mathf.Max(1, s.Max_HP_case.Get() * ConfigPanel.__RepairCase / 100);
			// The repair rate is a percentage of the maximum, in integer maths, with a minimum of
			// 1. Max 250 at 3% adds 750/100 = 7; max 20 at 3% gives 0, which is raised to 1.
			if (ConfigPanel.__RepairPars > 0)
				s.parus_HP += Mathf.Max(1, s.Max_HP_parus.Get() * ConfigPanel.__RepairPars / 100);
		}

		// Clamps both values to their maximums after a repair step.
		if (s.case_HP.Get() > s.Max_HP_case.Get())
			s.case_HP.Set(s.Max_HP_case.Get());
		if (s.parus_HP.Get() > s.Max_HP_parus.Get())
			s.parus_HP.Set(s.Max_HP_parus.Get());

		// CaseIndex is one-based (see SpounShip), so the profile arrays are read at CaseIndex - 1.
		// Ships with CaseIndex 0, or with no loaded profile, are not saved.
		if (s.CaseIndex > 0 && SavesManager.Profile != null)
		{
			SavesManager.Profile.shipCaseHP[s.CaseIndex - 1].Set(s.case_HP.Get());
			SavesManager.Profile.shipSailsHP[s.CaseIndex - 1].Set(s.parus_HP.Get());
		}

		// Redraws the holes and torn sails to match the new HP.
		s.RefreshShipDamageView();
	}

	// Свой корабль (номер корпуса = номер корабля в списке товаров): игрок или корабль другого игрока по сети
	public Ship InitShipAsPlayer(int ShipIndex, int UniqueID, int Flag, int Frac, float X, float Z, float Rot, bool IsMe, bool IsAI = false, float StartSpeed = 0f, bool AsQuest = false, Loot loot = null)
	{
		// This overload builds its params from the SHIP goods entry of this hull number, through
		// ParamsOfOwnShip.
		Ship s = SpounShip(ShipIndex, X, Z, Rot);

		s.ParamsLink = ParamsOfOwnShip(ShipIndex, Frac);
		s.is_Me = IsMe;
		s.is_AI = IsAI;
		s.IsQwest = AsQuest;
		s.UniqueID = UniqueID;
		s.FracIndex = Frac;
		s.InitialFracIndex = Frac;
		s.SetFlag(Flag);

		// ParamsLink and is_Me must be set before this call: SetupShip reads HP from ParamsLink
		// and makes a marker only for ships that are not the player's.
		SetupShip(s, StartSpeed, loot);

		if (IsMe)
		{
			MyShip = s;
			s.name = "MyShip";
		}
		else if (s.UniqueID == 0)
		{
			// Non-player ships with no ID get a random one in 1..49999998, because the int
			// Random.Range excludes its upper bound.
			s.UniqueID = Random.Range(1, 49999999);
		}

		return s;
	}

	// Корабль из списка ShipsListEnemy (ИИ, квестовый, чужой по сети). ChangeTeam - на сторону против игрока
	// (фракция + 100, на второй стороне + 200), даже своей фракции: так обучение ставит пиратов против пирата
	public Ship InitShipAsPlayer(ShipParams Params, int UniqueID, int Frac, float X, float Z, float Rot, bool IsMe, bool IsAI, float StartSpeed, bool AsQuest, bool ChangeTeam = true, int InitialFrac = -1, Loot loot = null)
	{
		// This overload takes hull, looks, armour and artefacts from a ShipsListEnemy entry.
		Ship s = SpounShip(Params.CaseIndex, X, Z, Rot);

		s.ParamsLink = Params;
		s.is_Me = IsMe;
		s.is_AI = IsAI;
		s.IsQwest = AsQuest;
		s.UniqueID = UniqueID;
		s.name = Params.ID;

		s.FracIndex = Frac;
		// InitialFracIndex defaults to Frac. Passing 200-299 as InitialFrac selects the second
		// side.
		s.InitialFracIndex = InitialFrac != -1 ? InitialFrac : Frac;
		// Frac 3 with the default InitialFrac becomes 103, and with InitialFrac 205 it becomes
		// 203. Faction values of 100 or more are kept as they are. Ships whose FracIndex differ by
		// more than 50 are enemies, so 103 fights a player of faction 3.
		if (ChangeTeam && !IsMe && Frac < 100)
			s.FracIndex = Frac + (s.InitialFracIndex >= 200 && s.InitialFracIndex < 300 ? 200 : 100);

		// A negative Params.Fraction keeps the FlagIndex the prefab already has.
		s.FlagIndex = Params.Fraction >= 0 ? Params.Fraction : s.FlagIndex;
		s.SetFlag(s.FlagIndex);
		s.SetHerb(Params.Herb);
		s.SetCaseColor(Params.CaseColor);
		s.SetDecor_Nose(Params.dcr_nose);
		s.SetDecor_Bort(Params.dcr_bort);
		s.SetDecor_Aura(Params.dcr_aura);
		s.SetDecor_Water(Params.dcr_watr);
		s.SetDecor_Patch(Params.dcr_ptch);

		s.DefenceCase = Params.Base_DefCase;
		s.DefenceTeam = Params.Base_DefTeam;
		s.DefenceParus = Params.Base_DefParu;
		s.ShootPrecission_z = Params.Base_Precission;
		s.ZalpCnt = Params.Base_Shoot_count;

		// The loop is bounded by both slot arrays. Slots beyond the params' list or beyond
		// ArtefactsLimit are cleared to null and kind 0.
		for (int i = 0; i < s.ArtefactOnBoard.Length && i < s.ArtefactTovar.Length; i++)
		{
			Tovar t = (i < Params.ArtefactOnBoard.Length && i < s.ArtefactsLimit) ? Params.ArtefactOnBoard[i] : null;
			s.ArtefactTovar[i] = t;
			s.ArtefactOnBoard[i] = t != null ? t._UnvrsalSysIndex : 0;
		}

		SetupShip(s, StartSpeed, loot);
		// Runs after SetupShip and resolves the goods entry for each slot kind, then resets the
		// artefact timers.
		s.ResetMyArtefacts();

		if (IsMe)
			MyShip = s;
		else if (s.UniqueID <= 0)
			s.UniqueID = Random.Range(1, 49999999);

		return s;
	}

	/// <summary>
	/// The prefab's own y is kept as the waterline height. Rot is a yaw in degrees.
	/// </summary>
	Ship SpounShip(int CaseIndex, float X, float Z, float Rot)
	{
		GameObject prefab = AllShipTypeList[CaseIndex];
		GameObject go = (GameObject)Instantiate(prefab, new Vector3(X, prefab.transform.position.y, Z), Quaternion.Euler(0f, Rot, 0f));
		Ship s = go.GetComponent<Ship>();

		// The ship's hull number is stored one-based: list index 0 becomes CaseIndex 1.
		s.CaseIndex = CaseIndex + 1;
		s.Ship_RotationCurr360 = Rot;
		s.Ship_RotationCurr = Rot * Mathf.Deg2Rad;
		s.MustBeRotation = s.PrevMustBeRotation = Rot;
		// Current, previous and smoothed network targets all start at the spawn pose, so neither
		// interpolation nor movement jumps on the first frame.
		s.PrevMustBeHere = s.MustBeHere = s.MustBeHereSmooth = go.transform.position;

		LastSpounedShip = s;
		return s;
	}

	// Прочность, скорость паруса, лут, метка и телеграфы нового корабля
	void SetupShip(Ship s, float StartSpeed, Loot loot)
	{
		// Every ship starts at full hull, sail and crew HP from its params.
		ShipParams p = s.ParamsLink;

		s.Max_HP_case = p.Base_MaxHP_Case;
		s.Max_HP_parus = p.Base_MaxHP_Paru;
		s.Max_HP_team = p.Base_MaxHP_Team;
		s.case_HP = p.Base_MaxHP_Case;
		s.parus_HP = p.Base_MaxHP_Paru;
		s.team_HP = p.Base_MaxHP_Team;

		// A loot argument overrides the params' own loot.
		s.LootLink = loot != null ? loot : p.ShipLoot;
		s.Ship_TargetSpeed = s.Ship_CurrentSpeed = StartSpeed;
		s.DEFEATED = false;

		if (!s.is_Me)
		{
			// A marker is created only when the prefab has none. Child 8 of the marker is a label,
			// which is found and hidden.
			if (s.MyMarker == null && Marker != null)
			{
				s.MyMarker = (GameObject)Instantiate(Marker);
				s.MyMarker.transform.SetParent(s.transform);
				s.MyMarker.transform.localPosition = Vector3.zero;
			}
			if (s.MyMarker != null)
			{
				s.MyMarkerLabel = s.MyMarker.transform.GetChild(8).GetComponent<UnityEngine.UI.Text>();
				s.MyMarkerLabel.gameObject.SetActive(false);
			}

			// телеграфы ИИ: дальность и ширина его орудий
			if (s.Telegraph_LEFT != null)
			{
				// Both sides get the same line: gun range scaled by AdvCnfg.DistanceEtalon, and
				// gun width.
				s.Telegraph_LEFT.SetParams_Line(p.Base_Range * AdvCnfg.DistanceEtalon, p.Base_Width);
				s.Telegraph_RIGHT.SetParams_Line(p.Base_Range * AdvCnfg.DistanceEtalon, p.Base_Width);
			}
		}

		s.SetAllayOrEnemyView();
		s.SailsRefresh();
		s.RefreshShipDamageView();
		// Rescans the scene so that the new ship enters ShipsArray and can be found by target
		// searches.
		Ship.RecalcShipList();
	}

	// Параметры своего корабля из его товара (Корабль): корпус, паруса, команда, броня
	static ShipParams ParamsOfOwnShip(int ShipIndex, int Frac)
	{
		ShipParams p = new ShipParams();
		p.MyArrayNumber = ShipIndex;
		p.CaseIndex = ShipIndex;
		// The faction is reduced modulo 100, which drops the +100/+200 side offset: 103 becomes 3.
		// A negative Frac stays -1.
		p.Fraction = Frac >= 0 ? Frac % 100 : -1;

		// Takes the first SHIP goods entry whose universal index matches. If there is none, or no
		// ConfigPanel, every field keeps the value a new ShipParams has.
		if (ConfigPanel.Singleton != null)
		{
			foreach (Tovar t in ConfigPanel.Singleton.TowarListLoad.Tovars)
			{
				if (t._Type == AWE_global.SlotType.SHIP && t._UnvrsalSysIndex == ShipIndex)
				{
					p.ID = t._ID;
					p.NameLang = t._ID;
					p.Base_MaxHP_Case = t._CaseHP;
					p.Base_MaxHP_Paru = t._ParuHP;
					p.Base_MaxHP_Team = t._TeamHP;
					p.Base_Speed = t._Speed;
					p.Base_Maneur = t._Maneur;
					p.Base_Parus_Open = t._ParusOpening;
					p.Base_DefCase = t._Def_case;
					p.Base_DefTeam = t._Def_team;
					p.Base_DefParu = t._Def_pars;
					p.Base_Abord_min = t._AbordDamage_min;
					p.Base_Abord_max = t._AbordDamage_max;
					p._PrecissionOnUs = t._PrecissionOnUs;
					break;
				}
			}
		}
		return p;
	}

	// Большой всплеск (щупальца, промах чудища)
	public void PutEpicWaterSplash(Vector3 pos, float size)
	{
		// Forced to y = 0 so the splash sits on the water surface.
		pos.y = 0f;
		GameObject fx = (GameObject)Instantiate(EpicWaterSplash, pos, H_math.ZeroAngle);
		fx.transform.localScale = Vector3.one * size;
		// Removed after 5 seconds.
		Destroy(fx, 5f);
	}

	// Пузыри и воронка тонущего
	public void PutSinkinFast(Vector3 pos)
	{
		pos.y = 0f;
		GameObject fx = (GameObject)Instantiate(SinkinFast, pos, H_math.ZeroAngle);
		Destroy(fx, 6f);
	}

	// Большой взрыв (форт, корабль)
	public void PutEpicBoom(Vector3 pos)
	{
		GameObject fx = (GameObject)Instantiate(EpicBoom, pos, H_math.ZeroAngle);
		Destroy(fx, 6f);
		// Adds a light of random size just above the blast, a random boom sound if any is set, and
		// a camera shake.
		H_light.PutLight(pos + Vector3.up * 0.3f, 3f, Random.Range(8f, 12f), H_light.colorBarrelExplosion);
		if (EpicBoomSound.Length > 0)
			H_Sound_Music.PlayClipAt(EpicBoomSound[Random.Range(0, EpicBoomSound.Length)], pos, 1f, 3f, 40f);
		H_camera.ShakeOnce(4f);
	}

	// Крик команды (ставят паруса)
	public void PutTeamScreem(Vector3 pos)
	{
		// No sound plays when the scream list is empty.
		if (TeamScreem.Length > 0)
			H_Sound_Music.PlayClipAt(TeamScreem[Random.Range(0, TeamScreem.Length)], pos, 0.8f, 1f, 11f);
	}

	// Плавающий лут: Type -1 пиастры, -2 золото, 0+ товар; Scatter - раскидать вокруг точки (обломки корабля)
	public void Put_PickUp(Vector3 pos, int Type, int Count, bool Scatter, Transform parent)
	{
		if (Scatter)
		{
			// Scatter moves the pickup up to 0.6 on x and z, so wreck loot spreads out.
			pos.x += Random.Range(-0.6f, 0.6f);
			pos.z += Random.Range(-0.6f, 0.6f);
		}

		GameObject prefab = PickUpTypeList[Type == -1 ? 0 : (Type == -2 ? 1 : 2)];
		GameObject go = (GameObject)Instantiate(prefab, pos, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
		if (parent != null)
			go.transform.SetParent(parent);

		PickUp pick = go.GetComponent<PickUp>();
		pick.Type = Type;
		pick.Count = Count;
		// Marks whether the pickup was made while a location was loading.
		pick.spawnedFromLocation = LocaLoad;
	}
}
