using System;
using System.Collections.Generic;
using System.Text;
using AWE_global;
using UnityEngine;
using UnityEngine.UI;

// Journal window (NEW_UI_aditional.UI_Journal): tabs of quests, legends, goods, reputation and statistics.
// Each tab lists its lines in the first Text under it.
public class Journal : MonoBehaviour
{
	public static Journal singletone;

	// captain's fame, in percent: poisoned shots of all shots, ram hits of all kills (100 - fully earned)
	public static int snake;
	public static int ram;

	public GameObject Task;
	public GameObject Legend;
	public GameObject Goods;
	public GameObject Status;
	public GameObject Statistic;

	// Goods tab: 0 - the hold, 1 - town warehouses
	public int Goods_ShowType;

	// Goods tab, town warehouses: a copy of this line (beside it) for each item stored; a tap shows the item, with the
	// button that finds its town on the map
	public Button Goods_Line;

	// faction flags of the Status tab, tinted by reputation
	public Image[] Status_Flags;

	public Color Col_WARS;
	public Color Col_ENEM;
	public Color Col_NEUT;
	public Color Col_FRND;
	public Color Col_ALAY;

	private void Awake()
	{
		singletone = this;
	}

	private void Start()
	{
		for (int i = 0; i < Status_Flags.Length && i < NewGlobalMap.singletone.FractionFlags.Length; i++)
		{
			Status_Flags[i].sprite = NewGlobalMap.singletone.FractionFlags[i];
		}
	}

	public void Close_Journal()
	{
		NEW_UI_aditional.singletne.UI_Journal.SetActive(false);
	}

	public void Recalc_Reputation()
	{
		SaveDataStatistics stat = SavesManager.Statictics;
		snake = stat.canonballsShoot == 0 ? 0 : Mathf.RoundToInt(100f / (float)stat.canonballsShoot * (float)stat.SNAKE_pois_canonb);
		ram = stat.kills == 0 ? 0 : Mathf.RoundToInt(100f / (float)stat.kills * (float)stat.RAM_hits);
		if (Status.activeInHierarchy)
		{
			Status_Refresh();
		}
	}

	public void Task_refresh()
	{
		SetTabText(Task, QuestsText(false));
	}

	public void Legend_refresh()
	{
		SetTabText(Legend, QuestsText(true));
	}

	// quests noted in the journal: title, the windows read (with their date) and the current note
	private string QuestsText(bool legends)
	{
		StringBuilder text = new StringBuilder();
		foreach (NewEvent eve in Events.Singletone.NewEventsList)
		{
			if (eve.ENABLE.Get() != 1 || !eve.NewQwestInJournal || eve.IS_LEGEND != legends || (!legends && !eve.HAVE_QWEST))
			{
				continue;
			}
			text.Append(H_Localization.GetTextLang(eve.NAME)).Append('\n');
			string note = string.Empty;
			for (int i = 0; i <= eve.EXE.Get() && i < eve.SCR.Count; i++)
			{
				CMD cmd = eve.SCR[i];
				if (cmd.type == CommandTypes.MakeNoteInJournal && cmd.param_str.Count > 0)
				{
					note = cmd.param_str[0];
				}
				int date = cmd.param_journ_save.Get();
				if (date > 0 && cmd.param_str.Count > 0)
				{
					text.Append(date % 100).Append('.').Append(date / 100 % 100).Append('.').Append(date / 10000).Append(": ");
					text.Append(H_Localization.GetTextLang(cmd.param_str[0], string.Empty).Replace('#', '\n').Replace("{", "<color=#FF4400FF>").Replace("}", "</color>")).Append('\n');
				}
			}
			if (note != string.Empty)
			{
				text.Append(H_Localization.GetTextLang(note, string.Empty).Replace('#', '\n')).Append('\n');
			}
			text.Append('\n');
		}
		return text.ToString();
	}

