using UnityEngine;

// Lens dirt over the camera: turned after the sun (or moon), so the bokeh faces the light
public class BokehDirt : MonoBehaviour
{
    // degrees, set by WeatherController.SetLightPos / SetLightPosMoon
    public static float Light_RotZ_For_Bokeh = 0f;

    private void LateUpdate()
    {
        transform.localRotation = Quaternion.Euler(0f, 0f, Light_RotZ_For_Bokeh);
    }
}
