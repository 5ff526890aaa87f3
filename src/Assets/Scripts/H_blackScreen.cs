/*
 * Fades a full-screen CanvasGroup to black and back using coroutines. All three static entry
 * points go through Run, which bumps fadeId. Any fade still running stops at its next check, and
 * the newest request carries on from the current alpha.
 */
using System.Collections;
using UnityEngine;

// Затемнение экрана: объект активен, пока экран тёмный или гаснет/проявляется
[RequireComponent(typeof(CanvasGroup))]
public class H_blackScreen : MonoBehaviour
{
	public static H_blackScreen singletone;
	public static bool ShowingPeek; // экран уже проявляется обратно

	public float FadeTime = 0.4f;

	CanvasGroup group;
	int fadeId;

	void Awake()
	{
		singletone = this;
		group = GetComponent<CanvasGroup>();
		group.alpha = 0f;
		gameObject.SetActive(false);
	}

	// затемнить, выполнить, проявить
	public static void CallBlackScreen(H_Core.H_delegate action)
	{
		singletone.Run(action, true, true);
	}

	// затемнить и выполнить; остаётся тёмным до HideBlackScreen
	public static void ShowBlackScreen(H_Core.H_delegate action)
	{
		singletone.Run(action, true, false);
	}

	public static void HideBlackScreen()
	{
		singletone.Run(null, false, true);
	}

	void Run(H_Core.H_delegate action, bool fadeOut, bool fadeBack)
	{
		fadeId++;
		ShowingPeek = false;
		// The object must be active before StartCoroutine can run on it.
		gameObject.SetActive(true);
		StartCoroutine(Fade(action, fadeOut, fadeBack, fadeId));
	}

	/// <summary>
	/// Each frame moves alpha by unscaledDeltaTime/FadeTime, so a full fade takes FadeTime seconds
	/// even while time is paused: 0.4 s is about 24 frames at 60 fps. The action runs once the
	/// screen is fully dark, and one more dark frame passes before the fade back.
	/// </summary>
	IEnumerator Fade(H_Core.H_delegate action, bool fadeOut, bool fadeBack, int id)
	{
		if (fadeOut)
		{
			while (group.alpha < 1f)
			{
				group.alpha = Mathf.MoveTowards(group.alpha, 1f, Time.unscaledDeltaTime / FadeTime);
				yield return null;
				if (id != fadeId) yield break;
			}

			if (action != null) action();
			if (id != fadeId) yield break; // action начал новое затемнение

			yield return null;
			if (id != fadeId) yield break;
		}

		if (!fadeBack) yield break;

		ShowingPeek = true;
		while (group.alpha > 0f)
		{
			group.alpha = Mathf.MoveTowards(group.alpha, 0f, Time.unscaledDeltaTime / FadeTime);
			yield return null;
			if (id != fadeId) yield break;
		}
		ShowingPeek = false;
		gameObject.SetActive(false);
	}
}
