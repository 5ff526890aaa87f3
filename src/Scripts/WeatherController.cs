/*
 * Drives the scene's day-night cycle and weather. SetWeather reads the saved map time. When an
 * hour passes, it rolls rain, wind, fog density and high water. It then fades RainPower,
 * WindPower, FogPower and the skybox toward those targets and blends the light, haze, fog and
 * ambient colours. SetLightPos or SetLightPosMoon store the light offset in LightPos, and
 * LateUpdate places the light at the camera plus that offset and lays lightning flashes over the
 * Was_ colours SetWeather saved. Most state is static, and the static methods reach instance
 * fields through Singleton, which Awake assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;
using UnityEngine.UI;

/// <summary>
/// Контроллер погоды
/// </summary>
public class WeatherController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. SetLightPos, SetLightPosMoon and SetWeather dereference it, so calling
    /// them before this object's Awake throws a NullReferenceException.
    /// </summary>
    public static WeatherController Singleton;

    #region Prefabs

    [Header("Основное освещение")]
    public Light mainLight;

    #endregion

    #region Skyboxes

    [Header("Настройки для Skybox")]
    public Transform skyBoxTransform;

    [SerializeField]
    private Material[] SkyBoxMaterialTextures;

    [SerializeField]
    private Renderer skyBoxRenderer;

    /// <summary>
    /// Per-instance clone of the chosen SkyBoxMaterialTextures entry, so SetColor on _Tint changes
    /// only the clone; SetSkyBox destroys the previous clone before making a new one.
    /// </summary>
    private Material currentSkyBoxMaterial;
    /// <summary>
    /// Skybox index SetWeather fades toward. It is picked from 0 to 3 when rain starts and forced
    /// to 0 while isDisabledRainAndWind is set, so SkyBoxMaterialTextures needs at least four
    /// entries.
    /// </summary>
    public static int TargetSkyBox;

    public enum Cheat
    {
        DamageEveryone,
        IncreaceFrac,
        Repair,
        AddMoney,
        DamageSelf,
        HideUI,
        SlowMo,
        RunTutorial,
        ClearRateMe,
        ShopAllItems,
        GetItem,
        GetAchievement,
        LandTest,
        PushNotification,
        TurnOnOffAspid,
        TurnOnOffGoat,
        TurnOnOffKills,
        TurnOnOffMiss,
        DecreaseFrac,
        DisableTownUpgradeParams,
        FastShopPayment,
        EnableEndlessLanding,
        UnlockAcademyQuests,
        // Keep new cheats under this comment
    }

    /// <summary>
    /// Skybox last applied by SetWeather. Starting at -1 makes it differ from TargetSkyBox 0, so
    /// the first SetWeather calls run one fade-and-swap even though Awake already set skybox 0.
    /// </summary>
    private static int CurrentSkyBox = -1;

    /// <summary>
    /// Crossfade progress written into the skybox tint alpha: it rises to 1 while a new skybox is
    /// pending, the material swaps at 1, and it falls back to 0 afterwards.
    /// </summary>
    private static float SwitchSkyProc;

    /// <summary>
    /// Reads false when no panel is assigned, and setting it without a panel does nothing.
    /// </summary>
    public bool ShowCheatsArena
    {
        get { return cheatsPanelArena && cheatsPanelArena.activeSelf; }
        set
        {
            if (cheatsPanelArena)
            {
                cheatsPanelArena.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Reset on every hour pass in SetWeather: WEA_PrecissinOffset drops by 0.05 for wind and 0.15
    /// for rain (0.8 with both), and WEA_FireTime falls from 6 to 3 in rain.
    /// </summary>
    public static float WEA_PrecissinOffset = 1f;
    public static float WEA_FireTime = 6f;

    /// <summary>
    /// Light offset from the camera's ground point, rebuilt by SetLightPos or SetLightPosMoon and
    /// added to the camera position in LateUpdate.
    /// </summary>
    private static Vector3 LightPos;
    private static Transform Camerapos;

    // -2 пи - 2 пи
    // 0 пи - восход солнца
    private static float Light_RotZ = .5f;

    // 0.2 пи - к нам
    private static float Light_RotX = .05f;

    /// <summary>
    /// Turns two angles into a point on a sphere of radius 70, lifts it 10 units and aims the main
    /// light along the reverse of that point. rotZ_PI sets the heading around the vertical and
    /// rotX_PI the elevation. It also passes the negated Z angle in degrees to BokehDirt.
    /// </summary>
    public static void SetLightPos(float rotZ_PI, float rotX_PI)
    {
        Light_RotZ = rotZ_PI;
        BokehDirt.Light_RotZ_For_Bokeh = -Light_RotZ * Mathf.Rad2Deg;

        Light_RotX = rotX_PI;
        float cosrotX_PI = Mathf.Cos(rotX_PI);

        // Shadow mode is judged from LightPos before it is rebuilt below, so it uses the previous
        // call's position. For example, 0.15 * y - 0.5 stays at or below 0.005 for y up to about
        // 3.37, which turns shadows off, while y = 20 gives 2.5, clamped to 1, which turns soft
        // shadows on.
        float EndM = LightPos.y * 0.15f - 0.5f;
        EndM = Mathf.Clamp01(EndM);
        Singleton.mainLight.shadows = EndM > 0.005f ? LightShadows.Soft : LightShadows.None;

        // With rotZ_PI = 0 and rotX_PI = 0 this is (0, 0, 70), and after the lift it is (0, 10,
        // 70).
        LightPos = new Vector3(
            -Mathf.Sin(rotZ_PI) * cosrotX_PI,
            Mathf.Sin(rotX_PI),
            Mathf.Cos(rotZ_PI) * cosrotX_PI
        ) * 70;
        LightPos.y += 10;
        // LateUpdate places the light at the camera's ground point plus LightPos, so looking along
        // -LightPos aims it back at that ground point.
        Singleton.mainLight.transform.rotation = Quaternion.LookRotation(-LightPos);
    }

    /// <summary>
    /// Night counterpart of SetLightPos with the same angle bookkeeping and shadow test. Its offset
    /// is not a unit direction: x is -sin(5 * rotX_PI), y is 0.2 * sin(15 * rotX_PI) before the
    /// lift, and z is cos(rotZ_PI), all scaled by 70.
    /// </summary>
    public static void SetLightPosMoon(float rotZ_PI, float rotX_PI)
    {
        Light_RotZ = rotZ_PI;
        BokehDirt.Light_RotZ_For_Bokeh = -Light_RotZ * Mathf.Rad2Deg;

        Light_RotX = rotX_PI;

        float EndM = LightPos.y * 0.15f - 0.5f;
        EndM = Mathf.Clamp01(EndM);
        Singleton.mainLight.shadows = EndM > 0.005f ? LightShadows.Soft : LightShadows.None;

        LightPos = new Vector3(
            -Mathf.Sin(rotX_PI * 5),
            Mathf.Sin(rotX_PI * 15) * 0.2f,
            Mathf.Cos(rotZ_PI)
        ) * 70;
        LightPos.y += 10;
        Singleton.mainLight.transform.rotation = Quaternion.LookRotation(-LightPos);
    }
    #endregion

    #region Zvezdy

    /// <summary>
    /// Прозрачность звёзд до старта анимации растворения
    /// </summary>
    public static float wasStarsAlpha = -.1f;

    [Header("Звёзды на небесах")]
    public Transform starsTransform;

    [SerializeField]
    private Material starsMaterial;

    [SerializeField]
    private Renderer starsRenderer;

    #endregion

    #region Солнце, луна и небо

    [Header("Дымка, Солнце, Луна, Полумесяц")]
    [SerializeField]
    private SpriteRenderer Haze;

    [SerializeField]
    private SpriteRenderer Sun, Moon, MoonHalf;

    /// <summary>
    /// Water level factor faded by SetWeather. It heads for 1 in open sea, 0.5 while the player's
    /// ship is under boarding, 0.33 in town or on map number 3, and 0.05 while a high-water change
    /// is pending.
    /// </summary>
    public static float WaterChanger = 1;

    /// <summary>
    /// SetWeather indexes these by hour 0 to 23 and blends two neighbouring hours, so each of the
    /// four arrays needs 24 entries.
    /// </summary>
    [Header("Цвета солнца, дымки, тумана, теней")]
    [SerializeField]
    private Color[] HoursColor_Light;

    [SerializeField]
    private Color[] HoursColor_HAZE;

    [SerializeField]
    private Color[] HoursColor_Fog;

    [SerializeField]
    private Color[] HoursColor_Shadow;

    /// <summary>
    /// Lightning countdown in seconds while it rains.
    /// </summary>
    private static float Flash = 4;

    #endregion

    #region SetWeather

    // Высокая вода
    public static bool HighWATER, TargHightWATER;
    // Ливень
    public static bool RAIN;
    // Ветер
    public static bool WIND;

    #region Отключить дождь и ветер до конца сессии

    /// <summary>
    /// Отключить дождь и ветер до конца
    /// </summary>
    public static bool isDisabledRainAndWind;

    #endregion

    // Шансы на погоду (Проценты)
    private const float RainInitChance = 80;
    private const float RainHourPassChance = 50;
    private const float RainHourPassNetChance = 60;
    private const float WindInitChance = 60;
    private const float WindHourPassChance = 60;
    /// <summary>
    /// Day multiplier used in GetWeatherByDay; at 1 the 09:00–18:00 chance equals the normal one.
    /// </summary>
    private const float WeatherChancesDayCoef = 1f;
    /// <summary>
    /// Faded toward 1 or 0 by SetWeather following RAIN and WIND. RainPower greys the scene colours
    /// and dims the stars.
    /// </summary>
    public static float RainPower;
    public static float WindPower;
    /// <summary>
    /// Current fog density written to RenderSettings.fogDensity. It fades toward FogPowerTarg,
    /// which is re-rolled on each hour pass.
    /// </summary>
    public static float FogPower = 0.04f;
    public static float FogPowerTarg = 0.04f;

    #endregion Погода
    #region Cheats

    [Header("Cheats")]
    [SerializeField] private List<InputField> unitsPoints;

    [SerializeField] private List<InputField> unitsWave;

    [SerializeField] private List<InputField> unitsHP;

    [SerializeField] private List<InputField> unitsBlock;

    [SerializeField] private List<InputField> unitsShots;

    [SerializeField]
    private GameObject cheatsPanelArena;

    [SerializeField] private InputField chTovarId;
    [SerializeField] private InputField chTovarAmount;

    public void RunCheat(int cheatID)
    {
    }

    /// <summary>
    /// Debug actions chosen by Cheat. Several change ships, money, statistics or fraction values
    /// through SavesManager and related singletons.
    /// </summary>
    private void RunCheat(Cheat cheat)
    {
        switch (cheat)
        {
            case Cheat.DamageEveryone:
                // Damages every GameObject tagged Ship except the player's own (is_Me), then every
                // non-allied skeleton in Explore.AllEnemOrAllay, skipping null entries.
                foreach (var obj in GameObject.FindGameObjectsWithTag("Ship"))
                {
                    var ship = obj.GetComponent<Ship>();
                    if (ship && !ship.is_Me)
                    {
                        ship.DamageShip(100, 250, 140, 0, true, true);
                    }
                }
                
                if (Explore.AllEnemOrAllay != null)
                {
                    foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
                    {
                        if (skeleton != null && skeleton.Allay == false)
                            skeleton.DamageIt(300, false, true, null, true);
                    }
                }
                break;
            case Cheat.IncreaceFrac:
                // Adds 200 to fraction indices 0 and 2 through 8, leaving index 1 untouched;
                // DecreaseFrac mirrors this with -200.
                SavesManager.Fractions.ChangeFrac2Player(0, 200);
                SavesManager.Fractions.ChangeFrac2Player(2, 200);
                SavesManager.Fractions.ChangeFrac2Player(3, 200);
                SavesManager.Fractions.ChangeFrac2Player(4, 200);
                SavesManager.Fractions.ChangeFrac2Player(5, 200);
                SavesManager.Fractions.ChangeFrac2Player(6, 200);
                SavesManager.Fractions.ChangeFrac2Player(7, 200);
                SavesManager.Fractions.ChangeFrac2Player(8, 200);
                break;

            case Cheat.Repair:
                // Runs the heal four times in a row.
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                break;
            case Cheat.AddMoney:
                SavesManager.Profile.ChangePiastres(10000, false, false);
                break;
            case Cheat.DamageSelf:
                T_Core.MyShip.DamageShip(150, 350, 450, 0, true, false);
                break;
            case Cheat.HideUI:
                NEW_UI_aditional.ToggleUiDisplay();
                break;
            case Cheat.SlowMo:
                H_Core.ToggleSlowMo();
                break;
            case Cheat.RunTutorial:
                H_Menu.singletone.MM_PlayTutorial();
                Settings_mobile.singletone.Close();
                Settings_mobile.singletone.Close_btn.SetActive(false);
                H_Settings.singletone.CloseSettings();
                break;
            case Cheat.ClearRateMe:
                break;
            case Cheat.ShopAllItems:
                // Only in town: replaces Events.InTown_sale_list with every non-null entry of the
                // loaded goods list.
                if (Events.InTown)
                {
                    var tovarsList = new List<Tovar>();

                    for (var i = 0; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
                    {
                        var tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[i];

                        if (tovar != null)
                        {
                            tovarsList.Add(tovar);
                        }
                    }

                    Events.InTown_sale_list = tovarsList.ToArray();
                }
                break;
            case Cheat.GetItem:
                // Matches the ID field's text against _ID. If nothing matches or the amount isn't
                // an integer, nothing is added; otherwise the amount is added by the match's
                // _SysIndex.
                var id = chTovarId.text;
                var tov = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID.Equals(id));

                int amount;
                if (tov != null && int.TryParse(chTovarAmount.text, out amount))
                {
                    SavesManager.Profile.AddTovarUNIVERSAL(tov._SysIndex, amount, 0, false, true);
                }
                break;
            case Cheat.GetAchievement:
                // Collects every Achievement value not yet unlocked and unlocks one at random;
                // when all are unlocked nothing happens.
                var achievesLockedList = new List<Achievement>();

                foreach (Achievement acv in Enum.GetValues(typeof(Achievement)))
                {
                    if (!H_Achieves.singletone.IsAchUnlocked(acv))
                    {
                        achievesLockedList.Add(acv);
                    }
                }

                if (achievesLockedList.Count > 0)
                {
                    var randomAchIndx = Random.Range(0, achievesLockedList.Count);
                    H_Achieves.singletone.UnlockAchieve(achievesLockedList[randomAchIndx], true, false);
                }
                break;
            case Cheat.LandTest:
                Explore.ExploreSignal = true;
                break;
            #region Push Tests

            case Cheat.PushNotification:
                LocalNotification.SendNotification(2, 1000, "Test", "I like turtles", true, true, true);
                break;

            #endregion

            #region Process Achieves

            case Cheat.TurnOnOffAspid:
                // Toggles SNAKE_pois_canonb. At 100 or more it drops to 0; otherwise it becomes
                // the shot count, which is first raised to at least 1. For example, 40 shots and 0
                // poisoned hits gives 40. Reputation is recalculated afterwards.
                if (SavesManager.Statictics.canonballsShoot < 1)
                    SavesManager.Statictics.canonballsShoot = 1;

                if (SavesManager.Statictics.SNAKE_pois_canonb >= 100)
                    SavesManager.Statictics.SNAKE_pois_canonb = 0;
                else
                    SavesManager.Statictics.SNAKE_pois_canonb = SavesManager.Statictics.canonballsShoot;

                Journal.singletone.Recalc_Reputation();
                break;
            case Cheat.TurnOnOffGoat:
                // Same toggle on RAM_hits against the kills count, with kills raised to at least 1
                // first.
                if (SavesManager.Statictics.kills < 1)
                    SavesManager.Statictics.kills = 1;

                if (SavesManager.Statictics.RAM_hits >= 100)
                    SavesManager.Statictics.RAM_hits = 0;
                else
                    SavesManager.Statictics.RAM_hits = SavesManager.Statictics.kills;

                Journal.singletone.Recalc_Reputation();
                break;
            case Cheat.TurnOnOffKills:
                // Flips kills between 1 and 101 around the 100 threshold; unlike the toggles above
                // it does not recalculate reputation.
                if (SavesManager.Statictics.kills >= 100)
                    SavesManager.Statictics.kills = 1;
                else
                    SavesManager.Statictics.kills = 101;
                break;

            case Cheat.TurnOnOffMiss:
                // Uses CalculateStatMiss as the test: at 100 or more, misses reset to 0; otherwise
                // misses are set equal to shots fired.
                if (SavesManager.Statictics.CalculateStatMiss() >= 100)
                    SavesManager.Statictics.canonballsMiss = 0;
                else
                    SavesManager.Statictics.canonballsMiss = SavesManager.Statictics.canonballsShoot;
                break;
            #endregion

            case Cheat.DecreaseFrac:
                SavesManager.Fractions.ChangeFrac2Player(0, -200);
                SavesManager.Fractions.ChangeFrac2Player(2, -200);
                SavesManager.Fractions.ChangeFrac2Player(3, -200);
                SavesManager.Fractions.ChangeFrac2Player(4, -200);
                SavesManager.Fractions.ChangeFrac2Player(5, -200);
                SavesManager.Fractions.ChangeFrac2Player(6, -200);
                SavesManager.Fractions.ChangeFrac2Player(7, -200);
                SavesManager.Fractions.ChangeFrac2Player(8, -200);
                break;

            case Cheat.DisableTownUpgradeParams:
                OurTownScript.Singleton.DisableRequirementsForUpgrade();
                break;

            case Cheat.EnableEndlessLanding:
                // Sets ENABLE to 1 on every event with the ID CheatLandingIsland, duplicates
                // included; with no such event nothing changes.
                foreach (var newEvent in Events.Singletone.NewEventsList)
                {
                    if (newEvent.ID == "CheatLandingIsland")
                    {
                        newEvent.ENABLE = 1;
                    }
                }
                break;

            case Cheat.FastShopPayment:
                PartInShopManager.Singleton.PayOffHours = 5;
                break;

            case Cheat.UnlockAcademyQuests:
                QWEST_window.cheatUnlockAcademyQuests = true;
                break;
        }
    }

    public void CheatShowFPSValueChanged(bool isOn)
    {
        HandleGenericComponent<FPSDisplay>(isOn);
    }

    public void CheatShowShipCoordsValueChanged(bool isOn)
    {
        HandleGenericComponent<ShipCoordinatesDisplay>(isOn);
    }

    /// <summary>
    /// When switching on and FindObjectOfType finds no active T, creates a GameObject named after
    /// the type and adds T to it. When switching off, destroys the GameObject holding the found
    /// instance. Inactive instances are not found, so they do not count.
    /// </summary>
    private void HandleGenericComponent<T>(bool isOn) where T : MonoBehaviour
    {
        var component = FindObjectOfType<T>();

        if (isOn && !component)
        {
            var componentGameObject = new GameObject(typeof(T).Name);
            componentGameObject.AddComponent<T>();
            // Keeps the display alive across scene loads until the toggle is switched off.
            DontDestroyOnLoad(componentGameObject);
        }
        else if (!isOn && component)
        {
            Destroy(component.gameObject);
        }
    }

    private Coroutine cheatTimeCoroutine;

    /// <summary>
    /// Any running time lock is stopped before parsing, so text that isn't a float just releases
    /// the time; a valid number starts a new lock at that hour.
    /// </summary>
    public void CheatTimeOnEndEdit(string value)
    {
        if (cheatTimeCoroutine != null)
        {
            StopCoroutine(cheatTimeCoroutine);
        }

        float time;
        if (float.TryParse(value, out time))
        {
            cheatTimeCoroutine = StartCoroutine(CheatTimeCoroutine(time));
        }
    }

    /// <summary>
    /// Writes the time back every frame with no exit condition, overriding any other change to it
    /// until CheatTimeOnEndEdit stops it.
    /// </summary>
    private IEnumerator CheatTimeCoroutine(float time)
    {
        while (true) {
            SavesManager.Profile.map.time = time;
            yield return null;
        }
    }

    #endregion
    /// <summary>
    /// Base ocean colour captured in Start. SetWeather lerps from it toward white each call, so the
    /// lerp never compounds.
    /// </summary>
    private Color originalOceanColor;

    private void Awake()
    {
        Singleton = this;
        starsRenderer.material = Instantiate(starsMaterial); // Чтобы звезды были изначально неактивны
        starsRenderer.enabled = true;

        // Starting weather uses the initial chances, 80 for rain and 60 for wind, and both are
        // cleared when isDisabledRainAndWind is set.
        RAIN = GetWeatherByDay(RainInitChance);
        WIND = GetWeatherByDay(WindInitChance);

        if (isDisabledRainAndWind)
            RAIN = WIND = false;

        SetSkyBox(0);
        skyBoxRenderer.enabled = true;
        transform.position = Vector3.zero;

        // SetLightPos goes through Singleton, which is assigned at the top of this method.
        SetLightPos(0.7f, .25f);
    }

    private void Start()
    {
        originalOceanColor = Ocean.Singleton.surfaceColor;
    }

    /// <summary>
    /// Moves the light with the camera horizontally. While Flashlight is positive, it also flickers
    /// by adding a random colour to the light, fog, skybox tint and ambient on top of the Was_
    /// colours SetWeather last stored.
    /// </summary>
    private void LateUpdate()
    {
        var viewPointPosition = H_camera.CurCamera.transform.position;
        viewPointPosition.y = 0;

        // Y is zeroed so the light's height comes only from LightPos, not from the camera.
        mainLight.transform.position = viewPointPosition + LightPos;

        if (Flashlight > 0)
        {
            Flashlight -= Time.deltaTime;

            // When the countdown crosses zero, the un-flashed colours are restored in one step.
            if (Flashlight <= 0) // Выход из эффекта
            {
                mainLight.color = Was_LightGamma;
                RenderSettings.fogColor = Was_FogGamma;
                currentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma);
                RenderSettings.ambientLight = Was_ShadowsGamma;
            }
            else
            {
                FlashMicroTimer -= Time.deltaTime;

                if (FlashMicroTimer < 0) // Создание рандомной вспышки
                {
                    FlashMicroTimer = Random.Range(0.02f, 0.07f);
                    // A new burst comes every 0.02–0.07 s. Its strength is drawn between 0.2 and
                    // 2.5 times the remaining flash time, and anything above 2 is replaced by
                    // 1.7–2. For example, with 1 s left the draw is 0.2–2.5, and the range narrows
                    // as the flash runs out.
                    FlashFadingAndRandomizing = Random.Range(Flashlight * 0.2f, Flashlight * 2.5f);

                    if (FlashFadingAndRandomizing > 2)
                    {
                        FlashFadingAndRandomizing = Random.Range(1.7f, 2f);
                    }

                    // Bluish-white addend with red at 90% and green at 95% of the strength. Fog
                    // and skybox take 20% of it and ambient takes 40%.
                    FlashColorAddon = new Color(FlashFadingAndRandomizing * 0.9f, FlashFadingAndRandomizing * 0.95f, FlashFadingAndRandomizing, 1f);
                }

                mainLight.color = Was_LightGamma + FlashColorAddon;

                RenderSettings.fogColor = Was_FogGamma + FlashColorAddon * 0.2f;
                currentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma + FlashColorAddon * 0.2f);
                RenderSettings.ambientLight = Was_ShadowsGamma + FlashColorAddon * 0.4f;
            }
        }
    }

    public void ChangeSettingsUnit()
    {
    }

    public void ShowArenaUnits()
    {
    }

    #region Вспышки

    /// <summary>
    /// When the lightnings setting is on, sets a flash lasting a random PowerMin–PowerMax seconds.
    /// Zeroing FlashMicroTimer makes LateUpdate draw the first burst on its next frame.
    /// </summary>
    public static void FlashLight(float PowerMin, float PowerMax)
    {
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lightnings)
        {
            Flashlight = Random.Range(PowerMin, PowerMax);
            FlashMicroTimer = 0;
        }
    }

    private static float Flashlight;
    private static float FlashMicroTimer;
    private static float FlashFadingAndRandomizing;

    private static Color FlashColorAddon;
    private static Color Was_LightGamma, Was_FogGamma, Was_ShadowsGamma;

    #endregion

    #region Скайбоксы

    /// <summary>
    /// Each call allocates a new Material clone, so the old clone is destroyed first; an index
    /// outside SkyBoxMaterialTextures throws.
    /// </summary>
    public void SetSkyBox(int targetSkyBox)
    {
        if (currentSkyBoxMaterial != null)
        {
            Destroy(currentSkyBoxMaterial);
        }

        currentSkyBoxMaterial = Instantiate(SkyBoxMaterialTextures[targetSkyBox]);
        skyBoxRenderer.material = currentSkyBoxMaterial;
    }

    #endregion

    /// <summary>
    /// Each call fades water level, rain, wind, fog and skybox one step toward their targets and
    /// recomputes sun, moon and colours from the map time. With hourpass set, it first rerolls the
    /// targets. Steps are per call, not per second, so fade speed depends on how often it is
    /// called.
    /// </summary>
    public static void SetWeather(bool hourpass = false)
    {
        #region Высокая вода

        // A pending high-water change first drains WaterChanger toward 0.05 and flips HighWATER
        // only once it sits exactly at 0.05. The other branches then fade it back toward their
        // level.
        if (HighWATER != TargHightWATER)
        {
            H_math.Fade(ref WaterChanger, 0.05f, 0.05f);
            if (WaterChanger == 0.05f)
                HighWATER = TargHightWATER;
        }
        else if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
        {
            H_math.Fade(ref WaterChanger, 0.5f, 0.2f);
        }
        else if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)
        {
            H_math.Fade(ref WaterChanger, 0.33f, 0.25f);
        }
        else
        {
            H_math.Fade(ref WaterChanger, 1f, 0.05f);
        }

        #endregion

        // Fractional hours: 14.25 is a quarter past 14, which the hour blend below relies on.
        float T = SavesManager.Profile.map.time; // 24 часовой цикл

        if (hourpass)
        {
            if (isDisabledRainAndWind)
            {
                RAIN = WIND = false;
            }

            // Cached Stats
            bool wasWind = WIND;
            // Kept to detect a rain start, for the skybox change, and any change, for the camera
            // particles.
            bool wasRain = RAIN;

            // Новый расчёт загрязнения на глобалке
            TargHightWATER = NewGlobalMap.waterIndex[NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD),
                                                      NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD)];

            // The high-water target just read from NewGlobalMap.waterIndex at the ship's grid cell
            // is overridden to false in town or on map number 3. That lookup reads T_Core.MyShip,
            // so an hour pass needs the player's ship.
            if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)
                TargHightWATER = false;

            // Генерация целей
            if (!NewGlobalMap.MapShowed)
            {
                RAIN = GetWeatherByDay(WindInitChance);
                // Only the roll made while the global map is hidden is sent through
                // H_Network.SendRain.
                H_Network.SendRain();
            }
            else
            {
                RAIN = GetWeatherByDay(RainHourPassChance);
            }

            // Wind is forced on while HighWATER is already in effect, even if its roll failed.
            WIND = GetWeatherByDay(WindHourPassChance) || HighWATER;

            // Проверка гроз с разных торнадо
            if (H_Network.singletone.torn1.showed || H_Network.singletone.torn2.showed)
            {
                // Either shown tornado forces both rain and wind; the ship scan below runs only
                // without one.
                RAIN = true;
                WIND = true;
            }
            else
            {
                // Rain is forced if any ship has FracIndex 3 with 6 in both of its first two
                // ArtefactOnBoard slots.
                for (int i = 0; i < Ship.ShipsArray.Length; i++) // Проверка на Чёрную Суббуту
                {
                    var hull = Ship.ShipsArray[i];
                    if (hull.FracIndex == 3 &&
                        hull.ArtefactOnBoard[0] == 6 &&
                        hull.ArtefactOnBoard[1] == 6)
                    {
                        RAIN = true;
                        break;
                    }
                }
            }

            // Reapplied because the rolls above overwrite the clearing done at the top.
            if (isDisabledRainAndWind)
            {
                RAIN = WIND = false;
            }

            SingletonMonoBehaviour<WaterWeatherController>.Instance.SetState(RAIN, WIND);

            // A new skybox from 0 to 3 is picked only when rain starts, not when it stops.
            if (!wasRain && RAIN)
                TargetSkyBox = Random.Range(0, 4);

            // Camera child 0 drives rain emission and child 1 drives wind; both are switched only
            // when either state changed.
            if ((wasWind != WIND || wasRain != RAIN) && H_camera.CurCamera.transform.childCount != 0 &&
                H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null)
            {
                H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = RAIN;
                H_camera.CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = WIND; // Ветер
            }

            // For example, a base of 0.04 with wind and rain gives 0.065; at 06:00 that adds 0.05,
            // maybe 0.05 more and maybe 0.07, reaching up to 0.235. The highest possible target is
            // 0.24.
            FogPowerTarg = Random.Range(0.03f, 0.045f);

            if (WIND)
                FogPowerTarg += 0.01f;

            if (RAIN)
                FogPowerTarg += 0.015f;

            if (T >= 5 && T <= 7) // Утренний Туман
            {
                FogPowerTarg += 0.05f;

                if (Random.Range(0, 100) < 50) // 50% Шанс на туман повышенной плотности
                    FogPowerTarg += 0.05f;

                if (T >= 5.5f && T <= 6.5f && Random.Range(0, 100) < 30) // 30% Шанс на мега-туман
                    FogPowerTarg += 0.07f;
            }

            WEA_FireTime = 6f;
            WEA_PrecissinOffset = 1f;
            if (WIND)
                WEA_PrecissinOffset -= 0.05f;
            if (RAIN)
            {
                WEA_PrecissinOffset -= 0.15f;
                WEA_FireTime = 3f;
            }
        }


        // These fades run on every call, so rain and wind ease in and out between hour passes.
        if (RAIN)
            H_math.Fade(ref RainPower, 1, 0.1f);
        else
            H_math.Fade(ref RainPower, 0, 0.1f);

        if (WIND)
            H_math.Fade(ref WindPower, 1, 0.1f);
        else
            H_math.Fade(ref WindPower, 0, 0.1f);


        // While disabled, fog is zeroed on every call, so it snaps off rather than fading.
        if (isDisabledRainAndWind)
        {
            FogPower = FogPowerTarg = 0f; // Отключаем туман насовсем
        }

        H_math.Fade(ref FogPower, FogPowerTarg, 0.007f);
        RenderSettings.fogDensity = FogPower;

        // Пересчёт параметров солнца
        float SunX = -(T - 1.5f) / 12 * H_math.PI;
        // SunX turns by one H_math.PI every 12 hours and is 0 at T = 1.5. SunY is a sine of that
        // angle scaled by 0.3 and raised by 0.05. Both go to SetLightPos as angles, and SunY also
        // drives star alpha.
        float SunY = -Mathf.Sin(SunX + H_math.PI / 2f) * 0.3f + 0.05f;

        // На глобальной карте выставляем в ночь всегда
        if (NewGlobalMap.MapShowed)
        {
            // On the global map the angles are fixed here, so the sun and moon branches below skip
            // their own light calls.
            SunX = -1.375f * H_math.PI;
            SunY = -Mathf.Sin(SunX + H_math.PI / 2f) * 0.3f + 0.15f;
            SetLightPos(SunX, SunY);
        }

        // The sun sprite is used for T strictly between 4 and 23; otherwise the moon branch runs.
        if (T > 4 && T < 23) // Солнце
        {
            if(!NewGlobalMap.MapShowed)
                SetLightPos(SunX, SunY);

            Singleton.Sun.gameObject.SetActive(true);
            Singleton.MoonHalf.gameObject.SetActive(false);
            Singleton.Moon.gameObject.SetActive(false);
        }
        else // Луна
        {
            // At night the elevation comes from the angle shifted by H_math.PI, and the moon light
            // takes that shifted angle too.
            SunY = Mathf.Sin(SunX + H_math.PI) * 0.3f + 0.05f;

            Singleton.Sun.gameObject.SetActive(false);

            if(!NewGlobalMap.MapShowed) 
                SetLightPosMoon(SunX + H_math.PI, SunY);

            // The day number is truncated; days 12 to 18 show the full Moon sprite, and every
            // other day shows the half one.
            int day = (int) SavesManager.Profile.map.day;
            if (day >= 19 || day <= 11)
            {
                Singleton.MoonHalf.gameObject.SetActive(true);
                Singleton.Moon.gameObject.SetActive(false);
            }
            else
            {
                Singleton.MoonHalf.gameObject.SetActive(false);
                Singleton.Moon.gameObject.SetActive(true);
            }
        }

        // Подбирает Оттенки для времени суток в диапазоне между 5 утра и около 10 вечера
        int TargetHour_B = (int)T;
        // Guards a time of 24 or more, which would otherwise index past hour 23.
        if (TargetHour_B > 23) // Не хватает оттенка после полуночи
            TargetHour_B -= 24;
        // НУ ОЧЕНЬ ВАЖНО!!!!! НЕ 23 - 6 ЧАСОВОГО ЦИКЛА, А 24 - ЧАСОВОГО, ЧТО БЫ ВЕЗДЕ ВСЁ РАБОТАЛО ИДИАЛНО!!!!
        int TargetHour_A = TargetHour_B - 1;
        if (TargetHour_A == -1) // Тоже не хватает оттенка после полуночи
            TargetHour_A = 23;

        // For example, T = 14.25 gives hours 13 and 14 with TimeLerper 0.25, so each colour is 75%
        // hour 13 and 25% hour 14. T = 0.5 wraps A to 23.
        float TimeLerper = Mathf.Repeat(T, 1);
        // On the global map the colours are pinned to hour 17 exactly.
        if (NewGlobalMap.MapShowed)
        {
            TargetHour_A = 17;
            TargetHour_B = 18;
            TimeLerper = 0f;
        }
        Color col = Singleton.HoursColor_Light[TargetHour_A] * (1 - TimeLerper) +
                          Singleton.HoursColor_Light[TargetHour_B] * (TimeLerper);
        Color col2 = Singleton.HoursColor_HAZE[TargetHour_A] * (1 - TimeLerper) +
                          Singleton.HoursColor_HAZE[TargetHour_B] * (TimeLerper);
        Color col3 = Singleton.HoursColor_Fog[TargetHour_A] * (1 - TimeLerper) +
                          Singleton.HoursColor_Fog[TargetHour_B] * (TimeLerper);
        Color col4 = Singleton.HoursColor_Shadow[TargetHour_A] * (1 - TimeLerper) +
                          Singleton.HoursColor_Shadow[TargetHour_B] * (TimeLerper);

        // Rain tinting below also changes alpha, so the haze alpha is saved here and restored
        // afterwards.
        float wasHazeAlpha = col2.a;

        if (RainPower > 0)
        {
            // At full rain, each colour keeps 40% of itself plus (0.15, 0.15, 0.15, 0.6). That
            // addend comes from grey + black summing to (0.5, 0.5, 0.5, 2) before the 0.3 factor.
            col = col * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3F);
            col2 = col2 * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3F);
            col3 = col3 * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3F);
            col4 = col4 * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3F);
        }

        col2.a = wasHazeAlpha;
        
        // Stars appear as the sun drops: SunY = -0.25 gives alpha 1.25, full rain subtracts 0.6,
        // and a positive SunY makes it negative.
        Singleton.starsRenderer.material.SetColor("_Tint", new Color(0,0,0, -SunY * 5f - RainPower*.6f));

        // The moons and the sun take the haze alpha, and the haze sprite itself uses 80% of it.
        Singleton.MoonHalf.color = Singleton.Moon.color = new Color(0.6f, 0.6f, 0.6f, col2.a);
        Singleton.Sun.color = col2;
        col2.a *= 0.8f;
        Singleton.Haze.color = col2;
        Singleton.mainLight.color = col;
        RenderSettings.fogColor = col3;

        if (isDisabledRainAndWind)
        {
            TargetSkyBox = 0; // Принудительно меняем скайбокс на ясный
        }

        // A pending skybox fades the tint alpha up to 1 and swaps the material at exactly 1; the
        // else branch then fades it back to 0.
        if (TargetSkyBox != CurrentSkyBox)
        {
            H_math.Fade(ref SwitchSkyProc, 1f, 0.07f);
            if (SwitchSkyProc == 1f)
            {
                CurrentSkyBox = TargetSkyBox;
                Singleton.SetSkyBox(TargetSkyBox);
            }
        }
        else
        {
            H_math.Fade(ref SwitchSkyProc, 0f, 0.07f);
        }
        col3.a = SwitchSkyProc;
        // The tint is written after any swap above, so it lands on the current clone.
        Singleton.currentSkyBoxMaterial.SetColor("_Tint", col3);

        RenderSettings.ambientLight = col4;

        // Stored for LateUpdate's flash overlay and for restoring colours after a flash.
        Was_LightGamma = col;
        Was_FogGamma = col3;
        Was_ShadowsGamma = col4;

        if (isDisabledRainAndWind)
        {
            RAIN = false;
        }

        // While raining, the countdown fires FlashLight with 0.3–1.2 and then waits 2, 3 or 4 s;
        // FlashLight itself checks the lightnings setting.
        if (RAIN) // Вспышки
        {
            Flash -= Time.deltaTime;

            if (Flash < 0) // Время светиться
            {
                FlashLight(0.3f, 1.2f);
                Flash = Random.Range(2, 5);
            }
        }

        Was_LightGamma = col;
        Was_FogGamma = col3;
        Was_ShadowsGamma = col4;

        // Color.Lerp clamps its factor, so the ocean keeps its base colour from 06:00 to 18:00 and
        // whitens toward midnight: T = 21 gives 0.5 and T = 0 gives full white.
        Ocean.Singleton.surfaceColor = Color.Lerp(Singleton.originalOceanColor, Color.white, -1f + 2f * Mathf.Abs(T-12f) / 12f);
    }

    /// <summary>
    /// Returns true when the RandomExtra.Range1To100Float roll is at most the chance, so 80
    /// succeeds for any roll up to 80. Without a SavesManager instance or Profile, the night chance
    /// is used.
    /// </summary>
    private static bool GetWeatherByDay(float weatherNormalChance)
    {
        // Увеличенный шанс плохой погоды днём от 09:00 до 18:00
        var isDay = SingletonMonoBehaviour<SavesManager>.Instance != null
                    && SavesManager.Profile != null
                    && SavesManager.Profile.map.IsTimeInRange(9, 18);

        var currentChance = isDay ? weatherNormalChance * WeatherChancesDayCoef : weatherNormalChance;

        return RandomExtra.Range1To100Float() <= currentChance;
    }
}
