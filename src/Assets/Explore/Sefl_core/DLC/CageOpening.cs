/*
 * Runs a one-time cage rescue. While Explore.Singletone.Weapon is false and the cage is not taken,
 * an open-area marker is shown. Stepping onto it opens the cage, plays the escape animations,
 * calls the registered callback, shifts a faction standing and starts a timed escape driven by
 * ProcIt. SetActive and SetOnCageOpen let other code hide the cage or register that callback.
 */
using UnityEngine;

public class CageOpening : MonoBehaviour
{
    public Transform OpenArea;
    [SerializeField]
    private H_AnimRotation OpenAnim;
    public bool Take1; //Quest complete and can't be found more
    public Animator HumInCage;
    public Animator HumInCageQWEST;
    /// <summary>
    /// 0 until the cage opens, then a clock starting at 1. At 6 the Run trigger fires and it jumps
    /// to 15. From then on the human walks forward, snapped to the terrain after 15.5, and past 40
    /// it is hidden and this script disabled.
    /// </summary>
    private float ProcIt;

    private System.Action _callback;

    // Use this for initialization
    void Start()
    {
    }

    public void SetActive(bool active)
    {
        // A deactivated cage counts as already taken, so Update will not re-show its marker.
        Take1 = !active;
        OpenArea.gameObject.SetActive(active);
        HumInCage.gameObject.SetActive(active);
    }

    public void SetOnCageOpen(System.Action callback)
    {
        _callback = callback;
    }

    // Update is called once per frame
    void Update()
    {
        // The marker is toggled only while LockForChest is false.
        if (!Explore.LockForChest)
        {
            if (!Explore.Singletone.Weapon && !Take1 && !OpenArea.gameObject.activeSelf)
            {
                OpenArea.gameObject.SetActive(true);
            }
            else if (Explore.Singletone.Weapon && !Take1 && OpenArea.gameObject.activeSelf)
            {
                OpenArea.gameObject.SetActive(false);
            }
        }

        if (!Explore.Singletone.Weapon)
        {
            if (OpenArea.gameObject.activeSelf)
            {
                // The squared distance must be under 0.0002, about 0.014 units, before the cage
                // opens.
                if ((Explore.Singletone.Personague.position - OpenArea.position).sqrMagnitude < 0.0002f)
                {
                    OpenArea.gameObject.SetActive(false);
                    HumInCage.SetTrigger("Escape");
                    if (HumInCageQWEST != null) HumInCageQWEST.SetTrigger("Escape");
                    ProcIt = 1f;
                    OpenAnim.enabled = true;
                    Take1 = true;

                    if (_callback != null)
                    {
                        _callback();
                    }

                    // The integer Random.Range excludes its max, so values are 1 to 8. Because 1
                    // is remapped to 4, the result is 2 to 8, with 4 twice as likely.
                    int TempIndex = Random.Range(1, 9);
                    if (TempIndex == 1) TempIndex = 4; //Skip pirates
                    SavesManager.Fractions.ChangeFrac2Player(TempIndex, 15);

                    H_Sound_Music.PlayClipAt(T_Core.MySelf.DLC_cageOpen, transform.position, 1f, 0.05f, 0.2f);
                }
            }
        }

        if (ProcIt >= 1f)
        {
            ProcIt += Time.deltaTime;

            if (ProcIt >= 6f && ProcIt < 15f)
            {
                // Jumping to 15 stops Run from being triggered again.
                HumInCage.SetTrigger("Run"); ProcIt = 15f;
            }
            if (ProcIt >= 15f)
            {
                HumInCage.transform.position += HumInCage.transform.forward * 0.09f * Time.deltaTime;
            }
            
            if (ProcIt >= 15.5f)
            {
                Vector3 tempPos = HumInCage.transform.position;
                HumInCage.transform.position = Explore.Singletone.SetZcoordTerra(tempPos, Explore.Singletone.ConnectedToTerrian, 0.001f, false);
            }

            if (ProcIt > 40f) { enabled = false; HumInCage.gameObject.SetActive(false); }
        }
    }
}
