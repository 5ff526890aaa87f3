/*
 * Runs the world map screen and keeps the open sea around the player's ship in step with it. Map
 * positions are small map units; SCALE_COORD and OFFSET convert them to world coordinates, and the
 * 140×70 static tables describe each grid cell's terrain and the tile or location placed there.
 * ShowMap fades to OnMapShow or OnMapClose. While the map is open, Update steers the ship marker
 * along a path built from clicks or gamepad input and advances game time through DayProcAdd, which
 * drives the hourly and daily game rules. Closing the map computes OFFSET and calls OpenWorld,
 * which loads towns, forts, tiles and quest micro-locations near the ship and unloads distant
 * ones.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using UnityEngine.UI;
using AWE_global;
using System.Linq;

/// <summary>
/// A single scene instance reached through singletone; most state is static, so hour and day logic
/// can run from static entry points such as DayProcAdd, which touches the instance only for NextDay
/// and the timer text.
/// </summary>
public class NewGlobalMap : MonoBehaviour
{
    /// <summary>
    /// World units per map unit: a map position of 0.5 corresponds to 160 world units, and dividing
    /// a world position by 320 gives the map position.
    /// </summary>
    public static float SCALE_COORD = 320f;
    /// <summary>
    /// World-space shift of the loaded open sea. PrepareOFFSET sets it to the marker's map position
    /// times SCALE_COORD and the ship is then placed near the origin, so absolute world position =
    /// local position + OFFSET. Example: ShipPoint x 0.5 gives OFFSET.x 160, and a tile stored at
    /// absolute x 170 is spawned at local x 10.
    /// </summary>
    public static Vector3 OFFSET = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Set when the marker moved along a path, or by ShowMap when the ship was destroyed;
    /// OnMapClose then runs OpenWorld with repositioning and clears the flag.
    /// </summary>
    public static bool AnyMapMovement = false;
    /// <summary>
    /// Cleared by ShowMap when the map opens and set again by GlobalMapSwimming whenever the marker
    /// moves.
    /// </summary>
    public static bool AllowSpounLoot = true;

    /// <summary>
    /// Number of hour changes between automatic global saves; DayProcAdd reloads daysLeftToSave
    /// from it after each save.
    /// </summary>
    [SerializeField, Range(1, 48)] static float saveFrequency = 24;
    /// <summary>
    /// Countdown decremented once per hour change in DayProcAdd; reaching zero triggers
    /// H_Core.GLOBAL_SAVE. With the default 24, a save happens after every 24 in-game hour changes.
    /// </summary>
    static float daysLeftToSave = saveFrequency;

    /// <summary>
    /// MapShowed is true from OnMapShow until the end of OnMapClose, while the map is actually
    /// displayed; MapTargetShowed changes as soon as ShowMap is called, before the black-screen
    /// transition finishes.
    /// </summary>
    public static bool MapShowed = false;
    public static bool MapTargetShowed = false;

    /// <summary>
    /// While true, CameraFollowShip pans the map camera toward the ship; a press outside the GUI
    /// clears it, and finishing a path or releasing gamepad steering sets it again.
    /// </summary>
    public static bool FallowShip = false;
    /// <summary>
    /// One-shot request handled by CameraFollowShip: it pans to PointToShow and then clears itself
    /// and FallowShip.
    /// </summary>
    public static bool ShowPoint = false;
    /// <summary>
    /// Set when a route is requested; MapCreatePath copies path points only while it is true and
    /// clears it after the last point.
    /// </summary>
    bool isShipSelected;
    /// <summary>
    /// Set when the next waypoint lies on a non-passable cell; while set, swimming stops and the
    /// camera does not use midpoint panning, until the end of GlobalMapSwimming resets it.
    /// </summary>
    bool wasBreakWhileDrag;
    /// <summary>
    /// True while the gamepad is steering the target cursor; swimming pauses during that time.
    /// </summary>
    public static bool DraggingFlag = false;
    /// <summary>
    /// Waypoints already handed to the ship marker, filled one per frame from Drag_free by
    /// MapCreatePath and walked by index SwimTo.
    /// </summary>
    static List<Vector3> MyWay = new List<Vector3>();
    /// <summary>
    /// Full route in map units returned by FindPath; MapCreatePath reveals it step by step.
    /// </summary>
    public List<Vector3> Drag_free = new List<Vector3>();
    /// <summary>
    /// Index of the last Drag_free point copied into MyWay and WayPoints; when the route is
    /// complete it stays at the final index, not the count.
    /// </summary>
    public static int lastPointWrite = 0;

    /// <summary>
    /// When set, ShipMapMovement skips MapCreatePath; ClearMapTrack resets it.
    /// </summary>
    public static bool GainEnding = false;
    /// <summary>
    /// Index in MyWay of the waypoint the marker is sailing toward; a value above lastPointWrite
    /// means the route is finished.
    /// </summary>
    public static int SwimTo = 0;

    public static bool isDisabledOpenWorldResourcesLoading = false;
    /// <summary>
    /// Limits automatic healing to one attempt per in-game day: OnNextHour clears it at hours 0 to
    /// 5 and sets it at the first qualifying hour after 5.
    /// </summary>
    public static bool healToday = false;

    public Transform QwestList;
    public Transform QwestListShadow;
    public Vector3 offset1;
    public Vector3 offset2;
    public Text QwestListText;
    int LastFraction = -1;

    /// <summary>
    /// Terrain per map cell, indexed [x, y] with x 0..139 and y 0..69; 0 cells are sailable, while
    /// 1 and 2 are treated as blocked by path snapping and by the inland rescue in OnMapShow.
    /// </summary>
    public static int[,] grid = new int[140, 70];
    /// <summary>
    /// Location name per cell, loaded by OpenWorld through Location_Load when the cell has no
    /// prefab index.
    /// </summary>
    public static string[,] prefLocation = new string[140, 70];
    /// <summary>
    /// Open-sea object currently spawned for each cell, or null; OpenWorld fills and destroys these
    /// as the ship moves.
    /// </summary>
    public static GameObject[,] prefGO = new GameObject[140, 70];
    /// <summary>
    /// Prefab selector per cell: 0 means no tile, and 33, 44, 52, 63, 73 and 95 pick the matching
    /// CONT_ prefab in OpenWorld.
    /// </summary>
    public static int[,] prefIndex = new int[140, 70];
    /// <summary>
    /// Y rotation in degrees given to the cell's tile or location when spawned.
    /// </summary>
    public static int[,] prefRotate = new int[140, 70];
    public static bool[,] waterIndex = new bool[140, 70];
    public static float[,] prefScale = new float[140, 70];//масштаб
    /// <summary>
    /// Together with prefOffsetY, the tile's absolute world X and Z; OpenWorld subtracts OFFSET to
    /// place it in the local open sea.
    /// </summary>
    public static float[,] prefOffsetX = new float[140, 70];//смещение по Х
    public static float[,] prefOffsetY = new float[140, 70];//смещение по Y
    /// <summary>
    /// When false, the spawned tile loses its Collider.
    /// </summary>
    public static bool[,] prefCollider = new bool[140, 70];
    /// <summary>
    /// The four edge flags keep or remove tile children: UP keeps child 0, LEFT child 1, DOWN child
    /// 2, RGHT child 3; a false flag destroys that child right after instantiation.
    /// </summary>
    public static bool[,] prefQ_DOWN = new bool[140, 70];
    public static bool[,] prefQ_UP = new bool[140, 70];
    public static bool[,] prefQ_LEFT = new bool[140, 70];
    public static bool[,] prefQ_RGHT = new bool[140, 70];
    /// <summary>
    /// GLOBAL_OFFSET and GLOBAL_SCALE_DOWN hold the same constants as GridToWrldX/Y, so GridToWorld
    /// maps a grid cell to map units as cell x × 0.0318 − 2.21 and cell y × 0.031 − 1.07.
    /// </summary>
    public static Vector3 GLOBAL_OFFSET = new Vector3(2.21f, 0.0f, 1.07f);
    public static Vector3 GLOBAL_SCALE_DOWN = new Vector3(0.0318f, 1.0f, 0.031f);
    /// <summary>
    /// Componentwise reciprocal of GLOBAL_SCALE_DOWN (1/0.0318 ≈ 31.4465, 1/0.031 ≈ 32.258), the
    /// map-unit to grid-cell factor.
    /// </summary>
    public static Vector3 GLOBAL_SCALE_UP = new Vector3(31.446539f, 1.0f, 32.258064f);
    /// <summary>
    /// When set, ShipMapMovement ignores all map input but still updates camera following.
    /// </summary>
    public static bool isDisabledMapMovement = false;

    public static int WriteFromOpenWorld = 0;
    /// <summary>
    /// Marker's map position scaled to world units, recorded by OnMapClose when the marker moved on
    /// the map.
    /// </summary>
    public static Vector3 OpenWrldLastCrd = new Vector3();

    /// <summary>
    /// Map input is accepted only while this group is interactable, see CanGetTouchOnMap.
    /// </summary>
    public CanvasGroup MainUIenablCheck;

    public GameObject[] MapSignatures;

    /// <summary>
    /// Instance set in Awake; static methods such as DayProcAdd and ClearMapTrack reach instance
    /// members through it.
    /// </summary>
    public static NewGlobalMap singletone;
    /// <summary>
    /// Map-unit target for the ShowPoint pan; its y component is used as the map Z axis.
    /// </summary>
    public static Vector2 PointToShow = new Vector2(0f, -0.098f);
    float wasAlpha = -0.123f;

    public AudioClip MapSound;

    public Sprite[] FractionFlags;

    /// <summary>
    /// Marker at the chosen destination; its renderer is shown while a target is set and hidden by
    /// ClearMapTrack.
    /// </summary>
    public Transform MySelection;
    /// <summary>
    /// Drag_curr is the ship's map position (x, z) taken when a press or gamepad steering starts;
    /// Drag_targ is the cursor target in map units, clamped to the map rectangle.
    /// </summary>
    public Vector2 Drag_curr;
    public Vector2 Drag_targ;
    /// <summary>
    /// Cursor position of the last hint refresh; the starting y of 100 keeps it far from any map
    /// point, so the first press always counts as a move.
    /// </summary>
    Vector3 LastCursorVec3 = new Vector3(0f, 100f, 0f);
    /// <summary>
    /// ShipPoint is the visible marker; ShipPointVirtual is its exact simulated position, which the
    /// marker eases toward on each swimming step.
    /// </summary>
    public Transform ShipPoint;
    public Vector3 ShipPointVirtual;

    /// <summary>
    /// Pool of path markers; index i shows MyWay[i], so a route can reveal at most WayPoints.Length
    /// points.
    /// </summary>
    public SpriteRenderer[] WayPoints;
    public Sprite NewPointWay;
    public Sprite PassedPointWay;

    public Text DateOutput;
    public Text Timer;

    /// <summary>
    /// Tile prefabs chosen in OpenWorld by the matching prefIndex value.
    /// </summary>
    public GameObject CONT_33;
    public GameObject CONT_44;
    public GameObject CONT_52;
    public GameObject CONT_63;
    public GameObject CONT_73;
    public GameObject CONT_95;

    /// <summary>
    /// Builds a fresh list on every read by scanning the direct children of this object for
    /// PointOnMap components; deeper descendants are not included.
    /// </summary>
    public List<PointOnMap> PointsOnMap
    {
        get
        {
            var points = new List<PointOnMap>();

            for (int i = 0; i < transform.childCount; i++)
            {
                var point = transform.GetChild(i).GetComponent<PointOnMap>();
                if (point != null)
                    points.Add(point);
            }

            return points;
        }
    }

    public HelpContentData HelpData;

    GameObject[] seaIslands;

    bool pathBuilding;

    /// <summary>
    /// Navigation mesh queried by FindPath with grid-cell coordinates.
    /// </summary>
    public static LctNavMesh mesh;

    /// <summary>
    /// Callback passed to ShowMap and run near the end of both OnMapShow and OnMapClose.
    /// </summary>
    H_Core.H_delegate MapAditionalFunc;
    /// <summary>
    /// When ShowMap is called with this set, OnMapShow keeps ShipPoint instead of recomputing it
    /// from the ship's world position.
    /// </summary>
    bool ItsMapChanging;
    /// <summary>
    /// wasCameraZoom, ZoomAwait and wasZoom_targ track whether the camera zoom changed during the
    /// current press; GlobalMapCameraSet maintains them.
    /// </summary>
    bool wasCameraZoom;
    float ZoomAwait;
    float wasZoom_targ;
    float MoveCameraTime;
    /// <summary>
    /// Last frame's gamepad direction value, used by GamePadMapControl to detect the frame a button
    /// goes down and the frame all are released.
    /// </summary>
    float WasLStickSumm;
    /// <summary>
    /// Set while a hint list opened by a press is showing; it blocks gamepad cursor movement until
    /// the next release.
    /// </summary>
    bool ShowedQwestListNow;

    /// <summary>
    /// Removes every open-sea tile and every event location or micro-location spawned by OpenWorld.
    /// Tiles use DestroyImmediate, so their prefGO entries compare equal to null at once; event
    /// objects use Destroy, which in Unity takes effect at the end of the frame.
    /// </summary>
    public void ClearOpenWorld()
    {
        for (int x = 0; x < 140; x++)
		{
            for (int y = 0; y < 70; y++)
            {
                if (prefGO[x, y] != null)
                {
                    DestroyImmediate(prefGO[x, y]);
				}
			}
		}

        // Event references are not reset here; once the frame ends they compare equal to null,
        // which is the test OpenWorld uses before loading them again.
        foreach (NewEvent e in Events.Singletone.NewEventsList)
        {
            if (e.loadedLocation != null)
			{
                Destroy(e.loadedLocation);
            }

            for (int c = 0; c < e.SCR.Count; c++)
            {
                if (e.SCR[c].microLocation != null)
                {
                    Destroy(e.SCR[c].microLocation);
                }
            }
        }
    }

    /// <summary>
    /// Streams the open sea around the ship in three passes: event locations (towns and forts),
    /// grid tiles, then quest micro-locations, each loaded inside a square window of cells around
    /// the ship and destroyed outside it. A town whose map point is highlighted moves the ship to
    /// the town spawn while MapShowed is true; otherwise, with RepositionOfPlayer, the ship is
    /// nudged forward until probes stop hitting geometry. allowSpoun only affects that town move.
    /// </summary>
    public void OpenWorld(bool RepositionOfPlayer = false, bool allowSpoun = true)
    {
        //БЛАГОДАРЯ ЭТОМУ КОДУ ВСЕ ОСТРОВА В ИЗУЧЕННЫХ ЗОНАХ РАСПОЛОЖЕНЫ В ГЕЙМОБДЖЕКТЕ MapController
        if (SavesManager.Profile.map.currentMapNumber == 3 && !Explore.ExploreMode)
		{
            // Runs even when resource loading is disabled; it passes −OFFSET, the same shift
            // applied to the tiles below.
            MapController.Instance.UpdateIslands(-OFFSET);
        }

        // Everything below loads or unloads objects, so this flag leaves only the island update
        // above.
        if (isDisabledOpenWorldResourcesLoading)
            return;

        // Window centre for events, in grid cells from the marker's map position; the tile pass
        // later recomputes it from the ship's world position.
        int mapProcX = WrldToGridX(ShipPoint.position.x);
        int mapProcY = WrldToGridY(ShipPoint.position.z);

        // Half-widths in cells of the window for events and micro-locations (GridOffset) and for
        // tiles (GridBorder); water quality 3 raises them to 6 and 10, so the tile window grows
        // from 9×9 to 21×21 cells.
        int GridOffset = 4;
        int GridBorder = 4;

        if (SavesManager.Instance.Settings.WaterQuality == 3)
        {
            GridOffset = 6;
            GridBorder = 10;
        }

        bool isOnTown = false;
        bool wasOnTownPassed = false;
        foreach (NewEvent Ev in Events.Singletone.NewEventsList)
        {
            if (Ev.ENABLE.Get() == 1)
            {
                if (Ev.SCR[0].visualComponent != null && Ev.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)//если обьект расположен на текущей карте
                {
                    // Event visual positions are already in map units here, so they go straight
                    // into the grid conversion.
                    int LocX = WrldToGridX(((Ev.SCR[0].visualComponent.transform.position.x)));
                    int LocY = WrldToGridY(((Ev.SCR[0].visualComponent.transform.position.z)));

                    if (LocX >= mapProcX - GridOffset && LocX <= mapProcX + GridOffset && LocY >= mapProcY - GridOffset && LocY <= mapProcY + GridOffset)
                    {
                        if (!(Mathf.Abs(LocY) == GridOffset && (Mathf.Abs(LocX) == GridOffset)))
                        {
                            if (!string.IsNullOrEmpty(Ev.SCR[0].param_strLOC))
                            {
                                // For towns, the ClickHighlight state of the town's map point is
                                // passed to the loader as onlymapsignatures, and the first
                                // highlighted town sets wasOnTownPassed, which later moves the
                                // ship to the town spawn and skips the forward nudge.
                                bool onlymapsignatures = false;
                                if (Ev.SCR[0].type == CommandTypes.Town)
                                {
                                    onlymapsignatures = Ev.SCR[0].visualComponent.GetComponent<PointOnMap>().ClickHighlight.activeSelf;
                                    if (!wasOnTownPassed)
									{
                                        wasOnTownPassed = onlymapsignatures;
                                    }
                                }

                                // Loads only once per event; Events.InTownFortFraction is set from
                                // param_int[1] before LOAD is called.
                                if (Ev.loadedLocation == null)
                                {
                                    Events.InTownFortFraction = Ev.SCR[0].param_int[1];
                                    string LocationName = Ev.SCR[0].param_strLOC;
                                    Ev.loadedLocation = Location_Load.Instance.LOAD(LocationName, Ev.SCR[0].visualComponent.transform.position, Ev.SCR[0].param_flo[2], onlymapsignatures, false);
                                }
                            }

                            // Detector components are attached only once per loaded object, each
                            // starting with timer 100.
                            if (Ev.SCR[0].type == CommandTypes.Town)
                            {
                                isOnTown = true;//если мы можем зайти в какой-нибудь город то нам нужно в любом случае отключить спавн в открытом мире
                                if (Ev.loadedLocation.GetComponent<TownDetector>() == null)//если обьект детектора не зарегистрирован - регистрируем его
                                {
                                    Ev.loadedLocation.AddComponent<TownDetector>();
                                    TownDetector Locator = Ev.loadedLocation.GetComponent<TownDetector>();
                                    Locator.timer = 100;
                                    Locator.eventLink = Ev;
                                    Locator.eventLinkEXE = 0;
                                }
                            }


                            if (Ev.SCR[0].type == CommandTypes.Fort)
                            {
                                if (Ev.loadedLocation.GetComponent<FortDetector>() == null)//если обьект детектора не зарегистрирован - регистрируем его
                                {
                                    Ev.loadedLocation.AddComponent<FortDetector>();
                                    FortDetector Locator = Ev.loadedLocation.GetComponent<FortDetector>();
                                    Locator.timer = 100;
                                    Locator.Fraction = Ev.SCR[0].param_int[1];
                                }
                            }


                            // Events inside the window skip the unload below; anything else on the
                            // current map falls through and is destroyed.
                            continue;
                        }
                    }
                    // Reached when the event is on the current map but outside the window.
                    if(Ev.loadedLocation != null) Destroy(Ev.loadedLocation);
                }
            }
            else if (Ev.loadedLocation != null)
                Destroy(Ev.loadedLocation);
        }

        // During OnMapClose MapShowed is still true, so this branch runs as the map closes.
        if (wasOnTownPassed && MapShowed)//ЕСЛИ МОЖНО ЗАЙТИ В ГОРОД - ОТКЛЮЧАЕМ СПАВН НАСЕЛЕННЫХ ПУНКТОВ НА ОТКРЫТОЙ КАРТЕ
        {
            //После этого всё наебнет и нам нужно будет считать сообщения о том что мы на городе - так что просто перемещаем его на ихнии координаты
            if (allowSpoun || isOnTown)
            {
                Debug.Log("SPAWN_WORK");
                // Camera yaw fields all get the spawn yaw minus 120 degrees; for a spawn yaw of
                // 200 they become 80.
                T_Core.MyShip.transform.position = Location_Load.Instance.PlayerSpawn.position;
                T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y, 0f);
                T_Core.MyShip.Ship_RotationCurr360 = Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y;
                Auto_camera.TargRot = Auto_camera.CurRot = Auto_camera.singletone.Rot_wasZ = H_camera.CurCamera.Rot_Z = H_camera.CurCamera.Targ_Rot_Z = Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y - 120f;

                // A town stops the ship and puts it on layer 11; otherwise it leaves at speed 0.6
                // with target speed 1.
                if (isOnTown)
                {
                    NewControlling.singletone.Set_spd_Icon(0);
                    T_Core.MyShip.Ship_CurrentSpeed = 0f;
                    T_Core.MyShip.Ship_TargetSpeed = 0f;
                    T_Core.MyShip.gameObject.layer = 11;
                    Debug.Log("LAYER 11 for players ship SETTED!");
                }
                else
                {
                    NewControlling.singletone.Set_spd_Icon(100);
                    T_Core.MyShip.Ship_CurrentSpeed = 0.600f;
                    T_Core.MyShip.Ship_TargetSpeed = 1f;
                }

            }
        }


        // Recomputed from the ship's world position: local position plus OFFSET, divided by
        // SCALE_COORD, gives map units. Example: local x 32 with OFFSET.x 160 gives 192 / 320 =
        // 0.6, grid column round(2.81 / 0.0318) = 88.
        mapProcX = WrldToGridX((T_Core.MyShip.transform.position.x + OFFSET.x) / NewGlobalMap.SCALE_COORD);
        mapProcY = WrldToGridY((T_Core.MyShip.transform.position.z + OFFSET.z) / NewGlobalMap.SCALE_COORD);

        // Destroys tiles outside the tile window with DestroyImmediate, so the grid holds only the
        // tiles near the ship.
        for (int x = 0; x < 140; x++)
        {
            for (int y = 0; y < 70; y++)
            {

                if (x < mapProcX - GridBorder || x > mapProcX + GridBorder || y < mapProcY - GridBorder || y > mapProcY + GridBorder)
                {
                    if (prefGO[x, y] != null)
                    {

                        DestroyImmediate(prefGO[x, y]);
                    }
                }
            }
        }

        // Walks only the window, skipping cells beyond the 140×70 grid, and spawns only into empty
        // slots, so tiles that stay in range are kept as they are.
        for (int x = mapProcX - GridBorder; x <= mapProcX + GridBorder; x++)
        {
            if (x < 0 || x >= 140)
                continue;


            for (int y = mapProcY - GridBorder; y <= mapProcY + GridBorder; y++)
            {
                if (y < 0 || y >= 70)
                    continue;

                if (!(Mathf.Abs(x) == GridBorder && (Mathf.Abs(y) == GridBorder)))
                {
                    // Cells with a prefab index get a tile; other cells with a location name
                    // longer than one character get a loaded location.
                    if (prefIndex[x, y] > 0 && prefGO[x, y] == null)
                    {
                        // Tiles are placed at their absolute stored offset minus OFFSET, at height
                        // 0, rotated about Y by prefRotate.
                        if (prefIndex[x, y] == 33)
                            prefGO[x, y] = Instantiate(CONT_33, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0, prefRotate[x, y], 0));
                        else if (prefIndex[x, y] == 44)
                            prefGO[x, y] = Instantiate(CONT_44, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0, prefRotate[x, y], 0));
                        else if (prefIndex[x, y] == 52)
                            prefGO[x, y] = Instantiate(CONT_52, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0, prefRotate[x, y], 0));
                        else if (prefIndex[x, y] == 63)
                            prefGO[x, y] = Instantiate(CONT_63, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0, prefRotate[x, y], 0));
                        else if (prefIndex[x, y] == 73)
                            prefGO[x, y] = Instantiate(CONT_73, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0, prefRotate[x, y], 0));
                        else if (prefIndex[x, y] == 95)
                            prefGO[x, y] = Instantiate(CONT_95, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0, prefRotate[x, y], 0));

                        // Edge children are removed by fixed child index, so each CONT_ prefab
                        // must keep its four edge children in the order UP, LEFT, DOWN, RGHT at
                        // indices 0 to 3.
                        if (!prefQ_RGHT[x, y])
                            Destroy(prefGO[x, y].transform.GetChild(3).gameObject);

                        if (!prefQ_DOWN[x, y])
                            Destroy(prefGO[x, y].transform.GetChild(2).gameObject);

                        if (!prefQ_LEFT[x, y])
                            Destroy(prefGO[x, y].transform.GetChild(1).gameObject);

                        if (!prefQ_UP[x, y])
                            Destroy(prefGO[x, y].transform.GetChild(0).gameObject);

                        if (!prefCollider[x, y])
                            Destroy(prefGO[x, y].GetComponent<Collider>());

                        // Multiplies the prefab's own scale, so prefScale 1 leaves it unchanged.
                        prefGO[x, y].transform.localScale *= prefScale[x, y];
                    }
                    else if (prefLocation[x, y].Length > 1 && prefGO[x, y] == null)
                    {
                        prefGO[x, y] = Location_Load.Instance.LOAD(prefLocation[x, y], new Vector3(GridToWrldX(x), 0f, GridToWrldY(y)), prefRotate[x, y], false);
                    }
                }
            }
        }

        //ЗАГРУЗКА СОБЫТИЙ ИЗ КВЕСТОВ НА ОТКРЫТОЙ КАРТЕ
        foreach (NewEvent Ev in Events.Singletone.NewEventsList)
        {
            // Each IfVisitLocationInOpenWorld command keeps its own micro-location; param_flo[0]
            // and [1] are divided by SCALE_COORD before the window test and before loading.
            for (int c = 0; c < Ev.SCR.Count; c++)
            {
                if (Ev.SCR[c].type == AWE_global.CommandTypes.IfVisitLocationInOpenWorld)
                {
                    if (Ev.SCR[c].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                    {
                        int LocX = WrldToGridX((Ev.SCR[c].param_flo[0] / SCALE_COORD));
                        int LocY = WrldToGridY((Ev.SCR[c].param_flo[1] / SCALE_COORD));

                        if (LocX >= mapProcX - GridOffset && LocX <= mapProcX + GridOffset && LocY >= mapProcY - GridOffset && LocY <= mapProcY + GridOffset)
                        {
                            if (!(Mathf.Abs(LocY) == GridOffset && (Mathf.Abs(LocX) == GridOffset)))
                            {
                                if (Ev.SCR[c].microLocation == null)
                                {
                                    string LocationName = Ev.SCR[c].param_str[0];
                                    Vector3 LocationPos = new Vector3(Ev.SCR[c].param_flo[0] / SCALE_COORD, 0f, Ev.SCR[c].param_flo[1] / SCALE_COORD);

                                    Ev.SCR[c].microLocation = Location_Load.Instance.LOAD(LocationName, LocationPos, Ev.SCR[c].param_flo[2], false, true);
                                    // A MicroEvent component links the spawned object back to its
                                    // event and command index.
                                    Ev.SCR[c].microLocation.AddComponent<MicroEvent>();
                                    MicroEvent EvInstance = Ev.SCR[c].microLocation.GetComponent<MicroEvent>();
                                    EvInstance.MyEvent = Ev;
                                    EvInstance.MyCMDindex = c;
                                }

                                continue;
                            }
                        }
                        if (Ev.SCR[c].microLocation != null) Destroy(Ev.SCR[c].microLocation);
                    }
                }
            }
        }

        // Returning here also skips the forward nudge, since the ship was already placed at the
        // town spawn.
        if (wasOnTownPassed && MapShowed)  //проверка на нахождение глобальной квест-локации -если так то открытый мир создавать не надо.
        {
            return;
        }

        // Probes from 5.5 units above the ship straight down 6 units and from just above water
        // backward 5 units; while either hits, both probe points move 3 units along the ship's
        // forward axis.
        if (RepositionOfPlayer)
        {
            Vector3 go = new Vector3(T_Core.MyShip.transform.position.x, 5.5f, T_Core.MyShip.transform.position.z);
            Vector3 ship = T_Core.MyShip.transform.position;
            // Moves the ship itself aside while probing; the final assignment below replaces this
            // position, so the shift is not kept.
            T_Core.MyShip.transform.position -= new Vector3(15f, 15f, 15f);

            // The counter caps the search: after the 21st iteration the loop ends even if probes
            // still hit, so the ship moves at most 63 units forward.
            int timeout = 0;
            while (true)
            {
                timeout++;
                Vector3 shipRayFrom = ship;
                shipRayFrom.y = 0.02f;
                if (Physics.Raycast(go, Vector3.down, 6) || Physics.Raycast(shipRayFrom, -T_Core.MyShip.MyNewVisualTransform.forward, 5))
                {
                    ship += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                    go += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                }
                else
                {
                    break;
                }
                if (timeout > 20)
                    break;
            }

            T_Core.MyShip.transform.position = ship;
        }
    }

    /// <summary>
    /// Advances the in-game clock (hours in 0..24) by time hours. Example: at 23.8 adding 0.5 gives
    /// 24.3; the whole hour goes from 23 to 24, mapped to 0, so OnNextHour(0) runs, then the loop
    /// calls NextDay once and stores 0.3. A single call fires OnNextHour at most once, however many
    /// hours it adds.
    /// </summary>
    public static void DayProcAdd(float time, bool CheckEvents)
    {
        float LastTime = SavesManager.Profile.map.time;
        int LastHours = (int)LastTime;

        LastTime += time;

        int CurrentHours = (int)LastTime;
        if (CurrentHours == 24)
            CurrentHours = 0;

        // Weather is updated on every call; the argument says whether the whole hour changed.
        WeatherController.SetWeather(LastHours != CurrentHours);

        if (LastHours != CurrentHours)
        {
            // OnNextHour receives the new hour, 0..23.
            OnNextHour(CurrentHours, CheckEvents);

            daysLeftToSave--;
            if (daysLeftToSave <= 0)
            {
                H_Core.GLOBAL_SAVE(true);
                daysLeftToSave = saveFrequency;
            }
        }

        // Several days can pass in one call; in tournament mode the clock still wraps but NextDay
        // is not called.
        while (LastTime > 24f)
        {
            if (!H_Network.TournamentMode)//в турнирном режиме новый день не наступает
                singletone.NextDay();
            LastTime -= 24f;
        }

        SavesManager.Profile.map.time = LastTime;
    }

    /// <summary>
    /// Hourly rules in order: shop timers, totem buff countdowns, compass refresh while the map is
    /// closed, ship healing, the daily auto-heal roll, artefact power gain when CheckEvents is set,
    /// then fight bars and timed quests outside tournament mode, and finally the clock text.
    /// </summary>
    private static void OnNextHour(int Hours, bool CheckEvents)
    {
        PartInShopManager.Singleton.HourPass();

        NewControlling.singletone.UpdateViolinUseFiller();

        bool iterated = false;
        // Each active totem buff loses one hour; the buff panel is refreshed only if at least one
        // buff changed.
        for (int i = 0; i < SavesManager.Profile.totemBuffs.Length; i++)
        {
            if (SavesManager.Profile.totemBuffs[i].Get() > 0)
            {
                SavesManager.Profile.totemBuffs[i] -= 1;
                iterated = true;
            }
        }

        if(iterated) ConfigPanel.Singleton.RefreshBufs();


        if (!MapShowed)
        {
            if (Compass.Instance == null)
            {
                Debug.LogError("Compas instance is null! wtf??");
            }
            else
                Compass.Instance.CheckNearestPoints();
        }

        if (!T_Core.MyShip.DEFEATED)
            T_Core.HEAL_SHIP(false);

        // поддержание флага по полудню
        if (Hours <= 5)
            healToday = false;


        //попытка хила - при условии что мы не в бою
        if (Hours > 5 && !healToday && !NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)//если мы отдошли то можно периодически хилиться
        {
            // Hours 0 to 5 clear healToday, so one attempt can happen at hour 6 or later; the flag
            // is set before the roll, so a failed roll still uses up the day's attempt.
            healToday = true;
            PerformAutoHeal();
        }


        if (CheckEvents)
        {
            // Artefact power regains 5 per hour on the map and 10 otherwise, capped at
            // ConfigPanel.__ArtefMagicMax.
            SavesManager.Profile.currentArtefactPower += (MapShowed ? 5 : 10);
            if (SavesManager.Profile.currentArtefactPower > ConfigPanel.__ArtefMagicMax)
                SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
            NewControlling.singletone.CheckArtefactEnabing();
        }

        if (!H_Network.TournamentMode)
        {
            ProcessFights();
            ProcessQuests(CheckEvents);
        }

        // Hours is 0..23, shown as for example 7:00.
        singletone.Timer.text = Hours.ToString("0") + ":00";
    }

    /// <summary>
    /// Works only while the map is open and at least one fight bar exists. Each of the three bars
    /// that is active and has a positive skip speed loses that speed from its skip value per hour;
    /// when the value reaches zero or below, the icon becomes non-interactable and, once per bar,
    /// morale drops unless the first skip image has the skipAllay1 colour, and the bar's event is
    /// answered with Answer_BACK.
    /// </summary>
    private static void ProcessFights()
    {
        //если в системе бара боёв нет и карта закрыта - схватываем время и переносим его на бары - карта будет закрыта!
        if (Events.FightBAR_cnt == 0 || !MapShowed) return;

        for (int i = 0; i < 3; i++)
        {
            if (!Events.Singletone.FightBAR[i].activeSelf || Events.Singletone.FightBAR_skipSpeed[i] <= 0) continue;

            Events.Singletone.FightBAR_skipValue[i] -= Events.Singletone.FightBAR_skipSpeed[i];
            if (Events.Singletone.FightBAR_skipValue[i] > 0) continue;

            Events.Singletone.FightBAR_icon[i].GetComponent<Button>().interactable = false;

            // −145 marks a bar as already handled, so the penalty and the answer below happen only
            // once per bar.
            if (Events.Singletone.FightBAR_appearTARG[i] == -145) continue;
            Events.Singletone.FightBAR_appearTARG[i] = -145;

            if (Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1)
            {
                //-2мана -2мрл -1рек
                NewControlling.singletone.ChangeMorale(-1, -2, -2);
            }

            if (Events.Singletone.FightBar_event[i] != null) //если был побег - выходим из боя - воспринимая как поражение
                Events.Singletone.FightBar_event[i].Answer_BACK = true;
        }
    }

    /// <summary>
    /// Advances WaitHours commands of enabled events that are at that command: the saved counter
    /// grows by 1 per hour on the map and by 2 while the map is closed. When a waiting command's
    /// counter exceeds param_int[0], the event moves forward; only the first such event per call is
    /// handled because CheckEvents is then cleared, which also skips the general refresh at the
    /// end.
    /// </summary>
    private static void ProcessQuests(bool CheckEvents)
    {
        foreach (NewEvent item in Events.Singletone.NewEventsList)//проверка на ожидание
        {
            if (item.ENABLE.Get() != 1)
                continue;

            int i = item.EXE.Get();
            // An EXE at or past the script end means the event has no current command.
            if (i >= item.SCR.Count) continue;

            if (item.SCR[i].type == CommandTypes.WaitHours)
            {
                item.SCR[i].param_int_save += 1;
                if (!MapShowed)
                {
                    item.SCR[i].param_int_save += 1;
                }

                if (item.SCR[i].WAIT && item.SCR[i].param_int_save.Get() > item.SCR[i].param_int[0])
                {
                    if (CheckEvents)
                    {
                        CheckEvents = false;
                        item.Answer_FORVARD = true;

                        // Event points are refreshed only with no colossus attack and no
                        // aggressive enemy; the small icons are refreshed regardless.
                        if (ColossusAttack.AttackCount == 0 && NewControlling.EnemyInAGR == null)
                        {
                            Events.Singletone.NEW_DisablingEnablingEventsPoint(item, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !MicroEvent.ANY_MICRO_EVENT, false);
                        }
                        Events.Singletone.Refresh_small_icons();
                    }
                }
            }
        }
        // Runs only when no wait finished in this call (and CheckEvents came in true) and no
        // colossus attack is running.
        if (CheckEvents && ColossusAttack.AttackCount == 0)
        {
            Events.Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || MapShowed), false);
        }
    }

    /// <summary>
    /// Converts one repair material into one repair item. The chance grows with the healAuto level
    /// L: Random.Range(0, 100) returns 0..99 and the heal proceeds when the roll is at most L × 20,
    /// so level 1 passes on 21 of 100 outcomes and level 5 always passes. Material tiers 1 to 5 are
    /// tried in order and the first tier in stock is used; the item family depends on which of
    /// Efective_Parus, Efective_Case or the boarding crew count is lowest.
    /// </summary>
    private static void PerformAutoHeal()
    {
        if ((int)SavesManager.Skills.healAuto == 0 || UnityEngine.Random.Range(0, 100) > ((int)SavesManager.Skills.healAuto * 20))
            return;

        //проверка наличия ремонтных материалов
        for (int i = 1; i <= 5; i++)
        {
            int SIndx = 0;//обнуляем индекс
            int _res = -1;
            if (i == 1) _res = TowarListLoad.TEAM_rank_Wund1._SysIndex;
            if (i == 2) _res = TowarListLoad.TEAM_rank_Wund2._SysIndex;
            if (i == 3) _res = TowarListLoad.TEAM_rank_Wund3._SysIndex;
            if (i == 4) _res = TowarListLoad.TEAM_rank_Wund4._SysIndex;
            if (i == 5) _res = TowarListLoad.TEAM_rank_Wund5._SysIndex;
            if (_res != -1)
                SIndx = SavesManager.Profile.GetTowarCountUNIVERSAL(_res, 0);

            if (SIndx != 0)
            {
                Tovar HealTowar = null;//подготавливаем обьект распределения найденной руды
                bool Stantia = false;
                bool Parus = true;
                bool Crew = false;
                float min = 1000f;

                // Number of goods in SlotType.Team_Abordage slots.
                int LowClassManCheck = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(SlotType.Team_Abordage, 0);

                // min starts at 1000 and takes the smaller effectiveness value, ignoring values
                // below 0.01; a boarding crew count of 1 to 4 overrides it with 70.
                if (ConfigPanel.Efective_Parus < min && ConfigPanel.Efective_Parus >= 0.01f)
                {
                    min = ConfigPanel.Efective_Parus;
                }
                if (ConfigPanel.Efective_Case < min && ConfigPanel.Efective_Case >= 0.01f)
                {
                    min = ConfigPanel.Efective_Case;
                }
                if (LowClassManCheck < 5 && LowClassManCheck >= 1)
                {
                    min = (float)70;
                }

                // The lowest value picks the family: Efective_Parus gives the P items (Stantia),
                // Efective_Case the C items (Parus), the value 70 the A items (Crew). Example:
                // Efective_Parus 0.4, Efective_Case 0.7 and crew count 10 select TEAM_rank_P of
                // the current tier. If no branch matches, Parus keeps its default true and the C
                // item is used.
                if (ConfigPanel.Efective_Parus == min)
                {
                    Stantia = true;
                    Parus = false;
                    Crew = false;
                }
                else if (ConfigPanel.Efective_Case == min)
                {
                    Stantia = false;
                    Parus = true;
                    Crew = false;
                }
                else if (min == (float)70)
                {
                    Stantia = false;
                    Parus = false;
                    Crew = true;
                }

                if (Crew)
                {
                    if (i == 1)
                        HealTowar = TowarListLoad.TEAM_rank_A1;
                    if (i == 2)
                        HealTowar = TowarListLoad.TEAM_rank_A2;
                    if (i == 3)
                        HealTowar = TowarListLoad.TEAM_rank_A3;
                    if (i == 4)
                        HealTowar = TowarListLoad.TEAM_rank_A4;
                    if (i == 5)
                        HealTowar = TowarListLoad.TEAM_rank_A5;
                }
                else if (Stantia)
                {
                    if (i == 1)
                        HealTowar = TowarListLoad.TEAM_rank_P1;
                    if (i == 2)
                        HealTowar = TowarListLoad.TEAM_rank_P2;
                    if (i == 3)
                        HealTowar = TowarListLoad.TEAM_rank_P3;
                    if (i == 4)
                        HealTowar = TowarListLoad.TEAM_rank_P4;
                    if (i == 5)
                        HealTowar = TowarListLoad.TEAM_rank_P5;
                }
                else if (Parus)
                {
                    if (i == 1)
                        HealTowar = TowarListLoad.TEAM_rank_C1;
                    if (i == 2)
                        HealTowar = TowarListLoad.TEAM_rank_C2;
                    if (i == 3)
                        HealTowar = TowarListLoad.TEAM_rank_C3;
                    if (i == 4)
                        HealTowar = TowarListLoad.TEAM_rank_C4;
                    if (i == 5)
                        HealTowar = TowarListLoad.TEAM_rank_C5;
                }

                // One material of the tier is traded for one item and the loop stops, so at most
                // one heal happens per call.
                if (HealTowar != null)
                {
                    SavesManager.Profile.AddTovarUNIVERSAL(HealTowar._SysIndex, 1, 0, false, false);
                    SavesManager.Profile.DecTowarUNIVERSAL(_res, 1, 0);
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(HealTowar), 3f, false, "+1", false, false, true);
                    break;//выходим из цикла
                }

            }
        }
    }

    /// <summary>
    /// Converts a map-unit X to the nearest grid column, clamped to 0..139. Example: x 0 gives
    /// round(2.21 / 0.0318) = round(69.497) = 69.
    /// </summary>
    public static int WrldToGridX(float wrldX)
	{
        int res = Mathf.RoundToInt((wrldX + 2.21f) / 0.0318f);
        if (res < 0)
            res = 0;
        else if (res > 139)
            res = 139;
        return res;
	}

    /// <summary>
    /// Converts a map-unit Z to the nearest grid row, clamped to 0..69. Example: 0 gives round(1.07
    /// / 0.031) = round(34.516) = 35.
    /// </summary>
    public static int WrldToGridY(float wrldY)
    {
        int res =  Mathf.RoundToInt((wrldY + 1.07f) / 0.031f);
        if (res < 0)
            res = 0;
        else if (res > 69)
            res = 69;
        return res;
    }

    /// <summary>
    /// Truncating counterpart of WrldToGridX, used for the passability test of waypoints: a value
    /// of 69.9 cells gives column 69 where WrldToGridX gives 70.
    /// </summary>
    public static int RealWrldToGridX(float wrldX)
    {
        int res = (int)((wrldX + 2.21f) / 0.0318f);
        if (res < 0)
            res = 0;
        else if (res > 139)
            res = 139;
        return res;
    }

    public static int RealWrldToGridY(float wrldY)
    {
        int res =  (int)((wrldY + 1.07f) / 0.031f);
        if (res < 0)
            res = 0;
        else if (res > 69)
            res = 69;
        return res;
    }

    /// <summary>
    /// Inverse of WrldToGridX without clamping, accepting fractional cells: GridToWrldX(69) = 69 ×
    /// 0.0318 − 2.21 = −0.0158.
    /// </summary>
    public static float GridToWrldX(float grid)
    {
        return grid * 0.0318f - 2.21f;
    }

    /// <summary>
    /// GridToWrldY(35) = 35 × 0.031 − 1.07 = 0.015.
    /// </summary>
    public static float GridToWrldY(float grid)
    {
        return grid * 0.031f - 1.07f;
    }

    /// <summary>
    /// Registers the singleton and deactivates the map object at once, so its Update does not run
    /// until OnMapShow activates it again.
    /// </summary>
    void Awake()
    {
        singletone = this;
        singletone.gameObject.SetActive(false);

        // ставим заглушку для островов щас
        seaIslands = new GameObject[3];
        // подписчики

        H_Localization.LanguageChanged += OnLanguageChanged;
    }
	/// <summary>
	/// The date text depends on the language, so it is rebuilt when the language changes.
	/// </summary>
	private void OnLanguageChanged()
	{
		RefreshDate();
	}
	/// <summary>
	/// Matches the subscription made in Awake, so the static event stops calling this object once
	/// it is destroyed.
	/// </summary>
	private void OnDestroy()
	{
        H_Localization.LanguageChanged -= OnLanguageChanged;
	}

	/// <summary>
	/// Runs behind the black screen when the map opens: clears the destroyed-ship state, removes
	/// other ships and the whole open sea, switches to the map camera and music, freezes the ship's
	/// physics, derives ShipPoint from the ship's world position, rescues it if it lies deep
	/// inland, and saves. MapShowed becomes true here, after ClearOpenWorld.
	/// </summary>
	void OnMapShow()
    {
        // если уничтожен
        if (T_Core.MyShip.WasDestroyed)
        {
            Buoyancy buoyancy = T_Core.MyShip.GetComponent<Buoyancy>();
            if (buoyancy != null)
            {
                buoyancy.Sink(false);
                Vector3 localPos = buoyancy.gameObject.transform.localPosition;
                localPos.y = 0;
                buoyancy.gameObject.transform.localPosition = localPos;
            }
            //выходим из унижающего состояния уничтожения корабля - иначе карта не откроется
            T_Core.MyShip.WasDestroyed = false;
        }

        Ship.ClearShips();
        NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);

        ClearOpenWorld();
        NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
        NewControlling.SetZoom(false);
        H_camera.ChangeCamera("H_Camera_Map");

        MapShowed = true;
        if (NEW_UI_aditional.singletne != null)
        {
            if (H_Network.InRoom)
            {
                H_Network.singletone.SetChatButtonActivityMobile(true);
            }
        }
        // случайная музыка - одна из двух
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            H_Sound_Music.playTrack(2);
        }
        else
        {
            H_Sound_Music.playTrack(11);
        }

        // The ship stays in the scene while the map is open; with its collider off and body
        // kinematic it takes no physics until OnMapClose restores both.
        T_Core.MyShip.GetComponent<Collider>().enabled = false;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;

        singletone.gameObject.SetActive(true);

        WeatherController.SetWeather(false);

        RefreshDate();

        Explore.DestroySeaContent();

        // вытаскиваем туды
        if (T_Core.MyShip.DEFEATED)
            T_Core.HEAL_SHIP(false);
        // ShowMap's callback runs before ShipPoint is recomputed below.
        if (MapAditionalFunc != null)
            MapAditionalFunc();
        // если вернулись с острова
        if (!ItsMapChanging && ShipPoint.position != new Vector3(SavesManager.Profile.respawnPosX, 0, SavesManager.Profile.respawnPosY)
            && (T_Core.MyShip.transform.position.x != 0 && T_Core.MyShip.transform.position.z != 0))
        {
            // Marker = (local + OFFSET) / SCALE_COORD. This is skipped when changing maps, when
            // the marker already sits at the saved respawn point, or when the ship's x or z is
            // exactly 0, which OnMapClose's non-moving branch produces.
            ShipPointVirtual = ShipPoint.position = (T_Core.MyShip.transform.position + OFFSET) / SCALE_COORD;
            ShipPointVirtual.y = 0f;
        }


        // Counts non-zero cells among the marker's cell and its 8 neighbours; the bounds 1..138
        // and 1..68 keep the neighbours inside the grid. With 6 or more of the 9 non-zero, the
        // marker moves down its column (decreasing y) to the first 0 cell.
        Vector3 p = ShipPoint.position;
        int posXonGrid = WrldToGridX(p.x);
        int posYonGrid = WrldToGridY(ShipPoint.position.z);

        if (grid[posXonGrid, posYonGrid] != 0 && posXonGrid >= 1 && posXonGrid <= 138 && posYonGrid >= 1 && posYonGrid <= 68)
        {
            Debug.Log("ONLANDGRID");
            int grid_vals = 1;
            if (grid[posXonGrid - 1, posYonGrid - 1] != 0) grid_vals++;
            if (grid[posXonGrid - 1, posYonGrid + 0] != 0) grid_vals++;
            if (grid[posXonGrid - 1, posYonGrid + 1] != 0) grid_vals++;
            if (grid[posXonGrid + 1, posYonGrid - 1] != 0) grid_vals++;
            if (grid[posXonGrid + 1, posYonGrid + 0] != 0) grid_vals++;
            if (grid[posXonGrid + 1, posYonGrid + 1] != 0) grid_vals++;
            if (grid[posXonGrid, posYonGrid - 1] != 0) grid_vals++;
            if (grid[posXonGrid, posYonGrid + 1] != 0) grid_vals++;

            if (grid_vals >= 6)
            {
                Debug.Log("NEED RESQUE");
                for (int i = 1; i < 100; i++)
                {
                    if (grid[posXonGrid, posYonGrid - i] == 0)
                    {
                        ShipPoint.position = ShipPointVirtual = new Vector3(GridToWrldX(posXonGrid), 0, GridToWrldY(posYonGrid - i));
                        break;
                    }
                }
            }

        }



        // Marker heading from the ship's yaw: z = −yaw − 90, so yaw 30 gives −120. OnMapClose
        // applies the inverse.
        ShipPoint.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 - 90f);

        FallowShip = true;

        Events.Singletone.NEW_DisablingEnablingEventsPoint();

        Events.Singletone.Refresh_small_icons();

        //удаляем остатки квестов из открытого мира
        Explore.DestroySeaContent();

        //отключаем OFFERS-контейнер
        ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
        ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

        H_Core.GLOBAL_SAVE(true);
        ConfigPanel.Singleton.CurrentHelpDataMobile = HelpData;
        if (MapController.Instance != null)
            MapController.Instance.HideIslands();
    }

    /// <summary>
    /// Runs behind the black screen when the map closes. OFFSET is taken from the marker, the ship
    /// is placed at the local origin and OpenWorld rebuilds the sea; OpenWorld runs while MapShowed
    /// is still true, so its town placement branch applies, and MapShowed is cleared only
    /// afterwards. Ship stats, ammunition, reload timers and physics are then restored and the game
    /// is saved.
    /// </summary>
    void OnMapClose()
    {
        NewControlling.PointTarget = false;
        NewControlling.singletone.TrackHlight.Stop();
        //возвращаем мобильные кнопки для активного режима игры
        NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);

        H_Core.SetSlowMo(1f);
        NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
        AccumDmgRefresh.Play_Discover_Music();
        T_Core.LAST_VALUE = SavesManager.Profile.allSlotsEqIndx[0].Get();
        H_camera.ChangeCamera("H_Camera_Main");

        if (AnyMapMovement)
        {
            // Stored in world units: map position times 320.
            OpenWrldLastCrd = ShipPoint.position * SCALE_COORD;

            // Inverse of OnMapShow's heading formula, yaw = −z − 90; for z = −120, stored by Unity
            // as 240, this gives −330, the same heading as 30.
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, -ShipPoint.localRotation.eulerAngles.z - 90f, 0f);
            T_Core.MyShip.Ship_RotationCurr360 = T_Core.MyShip.transform.rotation.eulerAngles.y;

            PrepareOFFSET();

            Vector3 coordTemp = T_Core.MyShip.transform.position;
            // With 0.1 the next OnMapShow recomputes the marker from the ship; with exactly 0, as
            // in the branch below, it keeps the current marker.
            coordTemp.x = 0.1f;
            coordTemp.z = 0.1f;
            T_Core.MyShip.transform.position = coordTemp;
            OpenWorld(true);
        }
        else
        {
            PrepareOFFSET();

            Vector3 coordTemp = T_Core.MyShip.transform.position;
            coordTemp.x = 0;
            coordTemp.z = 0;
            T_Core.MyShip.transform.position = coordTemp;
            OpenWorld(false, false);
        }

        AnyMapMovement = false;
        MapShowed = false;

        if (MapAditionalFunc != null)
            MapAditionalFunc();

        Auto_camera.singletone.transform.position = T_Core.MyShip.transform.position;
        Auto_camera.MidPointSmooth = T_Core.MyShip.transform.position;

        H_camera.CurCamera.PaningX_targ = H_camera.CurCamera.PaningX = T_Core.MyShip.transform.position.x;
        H_camera.CurCamera.PaningZ_targ = H_camera.CurCamera.PaningZ = T_Core.MyShip.transform.position.z;


        T_Core.MyShip.ClearPFX_caller();

        ConfigPanel.CalculateShipParametrs(false, true);

        // если мы улучшали какие-то навыки в режиме карты, то мы можем не
        // увидеть надписи о свободных очках навыков из-за того, что все
        // настройки применились после закрытия окна обмена осадки. Здесь
        // проверим свободные очки и выключим надпись, если остались очки.
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();

        NewControlling.singletone.SetAmunition(SavesManager.Profile.selectedAmunition_index, false);
        // Both broadsides start at 0.85 × __ReloadSpeed.
        T_Core.MyShip.AUTO_reload_left = ConfigPanel.__ReloadSpeed * 0.85f;
        T_Core.MyShip.AUTO_reload_right = ConfigPanel.__ReloadSpeed * 0.85f;
        NewControlling.WIDE = ConfigPanel.__ShootZone_Wide * 0.1f;
        NewControlling.singletone.SetPrecission();
        T_Core.MyShip.sinkin = 0f;
        T_Core.MyShip.GetComponent<Collider>().enabled = true;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;

        singletone.gameObject.SetActive(false);
        // The slider shows current over maximum power, so 30 of 120 gives 0.25.
        NewControlling.singletone.ArtefactPower.value = ((float)SavesManager.Profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax);
        NewControlling.singletone.CheckArtefactEnabing();
        H_Core.GLOBAL_SAVE(true);
        ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
    }

    /// <summary>
    /// Must run while ShipPoint still holds the map position and before the ship is moved to the
    /// origin; OFFSET.y is zeroed so only the horizontal shift is applied.
    /// </summary>
    public void PrepareOFFSET()
    {
        OFFSET = ShipPoint.position * NewGlobalMap.SCALE_COORD;
        OFFSET.y = 0.0f;
    }

    /// <summary>
    /// Opens (Show true) or closes the map. It acts when the requested state differs from
    /// MapTargetShowed, or for a close that carries a callback even if the map is already closed.
    /// Opening resets town and combat state and fades to OnMapShow; closing fades to OnMapClose.
    /// The callback and ItsMapChanging are stored on every call, including ignored ones.
    /// </summary>
    public void ShowMap(bool Show, H_Core.H_delegate MapAditionalFunc = null, bool ItsMapChanging = false)
    {
        this.MapAditionalFunc = MapAditionalFunc;
        this.ItsMapChanging = ItsMapChanging;
        if (Show != MapTargetShowed || !Show && MapAditionalFunc != null)
        {
            ColossusAttack.AttackCount = 0;
            ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
            T_Core.MyShip.Ship_RotationChange = 0f;
            H_Core.DisableTimeScale();

            MapTargetShowed = Show;
            if (Show)
            {
                NewControlling.singletone.LinkToIt(-1);
                Explore.PlayerExitFromLocation = false;
                Events.LockFightInOpenWorld = 0f;

                PointOnMap.ClickedTown = false;

                // A destroyed ship counts as map movement, so OnMapClose will take the
                // repositioning branch.
                if (T_Core.MyShip.WasDestroyed)
                {
                    AnyMapMovement = true;
                }
                else
                {
                    AnyMapMovement = false;
                }

                AllowSpounLoot = false;
                NewControlling.singletone.ExitMouseLook();
                Events.InTown = false;
                Events.InTown_serv_repair = false;
                Events.InTown_serv_reconfig = false;
                Events.InTown_serv_storage = false;
                Events.InTown_serv_market = false;
                Events.InTown_serv_OFFER = 1f;
                Events.InTown_SAVEINDEX = -1;
                Events.InTown_serv_tabern = false;

                if (H_Core.DLC_TOWN)
                {
                    ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
                    ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
                }

                // Opening the map restores the crew to full team HP.
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
                H_Core.SetSlowMo(1f);
                H_Network.singletone.CheckConnection();
                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1f, 100f, 1000f);
                H_Sound_Music.playTrack(-1);
                H_blackScreen.CallBlackScreen(OnMapShow);
            }
            else
            {
                H_Sound_Music.playTrack(-1);
                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1f, 100f, 1000f);
                H_blackScreen.CallBlackScreen(OnMapClose);
            }
        }
    }

    /// <summary>
    /// Daily rules: crew pay, event block and unblock countdowns, the date and deposit interest.
    /// Pay adds half of Team_managment_new.cnt_summ, another half below morale 66 and another below
    /// 33; with cnt_summ 10 that is 5, 10 or 15, and integer division turns 7 into 3 per half.
    /// </summary>
    public void NextDay()
    {
        if (Team_managment_new.cnt_summ == 0)
            Team_managment_new.singletone.Refresh();
        SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        if (NewControlling.singletone.CurrentMorale < 66)
            SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        if (NewControlling.singletone.CurrentMorale < 33)
            SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();

        // DaysTo_Block counts down to 0, then disables the event and, unless it is a legend, hides
        // all its visual objects; DaysTo_Unblock counts down to 0 and re-enables it. A counter
        // already at 0 is inactive.
        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            if (item.DaysTo_Block.Get() > 0)
            {
                item.DaysTo_Block -= 1;
                if (item.DaysTo_Block.Get() == 0)
                {
                    item.ENABLE.Set(0);
                    if (!item.IS_LEGEND)
                    {
                        for (int c = 0; c < item.SCR.Count; c++)
                        {
                            if (item.SCR[c].visualComponent != null)
                            {
                                item.SCR[c].visualComponent.SetActive(false);
                            }
                        }
                    }
                }
            }
            if (item.DaysTo_Unblock.Get() > 0)
            {
                item.DaysTo_Unblock -= 1;
                if (item.DaysTo_Unblock.Get() == 0)
                {
                    item.ENABLE.Set(1);
                }
            }
        }
        int CurDay = SavesManager.Profile.map.IncreaseDate();

        //пересчёт счетов в банке - зачисление % к счёту - 1, 8, 16, 23 числа
        if (CurDay == 1 || CurDay == 8 || CurDay == 16 || CurDay == 23)
        {
            SavesManager.Profile.CalculateDeposit();
        }

        RefreshDate();
    }

    public void RefreshDate()
    {
        DateOutput.text = SavesManager.Profile.map.GetDate();
    }

    /// <summary>
    /// Forgets the current route: hides all waypoint markers and the destination marker and resets
    /// the path indices and GainEnding.
    /// </summary>
    public static void ClearMapTrack()
    {
        for (int i = 0; i < singletone.WayPoints.Length; i++)
        {
            singletone.WayPoints[i].gameObject.SetActive(false);
        }
        MyWay.Clear();
        lastPointWrite = 0;
        SwimTo = 0;
        NewGlobalMap.GainEnding = false;
        singletone.MySelection.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Mouse hint at the plane hit point, disabled in tournament mode; HintOnMapGamepad is its
    /// counterpart and acts only in tournament mode.
    /// </summary>
    public void HintOnMap()
    {
        if (H_Network.TournamentMode)
            return;

        ShowUnderCursorInfo(new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z));
    }

    public void HintOnMapGamepad()
    {
        if (!H_Network.TournamentMode)
            return;

        ShowUnderCursorInfo(Drag_targ);
    }

    /// <summary>
    /// Builds the quest list shown next to the cursor. A quest is listed when its current command,
    /// or the next one if that is IfVisitLocationInOpenWorld, targets a point within √0.014 ≈ 0.118
    /// map units of the cursor or an area containing it; other quests whose pending IF commands
    /// refer to the event are also listed, and some island events replace the list with one quest.
    /// More than three lines collapse into two plus a counter.
    /// </summary>
    private void ShowUnderCursorInfo(Vector2 cursorPos)
    {
        // Clamped to the same map rectangle used for all cursor input.
        cursorPos.x = Mathf.Clamp(cursorPos.x, -2.2044f, 2.2044f);
        cursorPos.y = Mathf.Clamp(cursorPos.y, -1.066f, 1.066f);
        Vector3 v3 = new Vector3(cursorPos.x, 0f, cursorPos.y);
        LastCursorVec3 = v3;

        QwestListText.text = string.Empty;
        QwestList.position = v3 + new Vector3(0, 0.120f, 0.08f);
        QwestListShadow.position = v3 + new Vector3(0, 0, 0.18f);
        Vector3 Name_position = new Vector3();

        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            if (item.ENABLE.Get() == 1 && item.ShowOnMap && item.ID != "Frac_5_A2")
            {
                // Needs EXE + 1 below SCR.Count − 1, so a next command that is the script's last
                // does not count. Example: with 5 commands and EXE 2, index 3 is checked; with EXE
                // 3 it is not.
                bool IsPathNearby = item.EXE.Get() + 1 < item.SCR.Count - 1 && item.SCR[item.EXE.Get() + 1].type == CommandTypes.IfVisitLocationInOpenWorld; //если следующая команда это поиск локации на открытой карте

                bool IsLegend = item.IS_LEGEND && IsPathNearby;

                string Name = string.Empty;



                // Events whose EXE lies past the script end are skipped before any command is
                // read.
                if (item.SCR.Count - 1 < item.EXE.Get())
                    continue;

                CMD command = item.SCR[item.EXE.Get()];


                bool PassThisIF = false;
                if (IsPathNearby)
                    command = item.SCR[item.EXE.Get() + 1];


                // Only IF or WAIT commands can produce a hint; every proximity test uses the same
                // squared distance of 0.014.
                if (command.IF || command.WAIT)
                {
                    switch (command.type)
                    {
                        case CommandTypes.IfVisitOneTown:

                            // Uses the position of the first command of the referenced event, its
                            // map point.
                            if (command.param_event[0].SCR[0].visualComponent.activeSelf)
                            {
                                if ((command.param_event[0].SCR[0].visualComponent.transform.position - v3).sqrMagnitude < 0.014f)
                                {
                                    Name = H_Localization.GetTextLang(item.NAME, string.Empty);
                                }
                            }

                            break;

                        case CommandTypes.Fight:
                        case CommandTypes.IfVisitLocationInOpenWorld:
                        case CommandTypes.MultiPhaseSeaBattle:

                            if (command.visualComponent != null && command.visualComponent.activeSelf)
                            {
                                if ((command.visualComponent.transform.position - v3).sqrMagnitude < 0.014f)
                                {
                                    Name = H_Localization.GetTextLang(item.NAME, string.Empty);
                                }
                            }

                            break;

                        // Only towns whose param_bool entry is false are tested.
                        case CommandTypes.IfVisitSomeTowns:
                            for (int i = 0; i < command.param_event.Count; i++)
                            {
                                if (command.param_event[i].SCR[0].visualComponent.activeSelf && !command.param_bool[i])
                                {
                                    if ((command.param_event[i].SCR[0].visualComponent.transform.position - v3).sqrMagnitude < 0.014f)
                                    {
                                        PassThisIF = true;
                                    }
                                }
                            }

                            if (PassThisIF)
                            {
                                Name = H_Localization.GetTextLang(item.NAME, string.Empty);
                            }
                            break;

                        // Each param_vec3 entry is a circle: x and y are its centre on the map's x
                        // and z axes and z is the radius, compared with the cursor's 2D distance.
                        case CommandTypes.IfVisitArea:
                            if (command.visualComponent != null && command.visualComponent.activeSelf)
                            {
                                // проверим все позиции
                                bool inside = false;
                                for (int i = 0; i < command.param_vec3.Count; i++)
                                {
                                    Vector2 pos = new Vector2(command.param_vec3[i].x, command.param_vec3[i].y);
                                    float dist = H_math.FindDistance2D(new Vector2(v3.x, v3.z), pos);
                                    if (dist <= command.param_vec3[i].z)
                                    {
                                        // курсор попал внутрь
                                        inside = true;
                                        break;
                                    }
                                }
                                if (inside)
                                {
                                    Name = H_Localization.GetTextLang(item.NAME, string.Empty);
                                }
                            }
                            break;

                        // Here param_bool is a single flag: the towns count while it is false or
                        // absent.
                        case CommandTypes.IfVisitAnyTown:

                            for (int i = 0; i < command.param_event.Count; i++)
                            {
                                if (command.param_event[i].SCR[0].visualComponent.activeSelf)
                                {
                                    if (command.param_bool.Count > 0 && !command.param_bool[0] || command.param_bool.Count <= 0)//если условки не выполнены или их параметров нет
                                    {
                                        if ((command.param_event[i].SCR[0].visualComponent.transform.position - v3).sqrMagnitude < 0.014f)
                                        {
                                            PassThisIF = true;
                                        }
                                    }
                                }
                            }

                            if (PassThisIF)
                            {
                                Name = H_Localization.GetTextLang(item.NAME, string.Empty);
                            }

                            break;
                    }
                    // Contains is a substring test, so a name that appears inside an already
                    // listed name is not added again.
                    if (!string.IsNullOrEmpty(Name) && !QwestListText.text.Contains(Name))
                    {
                        QwestListText.text += Name + '\n';
                    }
                }
                // Cross-reference pass for events that are neither legend targets nor next to an
                // open-world location step: every enabled, visible quest Q is scanned from its
                // current command onward, stopping at the first later WAIT or DO command, so only
                // IF commands already pending count.
                if (!IsLegend && !IsPathNearby)
                {

                    //поиск в квестах одноразовых - если есть то пофиг
                    foreach (NewEvent Q in Events.Singletone.NewEventsList)
                    {
                        if (Q.ENABLE.Get() != 1)
                            continue;

                        if (!Q.ShowOnMap)
                            continue;

                        Name = string.Empty;

                        int FromExe = Q.EXE.Get();

                        for (int check = FromExe; check < Q.SCR.Count; check++)
                        {
                            command = Q.SCR[check];
                            PassThisIF = false;

                            CommandTypes Type = Q.SCR[check].type;
                            if (check > FromExe)//если нашли не с этого шага начинаем проверку
                            {
                                if (Q.SCR[check].WAIT || Q.SCR[check].DO)
                                    break;
                            }

                            switch (Type)
                            {
                                case CommandTypes.IfVisitOneTown:

                                    // Listed when Q's command targets this event and the cursor is
                                    // near it; a later command counts only if the previous
                                    // command's PassThisIF is set.
                                    if (Q.SCR[check].param_event[0] == item)
                                    {
                                        for (int i = 0; i < command.param_event.Count; i++)
                                        {
                                            if (command.param_event[i].SCR[0].visualComponent.activeSelf)
                                            {
                                                if ((command.param_event[i].SCR[0].visualComponent.transform.position - v3).sqrMagnitude < 0.014f)
                                                {
                                                    PassThisIF = true;
                                                }
                                            }
                                        }

                                        if (PassThisIF)
                                        {
                                            if (check == FromExe || check > FromExe && Q.SCR[check - 1].PassThisIF)
                                            {
                                                Name = H_Localization.GetTextLang(Q.NAME, string.Empty);
                                            }
                                        }
                                    }
                                    break;

                                case CommandTypes.IfVisitSomeTowns:

                                    if (check == FromExe || check > FromExe && Q.SCR[check - 1].PassThisIF)
                                    {
                                        for (int i = 0; i < command.param_event.Count; i++)
                                        {
                                            if (command.param_event[i].SCR[0].visualComponent.activeSelf && !command.param_bool[i])
                                            {
                                                if ((command.param_event[i].SCR[0].visualComponent.transform.position - v3).sqrMagnitude < 0.014f)
                                                {
                                                    PassThisIF = true;
                                                }
                                            }
                                        }

                                        if (PassThisIF)
                                        {
                                            for (int i = 0; i < Q.SCR[check].param_event.Count; i++)
                                            {
                                                // Q is named only if this event is one of its towns
                                                // whose param_bool entry is false.
                                                if (Q.SCR[check].param_event[i] == item && !Q.SCR[check].param_bool[i])
                                                {
                                                    Name = H_Localization.GetTextLang(Q.NAME, string.Empty);
                                                }
                                            }
                                        }
                                    }
                                    break;

                                // Areas are matched by the cursor alone, with no link to item, and
                                // need Q's area object to be active.
                                case CommandTypes.IfVisitArea:
                                    // проверим все позиции
                                    bool inside = false;
                                    for (int i = 0; i < command.param_vec3.Count; i++)
                                    {
                                        Vector2 pos = new Vector2(command.param_vec3[i].x, command.param_vec3[i].y);
                                        float dist = H_math.FindDistance2D(new Vector2(v3.x, v3.z), pos);
                                        if (dist <= command.param_vec3[i].z)
                                        {
                                            // курсор попал внутрь
                                            inside = true;
                                            break;
                                        }
                                    }
                                    if (inside)
                                    {
                                        if (command.visualComponent != null && command.visualComponent.activeSelf)
                                        {
                                            Name = H_Localization.GetTextLang(Q.NAME, string.Empty);
                                        }
                                    }
                                    break;
                            }
                        }



                        if (!string.IsNullOrEmpty(Name) && !QwestListText.text.Contains(Name))
                        {
                            QwestListText.text += Name + '\n';
                        }

                    }
                }
            }


            // These island events replace the whole list with one quest name when the cursor is
            // near the island's stored position and that quest waits at the given step and
            // location.
            if (item.ID == "IslOskolok" || item.ID == "IslLost" || item.ID == "Land_Title_1" || item.ID == "IslForgotten"
                || item.ID == "IslOskolok__DLCFrac_7_3" || item.ID == "IslLost__DLCFrac_7_3"
                || item.ID == "IslOskolok__DLCFrac_7_5" || item.ID == "IslForgotten__DLCFrac_7_5"
                || item.ID == "IslForgotten__DLCFrac_7_7"
                || item.ID == "IslOskolok__DLCFrac_7_9" || item.ID == "IslForgotten__DLCFrac_7_9")
            {
                if (item.SCR[0].param_int[0] != SavesManager.Profile.map.currentMapNumber)
                    continue;

                // Island positions are stored in world units and divided by SCALE_COORD, as in
                // OpenWorld.
                Name_position.x = item.SCR[0].param_flo[0] / NewGlobalMap.SCALE_COORD;
                Name_position.z = item.SCR[0].param_flo[1] / NewGlobalMap.SCALE_COORD;
                if ((Name_position - v3).sqrMagnitude < 0.014f)
                {
                    NewEvent Q = Events.Singletone.NewEventsList.Find(delegate (NewEvent e) { return e.ID == "LegPrinc"; });

                    if (Q != null)
                    {
                        //фильтр по эвенту что квест этой главы уже запущен
                        if (Q.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, Q, "IslOskolok", 18, 20)//если игрок не посетил в диалоге определённую точку
                           || CheckConditionVisitLandLocationWait(item, Q, "IslLost", 21, 58)
                           || CheckConditionVisitLandLocationWait(item, Q, "Land_Title_1", 21, 58)
                           || CheckConditionVisitLandLocationWait(item, Q, "IslOskolok", 24, 20)
                           || CheckConditionVisitLandLocationWait(item, Q, "IslForgotten", 55, 29))//или до локации нужно передвинуться то показываем надпись на карте
                            {
                                QwestListText.text = H_Localization.GetTextLang(Q.NAME, string.Empty); 
                            }
                        }
                    }
                    
                    Q = Events.Singletone.NewEventsList.Find(delegate (NewEvent e) { return e.ID == "DLCFrac_7_3"; });
                    if (Q != null)
                    {
                        if (Q.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, Q, "IslOskolok__DLCFrac_7_3", 2, 6)//посетить для новой задачи
                          || CheckConditionVisitLandLocationWait(item, Q, "IslLost__DLCFrac_7_3", 5, 72)
                           )//или до локации нужно передвинуться то показываем надпись на карте
                            {
                                QwestListText.text = H_Localization.GetTextLang(Q.NAME, string.Empty);
                            }
                        }
                    }

                    Q = Events.Singletone.NewEventsList.Find(delegate (NewEvent e) { return e.ID == "DLCFrac_7_5"; });
                    if (Q != null)
                    {
                        if (Q.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, Q, "IslOskolok__DLCFrac_7_5", 2, 5)//посетить для новой задачи
                                || CheckConditionVisitLandLocationWait(item, Q, "IslForgotten__DLCFrac_7_5", 5, 45)
                           )//или до локации нужно передвинуться то показываем надпись на карте
                            {
                                QwestListText.text = H_Localization.GetTextLang(Q.NAME, string.Empty);
                            }
                        }
                    }                    
                    
                    Q = Events.Singletone.NewEventsList.Find(delegate (NewEvent e) { return e.ID == "DLCFrac_7_7"; });
                    if (Q != null && Q.ENABLE.Get() == 1)
                    {
                        if (CheckConditionVisitLandLocationWait(item, Q, "IslForgotten__DLCFrac_7_7", 2, 39))
                           {
                                QwestListText.text = H_Localization.GetTextLang(Q.NAME, string.Empty);
                           }
                    }

                    Q = Events.Singletone.NewEventsList.Find(delegate (NewEvent e) { return e.ID == "DLCFrac_7_9"; });
                    if (Q != null)
                    {
                        if (Q.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, Q, "IslOskolok__DLCFrac_7_9", 2, 0)
                                || CheckConditionVisitLandLocationWait(item, Q, "IslForgotten__DLCFrac_7_9", 5, 24)
                           )
                            {
                                QwestListText.text = H_Localization.GetTextLang(Q.NAME, string.Empty);
                            }
                        }
                    }

                }
            }

        }


        //удаление лишних строчек из списка видимых событий
        if (!string.IsNullOrEmpty(QwestListText.text))
        {
            // Counts complete lines, each ending in a newline. Example: five names give five
            // matches; the first two are kept and "+3..." is appended, since (5 − 3) + 1 = 3
            // equals the number of names left out.
            MatchCollection matches = Regex.Matches(QwestListText.text, @".*\n");

            if (matches.Count > 3)
            {
                QwestListText.text = string.Empty;
                for (int i = 0; i < 2; i++)
                {
                    QwestListText.text += matches[i].Value;
                }
                QwestListText.text += "+" + ((matches.Count - 3) + 1) + "...";
            }

            // Removes the newline after the last name; the counter line has none.
            QwestListText.text = QwestListText.text.TrimEnd('\n');


            //отладка - перегенерируем контент зоны обьявления квестов
            QwestList.gameObject.SetActive(false);
            QwestList.gameObject.SetActive(true);
            QwestListShadow.gameObject.SetActive(true);
        }
        else
        {
            // Hides both list and shadow when nothing matched.
            QwestList.gameObject.SetActive(false);
            QwestListShadow.gameObject.SetActive(false);
        }
    }

    //ФИЛЬТР НА НЕОБХДИМОВСТЬ УКАЗУАТЬ ИНФОРМОЦИЮ ДЛЯ КВЕЕСТА ОБЯЗАТЕЛЬНОГО К ПРОВЕРКЕ
    bool CheckConditionVisitLandLocationWait(NewEvent eve, NewEvent quest, string id, int step, int locationId)
	{
        // True only when eve is the named island event and quest sits at exactly that step
        // (debug_EXE), whose command has cmd 44, is a WAIT command and has param_int[0] equal to
        // locationId.
        return eve.ID == id //если кто-то из обьектов событий квеста
        && quest.debug_EXE == step //если квест предпогалает визит в локацию
        && quest.SCR[quest.debug_EXE].param_int[0] == locationId
        && quest.SCR[quest.debug_EXE].cmd == 44 && quest.SCR[quest.debug_EXE].WAIT;
    }

    /// <summary>
    /// Plans a route between grid cells and returns map-unit points about one cell apart. Inputs
    /// are shifted by half a cell to the cell centres; agentRadius and 0.49 go straight to
    /// mesh.GetPath. With no route the result is a straight line to the target, a two-point route
    /// is drawn from start to path[1], and longer routes are resampled segment by segment.
    /// </summary>
    public List<Vector3> FindPath(float startX, float startY, int targetX, int targetY)
    {
        Vector3 offset = new Vector3(0.5f, 0f, 0.5f);

        Vector3 start = new Vector3(startX, 0, startY) + offset;
        Vector3 end = new Vector3(targetX, 0, targetY) + offset;

        float agentRadius = 90f;

        var path = mesh.GetPath(0, start.x, start.z, end.x, end.z, 0.49f, agentRadius, false);

        var result = new List<Vector3>();

        // если не нашли путь то нарисовать прямую линию до точки
        if (path.Length == 0)
        {
            InterpolatePath(ref result, start, end);
            return result;
        }


        if (path.Length == 2)
        {
            InterpolatePath(ref result, start, path[1]);
            return result;
        }

        for (int i = 0; i < path.Length - 1; i++)
        {
            InterpolatePath(ref result, path[i], path[i + 1]);
        }

        return result;
    }

    /// <summary>
    /// Appends points about one grid cell apart from start (excluded) to end (included), each
    /// converted to map units. Example: length 5 gives 5 steps, four inner points plus the end;
    /// length 3.7 gives 3 steps of 1.233. A segment shorter than one cell adds only its end point.
    /// </summary>
    private void InterpolatePath(ref List<Vector3> res, Vector3 start, Vector3 end)
    {
        float stepSize = 1;
        Vector3 walkDirection = end - start;

        float length = walkDirection.magnitude;
        walkDirection.Normalize();

        int steps = (int)(length / stepSize);
        stepSize = length / steps;

        if (steps == 0)
        {
            res.Add(GridToWorld(end));
            return;
        }

        for (int i = 1; i < steps; i++)
        {
            var point = start + walkDirection * (stepSize * i);
            res.Add(GridToWorld(point));
        }

        res.Add(GridToWorld(end));
    }

    /// <summary>
    /// Same mapping as GridToWrldX/Y applied to a vector: (69.5, 0, 35.5) becomes (0.0001, 0,
    /// 0.0305).
    /// </summary>
    private Vector3 GridToWorld(Vector3 point)
    {
        point = Vector3.Scale(point, GLOBAL_SCALE_DOWN) + (GLOBAL_OFFSET * -1f);

        return point;
    }

    /// <summary>
    /// Returns the grid cell of a map point like WrldToGridX/Y but without clamping; when a
    /// coordinate falls outside the grid it is pinned to the edge and the edge is searched,
    /// alternately up and down (or right and left) by growing distance, for the nearest 0 cell.
    /// Example: x 2.3 gives round(4.51 / 0.0318) = 142, pinned to 139.
    /// </summary>
    private Vector2 FindOutBorderPoint(float x, float y)
    {
        int posX = Mathf.RoundToInt((x + 2.21f) / 0.0318f);
        int posY = Mathf.RoundToInt((y + 1.07f) / 0.031f);

        if (posX > 139 || posX < 0)
        {
            posX = posX < 0 ? 0 : 139;
            for (int i = 0; posY + i < 69 || posY - i > 0; i++)
            {
                if (posY + i < 69 && posY + i > 0 && grid[posX, posY + i] == 0)
                {
                    posY += i; break;
                }
                else if (posY - i > 0 && posY - i < 69 && grid[posX, posY - i] == 0)
                {
                    posY -= i; break;
                }
            }
        }
        else if (posY > 69 || posY < 0)
        {
            posY = posY < 0 ? 0 : 69;
            for (int i = 0; posX + i < 139 || posX - i > 0; i++)
            {
                if (posX + i < 139 && posX + i < 139 && grid[posX + i, posY] == 0)
                {
                    posX += i; break;
                }
                else if (posX - i > 0 && grid[posX - i, posY] == 0)
                {
                    posX -= i; break;
                }
            }
        }

        return new Vector2(posX, posY);
    }

    /// <summary>
    /// If the cell is 1 or 2, moves it to a 0 cell: at radius 1, 2 and so on it tests the eight
    /// cells straight and diagonally away from it and, among the hits, keeps the one closest to the
    /// ship's start cell from Drag_curr. A 0 cell is left unchanged.
    /// </summary>
    private void FindClosetGroundPoint(ref int x, ref int y)
    {
        if (grid[x, y] == 1 || grid[x, y] == 2)
        {
            bool search = false;
            int raduis = 1;
            Vector2 targetPos = new Vector2(WrldToGridX(Drag_curr.x), WrldToGridY(Drag_curr.y));
            List<Vector2> CandidatePoints = new List<Vector2>();

            while (!search)
            {
                if (x - raduis >= 0)
                {
                    if (grid[x - raduis, y] == 0)
                        CandidatePoints.Add(new Vector2(x - raduis, y));

                    if (y - raduis >= 0 && grid[x - raduis, y - raduis] == 0)
                        CandidatePoints.Add(new Vector2(x - raduis, y - raduis));
                }
                if (x + raduis < 140)
                {
                    if (grid[x + raduis, y] == 0)
                        CandidatePoints.Add(new Vector2(x + raduis, y));

                    if (y + raduis < 70 && grid[x + raduis, y + raduis] == 0)
                        CandidatePoints.Add(new Vector2(x + raduis, y + raduis));
                }
                if (y - raduis >= 0 && grid[x, y - raduis] == 0)
                    CandidatePoints.Add(new Vector2(x, y - raduis));
                if (y + raduis < 70 && grid[x, y + raduis] == 0)
                    CandidatePoints.Add(new Vector2(x, y + raduis));

                if (x + raduis < 140 && y - raduis >= 0 && grid[x + raduis, y - raduis] == 0)
                    CandidatePoints.Add(new Vector2(x + raduis, y - raduis));
                if (x - raduis >= 0 && y + raduis < 70 && grid[x - raduis, y + raduis] == 0)
                    CandidatePoints.Add(new Vector2(x - raduis, y + raduis));

                if (CandidatePoints.Count > 0)
                {
                    // найдем самую подходящий варик
                    float nearestPoint = 9999999f;
                    foreach (Vector2 sln in CandidatePoints)
                    {
                        float nextDist = (sln - targetPos).sqrMagnitude;
                        if (nextDist < nearestPoint)
                        {
                            nearestPoint = nextDist;
                            x = (int)sln.x;
                            y = (int)sln.y;
                        }
                    }
                    search = true;
                }
                else
                    raduis++;
            }
        }
    }

    /// <summary>
    /// Runs only while the map object is active, between OnMapShow and OnMapClose.
    /// </summary>
    private void Update()
    {
        ShipMapMovement();
    }

    /// <summary>
    /// Stores the marker's map X and Z, its Y euler angle and the current map number in the
    /// profile; OnMapShow compares the stored position with ShipPoint.
    /// </summary>
    public void SaveRespawnParameters()
    {
        var profile = SavesManager.Profile;
        profile.respawnPosX = ShipPoint.position.x;
        profile.respawnPosY = ShipPoint.position.z;
        profile.respawnRotation = ShipPoint.rotation.eulerAngles.y;
        profile.respawnMap = profile.map.currentMapNumber;
    }

    /// <summary>
    /// Per-frame order: press tracking for the camera, then, only when map input is allowed, cursor
    /// capture on press, gamepad steering, hint on release, route request, revealing one route
    /// point and moving the marker; camera following always runs last.
    /// </summary>
    void ShipMapMovement()
    {


        GlobalMapCameraSet();

        if (!isDisabledMapMovement && CanGetTouchOnMap())
        {
            if (H_input.Down[0]) // клик
            {
                GetCurrentPos();

                GetPointInSea();//xz
            }

            GamePadMapControl();

            if (H_input.Up[0]) // отжатие
            {
                HintOnMap();
                ShowedQwestListNow = false;
            }

            MapFindWay();

            // ищем путь
            if (!GainEnding)
                MapCreatePath();

            GlobalMapSwimming();
        }


        CameraFollowShip();

        CheatMovement();

        DrawMapEdges();
    }

    /// <summary>
    /// A press of either pointer outside the GUI stops camera following. A primary press records
    /// the zoom, and if the zoom differs while the press is held, wasCameraZoom is set once;
    /// ZoomAwait counts down 0.2 s from the press.
    /// </summary>
    void GlobalMapCameraSet()
    {
        if (H_input.Down[0] || H_input.Down[1])
        {
            if (!H_input.OnGui)
                FallowShip = false;
        }

        if (ZoomAwait > 0)
            ZoomAwait -= Time.deltaTime;
        if (H_input.Down[0])
        {
            wasCameraZoom = false;
            ZoomAwait = 0.2f;
            wasZoom_targ = H_camera.CurCamera.Zoom;
        }

        if (H_input.Downed[0] && !wasCameraZoom && wasZoom_targ != H_camera.CurCamera.Zoom)
        {
            wasCameraZoom = true;
        }
    }

    /// <summary>
    /// Clamps the plane hit point to the map and sets Drag_targ to it. The hint is refreshed when
    /// the list is hidden or the cursor moved more than √0.02 ≈ 0.141 map units since the last
    /// hint; if a list then shows, ShowedQwestListNow blocks gamepad steering.
    /// </summary>
    void GetCurrentPos()
    {
        Vector2 MouseDown = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);

        MouseDown.x = Mathf.Clamp(MouseDown.x, -2.2044f, 2.2044f);
        MouseDown.y = Mathf.Clamp(MouseDown.y, -1.066f, 1.066f);

        Vector3 v3 = new Vector3(MouseDown.x, 0f, MouseDown.y);

        if (!QwestList.gameObject.activeSelf || ((LastCursorVec3 - v3).sqrMagnitude > (0.02f)))
        {
            HintOnMap();

            if (QwestList.gameObject.activeSelf)//если курсор на интерфейсе событий - перезор построения пути заблокируем
            {
                ShowedQwestListNow = true;
            }


        }

        Drag_targ = MouseDown;
    }

    /// <summary>
    /// Takes the ship's simulated map position as Drag_curr, the start of the next route.
    /// </summary>
    void GetPointInSea()
    {
        Drag_curr = new Vector2(ShipPointVirtual.x, ShipPointVirtual.z);

        int gridX = WrldToGridX(Drag_curr.x);
        int gridY = WrldToGridY(Drag_curr.y);

        if (grid[gridX, gridY] == 1 || grid[gridX, gridY] == 2)
        {

            int PosX = 0;
            int PosY = 0;
            for (int radius = 0; radius < 1; radius++)
            {
                for (int dir = 0; dir < 8; dir++)
                {
                    switch (dir)
                    {
                        case 0:
                            PosX = gridX;
                            PosY = gridY - radius;
                            break;
                        case 1:
                            PosX = gridX + radius;
                            PosY = gridY - radius;

                            break;
                        case 2:
                            PosX = gridX + radius;
                            PosY = gridY;
                            break;
                        case 3:
                            PosX = gridX + radius;
                            PosY = gridY + radius;
                            break;
                        case 4:
                            PosX = gridX;
                            PosY = gridY + radius;
                            break;
                        case 5:
                            PosX = gridX - radius;
                            PosY = gridY + radius;
                            break;
                        case 6:
                            PosX = gridX - radius;
                            PosY = gridY;
                            break;
                        case 7:
                            PosX = gridX - radius;
                            PosY = gridY - radius;
                            break;
                    }
                }

                try
                {
                    if (grid[PosX, PosY] == 0)
                    {
                        ShipPointVirtual = new Vector3(GridToWrldX(PosX), ShipPointVirtual.y, GridToWrldY(PosY));
                        break;
                    }
                }
                catch
                {
                }
            }

        }
    }

    /// <summary>
    /// Gamepad steering of the target cursor with mapped buttons 16 to 19. On the first frame any
    /// is held, the route is cleared, dragging starts and the cursor is placed on the ship; while
    /// held, 18 and 19 move it along −X and +X and 16 and 17 along +Z and −Z at 0.25 map units per
    /// second, clamped to the map. On release dragging ends, following resumes unless GainEnding is
    /// set, and the tournament hint is shown.
    /// </summary>
    void GamePadMapControl()//ls + lshift - еще раз на лстик для отключения режима
    {
        float the_g_val = 0f;
        if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[16]] || H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[17]] || H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[18]] || H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[19]])
        {
            the_g_val = 0.5f;
        }

        if (the_g_val > 0f && WasLStickSumm == 0)//вход в режим (180 30 20)
        {
            ClearMapTrack();

            DraggingFlag = true;

            Drag_curr = new Vector2(ShipPointVirtual.x, ShipPointVirtual.z);
            Drag_targ = Drag_curr;


            Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
            Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);

            MySelection.position = new Vector3(Drag_targ.x, 0f, Drag_targ.y);
            MySelection.GetComponent<Renderer>().enabled = true;

            ShowedQwestListNow = false;
        }
        if (!ShowedQwestListNow && the_g_val > 0f && WasLStickSumm > 0 && DraggingFlag)
        {
            //ls + lshift - еще раз на лстик для отключения режима
            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[18]])
            {
                Drag_targ.x -= 0.25f * Time.deltaTime;
            }
            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[19]])
            {
                Drag_targ.x += 0.25f * Time.deltaTime;
            }
            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[16]])
            {
                Drag_targ.y += 0.25f * Time.deltaTime;
            }
            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[17]])
            {
                Drag_targ.y -= 0.25f * Time.deltaTime;
            }

            Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
            Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);

            MySelection.position = new Vector3(Drag_targ.x, 0f, Drag_targ.y);
        }


        if (the_g_val == 0f && WasLStickSumm > 0f)
        {
            if (DraggingFlag && !GainEnding)//если всё ок - то вернемся к пути нормальному
                FallowShip = true;

            DraggingFlag = false;

            HintOnMapGamepad();
            ShowedQwestListNow = true;
        }

        WasLStickSumm = the_g_val;
    }
    /// <summary>
    /// Map input is accepted only when the map UI is active and interactable and no reward window,
    /// pause, settings, message, slot offer, journal or faction window is open; the black screen
    /// blocks input unless it is in its peek state.
    /// </summary>
    bool CanGetTouchOnMap()
    {
        return NEW_UI_aditional.singletne.UI_map.activeSelf && MainUIenablCheck.interactable && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf &&
             !H_Core.Pause && !H_Settings.singletone.SettingsWindow.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf &&
             (!H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek) && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && !NEW_UI_aditional.singletne.UI_faction_change_mobile.activeSelf;
    }

    /// <summary>
    /// On a mouse click outside the GUI or mapped gamepad button 4, builds a new route: the start
    /// cell comes from Drag_curr through FindOutBorderPoint, the end cell from Drag_targ, both are
    /// moved off blocked cells, the destination marker goes to the end cell's centre (+0.5), and
    /// FindPath fills Drag_free for MapCreatePath.
    /// </summary>
    void MapFindWay()
    {
        //////////////////////////////////////////////////////////////////////////Построение пути
        if ((H_input.Click[0] && !H_input.OnGui) || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[4]])
        {
            isShipSelected = true;
            H_camera.CurCamera.Pan_By_LMB_or_Finger = false;

            if (H_input.Click[0] || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[4]])
            {
                ClearMapTrack();

                // сглаживаем старт пути
                Vector2 swimFromPosition = FindOutBorderPoint(Drag_curr.x, Drag_curr.y);
                int gridX = (int)swimFromPosition.x;
                int gridY = (int)swimFromPosition.y;

                // сглаживаем конец пути
                int mouseGridX = WrldToGridX(Drag_targ.x);
                int mouseGridY = WrldToGridY(Drag_targ.y);

                FindClosetGroundPoint(ref mouseGridX, ref mouseGridY);
                FindClosetGroundPoint(ref gridX, ref gridY);

                MySelection.position = new Vector3(GridToWrldX(mouseGridX + 0.5f), 0, GridToWrldY(mouseGridY + 0.5f));
                MySelection.GetComponent<Renderer>().enabled = true;

                Drag_free = FindPath(gridX, gridY, mouseGridX, mouseGridY);
            }
        }
    }

    /// <summary>
    /// Reveals the route one point per frame while isShipSelected: copies Drag_free[lastPointWrite]
    /// into MyWay, shows the matching WayPoints marker with its Z rotation taken from the point's
    /// y, and advances lastPointWrite. At the last point it ends the request and resumes camera
    /// following.
    /// </summary>
    void MapCreatePath()
    {
        // The marker pool bounds the route: once lastPointWrite reaches WayPoints.Length no more
        // points are copied and an error is logged each frame.
        if (lastPointWrite >= WayPoints.Length)
        {
            Debug.LogError("lastPointWrite >= WayPoints.Length");
            return;
        }

        if (lastPointWrite < Drag_free.Count)
        {
            if (isShipSelected)
            {
                pathBuilding = true;
                MyWay.Add(Drag_free[lastPointWrite]);
                WayPoints[lastPointWrite].transform.position = new Vector3(MyWay[lastPointWrite].x, 0, MyWay[lastPointWrite].z);
                WayPoints[lastPointWrite].transform.localRotation = Quaternion.Euler(0, 0, MyWay[lastPointWrite].y);
                WayPoints[lastPointWrite].gameObject.SetActive(true);
                WayPoints[lastPointWrite].sprite = NewPointWay;
                if (lastPointWrite < Drag_free.Count - 1)
                    lastPointWrite++;
                else
                {
                    DraggingFlag = false;
                    isShipSelected = false;
                    pathBuilding = false;
                    FallowShip = true;
                }
            }
        }
    }

    /// <summary>
    /// Moves the simulated ship position toward MyWay[SwimTo], advancing game time as it goes,
    /// while the visible marker eases after it; in tournament mode the step runs five times per
    /// frame. Movement stops when there is no route, the route is finished or not yet revealed that
    /// far, the cursor is being dragged, or a blocked waypoint broke the route.
    /// </summary>
    void GlobalMapSwimming()
    {
        int _timeCichitch = 1;
        if (H_Network.TournamentMode)
            _timeCichitch = 5;

        for (int cichitch = 0; cichitch < _timeCichitch; cichitch++)
        {
            if (MyWay.Count == 0 || SwimTo >= MyWay.Count || SwimTo > lastPointWrite || DraggingFlag || wasBreakWhileDrag)
                break;

            AllowSpounLoot = true;
            AnyMapMovement = true;

            // Both speeds scale with the mapTimeSpeed setting plus 0.5; each active fight bar
            // takes 20% off movement and 13% off time. Example: mapTimeSpeed 1 and two bars give
            // movement 0.35 × 1.5 × 0.6 = 0.315.
            float MapSpeedIncomeSwim = AdvCnfg.MapSpeed_K * (SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed + 0.5f);
            float MapSpeedMovement = 0.35f * (SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed + 0.5f);

            MapSpeedMovement *= 1f - Events.FightBAR_cnt * 0.2f;
            MapSpeedIncomeSwim *= 1f - Events.FightBAR_cnt * 0.13f;

            // MyWay is checked again right after DayProcAdd, which runs the hourly and daily rules
            // before the move.
            DayProcAdd(AdvCnfg.Time_Speed * MapSpeedIncomeSwim * 0.8f * Time.deltaTime, true);
            if (MyWay.Count == 0) break;//попытка фикса ошибки

            // dPoint becomes the unit vector from the waypoint to the ship; the desired heading is
            // derived from it, and H_math.AngularFlow_GRAD updates the marker's Z angle by ref
            // toward that heading.
            Vector3 ShipPos = new Vector3(ShipPointVirtual.x, 0, ShipPointVirtual.z);
            Vector3 dPoint = ShipPos;

            dPoint.x -= MyWay[SwimTo].x;
            dPoint.z -= MyWay[SwimTo].z;
            dPoint.y = 0;
            dPoint.Normalize();
            float angle = ShipPoint.localRotation.eulerAngles.z;
            float wasAngle = -(H_math.GetAngle2D(0, 0, dPoint.x, dPoint.z) * Mathf.Rad2Deg) + 90;
            H_math.AngularFlow_GRAD(ref angle, wasAngle, 2, 3, false);
            ShipPoint.localRotation = Quaternion.Euler(0, 0, angle);


            // A normalized non-zero vector has |x| + |z| of at least 1, so this fires only when
            // dPoint normalized to zero, with the ship on the waypoint; a random direction is used
            // instead.
            if (Mathf.Abs(dPoint.x) + Mathf.Abs(dPoint.z) < 0.2f)
            {
                dPoint.x = UnityEngine.Random.Range(-0.5f, 0.5f);
                dPoint.z = UnityEngine.Random.Range(-0.5f, 0.5f);
                dPoint.Normalize();
                Debug.Log("Antibag");
            }

            if (T_Core.MyShip != null)
            {
                // Sail factor from sail HP: full sails give 0.0155 and none 0.0035, then it is
                // scaled by speed, the movement factor, the cargo multiplier and 0.2 + 0.8 ×
                // Efective_Parus.
                float speedParus = ((float)T_Core.MyShip.parus_HP.Get() / (float)T_Core.MyShip.Max_HP_parus.Get()) * (0.012f) + (0.0035f);
                speedParus *= (ConfigPanel.__Speed * MapSpeedMovement * ConfigPanel.GRUZOPODJOMmul * (0.2f + ConfigPanel.Efective_Parus * 0.8f));
                if (ConfigPanel.GRUZOPODJOMmul <= 0)
                {
                    H_Notify.AddNotify(H_Notify.singletone.Overload, 7f, true, "notf_overload", false, true);
                }

                dPoint *= speedParus;

                // speedX = 0.7 × (1.1 − 0.5 × returnAngleShip), with returnAngleShip between 0 and
                // 1 from the difference between the marker heading and angleWasShip, so speedX
                // lies between 0.42 and 0.77.
                float speedX = 0.7f;
                float angleWasShip = (ShipPoint.position.x * NewGlobalMap.SCALE_COORD + ShipPoint.position.z * NewGlobalMap.SCALE_COORD);
                float angleWasTarget = 0f;
                float returnAngleShip = (1 - Mathf.Abs(Mathf.DeltaAngle(-ShipPoint.localRotation.eulerAngles.z - 90, angleWasShip)) / 180f); // 1 - abs(angle2 - angle1) / 180.0f;
                angleWasTarget = (1f - returnAngleShip * 0.5f) + 0.1f;
                speedX *= angleWasTarget;

                // The target waypoint's cell, found by truncation, must be 0, or on map 2 one of
                // the five listed cells; any other cell clears the route and sets
                // wasBreakWhileDrag.
                int __gridX = RealWrldToGridX(MyWay[SwimTo].x);
                int __gridY = RealWrldToGridY(MyWay[SwimTo].z);
                if (grid[__gridX, __gridY] == 0 || SavesManager.Profile.map.currentMapNumber == 2
                    && (__gridX == 23 && __gridY == 24 || __gridX == 47 && __gridY == 29 || __gridX == 70 && __gridY == 29 || __gridX == 98 && __gridY == 48 || __gridX == 121 && __gridY == 21))
                {
                    // H_math.Fade gets a separate step per axis, |dPoint| × speedX, so the ship
                    // can reach the waypoint's x before its z.
                    H_math.Fade(ref ShipPos.x, MyWay[SwimTo].x, Mathf.Abs(dPoint.x) * speedX);
                    H_math.Fade(ref ShipPos.z, MyWay[SwimTo].z, Mathf.Abs(dPoint.z) * speedX);
                }
                else
                {
                    ClearMapTrack();
                    wasBreakWhileDrag = true;
                }
            }

            ShipPos.y = 0;
            ShipPointVirtual = ShipPos;



            // Marker easing: each pass moves 20% of the gap, and the two passes close 36% of it
            // per step (0.8 × 0.8 = 0.64 left).
            Vector3 ShipPointApproach = ShipPoint.position;
            ShipPointApproach = (ShipPointApproach * 4 + ShipPointVirtual) * 0.2f;
            ShipPointApproach = (ShipPointApproach * 4 + ShipPointVirtual) * 0.2f;
            ShipPoint.position = ShipPointApproach;



            if (!wasBreakWhileDrag && lastPointWrite >= SwimTo)
            {
                // Arrival needs exact equality on x and z, so a waypoint counts as reached only
                // once Fade has landed on both coordinates.
                if (ShipPos.x == MyWay[SwimTo].x)
                {
                    if (ShipPos.z == MyWay[SwimTo].z)
                    {
                        WayPoints[SwimTo].sprite = PassedPointWay;

                        // Interior markers get the direction from the previous to the next
                        // waypoint, smoothing the drawn corner.
                        if (SwimTo > 0 && SwimTo < lastPointWrite - 1)
                        {
                            // сглаживаем соединение концов пути
                            float angleWay = H_math.GetAngle2D(MyWay[SwimTo - 1].x, MyWay[SwimTo - 1].z, MyWay[SwimTo + 1].x, MyWay[SwimTo + 1].z) * Mathf.Rad2Deg;
                            WayPoints[SwimTo].transform.localRotation = Quaternion.Euler(0, 0, -angleWay + 90);
                        }

                        // Each reached waypoint adds one unit to the distance statistic.
                        SavesManager.Statictics.distancePassed += 1;
                        SwimTo++;

                        // Past the last revealed point the route is finished; if a town point on
                        // the map is highlighted, it is entered.
                        if (SwimTo > lastPointWrite)
                        {
                            var point = PointsOnMap.Find(p => p.ClickHighlight.activeSelf && p.IsTown);
                            if (point)
                            {
                                point.Enter();
                            }
                        }
                    }
                }
            }
        }

        //если нас прервали поиском пути при перемещении
        if (wasBreakWhileDrag && !DraggingFlag && GainEnding)
        {
            // ClearMapTrack resets lastPointWrite to 0, so SwimTo ends at 1; with MyWay empty,
            // swimming stays stopped until a new route.
            ClearMapTrack();
            wasBreakWhileDrag = false;
            SwimTo = lastPointWrite + 1;
        }
    }

    /// <summary>
    /// While following on the map: during a route the camera pans to the midpoint between the ship
    /// and the destination marker; otherwise it snaps to the ship and following stops. A pending
    /// ShowPoint overrides both, panning to PointToShow with Z lowered by 0.045.
    /// </summary>
    void CameraFollowShip()
    {
        if (FallowShip && MapShowed)
        {
            if (SwimTo < lastPointWrite && !DraggingFlag && !wasBreakWhileDrag)
            {
                H_camera.CurCamera.PaningX = (ShipPointVirtual.x + MySelection.transform.position.x) * 0.5f;
                H_camera.CurCamera.PaningZ = (ShipPointVirtual.z + MySelection.transform.position.z) * 0.5f;
            }
            else
            {
                H_camera.CurCamera.PaningX_targ = H_camera.CurCamera.PaningX = ShipPointVirtual.x;
                H_camera.CurCamera.PaningZ_targ = H_camera.CurCamera.PaningZ = ShipPointVirtual.z;
                FallowShip = false;
            }

            if (ShowPoint)
            {
                FallowShip = false;
                ShowPoint = false;
                H_camera.CurCamera.PaningX = PointToShow.x;
                H_camera.CurCamera.PaningZ = PointToShow.y - 0.045f;
            }
        }
    }




    void CheatMovement()
    {

    }

    void DrawMapEdges()
    {

    }
}
