/*
 * Adds a second cannon battery to a ship that fires itself during a fight. Update hides everything
 * for a defeated ship; otherwise it runs UpdateTelegraph, then UpdateShots. UpdateTelegraph
 * handles the aiming cone and reload, and arms a volley once a target has stayed in the cone for
 * over 2 seconds. UpdateShots then releases that volley one cannonball every 0.25 s. The two share
 * the shoots count and the target chosen for the volley.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AditionalCanons : MonoBehaviour
{
    [SerializeField]
    private Transform MyShootPoints;

    [SerializeField]
    private Telegraph MyTeleg;

    [SerializeField]
    private Ship MyShip;

    private float Reload;
    private float PrecisProc;
    private int shoots;
    private float SeconsShoot;
    private Ship TargetLinkSeconShoot;
    [SerializeField]
    private bool FrontCanons = true;
    public static bool isDisabledAdditionalCannons = false;
    public bool isFrontCannons
    {
        get { return FrontCanons; }
    }

    void Start()
    {
        // The shoot-point children are used only for their positions, so the container stays
        // inactive.
        MyShootPoints.gameObject.SetActive(false);
        MyTeleg.SetVisible(false);
        MyTeleg.SetParams_Cone(7.5f, 7f);
    }

    void Update()
    {
        // Zeroing Reload means the battery is ready at once if the ship is ever active again.
        if (MyShip.DEFEATED)
        {
            MyTeleg.SetVisible(false);
            Reload = 0;
            return;
        }

        UpdateTelegraph();
        UpdateShots();
    }

    private void UpdateTelegraph()
    {
        // Leaving the fight clears the reload, so every fight starts with the battery ready.
        if (!NEW_UI_aditional.singletne.UI_fight.activeSelf || isDisabledAdditionalCannons) //если сражения нет
        {
            MyTeleg.SetVisible(false);
            Reload = 0;
            return;
        }

        // The cone is shown only while the battery is loaded, and only for the player's ship or
        // the player's nearest enemy.
        MyTeleg.SetVisible((Reload <= 0) && (MyShip.is_Me || T_Core.MyShip.NearestEnemyShip == MyShip));

        if (Reload > 0)
        {
            Reload -= Time.deltaTime;
        }

        // PrecisProc counts how long, in seconds, a target whose FracIndex differs from this
        // ship's by 50 or more has stayed in the cone. Any frame without such a target resets it
        // to 0.
        if (Reload <= 0 && (MyTeleg.MyTargets[0] != null || MyTeleg.MyTargets[1] != null))
        {
            if (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) >= 50
                || (MyTeleg.MyTargets[1] != null && Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[1].FracIndex) >= 50)
                )
                PrecisProc += Time.deltaTime;
            else
                PrecisProc = 0;
        }
        else
            PrecisProc = 0;


        // After more than 2 s of steady aim, a volley is armed and the cone is hidden.
        if (PrecisProc > 2)
        {
            if (MyTeleg.MyTargets[0] != null || MyTeleg.MyTargets[1] != null)
            {
                if (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) >= 50
                    || (MyTeleg.MyTargets[1] != null && Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[1].FracIndex) >= 50)
                    )
                {
                    TargetLinkSeconShoot = MyTeleg.MyTargets[0];
                    // The first target is kept unless its FracIndex is within 50 of this ship's
                    // and a second target exists.
                    if (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) < 50 && MyTeleg.MyTargets[1] != null)
                        TargetLinkSeconShoot = MyTeleg.MyTargets[1];

                    // A 10 s reload, with 4 shots for the player's ship and 3 for others.
                    // SeconsShoot = 0 makes the first shot go out on the next UpdateShots call.
                    Reload = 10;
                    if (MyShip.is_Me)
                        shoots = 4;
                    else
                        shoots = 3;
                    SeconsShoot = 0;
                    PrecisProc = 0;
                    MyTeleg.SetVisible(false);
                }
            }
        }
    }

    private void UpdateShots()
    {
        if (shoots <= 0)
            return;

        if (TargetLinkSeconShoot == null)
        {
            shoots = 0;
            return;
        }

        SeconsShoot -= Time.deltaTime;
        if (SeconsShoot > 0)
            return;

        // A random child's position is used as the muzzle point for this shot.
        Vector3 pos = MyShootPoints.transform.GetChild(UnityEngine.Random.Range(0, MyShootPoints.childCount - 1)).position;
        H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], pos, 1f, 1.5f, 15f);

        // Front guns point the muzzle flash 180° from the ship's heading; rear guns point it along
        // the heading.
        if (FrontCanons)
            Instantiate(MyShip.Shoot, pos, Quaternion.Euler(0, MyShip.Ship_RotationCurr360 + 180, 0));
        else
            Instantiate(MyShip.Shoot, pos, Quaternion.Euler(0, MyShip.Ship_RotationCurr360 + 0, 0));

        H_light.PutLight(pos, 0.5f, Random.Range(9, 14), H_light.colorCanonFire);
        GameObject canonball_gm = Instantiate(T_Core.MySelf.AllSnarTypeList[1], pos, H_math.ZeroAngle);
        CanonBall cb = canonball_gm.GetComponent<CanonBall>();
        cb.Owner = MyShip;
        // Volley shots are loaded as free knippel ammo.
        cb.CanonTovar = TowarListLoad.FreeAmmoKnippel;
        // The last shot in a volley always misses. It lands three quarters of the way from muzzle
        // to target, jittered by ±0.7 on x and z, and set at water height -0.07.
        if (shoots == 1)
        {
            // Example: muzzle at x=0 and target at x=4 give a landing x of 3 before jitter.
            Vector3 vec = TargetLinkSeconShoot.transform.position;
            vec = (vec * 3 + pos) / 4f;
            vec.x += UnityEngine.Random.Range(-0.7f, 0.7f);
            vec.y = -0.07f;
            vec.z += UnityEngine.Random.Range(-0.7f, 0.7f);

            cb.FlyToMiss = vec;
            cb.FlyTo = TargetLinkSeconShoot.transform;
            cb.ToWater = true;
        }
        else
        {
            Transform target = TargetLinkSeconShoot.MyShootTargets;

            // In boarding mode the ball aims at the target's crew spawn points instead of its hit
            // points.
            if (TargetLinkSeconShoot.UnderAbordage != null && Explore.AbordageMode)
            {
                target = TargetLinkSeconShoot.CrewSpounPoints;
            }
            cb.FlyTo = target.transform.GetChild(UnityEngine.Random.Range(0, target.childCount)).transform;

            //палю из пушки в шип вблизи на абордаже
            if (TargetLinkSeconShoot.UnderAbordage != null && Explore.AbordageMode)
            {
                // The spawned LandShoot starts with shoot = true and timer = 1.2, so it skips its
                // own firing step and explodes 0.3 s later at the hit point. The ball's own hit
                // effects are cleared so they don't double up.
                GameObject hitFX = Instantiate(Explore.Singletone.HitFromShipTelegraph, cb.FlyTo.position + Vector3.up * 0.005f, H_math.ZeroAngle);
                hitFX.GetComponent<LandShoot>().shoot = true;
                hitFX.GetComponent<LandShoot>().timer = 1.2f;
                cb.HitFX_layer1 = null;
                cb.HitFX_layer2 = null;
                cb.HitFX_layer3 = null;
            }
            cb.FlyToMiss = cb.FlyTo.position;
            cb.target = TargetLinkSeconShoot.gameObject;
            cb.targetAsShip = TargetLinkSeconShoot;
            cb.ToWater = false;
        }
        if (MyShip.is_Me)
            H_camera.ShakeRegular(2);

        // The next shot follows 0.25 s later, so a 4-shot volley lasts about 0.75 s.
        SeconsShoot = 0.25f;

        shoots--;
        // Dropping the target after the last shot leaves UpdateShots idle until the next volley is
        // armed.
        if (shoots == 0)
        {
            TargetLinkSeconShoot = null;
        }
    }
}
