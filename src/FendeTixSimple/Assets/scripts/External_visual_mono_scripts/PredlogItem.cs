/*
 * Handles a click on one item in the config panel's list. It moves the selector onto the item,
 * picks the goods it stands for and a count, then redraws the panel through
 * Show_Refresh_Equipment_Universal and Call_Universal_Counter. In town store mode the goods come
 * from the town sale list; in hold or storage mode they come through the profile's item table. A
 * pending double click then triggers change-or-equip when that button is active.
 */
using UnityEngine;

public class PredlogItem : MonoBehaviour {

	public static Tovar CURRENT = null; //для подсказок по топовару относительно ПОИСКА лучшей складской выгодной торговли

	/// <summary>
	/// In store mode an index into Events.InTown_sale_list; in hold or storage mode an index into
	/// p.itemProduct.
	/// </summary>
	public int MyIndex_Slot=-1;

	public int MyIndex_Item=-1;

	public void ClickOnMe()
	{
		ConfigPanel cp=ConfigPanel.Singleton;
		
		SaveDataProfile p=cp.Profile;

		// Cleared on every click and set again only when goods are found, so an empty slot leaves
		// no stale hint.
		CURRENT = null;

		// Starts from the last description state, but is forced on while the hold-management panel
		// is open.
		bool do_descr = ConfigPanel.LAST_ShowDescribe;
		

		if(Trum_managment_new.singletone.gameObject.activeSelf)
		{
			do_descr = true;
		}


		cp.Selector.transform.localPosition = GetComponent<RectTransform>().localPosition;
		cp.Selector.SetActive(true);

		// In town, store mode takes priority over hold and storage mode.
		if(ConfigPanel.LAST_ListStore && Events.InTown)
		{		
			
			Tovar t=null;

			if(MyIndex_Slot>=0)
			{
				t = Events.InTown_sale_list[MyIndex_Slot];

				CURRENT = t;
			}

			int cntmax_MIN = 1;

			// Counter minimum is 1 by default, 1000 for cannonballs and 100 for the enum's default
			// slot type.
			if(t._Type==AWE_global.SlotType.Canonballs) cntmax_MIN = 1000;
			if(t._Type==default(AWE_global.SlotType)) cntmax_MIN = 100;

			NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);
			cp.Show_Refresh_Equipment_Universal(
				-1,-1,-1,-1,-1,
				null,null,null,null,null,
				t,-1,-1,-1,-1,-1,
				MyIndex_Slot,
				true, //builtmode
				false, //showcase
				false, //cb ssb
				false,//is_fantom
				false,//LAST_pers_preview
				true,// LAST_ShowIcons=true
				false, //mp123hide
				false, //hideequip аля дескрайб
				false,
				do_descr,//ConfigPanel.LAST_ShowDescribe,
				true,//do_list
				false, 
				ConfigPanel.LAST_ListFilter,
				true,//LAST_ListStore
				false, //LAST_ListTrum
				false,//LAST_ListStorage
				cntmax_MIN,
				null,true
				);

			cp.Call_Universal_Counter(cntmax_MIN);


		}else
		if(ConfigPanel.LAST_ListTrum || ConfigPanel.LAST_ListStorage)
		{
			Tovar t=null;
			
			// itemProduct maps a slot to an index in TowarListLoad.Tovars; a negative value leaves
			// t null and cntmax 0.
			int MyIndex_Tovar = p.itemProduct[MyIndex_Slot];

			if(MyIndex_Tovar>=0)
			{
				t=cp.TowarListLoad.Tovars[MyIndex_Tovar];

				CURRENT = t;
			}

			int cntmax=0;

			if(t!=null)
			{

				if(ConfigPanel.LAST_ListTrum)
				{
					// Available count is the total minus one per equipped slot holding the same
					// goods: 5 owned with 2 equipped gives 3.
					cntmax = p.GetTowarCountUNIVERSAL(t._SysIndex, 0); //вычисляем количество товара доступного  минус  надетые
					
					for(int i=0;i<cp.AllSlots_New.Length;i++)
					if(p.allSlotsEqIndx[i].Get()!=-1)
					if(p.itemProduct[p.allSlotsEqIndx[i]] == t._SysIndex)
					{
						cntmax--;
					}
				}

				if(ConfigPanel.LAST_ListStorage)
				{
					// Storage is assigned after hold, so if both flags are set the storage count
					// wins.
					cntmax = p.GetTowarCountUNIVERSAL(t._SysIndex, Events.InTown_SAVEINDEX); 
				}
			}


			bool is_trumset = Trum_managment_new.singletone.gameObject.activeSelf;

			// With the hold-management panel open, all positions are passed as empty; otherwise
			// the panel's remembered positions and visibility are reused.
			if(is_trumset)
			{
				cp.Show_Refresh_Equipment_Universal(
					-1,-1,-1,-1,-1,
					null,null,null,null,null,   //ПОЗИЦИИ
					t,-1,-1,-1,-1,-1,
					MyIndex_Slot,
					true, //builtmode
					false, //showcase
					false, //cb ssb
					false,//is_fantom
					false,//LAST_pers_preview
					true,// LAST_ShowIcons=true
					false, //mp123hide
					false, //hideequip аля дескрайб
					false,
					do_descr,//ConfigPanel.LAST_ShowDescribe,
					ConfigPanel.LAST_ShowList,
					false, 
					ConfigPanel.LAST_ListFilter,
					ConfigPanel.LAST_ListStore,
					ConfigPanel.LAST_ListTrum,
					ConfigPanel.LAST_ListStorage,
					cntmax,
					null,true
					);


				cp.Call_Universal_Counter(cntmax);
			}else
			{
				// Description is forced on when the last remembered slot exists and isn't
				// list-only.
				if(ConfigPanel.LAST_Con_MP123 >=0 && !cp.AllSlots_New[ConfigPanel.LAST_Con_MP123].ListOnly)
				{
					do_descr = true;
				}

				cp.Show_Refresh_Equipment_Universal(
					ConfigPanel.LAST_Con_MP123,ConfigPanel.LAST_Con_M,ConfigPanel.LAST_Con_P1,ConfigPanel.LAST_Con_P2,ConfigPanel.LAST_Con_P3,   //ПОЗИЦИИ
					ConfigPanel.LAST_T_MP123,ConfigPanel.LAST_T_M,ConfigPanel.LAST_T_P1,ConfigPanel.LAST_T_P2,ConfigPanel.LAST_T_P3,   //ПОЗИЦИИ
					t,ConfigPanel.LAST_Tindx_MP123,ConfigPanel.LAST_Tindx_M,ConfigPanel.LAST_Tindx_P1,ConfigPanel.LAST_Tindx_P2,ConfigPanel.LAST_Tindx_P3,
					MyIndex_Slot,
					true, //builtmode
					ConfigPanel.LAST_selectable_M,ConfigPanel.LAST_selectable_P1,ConfigPanel.LAST_selectable_P2,ConfigPanel.LAST_selectable_P3,   //ПОЗИЦИИ
					ConfigPanel.LAST_vis_M,ConfigPanel.LAST_vis_P1,ConfigPanel.LAST_vis_P2,ConfigPanel.LAST_vis_P3,
					do_descr,//ConfigPanel.LAST_ShowDescribe,
					ConfigPanel.LAST_ShowList,
					false, 
					ConfigPanel.LAST_ListFilter,
					ConfigPanel.LAST_ListStore,
					ConfigPanel.LAST_ListTrum,
					ConfigPanel.LAST_ListStorage,
					cntmax,
					null,true
					);


				cp.Call_Universal_Counter(cntmax);

				// For these cosmetic filter types the choice is applied at once, without a
				// separate change-or-equip click.
				if(ConfigPanel.LAST_ListFilter==AWE_global.SlotType.Case_color 
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.decor_aura 
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.decor_bort 
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.decor_nose 
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.decor_patch
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.decor_water
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.Flag
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.Fraction
				   || ConfigPanel.LAST_ListFilter==AWE_global.SlotType.Herb
				   )
				cp.Click_Change_or_Equip();
			}



	
		}

		if(H_input.DoubleClick_catch)
		{
			if(T_Core.MySelf.ChangeOrEquip_BTN_remote.activeSelf)
			{
				cp.Click_Change_or_Equip();
			}
			
			// Reset here so the double click is acted on only once.
			H_input.DoubleClick_catch = false;
		}
		
		
		
	}
}
