/*
 * Floating text label. Show parents it, places it, fills its child Text and starts the timer; each
 * Update then lifts it and fades it until it destroys itself. Show must run before the first
 * Update, because Update reads the Text that Show finds.
 */
using UnityEngine;
using UnityEngine.UI;

// Всплывающая надпись: поднимается, гаснет и удаляется
public class H_UI_popup_text : MonoBehaviour
{
    public float LifeTime = 1.5f;
    public float RiseSpeed = 40f;

    Text label;
    float timer;

    public void Show(string text, Color textColor, Transform parent, Vector3 localPosition)
    {
        transform.SetParent(parent, false);
        transform.localPosition = localPosition;
        label = GetComponentInChildren<Text>();
        label.text = text;
        label.color = textColor;
        timer = LifeTime;
    }

    void Update()
    {
        timer -= Time.unscaledDeltaTime;
        transform.localPosition += Vector3.up * RiseSpeed * Time.unscaledDeltaTime;
        Color c = label.color;
        // Alpha follows the remaining share of LifeTime: with 1.5 s, after 0.75 s the alpha is
        // 0.5.
        c.a = Mathf.Clamp01(timer / LifeTime);
        label.color = c;
        if (timer <= 0f) Destroy(gameObject);
    }
}
