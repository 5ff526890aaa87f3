/*
 * Builds the list of enemy ship parameter sets from the "ShipsListEnemy" text resource. The text
 * is split into tokens. Marker tokens start a new record or copy the previous one, and each
 * keyword token reads the following token or tokens into the current record. Awake publishes the
 * instance in SingletoneEnemy and sets an empty list, so readers see a non-null list before Start.
 * Start replaces it with data parsed against TowarListLoad's goods and the player's loot list,
 * then deactivates the GameObject. The static GetShipParams can also be called directly with other
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipListLoader : MonoBehaviour
{
    public static ShipListLoader SingletoneEnemy;

    public TowarListLoad TowarListLoad;

    private static Dictionary<string, int> mp;

    public List<ShipParams> ShipParams { get; private set; }

    private void Awake()
    {
        SingletoneEnemy = this;
        ShipParams = new List<ShipParams>();
    }

    private void Start()
    {
        // Start runs after every Awake, so TowarListLoad.Tovars and T_Core.MySelf must be ready by
        // this point.
        ShipParams = GetShipParams(TowarListLoad.Tovars, T_Core.MySelf.TowarLootLoad.LootList);
        gameObject.SetActive(false);
    }

    public static List<ShipParams> GetShipParams(List<Tovar> tovars, List<Loot> lootList)
    {
        var shipParams = new List<ShipParams>();

        string text = null;
        ShipParams CurrentShipParams = null;

        // Resources.Load returns null for a missing asset; in that case only a log line is written
        // and an empty list is returned.
        TextAsset file_F = Resources.Load<TextAsset>("ShipsListEnemy");

        if (file_F == null)
        {
            Debug.Log("no such file");
        }

        if (text != null || file_F != null)
        {
            // Consecutive separators produce empty tokens, which match no case and are passed
            // over.
            var file = file_F.text.Split(new char[] {' ', '\t', '\n'});

            int _index = 0;
            bool isEnd = false;
            int _mixID = 0;

            // Value tokens are visited by the switch as well, and they are ignored unless one
            // happens to equal a keyword.
            for (int i = 0; i < file.Length; i++)
            {
                switch (file[i])
                {
                    // A new record takes the next negative MyArrayNumber. The counter is shared
                    // with the copy marker, so records get -1, -2, -3 in file order.
                    // _PrecissionOnUs starts at 100 unless a later keyword overrides it.
                    case "<Добавить>":
                        _index = 0;
                        CurrentShipParams = new ShipParams();
                        shipParams.Add(CurrentShipParams);
                        _mixID++;
                        CurrentShipParams.MyArrayNumber = -_mixID;
                        CurrentShipParams._PrecissionOnUs = 100;
                        break;
                    // Every keyword needs a marker before it, or CurrentShipParams is still null.
                    // A keyword also needs its value token after it, or indexing runs past the
                    // array.
                    case "ID":
                        CurrentShipParams.ID = file[i + 1];
                        break;
                    case "Название":
                        CurrentShipParams.NameLang = file[i + 1];
                        break;
                    case "Корпус":
                        // The file uses 1-based hull numbers, which are stored 0-based, so "Корпус
                        // 3" gives CaseIndex 2. int.Parse throws on any non-integer value token.
                        CurrentShipParams.CaseIndex = int.Parse(file[i + 1]) - 1;
                        break;
                    case "Декор_корпуса":
                        CurrentShipParams.CaseDecor = int.Parse(file[i + 1]);
                        break;
                    case "Раскраска":
                        CurrentShipParams.CaseColor = int.Parse(file[i + 1]);
                        break;
                    case "Декор_нос":
                        CurrentShipParams.dcr_nose = int.Parse(file[i + 1]);
                        break;
                    case "Декор_борт":
                        CurrentShipParams.dcr_bort = int.Parse(file[i + 1]);
                        break;
                    case "Декор_аура":
                        CurrentShipParams.dcr_aura = int.Parse(file[i + 1]);
                        break;
                    case "Декор_вода":
                        CurrentShipParams.dcr_watr = int.Parse(file[i + 1]);
                        break;
                    case "Декор_шлейф":
                        CurrentShipParams.dcr_ptch = int.Parse(file[i + 1]);
                        break;
                    case "Меткость_по_нам":
                        CurrentShipParams._PrecissionOnUs = int.Parse(file[i + 1]);
                        break;
                    case "Фракция":
                        CurrentShipParams.Fraction = T_Core.ParseFraction(file[i + 1]);
                        break;
                    case "Герб":
                        CurrentShipParams.Herb = int.Parse(file[i + 1]);
                        break;
                    // The first loot with a matching ID wins. If nothing matches, the field keeps
                    // its previous value: null for a new record, or the copied loot for a copied
                    // record.
                    case "Лут":
                        for (int l = 0; l < lootList.Count; l++)
                        {
                            if (lootList[l].ID == file[i + 1])
                            {
                                CurrentShipParams.ShipLoot = lootList[l];
                                break;
                            }
                        }

                        break;
                    case "Скорость":
                        CurrentShipParams.Base_Speed = int.Parse(file[i + 1]);
                        break;
                    case "Скорость_открытия_парусов":
                        CurrentShipParams.Base_Parus_Open = int.Parse(file[i + 1]);
                        break;
                    case "Маневренность":
                        CurrentShipParams.Base_Maneur = int.Parse(file[i + 1]);
                        break;
                    case "Перезаряд":
                        CurrentShipParams.Base_Reload = int.Parse(file[i + 1]);
                        break;
                    case "Меткость_ИИ":
                        CurrentShipParams.Base_Precission = int.Parse(file[i + 1]);
                        break;
                    case "Ширина_зоны_атаки_ИИ":
                        CurrentShipParams.Base_Width = int.Parse(file[i + 1]);
                        break;
                    case "Опыт_и_известность":
                        CurrentShipParams.XP_and_POP = int.Parse(file[i + 1]);
                        break;
                    case "Количество_выстрелов":
                        CurrentShipParams.Base_Shoot_count = int.Parse(file[i + 1]);
                        break;
                    // This keyword reads two tokens: "Абордаж_урон 5 9" sets min 5 and max 9.
                    case "Абордаж_урон":
                        CurrentShipParams.Base_Abord_min = int.Parse(file[i + 1]);
                        CurrentShipParams.Base_Abord_max = int.Parse(file[i + 2]);
                        break;
                    case "Абордаж_перезаряд":
                        CurrentShipParams.Base_Abord_rel = int.Parse(file[i + 1]);
                        break;
                    case "Дальность":
                        CurrentShipParams.Base_Range = int.Parse(file[i + 1]);
                        break;
                    case "Броня_корпус":
                        CurrentShipParams.Base_DefCase = int.Parse(file[i + 1]);
                        break;
                    case "Броня_команда":
                        CurrentShipParams.Base_DefTeam = int.Parse(file[i + 1]);
                        break;
                    case "Броня_парус":
                        CurrentShipParams.Base_DefParu = int.Parse(file[i + 1]);
                        break;
                    case "Корпус_HP":
                        CurrentShipParams.Base_MaxHP_Case = int.Parse(file[i + 1]);
                        break;
                    case "Парус_HP":
                        CurrentShipParams.Base_MaxHP_Paru = int.Parse(file[i + 1]);
                        break;
                    case "Команда_HP":
                        CurrentShipParams.Base_MaxHP_Team = int.Parse(file[i + 1]);
                        break;
                    // _index counts the artefact slots filled in this record. An unknown ID uses
                    // no slot, and any artefact after the fourth is ignored.
                    case "Артефакт":
                        if (_index < 4)
                        {
                            for (int l = 0; l < tovars.Count; l++)
                            {
                                if (tovars[l]._ID == file[i + 1])
                                {
                                    CurrentShipParams.ArtefactOnBoard[_index] = tovars[l];
                                    _index++;
                                    break;
                                }
                            }
                        }

                        break;
                    // The three ammunition keywords use the same first-match lookup by _ID and
                    // leave the field unchanged when no good matches.
                    case "Ядра_корпус":
                        for (int l = 0; l < tovars.Count; l++)
                        {
                            if (tovars[l]._ID == file[i + 1])
                            {
                                CurrentShipParams.Amunition_case = tovars[l];
                                break;
                            }
                        }

                        break;
                    case "Ядра_парус":
                        for (int l = 0; l < tovars.Count; l++)
                        {
                            if (tovars[l]._ID == file[i + 1])
                            {
                                CurrentShipParams.Amunition_paru = tovars[l];
                                break;
                            }
                        }

                        break;
                    case "Ядра_команда":
                        for (int l = 0; l < tovars.Count; l++)
                        {
                            if (tovars[l]._ID == file[i + 1])
                            {
                                CurrentShipParams.Amunition_team = tovars[l];
                                break;
                            }
                        }

                        break;
                    // Copy carries over the stats, loot and ammunition of the previous record, but
                    // clears the artefact slots and resets _index so the copy lists its own. It
                    // needs an earlier record, or the Copy call meets null.
                    case "<Копировать_предыдущий>":
                        _index = 0;
                        CurrentShipParams = CurrentShipParams.Copy();
                        shipParams.Add(CurrentShipParams);
                        CurrentShipParams.ArtefactOnBoard[0] = null;
                        CurrentShipParams.ArtefactOnBoard[1] = null;
                        CurrentShipParams.ArtefactOnBoard[2] = null;
                        CurrentShipParams.ArtefactOnBoard[3] = null;
                        _mixID++;
                        CurrentShipParams.MyArrayNumber = -_mixID;
                        break;
                    // Tokens after this marker are ignored. Without the marker, the scan runs to
                    // the last token.
                    case "<Конец_файла>":
                        isEnd = true;
                        break;
                }

                if (isEnd)
                {
                    break;
                }
            }
        }

        return shipParams;
    }
}
