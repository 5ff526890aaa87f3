/*
 * Runs one combatant in a Unity scene: a skeleton, a crab (IsCrabe) or a human-style fighter
 * (HumanMode), on either side (Allay). Update is a per-frame state machine with this priority:
 * Victory, then DamageAction, then BlockAction, then Attack, then standing with no target, then
 * chasing. Each phase is a float timer that Update counts by Time.deltaTime. DamageIt is the
 * public entry for hits from other units, the player or this class's own melee and gun code. It
 * changes HP, may queue a block or hit reaction for the next Update, switches targets and handles
 * death. AgrNearest copies the current target to untargeted same-side units nearby. All units
 * share static state in Explore, such as the AllEnemOrAllay list, mode flags and sound arrays.
 */
using System;
using UnityEngine;

/// <summary>
/// Unity calls Awake before Start, so the HP set in Awake is what Start uses to draw the health
/// pips. After death, enabled is set false, which stops Update but not calls to DamageIt.
/// </summary>
public class Skeleton : MonoBehaviour
{
    /// <summary>
    /// When true, Update destroys the unit once its squared distance to the player transform
    /// Personague is over 2.5, which is about 1.58 units.
    /// </summary>
    public bool AutoSpouned;

    /// <summary>
    /// Crabs use the legacy Animation component (CRAB, CRAB_MOVE_LOOP, CRAB_Attack, CRAB_DIE)
    /// instead of MyAnim, get 200 HP in Awake, are forced to ImOnlyWalk, move sideways and skip hit
    /// reactions and victory poses.
    /// </summary>
    public bool IsCrabe;
    public AudioSource CrabeDeathSound;

    // --- флаг загона внутрь ---
    public bool DontMove;
    // -------------------------------------

    public int Rank;
    /// <summary>
    /// Rolled in Awake with a 50% chance and forced true for crabs. When true, the run branch is
    /// skipped, so a far target is approached at walk speed.
    /// </summary>
    private bool ImOnlyWalk;

    // --- застревание агента ---
    private float StuckTimer;
    /// <summary>
    /// Counts down from 1.8 s after a stall is detected. While it is above zero and the unit is not
    /// aiming, the wanted yaw is turned 110 degrees to the side picked by UnStuckDirection.
    /// </summary>
    private float UnStuckTimer;
    /// <summary>
    /// Rolled 50/50 at each stall. True subtracts 110 degrees from the target yaw, false adds 110.
    /// </summary>
    private bool UnStuckDirection;
    // ------------------------------------

    private Vector3 prevCrd;
    /// <summary>
    /// Cached in Awake. Update writes its velocity directly every moving frame, and death makes it
    /// kinematic.
    /// </summary>
    private Rigidbody MyRigid;

    /// <summary>
    /// Shortens the gun timers: the first aim comes after 0.2–1.2 s instead of 1–15 s, and later
    /// aims after 2.5–4 s instead of 15–20 s.
    /// </summary>
    public bool FastReload;

    /// <summary>
    /// 0 means idle. DamageIt sets it to 1, and Update plays the hit animation only while the value
    /// is exactly 1, then adds deltaTime. It returns to 0 after 1.6 s once the animation is past
    /// 90%.
    /// </summary>
    private float DamageAction;
    /// <summary>
    /// Works like DamageAction but for a successful block. It is cleared whenever a DamageAction is
    /// running, so a hit overrides a block.
    /// </summary>
    private float BlockAction;
    /// <summary>
    /// Blocking also needs HumanMode, a hit with Ouch set, and a melee hit, since shots are never
    /// blocked.
    /// </summary>
    public bool CanUseBlock = true;
    /// <summary>
    /// A block happens when Random.Range(0,100), which gives 0–99, is above this value. So 50
    /// blocks on 51–99, which is 49%, and a higher value means fewer blocks.
    /// </summary>
    public int BlockChance = 50;
    /// <summary>
    /// Its first child holds six pip sprites at child indices 1 to 6. Pip i stays on while HP is
    /// above (i+1)*23.33. For example, HP 100 lights four pips (23.33, 46.66, 69.99, 93.32) and HP
    /// 140 lights all six.
    /// </summary>
    public SpriteRenderer UnityHighlight;

    private float dmgBuff = 1f;
    /// <summary>
    /// Multiplies the damage this unit deals to the player, both in human melee and in shots from
    /// non-Allay units. Other units' damage ignores it.
    /// </summary>
    public float DmgBuff
    {
        get { return dmgBuff; }
        set { dmgBuff = value; }
    }

    /// <summary>
    /// Side flag. Units pick targets only from those with a different Allay value. Allay units also
    /// get damage reduced by ConfigPanel.__Def_team in DamageIt and change team inventory when they
    /// die in AbordageMode.
    /// </summary>
    public bool Allay;
    /// <summary>
    /// Current target. It can be another Skeleton, the player Personague, or after boarding a
    /// random crew spawn point. Null means idle and triggers a rescan. Any target without a
    /// Skeleton component is treated as the player when damage is dealt.
    /// </summary>
    public Transform NearestTargArg;
    /// <summary>
    /// Scales movement speeds, bullet trail offsets and the gun ray length. For example, a skeleton
    /// runs at 0.6*0.238 = 0.1428 units per second.
    /// </summary>
    private const float Scaler = 0.238f;

    /// <summary>
    /// Switches to human Animator states (numbered attack, hit, block, death and win variants). It
    /// also enables blocking and the gun logic, and uses Hurt or Might sounds instead of the
    /// skeleton growls.
    /// </summary>
    public bool HumanMode;

    public ParticleSystem BlockSparks;

