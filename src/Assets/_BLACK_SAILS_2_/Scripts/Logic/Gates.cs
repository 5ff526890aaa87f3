using UnityEngine;

// Ворота (главные ворота форта на высадке, двери на карте): Opened = true - створки (дочерние объекты)
// распахиваются, коллайдеры ворот отключаются и путь свободен
public class Gates : MonoBehaviour
{
    public bool Opened;

    [SerializeField] float OpenAngle = 90f;  // на сколько градусов раскрывается створка
    [SerializeField] float OpenSpeed = 60f;  // градусов в секунду

    float openedAngle;
    bool collidersOff;
    Quaternion[] closedRotation;

    void Awake()
    {
        closedRotation = new Quaternion[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
            closedRotation[i] = transform.GetChild(i).localRotation;
    }

    void Update()
    {
        if (!Opened || openedAngle >= OpenAngle)
            return;

        if (!collidersOff)
        {
            collidersOff = true;
            foreach (Collider col in GetComponentsInChildren<Collider>())
                col.enabled = false;
        }

        H_math.Fade(ref openedAngle, OpenAngle, OpenSpeed);

        // левая створка (x < 0) раскрывается в одну сторону, правая - в другую
        for (int i = 0; i < closedRotation.Length; i++)
        {
            Transform leaf = transform.GetChild(i);
            float side = leaf.localPosition.x < 0f ? -1f : 1f;
            leaf.localRotation = closedRotation[i] * Quaternion.Euler(0f, side * openedAngle, 0f);
        }
    }
}
