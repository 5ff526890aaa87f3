using UnityEngine;

// Button offering a DLC for purchase (mobile)
public class IAPMobileDlcOfferButton : MonoBehaviour {
}
