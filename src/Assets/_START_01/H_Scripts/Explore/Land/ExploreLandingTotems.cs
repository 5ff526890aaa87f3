/*
 * Runs a land-landing mission on an island scene that is loaded additively. Prepare picks a random
 * mission type, loads and fills the scene, and parks the player's ship. Update then drives two
 * chargeable totems, the escape point and a win check that runs twice a second, while
 * UpdateBackgroundMechanics handles fortress fire and the exit gate. Prepare must finish first,
 * because the other methods read the mainland, the totem transforms and additionalData that it
 * sets. Mission state is shared through static fields on Explore and through explore.Winner; each
 * win branch checks and sets Winner, so the exit area is spawned once per mission.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plugs into the explore system through the AbstractExploreLogic overrides. Per-mission counters
/// live in instance fields, and everything shared with other systems goes through Explore.
/// </summary>
public class ExploreLandingTotems : AbstractExploreLogic
{
	/// <summary>
	/// Cached from Explore.Singletone at the start of Prepare. Every other method dereferences it,
	/// so none of them may run before Prepare.
	/// </summary>
	private Explore explore;

	private GameObject mainland;

	/// <summary>
	/// Slots for the placed building complexes. GenerateFoliage writes indices 0–3 and 5–7, and
	/// CheckInAztec skips null entries, so a slot that is never filled adds no exclusion zone.
	/// </summary>
	private GameObject[] new_azt = new GameObject[8];

	/// <summary>
	/// The four public transforms may be left unassigned; Prepare then finds them by object name in
	/// the loaded scene.
	/// </summary>
	public Transform fire_camp;

	public Transform tot_spoun1;

	public Transform tot_spoun2;

	public Transform escaper;

	/// <summary>
	/// Cached FireTrail objects for the type 2 win check. The array is searched again while it is
	/// null or empty, so a search that runs before the trails exist is retried.
	/// </summary>
	private FireTrail[] temp_array;

	/// <summary>
	/// Counts up toward 8 seconds between fortress volleys. Prepare starts it at 3, so the first
	/// volley comes about 5 seconds in.
	/// </summary>
	private float fort_shoot_us_timer;

	/// <summary>
	/// Countdown to the next follow-up shot of the current volley; it is reloaded with 0.15–0.6
	/// seconds after each shot.
	/// </summary>
	private float fort_shoot_us_sub_timer;

	/// <summary>
	/// Follow-up shots left in the current volley; at 0 the sub-timer branch is skipped.
	/// </summary>
	private int fort_shoot_us_count;

	/// <summary>
	/// Break stage of the left totem link: 0 means intact, 1 means children 0–19 were dropped, 2
	/// means children 20–35 were dropped as well. Stage 2 on either side makes the final EnaTotPow
	/// call pass false.
	/// </summary>
	private int tot_destr_step_l;

	private int tot_destr_step_r;

	/// <summary>
	/// Accumulates deltaTime so that the win check in Update runs about every 0.5 seconds instead
	/// of every frame.
	/// </summary>
	private float timer_check_win;

	/// <summary>
	/// The exit area spawned on a win. Non-null means the gates are still waiting to be opened;
	/// UpdateBackgroundMechanics destroys it once the player reaches it.
	/// </summary>
	private GameObject DoorOpenAreaInited;

	/// <summary>
	/// Component taken from the scene's first root object. It supplies level variants, backgrounds,
	/// trap prefabs, totem links, totem effects and fort pieces.
	/// </summary>
	private TotemsMissionAdditionalData additionalData;

	/// <summary>
	/// Returns null until Prepare has loaded the scene and assigned mainland.
	/// </summary>
	public override GameObject GetMainLand()
	{
		return mainland;
	}

	/// <summary>
	/// Coroutine that sets up one mission. It chooses the type and background, loads the scene and
	/// makes it active, applies the per-type spawn table, parks the ship, calls GenerateFoliage,
	/// places skeletons and then sets sound, UI and the totem energy icon. The order matters
	/// because later steps depend on objects and arrays that earlier steps create.
	/// </summary>
	public override IEnumerator Prepare(TerrianIniter currentIsland_)
	{
		explore = Explore.Singletone;
		explore.ArenaUI.SetActive(false);
		// A coin flip chooses the band. Integer Random.Range excludes its upper bound, so the two
		// draws give 0–3 or 5–8, and type 4 is never chosen here.
		if (UnityEngine.Random.value > 0.5f)
		{
			Explore.Level_Type = UnityEngine.Random.Range(0, 4);
		}
		else
		{
			Explore.Level_Type = UnityEngine.Random.Range(5, 9);
		}
		explore.mainlandScene = "LOCATION_LAND";
		// Waits until the additive load completes. Setting the scene active afterwards makes
		// Instantiate calls without a parent, such as the skeletons below, land in this scene.
		yield return SceneManager.LoadSceneAsync(explore.mainlandScene, LoadSceneMode.Additive);
		Scene exploreScene = SceneManager.GetSceneByName(explore.mainlandScene);
		// The failure is only logged, and setup continues with whatever GetSceneByName returned.
		if (!exploreScene.isLoaded)
		{
			Debug.LogError("exploreSceneNotLoaded");
		}
		SceneManager.SetActiveScene(exploreScene);
		// The scene's first root object must carry TotemsMissionAdditionalData, because almost
		// every later step reads additionalData.
		mainland = exploreScene.GetRootGameObjects()[0];
		additionalData = mainland.GetComponent<TotemsMissionAdditionalData>();
		if (fire_camp == null)
		{
			fire_camp = GameObject.Find("FireCamp").transform;
		}
		if (tot_spoun1 == null)
		{
			tot_spoun1 = GameObject.Find("Totem1").transform;
		}
		if (tot_spoun2 == null)
		{
			tot_spoun2 = GameObject.Find("Totem2").transform;
		}
		if (escaper == null)
		{
			escaper = GameObject.Find("EscapeLand").transform;
		}
		// These are static fields on Explore, so they outlive this object. Resetting them here
		// keeps counts from a previous mission out of the win checks in Update.
		Explore.LandQwestKeys = 0;
		Explore.LandQwestWaves = 0;
		Explore.LandFortHP = 100;
		temp_array = null;
		fort_shoot_us_timer = 3f;
		fort_shoot_us_sub_timer = 0f;
		fort_shoot_us_count = 0;
		// Localization keys are built from the type number; for example, type 5 reads
		// "Land_Title_5", "Land_Desc_5" and "Land_Cnt_5".
		explore.LandQwestTitle.text = H_Localization.GetTextLang("Land_Title_" + Explore.Level_Type.ToString());
		explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_" + Explore.Level_Type.ToString());
		explore.LandQwestCounterTitle.text = H_Localization.GetTextLang("Land_Cnt_" + Explore.Level_Type.ToString());
		explore.LandQwestWin.SetActive(true);
		// The counter panel is shown only when the localized counter title has more than two
		// characters, so an empty or very short entry hides it.
		explore.LandQwestCounter.SetActive(explore.LandQwestCounterTitle.text.Length > 2);
		// Types 0–6 get a random background from 0–2, type 7 always gets 3 and type 8 always gets
		// 4. CentralBG therefore needs at least five entries.
		if (Explore.Level_Type <= 6)
		{
			Explore.LocationBG_Type = UnityEngine.Random.Range(0, 3);
		}
		else if (Explore.Level_Type == 7)
		{
			Explore.LocationBG_Type = 3;
		}
		if (Explore.Level_Type == 8)
		{
			Explore.LocationBG_Type = 4;
		}
		// Keeps the LevelTYPE entry whose index equals the mission type and destroys all the
		// others. Later code that reads LevelTYPE[0] must therefore tolerate a destroyed object.
		for (int i = 0; i < additionalData.LevelTYPE.Length; i++)
		{
			if (i == Explore.Level_Type)
			{
				additionalData.LevelTYPE[i].SetActive(true);
			}
			else
			{
				UnityEngine.Object.Destroy(additionalData.LevelTYPE[i]);
			}
		}
		additionalData.CentralBG[Explore.LocationBG_Type].SetActive(true);
		// Both shoot points are found by object name in the now-active scene and stored for use
		// outside this class.
		Explore.FortShootFrom = GameObject.Find("FORT_SHOOT_POINT");
		explore.FortShootTo = GameObject.Find("FORT_HIT_HERE");
		// Defaults for the spawn table. Each type branch below overwrites them, and type 4 is
		// never chosen.
		int InitRandSkeletons = 0;
		int MinTrap = 0;
		int MaxTrap = 0;
		int MinBarel = 1;
		int MaxBarel = 3;
		float InitRandTraps = 0f;
		float InitRandBush = 0f;
		bool SpawnAllies = false;
		// Each branch sets the skeleton count, the chance for each fixed trap or bush spot, the
		// min and max for GenerateFoliage's random trap and barrel counts, and whether allies
		// spawn. Range(14, 24), for example, gives 14 to 23 skeletons.
		if (Explore.Level_Type == 0)
		{
			InitRandSkeletons = UnityEngine.Random.Range(14, 24);
			InitRandTraps = 0.2f;
			InitRandBush = 0.3f;
			MinTrap = 1;
			MaxTrap = 3;
			MinBarel = 1;
			MaxBarel = 3;
			SpawnAllies = false;
		}
		if (Explore.Level_Type == 1)
		{
			InitRandSkeletons = 0;
			InitRandTraps = 0f;
			InitRandBush = 0.6f;
			MinTrap = 0;
			MaxTrap = 2;
			MinBarel = 0;
			MaxBarel = 2;
			SpawnAllies = true;
		}
		if (Explore.Level_Type == 2)
		{
			InitRandSkeletons = UnityEngine.Random.Range(8, 13);
			InitRandTraps = 0.75f;
			InitRandBush = 0.35f;
			MinTrap = 2;
			MaxTrap = 3;
			MinBarel = 4;
			MaxBarel = 6;
			SpawnAllies = false;
		}
		if (Explore.Level_Type == 3)
		{
			InitRandSkeletons = UnityEngine.Random.Range(3, 6);
			InitRandTraps = 1f;
			InitRandBush = 0.7f;
			MinTrap = 8;
			MaxTrap = 11;
			MinBarel = 1;
			MaxBarel = 2;
			SpawnAllies = false;
		}
		if (Explore.Level_Type == 5)
		{
			InitRandSkeletons = UnityEngine.Random.Range(6, 14);
			InitRandTraps = 0.1f;
			InitRandBush = 0.7f;
			MinTrap = 1;
			MaxTrap = 3;
			MinBarel = 0;
			MaxBarel = 0;
			SpawnAllies = false;
			// Type 5 also places three CradPrefab objects at fixed spots under mainland; the type
			// 5 win check sums the HP of enemy skeletons flagged IsCrabe.
			UnityEngine.Object.Instantiate(explore.CradPrefab, new Vector3(-0.53f, 0.1418f, 2.452f), Quaternion.Euler(0f, 86.17f, 0f), mainland.transform);
			UnityEngine.Object.Instantiate(explore.CradPrefab, new Vector3(0.38f, 0.1418f, 2.393f), Quaternion.Euler(0f, 86.82f, 0f), mainland.transform);
			UnityEngine.Object.Instantiate(explore.CradPrefab, new Vector3(0.063f, 0.284f, 4.057f), Quaternion.Euler(0f, 110.72f, 0f), mainland.transform);
		}
		if (Explore.Level_Type == 6)
		{
			InitRandSkeletons = UnityEngine.Random.Range(14, 20);
			InitRandTraps = 0f;
			InitRandBush = 0.6f;
			MinTrap = 0;
			MaxTrap = 0;
			MinBarel = 0;
			MaxBarel = 3;
			SpawnAllies = false;
		}
		if (Explore.Level_Type == 7)
		{
			InitRandSkeletons = 0;
			InitRandTraps = 0f;
			InitRandBush = 0f;
			MinTrap = 0;
			MaxTrap = 0;
			MinBarel = 1;
			MaxBarel = 3;
			SpawnAllies = true;
		}
		if (Explore.Level_Type == 8)
		{
			InitRandSkeletons = 0;
			InitRandTraps = 0.3f;
			InitRandBush = 0.2f;
			MinTrap = 0;
			MaxTrap = 2;
			MinBarel = 1;
			MaxBarel = 3;
			SpawnAllies = true;
		}
		// The two circular bush spots each roll 40% for every type. The six bush lines that follow
		// each roll against InitRandBush, for example 0.7 for types 3 and 5.
		if (UnityEngine.Random.value < 0.4f)
		{
			UnityEngine.Object.Instantiate(explore.BushCircle, new Vector3(-0.876f, 0.1483f, 2.491f), H_math.ZeroAngle, mainland.transform);
		}
		if (UnityEngine.Random.value < 0.4f)
		{
			UnityEngine.Object.Instantiate(explore.BushCircle, new Vector3(0.603f, 0.1506f, 2.492f), H_math.ZeroAngle, mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandBush)
		{
			UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.47f, 0.1521f, 2.9613f), H_math.ZeroAngle, mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandBush)
		{
			UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.256f, 0.1521f, 2.9648f), Quaternion.Euler(0f, 6.23f, 0f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandBush)
		{
			UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.075f, 0.1521f, 2.9718f), Quaternion.Euler(0f, -8.987f, 0f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandBush)
		{
			UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.529f, 0.291f, 3.609f), Quaternion.Euler(0f, 88.432f, 0f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandBush)
		{
			UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-1.14f, 0.291f, 3.5207f), Quaternion.Euler(0f, 142.186f, 0f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandBush)
		{
			UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(0.93f, 0.291f, 3.479f), Quaternion.Euler(0f, 177.19f, 0f), mainland.transform);
		}
		// Snapshot taken after the bushes are placed but before the traps and GenerateFoliage run,
		// so objects spawned later are not in Explore.AllFoliageDestr.
		Explore.AllFoliageDestr = UnityEngine.Object.FindObjectsOfType(typeof(FoliageDestr)) as FoliageDestr[];
		// Fixed trap spots on three height tiers: 5 mud traps at y 0.076, 12 circle traps at 0.127
		// and 13 mud traps at 0.2661. Each spot rolls on its own against InitRandTraps. Type 3
		// (chance 1) places all 30, types with chance 0 place none, and type 2 places about 22 on
		// average (30 × 0.75).
		GameObject trap = additionalData.TrapCircMud;
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.1629f, 0.076f, 1.404f), Quaternion.Euler(-90f, 0f, 90f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.2488f, 0.076f, 1.442f), Quaternion.Euler(-89.9f, 0f, 97.65f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.346f, 0.076f, 1.772f), Quaternion.Euler(-90f, 0f, -1.957f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(0.154f, 0.076f, 1.774f), Quaternion.Euler(-90f, 0f, 88.01f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.289f, 0.076f, 1.608f), Quaternion.Euler(-90f, 0f, 43.01f), mainland.transform);
		}
		GameObject trapCirc = additionalData.TrapCirc;
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-0.279f, 0.127f, 2.151f), Quaternion.Euler(-90f, 0f, 137.15f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-0.044f, 0.127f, 2.178f), Quaternion.Euler(-90f, 0f, 48.72f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(0.834f, 0.127f, 2.76f), Quaternion.Euler(-90f, 0f, 3.754f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(0.625f, 0.127f, 2.699f), Quaternion.Euler(-90f, 0f, -172.64f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-0.334f, 0.127f, 2.864f), Quaternion.Euler(-90f, 0f, -89.1f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-0.143f, 0.127f, 2.72f), Quaternion.Euler(-90f, 0f, -269.03f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-0.073f, 0.127f, 2.873f), Quaternion.Euler(-90f, 0f, -91.359f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-0.521f, 0.127f, 2.123f), Quaternion.Euler(-90f, 0f, 0.897f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(0.284f, 0.127f, 2.14f), Quaternion.Euler(-90f, 0f, -180.23f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(0.705f, 0.127f, 2.158f), Quaternion.Euler(-90f, 0f, -180.23f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-1.13f, 0.127f, 2.697f), Quaternion.Euler(-90f, 0f, -270.23f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trapCirc, new Vector3(-0.78f, 0.127f, 2.364f), Quaternion.Euler(-90f, 0f, 0.8f), mainland.transform);
		}
		trap = additionalData.TrapCircMud;
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.128f, 0.2661f, 3.928f), Quaternion.Euler(-90f, 0f, 92.75f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.044f, 0.2661f, 3.989f), Quaternion.Euler(-90f, 0f, 80.7f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.205f, 0.2661f, 3.985f), Quaternion.Euler(-90f, 0f, 99.8f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.469f, 0.2661f, 3.773f), Quaternion.Euler(-90f, 0f, 68.47f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.458f, 0.2661f, 3.653f), Quaternion.Euler(-90f, 0f, -58.73f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-0.374f, 0.2661f, 3.719f), Quaternion.Euler(-90f, 0f, -180.93f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(0.22f, 0.2661f, 3.749f), Quaternion.Euler(-90f, 0f, 120.01f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(0.196f, 0.2661f, 3.661f), Quaternion.Euler(-90f, 0f, 236.817f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(0.107f, 0.2661f, 3.71f), Quaternion.Euler(-90f, 0f, 364.73f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(0.875f, 0.2661f, 3.638f), Quaternion.Euler(-90f, 0f, 92.06f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(1.054f, 0.2661f, 3.519f), Quaternion.Euler(-90f, 0f, -177.92f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-1.126f, 0.2661f, 3.604f), Quaternion.Euler(-90f, 0f, 92.06f), mainland.transform);
		}
		if (UnityEngine.Random.value < InitRandTraps)
		{
			UnityEngine.Object.Instantiate(trap, new Vector3(-1.249f, 0.2661f, 3.498f), Quaternion.Euler(-90f, 0f, 2.07f), mainland.transform);
		}
		// The totem UI is enabled only when tot_spoun1 was found. Both charge bars start at 0, and
		// the lights and break stages are reset so Update's thresholds start from a clean state.
		explore.Totems.SetActive(tot_spoun1 != null);
		explore.TotemL.value = 0f;
		explore.TotemR.value = 0f;
		explore.TotLightL.SetActive(false);
		explore.TotLightR.SetActive(false);
		explore.TotLightBOTH.SetActive(false);
		tot_destr_step_l = (tot_destr_step_r = 0);
		// Puts the player at a fixed start point on the lowest tier.
		explore.Personague.position = new Vector3(0.209f, 0.023011f, 0.9085f);
		// Allies come from the village prefab for type 7. Otherwise the zombie or normal support
		// prefab is used, depending on the ship's crew flag.
		if (SpawnAllies)
		{
			if (Explore.Level_Type == 7)
			{
				UnityEngine.Object.Instantiate(explore.SupportPrefabWillage, mainland.transform);
			}
			else if (T_Core.MyShip.isZombieCrew)
			{
				UnityEngine.Object.Instantiate(explore.zombieSupportPrefab, mainland.transform);
			}
			else
			{
				UnityEngine.Object.Instantiate(explore.SupportPrefab, mainland.transform);
			}
		}
		// The chained assignment zeroes the ship's position and its three target fields in one
		// statement. The ship is then made kinematic, has its collider and script disabled, and
		// its visuals and yaw set, so it stays put while the player is on land.
		T_Core.MyShip.transform.position = (T_Core.MyShip.MustBeHere = (T_Core.MyShip.MustBeHereSmooth = (T_Core.MyShip.PrevMustBeHere = Vector3.zero)));
		T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
		T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = false;
		T_Core.MyShip.enabled = false;
		T_Core.MyShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		T_Core.MyShip.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, -95.5f, 0f);
		// Must run before the skeleton loop, because it fills new_azt and CheckInAztec uses those
		// complexes to reject spawn points.
		GenerateFoliage(MinTrap, MaxTrap, MinBarel, MaxBarel);
		// Picks one of five zones with equal chance; each zone's y matches one of the trap tiers.
		// A point that CheckInAztec rejects does not reduce the count, so the loop keeps drawing
		// until the number of skeletons rolled earlier has been placed. With no parent, each
		// skeleton goes into the active scene.
		while (InitRandSkeletons > 0)
		{
			Vector3 spawn = new Vector3();
			switch (UnityEngine.Random.Range(0, 5))
			{
			case 0:
				spawn = new Vector3(UnityEngine.Random.Range(-0.508f, 0.518f), 0.076f, UnityEngine.Random.Range(1.633f, 1.91f));
				break;
			case 1:
				spawn = new Vector3(UnityEngine.Random.Range(-1.092f, 0.893f), 0.1276f, UnityEngine.Random.Range(2.33f, 2.902f));
				break;
			case 2:
				spawn = new Vector3(UnityEngine.Random.Range(-0.547f, 0.312f), 0.2661f, UnityEngine.Random.Range(3.53f, 4.188f));
				break;
			case 3:
				spawn = new Vector3(UnityEngine.Random.Range(-1.475f, -1.11f), 0.2661f, UnityEngine.Random.Range(3.52f, 3.86f));
				break;
			case 4:
				spawn = new Vector3(UnityEngine.Random.Range(0.889f, 1.248f), 0.2661f, UnityEngine.Random.Range(3.518f, 3.883f));
				break;
			}
			if (CheckInAztec(spawn))
			{
				UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, spawn, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
				InitRandSkeletons--;
			}
		}
		explore.JungleSound.Play();
		explore.SeaAmbient.volume = 0.11f;
		explore.BoardingSound.Stop();
		// Snapshot of every Skeleton, allies included. The win checks iterate this array, and the
		// spawn code in Update rebuilds it after each batch.
		Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
		NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
		NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
		// Picks a random energy index from 0 to 8. A matching event ID replaces it with a fixed
		// value, and a null event keeps the random one. The result indexes TotPowIcons, so that
		// array needs at least nine icons.
		explore.AwaitTotEnergy = UnityEngine.Random.Range(0, 9);
		NewEvent exploreAnsver = Explore.ExploreAnsver;
		if (exploreAnsver != null)
		{
			if (exploreAnsver.ID == "DLC_Land_1")
			{
				explore.AwaitTotEnergy = 3;
			}
			if (exploreAnsver.ID == "DLC_Land_2")
			{
				explore.AwaitTotEnergy = 4;
			}
			if (exploreAnsver.ID == "DLC_Land_3")
			{
				explore.AwaitTotEnergy = 5;
			}
			if (exploreAnsver.ID == "DLC_Land_4")
			{
				explore.AwaitTotEnergy = 0;
			}
			if (exploreAnsver.ID == "DLC_Land_5")
			{
				explore.AwaitTotEnergy = 1;
			}
			if (exploreAnsver.ID == "DLC_Land_6")
			{
				explore.AwaitTotEnergy = 2;
			}
			if (exploreAnsver.ID == "DLC_Land_7")
			{
				explore.AwaitTotEnergy = 6;
			}
			if (exploreAnsver.ID == "DLC_Land_8")
			{
				explore.AwaitTotEnergy = 7;
			}
			if (exploreAnsver.ID == "DLC_Land_9")
			{
				explore.AwaitTotEnergy = 8;
			}
			if (exploreAnsver.ID == "DLC_Land_10")
			{
				explore.AwaitTotEnergy = 1;
			}
			if (exploreAnsver.ID == "DLC_Land_11")
			{
				explore.AwaitTotEnergy = 4;
			}
			if (exploreAnsver.ID == "DLC_Land_12")
			{
				explore.AwaitTotEnergy = 8;
			}
		}
		explore.TotPower.sprite = explore.TotPowIcons[explore.AwaitTotEnergy];
		NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
	}

	/// <summary>
	/// Runs every frame: the escape point first, then each totem in turn, then a win check
	/// throttled to about twice a second that branches on the mission type.
	/// </summary>
	public override void Update()
	{
		// Escape triggers when the player is within 0.05 units (squared distance 0.0025) and holds
		// no weapon. The escaper is deactivated at once, so the exit sequence cannot run twice.
		if (escaper != null && escaper.gameObject.activeSelf)
		{
			float escapeDisst = (escaper.position - explore.Personague.position).sqrMagnitude;
			if (escapeDisst < 0.0025f && !explore.Weapon)
			{
				escaper.gameObject.SetActive(false);
				if (escapeDisst < 0.003f || (explore.PlayerDied && Explore.BoardingFinished))
				{
					// Exit sequence: set the static flag, return to the main camera, leave
					// boarding and reset the events point.
					Explore.PlayerExitFromLocation = true;
					H_camera.ChangeCamera("H_Camera_Main");
					explore.ExitBoarding(true, false);
					Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, string.Empty, string.Empty);
				}
			}
		}
		// Standing within about 0.057 units (squared 0.0032) charges TotemL by 1.2 per second.
		// Each threshold band (7–8, 14–15, 21–22) fires once, because the value is snapped to the
		// band's upper end and leaves the band. Starting from 0, the first band is reached after
		// about 5.8 seconds; the next two each take (14 − 8) / 1.2 = 5 seconds and (21 − 15) / 1.2
		// = 5 seconds.
		if (tot_spoun1 != null && tot_spoun1.gameObject.activeSelf)
		{
			float spounDist = (tot_spoun1.position - explore.Personague.position).sqrMagnitude;
			if (spounDist < 0.0032f)
			{
				// Set on every frame that the player is charging this totem.
				additionalData.TotLinkL.ProcIT = true;
				H_camera.ShakeRegular(3f);
				explore.TotemL.value += 1.2f * Time.deltaTime;
				if (explore.TotemL.value > 7f && explore.TotemL.value < 8f)
				{
					explore.TotemL.value = 8f;
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					// Three skeletons appear in a column 0.1 units to the left of the totem.
					// SpounFX is raised only around these Instantiate calls and lowered
					// afterwards. The skeleton list is then rebuilt so the win checks count the
					// new spawns.
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					additionalData.TotFxL[0].SetActive(true);
				}
				if (explore.TotemL.value > 14f && explore.TotemL.value < 15f)
				{
					explore.TotemL.value = 15f;
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					additionalData.TotFxL[1].SetActive(true);
					// If the right totem has not reached its first threshold, the left link's
					// first 20 children are dropped: each is unparented, scheduled for destruction
					// after 60 seconds and made non-kinematic so physics takes over.
					if (explore.TotemR.value < 8f)
					{
						tot_destr_step_l = 1;
						H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
						H_camera.ShakeOnce(40f);
						for (int i = 0; i < 20; i++)
						{
							additionalData.TotLinkL.Childs[i].parent = null;
							UnityEngine.Object.Destroy(additionalData.TotLinkL.Childs[i].gameObject, 60f);
							additionalData.TotLinkL.Childs[i].GetComponent<Rigidbody>().isKinematic = false;
						}
					}
				}
				if (explore.TotemL.value > 21f && explore.TotemL.value < 22f)
				{
					// Deactivating the spawn totem means the activeSelf check stops this whole
					// block on later frames, so the 22 stage runs once.
					tot_spoun1.gameObject.SetActive(false);
					explore.TotemL.value = 22f;
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					additionalData.TotFxL[2].SetActive(true);
					additionalData.TotFxL[3].SetActive(true);
					if (explore.TotemR.value < 14f)
					{
						H_camera.ShakeOnce(40f);
						H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
						// A second break happens only if the right bar is still under 14. From
						// stage 0 it drops the first 20 children; from stage 1 it drops children
						// 20–35 and turns off all four left effects, reaching stage 2.
						if (tot_destr_step_l == 0)
						{
							for (int i = 0; i < 20; i++)
							{
								tot_destr_step_l = 1;
								additionalData.TotLinkL.Childs[i].parent = null;
								UnityEngine.Object.Destroy(additionalData.TotLinkL.Childs[i].gameObject, 60f);
								additionalData.TotLinkL.Childs[i].GetComponent<Rigidbody>().isKinematic = false;
							}
						}
						else
						{
							for (int i = 20; i < 36; i++)
							{
								tot_destr_step_l = 2;
								additionalData.TotLinkL.Childs[i].parent = null;
								additionalData.TotLinkL.Childs[i].GetComponent<Rigidbody>().isKinematic = false;
								additionalData.TotFxL[0].SetActive(false);
								additionalData.TotFxL[1].SetActive(false);
								additionalData.TotFxL[2].SetActive(false);
								additionalData.TotFxL[3].SetActive(false);
							}
						}
					}
					// Lighting the second totem enables the totem power. The argument is true only
					// if neither link reached stage 2. Charging left alone breaks both halves
					// (step_l = 2), so EnaTotPow(false). If both totems pass 8 before either
					// reaches 15, nothing breaks and EnaTotPow(true).
					if (!explore.TotLightL.activeSelf)
					{
						explore.TotLightL.SetActive(true);
						if (explore.TotLightR.activeSelf)
						{
							explore.EnaTotPow(tot_destr_step_l != 2 && tot_destr_step_r != 2);
						}
					}
				}
			}
		}
		// Mirror of the left totem. It uses TotemR, spawns 0.1 units to the right, uses the
		// TotLinkR children and TotFxR effects, and tests TotemL in its cross-checks.
		if (tot_spoun2 != null && tot_spoun2.gameObject.activeSelf)
		{
			float spounDist = (tot_spoun2.position - explore.Personague.position).sqrMagnitude;
			if (spounDist < 0.0032f)
			{
				additionalData.TotLinkR.ProcIT = true;
				H_camera.ShakeRegular(3f);
				explore.TotemR.value += 1.2f * Time.deltaTime;
				if (explore.TotemR.value > 7f && explore.TotemR.value < 8f)
				{
					explore.TotemR.value = 8f;
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					additionalData.TotFxR[0].SetActive(true);
				}
				if (explore.TotemR.value > 14f && explore.TotemR.value < 15f)
				{
					explore.TotemR.value = 15f;
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					additionalData.TotFxR[1].SetActive(true);
					if (explore.TotemL.value < 8f)
					{
						tot_destr_step_r = 1;
						H_camera.ShakeOnce(40f);
						H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
						for (int i = 0; i < 20; i++)
						{
							additionalData.TotLinkR.Childs[i].parent = null;
							UnityEngine.Object.Destroy(additionalData.TotLinkR.Childs[i].gameObject, 60f);
							additionalData.TotLinkR.Childs[i].GetComponent<Rigidbody>().isKinematic = false;
						}
					}
				}
				if (explore.TotemR.value > 21f && explore.TotemR.value < 22f)
				{
					tot_spoun2.gameObject.SetActive(false);
					explore.TotemR.value = 22f;
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0f), H_math.ZeroAngle);
					UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					additionalData.TotFxR[2].SetActive(true);
					additionalData.TotFxR[3].SetActive(true);
					if (explore.TotemL.value < 14f)
					{
						H_camera.ShakeOnce(40f);
						H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
						if (tot_destr_step_r == 0)
						{
							for (int i = 0; i < 20; i++)
							{
								tot_destr_step_r = 1;
								additionalData.TotLinkR.Childs[i].parent = null;
								UnityEngine.Object.Destroy(additionalData.TotLinkR.Childs[i].gameObject, 60f);
								additionalData.TotLinkR.Childs[i].GetComponent<Rigidbody>().isKinematic = false;
							}
						}
						else
						{
							for (int i = 20; i < 36; i++)
							{
								tot_destr_step_r = 2;
								additionalData.TotLinkR.Childs[i].parent = null;
								additionalData.TotLinkR.Childs[i].GetComponent<Rigidbody>().isKinematic = false;
								additionalData.TotFxR[0].SetActive(false);
								additionalData.TotFxR[1].SetActive(false);
								additionalData.TotFxR[2].SetActive(false);
								additionalData.TotFxR[3].SetActive(false);
							}
						}
					}
					if (!explore.TotLightR.activeSelf)
					{
						explore.TotLightR.SetActive(true);
						if (explore.TotLightL.activeSelf)
						{
							explore.EnaTotPow(tot_destr_step_l != 2 && tot_destr_step_r != 2);
						}
					}
				}
			}
		}
		// Throttle: the check below runs once the accumulated time passes 0.5 seconds, then
		// resets. It is also skipped while mainland is not loaded.
		timer_check_win += Time.deltaTime;
		if (timer_check_win <= 0.5f || mainland == null)
		{
			return;
		}
		timer_check_win = 0f;
		// Once the mission is won, none of the checks below need to run again.
		if (explore.Winner)
		{
			return;
		}
		// Type 0 counts living enemies (not allied and HP > 0). It shows the first `live` of 24
		// marker children, and the bar divides by the full array length, which includes allies and
		// destroyed entries. For example, 10 living out of 20 entries gives 0.5.
		if (Explore.Level_Type == 0)
		{
			int live = 0;
			foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
			{
				if (skeleton != null && !skeleton.Allay && skeleton.HP > 0f)
				{
					live++;
				}
			}
			// The null test relies on Unity's destroyed-object equality. It becomes true after the
			// win branch destroys LevelTYPE[0].
			if (additionalData.LevelTYPE[0] != null)
			{
				for (int j = 0; j < 24; j++)
				{
					additionalData.LevelTYPE[0].transform.GetChild(0).GetChild(j).gameObject.SetActive(j < live);
				}
			}
			explore.CntBar.value = (float)live / (float)Explore.AllEnemOrAllay.Length;
			if (live == 0 && !explore.Winner)
			{
				explore.Winner = true;
				explore.LandQwestCounter.SetActive(false);
				UnityEngine.Object.Destroy(additionalData.LevelTYPE[0]);
				DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
				explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
			}
		}
		if (Explore.Level_Type == 1)
		{
			// Key counts are raised elsewhere; the bar reads keys / 3, so 2 keys give about 0.67,
			// and exactly 3 keys win.
			explore.CntBar.value = (float)Explore.LandQwestKeys / 3f;
			if (Explore.LandQwestKeys == 3 && !explore.Winner)
			{
				explore.Winner = true;
				explore.LandQwestCounter.SetActive(false);
				DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
				explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
			}
		}
		if (Explore.Level_Type == 2)
		{
			// Type 2 wins when 5 FireTrail objects flagged Final are also Burned; 3 of them give a
			// bar of 0.6.
			if (temp_array == null || temp_array.Length == 0)
			{
				temp_array = UnityEngine.Object.FindObjectsOfType(typeof(FireTrail)) as FireTrail[];
			}
			int burned = 0;
			foreach (FireTrail trail in temp_array)
			{
				if (trail.Final && trail.Burned)
				{
					burned++;
				}
			}
			explore.CntBar.value = (float)burned / 5f;
			if (burned == 5 && !explore.Winner)
			{
				explore.Winner = true;
				explore.LandQwestCounter.SetActive(false);
				DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
				explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
			}
		}
		// Type 3 has no counter goal. It wins on the first throttled check, about half a second
		// in, and spawns the exit at once without hiding the counter panel.
		if (Explore.Level_Type == 3 && !explore.Winner)
		{
			explore.Winner = true;
			DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
		}
		if (Explore.Level_Type == 5)
		{
			// Type 5 sums the HP of living enemy crab skeletons against 600; two crabs at 150 each
			// give 0.5. The win comes when no such HP is left.
			float hp = 0f;
			foreach (Skeleton allie in Explore.AllEnemOrAllay)
			{
				if (allie != null && !allie.Allay && allie.HP > 0f && allie.IsCrabe)
				{
					hp += allie.HP;
				}
			}
			explore.CntBar.value = hp / 600f;
			if (hp <= 0.0 && !explore.Winner)
			{
				explore.Winner = true;
				explore.LandQwestCounter.SetActive(false);
				DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
				explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
			}
		}
		if (Explore.Level_Type == 6)
		{
			explore.CntBar.value = (float)Explore.LandQwestKeys / 3f;
			if (Explore.LandQwestKeys == 3 && !explore.Winner)
			{
				explore.Winner = true;
				explore.LandQwestCounter.SetActive(false);
				DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
				explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
			}
		}
		// Type 7 is a wave defence. Enemies and allies that are still alive are counted
		// separately, and the bar shows allies out of 11.
		if (Explore.Level_Type == 7)
		{
			int enemies = 0;
			int allies = 0;
			foreach (Skeleton skel in Explore.AllEnemOrAllay)
			{
				if (skel != null && skel.HP > 0f)
				{
					if (!skel.Allay)
					{
						enemies++;
					}
					else
					{
						allies++;
					}
				}
			}
			explore.CntBar.value = (float)allies / 11f;
			// Each check that finds no living enemy advances the wave. Type 7 starts with no
			// skeletons, so the first check starts wave 1. Waves 1–5 spawn 7, 8, 9, 10 and 11
			// skeletons around set points with random jitter, 45 in total, and wave 6 wins.
			if (enemies == 0 && !explore.Winner)
			{
				Explore.LandQwestWaves++;
				switch (Explore.LandQwestWaves)
				{
				case 1:
				{
					for (int j = 0; j < 7; j++)
					{
						UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(-0.47f, 0.127f, 2.35f) + new Vector3(UnityEngine.Random.Range(-0.14f, 0.14f), 0f, UnityEngine.Random.Range(-0.07f, 0.07f)), H_math.ZeroAngle);
					}
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					break;
				}
				case 2:
				{
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					for (int k = 0; k < 8; k++)
					{
						UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(0.21f, 0.127f, 2.3f) + new Vector3(UnityEngine.Random.Range(-0.14f, 0.14f), 0f, UnityEngine.Random.Range(-0.07f, 0.07f)), H_math.ZeroAngle);
					}
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					break;
				}
				case 3:
				{
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					for (int l = 0; l < 9; l++)
					{
						UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(-0.8f, 0.266f, 3.67f) + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0f, UnityEngine.Random.Range(-0.03f, 0.03f)), H_math.ZeroAngle);
					}
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					break;
				}
				case 4:
				{
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					for (int m = 0; m < 10; m++)
					{
						UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(0.622f, 0.266f, 3.63f) + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0f, UnityEngine.Random.Range(-0.03f, 0.03f)), H_math.ZeroAngle);
					}
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					break;
				}
				case 5:
				{
					Explore.SpounSFX = true;
					Explore.SpounFX = true;
					for (int n = 0; n < 11; n++)
					{
						UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(-0.09f, 0.266f, 3.55f) + new Vector3(UnityEngine.Random.Range(-0.35f, 0.35f), 0f, UnityEngine.Random.Range(-0.05f, 0.05f)), H_math.ZeroAngle);
					}
					Explore.SpounFX = false;
					Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
					break;
				}
				case 6:
					explore.Winner = true;
					explore.LandQwestCounter.SetActive(false);
					DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
					explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
					break;
				}
			}
		}
		// Everything below applies to type 8 only.
		if (Explore.Level_Type != 8)
		{
			return;
		}
		// The bar is fort HP out of 100. At zero or below, the destroyed fort pieces replace the
		// intact ones and two blasts play at FortDestr[0] and FortDestr[1], so that array needs at
		// least two entries.
		explore.CntBar.value = (float)Explore.LandFortHP / 100f;
		if (Explore.LandFortHP <= 0 && !explore.Winner)
		{
			for (int i = 0; i < additionalData.FortDestr.Length; i++)
			{
				additionalData.FortDestr[i].SetActive(true);
			}
			for (int i = 0; i < additionalData.FortUnDestr.Length; i++)
			{
				additionalData.FortUnDestr[i].SetActive(false);
			}
			T_Core.MySelf.PutEpicBoom(additionalData.FortDestr[0].transform.position);
			T_Core.MySelf.PutEpicBoom(additionalData.FortDestr[1].transform.position);
			explore.Winner = true;
			explore.LandQwestCounter.SetActive(false);
			DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
			explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
		}
	}

	/// <summary>
	/// Runs every frame for background effects: the fortress artillery for type 8, then the exit
	/// gate check for every type.
	/// </summary>
	public override void UpdateBackgroundMechanics()
	{
		if (Explore.Level_Type == 8)
		{
			// Fires the follow-up shots of the current volley, one each time the sub-timer drops
			// below zero, until the count reaches 0.
			if (fort_shoot_us_count > 0)
			{
				fort_shoot_us_sub_timer -= Time.deltaTime;
				if (fort_shoot_us_sub_timer < 0f)
				{
					fort_shoot_us_count--;
					fort_shoot_us_sub_timer = UnityEngine.Random.Range(0.15f, 0.6f);
					// The aim point is 0.02 ahead of the player and 0.476 up, scattered by up to
					// ±0.095 (0.4 × 0.238) in x and z. Its height is then replaced by SetZcoord's
					// value for that point plus 0.00119, so the telegraph sits just above the
					// ground.
					explore.trace = explore.Personague.position + explore.Personague.forward * 0.02f + Vector3.up * 2f * 0.238f;
					explore.trace.x += UnityEngine.Random.Range(-0.4f, 0.4f) * 0.238f;
					explore.trace.z += UnityEngine.Random.Range(-0.4f, 0.4f) * 0.238f;
					explore.trace.y = explore.SetZcoord(explore.trace) + 0.00119f;
					GameObject shot = UnityEngine.Object.Instantiate(explore.HitFromShipTelegraph, explore.trace, H_math.ZeroAngle);
					shot.GetComponent<LandShoot>().FromFort = true;
				}
			}
			// After more than 8 seconds the timer resets to a value between −1 and 1, so later
			// volleys come every 7–9 seconds. While fort HP is zero or below, no volley is fired,
			// but the timer keeps cycling.
			fort_shoot_us_timer += Time.deltaTime;
			if (fort_shoot_us_timer > 8f)
			{
				fort_shoot_us_timer = UnityEngine.Random.Range(-1f, 1f);
				if (Explore.LandFortHP > 0)
				{
					// The opening shot of a volley uses a tight spread of ±0.02 × 0.238 and then
					// arms 3 or 4 follow-up shots, because the integer Range(3, 5) excludes 5.
					explore.trace = explore.Personague.position + explore.Personague.forward * 0.02f + Vector3.up * 2f * 0.238f;
					explore.trace.x += UnityEngine.Random.Range(-0.02f, 0.02f) * 0.238f;
					explore.trace.z += UnityEngine.Random.Range(-0.02f, 0.02f) * 0.238f;
					explore.trace.y = explore.SetZcoord(explore.trace) + 0.00119f;
					fort_shoot_us_sub_timer = UnityEngine.Random.Range(0.15f, 0.6f);
					fort_shoot_us_count = UnityEngine.Random.Range(3, 5);
					GameObject shot = UnityEngine.Object.Instantiate(explore.HitFromShipTelegraph, explore.trace, H_math.ZeroAngle);
					shot.GetComponent<LandShoot>().FromFort = true;
				}
			}
		}
		// The gate check is skipped while no exit area exists or while the player is dead.
		if (DoorOpenAreaInited == null || explore.PlayerDied)
		{
			return;
		}
		float doorOpenDist = (DoorOpenAreaInited.transform.position - explore.Personague.position).sqrMagnitude;
		// Within about 0.055 units (squared 0.003) the gates open. DestroyImmediate nulls the
		// reference in the same frame, so OpenGates runs once.
		if (doorOpenDist < 0.003f)
		{
			explore.OpenGates();
			UnityEngine.Object.DestroyImmediate(DoorOpenAreaInited);
		}
	}

	/// <summary>
	/// Rejects a point within 0.1 units of any placed complex, measured as a full 3D distance, so
	/// height counts too. For type 6 it also rejects points within 0.23 of the house markers. For
	/// example, with a complex at (0, 0.08, 1.6), the point (0.06, 0.08, 1.65) is about 0.078 away
	/// and is rejected.
	/// </summary>
	private bool CheckInAztec(Vector3 coord)
	{
		if (Explore.Level_Type == 6)
		{
			foreach (Transform treecheck in additionalData.HousesCheckAsAztectNoFoliage)
			{
				if ((coord - treecheck.position).magnitude < 0.23f)
				{
					return false;
				}
			}
		}
		for (int i = 0; i < new_azt.Length; i++)
		{
			if (new_azt[i] == null)
			{
				continue;
			}
			if ((coord - new_azt[i].transform.position).magnitude < 0.1f)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Multiplies the prefab's own scale by scale × 0.238; a factor of 0.85, for example, shrinks
	/// the prefab to about 0.202 of its size.
	/// </summary>
	private void InstantiateTree(GameObject tree, Vector3 position, Quaternion rotation, Transform root, float scale)
	{
		GameObject tree_ = UnityEngine.Object.Instantiate(tree, position, rotation, root);
		tree_.transform.localScale *= scale * 0.238f;
	}

	/// <summary>
	/// Lays out complexes, foliage bands, barrels and traps. Most positions are given in layout
	/// units and multiplied by scaler (0.238) into world space; z 6.499, for example, becomes about
	/// 1.547. The default arguments give no traps and one or two barrel clusters per area.
	/// </summary>
	private void GenerateFoliage(int mintrp = 0, int maxtrp = 0, int minBarel = 1, int MaxBarel = 3)
	{
		float deckY = 0.537f;
		float deckY2 = 0.321f;
		int levelType = Explore.Level_Type;
		float scaler = 0.238f;
		GameObject[] leafs = explore.Fol_Low;
		GameObject[] mid = explore.Fol_Mid;
		GameObject[] big = explore.Fol_Big;
		GameObject[] large = explore.Fol_Larg;
		GameObject[] huge = explore.Fol_Huge;
		GameObject barrel = explore.Barrel;
		// Slot 0 gets 0 or 1 complex, and types 1 and 8 force 1. It uses index 0–8 with a yaw that
		// is a multiple of 45°; types 1 and 8 use index 9–10 with any whole-degree yaw.
		int count = UnityEngine.Random.Range(0, 2);
		if (levelType == 1)
		{
			count = 1;
		}
		if (levelType == 8)
		{
			count = 1;
		}
		for (int i = 0; i < count; i++)
		{
			int randAz = UnityEngine.Random.Range(0, 9);
			float angle = (float)UnityEngine.Random.Range(0, 8) * 45f;
			if (levelType == 1)
			{
				randAz = UnityEngine.Random.Range(9, 11);
				angle = UnityEngine.Random.Range(0, 360);
			}
			if (levelType == 8)
			{
				randAz = UnityEngine.Random.Range(9, 11);
				angle = UnityEngine.Random.Range(0, 360);
			}
			new_azt[0] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[randAz], new Vector3(UnityEngine.Random.Range(-1.481f, -0.456f), deckY2, UnityEngine.Random.Range(6.499f, 7.501f)) * scaler, Quaternion.Euler(0f, angle, 0f));
			new_azt[0].transform.parent = mainland.transform;
		}
		// Slot 1 always gets one complex. Type 8 always uses index 9, and type 1 does so with a
		// 75% chance.
		count = 1;
		for (int i = 0; i < count; i++)
		{
			int randAz = UnityEngine.Random.Range(0, 9);
			float angle = (float)UnityEngine.Random.Range(0, 8) * 45f;
			if (levelType == 1 && UnityEngine.Random.value > 0.25f)
			{
				randAz = 9;
				angle = UnityEngine.Random.Range(0, 360);
			}
			if (levelType == 8)
			{
				randAz = 9;
				angle = UnityEngine.Random.Range(0, 360);
			}
			new_azt[1] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[randAz], new Vector3(UnityEngine.Random.Range(0.069f, 1.541f), deckY2, UnityEngine.Random.Range(7.077f, 7.52f)) * scaler, Quaternion.Euler(0f, angle, 0f));
			new_azt[1].transform.parent = mainland.transform;
		}
		// Slot 2 gets 0 or 1 by default; types 1, 5 and 8 force 1, and types 2, 6 and 7 force 0.
		// Here only y is scaled, while x and the fixed z 2.747 are used as given.
		count = UnityEngine.Random.Range(0, 2);
		if (levelType == 1)
		{
			count = 1;
		}
		if (levelType == 2)
		{
			count = 0;
		}
		if (levelType == 8)
		{
			count = 1;
		}
		if (levelType == 5)
		{
			count = 1;
		}
		if (levelType == 6)
		{
			count = 0;
		}
		if (levelType == 7)
		{
			count = 0;
		}
		for (int i = 0; i < count; i++)
		{
			int randAz = UnityEngine.Random.Range(0, 9);
			float angle = (float)UnityEngine.Random.Range(0, 8) * 45f;
			if (levelType == 1 && UnityEngine.Random.value > 0.25f)
			{
				randAz = UnityEngine.Random.Range(9, 11);
				angle = UnityEngine.Random.Range(0, 360);
			}
			if (levelType == 8 && UnityEngine.Random.value > 0.5f)
			{
				randAz = UnityEngine.Random.Range(9, 11);
				angle = UnityEngine.Random.Range(0, 360);
			}
			if (levelType == 5 && UnityEngine.Random.value > 0.5f)
			{
				randAz = 11;
				angle = UnityEngine.Random.Range(0, 360);
			}
			new_azt[2] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[randAz], new Vector3(UnityEngine.Random.Range(-0.854f, -0.246f), (deckY - 0.0015f) * scaler, 2.747f), Quaternion.Euler(0f, angle, 0f));
			new_azt[2].transform.parent = mainland.transform;
		}
		// Slot 3 gets one complex except for types 2, 6 and 7. Type 5 always uses index 11, and
		// type 1 uses 9–10.
		count = 1;
		if (levelType == 2)
		{
			count = 0;
		}
		if (levelType == 6)
		{
			count = 0;
		}
		if (levelType == 7)
		{
			count = 0;
		}
		for (int i = 0; i < count; i++)
		{
			int randAz = UnityEngine.Random.Range(0, 9);
			float angle = (float)UnityEngine.Random.Range(0, 8) * 45f;
			if (levelType == 1)
			{
				randAz = UnityEngine.Random.Range(9, 11);
				angle = UnityEngine.Random.Range(0, 360);
			}
			if (levelType == 5)
			{
				randAz = 11;
				angle = UnityEngine.Random.Range(0, 360);
			}
			new_azt[3] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[randAz], new Vector3(UnityEngine.Random.Range(0.133f, 0.451f), (deckY - 0.0015f) * scaler, UnityEngine.Random.Range(2.35f, 2.684f)), Quaternion.Euler(0f, angle, 0f));
			new_azt[3].transform.parent = mainland.transform;
		}
		// Slot 5 goes on the top tier, with the same type exclusions as slot 3. Type 5 uses index
		// 11 there; other types use 0–8. Slot 4 is not written anywhere in this method.
		count = 1;
		if (levelType == 2)
		{
			count = 0;
		}
		if (levelType == 6)
		{
			count = 0;
		}
		if (levelType == 7)
		{
			count = 0;
		}
		int azt;
		for (int i = 0; i < count; i++)
		{
			if (levelType == 5)
			{
				new_azt[5] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[11], new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.12f, UnityEngine.Random.Range(15.5f, 16.68f)) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f));
			}
			else
			{
				new_azt[5] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[UnityEngine.Random.Range(0, 9)], new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.12f, UnityEngine.Random.Range(15.5f, 16.68f)) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f));
			}
			new_azt[5].transform.parent = mainland.transform;
		}
		// The body runs only when i is 0, so at most one complex is placed. Range(1, 3) gives 1 or
		// 2, so slot 6 is always filled. Type 2 limits the index to 0–5.
		count = UnityEngine.Random.Range(1, 3);
		for (int i = 0; i < count; i++)
		{
			if (i != 0)
			{
				continue;
			}
			azt = UnityEngine.Random.Range(0, 9);
			if (levelType == 1)
			{
				azt = UnityEngine.Random.Range(9, 11);
			}
			if (levelType == 8)
			{
				azt = UnityEngine.Random.Range(9, 11);
			}
			if (levelType == 2)
			{
				azt = UnityEngine.Random.Range(0, 6);
			}
			new_azt[6] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[azt], new Vector3(4.507f, 1.12f, 15.668f) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f));
			new_azt[6].transform.parent = mainland.transform;
		}
		// Range(0, 3) gives 0, 1 or 2, so slot 7 gets its one complex two times out of three.
		count = UnityEngine.Random.Range(0, 3);
		for (int i = 0; i < count; i++)
		{
			if (i != 0)
			{
				continue;
			}
			azt = UnityEngine.Random.Range(0, 9);
			if (levelType == 8)
			{
				azt = UnityEngine.Random.Range(9, 11);
			}
			if (levelType == 2)
			{
				azt = UnityEngine.Random.Range(0, 6);
			}
			new_azt[7] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[azt], new Vector3(-5.452f, 1.12f, 15.668f) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f));
			new_azt[7].transform.parent = mainland.transform;
		}
		// From here on, each band draws a count and random points inside a rectangle at a fixed
		// layout height. Low and mid plants are not checked against complexes; large, huge and
		// some big plants go through CheckInAztec, and rejected points are simply skipped. Scale
		// factors: low 0.85, mid 0.8, big 0.7, large 0.85–0.9, huge 0.8.
		count = UnityEngine.Random.Range(8, 17);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-2.195f, 1.418f), 0.103f, UnityEngine.Random.Range(3.7f, 5.28f)) * scaler;
			// Skips points within 0.0244 × 0.238 ≈ 0.0058 of the fire camp; a skipped point is not
			// redrawn. fire_camp must already be set, which Prepare ensures.
			if ((pos - fire_camp.position).magnitude > 0.0244f * scaler)
			{
				InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
			}
		}
		count = UnityEngine.Random.Range(6, 10);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-2.195f, 1.418f), 0.103f, UnityEngine.Random.Range(3.7f, 5.28f)) * scaler;
			if ((pos - fire_camp.position).magnitude > 0.0244f * scaler)
			{
				InstantiateTree(mid[UnityEngine.Random.Range(0, mid.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
			}
		}
		// Second tier at deckY2, over the same area where the complexes in slots 0 and 1 were
		// placed.
		count = UnityEngine.Random.Range(8, 14);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), deckY2, UnityEngine.Random.Range(5.703f, 8.049f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
		}
		count = UnityEngine.Random.Range(2, 6);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(mid[UnityEngine.Random.Range(0, mid.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), deckY2, UnityEngine.Random.Range(5.703f, 8.049f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
		}
		count = UnityEngine.Random.Range(1, 3);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(big[UnityEngine.Random.Range(0, big.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), deckY2, UnityEngine.Random.Range(5.703f, 8.049f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
		}
		count = UnityEngine.Random.Range(3, 6);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), deckY2, UnityEngine.Random.Range(5.703f, 8.049f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(large[UnityEngine.Random.Range(0, large.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.9f);
			}
		}
		count = UnityEngine.Random.Range(2, 5);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], new Vector3(UnityEngine.Random.Range(1.267f, 2.17f), deckY2, UnityEngine.Random.Range(6.703f, 8.049f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
		}
		count = UnityEngine.Random.Range(0, 3);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(1.267f, 2.17f), deckY2, UnityEngine.Random.Range(6.703f, 8.049f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(large[UnityEngine.Random.Range(0, large.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
			}
		}
		// Third tier at deckY, the widest band, with the largest counts of low and mid plants.
		count = UnityEngine.Random.Range(30, 40);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), deckY, UnityEngine.Random.Range(8.968f, 12.074f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
		}
		count = UnityEngine.Random.Range(20, 27);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(mid[UnityEngine.Random.Range(0, mid.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), deckY, UnityEngine.Random.Range(8.968f, 12.074f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
		}
		count = UnityEngine.Random.Range(4, 6);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(big[UnityEngine.Random.Range(0, big.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), deckY, UnityEngine.Random.Range(8.968f, 12.074f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
		}
		count = UnityEngine.Random.Range(12, 18);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), deckY, UnityEngine.Random.Range(8.968f, 12.074f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(large[UnityEngine.Random.Range(0, large.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
			}
		}
		count = UnityEngine.Random.Range(1, 4);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), deckY, UnityEngine.Random.Range(8.968f, 12.074f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(huge[UnityEngine.Random.Range(0, huge.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
			}
		}
		// Left side extension of the third tier, with low and mid plants only.
		count = UnityEngine.Random.Range(10, 15);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], new Vector3(UnityEngine.Random.Range(-5.09f, -3.514f), deckY, UnityEngine.Random.Range(9.941f, 12.074f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
		}
		count = UnityEngine.Random.Range(4, 8);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(mid[UnityEngine.Random.Range(0, mid.Length)], new Vector3(UnityEngine.Random.Range(-5.09f, -3.514f), deckY, UnityEngine.Random.Range(9.941f, 12.074f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
		}
		// Top tier at layout height 1.122, around the slot 5 complex.
		count = UnityEngine.Random.Range(12, 20);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
		}
		count = UnityEngine.Random.Range(11, 15);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(mid[UnityEngine.Random.Range(0, mid.Length)], new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
		}
		count = UnityEngine.Random.Range(2, 5);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(big[UnityEngine.Random.Range(0, big.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
			}
		}
		count = UnityEngine.Random.Range(5, 7);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(large[UnityEngine.Random.Range(0, large.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
			}
		}
		// Zero or one huge plant on the top tier; none for type 6.
		count = UnityEngine.Random.Range(0, 2);
		if (levelType == 6)
		{
			count = 0;
		}
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(huge[UnityEngine.Random.Range(0, huge.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
			}
		}
		// Right side area of the top tier, near the slot 6 complex.
		count = UnityEngine.Random.Range(4, 8);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
		}
		count = UnityEngine.Random.Range(5, 8);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(mid[UnityEngine.Random.Range(0, mid.Length)], new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
		}
		count = UnityEngine.Random.Range(0, 2);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(big[UnityEngine.Random.Range(0, big.Length)], new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
		}
		count = UnityEngine.Random.Range(0, 3);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(large[UnityEngine.Random.Range(0, large.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
			}
		}
		// Left side area of the top tier, near the slot 7 complex.
		count = UnityEngine.Random.Range(4, 8);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(leafs[UnityEngine.Random.Range(0, leafs.Length)], new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
		}
		count = UnityEngine.Random.Range(5, 8);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(mid[UnityEngine.Random.Range(0, mid.Length)], new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
		}
		count = UnityEngine.Random.Range(0, 2);
		for (int i = 0; i < count; i++)
		{
			InstantiateTree(big[UnityEngine.Random.Range(0, big.Length)], new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
		}
		count = UnityEngine.Random.Range(0, 3);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler;
			if (CheckInAztec(pos))
			{
				InstantiateTree(large[UnityEngine.Random.Range(0, large.Length)], pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
			}
		}
		// Barrel clusters on the second tier; Range(1, 3) gives 1 or 2, and Range(0, 0) returns 0.
		// An accepted cluster has one barrel, a second one 39% of the time (61–99 out of 0–99) and
		// a third 19% of the time (81–99). The extra barrels' offsets are not checked.
		count = UnityEngine.Random.Range(minBarel, MaxBarel);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-1.481f, 1.541f), deckY2 + 0.0641f, UnityEngine.Random.Range(6.499f, 7.52f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(barrel, pos, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				if (UnityEngine.Random.Range(0, 100) > 60)
				{
					UnityEngine.Object.Instantiate(barrel, pos + new Vector3(0.07f, 0f, 0.0724f) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				}
				if (UnityEngine.Random.Range(0, 100) > 80)
				{
					UnityEngine.Object.Instantiate(barrel, pos + new Vector3(0.102f, 0f, -0.026f) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				}
			}
		}
		// The same cluster rule applied on the third tier, at layout height 0.5961.
		count = UnityEngine.Random.Range(minBarel, MaxBarel);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-4.118f, 3.473f), 0.5961f, UnityEngine.Random.Range(10.454f, 11.64f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(barrel, pos, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				if (UnityEngine.Random.Range(0, 100) > 60)
				{
					UnityEngine.Object.Instantiate(barrel, pos + new Vector3(0.07f, 0f, 0.0724f) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				}
				if (UnityEngine.Random.Range(0, 100) > 80)
				{
					UnityEngine.Object.Instantiate(barrel, pos + new Vector3(0.102f, 0f, -0.026f) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				}
			}
		}
		// One cluster on the top tier, except for type 2. It can get a second barrel but never a
		// third.
		count = 1;
		if (levelType == 2)
		{
			count = 0;
		}
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.1841f, UnityEngine.Random.Range(15.5f, 16.68f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(barrel, pos, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				if (UnityEngine.Random.Range(0, 100) > 60)
				{
					UnityEngine.Object.Instantiate(barrel, pos + new Vector3(0.07f, 0f, 0.0724f) * scaler, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
				}
			}
		}
		// Type 2 gets extra single barrels in both side areas of the top tier. The right side is
		// checked against complexes; the left side is not.
		if (levelType == 2)
		{
			count = UnityEngine.Random.Range(minBarel, MaxBarel);
			for (int i = 0; i < count; i++)
			{
				Vector3 pos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler;
				if (CheckInAztec(pos))
				{
					UnityEngine.Object.Instantiate(barrel, pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform);
				}
			}
			count = UnityEngine.Random.Range(minBarel, MaxBarel);
			for (int i = 0; i < count; i++)
			{
				UnityEngine.Object.Instantiate(barrel, new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform);
			}
		}
		// Mud traps on the second tier. Their count is Range(mintrp, maxtrp), so type 0 gets 1 or
		// 2. Extra traps use the barrel offsets scaled up four times, and each trap is parented to
		// mainland after it is created.
		count = UnityEngine.Random.Range(mintrp, maxtrp);
		GameObject trap = additionalData.TrapMud;
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-1.481f, 1.541f), deckY2, UnityEngine.Random.Range(6.499f, 7.52f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(trap, pos, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				if (UnityEngine.Random.Range(0, 100) > 60)
				{
					UnityEngine.Object.Instantiate(trap, pos + new Vector3(0.07f, 0f, 0.0724f) * scaler * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				}
				if (UnityEngine.Random.Range(0, 100) > 80)
				{
					UnityEngine.Object.Instantiate(trap, pos + new Vector3(0.102f, 0f, -0.026f) * scaler * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				}
			}
		}
		count = UnityEngine.Random.Range(mintrp, maxtrp);
		// Standard traps on the third tier, at layout height 0.532, with the same count and
		// follow-up rule.
		trap = additionalData.Trap;
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-4.118f, 3.473f), 0.532f, UnityEngine.Random.Range(10.454f, 11.64f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(trap, pos, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				if (UnityEngine.Random.Range(0, 100) > 60)
				{
					UnityEngine.Object.Instantiate(trap, pos + new Vector3(0.07f, 0f, 0.0724f) * scaler * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				}
				if (UnityEngine.Random.Range(0, 100) > 80)
				{
					UnityEngine.Object.Instantiate(trap, pos + new Vector3(0.102f, 0f, -0.026f) * scaler * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				}
			}
		}
		// Integer division shrinks the top tier count. For type 0, Range(1, 3 / 2) is Range(1, 1),
		// which returns 1.
		trap = additionalData.TrapMud;
		count = UnityEngine.Random.Range(mintrp, maxtrp / 2);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.122f, UnityEngine.Random.Range(15.5f, 16.68f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(trap, pos, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				if (UnityEngine.Random.Range(0, 100) > 60)
				{
					UnityEngine.Object.Instantiate(trap, pos + new Vector3(0.07f, 0f, 0.0724f) * scaler * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				}
				if (UnityEngine.Random.Range(0, 100) > 80)
				{
					UnityEngine.Object.Instantiate(trap, pos + new Vector3(0.102f, 0f, -0.026f) * scaler * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
				}
			}
		}
		// The side areas use Range(mintrp / 2, maxtrp / 3); for type 0 this is Range(0, 1), so no
		// traps are placed there.
		count = UnityEngine.Random.Range(mintrp / 2, maxtrp / 3);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(trap, pos, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
			}
		}
		count = UnityEngine.Random.Range(mintrp / 2, maxtrp / 3);
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * scaler;
			if (CheckInAztec(pos))
			{
				UnityEngine.Object.Instantiate(trap, pos, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
			}
		}
		// After everything is spawned, the chest list is stored and any Foliage within about 0.045
		// units (squared 0.002) of a chest's open area is removed. Destroy takes effect at the end
		// of the frame, so the collected array stays usable during the loop.
		Explore.AllChests = UnityEngine.Object.FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];
		Foliage[] trees = UnityEngine.Object.FindObjectsOfType(typeof(Foliage)) as Foliage[];
		foreach (Foliage tree in trees)
		{
			foreach (ChestOpening foliageCheck in Explore.AllChests)
			{
				if ((tree.transform.position - foliageCheck.OpenArea.transform.position).sqrMagnitude < 0.002f)
				{
					UnityEngine.Object.Destroy(tree.gameObject);
				}
			}
		}
	}
}
