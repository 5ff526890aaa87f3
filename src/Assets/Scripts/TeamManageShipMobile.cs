/*
 * Drives the mobile ship-crew screen, in which crewmen of five ranks are grouped by sail, boarding
 * and cannon deck, with wounded crewmen kept in a separate medbay list. RefreshTeam reads counts
 * from the save profile held by ConfigTeamMobile and shows or hides each crewman slot, deck
 * statistic and medbay control. Every healing, upgrade or drop changes the profile first and then
 * calls RefreshTeam, so the profile is the only state that persists. OnEnable and
 * TavernButtonClick keep the ConfigPanel back-action stack in step with TeamManageTavernMobile,
 * which swaps visibility with this screen. The medbay area is reached by animating the scrolling
 * panel down and back up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AWE_global;

public class TeamManageShipMobile : BaseMonoBehaviour
{
    #region Variables
    [SerializeField]
    private RectTransform scrollingPanel;
    [SerializeField]
    private Image topShadowImage;
    [SerializeField]
    private Image bottomShadowImage;
    [SerializeField]
    public Button tavernButton;
    [SerializeField]
    public Button medbayButton;
    [SerializeField]
    private Text woundedText;
    [SerializeField]
    public CrewmanShipMobile[] teamParu;
    [SerializeField]
    public CrewmanShipMobile[] teamAboard;
    [SerializeField]
    public CrewmanShipMobile[] teamCanon;
    [SerializeField]
    public CrewmanShipMobile[] teamWounded;
    [SerializeField]
    public DeckStatsMobile[] decksStats;
    [SerializeField]
    private Text medicineCountText;
    [SerializeField]
    public Button healAllButton;
    [SerializeField]
    private Text healAllCountText;
    [SerializeField]
    private UpgradeCrewmanWindowMobile upgradeWindow;
    [SerializeField]
    private TeamManageTavernMobile teamManageTavernMobile;
    [SerializeField]
    private CrewmanInfoWindowMobile cremanInfoWindow;
    [SerializeField]
    private RectTransform medbayPanel;
    [SerializeField]
    private HelpContentData helpData;

    /// <summary>
    /// Empty crewman slots that a drag turned on temporarily as drop targets; created in
    /// CrewmanDragOnDragStart and emptied in CrewmanDragOnDragEnd, so a drag must start before it
    /// ends.
    /// </summary>
    private List<CrewmanShipMobile> tempActiveHighlightTeam;
    /// <summary>
    /// Set by RefreshTeam before the rank loop because SetCrewmanShip reads it to decide whether
    /// wounded crewmen can be healed.
    /// </summary>
    private int medicineCount;
    /// <summary>
    /// True while the medbay scroll-down is in effect; CheckAutoBackFromMedbay uses it to undo the
    /// scroll once no wounded remain.
    /// </summary>
    private bool isScrolledDown;
    private ConfigPanel cfg_panel;
    private ConfigTeamMobile cfg_tm;

    public bool IsMedbayVisibleByScreen
    {
        get
        {
            // The medbay counts as visible when its bottom-left world corner projects to a screen
            // y of zero or more, meaning that edge is not below the screen.
            Vector3[] corners = new Vector3[4];
            medbayPanel.GetWorldCorners(corners);
            return H_UI_Resizer.singletone.CameraUI.WorldToScreenPoint(corners[0]).y >= 0;
        }
    }
    #endregion

    #region Private methods
    private void Awake()
    {
        cfg_panel = ConfigPanel.Singleton;
        cfg_tm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
    }

    private void OnEnable()
    {
        // Each opening starts with the panel at the top and the shadows hidden; Scroll(true) is
        // what brings them back.
        scrollingPanel.anchoredPosition = new Vector2(scrollingPanel.anchoredPosition.x, 0);
        topShadowImage.gameObject.SetActive(false);
        bottomShadowImage.gameObject.SetActive(false);
        tavernButton.gameObject.SetActive(Events.Singletone != null && Events.InTown_serv_tabern);

        RefreshTeam();

        // These events are static and are also raised for tavern slots, so handlers are removed in
        // OnDisable; the ship handler only acts on ship and wounded states.
        CrewmanShipMobile.ActionButtonClicked += CrewmanOnActionButtonClicked;
        CrewmanShipMobile.BodyButtonClicked += CrewmanOnBodyButtonClicked;
        // Pushed on every enable; TavernButtonClick pops it before leaving, which keeps the back
        // stack from growing when moving between screens.
        cfg_panel.PushBackActionMobile(cfg_panel.Call_BACK);
        cfg_panel.CurrentHelpDataMobile = helpData;
    }

    private void OnDisable()
    {
        CrewmanShipMobile.ActionButtonClicked -= CrewmanOnActionButtonClicked;
        CrewmanShipMobile.BodyButtonClicked -= CrewmanOnBodyButtonClicked;

        cfg_panel.CurrentHelpDataMobile = null;
    }

    public void RefreshTeam()
    {
        SaveDataProfile save_data = cfg_tm.Profile;

        // The shared config is refreshed before reading XpPoints and WoundedCount so both reflect
        // the current profile.
        SingletonMonoBehaviour<ConfigTeamMobile>.Instance.Refresh();

        int xpPoints = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.XpPoints;
        medicineCount = save_data.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex);

        // Array index i holds rank i + 1, so every team array needs at least five slots.
        for (int i = 0; i < 5; i++)
        {
            int rank = i + 1;

            // Paru
            int paruCount = save_data.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[i]);
            SetCrewmanShip(teamParu[i], rank, paruCount, xpPoints);

            // Aboard
            int aboardCount = save_data.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[i]);
            SetCrewmanShip(teamAboard[i], rank, aboardCount, xpPoints);

            // Canon
            int canonCount = save_data.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[i]);
            SetCrewmanShip(teamCanon[i], rank, canonCount, xpPoints);

            // Wounded 
            int woundedCount = save_data.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedIndexes[i]);
            SetCrewmanShip(teamWounded[i], rank, woundedCount, xpPoints);
        }

        // The shortcut button is only needed when the medbay sits below the screen and there is
        // someone to heal.
        medbayButton.gameObject.SetActive(!IsMedbayVisibleByScreen && (SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount > 0));
        woundedText.text = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount.ToString();

        // Efficiency is displayed as a rounded percentage, such as 0.756 becoming 76, or 0 when
        // the deck has no required effect; time values get a space and the localized seconds word
        // appended.
        string secStr = " " + H_Localization.GetTextLang("sec", string.Empty);

        // Наполняем палубы
        decksStats[0].SetEfficiency(ConfigPanel.__ReqEffect_pars > 0 ? Mathf.RoundToInt(ConfigPanel.Efective_Parus * 100f) : 0);
        decksStats[0].SetExtraStat(0, ConfigPanel.__Speed.ToString());
        decksStats[0].SetExtraStat(1, ConfigPanel.__ParusOpening.ToString());
        decksStats[0].SetExtraStatVisible(2, false);
        decksStats[0].SetOfficers(SlotType.Officer_Parus);

        decksStats[1].SetEfficiencyVisible(false);
        // Boarding capacity is the number of spawn points on the ship, or 8 when the ship has none
        // assigned.
        int maxAboard = T_Core.MyShip.CrewSpounPoints != null ? T_Core.MyShip.CrewSpounPoints.childCount : 8;
        int totalAboard = 0;
        for (int i = 0; i < SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes.Length; i++)
        {
            totalAboard += save_data.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[i]);
        }
        // Crewmen beyond capacity are shown as reserve: 11 boarders with 8 spawn points display
        // "8/8" and a reserve of 3.
        int reserveAboard = Mathf.Max(0, totalAboard - maxAboard);
        if (totalAboard > maxAboard)
        {
            totalAboard = maxAboard;
        }
        decksStats[1].SetExtraStat(0, totalAboard + "/" + maxAboard);
        decksStats[1].SetExtraStat(1, reserveAboard.ToString());
        decksStats[1].SetOfficers(SlotType.Officer_Abordage);

        decksStats[2].SetEfficiency(ConfigPanel.__ReqEffect_case > 0 ? Mathf.RoundToInt(ConfigPanel.Efective_Case * 100f) : 0);
        // The stored aiming time is scaled by 0.1 and given one decimal, so 25 is shown as "2.5"
        // seconds.
        decksStats[2].SetExtraStat(0, (ConfigPanel.__ShootZone_PrecisTime * 0.1f).ToString("0.0") + secStr);
        decksStats[2].SetExtraStat(1, ConfigPanel.__ReloadSpeed.ToString() + secStr);
        decksStats[2].SetExtraStatVisible(2, false);
        decksStats[2].SetOfficers(SlotType.Officer_Canon);

        medicineCountText.text = medicineCount.ToString();
        // Heal-all is offered only when the medicine covers every wounded crewman; 3 medicine
        // against 4 wounded hides it.
        healAllButton.gameObject.SetActive(medicineCount >= SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount && SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount > 0);
        healAllCountText.text = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount.ToString();
    }

    private void SetCrewmanShip(CrewmanShipMobile crewman, int rank, int count, int xpPoints)
    {
        // A zero count hides the slot instead of showing an empty crewman.
        if (count > 0)
        {
            crewman.Count = count;
            switch (crewman.State)
            {
                case CrewmanShipMobile.States.Paru:
                case CrewmanShipMobile.States.Aboard:
                case CrewmanShipMobile.States.Canon:

                    crewman.ShowRank = true;
                    // Rank 5 has no higher slot to move into, so it can never be upgraded,
                    // whatever its experience.
                    crewman.CanUpgrade = rank != 5 && (xpPoints >= crewman.XpPointsForUpgrade);
                    break;
                case CrewmanShipMobile.States.Wounded:

                    // Reads the medicineCount field, so it depends on RefreshTeam having set it
                    // first.
                    crewman.CanHeal = medicineCount > 0;
                    break;
            }
            crewman.gameObject.SetActive(true);
        }
        else
        {
            crewman.gameObject.SetActive(false);
        }

    }

    private void CrewmanOnActionButtonClicked(CrewmanShipMobile crewman)
    {
        switch (crewman.State)
        {
            case CrewmanShipMobile.States.Wounded:
                HealCrewman(crewman);
                // The notification shows the single medicine spent on this heal.
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-1", false, true, false, -1, false);
                RefreshTeam();
                H_Sound_Music.PlayClipAt(cfg_panel.BuySound, Vector3.zero, 0.6f, 3f, 25f);
                // Runs after RefreshTeam so the wounded count it checks is up to date.
                CheckAutoBackFromMedbay();
                break;
            case CrewmanShipMobile.States.Paru:
            case CrewmanShipMobile.States.Aboard:
            case CrewmanShipMobile.States.Canon:
                if (crewman.CanUpgrade)
                {
                    CrewmanShipMobile upgradedCrewman = null;

                    // The rank-r crewman sits at index r - 1, so indexing by its Rank gives the
                    // next rank's slot of the same deck.
                    switch (crewman.State)
                    {
                        case CrewmanShipMobile.States.Paru:
                            upgradedCrewman = teamParu[crewman.Rank];
                            break;
                        case CrewmanShipMobile.States.Aboard:
                            upgradedCrewman = teamAboard[crewman.Rank];
                            break;
                        case CrewmanShipMobile.States.Canon:
                            upgradedCrewman = teamCanon[crewman.Rank];
                            break;
                    }

                    // The profile change is done by the upgrade window; this callback only
                    // animates and refreshes once the result is known.
                    upgradeWindow.Show(crewman, upgradedCrewman, wasUpgrade =>
                    {
                        if (wasUpgrade)
                        {
                            // A translucent copy of the body flies to the upgraded slot's x
                            // position over half a second, and the screen is refreshed only after
                            // it lands and is destroyed.
                            Image bodyCopy = Instantiate(crewman.BodyImage);
                            bodyCopy.transform.SetParent(transform);
                            bodyCopy.transform.position = crewman.BodyImage.transform.position;
                            bodyCopy.SetAlpha(0.8f);
                            LeanTween.moveX(bodyCopy.gameObject, upgradedCrewman.transform.position.x, 0.5f).setOnComplete
                            (
                                () =>
                                {
                                    Destroy(bodyCopy.gameObject);
                                    RefreshTeam();
                                }
                            );
                        }
                    });
                }
                break;
        }
    }

    public void MedbayButtonClick()
    {
        // The back action pushed here is what Scroll(false) runs, either from the back button or
        // from CheckAutoBackFromMedbay.
        Scroll(true);
        cfg_panel.PushBackActionMobile(() => { Scroll(false); });
    }

    public void TavernButtonClick()
    {
        // Removes the back action from OnEnable; the tavern screen pushes its own action that
        // reopens this screen, and re-enabling this screen pushes Call_BACK again.
        cfg_panel.PopBackActionMobile();
        gameObject.SetActive(false);
        teamManageTavernMobile.gameObject.SetActive(true);
    }

    private void Scroll(bool isScrollDown)
    {
        // Set immediately, not after the tween, so a heal during the animation already sees the
        // new state.
        isScrolledDown = isScrollDown;
        // Shadows are switched on before fading in; when scrolling up they are switched off only
        // after the fade-out finishes.
        if (isScrollDown)
        {
            topShadowImage.gameObject.SetActive(true);
            bottomShadowImage.gameObject.SetActive(true);
        }

        float scrollTime = 0.5f;

        // The tween starts at the current position, so a scroll that interrupts another continues
        // from wherever the panel is.
        float startY = scrollingPanel.anchoredPosition.y;
        // Scrolling down moves the panel to y = 390, and scrolling up moves it back to 0.
        float endY = isScrollDown ? 390f : 0f;

        float startAlpha = isScrollDown ? 0f : 1f;
        float endAlpha = isScrollDown ? 1f : 0f;

        topShadowImage.color = new Color(topShadowImage.color.r, topShadowImage.color.g, topShadowImage.color.b, startAlpha);
        bottomShadowImage.color = new Color(bottomShadowImage.color.r, bottomShadowImage.color.g, bottomShadowImage.color.b, startAlpha);

        LeanTween.value(topShadowImage.gameObject, a =>
        {
            topShadowImage.SetAlpha(a);
            bottomShadowImage.SetAlpha(a);
        }, startAlpha, endAlpha, scrollTime).setOnComplete(() =>
        {
            if (!isScrollDown)
            {
                topShadowImage.gameObject.SetActive(false);
                bottomShadowImage.gameObject.SetActive(false);
            }
        });

        LeanTween.value(scrollingPanel.gameObject, (y) => { scrollingPanel.anchoredPosition = new Vector2(scrollingPanel.anchoredPosition.x, y); }, startY, endY, scrollTime);
    }

    private void HealCrewman(CrewmanShipMobile crewman)
    {
        SaveDataProfile save_data = cfg_tm.Profile;

        int rank = crewman.Rank;

        // The wounded goods index for rank r is at r - 1 in WoundedIndexes, the same layout the
        // deck index arrays use.
        int woundCrewmanIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedIndexes[rank - 1];

        int healedCrewmanIndex = -1;

        bool is_abordage = false;
        bool is_artilery = true;
        bool is_parusa = false;
        // 1000 acts as "no deck yet"; the sail and cannon efficiencies replace it when they are at
        // least 0.01 and lower, so the weaker deck receives the healed crewman.
        float effecttive_deck = 1000;
        int cntxAbordageOfcs = save_data.GetTowarCountTypeUNIVERSAL(SlotType.Team_Abordage);

        
        if ((ConfigPanel.Efective_Parus < effecttive_deck) && (ConfigPanel.Efective_Parus >= 0.01f)) { effecttive_deck = ConfigPanel.Efective_Parus; }
        if ((ConfigPanel.Efective_Case < effecttive_deck) && (ConfigPanel.Efective_Case >= 0.01f)) { effecttive_deck = ConfigPanel.Efective_Case; }
        // Having 1 to 4 boarding officers overrides that choice with the value 70, which sends the
        // crewman to boarding unless a deck efficiency equals 70 exactly. Example: sail 0.6,
        // cannon 0.8 and no boarding officers gives the sail deck.
        if (cntxAbordageOfcs < 5 && cntxAbordageOfcs >= 1) { effecttive_deck = 70; }
        if (ConfigPanel.Efective_Parus == effecttive_deck)
        {
            is_parusa = true;
            is_artilery = false;
            is_abordage = false;
        }
        else if (ConfigPanel.Efective_Case == effecttive_deck)
        {
            is_parusa = false;
            is_artilery = true;
            is_abordage = false;
        }
        else if (effecttive_deck == 70)
        {
            is_parusa = false;
            is_artilery = false;
            is_abordage = true;
        }
        // When no efficiency reached 0.01 and no boarding override applied, every comparison fails
        // and the defaults leave the cannon deck chosen.
        if (is_abordage) { healedCrewmanIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[rank - 1]; }
        else if (is_parusa) { healedCrewmanIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[rank - 1]; }
        else if (is_artilery) { healedCrewmanIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[rank - 1]; }
        
        
        // Healing is a transfer: one crewman is added to the chosen deck, one is removed from the
        // wounded rank and one medicine is spent.
        save_data.AddTovarUNIVERSAL(healedCrewmanIndex, 1, 0, false, false);
        save_data.DecTowarUNIVERSAL(woundCrewmanIndex, 1);
        save_data.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 1);
    }

    public void HealAllButtonClick()
    {
        SaveDataProfile save_data = cfg_tm.Profile;

        // Heals one crewman per wounded unit, rank by rank, with counts read from the profile
        // before each rank's loop.
        for (int i = 0; i < 5; i++)
        {
            CrewmanShipMobile crewmanShip = teamWounded[i];
            int woundedCrewmanCount = save_data.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedIndexes[i]);
            for (int c = 0; c < woundedCrewmanCount; c++)
            {
                HealCrewman(crewmanShip);
            }
        }

        // Reads WoundedCount from the config before RefreshTeam runs, so the value shown is the
        // one held before the heals in this call.
        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-" + SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount, false, true, false, -1, false);
        RefreshTeam();
        H_Sound_Music.PlayClipAt(cfg_panel.BuySound, Vector3.zero, 0.6f, 3f, 25f);
        CheckAutoBackFromMedbay();
    }

    public void OnTavernDropped(Drag droppedObj)
    {
        SaveDataProfile save_data = cfg_tm.Profile;

        // The dropped drag carries the crewman slot in ExtraData, and the config maps that slot to
        // its goods index, or -1 when it has none.
        CrewmanShipMobile crewman = droppedObj.ExtraData.GetComponent<CrewmanShipMobile>();
        int index_INN = Events.InTown_SAVEINDEX;
        int unicalCrewStaycked_index = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetCrewmanTovarIndex(crewman);
        int cntxUnicalCrewStaycked_index = unicalCrewStaycked_index;
        // One crewman leaves storage 0; only ranks above 1 reappear in the town's storage under
        // the same goods index, while a rank-1 crewman is only removed.
        if (unicalCrewStaycked_index != -1) { save_data.DecTowarUNIVERSAL(unicalCrewStaycked_index, 1, 0); if ((crewman.Rank > 1)) { save_data.AddTovarUNIVERSAL(cntxUnicalCrewStaycked_index, 1, index_INN, false, true); } RefreshTeam(); }
    }

    private void CheckAutoBackFromMedbay()
    {
        // Pops the most recent back action and invokes it; after MedbayButtonClick that action is
        // the scroll back to the top.
        if (isScrolledDown && SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount == 0)
            cfg_panel.PopBackActionMobile()();
    }

    public void CrewmanDragOnDragStart(Drag drag)
    {
        // A fresh list per drag records exactly which slots this drag activated.
        tempActiveHighlightTeam = new List<CrewmanShipMobile>();

        for (int i = 0; i < drag.HighlightTargets.Length; i++)
        {
            CrewmanShipMobile crewman = drag.HighlightTargets[i].transform.parent.GetComponent<CrewmanShipMobile>();
            // Only inactive slots, those with a zero count, are revealed, with controls hidden, so
            // they can serve as drop targets.
            if (crewman != null && !crewman.gameObject.activeSelf)
            {
                crewman.gameObject.SetActive(true);
                crewman.HideControls();
                tempActiveHighlightTeam.Add(crewman);
            }
        }
    }

    public void CrewmanDragOnDragEnd()
    {
        // Hides only the slots this drag revealed, leaving slots that were already visible
        // untouched.
        foreach (CrewmanShipMobile crewman in tempActiveHighlightTeam)
        {
            crewman.gameObject.SetActive(false);
        }
        tempActiveHighlightTeam.Clear();
    }

    public void CrewmanOnBodyButtonClicked(CrewmanShipMobile crewman)
    {
        cremanInfoWindow.Show(crewman);
    }
    #endregion
}
