/*
 * Drives one equipment slot in the ship configuration UI, tied by index to up to four linked slots
 * (one main and three perks) in ConfigPanel.Singleton.AllSlots_New and in the profile's
 * allSlotsEqIndx. On ClickME it either offers to buy a locked perk slot for piastres, or it
 * gathers the items equipped in every linked slot and passes them to
 * ConfigPanel.Show_Refresh_Equipment_Universal. Decor-style slots are refused while the ship's
 * LockSetDecor flag is set. After the panel refresh the camera switches to a view chosen by slot
 * type, unless the global map is showing. The listener that Start adds to the attached Button only
 * clears the Equiped flag.
 */
using UnityEngine;
using UnityEngine.UI;


public class EquipSlot_new : MonoBehaviour {
   /// <summary>
   /// The slot type decides the decor lock, the camera chosen after a click, and is passed on to
   /// the panel.
   /// </summary>
   public AWE_global.SlotType EquipType;

   /// <summary>
   /// Other slots read Visible and Enabled through AllSlots_New when they build their own panel
   /// call, and SetVisible keeps Visible in step with the GameObject's active state.
   /// </summary>
   public bool Visible = true, Enabled = true;
   /// <summary>
   /// When true, the panel call receives false for item visibility even if an item is equipped.
   /// </summary>
   public bool ListOnly;
   /// <summary>
   /// While false, ClickME offers to buy the slot instead of opening the panel, and a confirmed,
   /// affordable purchase sets it to true.
   /// </summary>
   public bool BuyedPerkSlot = true;

   /// <summary>
   /// This slot's own index, compared against the link fields to tell which role (main or perk 1–3)
   /// the slot plays.
   /// </summary>
   public int Auto_InedxNumber;
   /// <summary>
   /// Indices into profile.allSlotsEqIndx and AllSlots_New; a negative value means no linked slot,
   /// and every use checks for &gt;= 0 first.
   /// </summary>
   public int MyMainLink, MyPerkLink_1, MyPerkLink_2, MyPerkLink_3;

   /// <summary>
   /// Depends on child order: the third child must carry an EquipSlot_new, so the object needs at
   /// least three children.
   /// </summary>
   public EquipSlot_new FirstUpgradeSubSlot {
      get { return transform.GetChild(2).GetComponent<EquipSlot_new>(); }
   }

   /// <summary>
   /// Same rule as the first sub-slot, but for the fourth child.
   /// </summary>
   public EquipSlot_new SecondUpgradeSubSlot {
      get { return transform.GetChild(3).GetComponent<EquipSlot_new>(); }
   }

   /// <summary>
   /// Defaults to true, so the first sub-slot is chosen until a caller sets the property.
   /// </summary>
   private bool equipUpgradeToFirstSubSlot = true;
   public bool SubSlotForOverequipIsFirst {
      get { return equipUpgradeToFirstSubSlot; }
      set { equipUpgradeToFirstSubSlot = value; }
   }

   private bool equiped;
   public bool Equiped {
      get {
         return equiped;
      }
      set {
         equiped = value;
      }
   }

   /// <summary>
   /// Hooks UnEquip to the Button only when one is present on the object.
   /// </summary>
   void Start() {
      Button bt = GetComponent<Button>();
      if (bt) bt.onClick.AddListener(delegate {
         UnEquip();
      });
   }

   public void UnEquip() {
      Equiped = false;
   }

   /// <summary>
   /// Sets the flag and the active state together, so the Visible values that other slots read from
   /// AllSlots_New stay accurate.
   /// </summary>
   public void SetVisible(bool Vis) {
      Visible = Vis;
      gameObject.SetActive(Vis);
   }

