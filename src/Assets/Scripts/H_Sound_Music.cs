/*
 * Music player and one-shot sound helper. playTrack stops the other tracks of AllTracks before
 * starting the requested one, and Update resets PlayIt to -1 when that track ends on its own.
 */
using UnityEngine;

// Музыка (одна дорожка из AllTracks) и одиночные звуки в точке
public class H_Sound_Music : MonoBehaviour
{
	public static H_Sound_Music singletone;

	public AudioSource[] AllTracks;
	public int PlayIt = -1; // играющая дорожка, -1 - тишина

	void Awake()
	{
		singletone = this;
	}

	void Update()
	{
		if (PlayIt >= 0 && !AllTracks[PlayIt].isPlaying) PlayIt = -1;
	}

	// -1 - выключить музыку
	public static void playTrack(int index)
	{
		// Asking for the current track again does nothing, so the music isn't restarted; the
		// volume is read from settings only when a track starts.
		if (index == singletone.PlayIt) return;

		for (int i = 0; i < singletone.AllTracks.Length; i++)
		{
			if (i != index && singletone.AllTracks[i].isPlaying) singletone.AllTracks[i].Stop();
		}

		singletone.PlayIt = index;
		if (index >= 0)
		{
			singletone.AllTracks[index].volume = SingletonMonoBehaviour<SavesManager>.Instance.Settings.musicVolume;
			singletone.AllTracks[index].Play();
		}
	}

	public static void PlayClipAt(AudioClip clip, Vector3 pos, float volume, float minDistance, float maxDistance)
	{
		if (clip == null) return;

		GameObject go = new GameObject("One shot audio");
		go.transform.position = pos;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.minDistance = minDistance;
		source.maxDistance = maxDistance;
		source.Play();
		// The lifetime scales with timeScale, floored at 0.01. For example, a 2 s clip at
		// timeScale 0.5 is destroyed after 1 s of scaled time, which is 2 real seconds.
		Destroy(go, clip.length * Mathf.Max(Time.timeScale, 0.01f));
	}
}
