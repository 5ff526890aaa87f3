using UnityEngine;

// Info bar over the game screen: the auto-fight alert blinks while AlertAF (seconds) runs down
public class InfoBar : MonoBehaviour
{
	public static InfoBar Singleton;

	public float AlertAF = 0f;
	[SerializeField] private GameObject alertAF;

	void Awake()
	{
		Singleton = this;
	}

	void Update()
	{
		if (AlertAF > 0f)
		{
			AlertAF -= Time.deltaTime;
		}
		alertAF.SetActive(AlertAF > 0f);
	}
}
