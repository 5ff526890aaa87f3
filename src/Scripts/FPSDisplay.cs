using UnityEngine;
using UnityEngine.UI;

// Cheat: frame time and FPS in the corner of the screen
public class FPSDisplay : MonoBehaviour
{
    private Text text;
    private float deltaTime;

    private void Awake()
    {
        gameObject.AddComponent<Canvas>();
        var textObject = new GameObject("Text");
        textObject.transform.SetParent(transform, false);
        text = textObject.AddComponent<Text>();
        text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
    }

    private void Update()
    {
        // smoothed over the last frames
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        text.text = string.Format("{0:0.0} ms ({1:0.} fps)", deltaTime * 1000f, 1f / deltaTime);
    }
}
