/*
 * Sets the x and y scale to ScaleTo once on Awake, then removes itself.
 */
using UnityEngine;

public class PC_scale : MonoBehaviour
{
    public float ScaleTo;

    void Awake()
    {
        transform.localScale = new Vector3(ScaleTo, ScaleTo, 1);

        Destroy(this);
    }
}
