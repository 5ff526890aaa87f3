/*
 * Fills a help page from HelpContentData. The title and each paragraph key are localised, falling
 * back to the key itself, and the paragraphs are joined with line breaks into one text.
 */
using UnityEngine;
using UnityEngine.UI;

// Help page shown inside the message window (H_Message.ShowHelpMessage)
public class HelpContentMobile : MonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text contentText;

    public void SetData(HelpContentData data)
    {
        titleText.text = H_Localization.GetTextLang(data.Title, data.Title);
        string[] texts = new string[data.Texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = H_Localization.GetTextLang(data.Texts[i], data.Texts[i]);
        }

        contentText.text = string.Join("\n", texts);
    }
}
