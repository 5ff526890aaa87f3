using UnityEngine;
using UnityEngine.UI;

// One bundle in the premium shop (ShopDialogNew): its title, price and buy button
public class BundleWindow : MonoBehaviour
{
	[SerializeField] private Text title_text;
	[SerializeField] private Text price_text;
	[SerializeField] private Button buy_button;

	public BundleInfo Info { get; private set; }

	private void Awake ()
	{
		buy_button.onClick.AddListener (() => ShopDialogNew.OnBundleClick (this));
	}

	public void SetData (BundleInfo info)
	{
		Info = info;
		title_text.text = H_Localization.GetTextLang (info.Title, info.Title);
		price_text.text = info.Price;
	}
}
