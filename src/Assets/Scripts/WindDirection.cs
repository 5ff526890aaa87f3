/*
 * Animates wind streaks. Enabling the object spawns spawnCount hidden copies of the template
 * sprite under windsParent, then repeatedly tweens each copy forward along local z while its alpha
 * follows alphaCurve. Each copy is staggered by spawnDelay. Disabling clears the loop flag and
 * cancels and destroys the copies. Offset shifts the whole group along z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindDirection : MonoBehaviour
{
	#region Inspector Variables

	[SerializeField]
	private SpriteRenderer windRenderer;
	[SerializeField]
	private Transform windsParent;
	[SerializeField]
	private AnimationCurve alphaCurve;
	[SerializeField]
	private int spawnCount = 4;
	[SerializeField]
	private float spawnDelay = 0.5f;
	[SerializeField]
	private float moveDistance = 1f;
	[SerializeField]
	private float moveTime = 2f;

	#endregion

	#region Member Variables

	/// <summary>
	/// The loop checks this flag only after each full wait.
	/// </summary>
	private bool animCoroutine;

	#endregion

	#region Behavior Messages

	private void OnEnable ()
	{
		// The template stays hidden; only its instantiated copies are shown.
		windRenderer.gameObject.SetActive (false);
		animCoroutine = true;
		StartCoroutine (AnimCoroutine ());
	}

	private void OnDisable ()
	{
		animCoroutine = false;
		// Destroy is deferred to the end of the frame, so childCount and the child indices stay
		// stable during this loop.
		for (int i = 0; i < windsParent.childCount; i++) {
			var child = windsParent.GetChild (i).gameObject;
			LeanTween.cancel (child);
			Destroy (child);
		}
	}

	#endregion

	#region Custom Methods

	private IEnumerator AnimCoroutine ()
	{
		// Spawn children
		for (int i = 0; i < spawnCount; i++) {
			SpriteRenderer rend = Instantiate (windRenderer);
			rend.transform.SetParent (windsParent, false);
			// Even copies sit at x = +0.1 and odd ones at -0.1.
			float xMove = i % 2 == 0 ? 0.1f : -0.1f;
			rend.transform.SetLocalPositionX (xMove);
			rend.color = new Color (rend.color.r, rend.color.g, rend.color.b, 0f);
			rend.gameObject.SetActive (true);
		}

		// With the defaults, each cycle waits 4 × 0.5 + 2 = 4 s, so the last copy (delay 1.5 s)
		// finishes at 3.5 s, before the next restart.
		while (animCoroutine) {
			// Start animation
			for (int i = 0; i < spawnCount; i++) {
				float delay = i * spawnDelay;
				// Assumes windsParent holds only the spawned copies, in spawn order.
				var child = windsParent.GetChild (i);
				child.SetLocalPositionZ (0f);
				LeanTween.moveLocalZ (child.gameObject, moveDistance, moveTime).setDelay (delay);
				LeanTween.alpha (child.gameObject, 1f, moveTime).setEase (alphaCurve).setDelay (delay);
			}

			// Wait
			yield return new WaitForSeconds (spawnCount * spawnDelay + moveTime);
		}
	}

	#endregion

	#region Properties

	public float MoveDistance {
		get {
			return moveDistance;
		}
	}

	public float Offset {
		get {
			return windsParent.localPosition.z;
		}
		set {
			windsParent.SetLocalPositionZ (value);
		}
	}

	#endregion
}
