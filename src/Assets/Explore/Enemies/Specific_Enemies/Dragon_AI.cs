/*
 * Drives a dragon enemy every frame. It looks up the nearest target ship, turns toward it and
 * walks forward until it is within 8 units. In range it takes turns between a fire attack and a
 * hand attack, each run by its own countdown and followed by a short rest. Timers, the cmd
 * animation code and the cached target are shared between the branches of Update, and
 * FindNearesShip must run at the top of each frame to refresh the target. Once its own Ship is
 * defeated it plays its death effects and disables itself.
 */
using UnityEngine;

public class Dragon_AI : MonoBehaviour
{
    public AudioSource DeathSound;
    public AudioSource FireAttack;
    /// <summary>
    /// Latches true once the Ship is defeated; Update compares it with last frame's copy so the
    /// death handling runs on the first defeated frame only.
    /// </summary>
    bool DIED;
    public Telegraph Attack;
    /// <summary>
    /// Flipped on each frame the dragon is in range with no attack timer running: true starts the
    /// fire attack, false the hand attack, so consecutive attacks alternate.
    /// </summary>
    bool switchattack;
    public ParticleSystem[] PFXfire;
    [SerializeField]
    private Light FireLight;
    public Ship MyShip;
    public Animator MyAnim;

    /// <summary>
    /// Fire attack countdown in seconds, started at 4.5; flames and light are on only while it lies
    /// between 1 and 3.98.
    /// </summary>
    private float WaitForAttack;
    /// <summary>
    /// Hand attack countdown, started at 4.5; the hit effects fire when it drops below 3.1, about
    /// 1.4 s in.
    /// </summary>
    private float WaitForAttackHand;
    /// <summary>
    /// Keeps the splash and camera shake to one per hand attack.
    /// </summary>
    bool attackedByHand;
    /// <summary>
    /// Rest after an attack, set to 1.5 and reduced by 3 per second, so it lasts about 0.5 s.
    /// </summary>
    private float WaitForIdle;
    /// <summary>
    /// Current animation state: 0 idle, 1 move, 2 fire, 3 left, 4 right, 5 hand. A trigger is sent
    /// only when this changes, so the animator is not retriggered every frame.
    /// </summary>
    public int cmd;

    public Transform SplashHit;
    public float TimeToHit;

    // Use this for initialization
    void Start()
    {
        //Set all Fire PFX - disable emission
        for (int i = 0; i < PFXfire.Length; i++)
        {
            PFXfire[i].enableEmission = false;
        }
        FireLight.gameObject.SetActive(false);

        MyAnim.SetTrigger("Idle");
        cmd = 0;
        // Pins the dragon to a fixed height, whatever y it was placed at.
        Vector3 fixPos = transform.position;
        fixPos.y = -0.39f;
        transform.position = fixPos;
        // Replaces any MyShip set in the Inspector with the Ship on this object before setting its
        // FracIndex.
        MyShip = GetComponent<Ship>();
        MyShip.FracIndex = 500;
    }

