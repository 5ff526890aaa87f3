using UnityEngine;

// On the captain's sabre (Explore.MySwordDamageGroup / WOM_MySwordDamageGroup): Explore switches it on for the hitting
// part of a swing; each enemy in reach in front of the captain takes one blow a swing (Skeleton.DamageItFromPlayer)
public class SwordDamage : MonoBehaviour
{
    const float Reach = 0.09f;
    const float OneBlow = 0.6f;

    void Update()
    {
        Explore explore = Explore.Singletone;
        if (Explore.AllEnemOrAllay == null || Explore.BoardingFinished) return;

        foreach (Skeleton item in Explore.AllEnemOrAllay)
        {
            if (item == null || item.Allay || item.HP <= 0f || !item.gameObject.activeSelf || item.DamageItFromPlayer > 0f) continue;

            Vector3 to = item.transform.position - explore.Personague.position;
            to.y = 0f;
            if (to.magnitude < Reach && Vector3.Dot(to, explore.PersonagueSubRot.forward) > 0f)
            {
                item.DamageItFromPlayer = OneBlow;
                int damage = Random.Range(ConfigPanel.__AbordDamage_min, ConfigPanel.__AbordDamage_max + 1);
                if (item.IsCrabe) damage /= 2;
                item.DamageIt(damage, false, true, explore.Personague);
            }
        }
    }
}
