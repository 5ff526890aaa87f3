/*
 * Drives the mobile tavern screen, which lists crewmen left in the current town and crewmen for
 * hire, and moves them onto the ship through the save profile. It is reached from
 * TeamManageShipMobile and, through the back action it pushes, returns there by swapping which of
 * the two is active. A click on a tavern or hirable slot first checks free room in the team, then
 * changes the profile. Tavern counts come from the profile entries at Events.InTown_SAVEINDEX,
 * while the ship's crew uses index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamManageTavernMobile : BaseMonoBehaviour 
{
    #region Variables
    [SerializeField]
    private TeamManageShipMobile teamManageShipMobile;
    [SerializeField]
    public CrewmanShipMobile[] teamInTavern;
    [SerializeField]
    public CrewmanShipMobile[] teamHirable;

    private ConfigPanel cfg_panel;
    private ConfigTeamMobile cfg_tm;
    #endregion
    #region Private methods
    private void Awake()
    {
        cfg_panel = ConfigPanel.Singleton;
        cfg_tm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
    }

    private void OnEnable()
    {
        CrewmanShipMobile.ActionButtonClicked += CrewmanOnActionButtonClicked;
        RefreshHirable();
        RefreshTeamInTavern();
        // Closing goes back to the ship screen, whose OnEnable refreshes the ship crew after any
        // hires made here.
        cfg_panel.PushBackActionMobile(() =>
        {
            gameObject.SetActive(false);
            teamManageShipMobile.gameObject.SetActive(true);
        });
    }

    private void OnDisable()
    {
        CrewmanShipMobile.ActionButtonClicked -= CrewmanOnActionButtonClicked;
    }

    private void CrewmanOnActionButtonClicked(CrewmanShipMobile crewman)
    {
        SaveDataProfile save_data = cfg_tm.Profile;

        if (crewman.State == CrewmanShipMobile.States.InTavern || crewman.State == CrewmanShipMobile.States.Hirable)
        {
            // Free places are the team maximum minus the crewmen counted by the config, and no
            // hire or return happens when none are left.
            int vacantCount = ConfigPanel.__TeamMAX - cfg_tm.TotalCount;
            if (vacantCount <= 0)
            {
                H_Message.ShowMessage("full_team", "ok");
            }
            else
            {
                switch(crewman.State)
                {
                    case CrewmanShipMobile.States.InTavern:

                        // The tavern groups every deck type under one rank, so the first type
                        // found with a count, checked in the order sail, boarding, cannon, is the
                        // one taken from the town.
                        int INN_CrewmemberIndex = crewman.Rank - 1;
                        int index_INN = Events.InTown_SAVEINDEX;
                        int elementNumInInnTeam = -1;
                        if (save_data.GetTowarCountUNIVERSAL(cfg_tm.ParuIndexes[INN_CrewmemberIndex], index_INN) > 0) { elementNumInInnTeam = cfg_tm.ParuIndexes[INN_CrewmemberIndex]; }
                        else if (save_data.GetTowarCountUNIVERSAL(cfg_tm.AboardIndexes[INN_CrewmemberIndex], index_INN) > 0) { elementNumInInnTeam = cfg_tm.AboardIndexes[INN_CrewmemberIndex]; }
                        else if (save_data.GetTowarCountUNIVERSAL(cfg_tm.CanonIndexes[INN_CrewmemberIndex], index_INN) > 0) { elementNumInInnTeam = cfg_tm.CanonIndexes[INN_CrewmemberIndex]; }
                        save_data.DecTowarUNIVERSAL(elementNumInInnTeam, 1, index_INN);
                        // Whatever type was taken, the returning crewman is added to the boarding
                        // deck of the same rank on the ship.
                        int abord = cfg_tm.AboardIndexes[INN_CrewmemberIndex];
                        save_data.AddTovarUNIVERSAL(abord, 1, 0, false, true);
                        RefreshTeamInTavern();
                        break;
                    case CrewmanShipMobile.States.Hirable:
                        Tovar[] hirePrices = new Tovar[]
                        {
                            TowarListLoad.TEAM_rank_C1,
                            TowarListLoad.TEAM_rank_C2,
                            TowarListLoad.TEAM_rank_C3,
                            TowarListLoad.TEAM_rank_C4
                        };
                        // Ranks 1 to 4 map onto these four price goods, so rank r uses entry r -
                        // 1.
                        Tovar hirePrice = hirePrices[crewman.Rank - 1];
                        int priceToPay = Mathf.RoundToInt((float)hirePrice._Price.Get());
                        // At our own town of level 3, the price goods whose ID is "TC_2" costs
                        // nothing, which matches the "0" label set by RefreshHirable.
                        if (OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel == 3 && hirePrice._ID == "TC_2") priceToPay = 0;
                        if (save_data.IsEnoughPiastres(priceToPay, true))//если есть чем заплатить
                        {
                            int hired_HIRED_CREWMAN_INDEX = -1;

                            bool is_abordage = false;
                            bool is_artilery = true;
                            bool is_parusa = false;
                            // Unless hires are forced onto the boarding deck, the deck with the
                            // lowest efficiency of at least 0.01 gets the recruit; with neither
                            // deck qualifying, the cannon default stays.
                            if (!cfg_panel.needHireToAbordDeck)
                            {
                                float effecttive_deck = 1000;
                                if ((ConfigPanel.Efective_Parus < effecttive_deck) && (ConfigPanel.Efective_Parus >= 0.01f)) { effecttive_deck = ConfigPanel.Efective_Parus; }
                                if ((ConfigPanel.Efective_Case < effecttive_deck) && (ConfigPanel.Efective_Case >= 0.01f)) { effecttive_deck = ConfigPanel.Efective_Case; }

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
                            }
                            else
                            {
                                is_parusa = false;
                                is_artilery = false;
                                is_abordage = true;
                            }
                            if (is_abordage) { hired_HIRED_CREWMAN_INDEX = cfg_tm.AboardIndexes[crewman.Rank - 1]; }
                            else if (is_parusa) { hired_HIRED_CREWMAN_INDEX = cfg_tm.ParuIndexes[crewman.Rank - 1]; }
                            else if (is_artilery) { hired_HIRED_CREWMAN_INDEX = cfg_tm.CanonIndexes[crewman.Rank - 1]; }
                            
                            // Payment is taken only after the affordability check succeeded, and
                            // the recruit is then added to ship storage 0.
                            save_data.ChangePiastres(-priceToPay, true, false);
                            save_data.AddTovarUNIVERSAL(hired_HIRED_CREWMAN_INDEX, 1, 0, false, false);


                            H_Sound_Music.PlayClipAt(cfg_panel.BuySound, Vector3.zero, 0.6f, 3f, 25f);
                            // The tavern and hirable lists stay unchanged here; the shared config
                            // is refreshed so team totals and the free-place check see the new
                            // crewman.
                            cfg_tm.Refresh();
                        }

                        break;
                }
            }
        }
    }

    private void RefreshHirable()
    {
        if (Events.Singletone != null && Events.InTown_serv_tabern)
        {
            // Entries 0 to 2 stand for hirable slots 1 to 3; slot 0 is shown whenever the town has
            // a tavern.
            bool[] hirable = new bool[3];
            bool is_enable_free_G1 = false;
            // Away from our own town, a slot is offered when its rank's goods appear in the town's
            // sale list.
            if (!OurTownScript.Singleton.InOurTown())
            {
                for (int i = 0; i < Events.InTown_sale_list.Length; i++)
                {
                    if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P2)
                        hirable[0] = true;
                    if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P3)
                        hirable[1] = true;
                    if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P4)
                        hirable[2] = true;
                }
            }
            else
            {
                // In our own town, the town level decides: 0 offers none, 1 the first slot, 2 and
                // 3 all three, and 3 also makes the first one free. Any other level leaves all
                // three off.
                switch (SavesManager.Profile.town.TownLevel)
                {
                    case 0:
                        hirable[0] = hirable[1] = hirable[2] = false;
                        break;
                    case 1:
                        hirable[1] = hirable[2] = false;
                        hirable[0] = true;
                        break;
                    case 2:
                        hirable[0] = hirable[1] = hirable[2] = true;
                        break;
                    case 3:
                        hirable[0] = hirable[1] = hirable[2] = true;
                        is_enable_free_G1 = true;
                        break;
                }
            }

            CrewmanShipMobile pirate = teamHirable[0];
            pirate.gameObject.SetActive(true);

            // Others
            for (int i = 0; i < hirable.Length; i++)
            {
                CrewmanShipMobile crewman = teamHirable[i + 1];
                if (hirable[i])
                {
                    crewman.gameObject.SetActive(true);
                    // The price label comes from HirePrices at i + 1, lined up with the slot
                    // index.
                    if (is_enable_free_G1 && i == 0) crewman.ActionButtonText = "0";
                    else crewman.ActionButtonText = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.HirePrices[i + 1].Get().ToString();
                }
                else
                {
                    crewman.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Without a tavern in this town, every hirable slot is hidden.
            for (int i = 0; i < teamHirable.Length; i++)
            {
                teamHirable[i].gameObject.SetActive(false);
            }
        }
    }

    private void RefreshTeamInTavern()
    {
        cfg_tm.Refresh();
        SaveDataProfile save_data = cfg_tm.Profile;
        int index_INN = Events.InTown_SAVEINDEX;

        // Only ranks 2 to 5 (indexes 1 to 4) are listed, matching the ship screen's drop handler,
        // which sends only ranks above 1 to the tavern.
        for (int i = 1; i < 5; i++)
        {
            int inTavernTotal = save_data.GetTowarCountUNIVERSAL(cfg_tm.ParuIndexes[i], index_INN) + 
                                save_data.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[i], index_INN) +
                                save_data.GetTowarCountUNIVERSAL(cfg_tm.CanonIndexes[i], index_INN);

            // Each tavern slot shows the total of sail, boarding and cannon crewmen of its rank
            // stored in this town.
            CrewmanShipMobile crewman = teamInTavern[i - 1];
            if (inTavernTotal > 0)
            {
                crewman.Count = inTavernTotal;
                crewman.gameObject.SetActive(true);
            }
            else
            {
                crewman.gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
