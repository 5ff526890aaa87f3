/*
 * Chest on a land mission. While it is unopened and the chest lock is off, its open area is shown
 * only when the captain has no weapon out. When the unarmed captain stands almost exactly on that
 * area, the chest locks the captain for two seconds. It then marks the loot taken, runs the
 * callback given to SetOnChestOpen and, on key-collecting missions, adds a key.
 */
using UnityEngine;

public class ChestOpening : MonoBehaviour
{
    public Transform OpenArea;
    public bool Take1; //opened, can't be opened more
    public bool Take2; //opening done, the loot is taken
    private float ProcIt;

    private System.Action _callback;

    public void SetActive(bool active)
    {
        // Deactivating marks the chest as both opened and looted, so Update skips it; activating
        // clears both flags.
        Take1 = Take2 = !active;
        OpenArea.gameObject.SetActive(active);
    }

    public void SetOnChestOpen(System.Action callback)
    {
        _callback = callback;
    }

    void Update()
    {
        if (!Take1)
        {
            if (!Explore.LockForChest)
            {
                if (!Explore.Singletone.Weapon && !OpenArea.gameObject.activeSelf)
                {
                    OpenArea.gameObject.SetActive(true);
                }
                else if (Explore.Singletone.Weapon && OpenArea.gameObject.activeSelf)
                {
                    OpenArea.gameObject.SetActive(false);
                }
            }

            // A sqrMagnitude below 0.0002 means the captain is less than about 0.014 units from
            // the area.
            if (!Explore.Singletone.Weapon && OpenArea.gameObject.activeSelf &&
                (Explore.Singletone.Personague.position - OpenArea.position).sqrMagnitude < 0.0002f)
            {
                OpenArea.gameObject.SetActive(false);
                Take1 = true;
                Explore.LockForChest = true; //captain plays "Chest", can't move or be hurt
                ProcIt = 1f;
            }
        }

        // ProcIt doubles as the timer: 0 means idle, and from 1 it counts up to 3, which takes two
        // seconds.
        if (ProcIt >= 1f)
        {
            ProcIt += Time.deltaTime;
            if (ProcIt >= 3f)
            {
                ProcIt = 0f;
                Explore.LockForChest = false;
                Take2 = true;

                if (_callback != null)
                {
                    _callback();
                }

                //on a "collect three keys" landing every chest holds a key
                if (Explore.Singletone.LandQwestWin.activeSelf && (Explore.Level_Type == 1 || Explore.Level_Type == 6))
                {
                    Explore.LandQwestKeys++;
                    H_Notify.AddNotify(Explore.Singletone.KeyIcon, 5f, false, "+1 ");
                }
            }
        }
    }
}
