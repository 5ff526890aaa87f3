/*
 * Decides, every frame, which parts of the in-game HUD are visible. LateUpdate recomputes each
 * panel's active state from shared static game state: whether the map is shown, the current fight
 * target, the open journal, back buttons, tournament spectating and defeat. Awake stores the
 * single instance in the static field, reparents the faction button and removes the mobile info
 * bar. Other handlers cover a short-tap hold window, opening or closing the global map, the
 * journal, right-click camera rotation, skipping the tutorial and the shop. The hide flags let
 * other code keep a panel off, because LateUpdate would otherwise switch it back on next frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NEW_UI_aditional : RectTransformMonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and read by ToggleUiDisplay and LateUpdate, so it is null until this
    /// component has woken.
    /// </summary>
    public static NEW_UI_aditional singletne;

    public Transform UI_main_menu_grey;
    /// <summary>
    /// Кнопка блокировки тыловых отрядов
    /// </summary>
    public Button UI_user_main_ui_back_locker;
    /// <summary>
    /// Кнопка блокировки капитанского мостика
    /// </summary>
    public Button UI_user_main_ui_locker;

    // поднять мораль в бою
    public GameObject UI_morale;

    public GameObject Map_title;
    public Text Map_title_text;
    public Image Map_title_bg;

    /// <summary>
    /// Журнал в механику боя
    /// </summary>
    public GameObject UI_journBtn;

    // замена фракции
    public EquipSlot_new UI_fracBtnChange;
    [SerializeField]
    private Transform pc_fracButtonParrent;

    // меню выбора экранов - скрывается во время боя и при заходе в город
    public GameObject UI_base_down;

    /// <summary>
    /// Help and menu button
    /// </summary>
    public GameObject UI_base_MENU_HELP;

    //Fight (Drebezg, Battle)
    public GameObject UI_fight;

    /// <summary>
    /// Fight controll panel
    /// </summary>
    public GameObject UI_fight_controll;

    public GameObject UI_Compass;

    /// <summary>
    /// Artefact buttons block for pc and mobile
    /// </summary>
    public GameObject UI_artefact_btns;

    public GameObject UI_fight_CanonsRotation; //old

    public RateMeDialog UI_RateMeDialog; //old

    public Button UI_PiastrMobileButton;

    public GoldButtonEffect UI_PiastrMobileEffect;

    public GameObject UI_fight_victory_speedUP;
    public GameObject UI_fight_pickup;
    public GameObject PauseBt;
    /// <summary>
    /// Карта
    /// </summary>
    public GameObject UI_map;

    /// <summary>
    /// Town interface
    /// </summary>
    public GameObject UI_town; //РџРµСЂРµРєР»СЋС‡Р°С‚РµР»СЊ РёРЅС‚РµСЂС„РµР№СЃР° РјРµР¶РґСѓ РєР°СЂС‚РѕР№ Рё РіРѕСЂРѕРґРѕРј

    /// <summary>
    /// Config interface
    /// </summary>
    public GameObject UI_conf;

    //Config mode equip
    public GameObject UI_conf_equip;

    public GameObject UI_conf_qwest;
    //Config mode artef
    public GameObject UI_conf_artef;

    //Config mode decor
    public GameObject UI_conf_decor;
    public GameObject UI_conf_decor_mobile;

    /// <summary>
    /// Config mode team
    /// </summary>
    public GameObject UI_conf_team;
    /// <summary>
    /// Config mode team (mobile)
    /// </summary>
    public GameObject UI_conf_team_mobile;

    //Config mode skill
    public GameObject UI_conf_skill;

    /// <summary>
    /// Trum storage & market
    /// </summary>
    public GameObject UI_trum_storage_market;

    public GameObject UI_evnt_revard;

    //slot
    public GameObject UI_slot_predlog;

    public GameObject UI_slot_details;

    public GameObject UI_slot_details_BG;

    /// <summary>
    /// Панель кнопок под картой при наведении
    /// </summary>
    public GameObject UI_slot_Functions_FF_show_on_map;
    /// <summary>
    /// Панель кнопок под картой при наведении (мобильная крошечная)
    /// </summary>
    public GameObject UI_slot_Functions_FF_show_on_map_mobile;

    /// <summary>
    /// Панель кнопок под картой
    /// </summary>
    public GameObject FF_PANEL;

    public GameObject FF_BuySimple;

    public GameObject FF_Unequip;
    public GameObject FF_Equip;
    public GameObject FF_ToShip;
    public GameObject FF_ToStorage;
    public GameObject FF_ThrowAway;
    public GameObject FF_Sell;

    public GameObject FF_Progressbar;
    public Slider FF_ProgressbarSlider;
    public Text FF_ProgressbarText;

    /// <summary>
    /// Покупка артефактов из-за полного трюма
    /// </summary>
    public GameObject FF_NoReconfig;


    public GameObject UI_RepairServ;
    public GameObject UI_RepairServPiastr;
    public RectTransform UI_RepairSlider;
    public RectTransform Repair_LONG;
    public RectTransform Repair_SHORT;
    public RectTransform Repair_NOGOLD;

    public GameObject UI_Journal;

    public GameObject UI_SwitchToMap;
    public GameObject UI_SwitchToWorld;

    [Header("Network UI")]
    public RectTransform UI_chat_btn;
    public RectTransform UI_chat_list;

    [Space(10)]
    public RectTransform UI_top_title_parent;
    public Text UI_top_title;

    public RectTransform UI_fraction_parent;
    public Text UI_fraction;

    public GameObject UI_faction_change_mobile;

    [SerializeField]
    private GameObject ui_InfoBar_PC, ui_InfoBar_Mobile;

    /// <summary>
    /// Always returns the PC bar; Awake destroys the mobile bar, so nothing else is left to choose.
    /// </summary>
    public GameObject UI_InfoBar
    {
        get
        {
            return ui_InfoBar_PC;
        }
    }

    /// <summary>
    /// Always returns UI_conf_decor; UI_conf_decor_mobile is not consulted.
    /// </summary>
    public GameObject UI_conf_decor_by_platform
    {
        get
        {
            return UI_conf_decor;
        }
    }

    /// <summary>
    /// Always returns UI_conf_team; UI_conf_team_mobile is not consulted.
    /// </summary>
    public GameObject UI_conf_team_by_platform
    {
        get
        {
            return UI_conf_team;
        }
    }
    /// <summary>
    /// One of the terms in the UI_conf condition in LateUpdate. Awake sets it to true, and clearing
    /// it hides the config panel without touching its other terms.
    /// </summary>
    public bool UIConfVisibleExtra { get; set; }

    public GameObject UI_Zoom;

    /// <summary>
    /// LateUpdate negates the flags it reads into the condition of one panel. Setting one to true
    /// keeps that panel hidden even when every other term would show it.
    /// </summary>
    public bool hideFight = false;
    public bool hideFight_Controll = false;
    public bool hideInfoBar = false;
    public bool hideConf = false;
    public bool hideFracChange = false;
    public bool hideMoral = false;
    public bool hideShipInfo = false;
    public bool hideJournal = false;
    public bool hideSwitchToMap = false;
    public bool hidePickUp = false;
    /// <summary>
    /// When true, the right-click camera toggle in LateUpdate is ignored.
    /// </summary>
    public bool isDisabledRightClickRotation = false;

    public Text ReloadTimeL;
    public Text ReloadTimeR;

    public Image ReloadTimeL_img;
    public Image ReloadTimeR_img;

    public Alert UI_top_alert;

    public PopupInfoViewMobile PopupInfoViewMobilePrefab;

    [Header("Tutorial additional windows")]
    public TaskWindow taskWindow;
    public HighlightInterface highlightInterface;
    public TaskExplanationWindow taskExplanationWindow;

    [Space(10)]
    [SerializeField]
    private AdvertisingTimer adTimerPrefab;

    public GameObject skipTutBtn;

    /// <summary>
    /// Holds only unscaled time, so a paused timeScale does not stop the count.
    /// </summary>
    private float ScrollTime = 0;
    public GameObject UI_Hold_Window;

    /// <summary>
    /// Adds one frame's unscaled delta per call. The total matches the hold length only if this is
    /// called on every frame the pointer is down.
    /// </summary>
    public void onHoldPointDOWN()
    {
        ScrollTime += Time.unscaledDeltaTime;
    }

    //Нажал на точку на экране - окошко с выбором
    public void onHoldPointUP(int window)
    {
        //Если держал недолго, то это короткий клик - показываем окно
        if (ScrollTime < 0.2f)
        {
            // Under 0.2 s counts as a tap. Ten frames at 60 fps sum to about 0.167 s and open the
            // window; fifteen frames give 0.25 s and are treated as a hold. WindowType is set
            // before activation so it is already in place when the window turns on.
            UI_Hold.WindowType = window;
            UI_Hold_Window.SetActive(true);
        }
        // Reset on every release, tap or not, so the next press starts counting from zero.
        ScrollTime = 0;
    }

    /// <summary>
    /// Открыть/закрыть карту (в любом случае останемся на месте или вернемся назад в город)
    /// </summary>
    public void Ship_Map_TimeGoStop_nodelegat()
    {
        // Handles one press in priority order. First, a highlighted map point takes the press.
        // Next, during an open fight bar outside a map town, one bar is acted on. Only if neither
        // applies are all bars closed and the map toggled.
        PointOnMap po = null;
        // Scans the whole scene on each call, counting only active points whose ClickHighlight is
        // also active. FindObjectsOfType has no guaranteed order, so with several highlighted
        // points the one that fires is not fixed.
        foreach (PointOnMap g in FindObjectsOfType(typeof(PointOnMap))) {
            if (g.gameObject.activeInHierarchy && g.ClickHighlight.activeInHierarchy)
            {
                po = g;
                break;
            }
        }
        if (po != null)
        {
             // Returns after the point's own action, so this press does not also toggle the map.
             po.GetComponent<H_UI_button>().DelegateAction();
            return;
        }

        if (!Events.FightBAR_cnt.Equals(0) && !T_Core.MyShip.InMapTown)
        {
            bool fastAction = false;
            // Only indices 0 to 2 are checked. The first visible bar whose skip marker is not
            // coloured skipAllay1 is acted on, and that ends the press.
            for(int i = 0; i < 3; i++)
            {
                if (Events.Singletone.FightBAR[i].activeSelf && Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1)
                {  //тут быстрый сброс контроля над фигтбаром
                    Events.Singletone.FightBarAct(i);
                    fastAction = true; 
                    break;
                }
            }
            if (!fastAction)
            {
                // Bars are closed before the map toggle so that none stay open behind the map.
                Events.Singletone.DisableAllFightBars();
                Ship_Map_TimeGoStop();
            }
        }
        else
        {
            Ship_Map_TimeGoStop();
        }
    }
    /// <summary>
    /// Открыть/закрыть карту (в любом случае останемся на месте или вернемся назад в город)
    /// </summary>
    public void Ship_Map_TimeGoStop(H_Core.H_delegate addIt = null)
    {
        // The map track is cleared before anything else, including when an enemy nearby later
        // causes addIt to be dropped.
        NewGlobalMap.ClearMapTrack();
        // Not run here. The lambda is handed to ShowMap, which decides when it runs. It switches
        // weather off, clears InTown with every service flag, resets the offer value to 1 and
        // drops the sale list.
        H_Core.H_delegate BasicAction = () =>
        {
            WeatherController.SetWeather(false);

            Events.InTown = false;
            // РІС‹Р±РёСЂР°РµРј СЃРµСЂРІРёСЃС‹, РЅРѕ РµС‰Рµ РЅРµ Р·Р°С…РѕРґРёРј Р·Р°
            Events.InTown_serv_repair = false;
            Events.InTown_serv_reconfig = false;
            Events.InTown_serv_storage = false;
            Events.InTown_serv_market = false;
            Events.InTown_serv_tabern = false;
            Events.InTown_serv_OFFER = 1;

            //РµСЃР»Рё РЅР° РјР°СЂРєРµС‚Рµ - СѓРґР°Р»СЏРµРј РµРіРѕ
            Events.InTown_sale_list = null;

            // The town upgrade buttons are touched only when DLC_TOWN is set.
            if (H_Core.DLC_TOWN)
            {
                ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
                ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
            }
        };

        // Checked only inside a network room. A ship counts if OwnerOnMap is false and its squared
        // distance to ShipPoint is below 0.01, which is within 0.1 units. An offset of (0.05, 0,
        // 0.05) gives 0.005 and counts; (0.1, 0, 0.05) gives 0.0125 and does not.
        bool activeEnemyAround = false;
        if (H_Network.InRoom)
        {
            for (int i = 0; i < Ship.MapShipsArray.Length; i++)
            {
                if (!Ship.MapShipsArray[i].GetComponent<MapShip>().OwnerOnMap)
                {
                    var distance = (NewGlobalMap.singletone.ShipPoint.position - Ship.MapShipsArray[i].GetComponent<MapShip>().OSM_MustBeHere).sqrMagnitude;

                    if (distance < 0.01f)
                    {
                        activeEnemyAround = true;
                        break;
                    }
                }
            }
        }

        // With an enemy close by, the caller's addIt is dropped. Otherwise the + operator builds a
        // multicast delegate that runs BasicAction first and then addIt.
        if (addIt == null || activeEnemyAround)
        {
            NewGlobalMap.singletone.ShowMap(false, BasicAction, false);
        }
        else
        {
            NewGlobalMap.singletone.ShowMap(false, BasicAction + addIt, false);
        }
    }

    // открыть журнал
    public void Call_Journal()
    {
        // The journal is activated first. Then each tab that is currently active is refreshed,
        // checked one by one, so hidden tabs are not rebuilt.
        UI_Journal.SetActive(true);
        if (Journal.singletone.Task.activeSelf) Journal.singletone.Task_refresh();
        if (Journal.singletone.Legend.activeSelf) Journal.singletone.Legend_refresh();
        if (Journal.singletone.Goods.activeSelf) Journal.singletone.Goods_refresh();
        if (Journal.singletone.Status.activeSelf) Journal.singletone.Status_Refresh();
        if (Journal.singletone.Statistic.activeSelf) Journal.singletone.Statistic_Refresh();
    }

    /// <summary>
    /// Affects only the current camera and leaves the cursor alone. The right-click toggle in
    /// LateUpdate instead sets both cameras and locks the cursor.
    /// </summary>
    public void RotaionCamera()
    {
        H_camera.CurCamera.Rot_By_MouseMove = true;
    }

    protected override void Awake()
    {
        // Base initialisation runs before the reparenting and the singleton assignment.
        base.Awake();

        //Fix weird squashing bug for when UI is not displayed correctly after loading Equip scene
        //(i.e. left and right alert buttons are stretched too far along Y axis)
        UI_fracBtnChange.transform.SetParent(pc_fracButtonParrent);
        // First sibling puts the button at the start of the new parent's child order.
        UI_fracBtnChange.transform.SetAsFirstSibling();

        // After this only the PC info bar exists, which is why UI_InfoBar returns it
        // unconditionally.
        Destroy(ui_InfoBar_Mobile.gameObject);

        singletne = this;
        // These are not driven by LateUpdate. They start active here, and their state feeds the
        // Info_ship check in LateUpdate.
        UI_conf_team.SetActive(true);
        UI_trum_storage_market.SetActive(true);
        UIConfVisibleExtra = true;
    }
    void Start()
    {

    }


    /// <summary>
    /// With touch controls on, releasing the first pointer (Up[0]) stops finger panning on the
    /// current camera.
    /// </summary>
    void Update()
    {
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls &&  H_input.Up[0])
        {
            H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
        }

    }

    private static H_Core.H_delegate lg;

    /// <summary>
    /// LateUpdate runs after every Update, so these conditions see the state other scripts set this
    /// frame. Order inside matters. UI_fight is set before the morale, config, faction, pickup and
    /// morale-panel checks that read it. The title layout reads UI_fight_controll before it is
    /// recomputed further down, so it uses last frame's value.
    /// </summary>
    void LateUpdate()
    {
        // The MapShowed == MapTargetShowed test, repeated in many conditions below, keeps a panel
        // off whenever the two map flags differ.
        SetGameObjectActive(UI_map, !ConfigPanel.Singleton.BackBtn.activeSelf && NewGlobalMap.MapShowed && !UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
        SetGameObjectActive(UI_base_MENU_HELP, !UI_Journal.activeSelf);

        H_blackScreen blackScreen = H_blackScreen.singletone;
        // A null black screen makes its term false unless ShowingPeek is set. The button stays
        // hidden during combat on the world view (EnemyInAGR set or a colossus attack) but may
        // show once the map is up.
        SetGameObjectActive(UI_journBtn, !H_Network.TournamentMode && (NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 || NewGlobalMap.MapShowed) && (!UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !UI_slot_predlog.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf) && (blackScreen != null && !blackScreen.gameObject.activeSelf || H_blackScreen.ShowingPeek) && !T_Core.MyShip.DEFEATED && !hideJournal);

        //меню выбора экранов
        SetGameObjectActive(UI_base_down, NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !UI_Journal.activeSelf && !UI_faction_change_mobile.activeSelf);

        //РёРЅС‚РµСЂС„РµР№СЃ СЃРµСЂРІРёСЃРѕРІ РІ РіРѕСЂРѕРґРµ (РІРєР»СЋС‡Р°РєС‚СЃСЏ РІ events РЅР° РѕРїСЂРµРґРµР»РµРЅРЅРѕР№ РІРѕР»РЅРµ РІРѕР»РЅС‹)
        SetGameObjectActive(UI_town, !H_Network.TournamentSpectator && Events.InTown && !NewGlobalMap.MapShowed && !NewControlling.zoom);

        // The title shows only in town and with non-empty text. The faction line shows only under
        // a visible title.
        UI_top_title_parent.gameObject.SetActive(UI_town.activeSelf && !string.IsNullOrEmpty(UI_top_title.text));
        UI_fraction_parent.gameObject.SetActive(UI_top_title_parent.gameObject.activeSelf && !string.IsNullOrEmpty(UI_fraction.text));

        Vector2 newTopTitlePos;
        Vector2 newFractionPos;
        // Fight controls on put the title at y -16 and the faction at -45. Otherwise they go to 0
        // and -30.
        if (UI_fight_controll.activeSelf)
        {
            newTopTitlePos = new Vector2(0f, -16f);
            newFractionPos = new Vector2(0f, -45f);
        }
        else
        {
            UI_top_title_parent.anchoredPosition = new Vector2(0, 1);
            UI_fraction_parent.anchoredPosition = new Vector2(0, -47);
            newTopTitlePos = new Vector2(0f, 0f);
            newFractionPos = new Vector2(0f, -30f);
        }
        UI_top_title_parent.anchoredPosition = newTopTitlePos;
        UI_fraction_parent.anchoredPosition = newFractionPos;

        SetGameObjectActive(UI_SwitchToMap, !ConfigPanel.Singleton.BackBtn.activeSelf && !NewGlobalMap.MapShowed && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 &&
                                                !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf &&
                                                NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && (blackScreen != null && !blackScreen.gameObject.activeSelf || H_blackScreen.ShowingPeek) && !UI_Journal.activeSelf && !hideSwitchToMap);

        SetGameObjectActive(UI_Zoom, !ConfigPanel.Singleton.BackBtn.activeSelf && NewControlling.zoom && !NewGlobalMap.MapShowed && (blackScreen != null && !blackScreen.gameObject.activeSelf || H_blackScreen.ShowingPeek));


        //Fight (Drebezg, Battle)
        SetGameObjectActive(UI_fight, !H_Network.TournamentSpectator && (NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0) && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !hideFight);

        // Called every frame with the current fight state.
        Analytics.singletone.CheckForGoingBattle(UI_fight.activeSelf);

        // Violin and rum only appear outside a fight, each gated by its own allow flag.
        SetGameObjectActive(NewControlling.singletone.MoraleViolin, !UI_fight.activeSelf && NewControlling.AllowPlayViolin);
        SetGameObjectActive(NewControlling.singletone.MoraleDrink, NewControlling.AllowDrinkRum && !UI_fight.activeSelf);

        SetGameObjectActive(UI_conf, UIConfVisibleExtra && !hideConf && !NewGlobalMap.MapShowed && !NewControlling.zoom && !UI_fight.activeSelf && !UI_slot_predlog.activeSelf  && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed  && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf &&  (blackScreen != null && !blackScreen.gameObject.activeSelf || H_blackScreen.ShowingPeek) && !T_Core.MyShip.DEFEATED && !H_Network.TournamentSpectator);

        SetGameObjectActive(UI_fight_controll, !H_Network.TournamentSpectator &&
            T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && !NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf && !hideFight_Controll);

        // Hiding the fight controls while a steering side is held releases both sides, so the
        // pressed state does not outlive the controls.
        if (!UI_fight_controll.activeSelf) {
            if(NewControlling.Pressed_Left || NewControlling.Pressed_Right) {
                NewControlling.singletone.setLeft_touch(false);
                NewControlling.singletone.setRight_touch(false);
            }
        }

        SetGameObjectActive(UI_Compass, T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && !NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf);

        //Artefacts buttons on the left (PC and mobile)
        bool showArtefactButtonsBlock = ConfigPanel.__ArtefTovarLink[0] != null ||
            ConfigPanel.__ArtefTovarLink[1] != null ||
            ConfigPanel.__ArtefTovarLink[2] != null ||
            ConfigPanel.__ArtefTovarLink[3] != null ;

        //Artifacts panel is hidden during boarding
        showArtefactButtonsBlock = showArtefactButtonsBlock && (UI_fight_controll.activeSelf || UI_conf_artef.activeSelf);
        SetGameObjectActive(UI_artefact_btns, showArtefactButtonsBlock);

        SetGameObjectActive(UI_fracBtnChange.gameObject, !H_Network.TournamentSpectator && !UI_fight.activeSelf && !hideFracChange && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);

        //Верх
        //ПОДНЯТЬ МОРАЛЬ В БОЮ
        SetGameObjectActive(UI_morale, !H_Network.TournamentSpectator && !hideMoral && !UI_evnt_revard.activeSelf && !UI_fight.activeSelf && !UI_Journal.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf);

        // Each right click flips MouseMoveCam_ON while the map is not shown. On switches both
        // cameras to mouse rotation and locks the cursor; off restores them and shows the cursor.
        if (H_input.Click[1] && !isDisabledRightClickRotation)
        {
            if (!NewGlobalMap.MapShowed)
            {
                H_input.MouseMoveCam_ON = !H_input.MouseMoveCam_ON;

                if (H_input.MouseMoveCam_ON)
                {//Если магнитим к мышке то камера будет крутиться по ней
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove = true;
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = true;

                    H_Settings.singletone.mainCam.Rot_By_MouseMove = true;
                    H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = true;

                    //Без этого курсор в фуллскрине крутится по миру камерой а не фиксируется
                    Cursor.lockState = CursorLockMode.Locked;
                    H_input.Hide_Cursor();
                }
                else
                {//Если выключаем крутить на мышку то камера станет на место
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;

                    H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
                    H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;

                    H_input.Show_Cursor();
                    H_input.SetCursorLockState();
                }
            }
        }

        // Ship info stays up while any of the five config pages is open.
        ConfigPanel.Singleton.Info_ship.SetActive(UI_conf_decor.activeSelf || UI_conf_skill.activeSelf || UI_conf_team.activeSelf || UI_conf_equip.activeSelf || UI_trum_storage_market.activeSelf);

        // && binds tighter than ||, so an active repair service UI shows the bar regardless of
        // every other term.
        SetGameObjectActive(UI_InfoBar, !H_Network.TournamentSpectator && !ConfigPanel.Singleton.BackBtn.activeSelf && !UI_Journal.activeSelf &&
            !M_Event_ResultWin.singletone.MySelf.activeSelf && !hideInfoBar && (H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek)
            || UI_RepairServ.activeInHierarchy);


        // Never shown in explore mode or inside a network room, and hidden while the rum or violin
        // prompt is up.
        bool showFightPickUpParty = !Explore.ExploreMode && (!NewControlling.zoom && !UI_fight.activeSelf && !Events.InTown && (UI_fight_controll.activeSelf || NewGlobalMap.MapShowed) && (!NewControlling.singletone.MoraleDrink.activeSelf && !NewControlling.singletone.MoraleViolin.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf))
            && !H_Network.InRoom;

        // Goes through singletne, which after Awake is this same object.
        SetGameObjectActive(singletne.UI_fight_victory_speedUP, showFightPickUpParty); //Частица ускорения в бою

        //Arrows for keyboard checking direction
        var customInput = SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls;
        // The arrow areas exist only under touch controls. Their first child, the direction
        // marker, hides while ship rotation is disabled.
        NewControlling.singletone.Arrow1_area.SetActive(customInput);
        NewControlling.singletone.Arrow2_area.SetActive(customInput);
        bool showArrowDirections = !NewControlling.isDisabledShipRotation;
        NewControlling.singletone.Arrow1_area.transform.GetChild(0).gameObject.SetActive(showArrowDirections);
        NewControlling.singletone.Arrow2_area.transform.GetChild(0).gameObject.SetActive(showArrowDirections);

        // While combat is on and no result window is open, any open back button forces all config
        // screens closed on every frame.
        if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ConfigPanel.Singleton.AnyBackButtonsActive)
        {
            if (NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0)
            {
                if (!ShopDialogNew.IsShopActive())
                {//Do not call from here when in boarding, otherwise UI will return to town screen instead of the battle
                    ConfigPanel.Singleton.Call_BACK_All();
                }
            }
        }

        // Also needs an icon sprite to be assigned. The button hides while ICON_ZOOM has none.
        bool showZoomButton = !H_Network.TournamentSpectator && T_Core.MyShip.UnderAbordage == null &&
            NewControlling.singletone.ICON_ZOOM.sprite != null && !ConfigPanel.Singleton.BackBtn.activeSelf &&
            !NewControlling.singletone.BoardingResult.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !NewControlling.isDisabledSpyGlass;

        SetGameObjectActive(NewControlling.singletone.BTTN_ZOOM, showZoomButton); //Кнопка зума

        // Runs last, so for a spectator these results replace those computed above. The screen
        // menu is forced on, and the map, switch and compass depend only on map state.
        if (H_Network.TournamentSpectator)
        {
            SetGameObjectActive(UI_base_down, true);
            SetGameObjectActive(UI_map, NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
            SetGameObjectActive(UI_SwitchToMap, !NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
            SetGameObjectActive(UI_Compass, !NewGlobalMap.MapShowed);
        }
   
    }

    public void SetTopTitleOnMobile(string text)
    {
    }

    // method some objects enable/disabled
    private void SetGameObjectActive(GameObject o, bool active)
    {
        // SetActive is called only when the wanted state differs from activeSelf. A null object
        // throws.
        if (active && !o.activeSelf)
        {
            o.SetActive(true);
        }
        else if (!active && o.activeSelf)
        {
            o.SetActive(false);
        }
    }

    /// <summary>
    /// Пропустить обучение
    /// </summary>
    public void OnSkipTutorBtnClick()
    {
        // The dialog result comes back through ConfirmSkipTutor.
        H_Message.ShowMessage("ExitTutor", "yes", "no", ConfirmSkipTutor);
    }

    private void ConfirmSkipTutor(int button)
    {
        // Only button index 0 continues; any other index leaves the tutorial running.
        if (button == 0)
        {
            Analytics.singletone.EventSkipTutor();
            H_Core.STRICT_LOAD(false, true, false); //загружаем с экранкой быстрый старт 
            // Camera control is unlocked only when the map is not showing.
            if (!NewGlobalMap.MapShowed)
            {
                H_camera.CurCamera.LockCameraControl = false;
                H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
                H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
            }
        }
    }

    public static void ToggleUiDisplay()
    {
        // Deactivating this object also stops its own LateUpdate until it is shown again.
        // Notifications follow the same visibility.
        var visible = !singletne.gameObject.activeSelf;

        singletne.gameObject.SetActive(visible);
        for (int i = 0; i < H_Notify.singletone.Notify.Length; i++)
        {
            H_Notify.singletone.Notify[i].gameObject.SetActive(visible);
        }

        // In explore or boarding mode the telegraph objects are left as they were.
        if (Explore.ExploreMode || Explore.AbordageMode)
            return;

        GameObject[] TelegraphList = GameObject.FindGameObjectsWithTag("Telegraph");

        foreach (GameObject telegraph in TelegraphList)
        {
            // SendMessage reaches every Telegraph-tagged object. By default Unity logs an error
            // for any object that has no AllowShow receiver.
            telegraph.SendMessage("AllowShow", visible);
        }
    }

    #region Shop

    public void OnGoldClicked()
    {
        // The analytics event is logged before the shop opens, with no preselected item.
        Analytics.singletone.EventShopFromButton();
        ShopDialogNew.Activate(null);
    }
    #endregion
}
