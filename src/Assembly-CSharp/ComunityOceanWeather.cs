/*
 * Moves the shared Ocean singleton toward a target weather. SetWeather stores the target and its
 * index in states, and that index selects the matching weatherParams entry, so the two lists must
 * line up index for index. While changing is set, Update moves ocean.humidity toward that entry's
 * windPower by windScaleStep once every changeRate seconds, and clears changing when they are
 * equal. SetScaleParam gathers a value between frames, and the next Update writes it to
 * Ocean.Singleton.scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComunityOceanWeather : BaseWeather
{
	[SerializeField]
	private List<WeatherState> states;

	[System.Serializable]
	public struct WeatherParams
	{
		public float windPower;
	}

	[SerializeField]
	private WeatherParams[] weatherParams;

	[SerializeField]
	private float changeRate = 0.1f;
	[SerializeField]
	private float windScaleStep = 0.001f;

	private int targetID = 0;
	private float timer;
	private float scale = -1;

	public override void SetWeather(WeatherState target)
	{
		if (target != targetState)
		{
			targetState = target;
			targetID = states.IndexOf(targetState);
			changing = true;
		}
	}

	public override void SetScaleParam(float param)
	{
		// A value of -1 means no value has arrived since the last Update, and otherwise the
		// smallest value is kept; for example, calls with 3 and then 2 leave 2.
		if (scale == -1)
			scale = param;
		else if (scale > param)
			scale = param;
	}

	void Update()
	{
		if (scale != -1) {
			Ocean.Singleton.scale = scale;
			scale = -1;
		}

		if (changing)
		{
			timer += Time.deltaTime;
			if (timer >= changeRate)
			{
				timer = 0;
				var ocean = Ocean.Singleton;
				ocean.humidity = Mathf.MoveTowards(ocean.humidity, weatherParams[targetID].windPower, windScaleStep);
				if (ocean.humidity == weatherParams[targetID].windPower)
				{
					changing = false;
					timer = 0;
				}
			}
		}
	}
}
