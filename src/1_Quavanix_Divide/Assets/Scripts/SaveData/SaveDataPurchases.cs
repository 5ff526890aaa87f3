/*
 * Holds purchase and unlock state kept with the profile: int_z flags limited to 0 or 1, timers for
 * the rate prompt and for doubled piastres, and whether gold was bought.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveDataPurchases : SaveDataBase
{
	[Range(0f, 1f)]
	public int_z mapsPurchased = 0;

	[Range(0f, 1f)]
	public int_z shipsPurchased = 0;

	[Range(0f, 1f)]
	public int_z legendsPurchased = 0;

	public float rateMeTimeToShow;

	[Range(0f, 1f)]
	public int_z fullVersionPurchased = 0;

	public bool wasGoldPurchased;

	public float doublePiastresTimeRemains;

	[Range(0f, 1f)]
	public int_z noAdsPurchased = 0;
	
	[Range(0f, 1f)]
	public int_z dlc_unlock = 0;

	[Range(0f, 1f)]
	public int_z dlc3_unlock = 0;
}
