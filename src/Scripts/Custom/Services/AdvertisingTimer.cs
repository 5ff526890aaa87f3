/*
 * Shows an ad countdown label and a watch-ad icon. Setting TimeText also shows the label's
 * background, but only while the text is non-empty, and Awake clears the text so the background
 * starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertisingTimer : MonoBehaviour
{
    [SerializeField]
    Image timeBgImage;
    [SerializeField]
    Text timeText;
    [SerializeField]
    Image watchAdImage;

    public string TimeText
    {
        get
        {
            return timeText.text;
        }

        set
        {
            timeText.text = value;
            timeBgImage.gameObject.SetActive(!string.IsNullOrEmpty(timeText.text));
        }
    }
    public bool WatchAdVisibility
    {
        get
        {
            return watchAdImage.gameObject.activeSelf;
        }

        set
        {
            watchAdImage.gameObject.SetActive(value);
        }
    }

    void Awake()
    {
        TimeText = string.Empty;
    }
}
