/*
 * Restores the sprite to full opacity each time it is enabled, then fades it at 0.2 alpha per
 * second. The object deactivates when alpha reaches zero, about five seconds later.
 */
using UnityEngine;

public class Map_HL_autohide : MonoBehaviour
{
    public SpriteRenderer my;

    void Start()
    {

    }
    void OnEnable()
    {
        Color temp1 = my.color;
        temp1.a = 1;
        my.color = temp1;
    }
    void Update()
    {
        Color temp1 = my.color;
        temp1.a -= Time.deltaTime * 0.2f;
        if (temp1.a < 0) { temp1.a = 0; }
        if (temp1.a == 0) { gameObject.SetActive(false); }
        my.color = temp1;
    }
}
