/*
 * Turns an event command's fight parameters into enemy ships. SpawnEnemyShip either places real
 * ships around the player's ship or, when the map was not opened, queues them in the Events init
 * arrays. AutoFight settles the same kind of fight without any ships: it spends cannonballs from
 * the hold, grants loot, reputation, kills and XP, and damages the player's ship. Both read the
 * command at localEVE.SCR[localEx], where param_int[2] scales a hull-point budget, param_int[3]
 * and param_int[4] give one or two sides, and a non-empty param_int_extra1 replaces budget-based
 * picking with an explicit ship list. Shared game state is reached through statics such as T_Core,
 * Events, SavesManager and NewControlling, and DecreaseShipParams returns a copy of a ship's stats
 * scaled to 70 percent.
 */
using UnityEngine;
using AWE_global;

/// <summary>
/// Holds only static methods and no instance state, so nothing here depends on a scene object of
/// this type existing.
/// </summary>
public class EventShipSpawner : MonoBehaviour
{

    /// <summary>
    /// localEx selects the command inside localEVE.SCR whose parameters drive the spawn.
    /// MapOpenedPass picks the delivery: true creates ships at once through InitShipAsPlayer, false
    /// writes them into the Events.Singletone init_* slots for later creation. With a non-empty
    /// param_int_extra1 every list entry becomes one ship. Otherwise ships are picked from the
    /// enemy catalog against a hull budget.
    /// </summary>
    public static void SpawnEnemyShip(NewEvent localEVE, int localEx, bool MapOpenedPass)
    {

      

        // Returns before touching any state, so FightBarEventCurrent, speeds and RequestEscape
        // stay as they were while in town.
        if (Events.InTown) { return; };

        // Weighted hull rating of the player's ship, with current hull counted three times and
        // maximum hull once. Example: case_HP 600 and Max_HP_case 1000 give (1800 + 1000) / 4 =
        // 700.
        float HPraiting_line = (float)(T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) / 4f;



        // A value of -1 in these locals means "no such side". The second pair stays -1 unless
        // param_int[4] names a second side.
        int boarding_frac_to_spawn = -1;
        int Hbf_other_else = -1;
        int targetFracAI = -1;
        int targetFracAI_else = -1;

        // Set before the tournament check below, so the current fight event is recorded even when
        // tournament mode spawns nothing.
        Events.FightBarEventCurrent = localEVE;
        // Both locals get the first side's code plus 100. For example, param_int[3] = 4 gives 104.
        // The steps below may strip that offset from boarding_frac_to_spawn, but targetFracAI
        // keeps it and is later passed as the AI faction.
        targetFracAI = boarding_frac_to_spawn = (localEVE.SCR[localEx].param_int[3] + 100);
        if (localEVE.SCR[localEx].param_int[4] != -1)
        {
            // The second side is coded with plus 200. For example, 5 gives 205. Subtracting 200
            // later recovers the base index for comparison with the player's FracIndex.
            targetFracAI_else = Hbf_other_else = (localEVE.SCR[localEx].param_int[4] + 200);


        };

        // With a single side, the 100 offset is removed only when that side is the player's own
        // faction and the map was not opened. With the map opened, the offset code is kept even
        // for the player's faction.
        if (Hbf_other_else == -1)
        {

            if (boarding_frac_to_spawn - 100 == T_Core.MyShip.FracIndex)
            {
                if (!MapOpenedPass)
                {
                    boarding_frac_to_spawn = boarding_frac_to_spawn - 100;
                }

            };



        }
        else
        if (boarding_frac_to_spawn - 100 == T_Core.MyShip.FracIndex)
        {
            // With two sides, only the first side that matches the player's faction loses its
            // offset, because the else-if stops at the first match. targetFracAI and
            // targetFracAI_else still hold the offset codes.
            boarding_frac_to_spawn = boarding_frac_to_spawn - 100;

        }
        else
        if (Hbf_other_else - 200 == T_Core.MyShip.FracIndex)
        {
            Hbf_other_else = Hbf_other_else - 200;
        };

        // Size factor derived from the command's percentage. Example: param_int[2] = 100 gives
        // 1.0. With a second side this becomes 1.35, a random 0.35 makes it 0.4725, and a
        // difficulty of 1 leaves it at 0.4725.
        float ChoiceSize = ((float)(localEVE.SCR[localEx].param_int[2]) * 0.01f);
        if (Hbf_other_else != -1)
        {
            ChoiceSize *= 1.35f;
        };

        // The float overload of Random.Range is used here, so the factor falls anywhere between
        // 0.3 and 0.4, and two calls with the same command give different budgets.
        ChoiceSize *= Random.Range(0.3f, 0.4f);
        ChoiceSize *= SavesManager.Instance.Settings.difficulty;



        // After the global map, the player's ship is set moving: speed icon 100, current speed 0.6
        // and target speed 1. The town branch would stop it instead.
        if (MapOpenedPass)
        {
            if (Events.InTown)
            {
                NewControlling.singletone.Set_spd_Icon(0);
                T_Core.MyShip.Ship_CurrentSpeed = 0;
                T_Core.MyShip.Ship_TargetSpeed = 0;
            }
            else
            {
                NewControlling.singletone.Set_spd_Icon(100);
                T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                T_Core.MyShip.Ship_TargetSpeed = 1;
            };
        };



        // Tournament mode skips everything below, so no ships are spawned or queued and
        // RequestEscape is left untouched.
        if (!H_Network.TournamentMode)
        {
        Events.RequestEscape = 1;

        // Explicit list mode. param_ship, param_loot and, when non-empty, param_reward_repair and
        // param_reward_recruitment are indexed by the same i as param_int_extra1, so each must
        // have at least as many entries.
        if (localEVE.SCR[localEx].param_int_extra1.Count > 0)
        {

            //это новый механизм спавна, на случай если мы задали конкретные парамтары для боярдшкл

            float X = T_Core.MyShip.transform.position.x;
            float Z = T_Core.MyShip.transform.position.z;
            // Starting bearing is the player's rotation plus 180 degrees, which points behind the
            // ship. With the map opened it is taken from the global map marker instead.
            float RotDefault = T_Core.MyShip.Ship_RotationCurr360 + 180;
            if (MapOpenedPass)
            {
                //если карта была открыта, то мы не регулируем извне направление движения
                //и нам нужно это узнать, чтобы пустить боярдшки сзади

                RotDefault = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90;
            }

            // Separate per-side counters widen each later ship's offset by 5 more degrees than the
            // previous ship on the same side.
            int used_ShouldRunLeftBoardShipCount = 0;
            int used_ShouldRunRightBoardShipCount = 0;
                // The spawn radius used below is 20 + dist. That is 23 units after the map and 32
                // units otherwise.
                float dist = 3f;
                if (!MapOpenedPass)
                {
                    dist += 9;
                };

               
                // These are int overloads, so angle_factor is 10 to 89 and angle_factor2 is -30 to
                // 69. They are drawn once and shared by every ship in the list.
                float angle_factor = Random.Range(10, 90);
                float angle_factor2 = Random.Range(-30, 70);
                // RotDefault is never reset inside this loop, so each ship is offset from where
                // the previous one ended up. Example: with angle_factor 40, two left entries turn
                // the bearing by 40 and then by 45 more, ending 85 degrees from the start.
                for (int i = 0; i < localEVE.SCR[localEx].param_int_extra1.Count; i++)
                {
                    //если Left то разброс будет (-) если ShouldRunRight то разброс будет (+)
                    if (localEVE.SCR[localEx].param_int_extra1[i] == 0)
                    {
                        // Entry value 0 swings the bearing one way. Any other value, including 1
                        // and 2, swings it the other way.
                        RotDefault -= angle_factor + (used_ShouldRunLeftBoardShipCount * 5);
                        used_ShouldRunLeftBoardShipCount++;
                    }
                    else
                    {
                        RotDefault += angle_factor + (used_ShouldRunRightBoardShipCount * 5);
                        used_ShouldRunRightBoardShipCount++;
                    };

                    // Probes for free space: when anything is under the spot, the bearing keeps
                    // turning by 7 degrees on the same side until a clear spot is found.
                    int loopCrashchecker = 0;
                    while (true)
                    {
                        loopCrashchecker++;
                        // Three probe points on the spawn circle, at the bearing and 8 degrees to
                        // each side, are raised to height 10. The checked spot therefore covers
                        // some width rather than a single point.
                        Vector3 left = new Vector3(X + (H_math.GRADsin(RotDefault - 8) * (20f + dist)), 10f, Z + (H_math.GRADcos(RotDefault - 8) * (20f + dist)));
                        Vector3 center = new Vector3(X + (H_math.GRADsin(RotDefault) * (20f + dist)), 10f, Z + (H_math.GRADcos(RotDefault) * (20f + dist)));
                        Vector3 right = new Vector3(X + (H_math.GRADsin(RotDefault + 8) * (20f + dist)), 10f, Z + (H_math.GRADcos(RotDefault + 8) * (20f + dist)));

                        // Each ray goes straight down 12 units from y = 10, reaching y = -2. A hit
                        // under any of the three points counts as blocked.
                        if ((Physics.Raycast(center, -Vector3.up, 12f) || Physics.Raycast(left, -Vector3.up, 12f) || Physics.Raycast(right, -Vector3.up, 12f)))
                        {
                            if (localEVE.SCR[localEx].param_int_extra1[i] == 0)
                            {
                                // Turning away on the ship's own side keeps left and right entries
                                // from being pushed across the player's wake onto each other.
                                RotDefault -= 7f;
                            }
                            else
                            {
                                RotDefault += 7f;
                            };
                        }
                        else
                        {
                            break;
                        }
                        // The loop stops after the 21st probe. The bearing left at that point is
                        // used for the spawn whether or not it was found clear.
                        if (loopCrashchecker > 20)
                        {
                            break;
                        };
                    };

                    // Immediate spawn: the ship is created now and becomes the aggro and vision
                    // target.
                    if (MapOpenedPass)
                    {
                        Events.Singletone.InitEventThis = null;
                        bool do_qwest = false;
                        if (localEVE != null)
                        {
                            do_qwest = localEVE.HAVE_QWEST || localEVE.IS_LEGEND;
                        };

                        // The extra1 value picks the faction code. 0 keeps the catalog faction, 1
                        // adds 100 and 2 adds 200, while any other value also keeps the base code.
                        int frac_to = localEVE.SCR[localEx].param_ship[i].Fraction;

                        if (localEVE.SCR[localEx].param_int_extra1[i] == 1)
                        {
                            frac_to = frac_to + 100;
                        };

                        if (localEVE.SCR[localEx].param_int_extra1[i] == 2)
                        {
                            frac_to = frac_to + 200;
                        };

                       // Overwritten per entry, so in list mode the spawned faction and the AI
                       // faction passed below are the same value.
                       targetFracAI = frac_to;


                        // The position lies on the spawn circle at the final bearing, and the
                        // heading is the bearing plus angle_factor2. The loot passed is this
                        // entry's param_loot.
                        T_Core.MySelf.InitShipAsPlayer(localEVE.SCR[localEx].param_ship[i], 0, frac_to, X + (H_math.GRADsin(RotDefault) * (20f + dist)), Z + (H_math.GRADcos(RotDefault) * (20f + dist)), RotDefault + angle_factor2, false, true, 0.7f, do_qwest, false, targetFracAI, localEVE.SCR[localEx].param_loot[i]);
                      
                        // The repair and recruitment lists are treated as optional as a pair. When
                        // recruitment is non-empty, both are read at index i.
                        if (localEVE.SCR[localEx].param_reward_recruitment.Count > 0)
                        {
                            T_Core.LastSpounedShip.isDisabledRepair = localEVE.SCR[localEx].param_reward_repair[i];
                            T_Core.LastSpounedShip.isDisabledRecruitment = localEVE.SCR[localEx].param_reward_recruitment[i];
                        };
                        // Each spawned ship overwrites the aggro and vision targets, so after the
                        // loop the last entry is the one targeted.
                        NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                        NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                        // Closes the journal if it is showing, so it does not stay over the fight.
                        if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                        {
                            Journal.singletone.Close_Journal();
                        };

                        T_Core.LastSpounedShip.InitedFromHere = localEVE;

                    }
                    else
                    {


                        // Queue path. init_count is incremented before use, so the slot written is
                        // the new count value.
                        Events.Singletone.InitEventThis = localEVE;
                        Events.init_count += 1;



                        int frac_to = localEVE.SCR[localEx].param_ship[i].Fraction;

                        if (localEVE.SCR[localEx].param_int_extra1[i] == 1)
                        {
                            frac_to = frac_to + 100;
                        };

                        if (localEVE.SCR[localEx].param_int_extra1[i] == 2)
                        {
                            frac_to = frac_to + 200;
                        };

                        targetFracAI = frac_to;



                        // When the queue is close to full, the increment is undone and this ship
                        // is dropped. Example: with arrays of length 10, an incremented count of 9
                        // is rolled back to 8 and nothing is written.
                        if (Events.init_count >= Events.Singletone.init_as_quest.Length - 1)
                        {
                            Events.init_count -= 1;
                        }
                        else
                        {
                            // The quest flag is taken from initEventThis: false when it is null,
                            // otherwise HAVE_QWEST or IS_LEGEND.
                            if (Events.Singletone.initEventThis == null)
                            {
                                Events.Singletone.init_as_quest[Events.init_count] = false;
                            }
                            else
                            {
                                Events.Singletone.init_as_quest[Events.init_count] = Events.Singletone.initEventThis.HAVE_QWEST || Events.Singletone.initEventThis.IS_LEGEND;
                            };
                            // Queued ships from the explicit list are marked false here, while the
                            // budget path below marks its queued ships true.
                            Events.Singletone.init_as_questChangeTeam[Events.init_count] = false;
                            Events.Singletone.init_frac[Events.init_count] = frac_to;
                            // Queued ships get the bearing plus a fixed 20 degrees as heading, not
                            // the random angle_factor2 used for immediate spawns.
                            Events.Singletone.init_angle[Events.init_count] = RotDefault + 20f;
                            // The stored position is the spawn-circle point as a Vector2 of world
                            // x and z.
                            Events.Singletone.init_coord[Events.init_count] = new Vector2(X + (H_math.GRADsin(RotDefault) * (20f + dist)), Z + (H_math.GRADcos(RotDefault) * (20f + dist)));
                            Events.Singletone.init_param[Events.init_count] = localEVE.SCR[localEx].param_ship[i];
                            Events.Singletone.init_initial_frac[Events.init_count] = targetFracAI;

                            Events.Singletone.init_loot[Events.init_count] = localEVE.SCR[localEx].param_loot[i];

                            // Boarding reward slots are written only when the command has reward
                            // lists. Otherwise the slot keeps whatever it held before.
                            if (localEVE.SCR[localEx].param_reward_recruitment.Count > 0)
                            {

                                Events.Singletone.init_boarding_reward_recruitment[Events.init_count] = localEVE.SCR[localEx].param_reward_recruitment[i];
                                Events.Singletone.init_boarding_reward_repair[Events.init_count] = localEVE.SCR[localEx].param_reward_repair[i];

                            };
                        };
                    };
                }

            }
            else
            {


                // The position of "Titanic" in the enemy catalog is used as an exclusive upper
                // bound. Ships listed at or after it never enter the normal budget search, so
                // catalog order matters.
                int enemy_maxSize_index = ShipListLoader.SingletoneEnemy.ShipParams.FindIndex(
            delegate (ShipParams x)
            {
                return x.ID == "Titanic";

            });

                // The position of "Junk1" marks where the alternative range starts. That range
                // runs to the end of the catalog.
                int enemy_junk1_index = ShipListLoader.SingletoneEnemy.ShipParams.FindIndex(
             delegate (ShipParams x)
             {
                 return x.ID == "Junk1";

             });


                //если мы не задали конкретный параметры стартового размещения боярдшек то генерик модель, напоминаю что боярдшки создаются исходя из общего
                //рейтинга угрозы, нашего корабля, и иногда получается так что при приближении к корвету вам навстречу выходит говно на спичках
                int cnt_enemy = 1;

                // One side means one pass, and a second side adds a second pass. z = 0 spawns the
                // first side and z = 1 spawns the second.
                if (Hbf_other_else != -1)
                {
                    cnt_enemy += 1;
                };


                for (int z = 0; z < cnt_enemy; z++)
                {




                    // Hull budget for this side. Example: rating 700 and ChoiceSize 0.4725 give
                    // round(330.75) = 331.
                    int my_break = Mathf.RoundToInt(HPraiting_line * ChoiceSize);

                    if (Hbf_other_else != -1)
                    {

                        // The side that is not the player's faction gets 0.11 added to its size
                        // factor. Example: 700 × 0.5825 = 407.75, which rounds to 408 instead of
                        // 331.
                        if (T_Core.MyShip.FracIndex == boarding_frac_to_spawn || T_Core.MyShip.FracIndex == boarding_frac_to_spawn - 100)
                        {

                            if (z == 1)
                            {

                                my_break = Mathf.RoundToInt(HPraiting_line * (ChoiceSize + 0.11f));

                            }

                        };

                        if (T_Core.MyShip.FracIndex == Hbf_other_else || T_Core.MyShip.FracIndex == Hbf_other_else - 200)
                        {

                            if (z == 0)
                            {
                                my_break = Mathf.RoundToInt(HPraiting_line * (ChoiceSize + 0.11f));

                            }

                        };

                    };





                    // The first pick must fit under 90 percent of 90 percent of the budget.
                    // Example: 331 gives safe_th = round(297.9) = 298 and a cap of 268.2, so the
                    // largest ship of 268 hull or less wins.
                    int safe_th = Mathf.RoundToInt((float)my_break * 0.9f);



                    // Tracks the largest hull accepted so far in the current search. The strict
                    // greater-than keeps the earliest ship among equal hulls.
                    int hp_fromhight = 0;



                    // Stays true until any ship is chosen for this side. The fallback of taking
                    // the first matching ship therefore only rescues the first pick, and a later
                    // pick that fits nothing ends the side.
                    bool error = true;
                    // Drawn once per side, so every ship of one side shares the same base swing
                    // and heading offset.
                    float angle_factor = Random.Range(10, 90);
                    float angle_factor2 = Random.Range(-30, 70);
                    // Up to four ships per side. Passes 0 and 1 always try, and passes 2 and 3 try
                    // only on a random roll.
                    for (int i = 0; i < 4; i++)
                    {

                        // Random.Range(0, 100) with ints returns 0 to 99, so values 71 to 99 let
                        // the pass run. That is a 29 in 100 chance each.
                        if (i == 2 || i == 3)
                        {
                            int shi = Random.Range(0, 100);

                            if (shi > 70)
                            {

                            }
                            else
                            {
                                continue;
                            }
                        };

                        // The second side uses the second code and its own AI faction. Both may
                        // differ from the stripped spawn code.
                        int frac = boarding_frac_to_spawn;
                        int fracAI = targetFracAI;
                        if (z != 0)
                        {
                            frac = Hbf_other_else;
                            fracAI = targetFracAI_else;
                        };


                        // The position and bearing are rebuilt for every pass. Ships of one side
                        // fan out by i × 5 degrees from the same base instead of accumulating as
                        // in list mode.
                        float X = T_Core.MyShip.transform.position.x;
                        float Z = T_Core.MyShip.transform.position.z;
                        float RotDefault = T_Core.MyShip.Ship_RotationCurr360 + 180;
                        if (MapOpenedPass)
                        {
                            RotDefault = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90;
                        };

                        if (z == 0)
                        {
                            RotDefault -= angle_factor + (i * 5);
                        }
                        else
                        {


                            RotDefault += angle_factor + (i * 5);
                        };

                        ShipParams currentShip = null;
                        // On any map other than number 3, the search uses the range before
                        // "Titanic". On map 3 it does so only when Random.value exceeds 0.85, and
                        // otherwise it uses the "Junk1" range.
                        if (SavesManager.Profile.map.currentMapNumber != 3 || (Random.value > 0.85f))
                        {
                            for (int j = 0; j < enemy_maxSize_index; j++)
                            {
                                // A catalog ship matches when its Fraction equals the code itself
                                // or the code minus 100 or 200, so offset codes still find ships
                                // of the base faction.
                                if (ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 100 || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 200)
                                {
                                    if (ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case > hp_fromhight && ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case <= (float)(safe_th) * 0.9f)
                                    {
                                        hp_fromhight = ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case;
                                        currentShip = ShipListLoader.SingletoneEnemy.ShipParams[j];
                                        error = false;
                                    };
                                };
                            };

                            // When nothing fit the cap and nothing was picked yet for this side,
                            // the first matching ship in range is taken regardless of its size.
                            if (currentShip == null && error)
                            {

                                for (int j = 0; j < enemy_maxSize_index; j++)
                                {
                                    if (ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 100 || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 200)
                                    {
                                        currentShip = ShipListLoader.SingletoneEnemy.ShipParams[j];
                                        error = false;



                                        break;
                                    };
                                };
                            };


                        }
                        else
                        {
                            // Alternative range from "Junk1" to the catalog end, with the same cap
                            // rule as the normal search.
                            for (int j = enemy_junk1_index; j < ShipListLoader.SingletoneEnemy.ShipParams.Count; j++)
                            {
                                if (ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 100 || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 200)
                                {
                                    if (ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case > hp_fromhight && ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case <= (float)(safe_th) * 0.9f)
                                    {
                                        hp_fromhight = ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case;
                                        currentShip = ShipListLoader.SingletoneEnemy.ShipParams[j];
                                        error = false;
                                    };
                                };
                            };

                        };

                        // Runs after either search. A first pick that found nothing in the normal
                        // range can therefore still come from the "Junk1" range.
                        if (currentShip == null && error)
                        {

                            for (int j = enemy_junk1_index; j < ShipListLoader.SingletoneEnemy.ShipParams.Count; j++)
                            {
                                if (ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 100 || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 200)
                                {
                                    currentShip = ShipListLoader.SingletoneEnemy.ShipParams[j];
                                    error = false;

                                    break;
                                };
                            };
                        };



                        // No ship found ends this side, including any remaining random passes.
                        if (currentShip == null)
                        {
                            break;
                        }
                        else
                        {

                        };

                        // The chosen hull is spent from the budget, and the next cap is 90 percent
                        // of what is left. Example: 331 − 268 = 63, so the next ship must have at
                        // most 56.7 hull.
                        my_break -= currentShip.Base_MaxHP_Case;
                        safe_th = my_break;
                        hp_fromhight = 0;


                        float dist = 3f;

                        if (!MapOpenedPass)
                        {
                            dist += 9;
                        };

                        int loopCrashchecker = 0;
                        // The same free-space probing as in list mode, but the side probes are 13
                        // degrees apart and the turn direction depends on the side z.
                        while (true)
                        {
                            loopCrashchecker++;
                            Vector3 left = new Vector3(X + (H_math.GRADsin(RotDefault - 13) * (20f + dist)), 10f, Z + (H_math.GRADcos(RotDefault - 13) * (20f + dist)));
                            Vector3 center = new Vector3(X + (H_math.GRADsin(RotDefault) * (20f + dist)), 10f, Z + (H_math.GRADcos(RotDefault) * (20f + dist)));
                            Vector3 right = new Vector3(X + (H_math.GRADsin(RotDefault + 13) * (20f + dist)), 10f, Z + (H_math.GRADcos(RotDefault + 13) * (20f + dist)));

                            if ((Physics.Raycast(center, -Vector3.up, 12f) || Physics.Raycast(left, -Vector3.up, 12f) || Physics.Raycast(right, -Vector3.up, 12f)))
                            {
                                if (z == 0)
                                {
                                    RotDefault -= 7f;
                                }
                                else
                                {
                                    RotDefault += 7f;
                                };
                            }
                            else
                            {
                                break;
                            }
                            if (loopCrashchecker > 20)
                            {
                                break;
                            };
                        };

                        // Immediate spawn of a catalog ship with no loot list, using fracAI as the
                        // AI faction.
                        if (MapOpenedPass)
                        {
                            bool do_qwest = false;
                            if (localEVE != null)
                            {
                                do_qwest = localEVE.HAVE_QWEST || localEVE.IS_LEGEND;
                            };

                            Ship mm = T_Core.MySelf.InitShipAsPlayer(currentShip, 0, frac, X + (H_math.GRADsin(RotDefault) * (20f + dist)), Z + (H_math.GRADcos(RotDefault) * (20f + dist)), RotDefault + angle_factor2, false, true, 0.7f, do_qwest, false, fracAI, null);

                            NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                            NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                            if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                            {
                                Journal.singletone.Close_Journal();
                            };

                            T_Core.LastSpounedShip.InitedFromHere = localEVE;



                        }
                        else
                        {
                            // Queue path for budget ships. It uses the same increment-then-write
                            // slot scheme as list mode.
                            Events.Singletone.InitEventThis = localEVE;
                            Events.init_count += 1;
                            Events.Singletone.init_as_questChangeTeam[Events.init_count] = true;




                            // Drops the ship and undoes the increment once the count reaches the
                            // array length.
                            if (Events.init_count >= Events.Singletone.init_as_quest.Length)
                            {
                                Events.init_count -= 1;
                            }
                            else
                            {
                                if (Events.Singletone.initEventThis == null)
                                {
                                    Events.Singletone.init_as_quest[Events.init_count] = false;
                                }
                                else
                                {
                                    Events.Singletone.init_as_quest[Events.init_count] = Events.Singletone.initEventThis.HAVE_QWEST || Events.Singletone.initEventThis.IS_LEGEND;
                                };
                                Events.Singletone.init_frac[Events.init_count] = frac;
                                Events.Singletone.init_angle[Events.init_count] = RotDefault + 20f;
                                Events.Singletone.init_coord[Events.init_count] = new Vector2(X + (H_math.GRADsin(RotDefault) * (20f + dist)), Z + (H_math.GRADcos(RotDefault) * (20f + dist)));
                                // Only catalog data is queued here. Loot and boarding reward slots
                                // are not written in this path.
                                Events.Singletone.init_param[Events.init_count] = currentShip;
                                Events.Singletone.init_initial_frac[Events.init_count] = fracAI;
                            };

                        };




                    };
                };



            };
        };
    }




