/*
 * Runs one ship at sea each frame. Update caps HP at zero and detects defeat. A sunk ship only
 * sinks. Otherwise the ship runs effects, then moves: network smoothing for other players' ships,
 * or local steering and movement. It then updates visuals, guns (player) or AI, volleys, and the
 * zoom scan. Firing is two-stage: CTRL_Shoot/ShootSide load a volley's count, hit chance and
 * target into the Zalp fields, then UpdateVolley releases one ball every 0.06 s through FireBall,
 * which decides hit or miss at launch. Damage goes through DamageShip to Defeat and UpdateSinking.
 * Target searches use the static ShipsArray, and ships whose FracIndex differ by at most 50 count
 * as allies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Корабль в море: ход и поворот, ИИ, перезарядка и залпы бортов, урон, потопление, артефакты, вид корабля
public partial class Ship : MonoBehaviour
{
	[System.NonSerialized]
	public NewEvent InitedFromHere;		// квест, который выставил этот корабль

	// радиус (квадрат расстояния) поиска врагов для боя
	public static float searchRadius { get { return isSearchAreaIncreased ? 1600f : 400f; } }

	/// <summary>
	/// Shared by every ship, but only the player's ship advances it, because Update calls
	/// UpdateWind only when is_Me is set.
	/// </summary>
	static float windAngle = 135f;		// откуда дует ветер, градусы
	static float windTarget = 135f;

	const float AI_AIM_TIME = 2.3f;		// ИИ прицеливается столько же, сколько игрок без умений
	/// <summary>
	/// This is a squared distance, about 42.4 units, passed to FindNearesShip.
	/// </summary>
	const float AI_VISION = 1800f;		// ИИ видит врага так же далеко, как игрок (NewControlling.EnemyInVISION): выставленные в 20-32 от игрока корабли идут к нему
	/// <summary>
	/// Compared with sinkin, which UpdateSinking raises by deltaTime.
	/// </summary>
	const float SINK_TIME = 7f;			// секунд тонет до удаления (игрок - до карты)

	/// <summary>
	/// Set only by SetShipView. The Boarding view stops the wave rocking and closes the boarding
	/// areas.
	/// </summary>
	ViewType currentView = ViewType.Default;
	/// <summary>
	/// The height at Start. Movement pins the ship to it, and sinking lowers the ship from it.
	/// </summary>
	float baseY;
	/// <summary>
	/// The telegraphs' rotations at Start; the player's gun turn is applied on top of them.
	/// </summary>
	Quaternion telegraphLeftRot = Quaternion.identity;
	Quaternion telegraphRightRot = Quaternion.identity;
	/// <summary>
	/// Cleared every frame while afloat, so the player's loss is handled once per sinking.
	/// </summary>
	bool deathHandled;
	float sinkFxTimer;
	/// <summary>
	/// Set to 1 by a hit and faded to 0 at 1.5 per second. hitKickAngle holds the direction of the
	/// hit for the rocking.
	/// </summary>
	float hitKick;
	float hitKickAngle;
	float fireTick;
	float poisonTick;
	float flameTick;
	int flameDamage;
	int zalpZoneLeft;
	int zalpZoneRight;
	/// <summary>
	/// Marker bars are refreshed every 0.25 seconds, not every frame.
	/// </summary>
	float markerTimer;

	/// <summary>
	/// During a location load, creatures with an empty Sys_config take the shared string from
	/// Location_Load. Awake runs before Start, so InitFromShipList can look it up.
	/// </summary>
	void Awake()
	{
		// чудища локаций: их строка из списка ShipsListEnemy (Location_Load)
		if (T_Core.LocaLoad && !IsTower && Sys_config == string.Empty)
			Sys_config = Location_Load.ReconfigCreatures;
	}

	void Start()
	{
		MyTransform = transform;
		shipRigid = GetComponent<Rigidbody>();
		baseY = transform.position.y;

		// A random wave phase and speed for each ship keep the ships from rocking in step.
		Waves = Random.Range(0f, H_math.PI2);
		WavesSpeedIndivid = Random.Range(0.8f, 1.25f);
		// Each ship takes the shared value and raises it by 37. UpdateAISteering uses it modulo 20
		// to vary the approach angle: 37 gives 17.
		mypositionAround = positionAround;
		positionAround += 37f;
		Num++;
		// The first AI artefact wait is 8..15 seconds, because the int Random.Range excludes 16.
		Artef_Wait = Random.Range(8, 16);

		if (Telegraph_LEFT != null) telegraphLeftRot = Telegraph_LEFT.transform.localRotation;
		if (Telegraph_RIGHT != null) telegraphRightRot = Telegraph_RIGHT.transform.localRotation;

		// Relies on child order: the first FxTexTrans is the heal effect and the second is the
		// reload effect.
		FxTexTrans[] fx = GetComponentsInChildren<FxTexTrans>(true);
		if (fx.Length > 0) MyHealer = fx[0];
		if (fx.Length > 1) MyReload = fx[1];
		if (MyHealer != null) MyHealerSFX = MyHealer.GetComponent<AudioSource>();

		// With no ParamsLink, the ship was not built by T_Core, which sets it before Start. The
		// pose is taken from the transform and the params from the ship list.
		if (ParamsLink == null)
		{
			PrevMustBeHere = MustBeHere = MustBeHereSmooth = transform.position;
			MustBeRotation = PrevMustBeRotation = Ship_RotationCurr360 = transform.rotation.eulerAngles.y;
			InitFromShipList();
		}

		// The player's ship also gets a wind arrow as a child.
		if (is_Me)
		{
			OnLanguageChanged();
			if (NewControlling.singletone.WindDirectionPrefab != null)
				windDirection = Instantiate(NewControlling.singletone.WindDirectionPrefab, transform);
		}

		RefreshShipDamageView();
		RefreshMarker();
		// Adds this ship to ShipsArray.
		RecalcShipList();
	}

	// корабль поставлен прямо из префаба (чудище, башня): параметры по Sys_config из ShipsListEnemy
	void InitFromShipList()
	{
		// Looks up the ShipsListEnemy entry with ID equal to Sys_config; when there is none, it
		// falls back to an empty ShipParams.
		ShipParams p = null;
		if (Sys_config != string.Empty && ShipListLoader.SingletoneEnemy != null)
			p = ShipListLoader.SingletoneEnemy.ShipParams.Find(x => x.ID == Sys_config);
		if (p == null)
			p = new ShipParams();
		ParamsLink = p;

		// HP, armour and guns come from the params only when the prefab has no positive hull
		// maximum, so prefab-set values are kept.
		if (Max_HP_case == null || Max_HP_case.Get() <= 0)
		{
			Max_HP_case = p.Base_MaxHP_Case;
			Max_HP_parus = p.Base_MaxHP_Paru;
			Max_HP_team = p.Base_MaxHP_Team;
			case_HP = p.Base_MaxHP_Case;
			parus_HP = p.Base_MaxHP_Paru;
			team_HP = p.Base_MaxHP_Team;
			DefenceCase = p.Base_DefCase;
			DefenceTeam = p.Base_DefTeam;
			DefenceParus = p.Base_DefParu;
			// Accuracy and shot count are overridden only by positive values.
			if (p.Base_Precission > 0) ShootPrecission_z = p.Base_Precission;
			if (p.Base_Shoot_count > 0) ZalpCnt = p.Base_Shoot_count;
		}
		if (LootLink == null)
			LootLink = p.ShipLoot;

		// Same marker creation as T_Core.SetupShip, for ships placed straight from a prefab.
		if (!is_Me && MyMarker == null && T_Core.MySelf != null && T_Core.MySelf.Marker != null)
		{
			MyMarker = (GameObject)Instantiate(T_Core.MySelf.Marker);
			MyMarker.transform.SetParent(transform);
			MyMarker.transform.localPosition = Vector3.zero;
			MyMarkerLabel = MyMarker.transform.GetChild(8).GetComponent<Text>();
			MyMarkerLabel.gameObject.SetActive(false);
		}
		SetAllayOrEnemyView();
	}

	/// <summary>
	/// Rebuilds the shared array without this ship or any null entries, so searches stop seeing it.
	/// </summary>
	void OnDestroy()
	{
		List<Ship> list = new List<Ship>();
		foreach (Ship s in ShipsArray)
			if (s != null && s != this)
				list.Add(s);
		ShipsArray = list.ToArray();
	}

	void Update()
	{
		// Preview ships run no simulation.
		if (is_Preview)
			return;
		// The player's ship freezes while the global map is shown.
		if (is_Me && NewGlobalMap.MapShowed)
			return;

		// A zero deltaTime, as when time is paused, skips the whole frame.
		float dt = Time.deltaTime;
		if (dt <= 0f)
			return;

		if (is_Me)
			UpdateWind(dt);

		// Keeps all three HP values at zero or above before the defeat check.
		if (case_HP.Get() < 0) case_HP.Set(0);
		if (parus_HP.Get() < 0) parus_HP.Set(0);
		if (team_HP.Get() < 0) team_HP.Set(0);

		if (!DEFEATED)
		{
			deathHandled = false;
			// The Max_HP_case guard means a ship with no hull maximum is never defeated here.
			if (case_HP.Get() <= 0 && Max_HP_case.Get() > 0)
				Defeat();
		}

		// While defeated with no hull, sinking replaces every other per-frame step.
		if (DEFEATED && case_HP.Get() <= 0)
		{
			UpdateSinking(dt);
			return;
		}

		UpdateEffects(dt);

		// Ships that belong to other players in a network room follow network data. Every other
		// ship, including towers and monsters, simulates locally.
		if (!is_Me && !is_AI && !IsTower && H_Network.InRoom)
			UpdateNetworkMove(dt);
		else
		{
			if (is_AI && !IsTower)
				UpdateAISteering();
			if (is_Me && lockOnTarget)
				LockOnTarget();
			UpdateMovement(dt);
		}

		UpdateVisual(dt);

		// Only the player's ship and AI ships choose shots. Volleys already loaded into the Zalp
		// fields are still released below for every ship.
		if (is_Me)
			UpdatePlayerGuns(dt);
		else if (is_AI)
			UpdateAI(dt);

		UpdateVolley(dt, true);
		UpdateVolley(dt, false);

		// Runs on each non-player ship and checks whether the player's spyglass is on it.
		if (!is_Me)
			UpdateZoomScan(dt);
	}

	#region Ветер

	// откуда дует ветер (градусы, как поворот корабля)
	public float GetWindDirection()
	{
		return windAngle;
	}

	// ветер медленно меняется; считает корабль игрока раз в кадр
	void UpdateWind(float dt)
	{
		// Every 20-60 seconds a new target up to ±60° from the current wind is chosen. The wind
		// turns toward it by the shortest way at no more than 1.5° per second, so a 60° change
		// takes 40 seconds.
		if (!isDisabledWindChanging)
		{
			WindFreq -= dt;
			if (WindFreq <= 0f)
			{
				WindFreq = Random.Range(20f, 60f);
				windTarget = windAngle + Random.Range(-60f, 60f);
			}
			windAngle += Mathf.Clamp(Mathf.DeltaAngle(windAngle, windTarget), -1.5f * dt, 1.5f * dt);
		}

		// Turned by +180 from the wind angle.
		if (windDirection != null)
			windDirection.transform.rotation = Quaternion.Euler(0f, windAngle + 180f, 0f);
	}

	// 1 - ветер в корму, 0 - в нос
	float WindFactor()
	{
		// k is 0 when the heading equals the wind angle and 1 when they are opposite. The result
		// is 1 - a + 1.8·a·k: with a = 0.25 it runs from 0.75 to 1.2, and in windy weather (a =
		// 0.35) from 0.65 to 1.28.
		float k = Mathf.Abs(Mathf.DeltaAngle(Ship_RotationCurr360, windAngle)) / 180f;
		float amplitude = WeatherController.WIND ? 0.35f : 0.25f;
		return 1f - amplitude + amplitude * 1.8f * k;
	}

	#endregion

	#region Ход

	/// <summary>
	/// Sets speed and heading each frame from params (the player's from ConfigPanel), wind, sail HP
	/// and effects, then moves the ship flat at baseY.
	/// </summary>
	void UpdateMovement(float dt)
	{
		ShipParams p = ParamsLink;
		float maxSpeed, maneur, opening;
		if (is_Me)
		{
			// The player's top speed is configured speed × GRUZOPODJOMmul (not below 0) × sail
			// effectiveness mapped to 0.2..1.
			maxSpeed = ConfigPanel.__Speed * Mathf.Max(0f, ConfigPanel.GRUZOPODJOMmul) * (0.2f + ConfigPanel.Efective_Parus * 0.8f);
			maneur = ConfigPanel.__Maneur;
			opening = ConfigPanel.__ParusOpening;
		}
		else
		{
			maxSpeed = p.Base_Speed;
			maneur = p.Base_Maneur;
			opening = p.Base_Parus_Open;
		}

		// паруса открываются / сворачиваются
		float targetSails = (DEFEATED || ESC_SURREND) && !is_Me ? 0f : Ship_TargetSpeed;
		// Sails change by 0.05 + 0.02·opening per second. Opening 5 gives 0.15 per second, so 0 to
		// 1 takes about 6.7 seconds.
		H_math.Fade(ref Ship_CurrentSpeed, targetSails, 0.05f + opening * 0.02f);

		float wind = WindFactor();
		if (is_Me)
			NewControlling.Player_Wind_Affect_keeper = wind;

		// Sail HP ratio. Even fully torn sails keep 23% of the speed.
		float sails = Max_HP_parus.Get() > 0 ? (float)parus_HP.Get() / Max_HP_parus.Get() : 1f;
		// Example: maxSpeed 20, full sail, wind 1 and whole sails give 2 units per second; torn
		// sails give 0.46.
		float v = maxSpeed * 0.1f * Ship_CurrentSpeed * wind * (0.23f + 0.77f * sails);
		// Freeze or an attached octopus stops the ship, and slow halves it. The speed artefact
		// then multiplies by 1.5, so slowed plus boosted gives 0.75, and frozen stays 0.
		if (debuf_P_freez || OctoOnMe != null) v = 0f;
		else if (debuf_P_slow) v *= 0.5f;
		if (Artef_speedUP > 0f) v *= 1.5f;
		if (IsTower) v = 0f;
		Speed = v;

		// поворот; чудище без игрока и ИИ (Dragon_AI) поворачивает себя само - его поворот остаётся
		if (!is_Me && !is_AI)
			Ship_RotationCurr360 = transform.rotation.eulerAngles.y;
		// Rudder input is clamped to ±1.
		float rudder = Mathf.Clamp(Ship_RotationChange, -1f, 1f);
		// Turn rate in degrees per second. Maneur 10 at full rudder and full sail gives 10 × 2.2 =
		// 22°/s; with sails furled it gives 6.6°/s.
		float turn = rudder * (maneur * 0.5f + 5f) * 2.2f * (0.3f + 0.7f * Mathf.Clamp01(Ship_CurrentSpeed));
		if (debuf_P_freez || IsTower) turn = 0f;
		// Set after the freeze check, so the whirlpool spins even a frozen ship at 120°/s.
		if (Artef_Rotor > 0f) turn = 120f;
		// The heading is wrapped to 0..360 and mirrored in radians for the other code.
		Ship_RotationCurr360 = Mathf.Repeat(Ship_RotationCurr360 + turn * dt, 360f);
		Ship_RotationCurr = Ship_RotationCurr360 * Mathf.Deg2Rad;
		transform.rotation = Quaternion.Euler(0f, Ship_RotationCurr360, 0f);

		// нос корабля смотрит по -z (левый борт - по +x, как в LockOnTarget)
		Vector3 forward = -transform.forward;
		forward.y = 0f;
		// A non-kinematic rigidbody is driven by velocity. A kinematic one is not moved here, and
		// a ship with no rigidbody moves its transform directly.
		if (shipRigid != null)
		{
			if (!shipRigid.isKinematic)
			{
				shipRigid.velocity = forward * v;
				shipRigid.angularVelocity = Vector3.zero;
			}
		}
		else
		{
			transform.position += forward * v * dt;
		}

		// The height is pinned to baseY. The network target fields are kept equal to the real
		// pose.
		Vector3 pos = transform.position;
		pos.y = baseY;
		transform.position = pos;
		PrevMustBeHere = MustBeHere = MustBeHereSmooth = pos;
		MustBeRotation = Ship_RotationCurr360;
	}

	// корабль другого игрока: к месту и повороту из сети
	void UpdateNetworkMove(float dt)
	{
		// SyncTime counts down from the last network update. The factor 1 - 2·SyncTime moves from
		// the previous point to the new one during the last 0.5 s: SyncTime 0.3 gives 0.4 of the
		// way.
		SyncTime = Mathf.Max(0f, SyncTime - dt);
		NetworkCoordSmooth = PrevMustBeHere + (MustBeHere - PrevMustBeHere) * Mathf.Clamp01(1f - SyncTime * 2f);
		// Exponential smoothing toward the interpolated point, at MOVEMENT_SMOOTH_SPEED per
		// second.
		MustBeHereSmooth += (NetworkCoordSmooth - MustBeHereSmooth) * Mathf.Clamp01(dt * MOVEMENT_SMOOTH_SPEED);
		MustBeHereSmooth.y = baseY;
		transform.position = MustBeHereSmooth;

		// LerpAngle takes the short way round. The result is stored back in PrevMustBeRotation, so
		// it keeps approaching the target over the frames.
		PrevMustBeRotation = Mathf.LerpAngle(PrevMustBeRotation, MustBeRotation, Mathf.Clamp01(dt * MOVEMENT_SMOOTH_SPEED));
		Ship_RotationCurr360 = Mathf.Repeat(PrevMustBeRotation, 360f);
		Ship_RotationCurr = Ship_RotationCurr360 * Mathf.Deg2Rad;
		transform.rotation = Quaternion.Euler(0f, Ship_RotationCurr360, 0f);

		H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, 0.3f);
		// Velocity is zeroed so physics does not fight the position being written.
		if (shipRigid != null && !shipRigid.isKinematic)
			shipRigid.velocity = Vector3.zero;
	}

	// качка на волнах, крен на повороте, толчок от попадания
	void UpdateVisual(float dt)
	{
		// There is no wave rocking in the Boarding view.
		if (MyNewVisualTransform != null && currentView != ViewType.Boarding)
		{
			Waves += dt * WavesSpeedIndivid;
			H_math.Fade(ref hitKick, 0f, 1.5f);

			// The hit direction relative to the heading: the sine part rolls the ship and the
			// cosine part pitches it. A kick of 1 fades out in about 0.67 seconds.
			float rel = Mathf.DeltaAngle(Ship_RotationCurr360, hitKickAngle) * Mathf.Deg2Rad;
			// Heels up to 4° against the rudder, scaled by the sail setting.
			float heel = -Mathf.Clamp(Ship_RotationChange, -1f, 1f) * Mathf.Clamp01(Ship_CurrentSpeed) * 4f;
			float roll = Mathf.Sin(Waves * 1.3f) * 1.5f + heel + Mathf.Sin(rel) * hitKick * 5f;
			float pitch = Mathf.Sin(Waves) * 1f + Mathf.Cos(rel) * hitKick * 3f;
			MyNewVisualTransform.localRotation = Quaternion.Euler(pitch, 0f, roll);
		}

		if (Officers1 != null)
			Officers1.PercentHP = Max_HP_team.Get() > 0 ? (float)team_HP.Get() / Max_HP_team.Get() : 1f;

		// к кораблю можно пристать на абордаж, когда паруса разбиты или он сдался
		if (BoardingArea1 != null && BoardingArea2 != null)
		{
			// Boarding opens when the sails fall below 15%, or when a non-player ship surrenders.
			// It stays closed for defeated ships, ships already boarded, towers, FracIndex 500 or
			// more, and the Boarding view.
			bool open = !DEFEATED && UnderAbordage == null && !BoardedOnce && !isDisabledAbordage
				&& !IsTower && FracIndex < 500 && currentView != ViewType.Boarding
				&& (parus_HP.Get() < Max_HP_parus.Get() * 0.15f || (ESC_SURREND && !is_Me));
			// SetActive is called only on a change.
			if (BoardingArea1.activeSelf != open) BoardingArea1.SetActive(open);
			if (BoardingArea2.activeSelf != open) BoardingArea2.SetActive(open);
		}

		markerTimer -= dt;
		if (markerTimer <= 0f)
		{
			markerTimer = 0.25f;
			RefreshMarker();
		}
	}

	#endregion

	#region ИИ

	// держать врага на траверзе своего борта: далеко - сближаться, близко - отходить
	void UpdateAISteering()
	{
		// Uses the result of the last FindNearesShip. UpdateAI rescans every 0.5 s, but after this
		// call in Update.
		Ship target = NearestEnemyShip;
		if (target == null || target.DEFEATED || DEFEATED || ESC_SURREND || Telegraph_LEFT == null)
		{
			H_math.Fade(ref Ship_RotationChange, 0f, 2f);
			return;
		}

		// GetAngle2D(self, target) points from the target to this ship. Because the bow faces -z,
		// a heading equal to this angle points the bow at the target.
		float toTarget = H_math.GetAngle2D(transform.position.x, transform.position.z, target.transform.position.x, target.transform.position.z) * Mathf.Rad2Deg;
		float rel = Mathf.DeltaAngle(Ship_RotationCurr360, toTarget);
		// The sign of rel chooses which way to turn off the bow-on line.
		float side = rel >= 0f ? 1f : -1f;
		// The search stores a squared distance, so its root is taken here.
		float dist = (float)System.Math.Sqrt(NearestEnemyShip_dst);
		float range = Telegraph_LEFT.Radius;

		float beam = 90f;
		// The default is 90°, target abeam. Beyond 85% of gun range the ship closes at 45° +
		// (mypositionAround mod 20): with 17 that is 62°. Inside 35% it opens to 125°.
		if (dist > range * 0.85f) beam = 45f + (mypositionAround % 20f);
		else if (dist < range * 0.35f) beam = 125f;

		float desired = toTarget - side * beam;
		float diff = Mathf.DeltaAngle(Ship_RotationCurr360, desired);
		// The rudder target is the error divided by 25, clamped, and is approached at 2 per
		// second: any error of 25° or more gives full rudder.
		H_math.Fade(ref Ship_RotationChange, Mathf.Clamp(diff / 25f, -1f, 1f), 2f);
	}

	/// <summary>
	/// AI each frame: rescan for enemies, surrender check, reload, one AISide pass per board, then
	/// random artefact use.
	/// </summary>
	void UpdateAI(float dt)
	{
		AutoScanTimer -= dt;
		if (AutoScanTimer <= 0f)
		{
			AutoScanTimer = 0.5f;
			// Alive, targetable enemies within AI_VISION.
			FindNearesShip(true, AI_VISION, true, true);
		}

		// сдаётся, когда разбиты и корпус, и команда
		if (!ESC_SURREND && !IsTower && FracIndex < 500 && Max_HP_case.Get() > 0
			&& case_HP.Get() <= Max_HP_case.Get() * AI_surrender_value && team_HP.Get() <= Max_HP_team.Get() * AI_surrender_value_team)
		{
			// A surrender stays set; nothing in this method clears it.
			ESC_SURREND = true;
		}

		// A reload of 10 seconds is used when Base_Reload is not positive. Poison makes it 1.5
		// times longer, and the reload artefact doubles the fill rate. Counters are capped at 100.
		float reloadTime = (ParamsLink.Base_Reload > 0 ? ParamsLink.Base_Reload : 10f) * (debuf_C_reload ? 1.5f : 1f);
		float reloadMul = Artef_Reload > 0f ? 2f : 1f;
		AUTO_reload_left = Mathf.Min(AUTO_reload_left + dt * reloadMul, 100f);
		AUTO_reload_right = Mathf.Min(AUTO_reload_right + dt * reloadMul, 100f);
		telegrCulldownL -= dt;
		telegrCulldownR -= dt;

		Ship target = NearestEnemyShip;
		// When firing is not allowed, AISide gets a null target, which hides the telegraph and
		// resets the warning.
		bool canFire = target != null && !target.DEFEATED && !DEFEATED && !ESC_SURREND && !isDisabledEnemyFiring
			&& team_HP.Get() > 0 && UnderAbordage == null && Telegraph_LEFT != null;

		AISide(true, canFire ? target : null, reloadTime, dt);
		AISide(false, canFire ? target : null, reloadTime, dt);

		// артефакты ИИ - по врагу в зоне боя
		if (canFire && NearestEnemyShip_dst <= searchRadius)
		{
			// The artefact timer runs only while the enemy is inside searchRadius (squared: 20
			// units, or 40 when the area is increased).
			ArtefUseTimer += dt;
			if (ArtefUseTimer > Artef_Wait)
			{
				ArtefUseTimer = 0f;
				Artef_Wait = Random.Range(10, 20);
				// Random slot 0..3, since the int Random.Range excludes 4. An empty slot just
				// waits for the next roll.
				int slot = Random.Range(0, 4);
				if (ArtefactTovar[slot] != null)
				{
					// A short rescan at squared radius 2.5 (about 1.6 units) finds a close ship
					// for the flamethrower. The normal scan then runs again so NearestEnemyShip is
					// the vision target once more.
					FindNearesShip(true, 2.5f, true, true);
					Ship near = NearestEnemyShip;
					FindNearesShip(true, AI_VISION, true, true);
					// Power 1 is scaled by the artefact's magic power inside RunArtefact for AI
					// ships.
					RunArtefact(slot, 1f, target, target, near, true, false);
				}
			}
		}
	}

	// один борт ИИ: враг в секторе и пушки заряжены - 2 секунды телеграф виден (предупреждение), затем залп
	void AISide(bool left, Ship target, float reloadTime, float dt)
	{
		// One board of the AI: aim build-up, a 2-second visible warning, then the shot.
		Telegraph tel = left ? Telegraph_LEFT : Telegraph_RIGHT;
		if (tel == null)
			return;

		int zone = 0;
		bool inSector = target != null && InSector(tel, target, out zone);
		bool ready = (left ? AUTO_reload_left : AUTO_reload_right) >= reloadTime;

		// Aim time builds while the target is in the sector, up to AI_AIM_TIME, and fades
		// otherwise.
		if (inSector)
		{
			if (left) PrecissionTime_LEFT = Mathf.Min(PrecissionTime_LEFT + GetPrecissionDelta(zone), AI_AIM_TIME);
			else PrecissionTime_RIGHT = Mathf.Min(PrecissionTime_RIGHT + GetPrecissionDelta(zone), AI_AIM_TIME);
		}
		else if (left) FadePrecissionTime(ref PrecissionTime_LEFT, zone);
		else FadePrecissionTime(ref PrecissionTime_RIGHT, zone);

		// Out of sector or not reloaded: the warning resets and the telegraph hides, so the next
		// attempt again waits the full 2 seconds.
		if (!inSector || !ready)
		{
			if (left) AlarmSygnal_L_2sec = 0f; else AlarmSygnal_R_2sec = 0f;
			tel.SetVisible(false);
			return;
		}

		float alarm = left ? AlarmSygnal_L_2sec : AlarmSygnal_R_2sec;
		// The first ready frame starts the 2-second countdown and shows the telegraph. The shot
		// comes on the frame the countdown reaches 0.
		if (alarm <= 0f)
		{
			alarm = 2f;
			tel.SetVisible(true);
		}
		else
		{
			alarm -= dt;
			if (alarm <= 0f)
			{
				alarm = 0f;
				if (left) TargetLeft = target.gameObject; else TargetRight = target.gameObject;

				// Accuracy runs from 0.3 to 1: 1.15 of 2.3 seconds aimed gives 0.3 + 0.7 × 0.5 =
				// 0.65.
				float prec = 0.3f + 0.7f * Mathf.Min(1f, (left ? PrecissionTime_LEFT : PrecissionTime_RIGHT) / AI_AIM_TIME);
				Tovar ammo = ChooseAIAmmo(target, zone);
				// Reload and aim reset only if at least one ball was loaded. Otherwise the warning
				// restarts on the next frame.
				if (ammo != null && CTRL_Shoot(ammo, left, !left, prec, false) > 0)
				{
					if (left) { AUTO_reload_left = 0f; PrecissionTime_LEFT = 0f; telegrCulldownL = reloadTime; }
					else { AUTO_reload_right = 0f; PrecissionTime_RIGHT = 0f; telegrCulldownR = reloadTime; }
				}
				tel.SetVisible(false);
			}
		}
		if (left) AlarmSygnal_L_2sec = alarm; else AlarmSygnal_R_2sec = alarm;
	}

	// ядра ИИ: обычно по корпусу, по целым парусам иногда книппелями, вблизи иногда картечью по команде
	Tovar ChooseAIAmmo(Ship target, int zone)
	{
		ShipParams p = ParamsLink;
		Tovar ammo = p.Amunition_case;
		AI_Amunition = 0;
		// One roll decides. Below 0.3, with the target's sails above 40%, it fires chain.
		// Otherwise, in the near zone and below 0.7, it fires crew shot, so r = 0.5 at zone 0
		// gives crew shot. Everything else is hull shot.
		float r = Random.value;
		if (p.Amunition_paru != null && target.parus_HP.Get() > target.Max_HP_parus.Get() * 0.4f && r < 0.3f)
		{
			ammo = p.Amunition_paru;
			AI_Amunition = 1;
		}
		else if (p.Amunition_team != null && zone == 0 && r < 0.7f)
		{
			ammo = p.Amunition_team;
			AI_Amunition = 2;
		}
		// A missing hull shot falls back to sail ammo, then crew ammo, then the free pirate ammo.
		if (ammo == null) ammo = p.Amunition_paru != null ? p.Amunition_paru : p.Amunition_team;
		if (ammo == null) ammo = TowarListLoad.Free_ammo_pirates;

		AI_AmunitionDmg = ammo;
		AI_AmunitionDst = ammo != null ? ammo._distance : 0;
		return ammo;
	}

	// цель в прямоугольнике линейного телеграфа (как Telegraph.Update); зона 0-2 - ближняя, средняя, дальняя
	static bool InSector(Telegraph tel, Ship target, out int zone)
	{
		// Works in the flat plane: along is the distance down the telegraph line, across is the
		// side offset from it.
		Vector3 d = target.transform.position - tel.transform.position;
		d.y = 0f;
		Vector3 f = tel.transform.forward;
		f.y = 0f;
		f.Normalize();
		Vector3 r = new Vector3(f.z, 0f, -f.x);
		float along = Vector3.Dot(d, f);
		float across = Mathf.Abs(Vector3.Dot(d, r));

		// Thirds of the radius: Radius 12 and along 5 gives zone 1. The zone is computed even when
		// the target is outside.
		zone = along < tel.Radius * 0.333f ? 0 : (along < tel.Radius * 0.667f ? 1 : 2);
		// In the sector means ahead of the telegraph, short of its radius, and within half its
		// width plus 0.3.
		return along > 0f && along < tel.Radius && across < tel.WideGrad * 0.5f + 0.3f;
	}

	#endregion

	#region Пушки игрока

	// перезарядка, видимость телеграфов, прицеливание (точность растёт, пока цель в телеграфе)
	void UpdatePlayerGuns(float dt)
	{
		float reloadMul = Artef_Reload > 0f ? 2f : 1f;
		AUTO_reload_left = Mathf.Min(AUTO_reload_left + dt * reloadMul, 100f);
		AUTO_reload_right = Mathf.Min(AUTO_reload_right + dt * reloadMul, 100f);

		// Artefact cooldowns are counted in tenths of a second and drop by 10 per second.
		for (int i = 0; i < ConfigPanel.ArtefactACTIVATION.Length; i++)
		{
			if (ConfigPanel.ArtefactACTIVATION[i] > 0f)
			{
				// перезарядка артефакта в десятых долях секунды (_ArtefCulldown)
				ConfigPanel.ArtefactACTIVATION[i] -= dt * 10f;
				// At zero, artefact buttons are re-checked for enabling.
				if (ConfigPanel.ArtefactACTIVATION[i] <= 0f)
				{
					ConfigPanel.ArtefactACTIVATION[i] = 0f;
					NewControlling.singletone.CheckArtefactEnabing();
				}
				// The label shows whole seconds rounded up: 45 shows 5. It is cleared once the
				// cooldown reaches zero.
				if (i < NewControlling.singletone.Artefact_reload_culldown.Length)
					NewControlling.singletone.Artefact_reload_culldown[i].text = ConfigPanel.ArtefactACTIVATION[i] > 0f ? Mathf.CeilToInt(ConfigPanel.ArtefactACTIVATION[i] * 0.1f).ToString() : string.Empty;
			}
		}

		// A ship with no telegraphs cannot aim.
		if (Telegraph_LEFT == null)
			return;

		// поворот пушек (NewControlling.ShootRotationL/R)
		Telegraph_LEFT.transform.localRotation = telegraphLeftRot * Quaternion.Euler(0f, NewControlling.ShootRotationL, 0f);
		// The right board uses the negated turn value.
		Telegraph_RIGHT.transform.localRotation = telegraphRightRot * Quaternion.Euler(0f, -NewControlling.ShootRotationR, 0f);

		// The reload time grows as the hull is wrecked: 8 seconds at 50% hull effectiveness gives
		// 8 / 0.55 ≈ 14.5 s, and at 0 it is 80 s.
		float reloadTime = ConfigPanel.__ReloadSpeed / (0.1f + (ConfigPanel.Efective_Case * 0.9f));
		bool canAim = NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null && UnderAbordage == null
			&& !Explore.AbordageMode && currentView != ViewType.Boarding;

		// A telegraph shows only when aiming is allowed, that board has reloaded, and its previous
		// volley has fully fired.
		Telegraph_LEFT.SetVisible(canAim && AUTO_reload_left > reloadTime && ZalpLeft <= 0);
		Telegraph_RIGHT.SetVisible(canAim && AUTO_reload_right > reloadTime && ZalpRight <= 0);

		AimSide(true);
		AimSide(false);

		// Autoshoot (настройки): залп сам, как только прицел по цели в телеграфе сведён
		float fullAim = Mathf.Max(0.1f, NewControlling.PrecissionShootTime);
		// With autoshoot on, any visible board fully aimed triggers the manual shot. The full-aim
		// time is floored at 0.1 s.
		if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.autoshoot
			&& ((Telegraph_LEFT.GetVisiblity && PrecissionTime_LEFT >= fullAim) || (Telegraph_RIGHT.GetVisiblity && PrecissionTime_RIGHT >= fullAim)))
			NewControlling.singletone.Manual_Shoot();
	}

	/// <summary>
	/// The player's aim on one board: the telegraph's first target builds aim time by zone, and the
	/// fraction of full aim is shown on that target.
	/// </summary>
	void AimSide(bool left)
	{
		Telegraph tel = left ? Telegraph_LEFT : Telegraph_RIGHT;
		Ship target = tel.GetVisiblity ? tel.MyTargets[0] : null;
		float aimTime = Mathf.Max(0.1f, NewControlling.PrecissionShootTime);

		if (left)
		{
			// When the target changes, the old target's aim display is reset to zero.
			if (lastLeftTarget != null && lastLeftTarget != target)
				SetPrecisionOnLastTarget(ref lastLeftTarget, 0f);

			if (target != null)
			{
				myLastTargetZoneLeft = tel.MyTargZone[0];
				PrecissionTime_LEFT = Mathf.Min(PrecissionTime_LEFT + GetPrecissionDelta(myLastTargetZoneLeft), aimTime);
				lastLeftTarget = target;
				TargetLeft = target.gameObject;
				SetPrecisionOnLastTarget(ref lastLeftTarget, PrecissionTime_LEFT / aimTime);
			}
			else
			{
				// Without a target, aim fades using the zone of the last target.
				FadePrecissionTime(ref PrecissionTime_LEFT, myLastTargetZoneLeft);
			}
		}
		else
		{
			if (lastRightTarget != null && lastRightTarget != target)
				SetPrecisionOnLastTarget(ref lastRightTarget, 0f);

			if (target != null)
			{
				myLastTargetZoneRight = tel.MyTargZone[0];
				PrecissionTime_RIGHT = Mathf.Min(PrecissionTime_RIGHT + GetPrecissionDelta(myLastTargetZoneRight), aimTime);
				lastRightTarget = target;
				TargetRight = target.gameObject;
				SetPrecisionOnLastTarget(ref lastRightTarget, PrecissionTime_RIGHT / aimTime);
			}
			else
			{
				FadePrecissionTime(ref PrecissionTime_RIGHT, myLastTargetZoneRight);
			}
		}
	}

	#endregion

	#region Залп

	// Залп бортом (бортами) по цели телеграфа (у ИИ - TargetLeft/Right): ядра выбранного снаряда, точность 0.3-1.
	// NetPrecission/NetZalp - повтор чужого залпа из сети (шанс попадания в % и число ядер). Возвращает число ядер
	public int CTRL_Shoot(Tovar CanonTovar, bool Left, bool Right, float Precission, bool Manual, float NetPrecission = -1f, int NetZalp = -1)
	{
		// Returns the total balls loaded on both boards; nothing is loaded when there is no ammo
		// or the ship is defeated.
		if (CanonTovar == null || DEFEATED)
			return 0;

		int fired = 0;
		if (Left) fired += ShootSide(true, CanonTovar, Precission, Manual, NetPrecission, NetZalp);
		if (Right) fired += ShootSide(false, CanonTovar, Precission, Manual, NetPrecission, NetZalp);

		// Only the player's own manual shots update the panel and send the shoot event.
		if (fired > 0 && is_Me && Manual)
		{
			NewControlling.NoShootsYet = false;
			NewControlling.singletone.UpdatemainPanel();
			InGameEventManager.SendEvent(InGameEvents.OnPlayerShoot, fired);
		}
		return fired;
	}

	int ShootSide(bool left, Tovar ammo, float Precission, bool Manual, float NetPrecission, int NetZalp)
	{
		Telegraph tel = left ? Telegraph_LEFT : Telegraph_RIGHT;
		Ship target;
		int zone = 0;
		// AI ships fire at the targets AISide stored and recompute the zone. The player fires at
		// the telegraph's first target.
		if (is_AI)
		{
			GameObject go = left ? TargetLeft : TargetRight;
			target = go != null ? go.GetComponent<Ship>() : null;
			if (target != null && tel != null) InSector(tel, target, out zone);
		}
		else
		{
			target = tel.MyTargets[0];
			zone = tel.MyTargZone[0];
		}
		if (target == null || target.DEFEATED)
			return 0;

		int count;
		float chance;
		// A network replay uses the count and chance it was given; no ammo is spent.
		if (NetZalp >= 0)
		{
			count = NetZalp;
			chance = NetPrecission;
		}
		else
		{
			// At least one ball. The player's manual shot is capped by stock and deducted from it:
			// 12 guns with 5 balls in stock fire 5 and leave 0.
			count = is_Me ? ConfigPanel.__CanonsShootCount : ZalpCnt;
			if (count < 1) count = 1;

			if (is_Me && Manual)
			{
				int have = SavesManager.Profile.GetTowarCountUNIVERSAL(ammo._SysIndex);
				if (have <= 0)
					return 0;
				count = Mathf.Min(count, have);
				SavesManager.Profile.DecTowarUNIVERSAL(ammo._SysIndex, count);
			}

			// шанс попадания ядра, %: меткость * прицеливание * погода, слепота, "меткость по нам" цели
			chance = ShootPrecission_z * Precission * WeatherController.WEA_PrecissinOffset;
			// Chance in percent. Accuracy 80 × aim 0.65 × weather 1 gives 52; blindness halves it
			// to 26; a target with 50% accuracy-on-us brings it to 13. Values of 0 or less for the
			// target are ignored.
			if (BlindTimer > 0f) chance *= 0.5f;
			int onUs = target.is_Me ? ConfigPanel.__PrecissionOnUs : target.ParamsLink._PrecissionOnUs;
			if (onUs > 0) chance *= onUs / 100f;
		}

		if (left)
		{
			ZalpLeft = count;
			ZalpLeftMAX = count;
			ZalpLeft_CANON_TOVAR = ammo;
			ZalpLeft_Precission = chance;
			TargetLeft = target.gameObject;
			zalpZoneLeft = zone;
			// The gap timer is set to 0 so the first ball leaves on the next UpdateVolley.
			ReloadBetweenSame_Left = 0f;
		}
		else
		{
			ZalpRight = count;
			ZalpRightMAX = count;
			ZalpRight_CANON_TOVAR = ammo;
			ZalpRight_Precission = chance;
			TargetRight = target.gameObject;
			zalpZoneRight = zone;
			ReloadBetweenSame_Right = 0f;
		}

		if (is_Me && Manual)
		{
			SavesManager.Statictics.canonballsShoot += count;
			if (ammo._damage_TYPE == 1) SavesManager.Statictics.SNAKE_pois_canonb += count;
			if (ammo._damage_parus > ammo._damage_case) SavesManager.Statictics.SPIDER_knipp_canonb += count;
			// A far-zone shot counts once per volley, not per ball.
			if (zone == 2) SavesManager.Statictics.HAWK_far_shoot += 1;

			// The RPC carries the computed chance and count, matching the NetPrecission and
			// NetZalp parameters of CTRL_Shoot.
			if (left) H_Network.ShootRPC_call_Left(UniqueID, target.UniqueID, ammo._SysIndex, zone, chance, count);
			else H_Network.ShootRPC_call_Right(UniqueID, target.UniqueID, ammo._SysIndex, zone, chance, count);
		}
		return count;
	}

	// ядра залпа вылетают одно за другим
	void UpdateVolley(float dt, bool left)
	{
		if (left)
		{
			if (ZalpLeft <= 0) return;
			ReloadBetweenSame_Left -= dt;
			if (ReloadBetweenSame_Left > 0f) return;
			// Balls leave 0.06 seconds apart, so a 10-ball volley takes about 0.54 seconds after
			// the first ball.
			ReloadBetweenSame_Left = 0.06f;
			ZalpLeft--;
		}
		else
		{
			if (ZalpRight <= 0) return;
			ReloadBetweenSame_Right -= dt;
			if (ReloadBetweenSame_Right > 0f) return;
			ReloadBetweenSame_Right = 0.06f;
			ZalpRight--;
		}
		FireBall(left);
	}

	/// <summary>
	/// Launches one ball of a board's loaded volley with sound, flash and light, and decides hit or
	/// miss now.
	/// </summary>
	void FireBall(bool left)
	{
		GameObject targetGO = left ? TargetLeft : TargetRight;
		Ship target = targetGO != null ? targetGO.GetComponent<Ship>() : null;
		Tovar ammo = left ? ZalpLeft_CANON_TOVAR : ZalpRight_CANON_TOVAR;
		float chance = left ? ZalpLeft_Precission : ZalpRight_Precission;

		Vector3 side = SideDirection(left);
		Vector3 pos = MuzzlePoint(side);

		H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, T_Core.MySelf.Shooting.Length)], pos, 1f, 1.5f, 15f);
		if (Shoot != null)
			Instantiate(Shoot, pos, Quaternion.LookRotation(side));
		H_light.PutLight(pos, 0.5f, Random.Range(9, 14), H_light.colorCanonFire);
		if (is_Me)
			H_camera.ShakeRegular(1f);

		// The chain-shot prefab is used when sail damage beats hull damage. The ship's own
		// CanonBall_pref is used only when the shared list is empty.
		GameObject prefab = CanonBall_pref;
		GameObject[] snar = T_Core.MySelf.AllSnarTypeList;
		if (snar.Length > 0)
			prefab = snar[(ammo._damage_parus > ammo._damage_case && snar.Length > 1) ? 1 : 0];

		CanonBall cb = ((GameObject)Instantiate(prefab, pos, H_math.ZeroAngle)).GetComponent<CanonBall>();
		cb.Owner = this;
		cb.CanonTovar = ammo;

		// The hit is rolled at launch: chance 52 hits on about 52% of balls.
		bool hit = target != null && !target.DEFEATED && Random.Range(0f, 100f) < chance;
		if (hit)
		{
			// A hit flies to a random child of the target's MyShootTargets, or to the ship itself
			// when there are none.
			Transform points = target.MyShootTargets;
			cb.FlyTo = points != null && points.childCount > 0 ? points.GetChild(Random.Range(0, points.childCount)) : target.transform;
			cb.FlyToMiss = cb.FlyTo.position;
			cb.target = target.gameObject;
			cb.targetAsShip = target;
			cb.ToWater = false;
		}
		else
		{
			// A miss lands within ±0.9 of the target at water height. With no target it lands 3
			// units out from the board.
			Vector3 miss = target != null ? target.transform.position : pos + side * 3f;
			miss.x += Random.Range(-0.9f, 0.9f);
			miss.z += Random.Range(-0.9f, 0.9f);
			miss.y = -0.07f;
			cb.FlyToMiss = miss;
			cb.FlyTo = target != null ? target.transform : null;
			cb.ToWater = true;
			if (is_Me)
				SavesManager.Statictics.canonballsMiss += 1;
		}

		// Destroyed balls are pruned from the board list before the new one is added.
		List<CanonBall> balls = left ? canonBallsLeft : canonBallsRight;
		balls.RemoveAll(b => b == null);
		balls.Add(cb);
	}

	// наружу от борта: по телеграфу борта, без него - поперёк корабля
	Vector3 SideDirection(bool left)
	{
		Telegraph tel = left ? Telegraph_LEFT : Telegraph_RIGHT;
		// Without a telegraph, the ship's own right or left axis is used.
		Vector3 d = tel != null ? tel.transform.forward : (left ? transform.right : -transform.right);
		d.y = 0f;
		return d.normalized;
	}

	// пушечный порт на этом борту
	Vector3 MuzzlePoint(Vector3 side)
	{
		if (MyShootPoints == null || MyShootPoints.childCount == 0)
			return transform.position;

		List<Transform> onSide = new List<Transform>();
		for (int i = 0; i < MyShootPoints.childCount; i++)
		{
			Transform t = MyShootPoints.GetChild(i);
			// Ports on this board are those in front of the ship's centre along the board
			// direction. If none match, any port is used; with no ports at all, the ship's centre
			// is used.
			if (Vector3.Dot(t.position - transform.position, side) > 0f)
				onSide.Add(t);
		}
		if (onSide.Count == 0)
			return MyShootPoints.GetChild(Random.Range(0, MyShootPoints.childCount)).position;
		return onSide[Random.Range(0, onSide.Count)].position;
	}

	#endregion

	#region Урон и гибель

	// Урон корпусу (type), парусам и команде за вычетом брони; inflicted - нанёс игрок.
	// isCrit - сильное попадание: "-N" над кораблём и может начаться пожар
	public void DamageShip(int type, int DamagePars, int DamegeTeam, float TargRot, bool isCrit, bool inflicted = false)
	{
		// Defeat reads lastHitedBy to credit kills to the player.
		if (inflicted && T_Core.MyShip != null && this != T_Core.MyShip)
			lastHitedBy = T_Core.MyShip;

		int dc = GetDmgCaseWithDefence(type);
		int dp = GetDmgParusWithDefence(DamagePars);
		int dt = GetDmgTeamWithDefence(DamegeTeam);

		// The shield quarters damage in integer maths: 10 becomes 2. Weak spots found by the
		// spyglass then add a quarter of the hull damage on the player's hits: 8 becomes 10.
		if (Artef_Shld > 0f)
		{
			dc /= 4;
			dp /= 4;
			dt /= 4;
		}
		if (inflicted && Spoted_weak_areas)
			dc += dc / 4;

		// Lock flags zero the matching damage for the player or for enemies.
		if (is_Me && isLockedMyShipHP)
			dc = dp = dt = 0;
		if (!is_Me)
		{
			if (isLockedEnemyShipCaseHP) dc = 0;
			if (isLockedEnemyShipParusHP) dp = 0;
		}

		// A ship already sunk takes no further HP change.
		if (!(DEFEATED && case_HP.Get() <= 0))
		{
			case_HP.Set(Mathf.Max(0, case_HP.Get() - dc));
			parus_HP.Set(Mathf.Max(0, parus_HP.Get() - dp));
			team_HP.Set(Mathf.Max(0, team_HP.Get() - dt));
		}

		// Any damage starts the hit rocking from the direction TargRot.
		if (dc > 0 || dp > 0 || dt > 0)
		{
			hitKick = 1f;
			hitKickAngle = TargRot;
		}

		if (isCrit && dc > 0)
		{
			GameObject damageText = Instantiate(T_Core.MySelf.HPDamage, transform.position + Vector3.up * 0.5f, H_math.ZeroAngle);
			damageText.GetComponent<TextMesh>().text = (-dc).ToString();

			// A hull crit on an ordinary ship starts a fire on 25 of 100 rolls, but not while the
			// map is shown.
			if (!IsTower && FracIndex < 500 && !NewGlobalMap.MapShowed && Random.Range(0, 100) < 25)
			{
				FireOnShip = true;
				UnfireAuto = 0f;
			}
		}

		RefreshShipDamageView();
		RefreshMarker();

		// Defeat triggers immediately here rather than waiting for the next Update.
		if (!DEFEATED && case_HP.Get() <= 0 && Max_HP_case.Get() > 0)
			Defeat();
	}

	// корпус разбит: корабль тонет (башня рушится), враг засчитывается, выпадает лут
	void Defeat()
	{
		// Stops sailing, any volley still in flight and the fire. The sinking timers start from
		// zero.
		DEFEATED = true;
		sinkin = 0f;
		sinkFxTimer = 0f;
		Ship_TargetSpeed = 0f;
		ZalpLeft = ZalpRight = 0;
		FireOnShip = false;

		if (Telegraph_LEFT != null) Telegraph_LEFT.SetVisible(false);
		if (Telegraph_RIGHT != null) Telegraph_RIGHT.SetVisible(false);
		ChangeMyAimState(false);
		if (MyMarker != null) MyMarker.SetActive(false);
		if (BoardingArea1 != null) BoardingArea1.SetActive(false);
		if (BoardingArea2 != null) BoardingArea2.SetActive(false);

		// A tower explodes and swaps in its ruined mesh; any other ship splashes and sinks through
		// Buoyancy.
		if (IsTower)
		{
			T_Core.MySelf.PutEpicBoom(transform.position);
			if (DestructibleHolder != null && Damaged_Tower != null)
				DestructibleHolder.GetComponent<MeshFilter>().mesh = Damaged_Tower;
		}
		else
		{
			T_Core.MySelf.PutEpicWaterSplash(transform.position, 1f);
			Buoyancy buoyancy = GetComponent<Buoyancy>();
			if (buoyancy != null)
				buoyancy.Sink(true);
		}

		if (!is_Me)
		{
			WasDestroyed = true;
			// Towers and FracIndex 500+ kills are counted only when the player landed the last
			// hit.
			if (lastHitedBy != null && lastHitedBy == T_Core.MyShip)
			{
				if (IsTower) SavesManager.Statictics.towersDestroyed += 1;
				else if (FracIndex >= 500) SavesManager.Statictics.monstersKilled += 1;
			}
			CountItQuest(true, true, false);
			DropLoot();
		}
	}

	// обломки с грузом: лут корабля плавает вокруг места гибели
	void DropLoot()
	{
		// Loot drops once. Entries below -2 are skipped.
		if (AlreadyLooted || LootLink == null)
			return;
		AlreadyLooted = true;

		for (int i = 0; i < LootLink.TowarIndex.Length; i++)
		{
			// A chance of 30 drops on 30 of the 100 values 0..99.
			if (LootLink.TowarIndex[i] < -2 || Random.Range(0, 100) >= LootLink.TowarChance[i])
				continue;
			// The count is TowarMin..TowarMax inclusive, because the int Random.Range excludes the
			// upper bound.
			int cnt = Random.Range(LootLink.TowarMin[i], LootLink.TowarMax[i] + 1);
			if (cnt > 0)
				T_Core.MySelf.Put_PickUp(transform.position, LootLink.TowarIndex[i], cnt, true, null);
		}
	}

	void UpdateSinking(float dt)
	{
		// The hull sinks 0.12 units per second, 0.84 by SINK_TIME, and tilts by the Sinkin
		// factors.
		sinkin += dt;

		if (shipRigid != null && !shipRigid.isKinematic)
			shipRigid.velocity = Vector3.zero;

		if (!IsTower)
		{
			Vector3 pos = transform.position;
			pos.y = baseY - sinkin * 0.12f;
			transform.position = pos;
			if (MyNewVisualTransform != null)
				MyNewVisualTransform.localRotation = Quaternion.Euler(sinkin * SinkinFront * 3f, sinkin * SinkinRotation, sinkin * SinkinLeft * 5f);

			// Bubbles appear at once, since Defeat zeroed the timer, then every 2 seconds.
			sinkFxTimer -= dt;
			if (sinkFxTimer <= 0f)
			{
				sinkFxTimer = 2f;
				T_Core.MySelf.PutSinkinFast(transform.position);
			}
		}

		if (sinkin < SINK_TIME)
			return;

		// After SINK_TIME the player's ship is charged a penalty and respawns, and the map opens,
		// once per loss. Other ships are destroyed, and towers remain as ruins.
		if (is_Me)
		{
			// корабль игрока потерян: штраф, возрождение в порту, карта
			if (!deathHandled && !NewGlobalMap.MapShowed)
			{
				deathHandled = true;
				ChargeDeathPenalty();
				PlayerRespawn();
				NewGlobalMap.singletone.ShowMap(true);
			}
		}
		else if (!IsTower)
		{
			Destroy(gameObject);
		}
	}

	// пожар, яд, слепота, действие артефактов
	void UpdateEffects(float dt)
	{
		// пожар: жжёт корпус и паруса, гаснет сам (в дождь быстрее)
		if (FireOnShip != IsFireOnShip)
		{
			// Particles and sound are switched only when the fire state changes.
			IsFireOnShip = FireOnShip;
			if (MyFirePFX != null) MyFirePFX.enableEmission = FireOnShip;
			if (MySmokePFX != null) MySmokePFX.enableEmission = FireOnShip;
			if (MyFireSound != null)
			{
				if (FireOnShip) MyFireSound.Play(); else MyFireSound.Stop();
			}
			UnfireAuto = 0f;
		}
		if (FireOnShip)
		{
			fireTick -= dt;
			if (fireTick <= 0f)
			{
				fireTick = FireFreq;
				// Each FireFreq seconds the hull and sails take 1% of their maximum (at least 1)
				// plus the ship's own defence value: max hull 800 with DefenceCase 3 gives 8 + 3 =
				// 11 before DamageShip.
				DamageShip(Mathf.Max(1, Max_HP_case.Get() / 100) + (is_Me ? ConfigPanel.__Def_case : DefenceCase), Mathf.Max(1, Max_HP_parus.Get() / 100) + (is_Me ? ConfigPanel.__Def_pars : DefenceParus), 0, Ship_RotationCurr360, false, false);
			}
			UnfireAuto += dt;
			// The fire goes out by itself after WEA_FireTime seconds.
			if (UnfireAuto > WeatherController.WEA_FireTime)
			{
				FireOnShip = false;
				UnfireInt++;
			}
		}

		// яд травит команду, отравленные канониры заряжают дольше
		if (PoisonTimer > 0f)
		{
			PoisonTimer -= dt;
			poisonTick -= dt;
			if (poisonTick <= 0f)
			{
				poisonTick = 1f;
				// Poison strikes the crew once per second in the same way, with 1% plus the crew
				// defence value.
				DamageShip(0, 0, Mathf.Max(1, Max_HP_team.Get() / 100) + (is_Me ? ConfigPanel.__Def_team : DefenceTeam), Ship_RotationCurr360, false, false);
			}
		}
		// Poisoned gunners reload slower: AI reload time is multiplied by 1.5 while this flag is
		// set.
		debuf_C_reload = PoisonTimer > 0f;
		if (MyPoison != null && MyPoison.enableEmission != PoisonTimer > 0f) MyPoison.enableEmission = PoisonTimer > 0f;

		if (BlindTimer > 0f) BlindTimer -= dt;
		if (MyBlindness != null && MyBlindness.enableEmission != BlindTimer > 0f) MyBlindness.enableEmission = BlindTimer > 0f;

		if (Artef_Shld > 0f) Artef_Shld -= dt;
		if (Artef_Heal > 0f) Artef_Heal -= dt;
		if (Artef_Reload > 0f) Artef_Reload -= dt;
		if (Artef_speedUP > 0f) Artef_speedUP -= dt;
		if (Artef_Rotor > 0f) Artef_Rotor -= dt;
		if (Artef_Freez > 0f) Artef_Freez -= dt;
		// Freeze follows the freeze timer, and slow follows the whirlpool timer.
		debuf_P_freez = Artef_Freez > 0f;
		debuf_P_slow = Artef_Rotor > 0f;

		if (MyHealer != null && MyHealer.gameObject.activeSelf != Artef_Heal > 0f) MyHealer.gameObject.SetActive(Artef_Heal > 0f);
		if (MyReload != null && MyReload.gameObject.activeSelf != Artef_Reload > 0f) MyReload.gameObject.SetActive(Artef_Reload > 0f);
		if (PropellerCache != null) PropellerCache.enabled = Artef_speedUP > 0f;

		// огнемёт жжёт соседний корабль
		if (Artef_Flamethrow > 0f)
		{
			Artef_Flamethrow -= dt;
			if (FlameThisShip != null && !FlameThisShip.DEFEATED)
			{
				// While the flamethrower lasts, the flame turns toward its target and burns it
				// every 0.5 seconds.
				if (FlameCache != null)
					FlameCache.rotation = Quaternion.LookRotation(FlameThisShip.transform.position - FlameCache.position);
				flameTick -= dt;
				if (flameTick <= 0f)
				{
					flameTick = 0.5f;
					FlameThisShip.lastHitedBy = this;
					FlameThisShip.DamageShip(flameDamage, 2, 1, Ship_RotationCurr360, false, is_Me);
				}
			}
			// The target link is dropped when the timer ends.
			if (Artef_Flamethrow <= 0f)
				FlameThisShip = null;
		}
		if (FlameCache != null && FlameCache.gameObject.activeSelf != Artef_Flamethrow > 0f) FlameCache.gameObject.SetActive(Artef_Flamethrow > 0f);

		// магнит тянет плавающий лут
		if (Artef_magnetto > 0f)
		{
			Artef_magnetto -= dt;
			foreach (GameObject go in PickUp.list)
			{
				if (go == null) continue;
				Vector3 d = transform.position - go.transform.position;
				d.y = 0f;
				// Pickups within 10 units (squared 100) are pulled in at 4 units per second
				// without overshooting.
				if (d.sqrMagnitude < 100f)
					go.transform.position += d.normalized * Mathf.Min(d.magnitude, 4f * dt);
			}
		}
		if (MagnCache != null && MagnCache.gameObject.activeSelf != Artef_magnetto > 0f) MagnCache.gameObject.SetActive(Artef_magnetto > 0f);
	}

	#endregion

	#region Поиск кораблей

	// Ближайший корабль в радиусе (квадрат расстояния) -> NearestEnemyShip / NearestEnemyShip_dst.
	// AliveOnly - без побеждённых, TargetableOnly - только те, в кого можно целиться, EnemiesOnly - только враги этому кораблю
	public void FindNearesShip(bool AliveOnly, float RadiusSqr, bool TargetableOnly, bool EnemiesOnly)
	{
		NearestEnemyShip = null;
		// The best distance starts at the radius, so only ships strictly inside it qualify; with
		// none, NearestEnemyShip stays null.
		NearestEnemyShip_dst = RadiusSqr;

		Vector2 me = new Vector2(transform.position.x, transform.position.z);
		for (int i = 0; i < ShipsArray.Length; i++)
		{
			Ship s = ShipsArray[i];
			if (s == null || s == this || !s.gameObject.activeInHierarchy)
				continue;
			if (AliveOnly && s.DEFEATED)
				continue;
			if (TargetableOnly && !s.canBeTargeted)
				continue;
			// Enemies are ships whose FracIndex differ by more than 50: 3 and 103 are enemies, 3
			// and 40 are allies.
			if (EnemiesOnly && Mathf.Abs(s.FracIndex - FracIndex) <= 50)
				continue;

			float d = H_math.FindDistance2D_opt(me, new Vector2(s.transform.position.x, s.transform.position.z));
			if (d < NearestEnemyShip_dst)
			{
				NearestEnemyShip_dst = d;
				NearestEnemyShip = s;
			}
		}
	}

	// самый дальний чужой корабль дальше радиуса (квадрат расстояния)
	public GameObject FindFarShip(float RadiusSqr)
	{
		// Returns the farthest ship that is not the player's, beyond the squared radius, or null.
		// Defeated ships are not excluded.
		GameObject far = null;
		float best = RadiusSqr;
		Vector2 me = new Vector2(transform.position.x, transform.position.z);
		for (int i = 0; i < ShipsArray.Length; i++)
		{
			Ship s = ShipsArray[i];
			if (s == null || s == this || s.is_Me)
				continue;
			float d = H_math.FindDistance2D_opt(me, new Vector2(s.transform.position.x, s.transform.position.z));
			if (d > best)
			{
				best = d;
				far = s.gameObject;
			}
		}
		return far;
	}

	public static void RecalcShipList()
	{
		List<Ship> list = new List<Ship>();
		// Scans the whole scene and keeps active, non-preview ships. Called when ships start or
		// are spawned.
		foreach (Ship s in FindObjectsOfType(typeof(Ship)) as Ship[])
			if (s != null && s.gameObject.activeInHierarchy && !s.is_Preview)
				list.Add(s);
		ShipsArray = list.ToArray();
	}

	// корабли других игроков на карте (MapShip)
	public static void RecalcMapShipList()
	{
		// The same kind of scan for MapShip objects on the global map.
		List<GameObject> list = new List<GameObject>();
		foreach (MapShip s in FindObjectsOfType(typeof(MapShip)) as MapShip[])
			if (s != null && s.gameObject.activeInHierarchy)
				list.Add(s.gameObject);
		MapShipsArray = list.ToArray();
	}

	// подзорная труба: враг в поле зрения трубы - его слабые места открываются за время сканирования
	void UpdateZoomScan(float dt)
	{
		// Only while the spyglass is in use, for enemy ships not yet spotted and not defeated.
		if (!NewControlling.zoom || Spoted_weak_areas || T_Core.MyShip == null || H_camera.CurCamera == null)
			return;
		if (Mathf.Abs(FracIndex - T_Core.MyShip.FracIndex) <= 50 || DEFEATED)
			return;

		Vector3 d = transform.position - T_Core.MyShip.transform.position;
		d.y = 0f;
		Vector3 look = H_camera.CurCamera.transform.forward;
		look.y = 0f;
		// The ship must be within squared 1800 (about 42.4 units) and within 12° of the camera's
		// flat view direction.
		if (d.sqrMagnitude > 1800f || Mathf.Abs(Mathf.DeltaAngle(H_math.GetAngle2D(0f, 0f, look.x, look.z) * Mathf.Rad2Deg, H_math.GetAngle2D(0f, 0f, d.x, d.z) * Mathf.Rad2Deg)) > 12f)
			return;

		// The scan takes 3 seconds by default. At 1, weak spots are spotted and the player's hull
		// hits gain a quarter in DamageShip.
		float scanTime = ConfigPanel.__ScanSpeed > 0 ? ConfigPanel.__ScanSpeed : 3f;
		ZoomInfoRevelation += dt / scanTime;
		if (ZoomInfoRevelation >= 1f)
		{
			ZoomInfoRevelation = 1f;
			Spoted_weak_areas = true;
		}
	}

	#endregion

	#region Артефакты

	// Артефакт из слота: Manual - игрок (энергия, перезарядка, сеть), иначе ИИ или повтор из сети.
	// OctTarget - для осьминога/кракена, LotTarget - для ударных, FlameTarget - соседний корабль для огнемёта
	public void RunArtefact(int slot, float power, Ship OctTarget, Ship LotTarget, Ship FlameTarget, bool EnemyInView, bool Manual)
	{
		// Uses one artefact slot. Attack kinds need a live target; the player pays energy and a
		// cooldown; then each kind applies its effect, with damage and duration scaled by power.
		Tovar t = ArtefactTovar[slot];
		if (t == null || DEFEATED)
			return;

		int kind = t._UnvrsalSysIndex;
		bool attack = kind == 4 || kind == 5 || kind == 6 || kind == 8 || kind == 10 || kind == 11 || kind == 12 || kind == 13;
		// Kinds 4 and 13 use OctTarget, kind 8 uses FlameTarget, and the others use LotTarget.
		Ship target = (kind == 4 || kind == 13) ? OctTarget : (kind == 8 ? FlameTarget : LotTarget);
		// врага в поле зрения проверяет тот, кто применяет: у артефакта другого игрока (H_Network.Artef_USE) он уже проверен
		if (attack && ((Manual && !EnemyInView) || target == null || target.DEFEATED))
			return;

		if (Manual)
		{
			int cost = t._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[slot];
			// The player's use is rejected without enough energy or while the slot is cooling
			// down.
			if (SavesManager.Profile.currentArtefactPower < cost || ConfigPanel.ArtefactACTIVATION[slot] > 0f)
				return;
			SavesManager.Profile.currentArtefactPower -= cost;
			ConfigPanel.ArtefactACTIVATION[slot] = t._ArtefCulldown + ConfigPanel.Artef_perk_Culldown[slot];
			// Power is scaled by magic power plus perk, in percent: 1 × (120 + 10) × 0.01 = 1.3.
			power *= (t._ArtefMagicPow + ConfigPanel.Artef_perk_Power[slot]) * 0.01f;

			// 50777 is sent in place of a missing target's ID.
			H_Network.ArtefCaller(UniqueID, slot, power, OctTarget != null ? OctTarget.UniqueID : 50777,
				LotTarget != null ? LotTarget.UniqueID : 50777, FlameTarget != null ? FlameTarget.UniqueID : 50777);
			NewControlling.singletone.CheckArtefactEnabing();
		}
		else if (is_AI)
		{
			// A network replay, neither manual nor AI, uses the power it was given unchanged.
			power *= t._ArtefMagicPow * 0.01f;
		}

		ArtefUseCount++;
		// Damage is the artefact's value × power, rounded: 40 × 1.3 = 52.
		int dmgCase = Mathf.RoundToInt(t._damage_case * power);
		int dmgParu = Mathf.RoundToInt(t._damage_parus * power);
		int dmgTeam = Mathf.RoundToInt(t._damage_team * power);
		// Direction from the target to this ship, used as the hit direction for the target's
		// rocking.
		float rot = target != null ? H_math.GetAngle2D(transform.position.x, transform.position.z, target.transform.position.x, target.transform.position.z) * Mathf.Rad2Deg : 0f;

		switch (kind)
		{
			case 1: // щит: урон вчетверо меньше
				Artef_Shld = 8f * power;
				PutArtefactFX(kind, transform.position, transform);
				break;
			case 2: // лечение корпуса
				case_HP.Set(Mathf.Min(Max_HP_case.Get(), case_HP.Get() + dmgCase));
				Artef_Heal = 3f;
				if (MyHealerSFX != null) MyHealerSFX.Play();
				RefreshShipDamageView();
				break;
			case 3: // мгновенная перезарядка, затем двойная скорость
				AUTO_reload_left = AUTO_reload_right = 100f;
				Artef_Reload = 5f * power;
				break;
			case 4: // осьминог держит корабль
			case 13: // кракен
				// Only one octopus at a time holds a ship; later uses just deal damage.
				if (target.OctoOnMe == null)
				{
					GameObject octo = PutArtefactFX(kind, target.transform.position, null);
					if (octo != null && octo.GetComponent<Octopus>() != null)
					{
						octo.GetComponent<Octopus>().AttachTo = target.gameObject;
						target.OctoOnMe = octo.GetComponent<Octopus>();
					}
				}
				if (kind == 4) Artef_Octo = 2f; else Artef_OctoKraken = 2f;
				HitByArtefact(target, dmgCase, dmgParu, dmgTeam, rot);
				break;
			case 5: // метеор: взрыв и пожар
				Artef_Meteor = 1f;
				T_Core.MySelf.PutEpicBoom(target.transform.position);
				HitByArtefact(target, dmgCase, dmgParu, dmgTeam, rot);
				target.FireOnShip = true;
				break;
			case 6: // молния ослепляет
				Artef_Flash = 1f;
				H_light.PutLight(target.transform.position + Vector3.up, 6f, 12f, H_light.colorTornado);
				HitByArtefact(target, dmgCase, dmgParu, dmgTeam, rot);
				target.BlindTimer = 6f * power;
				break;
			case 7: // попутный ветер
				Artef_speedUP = 10f * power;
				PutArtefactFX(kind, transform.position, transform);
				break;
			case 8: // огнемёт по соседнему кораблю
				FlameThisShip = target;
				Artef_Flamethrow = 3f;
				// One sixth of hull damage (at least 1) every 0.5 s for 3 s gives about the full
				// amount: 52 / 6 = 8, × 6 = 48.
				flameDamage = Mathf.Max(1, dmgCase / 6);
				target.FireOnShip = true;
				break;
			case 9: // магнит для лута
				Artef_magnetto = 8f * power;
				break;
			case 10: // водоворот крутит корабль
				target.Artef_Rotor = 4f * power;
				PutArtefactFX(kind, target.transform.position, null);
				HitByArtefact(target, dmgCase, dmgParu, dmgTeam, rot);
				break;
			case 11: // мороз сковывает
				target.Artef_Freez = 5f * power;
				PutArtefactFX(kind, target.transform.position, target.transform);
				HitByArtefact(target, dmgCase, dmgParu, dmgTeam, rot);
				break;
			case 12: // яд
				// Poison stacks: each use adds time.
				target.PoisonTimer += 10f * power;
				PutArtefactFX(kind, target.transform.position, target.transform);
				HitByArtefact(target, dmgCase, dmgParu, dmgTeam, rot);
				break;
		}
	}

	void HitByArtefact(Ship target, int dmgCase, int dmgParu, int dmgTeam, float rot)
	{
		target.lastHitedBy = this;
		// Artefact hits count as crits, so they show the number and can start a fire.
		target.DamageShip(dmgCase, dmgParu, dmgTeam, rot, true, is_Me);
	}

	// эффект артефакта (ArtefactGO по номеру артефакта)
	GameObject PutArtefactFX(int kind, Vector3 pos, Transform parent)
	{
		// Effects are indexed by artefact kind. Effects parented to this ship sit at
		// ArtefactPlacingGO.
		if (kind >= ArtefactGO.Length || ArtefactGO[kind] == null)
			return null;
		if (ArtefactPlacingGO != null && parent == transform)
			pos = ArtefactPlacingGO.position;
		GameObject fx = (GameObject)Instantiate(ArtefactGO[kind], pos, H_math.ZeroAngle);
		if (parent != null)
			fx.transform.SetParent(parent);
		// Non-octopus effects are removed after 6 seconds.
		if (fx.GetComponent<Octopus>() == null)
			Destroy(fx, 6f);
		return fx;
	}

	// артефакты на борту изменились (ArtefactOnBoard/ArtefactTovar): товары по номерам, сброс действующих эффектов
	public void ResetMyArtefacts()
	{
		// Resolves each slot's kind to the first Artefact goods entry with that universal index.
		// Kind 0 or less clears the slot.
		for (int i = 0; i < ArtefactTovar.Length; i++)
		{
			int kind = i < ArtefactOnBoard.Length ? ArtefactOnBoard[i] : 0;
			if (kind <= 0)
			{
				ArtefactTovar[i] = null;
			}
			else if (ArtefactTovar[i] == null || ArtefactTovar[i]._UnvrsalSysIndex != kind)
			{
				ArtefactTovar[i] = null;
				if (ConfigPanel.Singleton != null)
				{
					foreach (Tovar t in ConfigPanel.Singleton.TowarListLoad.Tovars)
					{
						if (t._Type == AWE_global.SlotType.Artefact && t._UnvrsalSysIndex == kind)
						{
							ArtefactTovar[i] = t;
							break;
						}
					}
				}
			}

			// When a slot's kind changes, its active-effect flag is cleared.
			if (WasArtefactOnBoard[i] != kind)
			{
				WasArtefactOnBoard[i] = kind;
				Artefact_ON_pfx[i] = false;
			}
		}

		ArtefUseTimer = 0f;
		ArtefUse = 0;
	}

	#endregion

	#region Вид корабля

	// Вид: дальний (LOD), близкий (детальный корпус), с палубы, абордаж (без мачт, декоративной команды и метки), умения капитана
	public void SetShipView(ViewType view)
	{
		currentView = view;
		// Any view other than Default shows the detailed hull instead of the LOD.
		bool detail = view != ViewType.Default;

		if (CaseLOD != null) CaseLOD.SetActive(!detail);
		if (CaseDET != null) CaseDET.SetActive(detail);
		if (CaseDET_Macht != null) CaseDET_Macht.SetActive(view != ViewType.Boarding);
		if (PirateOnShip != null) PirateOnShip.SetActive(view != ViewType.Boarding);

		// Collision and rigid parts are active only in the Boarding view.
		for (int i = 0; i < WithCollisionsOrRigid.Length; i++)
			WithCollisionsOrRigid[i].SetActive(view == ViewType.Boarding);

		if (is_Me)
			for (int i = 0; i < Compass.Length; i++)
				Compass[i].gameObject.SetActive(view == ViewType.FirstPerson);

		// Boarding hides the telegraphs and marker; other views show the marker again if the ship
		// is afloat.
		if (view == ViewType.Boarding)
		{
			if (Telegraph_LEFT != null) Telegraph_LEFT.SetVisible(false);
			if (Telegraph_RIGHT != null) Telegraph_RIGHT.SetVisible(false);
			if (MyMarker != null) MyMarker.SetActive(false);
		}
		else if (MyMarker != null && !DEFEATED)
		{
			MyMarker.SetActive(true);
		}

		RefreshShipDamageView();
	}

	// паруса по ходу (0 / 0.5 / 1)
	public void SailsRefresh()
	{
		// AlwaysShowFullSails overrides the ordered sail setting.
		float sails = AlwaysShowFullSails ? 1f : Ship_TargetSpeed;
		if (sailsController != null)
			sailsController.SetSails(sails);
	}

	static Vector2 AtlasCell(int index)
	{
		// An 8×8 atlas with 1/8 cells: index 10 gives (0.25, -0.125), and rows move down with
		// negative y.
		return new Vector2((index % 8) * 0.125f, -(index / 8) * 0.125f);
	}

	// Флаг; IsFraction - флаг фракции: корабль переходит в эту фракцию
	public void SetFlag(int index, bool IsFraction = false)
	{
		if (IsFraction)
			FracIndex = index;
		else
			FlagIndex = index;

		// For FracIndex 0..499 the faction flag is FracIndex mod 100, so 103 shows 3; otherwise
		// FlagIndex is used. Element 0 shows FlagIndex and the others show the faction flag.
		int fracFlag = FracIndex >= 0 && FracIndex < 500 ? FracIndex % 100 : FlagIndex;
		for (int i = 0; i < FlagsArray.Length; i++)
			FlagsArray[i].SetFlag(i == 0 ? FlagIndex : fracFlag);

		if (IsFraction)
			SetAllayOrEnemyView();
	}

	// герб на парусах (клетка атласа детальной текстуры)
	public void SetHerb(int index)
	{
		HerbIndex = index;
		if (ParusesRenderer != null)
			ParusesRenderer.material.SetTextureOffset("_DetailAlbedoMap", AtlasCell(index));
		// The first two children of each ParusJunk also get the crest.
		for (int i = 0; i < ParusJunk.Length; i++)
			for (int c = 0; c < ParusJunk[i].childCount && c < 2; c++)
				ParusJunk[i].GetChild(c).GetComponent<Renderer>().material.SetTextureOffset("_DetailAlbedoMap", AtlasCell(index));
	}

	// раскраска корпуса (клетка атласа)
	public void SetCaseColor(int index)
	{
		CaseColor = index;
		for (int i = 0; i < PaintParts.Length; i++)
			PaintParts[i].material.SetTextureOffset("_MainTex", AtlasCell(index));
	}

	/// <summary>
	/// Only the given index is shown; -1 or an out-of-range index hides all of them.
	/// </summary>
	static void ShowDecor(GameObject[] decor, int index)
	{
		for (int i = 0; i < decor.Length; i++)
			if (decor[i] != null)
				decor[i].SetActive(i == index);
	}

	public void SetDecor_Aura(int index)
	{
		// While LockSetDecor is set, decor calls are ignored.
		if (LockSetDecor) return;
		DecoInx_Aura = index;
		ShowDecor(Decor_AURA, index);
	}

	public void SetDecor_Bort(int index)
	{
		if (LockSetDecor) return;
		DecoInx_Bort = index;
		ShowDecor(Decor_BORT, index);
	}

	public void SetDecor_Nose(int index)
	{
		if (LockSetDecor) return;
		DecoInx_Nose = index;
		ShowDecor(Decor_NOSE, index);
	}

	public void SetDecor_Patch(int index)
	{
		if (LockSetDecor) return;
		DecoInx_Path = index;
		ShowDecor(Decor_PTCH, index);
	}

	public void SetDecor_Water(int index)
	{
		if (LockSetDecor) return;
		DecoInx_Watr = index;
		ShowDecor(Decor_WATR, index);
	}

	// повреждения: пробоины корпуса и палубы, рваные паруса по прочности
	public void RefreshShipDamageView()
	{
		float caseRatio = Max_HP_case.Get() > 0 ? Mathf.Clamp01((float)case_HP.Get() / Max_HP_case.Get()) : 1f;
		float parusRatio = Max_HP_parus.Get() > 0 ? Mathf.Clamp01((float)parus_HP.Get() / Max_HP_parus.Get()) : 1f;

		// The number of hull-damage objects shown is round((1 - ratio) × count): 6 objects at 40%
		// hull show round(3.6) = 4. They are rebuilt only when the count changes.
		NewTexCase = Mathf.RoundToInt((1f - caseRatio) * Damages.Length);
		if (NewTexCase != CurTexCase)
		{
			CurTexCase = NewTexCase;
			for (int i = 0; i < Damages.Length; i++)
				Damages[i].SetActive(i < NewTexCase);
			int deck = Mathf.RoundToInt((1f - caseRatio) * DamagesDeck.Length);
			for (int i = 0; i < DamagesDeck.Length; i++)
				DamagesDeck[i].SetActive(i < deck);
		}

		if (ParusesDamage.Length > 0)
		{
			// The sail-damage texture index is floored and clamped to the last one: 4 textures at
			// 10% sails give 3.
			NewTexPrs1 = Mathf.Clamp((int)((1f - parusRatio) * ParusesDamage.Length), 0, ParusesDamage.Length - 1);
			if (NewTexPrs1 != CurTexPrs1 && ParusesRenderer != null)
			{
				CurTexPrs1 = NewTexPrs1;
				// The crest texture is read before the swap and the crest offset is reapplied
				// after it.
				Texture herb = ParusesRenderer.material.GetTexture("_DetailAlbedoMap");
				SetSailsTextureAndMaterial(herb, ParusesDamage[NewTexPrs1]);
				SetHerb(HerbIndex);
			}
		}

		// Crew state 0..3 is round(ratio × 3).
		NewTexTeam = Max_HP_team.Get() > 0 ? Mathf.RoundToInt((float)team_HP.Get() / Max_HP_team.Get() * 3f) : 3;
		if (NewTexTeam != CurTexTeam)
		{
			CurTexTeam = NewTexTeam;
			if (Officers1 != null)
				Officers1.PercentHP = NewTexTeam / 3f;
		}
	}

	// полосы прочности на метке: 1 - корпус, 2 - паруса, 3 - команда
	void RefreshMarker()
	{
		// Bars are updated only while the marker is active.
		if (MyMarker == null || !MyMarker.activeSelf)
			return;
		MarkerBar(1).fillAmount = Max_HP_case.Get() > 0 ? (float)case_HP.Get() / Max_HP_case.Get() : 1f;
		MarkerBar(2).fillAmount = Max_HP_parus.Get() > 0 ? (float)parus_HP.Get() / Max_HP_parus.Get() : 1f;
		MarkerBar(3).fillAmount = Max_HP_team.Get() > 0 ? (float)team_HP.Get() / Max_HP_team.Get() : 1f;
	}

	Image MarkerBar(int index)
	{
		// Each bar's Image is two levels under marker child 1, 2 or 3.
		return MyMarker.transform.GetChild(index).GetChild(0).GetChild(0).GetComponent<Image>();
	}

	public void EnableShipMarker()
	{
		if (MyMarker == null)
			return;
		MyMarker.SetActive(true);
		RefreshMarker();
	}

	// метка и отношение: союзник игрока синий, враг красный
	public void SetAllayOrEnemyView()
	{
		if (is_Me || MyMarker == null || T_Core.MyShip == null)
			return;

		// Allies are within 50 of the player's FracIndex. Child 6 of the marker is shown only for
		// allies.
		bool allay = Mathf.Abs(FracIndex - T_Core.MyShip.FracIndex) <= 50;
		MarkerBar(1).color = allay ? new Color32(85, 208, 255, 155) : new Color32(255, 92, 66, 155);
		MarkerBar(2).color = allay ? new Color32(13, 88, 176, 144) : new Color32(176, 30, 13, 144);
		MarkerBar(3).color = allay ? new Color32(68, 177, 255, 152) : new Color32(255, 70, 50, 152);
		MyMarker.transform.GetChild(6).gameObject.SetActive(allay);
		RelationsRenderer.material.SetColor("_TintColor", allay ? new Color32(69, 176, 212, 80) : new Color32(230, 60, 40, 80));
	}

	// при выходе в море: погасить пожар, яд, слепоту, эффекты артефактов, недостреленный залп
	public void ClearPFX_caller()
	{
		// Resets fire, poison, blindness, every artefact timer and any loaded volley.
		FireOnShip = false;
		IsFireOnShip = false;
		if (MyFirePFX != null) MyFirePFX.enableEmission = false;
		if (MySmokePFX != null) MySmokePFX.enableEmission = false;
		if (MyFireSound != null) MyFireSound.Stop();
		PoisonTimer = 0f;
		BlindTimer = 0f;
		if (MyPoison != null) MyPoison.enableEmission = false;
		if (MyBlindness != null) MyBlindness.enableEmission = false;

		Artef_Shld = Artef_Heal = Artef_Reload = Artef_speedUP = Artef_Flamethrow = Artef_magnetto = Artef_Rotor = Artef_Freez = 0f;
		Artef_Octo = Artef_OctoKraken = Artef_Meteor = Artef_Flash = Artef_Poison = 0f;
		FlameThisShip = null;
		// An attached octopus is told to leave and is unlinked.
		if (OctoOnMe != null)
		{
			OctoOnMe.GoAway = -1f;
			OctoOnMe = null;
		}
		debuf_P_freez = debuf_P_slow = debuf_C_reload = false;
		ZalpLeft = ZalpRight = 0;
		// A zero-step UpdateEffects brings the particles and effect objects in line with the
		// cleared state.
		UpdateEffects(0f);
	}

	#endregion
}
