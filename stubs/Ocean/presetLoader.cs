// Stand-in for the Ocean water asset's presetLoader: the quality presets set how the water is drawn, which the
// stand-in does not do, so loading one records its name on the ocean.
public static class presetLoader
{
    public static bool loadPreset(Ocean ocean, string preset, bool runtime, bool fromResources)
    {
        if (ocean == null || string.IsNullOrEmpty(preset)) return false;
        ocean.loadedPreset = preset;
        return true;
    }
}
