/*
 * Heal spot: while Explore.Singletone.Weapon is false and the hero is within a squared distance of
 * 0.01, the HP slider rises 3 per second. In free exploration the exit-to-ship button is shown
 * there with an unlocked cursor, and leaving or setting Weapon hides it and locks the cursor
 * again. activeBtnExit makes the show and hide happen once per entry and exit.
 */
using UnityEngine;

public class HealHero : MonoBehaviour
{
    bool activeBtnExit;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        float dist = (Explore.Singletone.Personague.position - transform.position).sqrMagnitude;
        if (!Explore.Singletone.Weapon)
        {
            if (dist < 0.01f)
            {
                //Show exit btn
                if (!activeBtnExit && Explore.Singletone.FREE_EXPLORE)
                {
                    activeBtnExit = true;
                    // While the black screen is active the button is withheld, but activeBtnExit
                    // is still set, so it is not shown later in the same stay.
                    if(!H_blackScreen.singletone.gameObject.activeSelf)
                    {
                        Explore.Singletone.ExitToShipFromFreeLanding.SetActive(true);
                        H_input.Show_Cursor();
                        Cursor.lockState = CursorLockMode.None;
                    }    
                }

                // If the cursor was hidden while the button is visible, it is shown and unlocked
                // again.
                if (Explore.Singletone.ExitToShipFromFreeLanding.activeSelf)
                    if (H_input.HideCursor)
                    {
                        H_input.Show_Cursor();
                        Cursor.lockState = CursorLockMode.None;
                    }

                Explore.Singletone.UI_HP.value += 3f * Time.deltaTime;
            }
            else
            {
                //Hide exit btn
                if (activeBtnExit && Explore.Singletone.FREE_EXPLORE)
                {
                    activeBtnExit = false;
                    Explore.Singletone.ExitToShipFromFreeLanding.SetActive(false);
                    H_input.Hide_Cursor();
                    Cursor.lockState = CursorLockMode.Locked;
                }


            }
        }
        else
        {
            //Hide exit btn
            if (activeBtnExit && Explore.Singletone.FREE_EXPLORE)
            {
                activeBtnExit = false;
                Explore.Singletone.ExitToShipFromFreeLanding.SetActive(false);
                H_input.Hide_Cursor();
                Cursor.lockState = CursorLockMode.Locked;
            }
        }
    }
}
