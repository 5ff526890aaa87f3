using System;

// A bundle of the premium shop: its store product id, its title (localisation key), price and what it gives
[Serializable]
public class BundleInfo
{
	public string Id;
	public string Title;
	public string Price;
	// piastres given on purchase
	public int Piastres;
}
