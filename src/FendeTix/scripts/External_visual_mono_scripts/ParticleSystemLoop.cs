/*
 * Replays the attached particle system, children included, at random intervals between intervalMin
 * and intervalMax seconds; it disables itself when no ParticleSystem is present.
 */
using UnityEngine;

public class ParticleSystemLoop : MonoBehaviour {

	[SerializeField] private float intervalMin = 2.0f;
	[SerializeField] private float intervalMax = 5.0f;
	private float timer;
	private ParticleSystem ps;

	void Start () {
		ps = GetComponent<ParticleSystem>();
		if (ps == null) {
			enabled = false;
			return;
		}

		timer = Random.Range(intervalMin, intervalMax);
	}
	
	void Update () {
		timer -= Time.deltaTime;

		if (timer < 0.0f) {
			// Adding carries the overshoot over: -0.02 plus 3.0 gives 2.98.
			timer += Random.Range(intervalMin, intervalMax);

			if (ps != null) {
				ps.Play(true);
			}
		}
	}
}
