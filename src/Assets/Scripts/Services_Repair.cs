/*
 * Prices and applies repairs to the player's ship from a percentage slider. ProgerssbarChanging
 * and Repair_Act_Btn compute the same price: total missing hull and sail HP, times
 * AdvCnfg.MulPriceRepair and difficulty, times the slider percent, rounded with a floor of 1.
 * Repair_Act_Btn charges only if HP actually rose, saves the new HP into the profile, then
 * refreshes the display through ProgerssbarChanging.
 */
using UnityEngine;
using UnityEngine.UI;

public class Services_Repair : MonoBehaviour
{
	public static Services_Repair singletone;
	public GameObject Repair_Prem;
	public GameObject Repair;
	public Text Pricing_Perc; //процент починки
	public Text Pricing_Piastr; //цена починки
	public Slider RepairVal;

	/// <summary>
	/// Set only by ProgerssbarChanging when a ship exists.
	/// </summary>
	public int_z RepairPrice { get; private set; }

	public void ProgerssbarChanging()
	{
		if(T_Core.MyShip != null)
		{
			var caseHP = T_Core.MyShip.case_HP.Get();
			var sailHP = T_Core.MyShip.parus_HP.Get();
			var caseMaxHP = T_Core.MyShip.Max_HP_case.Get();
			var sailMaxHP = T_Core.MyShip.Max_HP_parus.Get();
			var a = 0f;
			if(caseHP < caseMaxHP)
			{
				a += caseMaxHP - caseHP;
			}
			if(sailHP < sailMaxHP)
			{
				a += sailMaxHP - sailHP;
			}
			a *= AdvCnfg.MulPriceRepair * SavesManager.Instance.Settings.difficulty;
			// The slider value is a percent. For example, 200 missing HP with a multiplier product
			// of 1 and the slider at 50 gives 100.
			a *= .01f * RepairVal.value;
			var price = Mathf.RoundToInt(a);
			// A fully repaired ship still shows a price of 1, because a rounded zero is raised to
			// the floor.
			if(price == 0)
			{
				price = 1;
			}
			Pricing_Perc.text = RepairVal.value + "%";
			Pricing_Piastr.text = price.ToString();
			if(SavesManager.Profile.IsEnoughPiastres(price, false))
			{
				Pricing_Piastr.color = new Color32(255, 208, 137, 255);
			}
			else
			{
				Pricing_Piastr.color = Color.red;
			}
			// Hides the repair service panel once both HP pools are full.
			if(caseHP + sailHP >= caseMaxHP + sailMaxHP)
			{
				NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
			}
			RepairPrice = new int_z(price);
		}
	}

	public void Repair_Act_Btn()
	{
		var caseHP = T_Core.MyShip.case_HP.Get();
		var sailHP = T_Core.MyShip.parus_HP.Get();
		var caseMaxHP = T_Core.MyShip.Max_HP_case.Get();
		var sailMaxHP = T_Core.MyShip.Max_HP_parus.Get();
		var a = 0f;
		if(caseHP < caseMaxHP)
		{
			a += caseMaxHP - caseHP;
		}
		if(sailHP < sailMaxHP)
		{
			a += sailMaxHP - sailHP;
		}
		a *= AdvCnfg.MulPriceRepair * SavesManager.Instance.Settings.difficulty;
		a *= .01f * RepairVal.value;
		var n = Mathf.RoundToInt(a);
		if(n == 0)
		{
			n = 1;
		}
		// Each pool regains the slider percent of its own deficit, rounded separately.
		if(SavesManager.Profile.IsEnoughPiastres(n, true))
		{
			if(caseHP < caseMaxHP)
			{
				T_Core.MyShip.case_HP += Mathf.RoundToInt((caseMaxHP - caseHP) * .01f * RepairVal.value);
			}
			if(sailHP < sailMaxHP)
			{
				T_Core.MyShip.parus_HP += Mathf.RoundToInt((sailMaxHP - sailHP) * .01f * RepairVal.value);
			}
			// Profile arrays are indexed by CaseIndex minus one, so CaseIndex must be at least 1.
			SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
			SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
			// Money is taken only if some HP changed. A small deficit at a low percent can round
			// to no repair and no charge.
			if(caseHP != T_Core.MyShip.case_HP.Get() || sailHP != T_Core.MyShip.parus_HP.Get())
			{
				SavesManager.Profile.ChangePiastres(-n, true, false);
				ConfigPanel.CalculateShipParametrs(true, true);
				ProgerssbarChanging();
				T_Core.MyShip.RefreshShipDamageView();
			}
		}
	}

	public void Repair_PREM_Act_Btn()
	{
		var caseHP = T_Core.MyShip.case_HP.Get();
		var sailHP = T_Core.MyShip.parus_HP.Get();
		var caseMaxHP = T_Core.MyShip.Max_HP_case.Get();
		var sailMaxHP = T_Core.MyShip.Max_HP_parus.Get();
		var a = 0f;
		if(caseHP < caseMaxHP)
		{
			a += caseMaxHP - caseHP;
		}
		if(sailHP < sailMaxHP)
		{
			a += sailMaxHP - sailHP;
		}
		a *= AdvCnfg.MulPriceRepair * SavesManager.Instance.Settings.difficulty;
		a *= .01f * RepairVal.value;
	}

	private void Awake()
	{
		singletone = this;
	}
}
