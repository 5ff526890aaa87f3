using UnityEngine;

// Shares in town shops (DLC town): every PayOffHours hours each share pays its owner ammountOfPayment piastres;
// the pay falls with the reputation of the town's faction. The shares are SaveDataProfile.partInShopManager.
public class PartInShopManager : MonoBehaviour
{
	public static PartInShopManager Singleton;

	// hours between two payments of a share
	public int PayOffHours = 24;

	private void Awake()
	{
		Singleton = this;
	}

	public void HourPass()
	{
		foreach (SaveDataPartInShopManager.Shop shop in SavesManager.Profile.partInShopManager.ShopsList)
		{
			if (shop.hoursTillPayment > PayOffHours)
			{
				shop.hoursTillPayment = PayOffHours;
			}
			shop.hoursTillPayment--;
			if (shop.hoursTillPayment <= 0)
			{
				shop.hoursTillPayment = PayOffHours;
				if (shop.ammountOfPayment > 0)
				{
					SavesManager.Profile.ChangePiastres(shop.ammountOfPayment, true, false);
				}
			}
		}
	}

	// a faction town whose shop the player has no share in yet
	public bool ShouldShowBuyButton()
	{
		if (!Events.InTown || Events.Town_Event == null || Events.InTownFortFraction < 0 || OurTownScript.Singleton.InOurTown())
		{
			return false;
		}
		return SavesManager.Profile.partInShopManager.ShopsList.Find(s => s.city == Events.Town_Event.ID) == null;
	}

	// after a reputation change: a share pays no more than its town level and the faction's reputation allow
	public void CheckForPaymentDecrease()
	{
		foreach (SaveDataPartInShopManager.Shop shop in SavesManager.Profile.partInShopManager.ShopsList)
		{
			int maxPayment = Mathf.RoundToInt(100 * (shop.levelOfCity + 1) * ReputationShare(SavesManager.Fractions.fractionToPlayer[shop.fraction].Get()));
			if (shop.ammountOfPayment > maxPayment)
			{
				shop.ammountOfPayment = maxPayment;
			}
		}
	}

	// ally - the whole pay, at war - nothing (the reputation steps of the journal)
	private static float ReputationShare(int reputation)
	{
		if (reputation < -750)
		{
			return 0f;
		}
		if (reputation < -250)
		{
			return 0.25f;
		}
		if (reputation < 0)
		{
			return 0.5f;
		}
		if (reputation < 500)
		{
			return 0.75f;
		}
		return 1f;
	}
}
