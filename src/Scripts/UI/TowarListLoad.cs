/*
 * Builds the game's item catalogue from a tab-separated table in which each row holds one property
 * and each column after the first holds one item. GetTovars reads the table from top to bottom.
 * The ID row creates the Tovar objects in column order, and each other known row key fills one
 * field of those objects by column position; unknown keys are ignored. While reading the type row
 * it also stores selected items in the static shortcut fields, and after the loop it turns the
 * item IDs named in barter price cells into references to those items. Awake runs the load, keeps
 * the result in Tovars and publishes the component through singletone, and GetTypeByID searches
 * that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowarListLoad : MonoBehaviour
{
    /// <summary>
    /// The list built by Awake. An item's position in it equals its _SysIndex, which is its table
    /// column minus one. It is null until Awake has run.
    /// </summary>
    public List<Tovar> Tovars { get; private set; }

    /// <summary>
    /// Item IDs compared against cells of the ID row; ID_Xp_point and ID_skill_point pick the items
    /// stored in XP_pointTowar and Skill_pointTowar.
    /// </summary>
    public const string
      ID_OFFICER_SAIL = "Off_P_1",
      ID_Canon = "Cannons02",
      ID_Canon_prk = "Canon_prk_2",
      ID_Xp_point = "Xp_point",
      ID_skill_point = "skill_point";

    /// <summary>
    /// Shortcuts to particular items, filled by GetTovars while it reads the type row. Single items
    /// are matched by a fixed ID. Each TEAM_rank group takes the first five items, in column order,
    /// whose type is the matching crew kind, so rank 1 is the leftmost such column. A field whose
    /// item is absent from the table stays null.
    /// </summary>
    public static Tovar
      I_was_Here, Skill_pointTowar, XP_pointTowar = null,
      Rum, Free_ammo_pirates, FreeAmmoKnippel, Free_ammo_dominion, LeviatansClaw,
      Oscar,
      TEAM_rank_A1, TEAM_rank_P1, TEAM_rank_C1, TEAM_rank_Wund1,
      TEAM_rank_A2, TEAM_rank_P2, TEAM_rank_C2, TEAM_rank_Wund2,
      TEAM_rank_A3, TEAM_rank_P3, TEAM_rank_C3, TEAM_rank_Wund3,
      TEAM_rank_A4, TEAM_rank_P4, TEAM_rank_C4, TEAM_rank_Wund4,
      TEAM_rank_A5, TEAM_rank_P5, TEAM_rank_C5, TEAM_rank_Wund5;

    /// <summary>
    /// The first item, in column order, whose type is пистолеты. It is set only while null, so a
    /// later load keeps the first value found.
    /// </summary>
    public static Tovar FirstGunInList;

    /// <summary>
    /// Loads the catalogue first and publishes the component afterwards, so singletone is assigned
    /// only once Tovars holds the loaded list; if the load throws, neither is assigned.
    /// </summary>
    void Awake()
    {
        Tovars = GetTovars();
        singletone = this;
    }

    /// <summary>
    /// Parses the whole table into a new list. It reads no instance state but writes the static
    /// shortcut fields as a side effect, so it can run before any instance exists.
    /// </summary>
    public static List<Tovar> GetTovars()
    {
        List<Tovar> tovars = new List<Tovar>();

        // Called before any row is parsed, ahead of the float.Parse calls below that apply
        // H_Core.rep_it and H_Core.rep_on to the cell text.
        H_Core.GetReplaceChar();

        // The item currently being built or edited; several row handlers reuse it as a short name
        // for tovars[j - 1].
        Tovar tovarHere = null;

        // One string per table line: a key cell followed by one cell per item.
        string[] read_string = H_LoadText.LoadTextToArray("ItemsList", false);
        // Rows are handled in file order. A key repeated in several rows is applied again and the
        // later non-empty cell wins, except Цена_товар, whose rows add up.
        for (int i = 0; i < read_string.Length; i++)
        {
            // Commas become dots across the whole line before splitting, so decimal values reach
            // the parsers with a dot, and any comma inside a description is stored as a dot too.
            read_string[i] = read_string[i].Replace(',', '.');
            // Cell 0 is the row key, and cell j (j ≥ 1) belongs to the item at list index j - 1.
            // An empty line yields a single empty cell, which matches no case.
            string[] str_split = read_string[i].Split('\t');

            // Every key except ID writes into tovars[j - 1], so the ID row must come before the
            // others. A row with more cells than the ID row throws ArgumentOutOfRangeException.
            // Empty cells are skipped throughout, which keeps the defaults set in the ID row or
            // the field's own default.
            switch (str_split[0])
            {
                // Creates one item per non-key cell, empty ones included, and sets defaults that
                // later rows may overwrite. A second ID row would append more items after the
                // first set, while later rows would still address the first set by position.
                case "ID":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        tovarHere = new Tovar();
                        tovars.Add(tovarHere);

                        // Cells are used as they are, so an ID keeps any surrounding spaces and
                        // duplicate IDs are not detected; lookups by ID take the first match.
                        tovarHere._ID = str_split[j];

                        // Mass and perk slot start at 0, so items without those rows get a known
                        // value.
                        tovarHere._Mass = 0;
                        tovarHere._PerkSlotCategory = 0;

                        // The position in the list; for example, the third item column (j = 3)
                        // gets 2. GetTypeByID returns this value.
                        tovarHere._SysIndex = j - 1;
                        tovarHere._Desc = string.Empty;

                        // Each item gets its own pair of price objects starting at 0, which the
                        // price rows later update in place.
                        tovarHere._Price = new int_z(0);
                        tovarHere._Price_SELL = new int_z(0);

                        // -1 marks that no numeric icon is set; the Иконка row may replace it.
                        tovarHere._IconID = -1;

                        tovarHere._CantThrowAway = false;
                        tovarHere._LostOnDefeat = false;
                    }
                    break;

                case "Описание":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // A non-empty cell replaces the empty default description.
                            tovars[j - 1]._Desc = str_split[j];
                        }
                    }
                    break;

                // In the flag rows, any non-empty cell turns the flag on, even "0", and the table
                // has no way to turn it off.
                case "Нельзя_выбросить":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._CantThrowAway = true;
                        }
                    }
                    break;

                case "Теряется_если_проиграли":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._LostOnDefeat = true;
                        }
                    }
                    break;

                // An icon cell is either a number, stored in _IconID, or a resource name,
                // optionally followed by '|' and more text; only the part before the first '|' is
                // used.
                case "Иконка":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // A numeric cell such as "12" is finished here. TryParse writes its
                            // out argument even when it fails, so a name cell leaves _IconID at 0
                            // instead of the -1 default.
                            if (int.TryParse(str_split[j], out tovars[j - 1]._IconID))
                            {
                                continue;
                            }

                            // For example, "anchor|x" gives "anchor", and a cell without '|' is
                            // used whole.
                            string[] nameicons = str_split[j].Split('|');

                            string nameIcon = string.Empty;

                            if (nameicons.Length > 0)
                            {
                                nameIcon = nameicons[0];
                            }

                            tovars[j - 1]._IconID_filename = nameIcon;

                            // Finds the first item in list order with the same file name. The
                            // current item was given its name just above, so the search stops on
                            // itself at the latest; when several items share a file, GetIconHere
                            // points at the first of them.
                            foreach (Tovar tovarcheck in tovars)
                            {
                                if (tovarcheck._IconID_filename == nameIcon)
                                {
                                    tovars[j - 1].GetIconHere = tovarcheck;
                                    break;
                                }
                            }

                            //  иконку грузим
                            if (tovars[j - 1].GetIconHere != null)
                            {
                                // Each item still loads its own texture from
                                // Resources/Items/<name>. A missing file returns null, and reading
                                // its width then throws, which aborts the whole load.
                                Texture2D t2d = Resources.Load<Texture2D>("Items/" + nameIcon);
                                int width = t2d.width;
                                int height = t2d.height;

                                // The sprite covers the whole texture and has its pivot at the
                                // centre.
                                tovars[j - 1].spriteIcon =
                                    Sprite.Create(t2d,
                                        new Rect(0.0f, 0.0f, width, height), new Vector2(0.5f, 0.5f));
                            }
                        }
                    }
                    break;

                case "Опытность":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // In the plain integer rows, int.Parse throws on any text that is not
                            // a whole number, which aborts the whole load, so decimals belong only
                            // in the scaled rows.
                            tovars[j - 1]._TeamXP = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Требуемая_эффективность_парус":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ReqEffect_pars = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Требуемая_эффективность_корпус":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ReqEffect_case = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Вес":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // Weight is kept as an integer in hundredths: "1.25" becomes 125. The
                            // H_Core replacement is applied to the cell before float.Parse.
                            tovars[j - 1]._Mass =
                                Mathf.RoundToInt(float.Parse(str_split[j].
                                Replace(H_Core.rep_it, H_Core.rep_on)) * 100);
                        }
                    }
                    break;

                case "Цена_купить":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // Updates, through Set, the price object created for this item in the
                            // ID row.
                            tovars[j - 1]._Price.Set(int.Parse(str_split[j]));
                        }
                    }
                    break;

                case "Цена_продать":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._Price_SELL.Set(int.Parse(str_split[j]));
                        }
                    }
                    break;

                // Each Цена_товар row adds one barter price entry to every item with a non-empty
                // cell, so two such rows give an item two entries. A cell is "<item ID> <count>"
                // separated by one space; for example, "Rum 3" stores "Rum" and 3. A cell without
                // a space makes c[1] throw.
                case "Цена_товар":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovarHere = tovars[j - 1];

                            int counter = tovarHere._Price_TOW.Length;

                            // The three arrays grow together and keep the same length, so index
                            // counter refers to one entry in each of them.
                            System.Array.Resize(ref tovarHere._Price_TOW, counter + 1);
                            System.Array.Resize(ref tovarHere._Price_TOW_cnt, counter + 1);
                            System.Array.Resize(ref tovarHere._Price_TOW_PostEncode, counter + 1);
                            // The item reference stays null until the resolving loop that runs
                            // after all rows are read.
                            tovarHere._Price_TOW[counter] = null;

                            string[] c = str_split[j].Split(' ');
                            tovarHere._Price_TOW_PostEncode[counter] = c[0];

                            tovarHere._Price_TOW_cnt[counter] = new int_z(int.Parse(c[1]));
                        }
                    }
                    break;

                // ВЕРОЯТНОСТЬ ЛУТА
                case "Вероятность_лута":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._LootSearching = int.Parse(str_split[j]);
                        }
                    }
                    break;

                // A cell that matches none of the type words leaves the type NONE. For some types
                // the item is also stored in a static shortcut, chosen by its ID or by its order
                // among items of that type.
                case "Тип":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovarHere = tovars[j - 1];
                            // The type is reset first, so a repeated type row starts from NONE
                            // before matching.
                            tovarHere._Type = AWE_global.SlotType.NONE;


                            // Plain items with these IDs become the named shortcuts; these fields
                            // are overwritten on every load.
                            if (str_split[j] == "обычный")
                            {
                                tovarHere._Type = AWE_global.SlotType.NONE;

                                if (tovarHere._ID == "leviatans_claw") { LeviatansClaw = tovarHere; }
                                else if (tovarHere._ID == ID_skill_point) { Skill_pointTowar = tovarHere; }
                                else if (tovarHere._ID == "Oscar") { Oscar = tovarHere; }
                                else if (tovarHere._ID == "Rum") { Rum = tovarHere; }
                            }

                            if (str_split[j] == "паруса") { tovarHere._Type = AWE_global.SlotType.Parus; }
                            // All type comparisons are exact, case-sensitive string matches.
                            if (str_split[j] == "пистолеты")
                            {
                                tovarHere._Type = AWE_global.SlotType.Guns;

                                if (FirstGunInList == null)
                                {
                                    FirstGunInList = tovarHere;
                                }
                            }
                            if (str_split[j] == "корпус") { tovarHere._Type = AWE_global.SlotType.Case; }
                            if (str_split[j] == "подзорная") { tovarHere._Type = AWE_global.SlotType.Zoom; }
                            if (str_split[j] == "артефакт") { tovarHere._Type = AWE_global.SlotType.Artefact; }
                            if (str_split[j] == "пушки") { tovarHere._Type = AWE_global.SlotType.Canon; }
                            // Cannonball items with these IDs become the free-ammo shortcuts.
                            if (str_split[j] == "ядра")
                            {
                                tovarHere._Type = AWE_global.SlotType.Canonballs;

                                if (tovarHere._ID == "AmmoB01_free") { Free_ammo_pirates = tovarHere; }
                                else if (tovarHere._ID == "AmmoX01_free") { Free_ammo_dominion = tovarHere; }
                                else if (tovarHere._ID == "AmmoK02") { FreeAmmoKnippel = tovarHere; }
                            }
                            if (str_split[j] == "флаг") { tovarHere._Type = AWE_global.SlotType.Flag; }
                            if (str_split[j] == "фракция") { tovarHere._Type = AWE_global.SlotType.Fraction; }
                            if (str_split[j] == "герб") { tovarHere._Type = AWE_global.SlotType.Herb; }
                            // Gun crew items fill C1 to C5 in column order, with the first empty
                            // field taking the item; a sixth gun crew item gets the type but no
                            // shortcut. Nothing resets these fields, so a second call to GetTovars
                            // finds them full and leaves them pointing at items of the first list.
                            if (str_split[j] == "команда_орудий")
                            {
                                tovarHere._Type = AWE_global.SlotType.Team_Canon;

                                if (TEAM_rank_C1 == null)
                                {
                                    TEAM_rank_C1 = tovarHere;
                                }
                                else
                                    if (TEAM_rank_C2 == null)
                                    {
                                        TEAM_rank_C2 = tovarHere;
                                    }
                                    else
                                        if (TEAM_rank_C3 == null)
                                        {
                                            TEAM_rank_C3 = tovarHere;
                                        }
                                        else
                                            if (TEAM_rank_C4 == null)
                                            {
                                                TEAM_rank_C4 = tovarHere;
                                            }
                                            else
                                                if (TEAM_rank_C5 == null)
                                                {
                                                    TEAM_rank_C5 = tovarHere;
                                                }
                            }
                            // The same five-slot filling as for the gun crews, applied to the P
                            // fields.
                            if (str_split[j] == "команда_парус")
                            {
                                tovarHere._Type = AWE_global.SlotType.Team_Parus;

                                if (TEAM_rank_P1 == null)
                                {
                                    TEAM_rank_P1 = tovarHere;
                                }
                                else
                                    if (TEAM_rank_P2 == null)
                                    {
                                        TEAM_rank_P2 = tovarHere;
                                    }
                                    else
                                        if (TEAM_rank_P3 == null)
                                        {
                                            TEAM_rank_P3 = tovarHere;
                                        }
                                        else
                                            if (TEAM_rank_P4 == null)
                                            {
                                                TEAM_rank_P4 = tovarHere;
                                            }
                                            else
                                                if (TEAM_rank_P5 == null)
                                                {
                                                    TEAM_rank_P5 = tovarHere;
                                                }
                            }
                            // The same five-slot filling, applied to the A fields.
                            if (str_split[j] == "команда_абордаж")
                            {
                                tovarHere._Type = AWE_global.SlotType.Team_Abordage;

                                if (TEAM_rank_A1 == null) { TEAM_rank_A1 = tovarHere; } else
                                    if (TEAM_rank_A2 == null) { TEAM_rank_A2 = tovarHere; } else
                                        if (TEAM_rank_A3 == null) { TEAM_rank_A3 = tovarHere; } else
                                            if (TEAM_rank_A4 == null) { TEAM_rank_A4 = tovarHere; } else
                                                if (TEAM_rank_A5 == null) { TEAM_rank_A5 = tovarHere; }
                            }
                            // The same five-slot filling, applied to the Wund fields.
                            if (str_split[j] == "команда_ранен")
                            {
                                tovarHere._Type = AWE_global.SlotType.Team_wunded;

                                if (TEAM_rank_Wund1 == null)
                                {
                                    TEAM_rank_Wund1 = tovarHere;
                                } else
                                    if (TEAM_rank_Wund2 == null)
                                    {
                                        TEAM_rank_Wund2 = tovarHere;
                                    }
                                    else
                                        if (TEAM_rank_Wund3 == null)
                                        {
                                            TEAM_rank_Wund3 = tovarHere;
                                        }
                                        else
                                            if (TEAM_rank_Wund4 == null)
                                            {
                                                TEAM_rank_Wund4 = tovarHere;
                                            }
                                            else
                                                if (TEAM_rank_Wund5 == null)
                                                {
                                                    TEAM_rank_Wund5 = tovarHere;
                                                }
                            }

                            if (str_split[j] == "офицер_парус") { tovarHere._Type = AWE_global.SlotType.Officer_Parus; }
                            if (str_split[j] == "офицер_абордаж") { tovarHere._Type = AWE_global.SlotType.Officer_Abordage; }
                            if (str_split[j] == "офицер_орудий") { tovarHere._Type = AWE_global.SlotType.Officer_Canon; }

                            if (str_split[j] == "раскраска_корпуса") { tovarHere._Type = AWE_global.SlotType.Case_color; }
                            if (str_split[j] == "ДЕКОР_АУРА") { tovarHere._Type = AWE_global.SlotType.decor_aura; }
                            if (str_split[j] == "ДЕКОР_ВОДА") { tovarHere._Type = AWE_global.SlotType.decor_water; }
                            if (str_split[j] == "ДЕКОР_ШЛЕЙФ") { tovarHere._Type = AWE_global.SlotType.decor_patch; }
                            if (str_split[j] == "ДЕКОР_БОРТ") { tovarHere._Type = AWE_global.SlotType.decor_bort; }
                            if (str_split[j] == "ДЕКОР_НОС") { tovarHere._Type = AWE_global.SlotType.decor_nose; }
                            if (str_split[j] == "Корабль") { tovarHere._Type = AWE_global.SlotType.SHIP; }
                            // Experience-type items whose ID matches ID_Xp_point or "iwasHere" are
                            // stored in their shortcuts.
                            if (str_split[j] == "Очки_опыта")
                            {
                                tovarHere._Type = AWE_global.SlotType.XP_poin;

                                if (tovarHere._ID == ID_Xp_point) { XP_pointTowar = tovarHere; }
                                else if (tovarHere._ID == "iwasHere") { I_was_Here = tovarHere; }
                            }
                        }
                    }
                    break;

                case "Перк_слот":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._PerkSlotCategory = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Урон_корпус":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // This repeats the comma replacement already done for the whole line,
                            // and int.Parse still needs a whole number, so "1.5" would throw.
                            tovars[j - 1]._damage_case = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Урон_парус":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._damage_parus = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Урон_команд":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._damage_team = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                // Damage kinds are coded 1 to 5 in the order яд, ослепление, огонь, магия,
                // лечение; any other word leaves the field unchanged.
                case "Урон_тип":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            if (str_split[j] == "яд") { tovars[j - 1]._damage_TYPE = 1; } else
                                if (str_split[j] == "ослепление") { tovars[j - 1]._damage_TYPE = 2; } else
                                    if (str_split[j] == "огонь") { tovars[j - 1]._damage_TYPE = 3; } else
                                        if (str_split[j] == "магия") { tovars[j - 1]._damage_TYPE = 4; } else
                                            if (str_split[j] == "лечение") { tovars[j - 1]._damage_TYPE = 5; }
                        }
                    }
                    break;

                case "Количество_выстрелов":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._CanonsShootCount = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Абордаж_урон_мин":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._AbordDamage_min = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Абордаж_урон_макс":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._AbordDamage_max = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Абордаж_урон_выстрел":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._AbordDmg_shoot = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "SYS_index":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // Taken from the table as given and kept apart from _SysIndex, which
                            // follows list position.
                            tovars[j - 1]._UnvrsalSysIndex = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Расширяет_трюм":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._TrumExtension = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Корпус_HP":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._CaseHP = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Парус_HP":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ParuHP = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Команда_HP":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._TeamHP = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Макс_команда_чел":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._TeamMAX = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Слоты_парусов":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._SlotParus = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Слоты_обшивки":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._SlotCase = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Слоты_орудий":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._SlotCanon = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Дальность":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._distance = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Ширина_стрельбы":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovarHere = tovars[j - 1];
                            // The scaled rows keep one decimal as an integer in tenths: "2.5"
                            // becomes 25, and "2.54" rounds to 25.
                            tovarHere._ShootZone_Wide =
                                Mathf.RoundToInt(float.Parse(str_split[j].
                                Replace(H_Core.rep_it, H_Core.rep_on)) * 10);
                        }
                    }
                    break;

                case "Поворот_макс":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovarHere = tovars[j - 1];
                            tovarHere._Rotate_limit = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Поворот_скорость":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovarHere = tovars[j - 1];
                            // Also stored in tenths; for example, "0.8" becomes 8.
                            tovarHere._Rotate_speed =
                                Mathf.RoundToInt(float.Parse(str_split[j].
                                Replace(H_Core.rep_it, H_Core.rep_on)) * 10);
                        }
                    }
                    break;

                case "Меткость":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovarHere = tovars[j - 1];
                            tovarHere._Precision = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Время_прицеливания":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovarHere = tovars[j - 1];
                            // Stored in tenths, like the rows above.
                            tovarHere._ShootZone_PrecisTime =
                                Mathf.RoundToInt(float.Parse(str_split[j].
                                Replace(H_Core.rep_it, H_Core.rep_on)) * 10);
                        }
                    }
                    break;

                case "Скорость_перезаряд":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ReloadSpeed = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Броня_парус":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._Def_pars = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Броня_команда":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._Def_team = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Броня_корпус":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._Def_case = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Ремонт_корпс_час":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._RepairCase = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Ремонт_парус_час":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._RepairPars = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Меткость_по_нам":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._PrecissionOnUs = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Увеличение":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._Zoom = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Скорость_сканировния":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // Stored in tenths; for example, "1.5" becomes 15.
                            tovars[j - 1]._ScanSpeed =
                                Mathf.RoundToInt(float.Parse(str_split[j].
                                Replace(H_Core.rep_it, H_Core.rep_on)) * 10);
                        }
                    }
                    break;

                case "Степень_сканирования":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // Kept as raw text; no parsing is done here.
                            tovars[j - 1]._ScanPARAMS = str_split[j];
                        }
                    }
                    break;

                case "Скорость":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._Speed = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Маневренность":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._Maneur = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Открытие_паруса":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ParusOpening = int.Parse(str_split[j].Replace(',', '.'));
                        }
                    }
                    break;

                case "Затрата_магии":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ArtefEnergyCost = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Магия_запас":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ArtefMagicMax = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Сила_артефакта_множитель":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            tovars[j - 1]._ArtefMagicPow = int.Parse(str_split[j]);
                        }
                    }
                    break;

                case "Перезаряд_артефакта":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (str_split[j].Length > 0)
                        {
                            // Stored in tenths, so "3" becomes 30.
                            tovars[j - 1]._ArtefCulldown =
                                Mathf.RoundToInt(float.Parse(str_split[j].
                                Replace(H_Core.rep_it, H_Core.rep_on)) * 10);
                        }
                    }
                    break;

                case "Всегда_в_продаже":
                    for (int j = 1; j < str_split.Length; j++)
                    {
                        if (string.IsNullOrEmpty(str_split[j]))
                        { continue; }
                        // Only a value of exactly 1 sets the flag. "0" or "2" store false, and
                        // non-numeric text throws.
                        tovars[j - 1]._AlwaysInStock = int.Parse(str_split[j]) == 1;
                    }
                    break;
            }
        }

        //  ЗДЕСЬ ИДЕТ ПЕРЕВОД ТОВАРОВ ИЗ  ID В САМИ ТОВАРЫ
        foreach (Tovar tww in tovars)
        {
            // After all rows are read, each barter entry's stored ID is matched against the whole
            // list, and the first item with that ID is written into _Price_TOW at the same index;
            // for example, an entry "Rum" points at the item whose _ID is Rum. An ID that matches
            // no item leaves its reference null, while its count in _Price_TOW_cnt is kept.
            if (tww._Price_TOW_PostEncode.Length > 0)
            {
                for (int i = 0; i < tww._Price_TOW_PostEncode.Length; i++)
                {
                    for (int j = 0; j < tovars.Count; j++)
                    {
                        if (tovars[j]._ID == tww._Price_TOW_PostEncode[i])
                        {
                            tww._Price_TOW[i] = tovars[j];
                            break;
                        }
                    }
                }
            }
        }

        // The list is returned even if some barter references stayed null.
        return tovars;
    }

    /// <summary>
    /// A linear search of the list loaded in Awake. It returns the _SysIndex of the first item with
    /// this ID, which is its list position, or -1 when none matches. It throws if called before
    /// Awake has filled Tovars.
    /// </summary>
    public int GetTypeByID(string id)
    {
        foreach (Tovar t in Tovars)
        {
            if (t._ID == id)
            {
                return t._SysIndex;
            }
        }
        return -1;
    }


    /// <summary>
    /// Set at the end of Awake, so it holds the last instance whose Awake ran.
    /// </summary>
    public static TowarListLoad singletone;

    private static Dictionary<string, int> mr;
}
