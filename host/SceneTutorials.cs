// The academy's tutorials (TutorialQuest1 … TutorialQuest10): the HUD's buttons they point at and wait for.
using System.Collections.Generic;
using AWE_global;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupTutorials(Dictionary<string, GameObject> scene)
        {
            NEW_UI_aditional ui = scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>();
            ConfigPanel config = scene["ConfigPanel"].GetComponent<ConfigPanel>();
            // the settings' cameras: right click turns the main and the zoom camera with the mouse (the spyglass tutorial looks
            // around with it)
            H_Settings settings = scene["H_Settings"].GetComponent<H_Settings>();
            settings.mainCam = scene["H_Camera_Main"].GetComponent<H_camera>();
            settings.zoomCam = scene["H_Camera_Zoom"].GetComponent<H_camera>();
            // the artefact buttons show the equipped artefacts' icons
            foreach (Button artefact in scene["NewControlling"].GetComponent<NewControlling>().Artefact_ICON)
                if (artefact.GetComponent<Image>() == null) artefact.gameObject.AddComponent<Image>();
            // the speed-up over the sea and the map: twice as fast, and back, as the speed button
            ButtonSpeedUpDown speed = scene["ButtonSpeedUpDown"].GetComponent<ButtonSpeedUpDown>();
            ui.UI_fight_victory_speedUP.GetComponent<Button>().onClick.AddListener(() => speed.SetSlowMo_nonstatc(2f));
            // the equipment window's slots as the new equipment window holds them: the sails, the hull and two cannons (the
            // main one last), each with its two upgrade slots
            UI_Equip equip = scene["UI_Equip"].GetComponent<UI_Equip>();
            int[] mains = { 0, 12, 60, 36 };
            for (int i = 0; i < mains.Length; i++)
            {
                equip.Slots[i] = config.AllSlots_New[mains[i]];
                equip.SlotsExtentions[2 * i] = config.AllSlots_New[mains[i] + 1];
                equip.SlotsExtentions[2 * i + 1] = config.AllSlots_New[mains[i] + 2];
            }
            // the crew screen's officers in the order of its decks: boarding, sails, guns (the crew tutorial equips the sails'
            // officer in the second)
            SlotType[] officers = { SlotType.Officer_Abordage, SlotType.Officer_Parus, SlotType.Officer_Canon };
            for (int i = 0; i < officers.Length; i++)
            {
                config.AllSlots_New[50 + i].EquipType = officers[i];
                config.AllSlots_New[50 + i].name = officers[i] + "_" + (50 + i);
            }
            // the chosen item's details (SlotDescribe): the selection marks on the main slot and its perk slots, and the
            // backdrop, a click on which (or Escape) shuts the details
            config.SlotDescribe.transform.SetParent(ui.UI_slot_details.transform, false);
            config.Selector_M.transform.SetParent(config.MainSlotAll.transform, false);
            GameObject[] perkSelectors = { config.Selector_P1, config.Selector_P2, config.Selector_P3 };
            for (int i = 0; i < perkSelectors.Length; i++)
                perkSelectors[i].transform.SetParent(config.PerkSlotsAllToHideOrShow[i].transform, false);
            ui.UI_slot_details_BG.AddComponent<Button>().onClick.AddListener(config.HideEquipmentDialog);
            ui.UI_slot_details_BG.AddComponent<Escape_key>().CheckItOver = new GameObject[0];
            // by the item list: its arrows and the space around it, a click on which shuts it
            GameObject popup = config.ItemsPredlog_LIST.parent.parent.gameObject;
            MenuButton(popup, Kid(popup, "Prev"), "<", () => config.Click_Prev());
            MenuButton(popup, Kid(popup, "Next"), ">", () => config.Click_Next());
            MenuButton(Kid(popup, "COSE UNCLICK PC"), Kid(popup, "Close"), "", config.HideEquipmentDialog);
        }
    }
}
