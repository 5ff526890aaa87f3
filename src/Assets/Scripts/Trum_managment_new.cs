/*
 * Drives the hold, storage and market panel. The refresh methods show or hide each goods category
 * button by what the profile holds or the town sells. Update turns horizontal swipes in town into
 * a target offset, and the panel slides toward it. The static request flags let other code pick a
 * side, and Update clears them in the same frame it reads them. Each refresh writes UI_Hold's
 * category flags along with the button state.
 */
using UnityEngine;

public class Trum_managment_new : MonoBehaviour
{
	/// <summary>
	/// Current and target x of the panel's anchored position: 0 shows the hold with the market, and
	/// 428 shows the hold with storage.
	/// </summary>
	public static float OffsetX = 0;
	public static float TargOffsetX;
	public static bool SetTrumAndMarket;
	public static bool SetTrumAndStorage;
	public static Trum_managment_new singletone;
	public GameObject Storage, Market, NoStoreText, buttonAllToStorage, buttonAllToShip;
	public GameObject[] Trum_Categories, Storage_Categories, Market_Categories;
	public HelpContentData HelpData;
	bool SlideDetection;



	/// <summary>
	/// A hold category stays visible only if some of its goods are not equipped. Each filled slot
	/// of that type whose item is held at least once takes one off the count. Example: with 3 of
	/// the type counted and 2 equipped, 1 is left and the button stays on.
	/// </summary>
	public void RefreshTrum()
	{
		for(int i=0; i<8; i++)
		{
			int eq=SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)i,0);

