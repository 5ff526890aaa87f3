/*
 * Fades the shared map title background by 0.18 and its text by 0.2 alpha per second. This object
 * deactivates once the background is clear; the text fade still applies on that last frame.
 */
using UnityEngine;

public class Map_title_hider : MonoBehaviour
{
    void Update()
    {
        Color temp1 = NEW_UI_aditional.singletne.Map_title_bg.color;
        temp1.a -= (18 * 0.01f) * Time.deltaTime;
        NEW_UI_aditional.singletne.Map_title_bg.color = temp1;
        if (temp1.a <= 0) { gameObject.SetActive(false); }

        temp1 = NEW_UI_aditional.singletne.Map_title_text.color;
        temp1.a -= (20 * 0.01f) * Time.deltaTime;
        NEW_UI_aditional.singletne.Map_title_text.color = temp1;
    }
}
