/// <summary>
/// Weather kinds, with rain and wind as separate and combined states.
/// </summary>
public enum WeatherState
{
	Sunny,
	Windy,
	Rainy,
	RainyAndWindy
}
