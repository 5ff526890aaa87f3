using UnityEngine;

// Popup with an info text (mobile UI)
public class PopupInfoViewMobile : MonoBehaviour
{
}
