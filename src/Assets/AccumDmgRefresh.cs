using UnityEngine;

// Морская музыка: возвращается, когда вышли из города или закрыли карту
public class AccumDmgRefresh : MonoBehaviour
{
	static readonly int[] DiscoverTracks = { 0, 1 }; // дорожки плавания в H_Sound_Music.AllTracks

	public static void Play_Discover_Music()
	{
		// уже играет одна из морских - не перебиваем
		if (System.Array.IndexOf(DiscoverTracks, H_Sound_Music.singletone.PlayIt) >= 0) return;

		H_Sound_Music.playTrack(DiscoverTracks[Random.Range(0, DiscoverTracks.Length)]);
	}
}
