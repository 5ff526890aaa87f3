using UnityEngine;

// Size of the message window (mobile): the window grows up to the chosen one of its max sizes
public class MobileLayoutGroupSizeFitter : MonoBehaviour
{
    [SerializeField]
    private RectTransform target;

    [SerializeField]
    private Vector2[] maxSizes;

    private int currentMaxSize;

    public int CurrentMaxSize
    {
        get => currentMaxSize;
        set
        {
            currentMaxSize = value;
            target.sizeDelta = maxSizes[value];
        }
    }
}