   public void ClickME() {
      // This check returns before any purchase or panel work; it covers Case_color, the decor
      // types and Herb, but not Flag or Fraction.
      if (T_Core.MyShip.LockSetDecor) {
         switch (EquipType) {
            case AWE_global.SlotType.Case_color:
            case AWE_global.SlotType.decor_aura:
            case AWE_global.SlotType.decor_water:
            case AWE_global.SlotType.decor_patch:
            case AWE_global.SlotType.decor_nose:
            case AWE_global.SlotType.decor_bort:
            case AWE_global.SlotType.Herb:
               H_Message.ShowMessage("grim_reaper_lock_decor", "OK");
               return;
         }
      }

      var profile = ConfigPanel.Singleton.Profile;

      // The purchase offer exists only when this slot is perk link 1 or perk link 2; for any other
      // index a click on an unbought slot does nothing.
      if (!BuyedPerkSlot) {
         if (Auto_InedxNumber == MyPerkLink_1) {
            // The action runs only when the player confirms, and it checks the piastres again at
            // that moment, so a shortfall leaves the slot locked without any message.
            System.Action act = () => {
               if (profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc1)) {
                  profile.ChangePiastres(-AdvCnfg.OpenSlotPrc1);
                  Enabled = true;
                  GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
                  BuyedPerkSlot = true;
               }
            };

            string mess = H_Localization.GetTextLang("unl_Price1");
            // The localized text holds "777" as a placeholder, which is replaced here with the
            // configured price.
            mess = mess.Replace("777", AdvCnfg.OpenSlotPrc1.ToString());
            H_Message.ShowMessage("OpenModule", mess, "Cancel", act);
         } else if (Auto_InedxNumber == MyPerkLink_2) {
            System.Action act = delegate {
               if (profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc2)) {
                  profile.ChangePiastres(-AdvCnfg.OpenSlotPrc2);
                  Enabled = true;
                  GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
                  BuyedPerkSlot = true;
               }
            };

            string mess = H_Localization.GetTextLang("unl_Price1");
            mess = mess.Replace("777", AdvCnfg.OpenSlotPrc2.ToString());
            H_Message.ShowMessage("OpenModule", mess, "Cancel", act);
         }
      } else {
         // Each role gets its item and inventory index; -1 and null mean nothing is equipped in
         // that role.
         Tovar MainCurentTovar = null;
         Tovar Perk1CurentTovar = null;
         Tovar Perk2CurentTovar = null;
         Tovar Perk3CurentTovar = null;
         int MainInventory = -1, Perk1Inventory = -1, Perk2Inventory = -1, Perk3Inventory = -1, SlotInventory = -1;

         if (EquipType == AWE_global.SlotType.SHIP) {
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
         }

         // Two checks guard the lookup: the slot must map to an inventory index >= 0, and that
         // inventory entry must map to a product >= 0, which then indexes TowarListLoad.Tovars.
         if (MyMainLink >= 0 && profile.allSlotsEqIndx[MyMainLink].Get() >= 0)
            if (profile.itemProduct[profile.allSlotsEqIndx[MyMainLink]] >= 0) {
               MainInventory = profile.allSlotsEqIndx[MyMainLink].Get();
               MainCurentTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[MainInventory]];
            }

         if (MyPerkLink_1 >= 0 && profile.allSlotsEqIndx[MyPerkLink_1].Get() >= 0)
            if (profile.itemProduct[profile.allSlotsEqIndx[MyPerkLink_1]] >= 0) {
               Perk1Inventory = profile.allSlotsEqIndx[MyPerkLink_1].Get();
               Perk1CurentTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[Perk1Inventory]];
            }

         if (MyPerkLink_2 >= 0 && profile.allSlotsEqIndx[MyPerkLink_2].Get() >= 0)
            if (profile.itemProduct[profile.allSlotsEqIndx[MyPerkLink_2]] >= 0) {
               Perk2Inventory = profile.allSlotsEqIndx[MyPerkLink_2].Get();
               Perk2CurentTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[Perk2Inventory]];
            }

         if (MyPerkLink_3 >= 0 && profile.allSlotsEqIndx[MyPerkLink_3].Get() >= 0)
            if (profile.itemProduct[profile.allSlotsEqIndx[MyPerkLink_3]] >= 0) {
               Perk3Inventory = profile.allSlotsEqIndx[MyPerkLink_3].Get();
               Perk3CurentTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[Perk3Inventory]];
            }

         bool cantThrowAway = false;
         int tovarCount = 0;
         Tovar currentTovar = null;
         // These checks run in order and a later match overwrites an earlier one; for example,
         // with Auto_InedxNumber 5, MyMainLink 5 and an item equipped there, the main item and
         // MainInventory are chosen. If the slot is empty, currentTovar stays null and
         // SlotInventory stays -1.
         if (Auto_InedxNumber == MyMainLink && MainCurentTovar != null) {
            currentTovar = MainCurentTovar;
            SlotInventory = MainInventory;
         }
         if (Auto_InedxNumber == MyPerkLink_1 && Perk1CurentTovar != null) {
            currentTovar = Perk1CurentTovar;
            SlotInventory = Perk1Inventory;
         }
         if (Auto_InedxNumber == MyPerkLink_2 && Perk2CurentTovar != null) {
            currentTovar = Perk2CurentTovar;
            SlotInventory = Perk2Inventory;
         }
         if (Auto_InedxNumber == MyPerkLink_3 && Perk3CurentTovar != null) {
            currentTovar = Perk3CurentTovar;
            SlotInventory = Perk3Inventory;
         }

         if (currentTovar != null) {
            cantThrowAway = currentTovar._CantThrowAway;
            // Only an occupied slot looks up its item count, so the panel receives 0 for an empty
            // slot.
            tovarCount = profile.GetTowarCountUNIVERSAL(currentTovar._SysIndex);
         }

         // Item visibility is true only for a slot that is not ListOnly and holds an item.
         bool isVisible = !ListOnly;
         if (isVisible && currentTovar == null) isVisible = false;

         // The selector is hidden unless the UI_slot_predlog panel is already open.
         if (!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf) ConfigPanel.Singleton.Selector.SetActive(false);
         // Each link's Visible and Enabled value comes from AllSlots_New and is false whenever
         // that link is negative, so missing roles show as hidden and disabled.
         ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(Auto_InedxNumber,
                                                                MyMainLink, MyPerkLink_1, MyPerkLink_2, MyPerkLink_3,
                                                                currentTovar,
                                                                MainCurentTovar, Perk1CurentTovar, Perk2CurentTovar, Perk3CurentTovar, null,
                                                                SlotInventory,
                                                                MainInventory, Perk1Inventory, Perk2Inventory, Perk3Inventory, -1, false,
                                                                (MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Visible),
                                                                (MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Visible),
                                                                (MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Visible),
                                                                (MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Visible),
                                                                (MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Enabled),
                                                                (MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Enabled),
                                                                (MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Enabled),
                                                                (MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Enabled),
                                                                isVisible, true, true,
                                                                EquipType, false, true, false, tovarCount, null);

         // Each visual slot type picks its own entry of LeftRightDamageCamera, for example index 9
         // for Herb. Other types switch to the main camera only outside free explore, and
         // otherwise keep the current camera.
         if (!NewGlobalMap.MapShowed) {
            if (EquipType == AWE_global.SlotType.Flag || EquipType == AWE_global.SlotType.Fraction) {
               H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[10]);
            } else if (EquipType == AWE_global.SlotType.Herb) {
               H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[9]);
            } else if (EquipType == AWE_global.SlotType.decor_nose) {
               H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[8]);
            } else if (EquipType == AWE_global.SlotType.decor_bort ||
                       EquipType == AWE_global.SlotType.Case_color ||
                       EquipType == AWE_global.SlotType.decor_aura ||
                       EquipType == AWE_global.SlotType.decor_water ||
                       EquipType == AWE_global.SlotType.decor_patch) {
               H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[11]);
            } else if (!Explore.Singletone.FREE_EXPLORE) {
               H_camera.ChangeCamera("H_Camera_Main");
            }
         }
      }
   }

   /// <summary>
   /// Returns true for nine types: the decor-lock set used in ClickME plus Flag and Fraction.
   /// </summary>
   public static bool IsSlotVisualEquipment(AWE_global.SlotType slotType) {
      return slotType == AWE_global.SlotType.Herb ||
      slotType == AWE_global.SlotType.Flag ||
      slotType == AWE_global.SlotType.Fraction ||
      slotType == AWE_global.SlotType.Case_color ||
      slotType == AWE_global.SlotType.decor_nose ||
      slotType == AWE_global.SlotType.decor_aura ||
      slotType == AWE_global.SlotType.decor_bort ||
      slotType == AWE_global.SlotType.decor_patch ||
      slotType == AWE_global.SlotType.decor_water;
   }
}
