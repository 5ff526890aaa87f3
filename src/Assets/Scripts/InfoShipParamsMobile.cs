using UnityEngine;

// Panel of the ship's parameters (mobile UI)
public class InfoShipParamsMobile : MonoBehaviour
{
}
