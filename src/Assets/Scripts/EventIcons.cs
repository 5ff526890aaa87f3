// Icon of an event point on the map (New_Event_Loader.EventIconsParameters)
public enum EventIcons
{
	Fort,
	Map
}