			for(int j=0; j<SavesManager.Profile.allSlotsEqIndx.Length; j++)
			{
				if((int)ConfigPanel.Singleton.AllSlots_New[j].EquipType==i)
				{
					int e=SavesManager.Profile.allSlotsEqIndx[j];
					if(e>=0)
					{
						int pod=(int)SavesManager.Profile.itemProduct[e];
						if(pod>=0)
						{
							int c=SavesManager.Profile.GetTowarCountUNIVERSAL(pod,0);
							if(c>=1) eq--;
						}
					}
				}
			}
			Trum_Categories[i].SetActive((eq>0));
			UI_Hold.categorysHoldEnabled[i]=(eq>0);
		}
	}

	/// <summary>
	/// Counts here are read under Events.InTown_SAVEINDEX rather than the index 0 that RefreshTrum
	/// reads for the hold.
	/// </summary>
	public void RefreshStorage()
	{
		if(Events.Singletone!=null)
		if(Events.InTown)
		{
		for(int i=0; i<8; i++)
		{
			Storage_Categories[i].SetActive((SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)i,Events.InTown_SAVEINDEX)>0));
			UI_Hold.categorysStorageEnabled[i]=Storage_Categories[i].GetActive();
		}	
		}
	}

	public void RefreshMarket()
	{
		if(Events.Singletone!=null)
		if(Events.InTown)
		if(Events.InTown_serv_market)
	{
	for(int i=0; i<8; i++)
	{
			bool ed=false;
		for(int j=0; j<Events.InTown_sale_list.Length; j++)
			{
				if(((int)Events.InTown_sale_list[j]._Type)==((int)i)){ ed=true; break; }

			}
		Market_Categories[i].SetActive(ed);
			UI_Hold.categorysMarketEnabled[i]=ed;
	}

	// Button 10 groups fractions, flags, herbs and the GreatSail to GreatCabin range. It shows
	// only when the market sells at least one of these that the player does not already own.
	// Example: two are offered and one is owned, so cost ends at 1 and the button shows.
	bool uhod=false;
	for(int i=0; i<Events.InTown_sale_list.Length; i++)
	{
		if(Events.InTown_sale_list[i]._Type==AWE_global.SlotType.Fraction || Events.InTown_sale_list[i]._Type==AWE_global.SlotType.Flag || Events.InTown_sale_list[i]._Type==AWE_global.SlotType.Herb
			|| (Events.InTown_sale_list[i]._Type>=AWE_global.SlotType.GreatSail && Events.InTown_sale_list[i]._Type<=AWE_global.SlotType.GreatCabin))
			{ uhod=true; break;}
	}
	if(uhod)
	{
	int cost=0;
	for(int i=0; i<Events.InTown_sale_list.Length; i++)
	{
		var T = Events.InTown_sale_list[i];
		if(Events.InTown_sale_list[i]._Type==AWE_global.SlotType.Fraction || Events.InTown_sale_list[i]._Type==AWE_global.SlotType.Flag || Events.InTown_sale_list[i]._Type==AWE_global.SlotType.Herb
			|| (Events.InTown_sale_list[i]._Type>=AWE_global.SlotType.GreatSail && Events.InTown_sale_list[i]._Type<=AWE_global.SlotType.GreatCabin))
		{
			cost++;
			for(int j=0; j<SavesManager.Profile.itemProduct.Length; j++)
			{
				if(SavesManager.Profile.itemCount[j]>0)
				if(SavesManager.Profile.itemProduct[j]==T._SysIndex) {   cost--; break;    }
			}
		}
	}
		uhod=(cost>0);
		}

	Market_Categories[10].SetActive(uhod);
		

	// Button 8 applies the same not-yet-owned count to ships.
	bool cor=false;
	for(int i=0; i<Events.InTown_sale_list.Length; i++)
	{
		if(Events.InTown_sale_list[i]._Type==AWE_global.SlotType.SHIP){ cor=true; break;}
	}
	if(cor)
	{
		cor=false;
		int cost=0;
		for(int i=0; i<Events.InTown_sale_list.Length; i++)
		{
			var T=Events.InTown_sale_list[i];
			if(T._Type==AWE_global.SlotType.SHIP)
			{
				cost++;
				for(int j=0; j<SavesManager.Profile.itemProduct.Length; j++)
				{
					if(SavesManager.Profile.itemCount[j]>0)
					if(SavesManager.Profile.itemProduct[j].Get()==T._SysIndex) {   cost--; break;    }
				}
			}
		}
		cor=(cost>0);
	}
	Market_Categories[8].SetActive(cor);

		}
	}

	void OnEnable()
	{
		// The first enable only registers the singleton; the refreshes run on later enables.
		if(singletone==null) singletone=this; else
		{
			RefreshTrum();
			RefreshStorage();
			RefreshMarket();
		}

		for(int i=0; i<Trum_Categories.Length; i++)  Trum_Categories[i].GetComponent<UnityEngine.UI.Image>().raycastTarget=true;
		for(int i=0; i<Storage_Categories.Length; i++)  Storage_Categories[i].GetComponent<UnityEngine.UI.Image>().raycastTarget=true;
		for(int i=0; i<Market_Categories.Length; i++)  Market_Categories[i].GetComponent<UnityEngine.UI.Image>().raycastTarget=true;
	}

	void Update ()
	{
		if(Events.Singletone!=null)
		if(Events.InTown)		
		{
			if(H_input.Down[0]) 
			{
				// A touch starts swipe detection unless the slot offer window is open and the
				// touch is at or below 0.075 in y.
				if((!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf) || H_input.coord[0].y>0.075f )  SlideDetection=true;
			}
			if(NEW_UI_aditional.singletne.FF_ProgressbarSlider.gameObject.activeInHierarchy) SlideDetection=false;

			if(SlideDetection)
			{
				if(H_input.Up[0])
				{
					SlideDetection=false;
				}
				else
				{

					// A horizontal drag past 0.05 picks a side and ends detection, so one swipe
					// switches the panel only once.
					if(H_input.delta[0].x>0.05f)
					{
						SetTrumAndMarket=true;
						SetTrumAndStorage=false;
						SlideDetection=false;
					}
					if(H_input.delta[0].x<-0.05f)
					{
						SetTrumAndMarket=false;
						SetTrumAndStorage=true;
						SlideDetection=false;
					}


				}


			}
		}

		if(SetTrumAndMarket)
		{
			SetTrumAndMarket=false;
			TargOffsetX=0;
		}
		if(SetTrumAndStorage)
		{
			SetTrumAndStorage=false;
			TargOffsetX=428;

		}		

		if(OffsetX!=TargOffsetX)
		{

			H_math.Flow(ref OffsetX,TargOffsetX,1,2, false);
			H_math.Flow(ref OffsetX,TargOffsetX,1,2, false);
			H_math.Fade(ref OffsetX,TargOffsetX,5, false);

			Vector3 wi=GetComponent<RectTransform>().anchoredPosition;
			wi.x=OffsetX;
			GetComponent<RectTransform>().anchoredPosition=wi;
		}

	}








}
