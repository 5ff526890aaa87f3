using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialogNew : MonoBehaviour
{
	[SerializeField] private RectTransform container;
	[SerializeField] private Text title_text;
	[SerializeField] private BundleWindow bundleWindowPrefab;

	[SerializeField] private List<BundleInfo> androidFreeBundles;
	[SerializeField] private List<BundleInfo> premiumBundles;
	[SerializeField] private List<BundleInfo> dlcBundles;

	public static void Activate (string bundleId = null)
	{
		var shop = Resources.FindObjectsOfTypeAll (typeof(ShopDialogNew)) [0] as ShopDialogNew;
		shop.gameObject.SetActive (true);
		shop.title_text.text = H_Localization.GetTextLang ("shop", shop.title_text.text);

		for (int i = shop.container.childCount - 1; i >= 0; i--) {
			Destroy (shop.container.GetChild (i).gameObject);
		}

		// bundles on sale: the asked one only, else all but the owned DLC
		var bundles = new List<BundleInfo> ();
#if UNITY_ANDROID
		bundles.AddRange (shop.androidFreeBundles);
#else
		bundles.AddRange (shop.premiumBundles);
#endif
		bundles.AddRange (shop.dlcBundles);
		foreach (var bundle in bundles) {
			if (bundleId != null && bundle.Id != bundleId)
				continue;
			if (bundleId == null && bundle.Id == Purchaser.MobileDLC1SaveId && SavesManager.Profile.purchases.dlc_unlock.Get () > 0)
				continue;
			var bundleWindow = Instantiate (shop.bundleWindowPrefab, shop.container);
			bundleWindow.SetData (bundle);
		}
	}

	public static bool IsShopActive ()
	{
		foreach (ShopDialogNew shop in Resources.FindObjectsOfTypeAll (typeof(ShopDialogNew))) {
			return shop.gameObject.activeSelf;
		}
		return false;
	}

	public static void TryToShowStartBundle ()
	{
		// the start bundle (the first one) is offered until gold is bought
		if (IsShopActive () || SavesManager.Profile.purchases.wasGoldPurchased)
			return;
		var shop = Resources.FindObjectsOfTypeAll (typeof(ShopDialogNew)) [0] as ShopDialogNew;
#if UNITY_ANDROID
		var startBundles = shop.androidFreeBundles;
#else
		var startBundles = shop.premiumBundles;
#endif
		if (startBundles.Count > 0)
			Activate (startBundles [0].Id);
	}

	public static void OnBundleClick (BundleWindow bundleWindow)
	{
		BundleInfo bundle = bundleWindow.Info;
		Services.Billing.Purchase (bundle.Id, paid => {
			// nothing is given while unpaid
			if (!paid)
				return;
			var profile = SavesManager.Profile;
			if (bundle.Piastres > 0) {
				profile.ChangePiastres (bundle.Piastres, true);
				profile.purchases.wasGoldPurchased = true;
			}
			if (bundle.Id == Purchaser.MobileDLC1SaveId) {
				profile.purchases.dlc_unlock = 1;
				H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
				H_Core.CheckQuestsActivation ();
				Destroy (bundleWindow.gameObject);
			}
			SingletonMonoBehaviour<SavesManager>.Instance.SaveProfile ();
		});
	}
}
