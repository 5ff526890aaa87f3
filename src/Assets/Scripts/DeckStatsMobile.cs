/*
 * Deck panel for the mobile crew screen. Its setters show the efficiency percentage and indexed
 * extra stats, and SetOfficers fills the officer slots. SetOfficers walks ConfigPanel's equipment
 * slots in order, gives each matching slot the next officer button wired to that slot's ClickME,
 * and hides any buttons left over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AWE_global;

// Панель палубы: эффективность, доп. показатели и офицерские слоты
public class DeckStatsMobile : BaseMonoBehaviour
{
    [Serializable]
    public class OfficerSlot
    {
        public Button Button;
        public Image Icon;
    }

    #region Variables
    [SerializeField]
    private GameObject efficiencyPanel;
    [SerializeField]
    private Text efficiencyText;
    [SerializeField]
    private GameObject[] extraStatPanels;
    [SerializeField]
    private Text[] extraStatTexts;
    [SerializeField]
    public OfficerSlot[] officerSlots;
    #endregion

    #region Public methods
    public void SetEfficiency(int percent)
    {
        efficiencyPanel.SetActive(true);
        efficiencyText.text = percent + "%";
    }

    public void SetEfficiencyVisible(bool visible)
    {
        efficiencyPanel.SetActive(visible);
    }

    /// <summary>
    /// index selects both the panel and its text, so extraStatPanels and extraStatTexts must be in
    /// matching order.
    /// </summary>
    public void SetExtraStat(int index, string value)
    {
        extraStatPanels[index].SetActive(true);
        extraStatTexts[index].text = value;
    }

    public void SetExtraStatVisible(int index, bool visible)
    {
        extraStatPanels[index].SetActive(visible);
    }

    // Слоты офицеров этой палубы из слотов снаряжения: иконка назначенного, клик - выбор офицера
    public void SetOfficers(SlotType officerType)
    {
        ConfigPanel cfg_panel = ConfigPanel.Singleton;
        SaveDataProfile save_data = cfg_panel.Profile;

        int s = 0;
        for (int i = 0; i < cfg_panel.AllSlots_New.Length && s < officerSlots.Length; i++)
        {
            EquipSlot_new equipSlot = cfg_panel.AllSlots_New[i];
            if (equipSlot.EquipType != officerType)
                continue;

            OfficerSlot slot = officerSlots[s++];
            slot.Button.gameObject.SetActive(true);
            // Old listeners are removed first so repeated calls don't stack clicks on the same
            // button.
            slot.Button.onClick.RemoveAllListeners();
            slot.Button.onClick.AddListener(equipSlot.ClickME);

            // The profile's slot index i matches AllSlots_New index i. The icon shows only when
            // that slot holds an item with a positive count and a non-negative product index.
            int id = save_data.allSlotsEqIndx[i].Get();
            if (id >= 0 && save_data.itemCount[id] > 0 && save_data.itemProduct[id] >= 0)
                ConfigPanel.SetIconTovar(cfg_panel.TowarListLoad.Tovars[save_data.itemProduct[id]], slot.Icon, false);
            else
                slot.Icon.gameObject.SetActive(false);
        }

        // s continues from the last filled button: with 3 buttons and 1 matching slot, buttons 1
        // and 2 are hidden.
        for (; s < officerSlots.Length; s++)
        {
            officerSlots[s].Button.gameObject.SetActive(false);
        }
    }
    #endregion
}