    /// <summary>
    /// Resolves an event fight without spawning. Each enemy is beaten only if the hold has enough
    /// strong cannonballs. A win gives loot, a kill, morale, reputation changes, quest counters, XP
    /// and light damage, while a loss gives heavier damage only. It always ends by flagging the
    /// event's answer and saving.
    /// </summary>
    public static void AutoFight(NewEvent localEVE, int localEx)
    {

        int Ch_xp = 0;


        // The same weighted hull rating as in SpawnEnemyShip. For example, current 600 and maximum
        // 1000 give 700.
        float HPraiting_line = (float)(T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) / 4f;



        int enemyFrac_first = -1;
        int enemyFrac_second = -1;

        // The sides are coded like the spawner, with plus 100 for the first side and plus 200 for
        // the second.
        enemyFrac_first = (localEVE.SCR[localEx].param_int[3] + 100);
        if (localEVE.SCR[localEx].param_int[4] != -1)
        {
            enemyFrac_second = (localEVE.SCR[localEx].param_int[4] + 200);


        };

        // Only with two sides does a code that matches the player's faction get replaced by the
        // player's FracIndex itself. That marks the side as friendly for the checks further down.
        if (enemyFrac_second != -1)
        {
            if (enemyFrac_first - 100 == T_Core.MyShip.FracIndex || enemyFrac_first - 200 == T_Core.MyShip.FracIndex)
            {
                enemyFrac_first = T_Core.MyShip.FracIndex;
            };

            if (enemyFrac_second - 100 == T_Core.MyShip.FracIndex || enemyFrac_second - 200 == T_Core.MyShip.FracIndex)
            {
                enemyFrac_second = T_Core.MyShip.FracIndex;
            };
        };



        // The same randomized size factor as the spawner, so two runs of one command can produce
        // different enemy lists.
        float ChoiceSize = ((float)(localEVE.SCR[localEx].param_int[2]) * 0.01f);
        if (enemyFrac_second != -1)
        {
            ChoiceSize *= 1.35f;
        };
        ChoiceSize *= Random.Range(0.3f, 0.4f);
        ChoiceSize *= SavesManager.Instance.Settings.difficulty;



        // Camera shake and hit sounds stand in for the fight. The clip indexing needs
        // T_Core.MySelf.Hit to hold at least three clips.
        H_camera.ShakeOnce(30f);




        H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[0], Vector3.zero, Random.Range(0.1f, 0.5f), 20.2f, 20f);


