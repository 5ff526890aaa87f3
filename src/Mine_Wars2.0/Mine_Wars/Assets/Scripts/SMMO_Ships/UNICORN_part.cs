/*
 * Animates a segmented creature made of sibling parts that each spin about their local Z axis at
 * 140 degrees per second. `Awake` tilts each part randomly and sets the shared parent's height. In
 * `Start`, the head caches the first four children of its parent. On each full turn, the head
 * picks the nearest enemy ship and makes segments 0–2 take the heading, tilt and position of the
 * next segment. It then turns and steps itself and `HeadTech` toward that ship, or sinks them when
 * the ship is defeated. Non-head "Hwist" parts only swap meshes by half-turn phase.
 */
using UnityEngine;
using System;

public class UNICORN_part : MonoBehaviour
{
    public int Phase = 0;
    public float RotX;
    public float Rot = 180f;
    public float RotOnEnemRAD;
    public float RotOnEnemGRAD;
    public bool its_Head;
    public bool its_Hwist;


    private UNICORN_part part_0;
    private UNICORN_part part_1;
    private UNICORN_part part_2;
    private UNICORN_part part_3;

    public AudioSource Death;

    public Ship MyShip;

    public Mesh HEAD;
    public Mesh HEADHALF;
    public Mesh BACK;
    public Mesh CASE;
    public Mesh HALFBACK;

    public Transform HeadTech;

    void Awake()
    {
        Phase = 0;
        RotX = UnityEngine.Random.Range(-20f, 20f);
        // Every part runs this on the shared parent, writing the same height of -0.38 each time.
        var pos = transform.parent.position;
        pos.y = -0.38f;
        transform.parent.position = pos;
    }

    void Start()
    {
        if (its_Head)
        {
            // Only the head fills these references, so only the head may run the segment-shifting
            // code that dereferences them.
            part_0 = transform.parent.GetChild(0).GetComponent<UNICORN_part>();
            part_1 = transform.parent.GetChild(1).GetComponent<UNICORN_part>();
            part_2 = transform.parent.GetChild(2).GetComponent<UNICORN_part>();
            part_3 = transform.parent.GetChild(3).GetComponent<UNICORN_part>();
        }

        if (its_Head)
        {
            MyShip.FracIndex = 500;
        }
    }

    void Update()
    {
        float speed = 140 * Time.deltaTime;
        Rot += speed;

        // The phase is 1 while `Rot` is under 180 and 2 while it is under 360. The frame that
        // wraps `Rot` back by 360 leaves it at 0. Since `Rot` starts at 180 and `Phase` at 0, the
        // first frame already enters phase 2, and the head steps at once. After that it steps once
        // per full turn, about every 360/140 ≈ 2.57 seconds.
        int rot_indx = 0;
        if (Rot < 180) rot_indx = 1;
        else if (Rot < 360f) rot_indx = 2;
        else if (Rot >= 360) Rot -= 360;

        transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);

