using UnityEngine;

public static class RandomExtra
{
	// a chance roll in percent: 1..100
	public static float Range1To100Float()
	{
		return Random.Range(1f, 100f);
	}
}
