/*
 * Shifts the sail's main and normal-map texture offsets down by 0.85 on start and, if a Buoyancy
 * component exists, enables its correction.
 */
using UnityEngine;

public class ShipDecorative : MonoBehaviour
{
    public Renderer Parus;

    private void Start()
    {
        Parus.material.SetTextureOffset("_MainTex", new Vector2(0, -0.85f));
        Parus.material.SetTextureOffset("_BumpMap", new Vector2(0, -0.85f));

        Buoyancy buo = GetComponent<Buoyancy>();

        if (buo != null)
        {
            buo.correction_enabled = true;
        }
    }
}