        if (its_Head)
        {
            // Mesh swaps and the step run only on the frame the phase changes, not on every frame
            // of that phase.
            if (Phase != rot_indx)
            {
                Phase = rot_indx;
                if (Phase == 0)
                {
                    GetComponent<MeshFilter>().mesh = HEAD;
                }
                else if (Phase == 1)
                {
                    GetComponent<MeshFilter>().mesh = HEADHALF;
                }
                else if (Phase == 2)
                {
                    MyShip.FindNearesShip(false, 1500f, false, false);

                    if (MyShip.NearestEnemyShip)
                    {

                        // Each of `part_0`..`part_2` copies the heading and tilt of the next
                        // segment, and its rotation is reapplied at once with its own current
                        // spin. The chain therefore trails toward `part_3`.
                        part_0.RotOnEnemGRAD = part_1.RotOnEnemGRAD;
                        part_0.RotOnEnemRAD = part_1.RotOnEnemRAD;
                        part_0.RotX = part_1.RotX;
                        part_0.transform.localRotation = Quaternion.Euler(part_0.RotX, part_0.RotOnEnemGRAD, -part_0.Rot);

                        part_1.RotOnEnemGRAD = part_2.RotOnEnemGRAD;
                        part_1.RotOnEnemRAD = part_2.RotOnEnemRAD;
                        part_1.RotX = part_2.RotX;
                        part_1.transform.localRotation = Quaternion.Euler(part_1.RotX, part_1.RotOnEnemGRAD, -part_1.Rot);

                        part_2.RotOnEnemGRAD = part_3.RotOnEnemGRAD;
                        part_2.RotOnEnemRAD = part_3.RotOnEnemRAD;
                        part_2.RotX = part_3.RotX;
                        part_2.transform.localRotation = Quaternion.Euler(part_2.RotX, part_2.RotOnEnemGRAD, -part_2.Rot);


                        // Positions are copied in this order so each segment takes the next one's
                        // position before that one is overwritten.
                        part_0.transform.position = part_1.transform.position;
                        part_1.transform.position = part_2.transform.position;
                        part_2.transform.position = part_3.transform.position;

                        RotX = UnityEngine.Random.Range(-20f, 20f);
                        // This offset is added to the bearing toward the enemy and varies by up to
                        // ±0.4 each step, so the path wanders.
                        float addrandom = H_math.PI05 + UnityEngine.Random.Range(-(0.4f), 0.4f);

                        if (MyShip.DEFEATED == true)
                        {
                            // `Death` plays only while the head is still above -0.4, so it sounds
                            // on the first sinking step after spawning at about -0.38.
                            if (transform.position.y > -0.4f)
                            {
                                Death.Play();
                            }

                            // While defeated, the head and `HeadTech` move 2.5 units along the
                            // current heading and 0.36 down on each step. Below -2.1 they also
                            // drop a further 5.36 on each step.
                            transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);

                            if (transform.position.y < -2.1f)
                            {
                                transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                                HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                            }

                            // Once the head sinks below -20.1, the segments and `HeadTech` are
                            // destroyed.
                            if (transform.position.y < -20.1f)
                            {
                                Destroy(part_0.gameObject);
                                Destroy(part_1.gameObject);
                                Destroy(part_2.gameObject);
                                Destroy(part_3.gameObject);
                                Destroy(HeadTech.gameObject);
                            }

                            float dstRot = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z, MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + addrandom;
                            // Three interpolation steps of 20, 15 and 10 degrees toward the
                            // bearing are summed into one turn. Here the whole turn is applied
                            // after the move.
                            float drot_0 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, dstRot, 20f * Mathf.Deg2Rad);
                            float drot_1 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, dstRot, 15f * Mathf.Deg2Rad);
                            float drot_2 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, dstRot, 10f * Mathf.Deg2Rad);
                            RotOnEnemRAD += drot_0 + drot_1 + drot_2;
                            RotOnEnemGRAD = RotOnEnemRAD * Mathf.Rad2Deg;

                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);
                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }
                        else
                        {
                            float dstRot = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z, MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + addrandom;
                            float drot_0 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, dstRot, 20f * Mathf.Deg2Rad);
                            float drot_1 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, dstRot, 15f * Mathf.Deg2Rad);
                            float drot_2 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, dstRot, 10f * Mathf.Deg2Rad);
                            // Half the turn is applied before the move and half after, so the
                            // 2.5-unit step follows the midpoint heading.
                            RotOnEnemRAD += (drot_0 + drot_1 + drot_2) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * Mathf.Rad2Deg;

                            transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);

                            RotOnEnemRAD += (drot_0 + drot_1 + drot_2) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * Mathf.Rad2Deg;

                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);
                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }

                        if (MyShip.DEFEATED == false)
                        {
                            // A water splash is placed at the sixth shoot target only while the
                            // ship is not defeated.
                            T_Core.MySelf.PutEpicWaterSplash(MyShip.MyShootTargets.GetChild(5).position, 0.3f);
                        }
                    }
                    // The head shows its full mesh for phase 2 even when no enemy was found.
                    GetComponent<MeshFilter>().mesh = HEAD;
                }
            }
        }
        else if (its_Hwist)
        {
            if (Phase != rot_indx)
            {
                Phase = rot_indx;
                // Hwist parts use `HALFBACK` in phases 0 and 2 and `BACK` in phase 1.
                if (Phase == 0)
                {
                    GetComponent<MeshFilter>().mesh = HALFBACK;
                }
                else if (Phase == 1)
                {
                    GetComponent<MeshFilter>().mesh = BACK;
                }
                else if (Phase == 2)
                {
                    GetComponent<MeshFilter>().mesh = HALFBACK;
                }
            }
        }
    }
}