	// Goods tab: the hold (0) or the town warehouses (1)
	public void Goods_Show(int type)
	{
		Goods_ShowType = type;
		Goods_refresh();
	}

	public void Goods_refresh()
	{
		StringBuilder text = new StringBuilder();
		foreach (Transform line in Goods_Line.transform.parent)
		{
			if (line != Goods_Line.transform)
			{
				Destroy(line.gameObject);
			}
		}
		if (Goods_ShowType == 0)
		{
			text.Append(GoodsText(ItemWhere.Trum));
		}
		else
		{
			List<int> listed = new List<int>();
			foreach (NewEvent town in Events.Singletone.NewEventsList)
			{
				if (town.SaveIndex > ItemWhere.Trum && !listed.Contains(town.SaveIndex))
				{
					listed.Add(town.SaveIndex);
					GoodsText(town.SaveIndex, H_Localization.GetTextLang(town.NAME) + ": ");
				}
			}
		}
		SetTabText(Goods, text.ToString());
	}

	// the hold's goods as text; a warehouse's as lines, each with its town
	private string GoodsText(int where, string town = null)
	{
		SaveDataProfile profile = SavesManager.Profile;
		StringBuilder goods = new StringBuilder();
		for (int i = 0; i < profile.itemCount.Length; i++)
		{
			if (profile.itemProduct[i] >= 0 && profile.itemCount[i] >= 1 && profile.itemWhere[i] == where)
			{
				Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
				string item = H_Localization.GetTextLang(tovar._ID) + " x" + profile.itemCount[i].Get();
				if (town == null)
				{
					goods.Append(item).Append('\n');
					continue;
				}
				Button line = Instantiate(Goods_Line, Goods_Line.transform.parent);
				line.gameObject.SetActive(true);
				line.GetComponentInChildren<Text>(true).text = town + item;
				int index = i;
				line.onClick.AddListener(() => Goods_Select(index, tovar));
			}
		}
		return goods.ToString();
	}

	// a warehouse's item: its details
	private void Goods_Select(int index, Tovar tovar)
	{
		ConfigPanel.TowIndex = index;
		ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1,
			false, false, false, false, false, true, false, false, false, true, false, false, tovar._Type, false, false, false, SavesManager.Profile.itemCount[index].Get());
	}

	// reputation with each faction on its flag, and the captain's fame
	public void Status_Refresh()
	{
		for (int i = 0; i < SavesManager.Fractions.count && i < Status_Flags.Length; i++)
		{
			int reputation = SavesManager.Fractions.fractionToPlayer[i].Get();
			Status_Flags[i].color = ReputationColor(reputation);
			Text value = Status_Flags[i].GetComponentInChildren<Text>(true);
			if (value != null)
			{
				value.text = reputation > 0 ? "+" + reputation : reputation.ToString();
			}
		}
		SetTabText(Status, H_Localization.GetTextLang("snake") + ": " + snake + "%\n" + H_Localization.GetTextLang("ram") + ": " + ram + "%");
	}

	public void Statistic_Refresh()
	{
		StringBuilder text = new StringBuilder();
		foreach (StatisticParameters parameter in Enum.GetValues(typeof(StatisticParameters)))
		{
			text.Append(H_Localization.GetTextLang(parameter.ToString())).Append(": ").Append(SavesManager.Statictics.GetStatisticValue(parameter)).Append('\n');
		}
		SetTabText(Statistic, text.ToString());
	}

	// the colour QWEST_window gives the same reputation
	private Color ReputationColor(int reputation)
	{
		if (reputation < -750)
		{
			return Col_WARS;
		}
		if (reputation < -250)
		{
			return Col_ENEM;
		}
		if (reputation < 0)
		{
			return Col_NEUT;
		}
		if (reputation < 500)
		{
			return Col_FRND;
		}
		return Col_ALAY;
	}

	private static void SetTabText(GameObject tab, string text)
	{
		Text field = tab.GetComponentInChildren<Text>(true);
		if (field != null)
		{
			field.text = text;
		}
	}
}
