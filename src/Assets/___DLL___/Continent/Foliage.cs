/*
 * Sways a foliage mesh each physics step, only while it is visible. Three inputs are summed into X
 * and Z tilt angles around the object's original yaw. A wind term follows a cosine of a looping
 * phase. A spring term, tensionDst, is pushed back whenever it leaves ±2. A push term,
 * tensionAdded, comes from any Explore.FoliageReactOnIt transform that comes close; it leans the
 * plant away from that source and then decays. The final tilts are mapped into ±45° quaternion
 * lerps.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Foliage : MonoBehaviour
{
    private static Quaternion precalcVecMin = Quaternion.Euler(-45, 0, 0);
    private static Quaternion precalcVecMax = Quaternion.Euler(45, 0, 0);
    private Quaternion precalcVecY;

    private Renderer myself;

    public float WindPower0to1 = 0.2f;
    private float ttd_mul = 300;
    private float timerRot = 0;
    private float tensionAmplitudeTimer = 0;
    private float tensionDst = 0;
    private float dst_def = 0.05f;
    private float lim_min = -2f;
    private float lim_max = 2f;
    private float rozgon = 0;
    private float delta_div = 3;

    [SerializeField]
    private Vector3 startRot;

    [SerializeField]
    private Vector3 resultRot;

    private Vector3 vec_slope = new Vector3(1, 0, 0);
    private float max_magnitude = 0.0012f;
    private float max_tension_adeed = 40000;
    private float SoundCulldown = 0;

    private float tensionAdded = 0;
    private float tensionAddedMax = 0;
    private float tensionAddedTimer = 0;
    bool use_tension_added = false;
    bool use_tension_last = false;

    private void Awake()
    {
        myself = GetComponent<Renderer>();

        // A random starting phase keeps neighbouring plants from swaying in step.
        timerRot = Random.Range(0, H_math.PI2);

        startRot = this.transform.rotation.eulerAngles;
        // Only the original yaw is kept as a quaternion. The original X and Z enter later as
        // degree offsets.
        precalcVecY = Quaternion.Euler(0, startRot.y, 0);
    }
    private void FixedUpdate()
    {
        if (myself.isVisible)
        {
            if (SoundCulldown > 0)
            {
                SoundCulldown -= Time.fixedDeltaTime;
                if (SoundCulldown <= 0)
                    SoundCulldown = 0;
            }

            use_tension_last = use_tension_added;
            use_tension_added = false;
            for (int ii = 0; ii < Explore.Singletone.FoliageReactOnIt.Length; ii++)
            {
                Vector3 fromCenter = Explore.Singletone.FoliageReactOnIt[ii].position - transform.position;
                float magnitude = fromCenter.sqrMagnitude;
                if (magnitude < max_magnitude)
                {
                    // Only the first reactor, index 0, plays the rustle sound, with a 1.8 s
                    // cooldown.
                    if (ii == 0 && SoundCulldown == 0) //only main ship
                    {
                        H_Sound_Music.PlayClipAt(Explore.Singletone.Leaves[Random.Range(0, Explore.Singletone.Leaves.Length)], transform.position, 0.65f, 0.3f, 2);
                        SoundCulldown = 1.8f;
                    }

                    // The push is stronger the closer the source: at squared distance 0 it is
                    // 0.0012 × 40000 = 48, and at 0.0006 it is 24.
                    tensionAdded = (max_magnitude - magnitude) * max_tension_adeed;

                    // The lean direction is captured, flattened onto the ground plane, only on the
                    // first step of contact. This keeps it steady while the source moves through.
                    if (use_tension_last == false)
                    {
                        fromCenter.y = 0;
                        vec_slope = fromCenter.normalized;
                    }
                    rozgon = 0;

                    use_tension_added = true;
                }
                else if (tensionAdded > 1)
                {
                    // Out of range, the push loses a fifth each step until it is 1 or less, then
                    // snaps to 0.
                    tensionAdded -= tensionAdded / 5;
                    use_tension_added = true;
                }
                else
                {
                    tensionAdded = 0;
                }
            }

            // The spring brakes harder (80/s²) while still moving outward past a limit than once
            // it is already returning (40/s²).
            if (tensionDst > lim_max)
            {
                if (rozgon < 0)
                    rozgon -= 40 * Time.fixedDeltaTime;
                else
                    rozgon -= 80 * Time.fixedDeltaTime;
            }

            if (tensionDst < lim_min)
            {
                if (rozgon > 0)
                    rozgon += 40 * Time.fixedDeltaTime;
                else
                    rozgon += 80 * Time.fixedDeltaTime;
            }
            tensionDst += rozgon * Time.fixedDeltaTime;

            // The phase speed is WindPower0to1 × 5 + 2 per second and wraps at H_math.PI2. The
            // sway amplitude is WindPower0to1 × 6.5, which is 1.3 at the default 0.2.
            timerRot += (WindPower0to1 * 5 + 2) * Time.fixedDeltaTime;
            if (timerRot > H_math.PI2)
                timerRot -= H_math.PI2;

            float ang = H_math.RADcos(timerRot) * WindPower0to1 * 6.5f;

            float rotX = startRot.x + tensionDst * 0.5f;
            float rotY = startRot.y;
            float rotZ = startRot.z + ang + tensionDst;

            if (use_tension_added)
            {
                float rotateYradians = startRot.y;

                // The ground direction (x, z) becomes tilt components (-z, x), then is rotated by
                // the object's yaw. This way the plant leans away from the source whatever way it
                // faces.
                float convert_condition_rot_custom_x = -vec_slope.z;
                float convert_condition_rot_custom_z = vec_slope.x;

                float cosA = H_math.GRADcos(rotateYradians);
                float sinA = H_math.GRADsin(rotateYradians);

                rotX += (convert_condition_rot_custom_x * tensionAdded * cosA - convert_condition_rot_custom_z * tensionAdded * sinA);
                rotZ += (convert_condition_rot_custom_x * tensionAdded * sinA + convert_condition_rot_custom_z * tensionAdded * cosA);
            }

            // Tilts in degrees map to a lerp fraction: -45 gives 0, 0 gives 0.5, and 45 gives 1.
            // Quaternion.Lerp clamps the fraction, so tilts beyond ±45 stop there.
            float newX = (45 + rotX) / 90f;
            float newZ = (45 + rotZ) / 90f;

            Quaternion valSlerpX = Quaternion.Lerp(precalcVecMin, precalcVecMax, newX);
            Quaternion valSlerpZ = Quaternion.Lerp(precalcVecMin, precalcVecMax, newZ);

            // The yaw is applied first, so both tilts are measured in the plant's own heading.
            this.transform.rotation = precalcVecY * valSlerpX * valSlerpZ;
        }
    }
}
