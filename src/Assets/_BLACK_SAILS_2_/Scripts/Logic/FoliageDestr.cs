using UnityEngine;

// Bush that blocks the way: cut down with the sabre (Explore draws the sabre near a living one)
public class FoliageDestr : MonoBehaviour
{
    public float HP = 100f;

    bool swingWas;

    void Update()
    {
        if (HP <= 0f) return;

        Explore explore = Explore.Singletone;
        bool swing = explore.MySwordDamageGroup.activeSelf || explore.WOM_MySwordDamageGroup.activeSelf;
        //one hit per swing, within the reach where the sabre is drawn
        if (swing && !swingWas && (transform.position - explore.Personague.position).sqrMagnitude < 0.03f)
        {
            HP -= Random.Range(25f, 45f);
            H_Sound_Music.PlayClipAt(explore.Leaves[Random.Range(0, explore.Leaves.Length)], transform.position, 0.65f, 0.3f, 2);
            if (HP <= 0f) gameObject.SetActive(false);
        }
        swingWas = swing;
    }
}
