using UnityEngine;
using UnityEngine.UI;

// Cheat: the coordinates of the player's ship in the corner of the screen
public class ShipCoordinatesDisplay : MonoBehaviour
{
    private Text text;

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
        Vector3 pos = T_Core.MyShip.transform.position;
        text.text = string.Format("X: {0:0.00} Z: {1:0.00}", pos.x, pos.z);
    }
}
