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
}
