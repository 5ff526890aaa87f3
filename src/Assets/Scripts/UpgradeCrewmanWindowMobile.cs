/*
 * Offers to promote one crewman to the next rank. Show stores the current and upgraded crewman and
 * the close callback, fills both images and the XP cost, then opens the window and pushes it onto
 * GUIWindowsController. UpgradeButtonClick swaps one hold good of the current rank for the
 * upgraded one, spends the XP and closes. Close then reports, once, whether the upgrade happened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Окно повышения матроса в следующий ранг за очки опыта
public class UpgradeCrewmanWindowMobile : BaseWindow
{
    #region Variables
    [SerializeField]
    private Image crewmanImage;
    [SerializeField]
    private Image upgradedCrewmanImage;
    [SerializeField]
    private Text xpPointsText;

    private CrewmanShipMobile crewman;
    private CrewmanShipMobile upgradedCrewman;
    private Action<bool> onClosed;
    private bool wasUpgrade;
    #endregion

    #region Public methods
    public void Show(CrewmanShipMobile crewman, CrewmanShipMobile upgradedCrewman, Action<bool> onClosed)
    {
        this.crewman = crewman;
        this.upgradedCrewman = upgradedCrewman;
        this.onClosed = onClosed;
        // Reset here, so closing without clicking reports false.
        wasUpgrade = false;

        crewmanImage.sprite = crewman.BodyImage.sprite;
        upgradedCrewmanImage.sprite = upgradedCrewman.BodyImage.sprite;
        xpPointsText.text = crewman.XpPointsForUpgrade.ToString();

        Open();
        GUIWindowsController.Instance.Push(this, false);
    }

    public void UpgradeButtonClick()
    {
        ConfigTeamMobile cfg_tm = SingletonMonoBehaviour<ConfigTeamMobile>.Instance;
        SaveDataProfile save_data = cfg_tm.Profile;

        // The XP cost spent is the current crewman's XpPointsForUpgrade, the same number Show
        // displays.
        save_data.DecTowarUNIVERSAL(cfg_tm.GetCrewmanTovarIndex(crewman), 1);
        save_data.AddTovarUNIVERSAL(cfg_tm.GetCrewmanTovarIndex(upgradedCrewman), 1, 0, false, false);
        save_data.ChangeXpPoints(-crewman.XpPointsForUpgrade);
        wasUpgrade = true;

        Close();
    }

    public override void Close()
    {
        base.Close();

        if (onClosed != null)
        {
            // The callback is cleared before it is invoked, so a repeated or nested Close does not
            // fire it again.
            Action<bool> callback = onClosed;
            onClosed = null;
            callback(wasUpgrade);
        }
    }
    #endregion
}
