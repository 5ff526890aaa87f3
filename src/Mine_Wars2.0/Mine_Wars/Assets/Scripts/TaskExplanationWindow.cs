/*
 * Shows a localized task explanation box. It converts markup in the localized text, places the box
 * at one of two heights, and re-renders the stored key in the new language whenever the language
 * changes while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskExplanationWindow : MonoBehaviour
{
    /// <summary>
    /// The raw key and height flag are kept so `UpdateTextToNewLanguage` can rebuild the text; a
    /// null key means nothing is shown.
    /// </summary>
    private string currentText;
    private bool currentUpped;

    [SerializeField] private Text explanationText;
    [SerializeField] private GameObject explanationWindow;
    [SerializeField] private RectTransform explanationRT;

    public bool IsActive                                                  => explanationWindow.activeInHierarchy;

    public void SetExplanation(string text, bool upped = false)
    {
        currentText = text;
        currentUpped = upped;
        // In the localized text, '#' becomes a line break and `{...}` becomes a red-coloured span,
        // so "a {b}" renders "a <color=#B21200FF>b</color>".
        string res = H_Localization.GetTextLang(text).Replace('#', '\n');
        res = res.Replace("{", "<color=#B21200FF>");
        res = res.Replace("}", "</color>");

        explanationText.text = res;
        explanationWindow.SetActive(true);

        // `upped` raises the box to y = 115 instead of 45, keeping its x unchanged.
        float y = upped ? 115f : 45f;
        explanationRT.anchoredPosition = new Vector2(explanationRT.anchoredPosition.x, y);
    }

    public void DisableExplanation()
    {
        currentText = null;
        currentUpped = false;
        explanationWindow.SetActive(false);
    }

    private void UpdateTextToNewLanguage()
    {
        if (currentText != null)
        {
            SetExplanation(currentText, currentUpped);
        }
    }

    /// <summary>
    /// The language subscription lives only while the component is enabled. A language change while
    /// it is disabled is not applied until `SetExplanation` runs again.
    /// </summary>
    private void OnEnable()
    {
        H_Localization.LanguageChanged += UpdateTextToNewLanguage;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= UpdateTextToNewLanguage;
    }
}
