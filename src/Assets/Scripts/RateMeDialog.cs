using UnityEngine;

// "Rate the game" window: opens once the play time left (TimeToShow, seconds) has run out
public class RateMeDialog : BaseWindow
{
    public float TimeToShow = 30 * 60;

    private void Update()
    {
        if (TimeToShow <= 0f)
        {
            return;
        }

        TimeToShow -= Time.deltaTime;
        if (TimeToShow <= 0f)
        {
            GUIWindowsController.Instance.Push(this);
            Open();
        }
    }
}
