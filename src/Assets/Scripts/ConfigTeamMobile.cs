/*
 * Crew data for the mobile crew screen. Each rank from 1 to 5 has its own goods on each deck and
 * in the infirmary, and the Indexes properties turn those goods into system indexes. Refresh
 * recalculates the ship, then caches the wounded count, total crew and XP points, so XpPoints,
 * WoundedCount and TotalCount show what the last Refresh saw. GetCrewmanTovarIndex maps a crewman
 * card to the goods for its state and rank.
 */
using UnityEngine;

// Команда для мобильного экрана: товары рангов по палубам, счётчики и цены найма
public class ConfigTeamMobile : SingletonMonoBehaviour<ConfigTeamMobile>
{
    #region Variables
    [SerializeField]
    public TeamManageShipMobile teamManageShip;

    private int xpPoints;
    private int woundedCount;
    private int totalCount;

    public SaveDataProfile Profile
    {
        get
        {
            return ConfigPanel.Singleton.Profile;
        }
    }

    // Индексы товаров рангов 1-5
    public int[] ParuIndexes
    {
        get
        {
            // Each of these properties builds a new five-element array on every read, with index i
            // holding rank i+1.
            return SysIndexes(TowarListLoad.TEAM_rank_P1, TowarListLoad.TEAM_rank_P2, TowarListLoad.TEAM_rank_P3, TowarListLoad.TEAM_rank_P4, TowarListLoad.TEAM_rank_P5);
        }
    }

    public int[] AboardIndexes
    {
        get
        {
            return SysIndexes(TowarListLoad.TEAM_rank_A1, TowarListLoad.TEAM_rank_A2, TowarListLoad.TEAM_rank_A3, TowarListLoad.TEAM_rank_A4, TowarListLoad.TEAM_rank_A5);
        }
    }

    public int[] CanonIndexes
    {
        get
        {
            return SysIndexes(TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4, TowarListLoad.TEAM_rank_C5);
        }
    }

    public int[] WoundedIndexes
    {
        get
        {
            return SysIndexes(TowarListLoad.TEAM_rank_Wund1, TowarListLoad.TEAM_rank_Wund2, TowarListLoad.TEAM_rank_Wund3, TowarListLoad.TEAM_rank_Wund4, TowarListLoad.TEAM_rank_Wund5);
        }
    }

    // Цена найма рангов 1-4
    public int_z[] HirePrices
    {
        get
        {
            // Hire prices come from the TEAM_rank_C goods of ranks 1 to 4 only, so index 0 is rank
            // 1.
            return new int_z[] { TowarListLoad.TEAM_rank_C1._Price, TowarListLoad.TEAM_rank_C2._Price, TowarListLoad.TEAM_rank_C3._Price, TowarListLoad.TEAM_rank_C4._Price };
        }
    }

    public int XpPoints
    {
        get
        {
            return xpPoints;
        }
    }

    public int WoundedCount
    {
        get
        {
            return woundedCount;
        }
    }

    // Вся команда на борту вместе с ранеными
    public int TotalCount
    {
        get
        {
            return totalCount;
        }
    }
    #endregion

    #region Public methods
    public void Refresh()
    {
        ConfigPanel.CalculateShipParametrs(true, true);

        SaveDataProfile save_data = Profile;
        int[] paru = ParuIndexes;
        int[] aboard = AboardIndexes;
        int[] canon = CanonIndexes;
        int[] wounded = WoundedIndexes;

        woundedCount = 0;
        totalCount = 0;
        // Sums all five ranks. For example, a rank with 2 wounded and 3 on each deck adds 2 to
        // woundedCount and 11 to totalCount.
        for (int i = 0; i < 5; i++)
        {
            int w = save_data.GetTowarCountUNIVERSAL(wounded[i]);
            woundedCount += w;
            totalCount += w + save_data.GetTowarCountUNIVERSAL(paru[i]) + save_data.GetTowarCountUNIVERSAL(aboard[i]) + save_data.GetTowarCountUNIVERSAL(canon[i]);
        }

        xpPoints = save_data.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex);
    }

    // Товар матроса с палубы или из лазарета; -1 для таверны и найма
    public int GetCrewmanTovarIndex(CrewmanShipMobile crewman)
    {
        // Ranks run from 1 to 5 and map to indexes 0 to 4; any other rank in a deck or wounded
        // state throws an index error.
        int i = crewman.Rank - 1;
        switch (crewman.State)
        {
            case CrewmanShipMobile.States.Paru:
                return ParuIndexes[i];
            case CrewmanShipMobile.States.Aboard:
                return AboardIndexes[i];
            case CrewmanShipMobile.States.Canon:
                return CanonIndexes[i];
            case CrewmanShipMobile.States.Wounded:
                return WoundedIndexes[i];
        }
        // InTavern and Hirable cards have no goods, so callers get -1.
        return -1;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Reads the system index of each goods entry in the order given.
    /// </summary>
    private int[] SysIndexes(params Tovar[] ranks)
    {
        int[] indexes = new int[ranks.Length];
        for (int i = 0; i < ranks.Length; i++)
        {
            indexes[i] = ranks[i]._SysIndex;
        }
        return indexes;
    }
    #endregion
}
