/*
 * Cross-fades a full mesh and a camera-facing billboard by camera distance. A single value, mid,
 * drives both fades: the mesh's alpha cutoff rises from 0.5 to 1 as the billboard's falls from 1
 * to 0.5. Each object is switched off once its cutoff reaches 1. Start runs CallUpdate once, and
 * after that only outside calls refresh it.
 */
using UnityEngine;

public class MyLOD : MonoBehaviour
{
    public float LOD_jump;
    public GameObject NotLOLDED;
    public Renderer BBoard;
    public MeshRenderer GetFadeInMtrl;
    private Material FadeIn;
    private Material FadeOut;

    private MaterialPropertyBlock fadeInProps;
    private MaterialPropertyBlock fadeOutProps;

    private float cutoff;
    public float oldCutoffMesh = 0.5f;
    public float oldCutoffBillboard = 0.5f;

    void Start()
    {
        fadeInProps = new MaterialPropertyBlock();
        fadeOutProps = new MaterialPropertyBlock();
        CallUpdate();
    }

    public void CallUpdate()
    {
        // This is the squared distance, so LOD_jump and the 1.8 scale work in squared units.
        float distance = (this.BBoard.transform.position - H_camera.CurCamera.transform.position).sqrMagnitude;

        // Worked example: when distance equals LOD_jump, mid is 0, so the mesh cutoff is 0.5
        // (fully shown) and the billboard cutoff is 1 (hidden). When mid is 1, at about 0.556
        // squared units beyond LOD_jump, the two are swapped.
        float mid = distance - LOD_jump;
        mid *= 1.8f;
        cutoff = 0.5f + mid * 0.5f;
        // The cached last value skips the property-block upload and the SetActive checks when
        // nothing changed. The block sets _ICutoff on this renderer alone, leaving the shared
        // material untouched.
        if (cutoff != oldCutoffMesh)
        {
            oldCutoffMesh = cutoff;
            // Closer than LOD_jump the cutoff falls below 0.5. The shader is then left at its last
            // value, but the mesh stays active.
            if (GetFadeInMtrl && cutoff >= 0.5f && cutoff <= 1)
            {
                fadeInProps.SetFloat("_ICutoff", cutoff);
                GetFadeInMtrl.SetPropertyBlock(fadeInProps);
            }
            if (cutoff < 1 && !NotLOLDED.activeSelf)
                NotLOLDED.SetActive(true);

            if (cutoff >= 1 && NotLOLDED.activeSelf)
                NotLOLDED.SetActive(false);
        }



        // Clamping at 0.5 keeps the billboard fully shown at any distance beyond mid = 1.
        cutoff = 1 - mid * 0.5f;
        if (cutoff < 0.5f)
            cutoff = 0.5f;
        if (cutoff != oldCutoffBillboard)
        {
            oldCutoffBillboard = cutoff;
            if (cutoff >= 0.5f && cutoff <= 1)
            {
                fadeOutProps.SetFloat("_ICutoff", cutoff);
                BBoard.SetPropertyBlock(fadeOutProps);


            }
            if (cutoff < 1 && !BBoard.enabled)
                BBoard.enabled = true;

            if (cutoff >= 1 && BBoard.enabled)
                BBoard.enabled = false;
        }

        // Only yaw is copied from the camera, so the billboard turns to face the camera while
        // staying upright.
        if (BBoard.enabled)
            this.BBoard.transform.rotation = Quaternion.Euler(0, H_camera.CurCamera.transform.rotation.eulerAngles.y, 0);
    }
}
