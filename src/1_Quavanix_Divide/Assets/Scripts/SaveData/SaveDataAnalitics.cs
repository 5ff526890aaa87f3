/*
 * Serializable totals of battles lost and started, artefacts, purchases with their float sum,
 * resets and sessions.
 */
using System;

// Counters for the analytics events
[Serializable]
public class SaveDataAnalitics : SaveDataBase
{
	public int battlesLost;

	public int battlesStarted;

	public int artefactsCount;

	public float purchaseSum;

	public int resetsMade;

	public int sessionNumber;

	public int timesPurchased;
}
