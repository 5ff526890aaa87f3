/// <summary>
/// Three stages an island passes through: unloaded, loaded, shown.
/// </summary>
public enum IslandState
{
	Unloaded,
	Loaded,
	Shown
}
