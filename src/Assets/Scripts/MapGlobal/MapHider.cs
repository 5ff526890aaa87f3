/*
 * Fades a tinted sprite toward transparency based on a distance, and deactivates it once it is
 * fully clear. Alpha only ever goes down. Awake applies the opaque tint. OnEnable starts a
 * per-frame loop against the ship point unless ManualSetAlpha is set; in that case a caller drives
 * ManualUpdate instead.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class MapHider : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer { get; private set; }
    public bool ManualSetAlpha { get; set; }

    private void Awake()
    {
        SpriteRenderer = GetComponent<SpriteRenderer>();
        SpriteRenderer.color = new UnityEngine.Color(0.882f, 0.862f, 0.862f, 1);
    }

    private void OnEnable()
    {
        // ManualSetAlpha is read only here, so it has to be set before the object is enabled.
        if(!ManualSetAlpha)
        {
            StartCoroutine(AutoSetAlpha());
        }
    }

    public void ManualUpdate(Vector3 coordCheck)
    {
        // Target alpha is 1 - (1.5 - 2.5d), clamped to 0..1: d = 0.2 gives 0, and d = 1 gives 1.
        // Each call lowers alpha by 0.3 but not below the target. The object deactivates when a
        // step reaches zero.
        float a = 1.5f - H_math.FindDistance3D(coordCheck, transform.position) * 2.5f;
        a = Mathf.Clamp01(1 - a);
        
        float mulColor = SpriteRenderer.color.a;
        if(mulColor > a)
        {
            mulColor -= 0.3f;
            if(mulColor <= 0) { mulColor = 0; gameObject.SetActive(false); }
            if (mulColor <= a) { mulColor = a; };

            SpriteRenderer.color = new UnityEngine.Color(0.882f, 0.862f, 0.862f, mulColor);
        }
    }

    IEnumerator AutoSetAlpha()
    {
        while (gameObject.activeSelf)
        {
            SetAlphaByShip(transform.position);
            yield return null;
        }
    }

    public void SetAlphaByShip(Vector3 originPosition)
    {
        if (NewGlobalMap.singletone)
        {
            // With d the distance to the ship point, alpha = clamp01(1 - 0.8(0.8 - d)): d = 0
            // gives 0.36, and d = 0.8 gives 1.
            float a = 0.8f - H_math.FindDistance3D(NewGlobalMap.singletone.ShipPoint.position, originPosition);
            a = Mathf.Clamp01(1 - a * 0.8f);

            float mulColor = SpriteRenderer.color.a;
            if (mulColor > a)
            {
                SpriteRenderer.color = new UnityEngine.Color(0.882f, 0.862f, 0.862f, a);
            }
            if (a == 0) { gameObject.SetActive(false); }
        }
    }
}
