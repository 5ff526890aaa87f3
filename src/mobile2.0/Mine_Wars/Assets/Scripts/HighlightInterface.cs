/*
 * Draws a tutorial highlight frame that follows a target transform in `LateUpdate`. The frame
 * shrinks by 25 units per frame down to a floor of 100 × `scale_param`. When `Set` starts the
 * frame at 750 with `need_resize_effect`, this gives a closing-in effect. `ButtonHighlight`
 * returns the mobile highlight object.
 */
using UnityEngine;
using UnityEngine.UI;


public class HighlightInterface : MonoBehaviour
{
    [SerializeField] private GameObject pcTutorialButtonHighlight;
    [SerializeField] private GameObject mobileTutorialButtonHighlight;

    private Transform new_position;

    private float scale_param = 1f;

    private void OnEnable()
    {
        
    }
            
    private void LateUpdate()
    {
        // The frame re-snaps to the target each frame, so it stays on a target that moves or
        // scrolls.
        if (ButtonHighlight.activeSelf && new_position != null)
        {
            ButtonHighlight.transform.position = new_position.position;            
        }

        RectTransform rt = ButtonHighlight.GetComponent<RectTransform>();
        // The shrink runs every frame. From 750 at scale 1, the frame reaches 100 after 26 frames
        // (750 − 26·25); the next step gives 75, which is clamped back to 100, so it rests at 100.
        rt.sizeDelta = rt.sizeDelta - new Vector2(25f, 25f);
        if (rt.sizeDelta.x < 100f * scale_param)
        {
            rt.sizeDelta = new Vector2(100f * scale_param, 100f * scale_param);
        }
    }

    public GameObject ButtonHighlight
    {
        get
        {            
            return mobileTutorialButtonHighlight;            
        }
    }

    public void Set(bool active, Transform position = null, bool need_resize_effect = false, float scale_param_ = 1f)
    {
        gameObject.SetActive(active);
        ButtonHighlight.SetActive(active);
        // The scale is stored even when hiding, and is used the next time `LateUpdate` runs.
        scale_param = scale_param_;

        // When deactivating, the old target is kept.
        if (!active)
            return;

        new_position = position;

        if (new_position != null)
        {
            ButtonHighlight.transform.position = new_position.position;
        }

        if (need_resize_effect)
        {
            ButtonHighlight.GetComponent<RectTransform>().sizeDelta = new Vector2(750f, 750f);
        }
    }
}