    Ship NearestEnemyShip;
    float NearestEnemyShip_dst;
    /// <summary>
    /// Scans Ship.ShipsArray, skipping this object, defeated ships and towers, and compares
    /// distance in the x/z plane only. minDst shrinks to each closer hit, so the last stored ship
    /// is the closest; on ties the first one found is kept. If nothing is nearer than the starting
    /// minDst, NearestEnemyShip stays null and NearestEnemyShip_dst keeps its old value.
    /// </summary>
    public void FindNearesShip(float minDst = 110f)
    {
        NearestEnemyShip = null; //Cleare info about Nearest Enemy ship list
        //Find nearest
        int GS_lenth = Ship.ShipsArray.Length;
        for (int i = 0; i < GS_lenth; i++)
        {
            if (Ship.ShipsArray[i].gameObject != gameObject) //Find some else ships
            {
                Ship tempShip = Ship.ShipsArray[i];
                if (!tempShip.DEFEATED)
                    if (!tempShip.IsTower)
                    {
                        float cur_distance = H_math.FindDistance2D_opt(new Vector2(transform.position.x, transform.position.z), new Vector2(tempShip.transform.position.x, tempShip.transform.position.z));

                        if (cur_distance < minDst)
                        {
                            minDst = cur_distance;
                            NearestEnemyShip_dst = cur_distance;
                            NearestEnemyShip = tempShip;
                        }
                    }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame with a 200 unit range, so the target can change in the middle of an
        // attack.
        FindNearesShip(200f);

        bool died = DIED;

        if (GetComponent<Ship>().DEFEATED) { DIED = true; }

        // Reached once: setting enabled to false stops Update from being called again.
        if (DIED != died && DIED == true)
        {
            DeathSound.Play();
            MyAnim.SetTrigger("Death");

            //Stop effects
            for (int i = 0; i < PFXfire.Length; i++)
            {
                PFXfire[i].enableEmission = false;
            }
            FireLight.gameObject.SetActive(false);
            FireAttack.Pause();
            enabled = false; //Block future script work
        }

        if (!DIED)
        {
            // No target in range: go back to idle once, without touching the timers.
            if (NearestEnemyShip == null)
            {
                if (cmd != 0)
                {
                    cmd = 0;
                    MyAnim.SetTrigger("Idle");
                }
            }
            else
            {

                // While resting the dragon neither turns nor attacks, and the defeated-target
                // check below is also skipped.
                if (WaitForIdle > 0f)
                {
                    WaitForIdle -= 3f * Time.deltaTime;
                }
                else
                {
                    if (WaitForAttackHand > 0f)
                    {
                        if (!attackedByHand)
                        {
                            // With a start of 4.5, this fires 1.4 s into the hand attack.
                            if (WaitForAttackHand < 3.1f)
                            {
                                attackedByHand = true;

                                if (NearestEnemyShip != null)
                                {
                                    // The player's own ship gets a shake twice as strong, 120
                                    // against 60.
                                    if (NearestEnemyShip.is_Me)
                                        H_camera.ShakeOnce(120f);
                                    else
                                        H_camera.ShakeOnce(60f);

                                }
                                else
                                    H_camera.ShakeOnce(60f);


                                T_Core.MySelf.PutEpicWaterSplash(SplashHit.position, 1.2f); //As a shot
                            }
                        }

                        WaitForAttackHand -= Time.deltaTime;
                        // End of the hand attack: clears the hit flag, starts the 1.5 rest and
                        // sets cmd to 0 so the next attack's trigger can be sent.
                        if (WaitForAttackHand <= 0f) { attackedByHand = false;  WaitForIdle = 1.5f; WaitForAttackHand = 0f; cmd = 0; }

                        //Turn to Nearest Ship
                        float angleRad = H_math.GetAngle2D(transform.position.x, transform.position.z, NearestEnemyShip.transform.position.x, NearestEnemyShip.transform.position.z) + H_math.PI;
                        float dragonAngle = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;

                        float amountYc = H_math.AngularInterpol_RAD_noTimeFactor(dragonAngle, angleRad, 0.2f);
                        dragonAngle += amountYc * 6 * Time.deltaTime;
                        transform.rotation = Quaternion.Euler(0, dragonAngle * Mathf.Rad2Deg, 0);
                    }
                    else
                    {
                        if (WaitForAttack > 0f)
                        {
                            //Turn to Nearest Ship
                            float angleRad = H_math.GetAngle2D(transform.position.x, transform.position.z, NearestEnemyShip.transform.position.x, NearestEnemyShip.transform.position.z) + H_math.PI;
                            float dragonAngle = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;

                            float amountYc = H_math.AngularInterpol_RAD_noTimeFactor(dragonAngle, angleRad, 0.2f);
                            dragonAngle += amountYc * 6 * Time.deltaTime;
                            transform.rotation = Quaternion.Euler(0, dragonAngle * Mathf.Rad2Deg, 0);

                            // With a start of 4.5, emission runs from about 0.52 s to 3.5 s after
                            // the fire attack begins.
                            for (int i = 0; i < PFXfire.Length; i++)
                                PFXfire[i].enableEmission = (WaitForAttack > 1f && WaitForAttack < 3.98f);

                            // The argument (WaitForAttack - 1) * 1.055 runs from about 3.14 at
                            // 3.98 down to 0 at 1, a half turn in radians over the window in which
                            // the light is shown.
                            FireLight.range = H_math.RADsin((WaitForAttack - 1)*1.055f) * 3f;
                            FireLight.gameObject.SetActive(WaitForAttack > 1f && WaitForAttack < 3.98f);

                            WaitForAttack -= Time.deltaTime;
                            // End of the fire attack: 1.5 rest, and cmd is reset so that a trigger
                            // can be sent again.
                            if (WaitForAttack <= 0f) { WaitForIdle = 1.5f; WaitForAttack = 0f; cmd = 0; }
                        }
                        else
                        {
                            // Farther than 8 units means approach; otherwise start an attack.
                            if (NearestEnemyShip_dst > 8f)
                            {
                                //Turn to Nearest Ship
                                float angleRad = H_math.GetAngle2D(transform.position.x, transform.position.z, NearestEnemyShip.transform.position.x, NearestEnemyShip.transform.position.z) + H_math.PI;
                                float dragonAngle = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;

                                // The 0.1 result drives the actual turn. The 0.5 result is used
                                // only for its sign, to choose the left, right or straight walk
                                // animation.
                                float amountYc = H_math.AngularInterpol_RAD_noTimeFactor(dragonAngle, angleRad, 0.1f);
                                float amountY = H_math.AngularInterpol_RAD_noTimeFactor(dragonAngle, angleRad, 0.5f);
                                if (amountY < 0f)
                                {
                                    if (cmd != 3)
                                    {
                                        cmd = 3;
                                        MyAnim.SetTrigger("MoveLeft");
                                    }
                                }
                                else if (amountY > 0f)
                                {
                                    if (cmd != 4)
                                    {
                                        cmd = 4;
                                        MyAnim.SetTrigger("MoveRight");
                                    }
                                }
                                else
                                {
                                    if (cmd != 1)
                                    {
                                        cmd = 1;
                                        MyAnim.SetTrigger("Move");
                                    }
                                }

                                // Turns at 7 per second while walking, a little faster than the 6
                                // used during attacks.
                                dragonAngle += amountYc * 7 * Time.deltaTime;
                                transform.rotation = Quaternion.Euler(0, dragonAngle * Mathf.Rad2Deg, 0);

                                H_camera.ShakeRegular(3f);

                                //Move to Nearest Ship with Forward
                                transform.position += transform.forward * 0.8f * Time.deltaTime;
                            }
                            else
                            {
                                switchattack = !switchattack;

                                if (switchattack)
                                {
                                    if (cmd != 2)
                                    {

                                        WaitForAttack = 4.5f;
                                        // Marks the target as on fire once, when the fire attack
                                        // starts.
                                        NearestEnemyShip.FireOnShip = true;
                                        cmd = 2;
                                        FireAttack.Play();
                                        MyAnim.SetTrigger("AttackFire");
                                    }
                                }
                                else
                                {
                                    if (cmd != 5)
                                    {
                                        // Shows the Attack telegraph at the start of the hand
                                        // attack.
                                        Attack.SetVisible(true);
                                        WaitForAttackHand = 4.5f;
                                        attackedByHand = false;
                                        cmd = 5;
                                        MyAnim.SetTrigger("AttackHand");
                                    }
                                }
                            }
                        } //wAttack 
                    }//attack hand

                    // Once the target is defeated, drops it and stops the flames, light and fire
                    // sound; the next frame's FindNearesShip picks a new target.
                    if (NearestEnemyShip.DEFEATED) //Nearest Ship is Defeated
                    {
                        NearestEnemyShip = null;

                        //Stop effects
                        for (int i = 0; i < PFXfire.Length; i++)
                        {
                            PFXfire[i].enableEmission = false;
                        }
                        FireLight.gameObject.SetActive(false);
                        FireAttack.Pause();
                    }
                } //else scope
            }//if
        }
	}
}
