using UnityEngine;

// Powder on the ground (level 2: burn five): a blast lights it, the fire runs on to the pieces next to it
public class FireTrail : MonoBehaviour
{
	public bool Trail;	//a piece of the trail: lit only by the fire next to it, not by a blast
	public bool Final;	//an end of a trail, counted for the win
	public bool Burned;

	private const float SpreadTime = 0.4f;
	private const float SpreadDist = 0.06f;
	private float burnTimer = -1f;

	public void BurnIt()
	{
		if (Burned) return;
		Burned = true;
		burnTimer = 0f;
		foreach (ParticleSystem fire in GetComponentsInChildren<ParticleSystem>(true))
		{
			fire.gameObject.SetActive(true);
			fire.Play();
		}
	}

	void Update()
	{
		if (burnTimer < 0f) return;
		burnTimer += Time.deltaTime;
		if (burnTimer < SpreadTime) return;
		burnTimer = -1f;

		foreach (FireTrail item in FindObjectsOfType(typeof(FireTrail)) as FireTrail[])
		{
			if (item != null && item.gameObject.activeSelf && !item.Burned &&
				(item.transform.position - transform.position).magnitude < SpreadDist)
			{
				item.BurnIt();
			}
		}
	}
}
