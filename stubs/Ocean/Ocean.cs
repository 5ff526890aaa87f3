// Stand-in for the Ocean water asset's Ocean component (the renderer is not rebuilt: it holds the values the game sets and reads).
using UnityEngine;

public class Ocean : MonoBehaviour
{
    public static Ocean Singleton;

    public float humidity;
    public float scale = 1f;
    public Color surfaceColor = new Color(0.2f, 0.4f, 0.5f, 1f);

    // the name of the quality preset last loaded by presetLoader
    public string loadedPreset;

    void Awake()
    {
        Singleton = this;
    }

    // The asset builds its water mesh and buffers here; the stand-in draws nothing, so there is nothing to build.
    public void Initialize(bool force)
    {
    }
}
