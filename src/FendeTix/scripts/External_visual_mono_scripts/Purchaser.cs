/*
 * Purchaser singleton: Instance creates it on first access from the prefab at Resources path
 * Prefabs/Purchaser, keeps the object across scene loads and caches its component. It also holds
 * two DLC offer button prefabs, a save id and the purchase modes.
 */
using System;
using UnityEngine;

/// <summary>
/// Singleton class handling In-App Purchasing.
/// </summary>
public class Purchaser : MonoBehaviour {
	[UnityEngine.SerializeField] IAPMobileDlcOfferButton dlc1OfferButtonPrefab;
	[UnityEngine.SerializeField] IAPMobileDlcOfferButton dlc3OfferButtonPrefab;

	public const string MobileDLC1SaveId = "chptd1";

	public enum IAPModes {
		None = 0, F2P, Premium
	}

	private static Purchaser instance;

	private static string purchaserPrefab = "Prefabs/Purchaser";

	/// <summary>
	/// Singleton instance: lazy initialization.
	/// </summary>
	public static Purchaser Instance {
		get {
			if (instance == null) {
				if (instance == null) {
					var prefab = UnityEngine.Object.Instantiate(Resources.Load(purchaserPrefab) as GameObject) as GameObject;
					// Without this, loading a scene would destroy the object and leave the cached
					// reference dead.
					UnityEngine.Object.DontDestroyOnLoad(prefab);
					instance = prefab.GetComponent<Purchaser>();
				}
			}

			return instance;
		}
	}
}
