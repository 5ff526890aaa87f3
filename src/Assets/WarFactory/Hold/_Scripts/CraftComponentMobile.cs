using UnityEngine;
using UnityEngine.UI;

// Строка состава крафта: иконка компонента и нужное количество
public class CraftComponentMobile : MonoBehaviour
{
	[SerializeField]
	private Image iconImage;
	[SerializeField]
	private Text amountText;

	public Image IconImage
	{
		get { return iconImage; }
	}

	public Text AmountText
	{
		get { return amountText; }
	}
}
