using UnityEngine;
using UnityEngine.UI;

// Профиль игрока: поле ввода имени и имя, которое уходит другим игрокам
public class H_profile : MonoBehaviour
{
    public static H_profile singletone;
    public static string SENDPlayerName = string.Empty;

    public InputField PlayerName;

    void Awake()
    {
        singletone = this;
    }

    // кнопка под полем имени: имя капитана (от 3 букв) в профиль, дальше главное меню
    public void ConfirmName()
    {
        string name = PlayerName.text.Trim();
        if (name.Length < 3) return;

        SavesManager.Profile.playerName = name;
        SENDPlayerName = H_Localization.AntiBlackword(name);
        H_Menu.singletone.Profile.SetActive(false);
        H_Menu.singletone.Menu.SetActive(true);
        H_Core.GLOBAL_SAVE(false, true, false, false);
    }
}
