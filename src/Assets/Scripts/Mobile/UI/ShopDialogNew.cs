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
	}

	public static bool IsShopActive ()
	{
		return false;
	}

	public static void TryToShowStartBundle ()
	{
	}

	public static void OnBundleClick (BundleWindow bundleWindow)
	{
	}
}