        H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[1], Vector3.zero, Random.Range(0.1f, 0.5f), 20.2f, 30f);


        H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[Random.Range(2, 3)], Vector3.zero, Random.Range(0.1f, 0.5f), 20.2f, 40f);



        // Explicit list mode: each entry is resolved on its own against the cannonballs in the
        // hold.
        if (localEVE.SCR[localEx].param_int_extra1.Count > 0)
        {

            for (int i = 0; i < localEVE.SCR[localEx].param_int_extra1.Count; i++)
            {

                // Only entries with an extra1 value of 1 or more are fought. Entries with 0 cause
                // no damage, loot or kill.
                if (localEVE.SCR[localEx].param_int_extra1[i] >= 1)
                {

                    // Cannonballs needed are one per 7 hull points, using integer division.
                    // Example: 350 hull needs 50 and 349 needs 49.
                    int yard_count = localEVE.SCR[localEx].param_ship[i].Base_MaxHP_Case / 7;


                    int ps_cnt = 0;
                    // Counts hold items that are cannonballs with _damage_case above 3. The
                    // itemCount, itemWhere and itemProduct arrays are read in parallel by index y.
                    for (int y = 0; y < SavesManager.Profile.itemCount.Length; y++)
                    {
                        if (SavesManager.Profile.itemWhere[y] == AWE_global.ItemWhere.Trum)
                        {
                            if (SavesManager.Profile.itemProduct[y] >= 0)
                            {
                                int prod_count = (int)SavesManager.Profile.itemCount[y];
                                if (prod_count > 0)
                                {
                                    Tovar ct = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[y]];
                                    if (ct._damage_case > 3 && ct._Type == SlotType.Canonballs)
                                    {
                                        ps_cnt += prod_count;
                                    };
                                };
                            };
                        };

                    };

                    // Winning needs at least as many qualifying cannonballs as yard_count.
                    // Otherwise the else branch only damages the player.
                    if (ps_cnt >= yard_count)
                    {


                        if (localEVE.SCR[localEx].param_loot[i] != null)
                        {

                          

                            // Each loot line rolls at 60 percent of its listed chance. Example:
                            // chance 50 succeeds when Random.Range(0, 100) is below 30, which is
                            // 30 in 100.
                            for (int j = 0; j < localEVE.SCR[localEx].param_loot[i].TowarIndex.Length; j++)
                            {
                                if (Random.Range(0, 100) < localEVE.SCR[localEx].param_loot[i].TowarChance[j] * 0.6f)
                                {
                                    int my_count = Mathf.RoundToInt(Random.Range(localEVE.SCR[localEx].param_loot[i].TowarMin[j], localEVE.SCR[localEx].param_loot[i].TowarMax[j]));
                                    // Index -2 pays piastres times 13, index -1 pays the rolled
                                    // amount as piastres, and any other index is a goods entry.
                                    if (localEVE.SCR[localEx].param_loot[i].TowarIndex[j] == -2)
                                    {
                                        SavesManager.Profile.ChangePiastres(my_count * 13, true);
                                    }
                                    else if (localEVE.SCR[localEx].param_loot[i].TowarIndex[j] == -1)
                                    {
                                        SavesManager.Profile.ChangePiastres(my_count, true);
                                    }
                                    else
                                    {
                                        Tovar ctx = ConfigPanel.Singleton.TowarListLoad.Tovars[localEVE.SCR[localEx].param_loot[i].TowarIndex[j]];

                                        // Goods are added to the profile and a "+count" notice is
                                        // shown. Flag and faction goods pass true in the notice's
                                        // fifth argument.
                                        SavesManager.Profile.AddTovarUNIVERSAL(localEVE.SCR[localEx].param_loot[i].TowarIndex[j], my_count, 0, false, true);
                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(ctx), 5, false, "+" + my_count.ToString() + " ", ctx._Type == SlotType.Flag || ctx._Type == SlotType.Fraction, false, true, -1, false);

                                    };

                                };
                            };

                        };


                        // Spends the required cannonballs stack by stack in item order, in the
                        // same order as the count above.
                        for (int y = 0; y < SavesManager.Profile.itemCount.Length; y++)
                        {
                            if (SavesManager.Profile.itemWhere[y] == AWE_global.ItemWhere.Trum)
                            {
                                if (SavesManager.Profile.itemProduct[y] >= 0)
                                {
                                    int prod_count = (int)SavesManager.Profile.itemCount[y];
                                    if (prod_count > 0)
                                    {
                                        Tovar ct = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[y]];
                                        if (ct._damage_case > 3 && ct._Type == SlotType.Canonballs)
                                        {
                                            // A stack smaller than what is still needed is used up
                                            // completely, and the rest is carried to the next
                                            // stack.
                                            if (prod_count < yard_count)
                                            {
                                                if (SavesManager.Profile.DecTowarUNIVERSAL(ct._SysIndex, prod_count, 0))
                                                {
                                                    SavesManager.Statictics.canonballsShoot += prod_count;

                                                };
                                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(ct), 5, false, "-" + prod_count.ToString() + " ", false, true, false, -1, false);

                                                yard_count -= prod_count;

                                            }
                                            else
                                            {

                                                // This stack covers the remainder, so only
                                                // yard_count is taken. Statistics are bumped only
                                                // when DecTowarUNIVERSAL reports true.
                                                if (SavesManager.Profile.DecTowarUNIVERSAL(ct._SysIndex, yard_count, 0))
                                                {
                                                    SavesManager.Statictics.canonballsShoot += yard_count;

                                                };
                                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(ct), 5, false, "-" + yard_count.ToString() + " ", false, true, false, -1, false);
                                                yard_count = 0;
                                            };

                                            // Stops scanning once the requirement is met, so later
                                            // stacks stay untouched.
                                            if (yard_count == 0)
                                            {
                                                break;

                                            };
                                        };
                                    };
                                };
                            };

                        };



                        // A win counts as one kill and changes morale with the same arguments in
                        // both fight modes.
                        SavesManager.Statictics.kills += 1;
                        NewControlling.singletone.ChangeMorale(10, 8, 6);




                        // Beating your own faction costs both frac_points and frac_points_allay
                        // with it. Beating another faction costs frac_points with that faction
                        // and, unless its index is 1, gives frac_points_allay to the player's
                        // faction.
                        if (T_Core.MyShip.FracIndex == localEVE.SCR[localEx].param_ship[i].Fraction)
                        {

                            SavesManager.Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[i].Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));

                        }
                        else
                        {
                            SavesManager.Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[i].Fraction, -AdvCnfg.frac_points);

                            if (localEVE.SCR[localEx].param_ship[i].Fraction != 1)
                            {
                                SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);


                            }

                        };



                        // Credits this kill to every enabled event whose active script is waiting
                        // on enemy destructions.
                        foreach (NewEvent NE in Events.Singletone.NewEventsList)
                        {
                            if (NE.ENABLE.Get() == 1)
                            {
                                int zindex = NE.EXE.Get();
                                for (int a = zindex; a < NE.SCR.Count; a++)
                                {
                                    // At the event's current command a WAIT entry is stepped over.
                                    // Any later DO or WAIT command, or a non-WAIT DO at the
                                    // current index, ends the scan for that event.
                                    if (a == zindex && !NE.SCR[a].WAIT || a != zindex)
                                    {
                                        if (NE.SCR[a].DO || NE.SCR[a].WAIT)
                                        {

                                            break;
                                        }
                                        if (NE.SCR[a].type == CommandTypes.IfDoneEnemyDestructions)
                                        {


                                            // param_int[0] of -1 accepts any faction. Otherwise
                                            // the destroyed ship's faction must match, and each
                                            // event gets at most one increment per kill.
                                            if (NE.SCR[a].param_int[0] == -1 || localEVE.SCR[localEx].param_ship[i].Fraction == NE.SCR[a].param_int[0])
                                            {


                                                NE.SCR[a].param_int_save += 1;

                                                break;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        // Progress for the event that started the fight. It uses the same scan
                        // rules over its own script.
                        if (localEVE.ENABLE.Get() == 1)
                        {
                            int so_index2 = localEVE.EXE.Get();
                            for (int a = so_index2; a < localEVE.SCR.Count; a++)
                            {
                                if (a == so_index2 && !localEVE.SCR[a].WAIT || a != so_index2)
                                {
                                    if (localEVE.SCR[a].DO || localEVE.SCR[a].WAIT)
                                    {
                                        break;
                                    }
      

                                    if (localEVE.SCR[a].type == CommandTypes.IfEnemyDestroyedInPreviousFight)
                                    {
                                       
                                            localEVE.SCR[a].param_int_save += 1;

                                            break;                                       
                                    }       
                                    else if(so_index2 + 1 < localEVE.SCR.Count && localEVE.SCR[so_index2 + 1].type == CommandTypes.MultiChice)
                                    {
                                        // When the command right after the current one is a
                                        // multi-choice, every IfDestroyedInPreviousFight condition
                                        // in all its options is counted up once and the scan
                                        // stops.
                                        foreach(var op in localEVE.SCR[so_index2 + 1].multiChoice)
                                        {
                                            foreach(var cond in op.conditions)
                                            {

                                                if(cond.type == TaskTypes.IfDestroyedInPreviousFight)
                                                {
                                                    cond.counterForTask++;
                                                };

                                            };
                                        
                                        };
                                        break;
                                    };
                                }
                            }

                        }



                        // XP from each win is summed and paid once at the end, subject to the
                        // random roll there.
                        Ch_xp += localEVE.SCR[localEx].param_ship[i].XP_and_POP;


                        // A win costs 30 percent hull and 22 percent sails, but never drops either
                        // below 12 percent of its maximum. Example: maximum hull 1000 and current
                        // 400 give 400 − 300 = 100 ≤ 120, so the damage becomes 280 and leaves
                        // 120.
                        int to_hp = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.3f);
                        int to_ps = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.22f);
                        if ((float)(T_Core.MyShip.case_HP.Get() - to_hp) <= (float)T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                        {
                            to_hp = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - ((float)T_Core.MyShip.Max_HP_case.Get() * 0.12f));
                        };

                        if ((float)(T_Core.MyShip.parus_HP.Get() - to_ps) <= (float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                        {
                            to_ps = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - ((float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f));
                        };


                        // The third argument is half the hull damage. For example, 280 passes 140.
                        T_Core.MyShip.DamageShip(to_hp, to_ps, to_hp / 2, 0, true, false);




                    }
                    else
                    {

                        // A loss costs 40 percent hull and 30 percent sails, with the same 12
                        // percent floor rule.
                        int to_hp = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.4f);
                        int to_ps = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.3f);
                        if ((float)(T_Core.MyShip.case_HP.Get() - to_hp) <= (float)T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                        {
                            to_hp = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - ((float)T_Core.MyShip.Max_HP_case.Get() * 0.12f));
                        };

                        if ((float)(T_Core.MyShip.parus_HP.Get() - to_ps) <= (float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                        {
                            to_ps = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - ((float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f));
                        };


                        T_Core.MyShip.DamageShip(to_hp, to_ps, to_hp / 2, 0, true, false);
                    };



                };

            };

        }
        else
        {


            int cnt_enemy = 1;

            // As in the spawner, a second side adds a second pass, and z selects which code is
            // used.
            if (enemyFrac_second != -1)
            {
                cnt_enemy += 1;
            };


            for (int z = 0; z < cnt_enemy; z++)
            {




                // The same budget as the spawner's first pick. Example: 700 × 0.4725 rounds to
                // 331.
                int my_break = Mathf.RoundToInt(HPraiting_line * ChoiceSize);

                if (enemyFrac_second != -1)
                {

                    // A side code below 100 means that side was turned into the player's FracIndex
                    // above. The other side's budget is then halved, so 331 would become
                    // round(165.375) = 165.
                    if (enemyFrac_first < 100 && z == 1)
                    {

                        my_break = Mathf.RoundToInt(HPraiting_line * (ChoiceSize * 0.5f));

                    };

                    if (enemyFrac_second < 100 && z == 0)
                    {

                        my_break = Mathf.RoundToInt(HPraiting_line * (ChoiceSize * 0.5f));

                    };

                };





                // The same double 90 percent cap as the spawner. For example, 331 allows at most
                // 268.2 hull for the first ship.
                int safe_th = Mathf.RoundToInt((float)my_break * 0.9f);



                int hp_fromhight = 0;



                bool error = true;





                // Up to four enemies per side, with passes 2 and 3 each running on a 29 in 100
                // roll.
                for (int i = 0; i < 4; i++)
                {

                    if (i == 2 || i == 3)
                    {
                        int shi = Random.Range(0, 100);

                        if (shi > 70)
                        {

                        }
                        else
                        {
                            continue;
                        }
                    };

                    int frac = enemyFrac_first;

                    if (z != 0)
                    {
                        frac = enemyFrac_second;

                    };



                    ShipParams currentShip = null;


                    // Searches the whole enemy catalog, without the "Titanic" or "Junk1" range
                    // limits used when spawning.
                    for (int j = 0; j < ShipListLoader.SingletoneEnemy.ShipParams.Count; j++)
                    {
                        if (ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 100 || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 200)
                        {
                            if (ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case > hp_fromhight && ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case <= (float)(safe_th) * 0.9f)
                            {
                                hp_fromhight = ShipListLoader.SingletoneEnemy.ShipParams[j].Base_MaxHP_Case;
                                currentShip = ShipListLoader.SingletoneEnemy.ShipParams[j];
                                error = false;
                            };
                        };
                    };

                    // The fallback to the first matching ship only applies while no ship has been
                    // chosen yet for this side.
                    if (currentShip == null && error)
                    {
                        for (int j = 0; j < ShipListLoader.SingletoneEnemy.ShipParams.Count; j++)
                        {
                            if (ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 100 || ShipListLoader.SingletoneEnemy.ShipParams[j].Fraction == frac - 200)
                            {
                                currentShip = ShipListLoader.SingletoneEnemy.ShipParams[j];
                                error = false;



                                break;
                            };
                        };
                    };
                   


                    if (currentShip == null)
                    {
                        break;
                    }
                    else
                    {
                    };

                    // Spends the chosen hull. For example, 331 − 268 leaves 63, so the next ship
                    // must fit 56.7 or less.
                    my_break -= currentShip.Base_MaxHP_Case;
                    safe_th = my_break;
                    hp_fromhight = 0;






                    // Only codes of 100 or more are fought. A side replaced by the player's
                    // FracIndex is passed over without loot, damage or credit.
                    if (frac >= 100)
                    {


                        // Cannonballs needed are the catalog hull divided by 7 with integer
                        // division. For example, 700 hull needs 100.
                        int yard_count = currentShip.Base_MaxHP_Case / 7;


                        int ps_cnt = 0;
                        for (int y = 0; y < SavesManager.Profile.itemCount.Length; y++)
                        {
                            if (SavesManager.Profile.itemWhere[y] == AWE_global.ItemWhere.Trum)
                            {
                                if (SavesManager.Profile.itemProduct[y] >= 0)
                                {
                                    int prod_count = (int)SavesManager.Profile.itemCount[y];
                                    if (prod_count > 0)
                                    {
                                        Tovar ct = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[y]];
                                        if (ct._damage_case > 3 && ct._Type == SlotType.Canonballs)
                                        {
                                            ps_cnt += prod_count;
                                        };
                                    };
                                };
                            };

                        };

                        // Wins need enough qualifying cannonballs, counted the same way as in list
                        // mode. Otherwise only the loss damage below applies.
                        if (ps_cnt >= yard_count)
                        {


                            // Loot comes from the catalog ship's own ShipLoot, with the same 60
                            // percent chance scaling and piastre codes.
                            if (currentShip.ShipLoot != null)
                            {

                                for (int j = 0; j < currentShip.ShipLoot.TowarIndex.Length; j++)
                                {
                                    if (Random.Range(0, 100) < currentShip.ShipLoot.TowarChance[j] * 0.6f)
                                    {
                                        int my_count = Mathf.RoundToInt(Random.Range(currentShip.ShipLoot.TowarMin[j], currentShip.ShipLoot.TowarMax[j]));
                                        if (currentShip.ShipLoot.TowarIndex[j] == -2)
                                        {
                                            SavesManager.Profile.ChangePiastres(my_count * 13, true);
                                        }
                                        else if (currentShip.ShipLoot.TowarIndex[j] == -1)
                                        {
                                            SavesManager.Profile.ChangePiastres(my_count, true);
                                        }
                                        else
                                        {
                                            Tovar ctx = ConfigPanel.Singleton.TowarListLoad.Tovars[currentShip.ShipLoot.TowarIndex[j]];

                                            SavesManager.Profile.AddTovarUNIVERSAL(currentShip.ShipLoot.TowarIndex[j], my_count, 0, false, true);
                                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(ctx), 5, false, "+" + my_count.ToString() + " ", ctx._Type == SlotType.Flag || ctx._Type == SlotType.Fraction, false, true, -1, false);

                                        };

                                    };
                                };

                            };


                            for (int y = 0; y < SavesManager.Profile.itemCount.Length; y++)
                            {
                                if (SavesManager.Profile.itemWhere[y] == AWE_global.ItemWhere.Trum)
                                {
                                    if (SavesManager.Profile.itemProduct[y] >= 0)
                                    {
                                        int prod_count = (int)SavesManager.Profile.itemCount[y];
                                        if (prod_count > 0)
                                        {
                                            Tovar ct = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[y]];
                                            if (ct._damage_case > 3 && ct._Type == SlotType.Canonballs)
                                            {
                                                if (prod_count < yard_count)
                                                {
                                                    if (SavesManager.Profile.DecTowarUNIVERSAL(ct._SysIndex, prod_count, 0))
                                                    {
                                                        SavesManager.Statictics.canonballsShoot += prod_count;

                                                    };
                                                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(ct), 5, false, "-" + prod_count.ToString() + " ", false, true, false, -1, false);

                                                    yard_count -= prod_count;

                                                }
                                                else
                                                {

                                                    if (SavesManager.Profile.DecTowarUNIVERSAL(ct._SysIndex, yard_count, 0))
                                                    {
                                                        SavesManager.Statictics.canonballsShoot += yard_count;

                                                    };
                                                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(ct), 5, false, "-" + yard_count.ToString() + " ", false, true, false, -1, false);
                                                    yard_count = 0;
                                                };

                                                if (yard_count == 0)
                                                {
                                                    break;

                                                };
                                            };
                                        };
                                    };
                                };

                            };



                            SavesManager.Statictics.kills += 1;
                            NewControlling.singletone.ChangeMorale(10, 8, 6);


                            // The same reputation rule as list mode: a heavier loss for attacking
                            // the player's own faction, and an ally bonus unless the faction index
                            // is 1.
                            if (T_Core.MyShip.FracIndex == currentShip.Fraction)
                            {

                                SavesManager.Fractions.ChangeFrac2Player(currentShip.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));

                            }
                            else
                            {
                                SavesManager.Fractions.ChangeFrac2Player(currentShip.Fraction, -AdvCnfg.frac_points);

                                if (currentShip.Fraction != 1)
                                {
                                    SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
                                };

                            };





                            foreach (NewEvent NE in Events.Singletone.NewEventsList)
                            {
                                if (NE.ENABLE.Get() == 1)
                                {
                                    int zindex = NE.EXE.Get();
                                    for (int a = zindex; a < NE.SCR.Count; a++)
                                    {
                                        if (a == zindex && !NE.SCR[a].WAIT || a != zindex)
                                        {

                                            if (NE.SCR[a].DO || NE.SCR[a].WAIT)
                                            {

                                                break;
                                            };

                                            if (NE.SCR[a].type == CommandTypes.IfDoneEnemyDestructions)
                                            {


                                                if (NE.SCR[a].param_int[0] == -1 || currentShip.Fraction == NE.SCR[a].param_int[0])
                                                {


                                                    NE.SCR[a].param_int_save += 1;

                                                    break;
                                                }
                                            }

                                        }
                                    }
                                }
                            }

                            // Only the command directly after the event's current one is credited
                            // here, unlike the forward scan used in list mode.
                            if (localEVE != null && localEVE.ENABLE.Get() == 1)
                            {
                                int x = localEVE.EXE.Get();
                                if (x + 1 < localEVE.SCR.Count && localEVE.SCR[x + 1].type == CommandTypes.IfEnemyDestroyedInPreviousFight)
                                {
                                    localEVE.SCR[x + 1].param_int_save += 1;

                                };

                                if (x + 1 < localEVE.SCR.Count && localEVE.SCR[x + 1].type == CommandTypes.MultiChice)
                                {


                                    foreach (var y in localEVE.SCR[x + 1].multiChoice)
                                    {
                                        foreach (var c in y.conditions)
                                        {

                                            if (c.type == TaskTypes.IfDestroyedInPreviousFight)
                                            {

                                                c.counterForTask++;
                                            };

                                        };

                                    };

                                };


                            };

                            //tut bildem plonderovat vraga
                            if (Random.Range(0, 100) < 7)
                            {



                                // The boarding counters for the event's next command use the same
                                // next-command rule as the destruction counters above.
                                if (localEVE != null && localEVE.ENABLE.Get() == 1)
                                {
                                    int x = localEVE.EXE.Get();
                                    if (x + 1 < localEVE.SCR.Count && localEVE.SCR[x + 1].type == CommandTypes.IfBoardedInPreviousFight)
                                    {
                                        localEVE.SCR[x + 1].param_int_save += 1;

                                    };

                                    if (x + 1 < localEVE.SCR.Count && localEVE.SCR[x + 1].type == CommandTypes.MultiChice)
                                    {


                                        foreach (var y in localEVE.SCR[x + 1].multiChoice)
                                        {
                                            foreach (var c in y.conditions)
                                            {

                                                if (c.type == TaskTypes.IfBoardedInPreviousFight)
                                                {

                                                    c.counterForTask++;
                                                };

                                            };

                                        };

                                    };
                                };



                                // Boarding credit for every enabled event waiting on boardings,
                                // filtered by faction with -1 meaning any faction.
                                foreach (NewEvent NE in Events.Singletone.NewEventsList)
                                {
                                    if (NE.ENABLE.Get() == 1)
                                    {
                                        int zindex = NE.EXE.Get();
                                        for (int a = zindex; a < NE.SCR.Count; a++)
                                        {
                                            if (a == zindex && !NE.SCR[a].WAIT || a != zindex)
                                            {
                                                if (NE.SCR[a].DO || NE.SCR[a].WAIT)
                                                {

                                                    break;
                                                };
                                                if (NE.SCR[a].type == CommandTypes.IfDoneBoardings)
                                                {

                                                    if (NE.SCR[a].param_int[0] == -1 || currentShip.Fraction == NE.SCR[a].param_int[0])
                                                    {

                                                        NE.SCR[a].param_int_save += 1;

                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            };




                            // A budget-mode win costs only 10 percent hull and 7 percent sails,
                            // floored at 12 percent of maximum. Example: maximum hull 1000 and
                            // current 500 give 100 damage.
                            Ch_xp += currentShip.XP_and_POP;
                            int to_hp = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.1f);
                            int to_ps = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.07f);
                            if ((float)(T_Core.MyShip.case_HP.Get() - to_hp) <= (float)T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                            {
                                to_hp = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - ((float)T_Core.MyShip.Max_HP_case.Get() * 0.12f));
                            };

                            if ((float)(T_Core.MyShip.parus_HP.Get() - to_ps) <= (float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                            {
                                to_ps = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - ((float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f));
                            };

                            T_Core.MyShip.DamageShip(to_hp, to_ps, to_hp / 2, 0, true, false);
                        }
                        else
                        {

                            // A budget-mode loss costs 35 percent hull and 20 percent sails, with
                            // the same 12 percent floor.
                            int to_hp = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.35f);
                            int to_ps = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.2f);
                            if ((float)(T_Core.MyShip.case_HP.Get() - to_hp) <= (float)T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                            {
                                to_hp = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - ((float)T_Core.MyShip.Max_HP_case.Get() * 0.12f));
                            };

                            if ((float)(T_Core.MyShip.parus_HP.Get() - to_ps) <= (float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                            {
                                to_ps = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - ((float)T_Core.MyShip.Max_HP_parus.Get() * 0.12f));
                            };

                            T_Core.MyShip.DamageShip(to_hp, to_ps, to_hp / 2, 0, true, false);
                        };



                    };

                };
            };

        };



        // Clears the shared damage accumulators so damage from this fight is not carried into
        // later tallies.
        ConfigPanel.DamageAccumC = 0;
        ConfigPanel.DamageAccumP = 0;

        // XP is paid only when Random.Range(0, 100) is above 50, which happens for 51 to 99, a 49
        // in 100 chance. It is then halved with a minimum of 1. Example: 25 pays 12 and 1 pays 1.
        if (Ch_xp > 0 && Random.Range(0, 100) > 50)
        {
            Ch_xp /= 2;
            if (Ch_xp == 0)
            {
                Ch_xp = 1;
            };

            SavesManager.Profile.ChangeXpPoints(Ch_xp, true);
        };



        // Marks the event's answer as moving forward, so its script can continue after the
        // automatic fight.
        localEVE.Answer_FORVARD = true;

        // Saves after every automatic fight, so spent cannonballs, loot, damage and counters are
        // stored.
        H_Core.GLOBAL_SAVE(true, true, true, true);

    }


    /// <summary>
    /// Returns a weakened version of a ship entry. Six stats are scaled to 70 percent and rounded
    /// down, on the object returned by original.Copy() rather than on original.
    /// </summary>
    static ShipParams DecreaseShipParams(ShipParams original)
    {
        ShipParams copy = original.Copy();

        // Example: a value of 7 becomes floor(4.9) = 4 and 1000 becomes 700. Values of 1 drop to
        // 0.
        copy._PrecissionOnUs = Mathf.FloorToInt((float)copy._PrecissionOnUs * 0.7f);
        copy.Base_Speed = Mathf.FloorToInt((float)copy.Base_Speed * 0.7f);
        copy.Base_Shoot_count = Mathf.FloorToInt((float)copy.Base_Shoot_count * 0.7f);
        copy.Base_Precission = Mathf.FloorToInt((float)copy.Base_Precission * 0.7f);
        copy.Base_MaxHP_Case = Mathf.FloorToInt((float)copy.Base_MaxHP_Case * 0.7f);
        copy.Base_MaxHP_Team = Mathf.FloorToInt((float)copy.Base_MaxHP_Team * 0.7f);

        return copy;
    }
}
