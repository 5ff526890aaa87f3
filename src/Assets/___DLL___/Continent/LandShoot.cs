/*
 * Acts as a timed shell impact at its own position. Unless shoot is preset, at 1.1 s it fires a
 * cannonball from a random shoot point of the player's ship, or of the fort when FromFort is set.
 * At 1.5 s it explodes. A high hit outside free exploration damages the land fort; otherwise it
 * splashes and makes nearby foliage react. It then destroys itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class LandShoot : MonoBehaviour
{
    public float timer = 0f;
    public bool FromFort = false;
    public bool shoot;

    private void Start()
    {
    }

    private void Update()
    {
        // timer may start above 0 when the spawner presets it, which shortens both stages.
        timer += Time.deltaTime;
        if (!shoot && timer > 1.1f)
        {
            shoot = true;
            // This ball is only visual: it flies toward this object and drops into water with no
            // sound or effects of its own. The real impact is handled below.
            Vector3 pos = T_Core.MyShip.MyShootPoints.GetChild(Random.Range(0, T_Core.MyShip.MyShootPointCount)).transform.position;
            if (FromFort)
                pos = Explore.FortShootFrom.transform.GetChild(Random.Range(0, Explore.FortShootFrom.transform.childCount)).transform.position;

            H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], pos, 1f, 3f, 15f);

            if (FromFort)
                Instantiate(T_Core.MyShip.Shoot, pos, Quaternion.Euler(0, -180, 0));
            else
                Instantiate(T_Core.MyShip.Shoot, pos, Quaternion.Euler(0, -359, 0));
            
            H_light.PutLight(pos, 1.5f, Random.Range(9, 14), H_light.colorCanonFire);

            GameObject canonball_gm = Instantiate(T_Core.MySelf.AllSnarTypeList[0], pos, H_math.ZeroAngle);
            CanonBall cb = canonball_gm.GetComponent<CanonBall>();
            Vector3 more_far_vec = transform.position;
            cb.FlyToMiss = more_far_vec;
            cb.FlyTo = Explore.Singletone.Personague;
            cb.ToWater = true;
            cb.ToWaterNoSoundOrFx = true;
        }

        if (timer > 1.5f)
        {
            if (transform.position.y > 0.55188f && !Explore.Singletone.FREE_EXPLORE)
            {
                Instantiate(Explore.Singletone.ExplosionPrefabHuge, transform.position, H_math.ZeroAngle);
                H_light.PutLight(transform.position + Vector3.up * 0.002f, 0.595f, 5, H_light.colorGunFire);
                // The integer Random.Range excludes its upper bound, so the fort loses 2 or 3 HP.
                Explore.LandFortHP -= Random.Range(2, 4);
                Destroy(this.gameObject);
                H_camera.ShakeOnce(3f);
            }
            else
            {
                Instantiate(Explore.Singletone.HitFromShip, transform.position, Quaternion.Euler(270, 0, 0));
                H_light.PutLight(transform.position + Vector3.up * 0.002f, 0.595f, 5, H_light.colorGunFire);

                Explore.Singletone.SplashDamage(transform.position, 0.13f, 60, false);

                // Moving the second foliage reactor to the impact point makes nearby plants bend
                // away from the blast.
                Explore.Singletone.FoliageReactOnIt[1].transform.position = transform.position;
                Destroy(this.gameObject);

                H_camera.ShakeOnce(4f);
            }
            // Destroy only takes effect at the end of the frame, so transform.position is still
            // valid here.
            H_Sound_Music.PlayClipAt(Explore.Singletone.Explosions[Random.Range(0, Explore.Singletone.Explosions.Length)], transform.position, 1f, 1.5f, 10f);
        }
    }
}
