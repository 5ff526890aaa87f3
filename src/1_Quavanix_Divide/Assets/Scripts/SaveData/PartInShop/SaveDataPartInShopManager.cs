/*
 * Records the shops the player holds a part of. Each entry keeps its city, faction, city level,
 * hours until the next payment and the payment amount.
 */
using System;
using System.Collections.Generic;

public class SaveDataPartInShopManager : SaveDataBase
{
	[Serializable]
	public class Shop
	{
		public string city;

		public int fraction;

		public int levelOfCity;

		public int hoursTillPayment;

		public int ammountOfPayment;
	}

	private List<Shop> shopsList;

	public List<Shop> ShopsList
	{
		get
		{
			return shopsList;
		}
		set
		{
			shopsList = value;
		}
	}

	public void AddShop(string CurCityName, int CurCityFraction, int cityLevel, int payOffHours, int payment)
	{
		Shop item = new Shop
		{
			city = CurCityName,
			fraction = CurCityFraction,
			levelOfCity = cityLevel,
			hoursTillPayment = payOffHours,
			ammountOfPayment = payment
		};
		// This relies on CheckValues having created the list. Entries are appended without
		// checking for an existing city.
		shopsList.Add(item);
	}

	public override void CheckValues()
	{
		base.CheckValues();
		if (shopsList == null)
		{
			shopsList = new List<Shop>();
		}
	}
}