    /// <summary>
    /// Passes this unit's target to every other unit on the same side that has no target and stands
    /// within 0.1303 units. Called when this unit acquires a target and after each surviving hit,
    /// so one alerted unit wakes its close group.
    /// </summary>
    public void AgrNearest()
    {
        // Reads the shared static list. Destroyed units show up as null through Unity's overloaded
        // equality, so they are skipped.
        foreach (Skeleton a in Explore.AllEnemOrAllay)
        {
            if (a != null)
            {
                if (a != this)
                {
                    // Units that already have a target are left alone, so an engaged unit does not
                    // get pulled off its own fight.
                    if (a.NearestTargArg == null)
                    {
                        if (a.Allay == Allay)
                        {
                            float CcLo = (a.transform.position - transform.position).magnitude;

                            if (CcLo < 0.1303f)
                            {
                                // The target is copied before the crab check, so crabs join in but
                                // skip the growl, the Agr trigger and the Agranimation reset.
                                a.NearestTargArg = NearestTargArg;

                                if (!a.IsCrabe)
                                {
                                    if (!a.HumanMode)
                                    {
                                        // Random.Range(0,100) above 30 hits on 31–99, so about 69%
                                        // of recruited non-human units growl.
                                        if (UnityEngine.Random.Range(0, 100) > 30)
                                            H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], a.transform.position, 0.7f, 0.1f, 0.5f);
                                    }

                                    // The HP that gates the Agr trigger is this caller's HP, not
                                    // the recruited unit's.
                                    if (!a.HumanMode && HP > 0)
                                        a.MyAnim.SetTrigger("Agr");

                                    // Setting this to 0 instead of 0.8–1.1 means the recruited
                                    // unit's chase branch waits only one frame: it decrements once
                                    // below zero and then moves on.
                                    a.Agranimation = 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the health pips once HP has its final starting value from Awake.
    /// </summary>
    private void Start()
    {
        if (UnityHighlight != null)
        {
            int k = 1;
            // Only childCount of the highlight itself is checked. The loop still expects its first
            // child to have at least seven children, since it reads indices 1 to 6.
            if (UnityHighlight.transform.childCount > 0)
                for (int i = 0; i < 6; i++)
                {
                    UnityHighlight.transform.GetChild(0).GetChild(k++).GetComponent<SpriteRenderer>().enabled = (HP > (i + 1) * 23.33f);
                }
        }

        // Starts the crab's idle clip. Crabs never use MyAnim.
        if (IsCrabe)
            GetComponent<Animation>().Play("CRAB");
    }

    /// <summary>
    /// Rolls per-instance values so a crowd of identical prefabs does not scan, attack, animate or
    /// shoot in lockstep.
    /// </summary>
    private void Awake()
    {
        ImOnlyWalk = UnityEngine.Random.value > 0.5f;

        if (IsCrabe)
            ImOnlyWalk = true;

        prevCrd = transform.position;
        MyRigid = GetComponent<Rigidbody>();

        // The first target scan comes after 0.1–1 s instead of on the first frame.
        ArgTimer = UnityEngine.Random.Range(0.1f, 1f);

        // Each clothing piece is kept on a roll of 51–99 out of 0–99, which is a 49% chance. The
        // hat-loss and bone-shatter code later indexes OldCloth[3] and up to OldCloth[10].
        for (int i = 0; i < OldCloth.Length; i++)
            OldCloth[i].SetActive(UnityEngine.Random.Range(0, 100) > 50);

        AttackPrepear = UnityEngine.Random.Range(0.1f, 0.8f);

        // Starts Idle at a random normalized time between 0 and 0.8 so idle loops are out of
        // phase.
        if (!IsCrabe)
            MyAnim.Play("Idle", 0, UnityEngine.Random.Range(0, 0.8f));

        // Only human-mode units get a first shot countdown. Elsewhere Shoot keeps its field value,
        // and any non-zero value can start aiming later.
        if (HumanMode)
        {
            if (FastReload)
                Shoot = UnityEngine.Random.Range(0.2f, 1.2f);
            else
                Shoot = UnityEngine.Random.Range(1f, 15f);
        }
        // Outside AbordageMode, HP is reset to 100, replacing the field default of 140, and enemy
        // health pips are hidden. In AbordageMode the serialized HP is kept.
        if (!Explore.AbordageMode) // штурм
        {
            if (!Allay)
            {
                if (UnityHighlight != null)
                    UnityHighlight.gameObject.SetActive(false);
            }

            HP = 100f;
        }

        // Runs after the reset above, so a crab ends with 200 HP in every mode.
        if (IsCrabe)
            HP = 200f;

        if (!Explore.AbordageMode && Explore.SpounFX) // штурм
        {
            // Spawns the appearance effect for every unit created while SpounFX is on.
            UnityEngine.Object.Instantiate(Explore.Singletone.SkelSpounPref, transform.position, H_math.ZeroAngle);
            if (Explore.SpounSFX)
            {
                // SpounSFX is a static flag. The first unit to spawn clears it, so only one
                // landing sound plays until something sets it again. Random.Range(12,14) on ints
                // picks index 12 or 13.
                Explore.SpounSFX = false;
                H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[UnityEngine.Random.Range(12, 14)], transform.position, 1.1f, 0.5f, 1.7f);
            }
        }

    }

    /// <summary>
    /// Set the first time HP drops below 70, so the hat (OldCloth[3]) can fly off only once per
    /// unit.
    /// </summary>
    bool HatPiuPiu;
    /// <summary>
    /// Seconds until the next aim starts. It is only counted down in the active chase branch.
    /// Setting it to 0, as happens when Shoots runs out, stops new aims.
    /// </summary>
    public float Shoot;
    /// <summary>
    /// Non-zero means aiming. The chase branch counts it down and fires at 0. A hit with Ouch set
    /// cancels the aim and delays the next one by 5–10 s.
    /// </summary>
    public float ShootAIM;
    /// <summary>
    /// Shots left. Each shot subtracts one, and reaching exactly 0 clears Shoot, which ends
    /// shooting.
    /// </summary>
    public int Shoots = 1;
    public ParticleSystem ShootPFX;
    public GameObject[] OldCloth;
    public GameObject[] Bones;
    /// <summary>
    /// Time to the next target scan. It only runs down while there is no target or after boarding
    /// has finished, so a unit holding a live target stops rescanning.
    /// </summary>
    float ArgTimer;
    /// <summary>
    /// Index of the last randomly chosen animation variant. The attack branch reuses it to pick
    /// lunge speed, so it has to be set when the attack starts.
    /// </summary>
    int Z;
    public Animator MyAnim;
    /// <summary>
    /// Applies one hit. IsShoot marks gunfire (never blocked; retargets only if idle), SwordSound
    /// plays the blade sound, FromWho is the attacker, and Ouch turns on blocks, grunts and hit
    /// reactions. Damage is reduced for Allay units with a floor of 2. For example, 10 damage with
    /// __Def_team 12 gives -2, which is clamped to 2.
    /// </summary>
    public void DamageIt(float Value, bool IsShoot, bool SwordSound, Transform FromWho, bool Ouch = true)
    {
        if (Allay)
        {
            Value -= ConfigPanel.__Def_team;

            if (Value < 2)
                Value = 2;
        }

        bool _bLCok = false;

        // 🔹 Блок работает только против ударов (не выстрелов) и только если он разрешён
        if (HumanMode && CanUseBlock && Ouch && !IsShoot)
            _bLCok = UnityEngine.Random.Range(0, 100) > BlockChance;

        // 🔸 Блокирование удара
        if (_bLCok)
        {
            // A block cancels any swing in progress, takes no HP and turns the unit toward the
            // attacker. Update plays the block effects on the next frame because BlockAction is
            // exactly 1.
            Attack = 0f;
            BlockAction = 1;
            NearestTargArg = FromWho;
        }
        else
        {
            GameObject Ff = UnityEngine.Object.Instantiate(T_Core.MySelf.HPDamage, transform.position + Vector3.up * 0.035f, H_math.ZeroAngle);
            // The floating damage text shows the rounded value, so 12.6 appears as -13, while HP
            // loses the full 12.6.
            int value = Mathf.RoundToInt(Value);
            Ff.GetComponent<TextMesh>().text = (-value).ToString();

            HP -= Value;

            // Called after HP changes so the side strength bar reflects the new total.
            Explore.Singletone.RefreshForcesBar();

            if (UnityHighlight != null)
            {
                int k = 1;
                if (UnityHighlight.transform.childCount > 0)
                    for (int i = 0; i < 6; i++)
                    {
                        UnityHighlight.transform.GetChild(0).GetChild(k++).GetComponent<SpriteRenderer>().enabled = (HP > (i + 1) * 23.33f);
                    }
            }

            // Unity's overloaded equality makes a destroyed component compare equal to null. These
            // checks skip sounds when the unit was destroyed during this same call chain.
            if (this != null)
            {
                if (SwordSound)
                {
                    if (this != null)
                    {
                        if (transform != null)
                        {
                            if (Ouch)
                            {
                                // Uses the SwordHit clips on 80% of hits and on every hit whose
                                // attacker has a Skeleton component. The remaining hits from other
                                // sources (20%) use BoardingSword.
                                if (UnityEngine.Random.value > 0.2f || FromWho != null && FromWho.GetComponent<Skeleton>() != null)
                                {
                                    H_Sound_Music.PlayClipAt(Explore.Singletone.SwordHit[UnityEngine.Random.Range(0, Explore.Singletone.SwordHit.Length)], transform.position, 1f, 0.1f, 0.4f);
                                }
                                else
                                {
                                    H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingSword[UnityEngine.Random.Range(0, T_Core.MySelf.BoardingSword.Length)], transform.position, 1f, 0.05f, 0.3f);
                                }
                            }
                        }
                    }
                }

                if (this != null)
                {
                    // An extra pain sound plays on rolls 61–99, about 39% of hits, and only when
                    // Ouch is set.
                    if (UnityEngine.Random.Range(0, 100) > 60)
                    {
                        if (Ouch)
                        {
                            if (HumanMode)
                                H_Sound_Music.PlayClipAt(Explore.Singletone.Hurt[UnityEngine.Random.Range(0, Explore.Singletone.Hurt.Length)], transform.position, 0.7f, 0.08f, 0.15f);
                            else
                                H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                        }
                    }
                }
            }

            bool oldHat = false;

            if (HP < 70 && !HatPiuPiu)
            {
                oldHat = true;

                HatPiuPiu = true;
                // The hat is moved to the unit's parent so it survives the unit being destroyed.
                // BoneFly gets the unit's y as its floor, and the hat is removed after 7–15 s.
                if (OldCloth.Length > 0 && OldCloth[3].activeSelf)
                {
                    OldCloth[3].transform.parent = transform.parent;
                    OldCloth[3].GetComponent<BoneFly>().enabled = true;
                    OldCloth[3].GetComponent<BoneFly>().Floor = transform.position.y;
                    UnityEngine.Object.Destroy(OldCloth[3], UnityEngine.Random.Range(7f, 15f));
                }
            }

            // Death. The collider is turned off first so later rays and sword checks stop finding
            // this unit.
            if (this != null && HP <= 0)
            {
                Collider Cld = GetComponent<Collider>();
                if (Cld)
                    Cld.enabled = false;

                if (UnityHighlight != null)
                    UnityHighlight.gameObject.SetActive(false);

                if (HumanMode)
                {
                    H_Sound_Music.PlayClipAt(Explore.Singletone.Hurt[UnityEngine.Random.Range(0, Explore.Singletone.Hurt.Length)], transform.position, 0.5f, 0.08f, 0.25f);
                }
                else
                {
                    H_Sound_Music.PlayClipAt(Explore.Singletone.SkelDestroy[UnityEngine.Random.Range(0, Explore.Singletone.SkelDestroy.Length)], transform.position, 1f, 0.1f, 0.4f);

                    // In FREE_EXPLORE, each non-human death awards 10–19 piastres, since the upper
                    // bound of the int Range is excluded.
                    if (Explore.Singletone.FREE_EXPLORE)
                    {
                        int GetRandomPiaster = UnityEngine.Random.Range(10, 20);

                        SavesManager.Profile.ChangePiastres(GetRandomPiaster, true, true);
                    }
                }

                // Shot, human and crab deaths leave an animated body. Any other death, meaning a
                // non-crab skeleton killed in melee, shatters into Bones.
                if (IsShoot || HumanMode || IsCrabe)
                {
                    if (IsCrabe)
                    {
                        // -1000 marks the crab as dead, so a later call to DamageIt cannot restart
                        // CRAB_DIE or replay the sound. Crab bodies are not destroyed here.
                        if (ImStandWalkRun != -1000)
                        {
                            ImStandWalkRun = -1000;
                            CrabeDeathSound.Play();
                            GetComponent<Animation>().Stop();
                            GetComponent<Animation>().Play("CRAB_DIE");
                        }
                    }
                    else
                    {
                        // Human deaths pick Death0 to Death4 at random. The body is removed after
                        // 60 s.
                        if (!HumanMode)
                            MyAnim.SetBool("death", true);
                        else
                            MyAnim.Play("Death" + UnityEngine.Random.Range(0, 5).ToString());

                        UnityEngine.Object.Destroy(gameObject, 60);
                        ImStandWalkRun = -1000;

                        GetComponent<CapsuleCollider>().enabled = false;
                    }
                    AttackPrepear = 0;
                    Attack = 0;
                    // Disabling the component stops Update, and a kinematic body stops the physics
                    // push, so the corpse stays in place.
                    enabled = false;
                    MyRigid.isKinematic = true;
                }
                else
                {

                    // Moves clothing pieces onto the matching bones so they fly off with them.
                    // This needs at least 11 OldCloth and 14 Bones entries whenever Bones is
                    // non-empty.
                    if (Bones.Length > 0)
                    {
                        OldCloth[0].transform.parent = Bones[0].transform;
                        OldCloth[1].transform.parent = Bones[4].transform;
                        OldCloth[2].transform.parent = Bones[3].transform;
                        {
                            OldCloth[4].transform.parent = Bones[9].transform;
                            OldCloth[5].transform.parent = Bones[8].transform;
                        }
                        {
                            OldCloth[6].transform.parent = Bones[12].transform;
                            OldCloth[7].transform.parent = Bones[12].transform;
                        }
                        {
                            OldCloth[8].transform.parent = Bones[7].transform;
                            OldCloth[9].transform.parent = Bones[6].transform;
                        }
                        OldCloth[10].transform.parent = Bones[13].transform;
                    }

                    for (int i = 0; i < Bones.Length; i++)
                    {
                        Bones[i].SetActive(true);

                        // Bones are moved to the unit's parent before the unit is destroyed, so
                        // they outlive it. Each gets the current y as its floor and expires after
                        // 5–30 s.
                        Bones[i].transform.parent = transform.parent;
                        Bones[i].GetComponent<BoneFly>().Floor = transform.position.y;

                        UnityEngine.Object.Destroy(Bones[i], UnityEngine.Random.Range(5f, 30f));
                    }
                    if (!IsCrabe)
                        UnityEngine.Object.Destroy(gameObject);
                }

                if (Allay)
                    if (Explore.AbordageMode) // штурм
                    {
                        // Any Allay loss in AbordageMode clears the battle's NoDeaths flag. The
                        // rank items are then updated.
                        Explore.Singletone.NoDeaths = false;
                        // The cast applies before the multiply, so healChance is truncated first.
                        // For example, 2.7 becomes 2, giving Skill_Heal 10.
                        int Skill_Heal = (int)SavesManager.Skills.healChance * 5;

                        if (Rank == 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1), 3f, false, "-1 ", false, true, false);
                        }
                        if (Rank == 2)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund2), 3f, false, "-1 ", false, true, false);
                        }
                        if (Rank == 3)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund3), 3f, false, "-1 ", false, true, false);
                        }
                        if (Rank == 4)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund4), 3f, false, "-1 ", false, true, false);
                        }
                        if (Rank == 5)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund5), 3f, false, "-1 ", false, true, false);
                        }

                        // Roll 0–99 against PercentKill minus Skill_Heal. For example, with
                        // PercentKill 60 and Skill_Heal 10, rolls 51–99 (49%) add one
                        // TEAM_rank_Wund item of the same rank.
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - Skill_Heal)
                        {
                            if (Rank == 1)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0, false, false);
                            }
                            if (Rank == 2)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1, 0, false, false);
                            }
                            if (Rank == 3)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1, 0, false, false);
                            }
                            if (Rank == 4)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1, 0, false, false);
                            }
                            if (Rank == 5)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1, 0, false, false);
                            }
                        }
                    }
            }
            else
            {
                // A surviving hit with Ouch set cancels an aim in progress, pushes the next aim
                // 5–10 s away and asks Update for a hit reaction.
                if (ShootAIM != 0 && Ouch)
                {
                    ShootAIM = 0;
                    Shoot = UnityEngine.Random.Range(5f, 10f);
                    DamageAction = 1;
                }
                if (FromWho != null)
                {
                    // Gunfire only gives a target to a unit that has none. A sword hit with sound
                    // switches the target to the attacker even when the unit already has one.
                    if (IsShoot && NearestTargArg == null)
                    {
                        NearestTargArg = FromWho;
                    }

                    if (!IsShoot && SwordSound)
                    {
                        NearestTargArg = FromWho;
                    }
                }

                if (this != null)
                    if (gameObject != null)
                        if (Ouch)
                        {
                            if (HumanMode)
                                H_Sound_Music.PlayClipAt(Explore.Singletone.Hurt[UnityEngine.Random.Range(0, Explore.Singletone.Hurt.Length)], transform.position, 0.7f, 0.08f, 0.2f);
                            else
                                H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                        }
                // Spreads the possibly new target to idle allies nearby.
                AgrNearest();
                // Shots and the first hat loss always play a hit animation when Ouch is set. Other
                // hits do so on a 10% roll for skeletons or a 25% roll for humans. Each of these
                // also sets DamageAction to 1, so Update plays its own reaction on the next frame.
                if (IsShoot || oldHat)
                {
                    if (HP > 0 && !IsCrabe)
                    {
                        if (Ouch)
                        {
                            if (HumanMode)
                                MyAnim.SetTrigger("GetDamage" + UnityEngine.Random.Range(0, 3).ToString());
                            else
                                MyAnim.SetTrigger("GetDamage");

                            DamageAction = 1;
                            Attack = 0;
                        }

                    }
                }
                else
                if (HP > 0 && !IsCrabe)
                {
                    if (Ouch)
                        if (!HumanMode && UnityEngine.Random.value < 0.1f)
                        {
                            MyAnim.SetTrigger("GetDamage");
                            DamageAction = 1;
                            Attack = 0;
                        }
                        else
                            if (HumanMode && UnityEngine.Random.value < 0.25f)
                        {
                            MyAnim.SetTrigger("GetDamage" + UnityEngine.Random.Range(0, 3).ToString());
                            DamageAction = 1;
                            Attack = 0;
                        }
                }
                // Clears any Agr pause so the chase logic reacts on the next frame.
                Agranimation = 0;
            }
        }
    }

    /// <summary>
    /// Pause in seconds after acquiring a target before the chase branch moves, aims or attacks.
    /// The branch decrements it while it is 0 or more.
    /// </summary>
    float Agranimation;
    /// <summary>
    /// The field default is used only in AbordageMode. Elsewhere Awake sets 100, or 200 for crabs.
    /// </summary>
    public float HP = 140f;
    /// <summary>
    /// Each moving frame subtracts 0.5*dt when running or 0.2*dt when walking, and a step sound
    /// plays once it goes negative, after which it resets to 0.2. So steps come every 0.4 s when
    /// running and every 1 s when walking.
    /// </summary>
    float footstepFreq;
    float IdleSnd;
    /// <summary>
    /// Last animation state this script requested. The code sets 0 for stand, 1 walk, 2 run, 4 aim,
    /// 10 and 12 after boarding, 101 block, 555 attack, 777 hit, 888 win and -1000 dead. Each
    /// branch compares it first so a trigger fires only once when the state changes.
    /// </summary>
    int ImStandWalkRun;
    /// <summary>
    /// Countdown while in melee range. At zero Attack is set to 1 and the countdown is re-rolled to
    /// 0.1–0.8 s for skeletons or 0.5–1.4 s for humans.
    /// </summary>
    float AttackPrepear;
    /// <summary>
    /// Only an exact value of 1 starts a win animation (human, non-crab). Any positive value is
    /// then counted up, and it is cleared after 1.2 s once the animation is past 90%. Non-humans
    /// and crabs clear it at once.
    /// </summary>
    public float Victory;
    /// <summary>
    /// 0 means no swing. 1 starts one: humans jump straight to 1.8 and others count up from 1. The
    /// blow lands as the value passes 2.3, or 1.8 for crabs, so a human hits about 0.5 s after
    /// starting and a skeleton about 1.3 s after.
    /// </summary>
    public float Attack;
    /// <summary>
    /// Decays by deltaTime each frame and is clamped at 0. Nothing here raises it.
    /// </summary>
    public float DamageItFromPlayer;

    /// <summary>
    /// Does, in order: auto-despawn, target scan, dropping dead targets, a zone check for allies,
    /// then one action phase chosen by priority, and finally the Z placement. NearNearNe carries
    /// the target distance from the earlier steps into the range checks of the chase branch.
    /// </summary>
    void Update()
    {
        // 1000 stands for no measured distance. A frame with no scan and no live-target update
        // keeps it at 1000, which falls into the run or walk distance band.
        float NearNearNe = 1000f;
        if (AutoSpouned)
        {
            float sqM = (transform.position - Explore.Singletone.Personague.position).sqrMagnitude;
            if (sqM > 2.5f)
                UnityEngine.Object.Destroy(gameObject);
        }

        if (ArgTimer > 0)
        {
            // Scanning pauses while a target is held. After boarding, the timer keeps running to
            // pick a new wander point.
            if (NearestTargArg == null || Explore.BoardingFinished)
            {
                ArgTimer -= Time.deltaTime;

                if (Explore.BoardingFinished)
                {
                    if (NearestTargArg != null)
                    {
                        NearNearNe = (transform.position - NearestTargArg.position).magnitude;
                    }

                    if (ArgTimer <= 0f)
                    {
                        ArgTimer = UnityEngine.Random.Range(5f, 30f);

                        // Every 5–30 s after boarding, the unit picks a crew spawn point. The int
                        // Range excludes its upper bound, so indices run from 0 to childCount-2.
                        // For example, 4 points give indices 0 to 2.
                        NearestTargArg = T_Core.MyShip.CrewSpounPoints.GetChild(UnityEngine.Random.Range(0, T_Core.MyShip.CrewSpounPoints.childCount - 1)).transform;
                    }
                }

                if (ArgTimer <= 0f && !Explore.BoardingFinished)
                {
                    // Rescans every 0.4–1.5 s until a target is found, because the timer only runs
                    // while there is no target.
                    ArgTimer = UnityEngine.Random.Range(0.4f, 1.5f);
                    foreach (Skeleton a in Explore.AllEnemOrAllay)
                    {
                        if (a != null)
                        {
                            if (Allay != a.Allay)
                                if (a != this)
                                    if (a.gameObject.activeSelf && a.HP > 0)
                                    {
                                        float b = (transform.position - a.transform.position).magnitude;
                                        if (b < NearNearNe)
                                        {
                                            // && binds tighter than ||, so there are three cases.
                                            // Enemies use AgrRadius, or twice it in FREE_EXPLORE,
                                            // and Allay units use four times it. For example, with
                                            // AgrRadius 0.5 an enemy in FREE_EXPLORE sees 1.0 and
                                            // an ally sees 2.0. Any closer hit found later in the
                                            // loop replaces the target.
                                            if (!Allay && b < Explore.AgrRadius && !Explore.Singletone.FREE_EXPLORE || !Allay && b < Explore.AgrRadius * 2 && Explore.Singletone.FREE_EXPLORE || Allay && b < Explore.AgrRadius * 4)
                                            {
                                                NearNearNe = b;
                                                NearestTargArg = a.transform;

                                                if (!HumanMode)
                                                {
                                                    if (Explore.AbordageMode) // штурм
                                                    {
                                                        // In AbordageMode only rolls 81–99 (19%) growl, to
                                                        // thin out noise from large groups. Otherwise every
                                                        // acquisition growls.
                                                        if (UnityEngine.Random.Range(0, 100) > 80)
                                                            H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                                                    }
                                                    else
                                                    {
                                                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                                                    }
                                                }

                                                AgrNearest();

                                                if (HP > 0)
                                                    if (!HumanMode)
                                                        MyAnim.SetTrigger("Agr");

                                                if (!HumanMode)
                                                    Agranimation = UnityEngine.Random.Range(0.8f, 1.1f);
                                            }
                                        }
                                    }
                        }
                    }

                    // The player is checked after the units, so a non-Allay unit switches to the
                    // player only if the player is closer than the best unit found, within the
                    // same radius rules, and the player's HP slider is above 0.
                    float d = (transform.position - Explore.Singletone.Personague.position).magnitude;
                    if (!Allay)
                        if (d < NearNearNe)
                        {
                            if (d < Explore.AgrRadius && Explore.Singletone.UI_HP.value > 0f && !Explore.Singletone.FREE_EXPLORE || d < Explore.AgrRadius * 2 && Explore.Singletone.UI_HP.value > 0f && Explore.Singletone.FREE_EXPLORE)
                            {
                                NearNearNe = d;
                                NearestTargArg = Explore.Singletone.Personague;

                                if (!HumanMode)
                                {
                                    if (Explore.AbordageMode) // штурм
                                    {
                                        if (UnityEngine.Random.Range(0, 100) > 80)
                                            H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                                    }
                                    else
                                    {
                                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                                    }
                                }

                                AgrNearest();

                                if (HP > 0 && !IsCrabe)
                                {
                                    if (!HumanMode)
                                        MyAnim.SetTrigger("Agr");
                                }

                                if (!HumanMode && !IsCrabe)
                                    Agranimation = UnityEngine.Random.Range(0.8f, 1.1f);
                            }
                        }
                }
            }
        }

        if (!Explore.BoardingFinished)
        {
            if (NearestTargArg != null)
            {
                if (HP > 0)
                {
                    // Refreshes the target distance each frame for the range checks below.
                    NearNearNe = (transform.position - NearestTargArg.position).magnitude;

                    if (NearestTargArg != null)
                        if (NearestTargArg.GetComponent<Skeleton>() != null && NearestTargArg.GetComponent<Skeleton>().HP <= 0 || NearestTargArg.GetComponent<Skeleton>() == null && Explore.Singletone.UI_HP.value <= 0)
                        {
                            NearestTargArg = null;
                            ArgTimer = 0.01f;
                            Agranimation = 0;
                        }
                }
            }
        }


        if (!Explore.AbordageMode)
            if (Explore.ExploreMode)
                if (Allay)
                    if (Explore.Level_Type != 7)
                        if (NearestTargArg != null)
                        {
                            // In explore mode, outside level type 7, Allay units drop any target
                            // whose z is above 2.97, so allies do not chase past that line.
                            if (NearestTargArg.position.z > 2.97f)
                            {
                                NearestTargArg = null;
                            }
                        }

        if (Victory > 0)
        {
            if (!HumanMode || IsCrabe)
                Victory = 0;

            if (Victory == 1)
            {
                Z = UnityEngine.Random.Range(1, 4);
                // Picks HQ_Win1 to HQ_Win3, since the int Range excludes 4.
                MyAnim.Play("HQ_Win" + Z.ToString());
                ImStandWalkRun = 888;
            }
            Victory += Time.deltaTime;
            if (Victory > 1.2f)
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    Victory = 0;
                }
        }
        else
        if (DamageAction > 0)
        {
            // A hit reaction cancels any pending block phase, so blocks never stack on top of
            // damage.
            BlockAction = 0;
            if (IsCrabe)
                DamageAction = 0;

            if (DamageAction == 1)
            {
                if (!HumanMode)
                    MyAnim.SetTrigger("GetDamage");
                else
                {
                    Z = UnityEngine.Random.Range(0, 12);
                    // Human hit reactions pick one of 12 Animator states, Hited (0) to Hited (11).
                    MyAnim.Play("Hited (" + Z.ToString() + ")");
                }
                ImStandWalkRun = 777;
            }
            DamageAction += Time.deltaTime;
            if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
            {
                // Pushes the unit back only during the first half of the clip. The speed is
                // multiplied by deltaTime, so at 60 fps it is about 1.3/60 ≈ 0.022 units per
                // second.
                MyRigid.velocity = (-transform.forward) * 1.3f * Time.deltaTime;
            }

            if (DamageAction > 1.6f)
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    DamageAction = 0;
                }
        }
        else
        if (BlockAction > 0)
        {
            if (BlockAction == 1)
            {
                if (!HumanMode)
                    MyAnim.SetTrigger("Block");
                else
                {
                    Z = UnityEngine.Random.Range(0, 16);
                    MyAnim.Play("Block (" + Z.ToString() + ")");
                }
                // Block feedback (sound, BlockHit trigger, sparks, light) happens once, on the
                // frame the value is exactly 1.
                H_Sound_Music.PlayClipAt(Explore.Singletone.BlockHit[UnityEngine.Random.Range(0, Explore.Singletone.BlockHit.Length)], transform.position, 0.88f, 0.1f, 0.6f);
                if (HP > 0)
                    MyAnim.SetTrigger("BlockHit");

                BlockSparks.Play();
                H_light.PutLight(BlockSparks.transform.position + Vector3.zero, 0.476f, 3f, H_light.colorSparks);
                ImStandWalkRun = 101;
            }
            BlockAction += Time.deltaTime;
            // Recoil is applied every block frame, scaled by deltaTime like the hit push. The
            // block ends after 1.6 s once the clip is past 60%.
            MyRigid.velocity = (-transform.forward) * 1.2f * Time.deltaTime;

            if (BlockAction > 1.6f)
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.6f)
                {
                    BlockAction = 0;
                }
        }
        else
        if (Attack > 0)
        {
            if (Attack == 1)
            {
                // A shout plays on rolls 31–99, about 69% of swings.
                if (UnityEngine.Random.Range(0, 100) > 30)
                {

                    if (!HumanMode)
                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[UnityEngine.Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.5f);
                    else
                        H_Sound_Music.PlayClipAt(Explore.Singletone.Might[UnityEngine.Random.Range(0, Explore.Singletone.Might.Length)], transform.position, 0.8f, 0.1f, 0.4f);
                }

                if (IsCrabe)
                {
                    GetComponent<Animation>().Play("CRAB_Attack");
                }
                else if (!HumanMode)
                    MyAnim.SetTrigger("Attack1");
                else
                {
                    Z = UnityEngine.Random.Range(0, 36);
                    // Human swings pick one of 36 states, HQ_A (0) to HQ_A (35). Attack then jumps
                    // to 1.8, which also fires the whoosh check below on this same frame.
                    MyAnim.Play("HQ_A (" + Z.ToString() + ")");
                    Attack = 1.8f;
                }
                ImStandWalkRun = 555;
            }
            // Keeps the value from before this frame's increment, so the whoosh and the hit each
            // fire once, on the frame Attack passes its threshold.
            float _ATTACK_ = Attack;
            Attack += Time.deltaTime;
            if (HumanMode)
            {
                float spp = 0;
                // Lunge speed depends on the chosen clip: 0.5 for the listed variants, 0.8 for the
                // second list, 1.5 for variants 1 and 4, and 0 otherwise. For example, variant 4
                // moves at 1.5*1.2*dt, which is about 0.03 units per second at 60 fps.
                if (Z == 2 || Z == 3 || Z == 5 || Z == 8 || Z == 12 || Z == 13 || Z == 14 || Z == 16 || Z == 17 || Z == 18 || Z == 19 || Z == 23 || Z == 24 || Z == 25 || Z == 26)
                {
                    spp = 0.5f;
                }
                if (Z == 11 || Z == 21 || Z == 22 || Z == 27 || Z == 28)
                {
                    spp = 0.8f;
                }
                if (Z == 1 || Z == 4)
                {
                    spp = 1.5f;
                }

                MyRigid.velocity = (transform.forward) * spp * 1.2f * Time.deltaTime;
            }


            // The swing ends after 2.2 s for crabs. Skeletons end after 1.8 s and humans after 2.6
            // s, each only once the clip is past 95%. The check at 5 s ends any swing still
            // running.
            if (IsCrabe)
            {
                if (Attack > 2.2f)
                {
                    Attack = 0;
                }
            }
            else if (!HumanMode && Attack > 1.8f || HumanMode && Attack > 2.6f)
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
                {
                    Attack = 0;
                }

            if (Attack > 5)
            {
                Attack = 0;
            }

            if (_ATTACK_ <= 1.8f && Attack > 1.8f)
            {
                H_Sound_Music.PlayClipAt(Explore.Singletone.SwordWhoos[UnityEngine.Random.Range(0, Explore.Singletone.SwordWhoos.Length)], transform.position, 0.4f, 0.1f, 0.4f);
            }

            if ((!IsCrabe && _ATTACK_ <= 2.3f && Attack > 2.3f) || (IsCrabe && _ATTACK_ <= 1.8f && Attack > 1.8f))
            {
                if (IsCrabe)
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[UnityEngine.Random.Range(1, 5)], transform.position, 1f, 0.5f, 1.2f);

                // The blow only lands if the target is still within 0.082 units, or 0.14 for
                // crabs, using this frame's distance. A target that stepped away takes no damage.
                if (!IsCrabe && NearNearNe < 0.082f || (IsCrabe && NearNearNe < 0.14f))
                {
                    if (NearestTargArg != null && NearestTargArg.GetComponent<Skeleton>() != null)
                    {
                        // Only opposite sides are damaged. A same-side Skeleton target takes
                        // nothing.
                        if (NearestTargArg.GetComponent<Skeleton>().Allay != Allay)
                        {
                            if (HumanMode)
                            {
                                // =============================
                                // НАНЕСЕНИЕ УРОНА ЧЕЛОВЕКОМ
                                // =============================
                                if (Allay)
                                {
                                    // Команда игрока бьёт врагов
                                    int dmg = UnityEngine.Random.Range(ConfigPanel.__AbordDamage_min, ConfigPanel.__AbordDamage_max);

                                    if (SavesManager.Profile.totemBuffs[7].Get() > 0)
                                    {
                                        dmg += 3; // бонус от тотема
                                    }

                                    NearestTargArg.GetComponent<Skeleton>().DamageIt(dmg, false, true, transform);
                                }
                                else
                                {
                                    // Враги (HumanMode) бьют команду игрока
                                    NearestTargArg.GetComponent<Skeleton>().DamageIt(UnityEngine.Random.Range(7f, 14f) * SavesManager.Instance.Settings.difficulty, false, true, transform);

                                }
                            }
                            else
                            {
                                // =============================
                                // НАНЕСЕНИЕ УРОНА СКЕЛЕТОМ
                                // =============================
                                NearestTargArg.GetComponent<Skeleton>().DamageIt(UnityEngine.Random.Range(25f, 42f) * SavesManager.Instance.Settings.difficulty, false, true, transform);
                            }
                        }
                    }
                    else // если цель - игрок
                    {
                        if (HumanMode)
                            Explore.Singletone.DamagePlayer(UnityEngine.Random.Range(10f, 18f) * SavesManager.Instance.Settings.difficulty * DmgBuff, false, true);
                        else
                            Explore.Singletone.DamagePlayer(UnityEngine.Random.Range(14f, 29f) * SavesManager.Instance.Settings.difficulty, false, true);
                    }

                }

            }
        }
        else if (HP > 0 && NearestTargArg == null)
        {
            // With no target, Stand is requested once. Pitch and roll are then cleared each frame
            // while yaw is kept.
            if (ImStandWalkRun != 0)
            {
                if (!IsCrabe)
                {
                    if (!HumanMode)
                        MyAnim.SetTrigger("Stand");
                    else
                        MyAnim.Play("Sword_stand", 0, UnityEngine.Random.Range(0, 0.9f));
                }

                ImStandWalkRun = 0;

            }
            float SResotYf = transform.rotation.eulerAngles.y;

            transform.rotation = Quaternion.Euler(0, SResotYf, 0);
        }
        else
        if (NearestTargArg != null && HP > 0)
        {
            // ------------------------------
            // КОРИДОРНАЯ ОПТИМИЗАЦИЯ ШТУРМА
            // ------------------------------
            Vector3 targetPos = NearestTargArg.position;
            // Cleared every frame. When a corridor waypoint replaces the target this frame, aiming
            // is suppressed so the unit does not fire at a waypoint.
            bool __OPTIMIZATION_2_FINISHED_ = false;                 // === ВАЖНО: сбрасываем флаг каждый кадр ===
            // In explore mode outside AbordageMode, the unit heads for one of three fixed
            // waypoints when both legs through it are shorter than the direct squared distance.
            // For example, unit at z 0.9 and target at z 1.6 on Zi1's x: 0.495 is greater than
            // 0.118 and 0.127, so it goes to Zi1.
            if (!Explore.AbordageMode && Explore.ExploreMode)
            {
                // список апогей
                Vector3 Zi1 = new Vector3(-0.22f, 0.0254f, 1.244f);
                Vector3 Zi2 = new Vector3(-0.4964f, 0.085f, 1.977f);
                Vector3 Zi3 = new Vector3(0.2514f, 0.085f, 1.977f);

                // дистанция AI - цель
                float d_target = (transform.position - targetPos).sqrMagnitude + (0.005f);

                // дистанции AI - апогеи
                float d1 = (transform.position - Zi1).sqrMagnitude;
                float d2 = (transform.position - Zi2).sqrMagnitude;
                float d3 = (transform.position - Zi3).sqrMagnitude;

                // дистанции апогеев - цель
                float d1_t = (targetPos - Zi1).sqrMagnitude;
                float d2_t = (targetPos - Zi2).sqrMagnitude;
                float d3_t = (targetPos - Zi3).sqrMagnitude;

                // если апогей 1 реально лучше цели — идём к апогею
                if (d1 > 0.003f && d_target > d1 && d_target > d1_t)
                {
                    targetPos = Zi1;
                    __OPTIMIZATION_2_FINISHED_ = true;
                }
                else if (d2 > 0.003f && d_target > d2 && d_target > d2_t && (d2 + d2_t) < (d3 + d3_t))
                {
                    // апогей 2
                    targetPos = Zi2;
                    __OPTIMIZATION_2_FINISHED_ = true;
                }
                else if (d3 > 0.002f && d_target > d3 && d_target > d3_t)
                {
                    // апогей 3
                    if ((d3 + d3_t) < (d2 + d2_t))
                    {
                        targetPos = Zi3;
                        __OPTIMIZATION_2_FINISHED_ = true;
                    }
                }
            }

            // --------------------
            // ПОВОРОТ
            // --------------------
            float SResotYf = transform.rotation.eulerAngles.y;
            // The angle to the point is converted from radians to degrees and offset by 180 to
            // give the wanted yaw.
            float KerotYf =
                H_math.GetAngle2D(transform.position.x, transform.position.z, targetPos.x, targetPos.z)
                * Mathf.Rad2Deg + 180;

            if (IsCrabe)
            {
                // A crab is turned 90 degrees away from its target because its walking velocity
                // uses transform.right.
                KerotYf -= 90;
            }

            // === АНТИСТАК, модификация yaw цели ===
            if (ShootAIM == 0 && UnStuckTimer > 0)
            {
                UnStuckTimer -= Time.deltaTime;

                if (UnStuckDirection)
                    KerotYf -= 110f; // лево
                else
                    KerotYf += 110f; // право
            }
            // =========================================

            H_math.AngularFlow_GRAD(ref SResotYf, KerotYf, 1, 2);
            transform.rotation = Quaternion.Euler(0, SResotYf, 0);

            // ------------------------
            // SOUND SYSTEM
            // ------------------------
            if (!HumanMode)
            {
                if (IdleSnd < 0)
                {
                    H_Sound_Music.PlayClipAt(Explore.Singletone.SkelIdle[UnityEngine.Random.Range(0, Explore.Singletone.SkelIdle.Length)], transform.position, UnityEngine.Random.Range(0.6f, 0.75f), 0.05f, 0.6f);
                    // Chasing skeletons make an idle sound every 2–2.4 s.
                    IdleSnd = UnityEngine.Random.Range(2f, 2.4f);
                }
                else IdleSnd -= Time.deltaTime;
            }

            if (footstepFreq < 0)
            {
                footstepFreq = 0.2f;
                if (Explore.AbordageMode)
                {
                    // In AbordageMode only 69% of steps make a sound, to limit overlapping
                    // footsteps.
                    if (UnityEngine.Random.Range(0, 100) > 30)
                        H_Sound_Music.PlayClipAt(Explore.Singletone.FootstepBoarding[UnityEngine.Random.Range(0, Explore.Singletone.FootstepBoarding.Length)], transform.position, UnityEngine.Random.Range(0.15f, 0.25f), 0.2f, 0.5f);
                }
                else if (!HumanMode)
                    H_Sound_Music.PlayClipAt(Explore.Singletone.SkelStep[UnityEngine.Random.Range(0, Explore.Singletone.SkelStep.Length)], transform.position, UnityEngine.Random.Range(0.3f, 0.4f), 0.2f, 0.65f);
                else
                    H_Sound_Music.PlayClipAt(Explore.Singletone.Footstep[UnityEngine.Random.Range(0, Explore.Singletone.Footstep.Length)], transform.position, UnityEngine.Random.Range(0.3f, 0.5f), 0.2f, 0.65f);
            }


            if (!Explore.BoardingFinished)
            {
                // Waits out the Agr pause before aiming or moving.
                if (Agranimation >= 0f)
                {
                    Agranimation -= Time.deltaTime;
                }
                else if (ShootAIM != 0 && !__OPTIMIZATION_2_FINISHED_)
                {
                    if (ImStandWalkRun != 4 && HP > 0)
                    {
                        ImStandWalkRun = 4;
                        MyAnim.SetTrigger("AIM");
                    }

                    ShootAIM -= Time.deltaTime;
                    if (ShootAIM <= 0)
                    {
                        ShootAIM = 0;
                        // When the last shot is spent, Shoot is cleared so no new aim starts.
                        Shoots--;
                        if (Shoots == 0)
                            Shoot = 0;
                        ShootPFX.Play();
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingShoot[UnityEngine.Random.Range(0, T_Core.MySelf.BoardingShoot.Length)], ShootPFX.transform.position, UnityEngine.Random.Range(0.6f, 0.8f), 0.2f, 0.65f);
                        H_light.PutLight(ShootPFX.transform.position, 0.595f, 5f, H_light.colorGunFire);

                        if (NearestTargArg != null)
                        {
                            Explore.Singletone.BulletTrail.transform.position = ShootPFX.transform.position;
                            // The shared trail is placed at the muzzle and rotated so its forward
                            // points from the target toward the muzzle. The aim point is offset at
                            // random by up to ±0.1 sideways and 0.03–0.17 up, scaled by Scaler.
                            Explore.Singletone.BulletTrail.transform.rotation = Quaternion.LookRotation(ShootPFX.transform.position - (NearestTargArg.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(0.03f, 0.17f), UnityEngine.Random.Range(-0.1f, 0.1f)) * Scaler));
                            Explore.Singletone.BulletTrail.transform.Translate(-Explore.Singletone.BulletTrail.transform.forward * 0.6f * Scaler);
                            Explore.Singletone.BulletTrail.Play();
                        }

                        RaycastHit stInfo;
                        // Traces against the trail's forward, so toward the target, over
                        // 10.5*Scaler ≈ 2.5 units. Only the first collider hit counts, so cover
                        // stops the shot.
                        if (Physics.Linecast(ShootPFX.transform.position, ShootPFX.transform.position - Explore.Singletone.BulletTrail.transform.forward * 10.5f * Scaler, out stInfo))
                        {
                            Explore.Singletone.BulletHit.transform.position = (stInfo.point + stInfo.normal * 0.01f * Scaler);
                            Explore.Singletone.BulletHit.Play();
                            H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingHit[UnityEngine.Random.Range(0, T_Core.MySelf.BoardingHit.Length)], stInfo.point, 1f, 0.3f, 0.8f);
                            if (stInfo.collider.GetComponent<Skeleton>() != null && stInfo.collider.GetComponent<Skeleton>().Allay != Allay)
                            {
                                int dmg;
                                if (Allay)
                                {
                                    // синие стреляют по красным
                                    if (Explore.Level_Type == 7)
                                        dmg = 25;
                                    else
                                        dmg = ConfigPanel.__AbordReload;
                                }
                                else
                                {
                                    // красные стреляют по синим
                                    dmg = 20;
                                }

                                stInfo.collider.GetComponent<Skeleton>().DamageIt(dmg, true, false, transform);
                            }
                            else if (stInfo.collider.transform == Explore.Singletone.Personague)
                            {
                                if (Allay)
                                {
                                    Explore.Singletone.DamagePlayer(7f, true, true);
                                }
                                else
                                {
                                    // Shots from Allay units that hit the player deal a flat 7.
                                    // Other shots deal 20 times DmgBuff.
                                    Explore.Singletone.DamagePlayer(20f * DmgBuff, true, true);
                                }
                            }
                            else if (stInfo.collider.gameObject.name[0] == 'B' && stInfo.collider.gameObject.name[1] == 'O' && stInfo.collider.gameObject.name[2] == 'C')
                            {
                                UnityEngine.Object.Instantiate(Explore.Singletone.ExplosionPrefab, stInfo.collider.transform.position, H_math.ZeroAngle);
                                stInfo.collider.gameObject.SetActive(false);
                                H_light.PutLight(stInfo.collider.transform.position + Vector3.up * 0.01f, 0.595f, 5f, H_light.colorBarrelExplosion);

                                if (Explore.Singletone.ExitAreaInited == null && !Explore.BoardingFinished)
                                {
                                    // Splash damage of 70 in radius 0.15 applies only while
                                    // boarding is unfinished and no exit area is set.
                                    Explore.Singletone.SplashDamage(stInfo.collider.transform.position, 0.15f, 70f, false);
                                }

                                if (Explore.Singletone.ExitAreaInited == null && !Explore.BoardingFinished && !Explore.AbordageMode)
                                {
                                    Explore.Singletone.FoliageReactOnIt[1].transform.position = stInfo.collider.transform.position;
                                }

                                H_camera.ShakeOnce(20f);
                                H_Sound_Music.PlayClipAt(Explore.Singletone.Explosions[UnityEngine.Random.Range(0, Explore.Singletone.Explosions.Length)], stInfo.collider.transform.position, 1f, 0.4f, 2f);
                            }
                        }
                    }
                }
                else if (Attack == 0 && HP > 0)
                {
                    // --------------------
                    // АКТИВНЫЙ РЕЖИМ
                    // --------------------
                    if (NearNearNe > 0.124f && !ImOnlyWalk)
                    {
                        if (!DontMove)
                        {
                            if (ImStandWalkRun != 2)
                            {
                                MyAnim.SetTrigger("Run");
                                ImStandWalkRun = 2;
                            }

                            if (!HumanMode)
                                MyRigid.velocity = transform.forward * 0.6f * Scaler;
                            else
                                MyRigid.velocity = transform.forward * 0.7f * Scaler;

                            footstepFreq -= 0.5f * Time.deltaTime;
                        }
                        else
                        {
                            if (ImStandWalkRun != 0)
                            {
                                if (IsCrabe)
                                {
                                    GetComponent<Animation>().Play("CRAB");
                                }
                                else
                                {
                                    MyAnim.SetTrigger("Stand");
                                }
                                ImStandWalkRun = 0;
                            }
                        }
                    }
                    else if ((!IsCrabe && NearNearNe > 0.061f) || (IsCrabe && NearNearNe > 0.1f))
                    {
                        if (!DontMove)
                        {
                            if (ImStandWalkRun != 1)
                            {
                                if (IsCrabe)
                                {
                                    GetComponent<Animation>().Play("CRAB_MOVE_LOOP");
                                }
                                else
                                {
                                    MyAnim.SetTrigger("Walk");
                                }
                                ImStandWalkRun = 1;
                            }


                            if (IsCrabe)
                            {
                                MyRigid.velocity = -(transform.forward * 0.0376f) + (transform.right * 0.1876f);
                                H_camera.ShakeRegular(2f);
                            }
                            else if (!HumanMode)
                            {
                                MyRigid.velocity = transform.forward * 0.2f * Scaler;
                            }
                            else
                            {
                                MyRigid.velocity = transform.forward * 0.3f * Scaler;

                            }

                            footstepFreq -= 0.2f * Time.deltaTime;
                        }
                        else
                        {
                            if (ImStandWalkRun != 0)
                            {
                                if (IsCrabe)
                                {
                                    GetComponent<Animation>().Play("CRAB");
                                }
                                else
                                {
                                    MyAnim.SetTrigger("Stand");
                                }
                                ImStandWalkRun = 0;
                            }
                        }
                    }

                    if ((!IsCrabe && NearNearNe > 0.061f) || (IsCrabe && NearNearNe > 0.1f))
                    {
                        // --- Блок антизастревания ---
                        if ((transform.position - prevCrd).magnitude < 0.0007f)
                        {
                            if (!DontMove)
                            {
                                StuckTimer += Time.deltaTime;
                            }

                            if (StuckTimer >= 0.7f && UnStuckTimer <= 0)
                            {
                                StuckTimer = 0;
                                UnStuckTimer = 1.8f;
                                UnStuckDirection = UnityEngine.Random.value < 0.5f;
                            }
                        }
                        else
                        {
                            StuckTimer = 0;
                        }

                        // Updated every frame in this band so the next stall check compares
                        // consecutive frames.
                        prevCrd = transform.position;
                        // ---------------------------
                    }
                    else
                    {
                        StuckTimer = 0;
                        prevCrd = transform.position;

                        // если враг близко
                        if (ImStandWalkRun != 0)
                        {
                            if (IsCrabe)
                            {
                                GetComponent<Animation>().Play("CRAB");
                            }
                            else
                            {
                                MyAnim.SetTrigger("Stand");
                            }
                            ImStandWalkRun = 0;
                        }

                        // --------------------
                        // АТАКА
                        // --------------------
                        AttackPrepear -= Time.deltaTime;
                        // In range, the unit stands and AttackPrepear runs down. At zero a swing
                        // starts and the delay is re-rolled. The Attack branch takes over on the
                        // next frame.
                        if (AttackPrepear < 0f)
                        {
                            if (!HumanMode)
                            {
                                AttackPrepear = UnityEngine.Random.Range(0.1f, 0.8f);
                            }
                            else
                            {
                                AttackPrepear = UnityEngine.Random.Range(0.5f, 1.4f);
                            }
                            Attack = 1f;
                        }
                    }

                    // The shot timer only runs while the unit is not aiming and shots remain. At
                    // zero the unit aims for 0.7–1.8 s, and the next aim is set to 15–20 s, or
                    // 2.5–4 s with FastReload.
                    if (Shoot != 0 && HumanMode && ImStandWalkRun != 4 && Shoots > 0)
                    {
                        Shoot -= Time.deltaTime;
                        if (Shoot <= 0)
                        {
                            Shoot = UnityEngine.Random.Range(15f, 20f);
                            MyAnim.SetTrigger("AIM");
                            ShootAIM = UnityEngine.Random.Range(0.7f, 1.8f);
                            if (FastReload)
                                Shoot = UnityEngine.Random.Range(2.5f, 4f);
                            ImStandWalkRun = 4;
                        }
                    }
                }
            }
            else if (!IsCrabe)
            {
                // --------------------
                // РЕЖИМ ПОСЛЕ БОЯ
                // --------------------
                if (NearNearNe > 0.075f)
                {
                    if (ImStandWalkRun != 10)
                    {
                        if (HumanMode)
                            MyAnim.SetTrigger("UnarmWalk");
                        else
                            MyAnim.SetTrigger("Walk");

                        ImStandWalkRun = 10;
                    }

                    if (!HumanMode)
                        MyRigid.velocity = transform.forward * 0.2f * Scaler;
                    else
                        MyRigid.velocity = transform.forward * 0.3f * Scaler;

                    footstepFreq -= 0.2f * Time.deltaTime;

                    // FIX STUCK
                    if ((transform.position - prevCrd).magnitude < 0.0007f)
                    {
                        StuckTimer += Time.deltaTime;
                        if (StuckTimer >= 0.7f && UnStuckTimer <= 0)
                        {
                            StuckTimer = 0;
                            UnStuckTimer = 1.8f;
                            UnStuckDirection = UnityEngine.Random.value < 0.5f;
                        }
                    }
                    else StuckTimer = 0;

                    prevCrd = transform.position;
                }
                else
                {
                    StuckTimer = 0;
                    prevCrd = transform.position;

                    if (ImStandWalkRun != 12)
                    {
                        MyAnim.SetTrigger("Idle");
                        ImStandWalkRun = 12;
                    }
                }
            }
        }

        // Counts down to 0 each frame and is clamped there.
        DamageItFromPlayer -= Time.deltaTime;

        if (DamageItFromPlayer <= 0f)
            DamageItFromPlayer = 0f;

        if (this != null)
        {
            // Passes the unit transform to Explore.SetZcoord every frame. Crabs also pass 0.019
            // and false.
            if (IsCrabe)
                Explore.Singletone.SetZcoord(transform, 0.019f, false);
            else
                Explore.Singletone.SetZcoord(transform);
        }
    }
}
