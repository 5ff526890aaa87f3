/*
 * Activates the first child once MyShip comes within sqrt(26) units (about 5.1), then removes this
 * component so the check stops.
 */
using UnityEngine;

public class PlayFromDst : MonoBehaviour
{
    void Update()
    {
        if ((transform.position - T_Core.MyShip.transform.position).sqrMagnitude < 26)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            Destroy(this);
        }
    }
}
