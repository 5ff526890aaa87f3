/*
 * Builds loot tables from a whitespace-separated text resource; each table is a Loot with parallel
 * arrays that describe its possible drops. GetLootList reads the tokens in order. A start marker
 * opens a new Loot, later keywords fill the most recently opened one, and an end marker stops
 * reading. Item drops are stored as positions in the item list built by TowarListLoad, so that
 * list must be loaded first; Start reads it and then deactivates this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowarLootLoad : MonoBehaviour {


    public TowarListLoad TowarListLoad;


    public List<Loot> LootList { get; private set; }





    /// <summary>
    /// Gives LootList an empty value before Start fills it.
    /// </summary>
    void Awake()
    {
        LootList = new List<Loot>();
    }







    /// <summary>
    /// Unity calls Start after the Awake of the scene's active objects, so TowarListLoad has
    /// normally filled Tovars by then.
    /// </summary>
    void Start()
    {
        LootList = GetLootList(TowarListLoad.Tovars);
        gameObject.SetActive(false);
    }

    public static List<Loot> GetLootList(List<Tovar> tovars)
    {
        List<Loot> spawn_lists = new List<Loot>();

        Loot spawn_list_here = null;

        TextAsset tas = Resources.Load("LootLists") as TextAsset;

        if (tas == null) { Debug.Log("no such file"); return spawn_lists; }

        // Splitting on single characters leaves an empty token for each run of separators, and
        // empty tokens match no case. The loop moves one token at a time, so argument tokens also
        // pass through the switch and are ignored unless they equal a keyword.
        string[] read_string = tas.text.Split(new char[] { ' ', '\t', '\n' });


        int r;
        bool endfile = false;

        for (int i = 0; i < read_string.Length; i++)
        {
            switch (read_string[i])
            {
                case "<Добавить>":
                    spawn_list_here = new Loot();
                    spawn_lists.Add(spawn_list_here);
                    break;

                case "ID":
                    // Any keyword met before the first <Добавить> finds spawn_list_here null and
                    // throws.
                    spawn_list_here.ID = read_string[i + 1];
                    break;

                case "Сундук_Пиастры":
                    r = spawn_list_here.TowarIndex.Length + 1;
                    System.Array.Resize(ref spawn_list_here.TowarIndex, r);
                    System.Array.Resize(ref spawn_list_here.TowarMin, r);
                    System.Array.Resize(ref spawn_list_here.TowarMax, r);
                    System.Array.Resize(ref spawn_list_here.TowarChance, r);
                    // Negative indexes mark currency entries, -1 for piastres and -2 for gold.
                    // Each entry takes its min, max and chance from the next three tokens.
                    spawn_list_here.TowarIndex[r - 1] = -1;
                    spawn_list_here.TowarMin[r - 1] = int.Parse(read_string[i + 1]);
                    spawn_list_here.TowarMax[r - 1] = int.Parse(read_string[i + 2]);
                    spawn_list_here.TowarChance[r - 1] = int.Parse(read_string[i + 3]);
                    break;

                case "Сундук_Золото":
                    r = spawn_list_here.TowarIndex.Length + 1;
                    System.Array.Resize(ref spawn_list_here.TowarIndex, r);
                    System.Array.Resize(ref spawn_list_here.TowarMin, r);
                    System.Array.Resize(ref spawn_list_here.TowarMax, r);
                    System.Array.Resize(ref spawn_list_here.TowarChance, r);
                    spawn_list_here.TowarIndex[r - 1] = -2;
                    spawn_list_here.TowarMin[r - 1] = int.Parse(read_string[i + 1]);
                    spawn_list_here.TowarMax[r - 1] = int.Parse(read_string[i + 2]);
                    spawn_list_here.TowarChance[r - 1] = int.Parse(read_string[i + 3]);
                    break;

                case "byID":

                    int R = -1;

                    // R becomes the item's position in tovars, which equals its _SysIndex.
                    for (int k = 0; k < tovars.Count; k++)
                    {
                        if (tovars[k]._ID == read_string[i + 1])
                        {
                            R = k;
                            break;
                        }
                    }

                    if (R != -1)
                    {
                        r = spawn_list_here.TowarIndex.Length + 1;
                        System.Array.Resize(ref spawn_list_here.TowarIndex, r);
                        System.Array.Resize(ref spawn_list_here.TowarMin, r);
                        System.Array.Resize(ref spawn_list_here.TowarMax, r);
                        System.Array.Resize(ref spawn_list_here.TowarChance, r);
                        spawn_list_here.TowarIndex[r - 1] = R;
                        spawn_list_here.TowarMin[r - 1] = int.Parse(read_string[i + 2]);
                        spawn_list_here.TowarMax[r - 1] = int.Parse(read_string[i + 3]);
                        spawn_list_here.TowarChance[r - 1] = int.Parse(read_string[i + 4]);
                    }
                    else
                
                        if (H_Core.DEV_MODE)
                        Debug.Log("LootList\nID of towar not found\n" + read_string[i + 1]);

                    break;

                case "<Конец_файла>":
                    endfile = true;
                    break;
            }

            if (endfile) { break; }
        }

        return spawn_lists;
    }


}
