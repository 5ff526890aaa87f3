/*
 * Switches the global map to a given number and rebuilds the shared state in NewGlobalMap from two
 * Resources assets. A whitespace-separated text asset supplies a 140 by 70 grid of cell codes
 * followed by the ship start coordinates. A binary asset supplies collision polygons and a
 * bounding rectangle for the navigation mesh. One pass over the grid in row order places locations
 * on cells coded 0 and computes rotation, size index, scale, offset and side flags for cells coded
 * 1. A second pass clears water flags near placed content.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MapLoader : MonoBehaviour
{
    public Transform TovarList;
    public GameObject DLCMapController;
    public SpriteRenderer MapBG;

    /// <summary>
    /// Set at the end of LOAD_MAP from the two tokens that follow the grid codes in the text asset.
    /// </summary>
    public static float Ship_StartX;
    public static float Ship_StartY;

    public static MapLoader singletone = null;

    /// <summary>
    /// Indexed 0 to 3; LOAD_MAP switches each one on or off by map number.
    /// </summary>
    public GameObject[] SideMaps;

    /// <summary>
    /// DestroyImmediate removes the sprite object at once, and the renderer's reference to it is
    /// then cleared.
    /// </summary>
    public void UnloadMapTexture()
    {
        UnityEngine.Object.DestroyImmediate(MapBG.sprite);
        MapBG.sprite = null;
    }

    /// <summary>
    /// Reads the map number from the profile rather than from a parameter, so the profile must
    /// already hold the target map. The texture is cut as a 2048 by 1024 sprite, centred, at 450
    /// pixels per unit.
    /// </summary>
    public void LoadMapTexture()
    {
        MapBG.sprite = Sprite.Create((Texture2D)Resources.Load("Map-" + SavesManager.Profile.map.currentMapNumber), new Rect(0f, 0f, 2048f, 1024f), new Vector2(0.5f, 0.5f), 450);
    }

    public void LOAD_MAP(int MapNumber)
    {
        // Map 3 adds a DLC controller at -OFFSET and leaves any existing MapController in place.
        // Every other map unloads and destroys the current controller, then frees unused assets.
        if(MapNumber == 3)
        {
            Instantiate(DLCMapController, -NewGlobalMap.OFFSET, Quaternion.identity);
        }
        else if (SingletonMonoBehaviour<MapController>.Instance != null)
        {
            SingletonMonoBehaviour<MapController>.Instance.UnloadResources();
            Destroy(SingletonMonoBehaviour<MapController>.Instance.gameObject);
            Resources.UnloadUnusedAssets();
        }
        // Visibility table: map 0 shows 0 and 1, plus 3 when DLC_CHINE is set; map 1 shows 3; map
        // 2 shows 2; map 3 shows 1 only when DLC_CHINE is set.
        SideMaps[0].SetActive(MapNumber == 0);
        // && binds tighter than ||, so this reads as map 0, or map 3 with DLC_CHINE set.
        SideMaps[1].SetActive(MapNumber == 0 || MapNumber == 3 && H_Core.DLC_CHINE);
        SideMaps[2].SetActive(MapNumber == 2);
        SideMaps[3].SetActive(MapNumber == 1 || (MapNumber == 0 && H_Core.DLC_CHINE));


        // Every cell starts flagged as water; the location pass and the final pass clear flags.
        for (int Y = 0; Y < 70; Y++)
        {
            for (int X = 0; X < 140; X++)
            {
                NewGlobalMap.waterIndex[X, Y] = true;
            }
        }

        // LoadMapTexture below reads this value, so it has to be written first.
        SavesManager.Profile.map.currentMapNumber = MapNumber;
        SimpleFogOfWar.FogOfWarSystem.Instance.ClearPersistenFog();
        H_Core.GLOBAL_LOAD(false, false, true, false);

        // Picks the small-map material matching the map; numbers outside 0 to 3 leave it
        // unchanged.
        if (T_Core.MyShip != null)
        {
            if (MapNumber == 0)
            {
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall0;
            }
            else if (MapNumber == 1)
            {
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall1;
            }
            else if (MapNumber == 2)
            {
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall2;
            }
            else if (MapNumber == 3)
            {
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall3;
            }
        }
        LoadMapTexture();

        // If the collision text asset is missing, loading ends here. By then the profile, side
        // maps and texture have already switched, so the grids and navigation mesh keep the
        // previous map's data.
        TextAsset txt = (TextAsset)Resources.Load("Map_" + MapNumber.ToString() + "_ColisStrt");
        if (txt == null)
        {
            Debug.Log("no such file");
            return;
        }

        // выделение цельных данных
        string[] data = txt.text.Replace(" \n", "\n").Split(new char[] { ' ', '\t', '\n' });

        // Token layout: the first 9800 tokens are cell codes in row order at index Y * 140 + X,
        // and tokens 9800 and 9801 are the ship start X and Y. The Replace above drops the space
        // before each newline, which would otherwise add an empty token that shifts this index.
        int objectCount = 0;

        for (int Y = 0; Y < 70; Y++)
        {
            for (int X = 0; X < 140; X++)
            {
                // int.Parse throws on a non-numeric token. Every placement array is reset per cell
                // so nothing carries over from the previous map. prefLocation gets an empty string
                // rather than null because later checks read its Length.
                NewGlobalMap.grid[X, Y] = int.Parse(data[objectCount]);
                NewGlobalMap.prefLocation[X, Y] = string.Empty;
                NewGlobalMap.prefGO[X, Y] = null;
                NewGlobalMap.prefIndex[X, Y] = 0;
                NewGlobalMap.prefRotate[X, Y] = 0;
                NewGlobalMap.prefScale[X, Y] = 0f;
                NewGlobalMap.prefOffsetX[X, Y] = 0f;
                NewGlobalMap.prefOffsetY[X, Y] = 0f;
                NewGlobalMap.prefCollider[X, Y] = false;
                NewGlobalMap.prefQ_DOWN[X, Y] = false;
                NewGlobalMap.prefQ_UP[X, Y] = false;
                NewGlobalMap.prefQ_LEFT[X, Y] = false;
                NewGlobalMap.prefQ_RGHT[X, Y] = false;
                objectCount++;
            }
        }

        // Binary layout, read in little-endian order: an Int32 polygon count; then, per polygon,
        // an Int32 vertex count followed by that many x, y, z floats; then four floats for the
        // bounding Rect as x, y, width, height.
        TextAsset bindata = (TextAsset)Resources.Load("Map_" + MapNumber.ToString());
        Stream stream = new MemoryStream(bindata.bytes);
        BinaryReader reader = new BinaryReader(stream);
        int mainSize = reader.ReadInt32();

        List<List<Vector3>> listCOLL = new List<List<Vector3>>();
        for (int n = 0; n < mainSize; n++)
        {
            int size = reader.ReadInt32();
            List<Vector3> list = new List<Vector3>();

            for (int j = 0; j < size; j++)
            {
                Vector3 item = new Vector3();
                item.x = reader.ReadSingle();
                item.y = reader.ReadSingle();
                item.z = reader.ReadSingle();
                list.Add(item);
            }
            listCOLL.Add(list);
        }
        // final rectangle
        Rect outRect = new Rect();
        outRect.Set(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

        // A fresh mesh is built on each load. The domain rectangle is set before the polygons are
        // added, and the reader is closed only after every value has been read.
        NewGlobalMap.mesh = new LctNavMesh();
        NewGlobalMap.mesh.CleanUp();
        reader.Close();
        NewGlobalMap.mesh.createDomain(outRect);
        NewGlobalMap.mesh.CreateMesh(listCOLL);
        listCOLL = null;

        // EFx is a rotation in degrees that steps 90 per cell and wraps at 360, with an extra 90
        // at the start of each row. Row 0 gives 180, 270, 0, 90 for X = 0 to 3 and ends at 90 at X
        // = 139, so row 1 starts at 270. Each row therefore shifts the pattern by 90.
        int EFx = 0;
        // Size coefficient shared by every cell coded 1 across the whole scan. It drifts down and
        // is pushed back up, which cycles the size index.
        float SLcoF = 1f;
        // Placement counter: values 1 to 10 give fight locations and 11 to 18 give QBG locations.
        int z = 1;
        for (int Y = 0; Y < 70; Y++)
        {
            for (int X = 0; X < 140; X++)
            {
                if (X == 0)
                {
                    EFx += 90;
                    if (EFx >= 360) { EFx = 0; }
                }

                EFx += 90;
                if (EFx >= 360) { EFx = 0; }


                //location
                if (NewGlobalMap.grid[X, Y] == 0) //if number=0 load point
                {
                    // A cell coded 0 gets a location only if the 13 by 13 window around it,
                    // clipped to the grid, holds no code of 1 or more and no location yet. Cells
                    // later in scan order still have empty names, so only earlier placements
                    // count, while grid codes are already loaded for all cells.
                    bool BlockThis = false;
                    for (int x = X - 6; x <= X + 6; x++)
                    {
                        if (x >= 0 && x < 140)
                        {
                            for (int y = Y - 6; y <= Y + 6; y++)
                            {
                                if (y >= 0 && y < 70)
                                {
                                    if (NewGlobalMap.prefLocation[x, y].Length > 1 || NewGlobalMap.grid[x, y] >= 1)
                                    {
                                        BlockThis = true;
                                        // This break leaves only the y loop; the check below
                                        // leaves the x loop.
                                        break;
                                    }
                                }
                            }
                        }
                        if (BlockThis)
                            break;
                    }
                    if (!BlockThis)
                    {
                        // Only enabled events without a quest, whose first command has a visual
                        // component and names this map, take part. Of those, only Town or Fort
                        // commands affect placement.
                        foreach (NewEvent event_1 in Events.Singletone.NewEventsList)
                        {
                            if (event_1.ENABLE.Get() == 1 &&
                                event_1.HAVE_QWEST == false &&
                                event_1.SCR[0].visualComponent != null &&
                                event_1.SCR[0].param_int[0] == MapNumber)
                            {
                                if (event_1.SCR[0].type == CommandTypes.Town ||
                                    event_1.SCR[0].type == CommandTypes.Fort)
                                {
                                    // The grid row comes from the world z coordinate.
                                    int ux = NewGlobalMap.WrldToGridX(event_1.SCR[0].visualComponent.transform.position.x);
                                    int uy = NewGlobalMap.WrldToGridY(event_1.SCR[0].visualComponent.transform.position.z);
                                    // A town or fort within 2 cells clears this cell's water flag.
                                    // Within 5 cells it blocks the location and ends the event
                                    // scan.
                                    if (ux <= X + 2 && ux >= X - 2 && uy <= Y + 2 && uy >= Y - 2)
                                    {
                                        NewGlobalMap.waterIndex[X, Y] = false;
                                    }
                                    if (ux <= X + 5 && ux >= X - 5 && uy <= Y + 5 && uy >= Y - 5)
                                    {
                                        BlockThis = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!BlockThis)
                        {
                            NewGlobalMap.prefRotate[X, Y] = EFx;
                            if (z <= 10)
                            {
                                // Map 3 names use its own number; other maps use MapNumber + 1, so
                                // map 0 with z = 7 gives loc_Fight_102. Counts 1 to 5 and 6 to 10
                                // reuse the same five suffixes.
                                if (MapNumber == 3)
                                {
                                    if (z <= 5)
                                    {
                                        NewGlobalMap.prefLocation[X, Y] = "loc_Fight_" + MapNumber.ToString() + "0" + (z).ToString();
                                    }
                                    else
                                    {
                                        NewGlobalMap.prefLocation[X, Y] = "loc_Fight_" + MapNumber.ToString() + "0" + (z - 5).ToString();
                                    }
                                }
                                else
                                {
                                    if (z <= 5)
                                    {
                                        NewGlobalMap.prefLocation[X, Y] = "loc_Fight_" + (MapNumber + 1).ToString() + "0" + (z).ToString();
                                    }
                                    else
                                    {
                                        NewGlobalMap.prefLocation[X, Y] = "loc_Fight_" + (MapNumber + 1).ToString() + "0" + (z - 5).ToString();
                                    }
                                }
                            }
                            else
                            {
                                // QBG names use z - 10, which runs from 1 to 8. Maps 3 and 2 use
                                // the unicorn and snow prefixes for 1 to 4 and the plain prefix
                                // for 5 to 8.
                                if (MapNumber == 3 && (z - 10) <= 4)
                                {
                                    NewGlobalMap.prefLocation[X, Y] = "loc_QBG_unicorn" + (z - 10).ToString();
                                }
                                else if (MapNumber == 2 && (z - 10) <= 4)
                                {
                                    NewGlobalMap.prefLocation[X, Y] = "loc_QBG_snow" + (z - 10).ToString();
                                }
                                else
                                {
                                    NewGlobalMap.prefLocation[X, Y] = "loc_QBG_" + (z - 10).ToString();
                                }
                            }
                            z++;
                            // After 18 the counter is set to 1 and at once raised to 11. The ten
                            // fight names are therefore used only by the first ten placements of a
                            // load, and later placements cycle through the eight QBG names.
                            if (z == 19) { z = 1; if (z < 11) { z = 11; } }
                        }
                    }
                }
                //sea map
                else if (NewGlobalMap.grid[X, Y] == 1) //загружаем море
                {
                    // Each flag is set when two orthogonal neighbours are also coded 1: up uses Y
                    // + 1 and X + 1, down uses Y - 1 and X + 1, left uses Y - 1 and X - 1, and
                    // right uses Y + 1 and X - 1.
                    bool blockUp = false, blockDown = false, blockLeft = false, blockRight = false;
                    if (X < 139 && Y < 69)
                    {
                        if (NewGlobalMap.grid[X, Y + 1] == 1 && NewGlobalMap.grid[X + 1, Y] == 1)
                            blockUp = true;
                    }
                    if (X < 139 && Y > 0)
                    {
                        if (NewGlobalMap.grid[X, Y - 1] == 1 && NewGlobalMap.grid[X + 1, Y] == 1)
                            blockDown = true;
                    }
                    if (X > 0 && Y > 0)
                    {
                        if (NewGlobalMap.grid[X, Y - 1] == 1 && NewGlobalMap.grid[X - 1, Y] == 1)
                            blockLeft = true;
                    }
                    if (X > 0 && Y < 69)
                    {
                        if (NewGlobalMap.grid[X, Y + 1] == 1 && NewGlobalMap.grid[X - 1, Y] == 1)
                            blockRight = true;
                    }

                    float XaDD = 0;
                    float YaDD = 0;

                    // When exactly one flag is set, it marks a corner and nudges the piece 1.5
                    // units on both axes; for example, only blockUp gives (+1.5, +1.5). No flags
                    // or several flags leave the offset at zero.
                    if (blockUp && !blockDown && !blockLeft && !blockRight)
                    {
                        XaDD = 1.5f;
                        YaDD = 1.5f;
                    }
                    if (!blockUp && blockDown && !blockLeft && !blockRight)
                    {
                        XaDD = 1.5f;
                        YaDD = -1.5f;
                    }
                    if (!blockUp && !blockDown && blockLeft && !blockRight)
                    {
                        XaDD = -1.5f;
                        YaDD = -1.5f;
                    }
                    if (!blockUp && !blockDown && !blockLeft && blockRight)
                    {
                        XaDD = -1.5f;
                        YaDD = 1.5f;
                    }

                    // grLC means both horizontal neighbours are coded 1 and grLC1 means both
                    // vertical ones are. longRAll means all four, which also guarantees X is 1 to
                    // 138 and Y is 1 to 68, so the diagonal reads below stay in range.
                    bool grLC = false;
                    bool grLC1 = false;
                    bool longRAll = false;

                    if (X > 0 && NewGlobalMap.grid[X - 1, Y] == 1 && X < 139 && NewGlobalMap.grid[X + 1, Y] == 1)
                    {
                        grLC = true;
                    }
                    if (Y > 0 && NewGlobalMap.grid[X, Y - 1] == 1 && Y < 69 && NewGlobalMap.grid[X, Y + 1] == 1)
                    {
                        grLC1 = true;
                    }
                    longRAll = grLC && grLC1;

                    bool needChangeRot = false;
                    bool longUpRight = false;
                    bool longDonRight = false;
                    bool longUpLeft = false;
                    bool longDonLeft = false;
                    bool chk1 = false;

                    if (longRAll)
                    {
                        // chk1 holds when all eight neighbours are coded 1. needChangeRot
                        // additionally needs the cells two steps out checked below. A cell with
                        // needChangeRot set skips the block below and keeps the zeroed defaults,
                        // so it gets no piece data.
                        chk1 = NewGlobalMap.grid[X - 1, Y - 1] == 1 && NewGlobalMap.grid[X + 1, Y + 1] == 1 && NewGlobalMap.grid[X + 1, Y - 1] == 1 && NewGlobalMap.grid[X - 1, Y + 1] == 1;

                        if (chk1)
                        {
                            bool chk2110 = X > 1 && NewGlobalMap.grid[X - 2, Y] == 1 && X < 138 && NewGlobalMap.grid[X + 2, Y] == 1;
                            bool chk2120 = Y > 1 && NewGlobalMap.grid[X, Y - 2] == 1 && Y < 68 && NewGlobalMap.grid[X, Y + 2] == 1;

                            bool chk2130 = Y > 1 && X > 1 && NewGlobalMap.grid[X - 2, Y - 1] == 1 && X < 138 && NewGlobalMap.grid[X + 2, Y - 1] == 1;
                            bool chk2131 = Y < 68 && X > 1 && NewGlobalMap.grid[X - 2, Y + 1] == 1 && X < 138 && NewGlobalMap.grid[X + 2, Y + 1] == 1;
                            bool chk2140 = X > 1 && Y > 1 && NewGlobalMap.grid[X - 1, Y - 2] == 1 && Y < 68 && NewGlobalMap.grid[X - 1, Y + 2] == 1;
                            bool chk2141 = X < 138 && Y > 1 && NewGlobalMap.grid[X + 1, Y - 2] == 1 && Y < 68 && NewGlobalMap.grid[X + 1, Y + 2] == 1;

                            if (chk2110 && chk2120 && chk2130 && chk2131 && chk2140 && chk2141)
                            {
                                needChangeRot = true;
                            }
                        }
                        // Each long flag marks one diagonal neighbour coded exactly 0, and any of
                        // them turns this cell 45 degrees. The turn is undone after the side
                        // flags, so EFx is back on its 90-degree cycle before the next cell.
                        // Because chk1 needs every diagonal to be 1, a turned cell never has
                        // needChangeRot set.
                        if (X > 0 && Y > 0 && NewGlobalMap.grid[X - 1, Y - 1] == 0)
                        {
                            longUpRight = true;
                        }
                        if (X < 139 && Y < 69 && NewGlobalMap.grid[X + 1, Y + 1] == 0)
                        {
                            longDonLeft = true;
                        }
                        if (X > 0 && Y < 69 && NewGlobalMap.grid[X - 1, Y + 1] == 0)
                        {
                            longDonRight = true;
                        }
                        if (X < 139 && Y > 0 && NewGlobalMap.grid[X + 1, Y - 1] == 0)
                        {
                            longUpLeft = true;
                        }
                        if (longUpRight || longDonLeft || longDonRight || longUpLeft)
                        {
                            EFx += 45;
                        }
                    }
                    if (!needChangeRot)
                    {
                        // Trace from SLcoF = 1 with the default factor: 0.8 * 0.95 = 0.76 gives
                        // index 73. Next, 0.56 * 0.95 = 0.532 gives 52. Next, 0.332 * 0.95 = 0.315
                        // gives 33, and the value then rises by 0.7 to 1.015.
                        SLcoF -= 0.2f;
                        float dump1 = 0.95f;
                        float sss = 1.1f;

                        // One full axis of neighbours, but not both, gives the larger 1.38 scale
                        // and a stronger 0.75 shrink. A corner offset sets 0.62, and all four
                        // neighbours set 0.89 and 1.6.
                        if (grLC || grLC1)
                        {
                            if (!longRAll)
                            {
                                sss = 1.38f; dump1 = 0.75f;
                            }
                        }

                        if (XaDD != 0 || YaDD != 0) //corners
                        {
                            dump1 = 0.62f;
                        }

                        if (longRAll)
                        {
                            dump1 = 0.89f;
                            sss = 1.6f;
                        }
                        SLcoF = SLcoF * dump1;
                        if (SLcoF < 0.39) //small 33
                        {
                            NewGlobalMap.prefIndex[X, Y] = 33;
                        }
                        else if (SLcoF < 0.48) //small 44
                        {
                            NewGlobalMap.prefIndex[X, Y] = 44;
                        }
                        else if (SLcoF < 0.57) //standart 52
                        {
                            NewGlobalMap.prefIndex[X, Y] = 52;
                        }
                        else if (SLcoF < 0.68) //middle 63
                        {
                            NewGlobalMap.prefIndex[X, Y] = 63;
                        }
                        else if (SLcoF < 0.77) //drag up 73
                        {
                            NewGlobalMap.prefIndex[X, Y] = 73;
                        }
                        else if (SLcoF < 0.86) //drag right 44
                        {
                            NewGlobalMap.prefIndex[X, Y] = 44;
                        }
                        else if (SLcoF >= 0.86) //big 95
                        {
                            NewGlobalMap.prefIndex[X, Y] = 95;
                        }

                        NewGlobalMap.prefRotate[X, Y] = EFx;

                        NewGlobalMap.prefQ_DOWN[X, Y] = false;
                        NewGlobalMap.prefQ_UP[X, Y] = false;
                        NewGlobalMap.prefQ_LEFT[X, Y] = false;
                        NewGlobalMap.prefQ_RGHT[X, Y] = false;

                        // At 0, 90, 180 and 270 degrees, each orthogonal neighbour not coded 1
                        // sets a side flag, and which flag it sets rotates with EFx. At 0, Y + 1
                        // sets UP, Y - 1 sets DOWN, X - 1 sets RGHT and X + 1 sets LEFT; at 90, Y
                        // + 1 sets RGHT instead. Neighbours off the grid set nothing.
                        if (EFx == 0)
                        {
                            if (Y < 69 && NewGlobalMap.grid[X, Y + 1] != 1)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                            if (Y > 0 && NewGlobalMap.grid[X, Y - 1] != 1)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                            if (X > 0 && NewGlobalMap.grid[X - 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                            if (X < 139 && NewGlobalMap.grid[X + 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                        }
                        else if (EFx == 90)
                        {
                            if (Y < 69 && NewGlobalMap.grid[X, Y + 1] != 1)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                            if (Y > 0 && NewGlobalMap.grid[X, Y - 1] != 1)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                            if (X > 0 && NewGlobalMap.grid[X - 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                            if (X < 139 && NewGlobalMap.grid[X + 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                        }
                        else if (EFx == 180)
                        {
                            if (Y < 69 && NewGlobalMap.grid[X, Y + 1] != 1)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                            if (Y > 0 && NewGlobalMap.grid[X, Y - 1] != 1)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                            if (X > 0 && NewGlobalMap.grid[X - 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                            if (X < 139 && NewGlobalMap.grid[X + 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                        }
                        else if (EFx == 270)
                        {
                            if (Y < 69 && NewGlobalMap.grid[X, Y + 1] != 1)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                            if (Y > 0 && NewGlobalMap.grid[X, Y - 1] != 1)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                            if (X > 0 && NewGlobalMap.grid[X - 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                            if (X < 139 && NewGlobalMap.grid[X + 1, Y] != 1)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                        }
                        else if (EFx == 45)
                        {
                            // Turned cells at 45, 135, 225 and 315 degrees use the diagonal long
                            // flags instead, again remapped by angle.
                            if (longDonLeft)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                            if (longUpRight)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                            if (longDonRight)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                            if (longUpLeft)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                        }
                        else if (EFx == 135)
                        {
                            if (longDonLeft)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                            if (longUpRight)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                            if (longDonRight)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                            if (longUpLeft)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                        }
                        else if (EFx == 225)
                        {
                            if (longDonLeft)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                            if (longUpRight)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                            if (longDonRight)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                            if (longUpLeft)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                        }
                        else if (EFx == 315)
                        {
                            if (longDonLeft)
                            {
                                NewGlobalMap.prefQ_LEFT[X, Y] = true;
                            }
                            if (longUpRight)
                            {
                                NewGlobalMap.prefQ_RGHT[X, Y] = true;
                            }
                            if (longDonRight)
                            {
                                NewGlobalMap.prefQ_UP[X, Y] = true;
                            }
                            if (longUpLeft)
                            {
                                NewGlobalMap.prefQ_DOWN[X, Y] = true;
                            }
                        }
                        // Undoes the 45-degree turn so the row cycle continues from a multiple of
                        // 90.
                        if (longUpRight || longDonLeft || longDonRight || longUpLeft)
                        {
                            EFx = EFx - 45;
                        }

                        if (MapNumber == 2)
                        {
                            // These fixed cells on map 2 get a 0.4 scale regardless of their
                            // neighbours.
                            if ((X == 23 && Y == 24) ||
                                ((X == 47 || X == 70) && Y == 29) ||
                                (X == 98 && Y == 48) ||
                                (X == 121 && Y == 21))
                            {
                                sss = 0.4f;
                            }
                        }

                        NewGlobalMap.prefScale[X, Y] = sss;
                        // Offsets are world positions scaled by SCALE_COORD, plus the corner
                        // nudge.
                        NewGlobalMap.prefOffsetX[X, Y] = NewGlobalMap.GridToWrldX(X) * NewGlobalMap.SCALE_COORD + XaDD;
                        NewGlobalMap.prefOffsetY[X, Y] = NewGlobalMap.GridToWrldY(Y) * NewGlobalMap.SCALE_COORD + YaDD;
                        // Only cells whose eight neighbours are all coded 1 get no collider.
                        NewGlobalMap.prefCollider[X, Y] = !chk1;
                        if (SLcoF <= 0.5f) //this need for sea grind 0.5f
                        {
                            SLcoF += 0.7f;
                        }
                    }
                }
            }
        }

        // Runs after every location is placed, so this window sees all of them. A cell keeps its
        // water flag only if nothing coded 1 and no location lies within 3 columns and 2 rows of
        // it.
        for (int Y = 0; Y < 70; Y++)
        {
            for (int X = 0; X < 140; X++)
            {
                if (NewGlobalMap.waterIndex[X, Y])
                {
                    bool blockThis = true;
                    for (int x = X - 3; x <= X + 3; x++)
                    {
                        if (x >= 0 && x < 140)
                        {
                            for (int y = Y - 2; y <= Y + 2; y++)
                            {
                                if (y >= 0 && y < 70)
                                {
                                    if (NewGlobalMap.prefLocation[x, y].Length > 1 || NewGlobalMap.grid[x, y] == 1)
                                    {
                                        blockThis = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (!blockThis)
                            break;
                    }
                    if (!blockThis)
                    {
                        NewGlobalMap.waterIndex[X, Y] = false;
                    }
                }
            }
        }
        // H_Core.rep_it is replaced with H_Core.rep_on before float.Parse. If the asset ends right
        // after the grid, indexing throws here.
        Ship_StartX = float.Parse(data[objectCount].Replace(H_Core.rep_it, H_Core.rep_on)); objectCount++;
        Ship_StartY = float.Parse(data[objectCount].Replace(H_Core.rep_it, H_Core.rep_on)); objectCount++;

        NewGlobalMap.FallowShip = true;
        NewGlobalMap.AnyMapMovement = true;

        // Only the signature matching MapNumber stays active.
        for (int i = 0; i < NewGlobalMap.singletone.MapSignatures.Length; ++i)
        {
            NewGlobalMap.singletone.MapSignatures[i].SetActive(i == MapNumber);
        }
    }

    /// <summary>
    /// The most recent instance to wake replaces singletone.
    /// </summary>
    private void Awake()
    {
        singletone = this;
    }
}
