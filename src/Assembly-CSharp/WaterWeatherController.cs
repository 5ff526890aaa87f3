/*
 * A singleton front for the weather: Awake clones the serialized comunityWeather prefab under this
 * object and keeps the clone's BaseWeather, and the state property and SetState pass their values
 * to it. SetScaleParam turns a distance from town into a scale value between scaleParamMin and
 * scaleParamMax, which it passes on to weather.SetScaleParam.
 */
using UnityEngine;

public class WaterWeatherController : SingletonMonoBehaviour<WaterWeatherController>
{
	[SerializeField]
	private BaseWeather comunityWeather;

	public BaseWeather weather;

	public float scaleParamMin = 1;
	public float scaleParamMax = 5;
	public float nearTownDistance = 35;
	public float farTownDistance = 350;

	public bool isChangingState
	{
		get
		{
			return weather.changing;
		}
	}

	public WeatherState state
	{
		get
		{
			return weather.targetState;
		}
		set
		{
			weather.SetWeather(value);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// This must run before isChangingState, state or SetScaleParam are used, since they all
		// dereference weather.
		weather = Instantiate(comunityWeather, transform).GetComponent<BaseWeather>();
	}

	public void SetState(bool rain, bool wind)
	{
		if (rain && wind)
		{
			state = WeatherState.RainyAndWindy;
			return;
		}
		if (rain && !wind)
		{
			state = WeatherState.Rainy;
			return;
		}
		if (!rain && wind)
		{
			state = WeatherState.Windy;
			return;
		}
		if (!rain && !wind)
		{
			state = WeatherState.Sunny;
			return;
		}
	}

	/// <summary>
	/// A distance up to nearTownDistance gives scaleParamMin. Beyond that, the excess is divided by
	/// farTownDistance and capped at 1; with the defaults, a distance of 210 gives 175/350 = 0.5,
	/// so the result is 1 + 4 * 0.5 = 3.
	/// </summary>
	public void SetScaleParam(float dist)
	{
		if (dist <= nearTownDistance) {
			weather.SetScaleParam (scaleParamMin);
		} else {
			dist -= nearTownDistance;
			float dev = dist < farTownDistance ? dist / farTownDistance : 1;
			float scaleDist = scaleParamMax - scaleParamMin;

			weather.SetScaleParam (scaleParamMin + scaleDist * dev);
		}
	}
}
