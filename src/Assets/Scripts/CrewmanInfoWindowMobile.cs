/*
 * Info window for a crewman card. It looks up the rank's goods through ConfigTeamMobile and shows
 * the card's figure, the localised goods name (or "...") and the generated description. It then
 * opens itself and pushes itself onto the window stack.
 */
using UnityEngine;
using UnityEngine.UI;

// Окно сведений о матросе: название и параметры его ранга
public class CrewmanInfoWindowMobile : BaseWindow
{
    #region Variables
    [SerializeField]
    private Image bodyImage;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text descriptionText;
    #endregion

    #region Public methods
    public void Show(CrewmanShipMobile crewman)
    {
        ConfigPanel cfg_panel = ConfigPanel.Singleton;
        Tovar tovar = cfg_panel.TowarListLoad.Tovars[SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetCrewmanTovarIndex(crewman)];

        bodyImage.sprite = crewman.BodyImage.sprite;
        nameText.text = H_Localization.GetTextLang(tovar._ID, "...");
        descriptionText.text = cfg_panel.GenerateDescription(tovar, false);

        Open();
        GUIWindowsController.Instance.Push(this, false);
    }
    #endregion
}
