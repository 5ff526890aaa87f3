using UnityEngine;

// Ссылки на части интерфейса, которые включает ядро игры
public class H_InterfacePresetup : MonoBehaviour
{
    public static H_InterfacePresetup singletone;

    public GameObject Loader;        // значок сохранения
    public GameObject StarterUserUI; // интерфейс игры после "Играть"

    void Awake()
    {
        singletone = this;
    }
}
