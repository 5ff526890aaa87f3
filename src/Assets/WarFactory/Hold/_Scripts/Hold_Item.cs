/*
 * A list entry in the hold screen that, when selected, fills the shared UI_Hold panel with its
 * item's name, description, amount buttons, price and weight texts and stored totals. In window
 * type 1 it also rebuilds the crafting component list. Awake resolves t_curr from the PredlogItem
 * slot index. SelectItem raises updateDescription, and the next LateUpdate splits the parameter
 * texts into two columns. All state is shared through the UI_Hold singleton, SavesManager.Profile
 * and the Events statics.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AWE_global;

public class Hold_Item : MonoBehaviour
{
	public GameObject itemAmountBG;
	public Text itemAmount;
	public Tovar t_curr;
	/// <summary>
	/// Set by SelectItem so that LateUpdate splits the parameter texts that SelectItem has just
	/// copied from their OLD sources.
	/// </summary>
	bool updateDescription;
	/// <summary>
	/// Neighbouring entries that take the selection when this entry's shown amount is "0".
	/// </summary>
	[HideInInspector]
	public Tovar prevTovar, nextTovar;

	public void SelectItem(bool buyEvent = false)
	{
		UI_Hold.singletne.seletdedItem = this;

		// An empty entry is not shown. The category is selected again and the selection moves to
		// nextTovar, or to prevTovar when there is no next.
		if (itemAmount.text.Equals("0"))
		{
			UI_Hold.singletne.SelectCategory(UI_Hold.singletne.selectedCategory);
			if (nextTovar != null)
			{
				UI_Hold.singletne.SetTovarForSelect(nextTovar);
			}
			else if (prevTovar != null)
			{
				UI_Hold.singletne.SetTovarForSelect(prevTovar);
			}
			return;
		}
		UI_Hold.singletne.UnselectItems();
		transform.GetChild(0).gameObject.SetActive(true);
		UI_Hold.singletne.SellWindow.SetActive(true);

		UI_Hold.singletne.ItemName.text = H_Localization.GetTextLang(t_curr._ID);
		UI_Hold.singletne.ItemDescription.text = H_Localization.GetTextLang(t_curr._Desc).Replace("#", " ");

		// In window type 0 the amount buttons are allowed only when the item can be thrown away or
		// CanGetRidOf is set. The other window types always allow them.
		bool _cur = (UI_Hold.WindowType == 0) ? (!t_curr._CantThrowAway || t_curr.CanGetRidOf) : true;

		if (UI_Hold.WindowType == 0)
		{
			UI_Hold.singletne.SellTenPanel.SetActive((!t_curr._CantThrowAway) && Events.InTown_serv_storage);
		}

		// The centre button needs at least 10 units and the right one at least 50. The left one
		// follows the centre one. With 30 units, the centre and left buttons show and the right
		// one hides.
		UI_Hold.singletne.AmountCenterBTN.gameObject.SetActive(_cur && (Convert.ToInt32(itemAmount.text) >= 10));
		UI_Hold.singletne.AmountRightBTN.gameObject.SetActive(_cur && (Convert.ToInt32(itemAmount.text) >= 50));
		UI_Hold.singletne.AmountLeftBTN.gameObject.SetActive(_cur && UI_Hold.singletne.AmountCenterBTN.gameObject.activeSelf);

		// After a buy, a chosen 50 or 10 is kept only while stock covers it. With 50 chosen and 30
		// left, the code falls to index 0, not 1.
		if (!buyEvent) UI_Hold.singletne.SelectAmount(0);
		else
		{
			if ((UI_Hold.singletne.currentAmountValue == 50) && (Convert.ToInt32(itemAmount.text) >= 50)) UI_Hold.singletne.SelectAmount(2);
			else if ((UI_Hold.singletne.currentAmountValue == 10) && (Convert.ToInt32(itemAmount.text) >= 10)) UI_Hold.singletne.SelectAmount(1);
			else UI_Hold.singletne.SelectAmount(0);
		}

		if ((UI_Hold.WindowType == 0) || (UI_Hold.WindowType == 2))
		{
			if ((Events.Singletone != null)&&(Events.InTown))
			{
				// The unit price is rounded after the town offer is applied, then multiplied by
				// the amount. Price 15 at offer 0.5 gives 7.5, which rounds to 8, so ten units
				// show "+80".
				if (t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3) UI_Hold.singletne.SellOneTXT.text = "+" + (120 * UI_Hold.singletne.currentAmountValue).ToString();
				else UI_Hold.singletne.SellOneTXT.text = "+" + (Mathf.RoundToInt(t_curr._Price_SELL.Get() * Events.InTown_serv_OFFER) * UI_Hold.singletne.currentAmountValue).ToString();
			}
			else
			{
				// Mass is stored in hundredths, so _Mass 250 at amount 10 shows "-25".
				UI_Hold.singletne.SellOneTXT.text = "-" + ((t_curr._Mass / 100f) * UI_Hold.singletne.currentAmountValue).ToString();
			}
			UI_Hold.singletne.SellTenTXT.text = (UI_Hold.WindowType == 0) ? "-" : "+";
			UI_Hold.singletne.SellTenTXT.text += ((t_curr._Mass / 100f) * UI_Hold.singletne.currentAmountValue).ToString();
			UI_Hold.singletne.SellOnePanel.SetActive(t_curr.CanGetRidOf);
		}
		else
		{
			UI_Hold.singletne.SellOneTXT.text = "-" + UI_Hold.singletne.GetTotalPrice(t_curr, UI_Hold.singletne.currentAmountValue);
			UI_Hold.singletne.SellWeightTXT.GetComponent<Text>().text = "+" + ((t_curr._Mass / 100f) * UI_Hold.singletne.currentAmountValue).ToString();
			UI_Hold.singletne.SellOnePanel.SetActive(true);
		}

		int AmountToDisplay = 0;

		// Takes the count from the first profile slot that holds this product with itemWhere 0. If
		// no slot matches, the amount stays 0.
		for (int i = 0; i < SavesManager.Profile.itemWhere.Length; ++i)
		{
			if ((SavesManager.Profile.itemProduct[i] == t_curr._SysIndex) && (SavesManager.Profile.itemWhere[i] == 0))
			{
				AmountToDisplay = SavesManager.Profile.itemCount[i];
				break;
			}
		}

		UI_Hold.singletne.ItemAmountParam.text = AmountToDisplay.ToString();
		if (t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
			UI_Hold.singletne.ItemPriceParam.text = (120 * AmountToDisplay).ToString();
		else
			UI_Hold.singletne.ItemPriceParam.text = (t_curr._Price_SELL.Get() * AmountToDisplay).ToString();
		// The weight is rounded up, so 3 units of mass 250 give 7.5, shown as 8.
		UI_Hold.singletne.ItemWeightParam.text = Math.Ceiling((t_curr._Mass / 100f) * AmountToDisplay).ToString();

		// The full texts are shown until LateUpdate splits them.
		UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text;
		UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text;

		updateDescription = true;

		if (UI_Hold.WindowType == 1)
		{
			CraftComponents();
		}

		UI_Hold.singletne.ItemParamsScrollRect.verticalNormalizedPosition = 1;
	}

	/// <summary>
	/// Destroy only takes effect at frame end, so looping by childCount removes every old entry.
	/// Each component needs its per-unit count times currentAmountValue. At 3 per unit and amount
	/// 10, 30 are needed, and holding 25 turns the text red.
	/// </summary>
	public void CraftComponents()
	{
		for(int i = 0; i < UI_Hold.singletne.craftComponentsPanel.childCount; ++i)
		{
			Destroy(UI_Hold.singletne.craftComponentsPanel.GetChild(i).gameObject);
		}
		for(int i = 0; i < t_curr._Price_TOW.Length; ++i)
		{
			CraftComponentMobile ccm = Instantiate(UI_Hold.singletne.craftComponentPrefab) as CraftComponentMobile;
			ConfigPanel.SetIconTovar(t_curr._Price_TOW[i], ccm.IconImage, true);
			ccm.AmountText.text = (t_curr._Price_TOW_cnt[i].Get() * UI_Hold.singletne.currentAmountValue).ToString();
			int myCount = SavesManager.Profile.GetTowarCountUNIVERSAL(t_curr._Price_TOW[i]._SysIndex);
			if(myCount >= t_curr._Price_TOW_cnt[i].Get() * UI_Hold.singletne.currentAmountValue)
			{
				ccm.AmountText.color = ConfigPanel.Singleton.Normal_text;
			}
			else
			{
				ccm.AmountText.color = ConfigPanel.Singleton.Reddy_text;
			}
			ccm.transform.SetParent(UI_Hold.singletne.craftComponentsPanel, false);
		}
	}

	void Awake()
	{
		int AI;
		if ((UI_Hold.WindowType == 0) || (UI_Hold.WindowType == 2)) 
		{
			AI = SavesManager.Profile.itemProduct[gameObject.GetComponent<PredlogItem>().MyIndex_Slot].Get();
		}
		else 
		{
			AI = gameObject.GetComponent<PredlogItem>().MyIndex_Slot;
		}
		// A negative index leaves t_curr as it was assigned before Awake.
		if (AI >= 0)
		{
			if ((UI_Hold.WindowType == 0) || (UI_Hold.WindowType == 2)) 
			{
				t_curr = ConfigPanel.Singleton.TowarListLoad.Tovars[AI];
			}
			else
			{
				t_curr = Events.InTown_sale_list[AI];
			}
		}
		if (t_curr != null)
		{
			if ((t_curr._Type == AWE_global.SlotType.Fraction)||(t_curr._Type == AWE_global.SlotType.Flag))
			{
				gameObject.transform.GetChild(1).transform.Rotate(new Vector3(0, 0, -90));
				gameObject.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(-40, -40);
			}
		}
	}

	void Update()
	{
	}

	void LateUpdate()
	{
		if (updateDescription)
		{
			updateDescription = false;

			int i = 0, h1 = 0;
			// h1 becomes the index of the fifth '\n'. With fewer than five, it stays 0. In
			// "a\nb\nc\nd\ne\nf" the fifth break is at index 9, so the columns are "a\nb\nc\nd\ne"
			// and "f".
			for (int s = 0; s < UI_Hold.singletne.ItemParamsTitleOLD.text.Length; ++s)
			{
				if (UI_Hold.singletne.ItemParamsTitleOLD.text[s] == '\n') ++i;
				if (i > 4)
				{
					h1 = s;
					break;
				}
			}

			if (h1 > 0)
			{
				UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text.Substring(0, h1);
				UI_Hold.singletne.ItemParamsTitle2.text = UI_Hold.singletne.ItemParamsTitleOLD.text.Substring(h1 + 1);
			}
			else
			{
				UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text;
				UI_Hold.singletne.ItemParamsTitle2.text = string.Empty;
			}

			i = 0;
			h1 = 0;
			for (int s = 0; s < UI_Hold.singletne.ItemParamsOLD.text.Length; ++s)
			{
				if (UI_Hold.singletne.ItemParamsOLD.text[s] == '\n') ++i;
				if (i > 4)
				{
					h1 = s;
					break;
				}
			}

			if (h1 > 0)
			{
				// Spaces are stripped from both columns, and a leading break is dropped from the
				// first. Without a fifth break, the text is kept as it was, spaces included.
				UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text.Substring(0, h1).Replace(" ", string.Empty);
				UI_Hold.singletne.ItemParams2.text = UI_Hold.singletne.ItemParamsOLD.text.Substring(h1 + 1).Replace(" ", string.Empty);
				if (UI_Hold.singletne.ItemParams.text[0] == '\n') UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParams.text.Substring(1);
			}
			else
			{
				UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text;
				UI_Hold.singletne.ItemParams2.text = string.Empty;
			}
		}
	}
}
