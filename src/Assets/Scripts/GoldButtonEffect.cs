using UnityEngine;

// Effect on the piastres (gold) button of the mobile UI
public class GoldButtonEffect : MonoBehaviour
{
}
