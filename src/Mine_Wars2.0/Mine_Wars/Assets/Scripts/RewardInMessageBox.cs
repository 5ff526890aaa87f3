/*
 * Shows one reward entry in a message box: an icon and an amount text for a goods index and count.
 * `SetupButton` fills it in and shows it, and `DisableReward` hides it. A click opens the shared
 * equipment panel with details of the goods, but only for non-negative indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardInMessageBox : MonoBehaviour
{
	[SerializeField] private Button button; 
	[SerializeField] private Image icon; 
	[SerializeField] private Text countText; 
	
	/// <summary>
	/// Starts at `int.MinValue`, so a click before `SetupButton` fails the `index &gt;= 0` check
	/// and opens nothing.
	/// </summary>
	private int index = int.MinValue;
	private int count;

	private Color activeColor = Color.white * 0.95f;

	public int TovarIndex { get { return index; } }
	public int TovarCount { get { return count; } }

	public void SetupButton(int tovarIndex, int tovarCount)
	{
		index = tovarIndex;
		count = tovarCount;


		// The indices -2 and -200 are not looked up in `Tovars`; they get the currency icon
		// instead.
		if (tovarIndex == -2 || tovarIndex == -200)
		{
			icon.sprite = H_Notify.singletone.Piastr_Icon;
		}
		else
		{
			Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
			icon.sprite = ConfigPanel.GetIconTovar(tovar);
		}

		countText.text = M_Event_ResultWin.GetAmmountChangeString(count);

		gameObject.SetActive(true);
	}

	public void DisableReward()
	{
		gameObject.SetActive(false);
	}

	public void OnClickReward()
    {
		ShowAdditionalTovarInformation();
    }

	public void SetStatusToActive()
	{
		icon.color = activeColor;		
	}
		
	private void ShowAdditionalTovarInformation()
	{		
		// Negative indices (-2, -200 or the unset `int.MinValue`) open no details panel.
		if (index >= 0)
		{
			Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
			ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, count, null, false);
		}
	}
}
