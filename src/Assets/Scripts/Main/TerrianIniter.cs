/*
 * Switches an island between its sea view and its landed view. On landing, GoLandingAditionalSetup
 * swaps the mesh terrain for the Unity Terrain and adopts the root object of an already loaded
 * detail scene. It then initialises that scene and restores each location's progress from a
 * "landN.save" file. ExitLandingAditionalSetup writes that progress back, unloads the detail scene
 * and restores the sea-side objects. Update keeps one landing-point instance at the landing point
 * nearest the ship, culls shore, tower and palm children by squared camera distance, wraps rocks
 * around the camera and places the player, exit and ship markers on the minimap. The static fields
 * CurrDlcMap, NearestExitLanding and PrevNearestLanding are shared by every instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

/// <summary>
/// Initializes terrain data when player is landing on island.
/// </summary>
public class TerrianIniter : MonoBehaviour
{
    /// <summary>
    /// Copied into the static CurrDlcMap on landing, and the save file number is that value plus
    /// one, so index 0 uses land1.save.
    /// </summary>
    public int MapIndex; //0..2
    public string IslDetailsPrefab = ""; //details scene name.
    /// <summary>
    /// Non-null only while landed. Both setup methods and OnDestroy use it as the flag for whether
    /// the detail scene is in use, so landing twice does not reload that scene.
    /// </summary>
    public GameObject InitedDetail = null; //template data of scene.

    public Terrain terrain;
    public GameObject meshTerrain;
    public GameObject PlaneToHide;

    public static Transform PrevNearestLanding; //previously looking up near landing.
    public LandingPoint NearestLanding = null; //closest landing
    /// <summary>
    /// Static, so one exit instance is shared by every island. It is created lazily on landing and
    /// destroyed on exit. After Destroy, Unity's overloaded == makes this field compare equal to
    /// null, so the next landing instantiates a fresh one.
    /// </summary>
    public static Transform NearestExitLanding = null; //closest exit landing

    public Transform ShoreComplex; //!leaf bubles, lamp shines, shore stones.
    public Transform PalmComplex; //palms.
    public Transform RockComplex; //terrain rocks for fog hiding.
    public LandingPointsList LandingComplex; //contains ships, under gruops.
    public PointsList ExitLandingComplex; //contains ships, under gruops.
    public Transform TowerComplex;
    public GameObject TownFromShip; //lights and other from balcone.

    //LOD distance (kinda EXTERNAL TAG!!!!)
    public float LOD_Dst_inSea;
    /// <summary>
    /// The in-sea, in-land and palm values are compared with squared distances, so 400 means 20
    /// units. The rock value is instead a plain half-width of the wrap square.
    /// </summary>
    public float LOD_Dst_inLand;
    public float LOD_Dst_inSeaPalm;
    public float LOD_Dst_RockLoop;

    /// <summary>
    /// Stays -1 until Update picks a landing point. The same index is later used on
    /// ExitLandingComplex, so the exit ship appears at the point matching the last landing point.
    /// </summary>
    int previousClosestPoint = -1;
    /// <summary>
    /// Stays -1 until the first landing. RefreshMapView and the minimap code treat -1 as "no map",
    /// which hides all three views.
    /// </summary>
    static public int CurrDlcMap = -1;

    public GameObject GetInitedDetail { get { return this.InitedDetail; } }

    //Landing
    public void GoLandingAditionalSetup()
    {
        // The detail scene is set up only on the first landing. Later calls only redo the
        // visibility toggles and the ship placement below.
        if (InitedDetail == null)
        {
            CurrDlcMap = MapIndex;
            meshTerrain.SetActive(false);
            terrain.gameObject.SetActive(true);

            // The scene is only looked up here, not loaded, so it must already be loaded before
            // landing. A missing scene is only logged, and execution carries on.
            Scene isl_scene = SceneManager.GetSceneByName(IslDetailsPrefab);
            if (!isl_scene.isLoaded)
            {
                //something really wrong!
                Debug.LogError("island is not loaded");
            }

            // Making the detail scene active means objects instantiated from here on, such as
            // preloaded enemies, are created in that scene.
            SceneManager.SetActiveScene(isl_scene);
            // Only the first root object is used as the detail root, and it is snapped to this
            // island's transform.
            InitedDetail = isl_scene.GetRootGameObjects()[0]; //hm.. ok.. only ONE :D
            InitedDetail.transform.position = transform.position;
            InitedDetail.transform.rotation = transform.rotation;
            TerrianIniterDet teriniter_ref = InitedDetail.GetComponent<TerrianIniterDet>();

            RecourcesFactoriesManager.GetEnemiesFactory().PreloadAll();

            teriniter_ref.Init();

            IslLocation[] locs_ref = (IslLocation[])teriniter_ref.AllIslLocationComplex;
            // For example, CurrDlcMap 2 gives the path of "land3.save".
            string full_path_to_load = SaveLoadUtils.GetPersistentFilePath("land" + (CurrDlcMap + 1).ToString() + ".save");

            // The file holds, for each location in array order, two bool lines followed by three
            // int_z blocks. This order must match the writes in ExitLandingAditionalSetup, or each
            // following location would read a shifted record.
            if (File.Exists(full_path_to_load))
            {
                UnityEngine.Debug.Log("LOAD DLC MAP = " + (CurrDlcMap + 1).ToString());

                StreamReader Reader1 = File.OpenText(full_path_to_load);
                for (int i = 0; i < locs_ref.Length; i++)
                {
                    IslLocation loc_ref = locs_ref[i];
                    // Counters are created with 0 before Load so that Load has an object to fill.
                    if (loc_ref.OpenedChestsHere == null) { loc_ref.OpenedChestsHere = new int_z(0); }
                    if (loc_ref.OpenedCagesHere == null) { loc_ref.OpenedCagesHere = new int_z(0); }
                    if (loc_ref.KilledEnemiesHere == null) { loc_ref.KilledEnemiesHere = new int_z(0); }
                    loc_ref.RevealedOnMap = bool.Parse(Reader1.ReadLine());
                    loc_ref.VisitedMark = bool.Parse(Reader1.ReadLine());
                    loc_ref.OpenedChestsHere.Load(Reader1);
                    loc_ref.OpenedCagesHere.Load(Reader1);
                    loc_ref.KilledEnemiesHere.Load(Reader1);
                }
                Reader1.Close();
            }
            else
            {
                UnityEngine.Debug.Log("ZERO DLC MAP = " + (CurrDlcMap + 1).ToString());
                // With no save file, only the missing counters are created, and the flags keep
                // their scene values.
                for (int i = 0; i < locs_ref.Length; i++)
                {
                    IslLocation loc_ref = locs_ref[i];
                    if (loc_ref.OpenedChestsHere == null) { loc_ref.OpenedChestsHere = new int_z(0); }
                    if (loc_ref.OpenedCagesHere == null) { loc_ref.OpenedCagesHere = new int_z(0); }
                    if (loc_ref.KilledEnemiesHere == null) { loc_ref.KilledEnemiesHere = new int_z(0); }
                }
            }

            // Run after the flags are loaded so the minimap markers reflect the saved reveal and
            // visited state.
            teriniter_ref.RefreshMapLocations();
        }
        if (TownFromShip != null) { TownFromShip.SetActive(false); }

        // While landed, sea palms and landing points are hidden and only the exit complex is
        // shown.
        PalmComplex.gameObject.SetActive(false);
        LandingComplex.gameObject.SetActive(false);

        ExitLandingComplex.gameObject.SetActive(true); //exit ship stands here...
        // The exit prefab is chosen by the asset ID of the last landing point. If no asset is
        // returned, no exit is created, and the minimap update in Update is skipped.
        if (NearestExitLanding == null)
        {
            GameObject temp_pref = RecourcesFactoriesManager.GetDLCResourcesFactory().GetAsset(ExitLandingComplex.GetPointAssetID(this.previousClosestPoint));
            if (temp_pref != null)
            {
                GameObject obj_ref = (GameObject)Instantiate(temp_pref, ExitLandingComplex.transform);
                obj_ref.SetActive(true);
                NearestExitLanding = obj_ref.transform;
            }
        }

        if (NearestExitLanding != null)
        {
            NearestExitLanding.transform.position = ExitLandingComplex.GetPointPosition(this.previousClosestPoint);
            NearestExitLanding.transform.rotation = ExitLandingComplex.GetPointRotation(this.previousClosestPoint);            
        }

        // The chained assignment sets the ship's position and all three of its tracking fields to
        // the same point, so nothing is left to interpolate from the old position. NearestLanding
        // is used without a check here, so Update must have created it before landing.
        T_Core.MyShip.PrevMustBeHere = T_Core.MyShip.MustBeHereSmooth = T_Core.MyShip.MustBeHere = T_Core.MyShip.transform.position = NearestLanding.ShipPoint.position;
    }

    /// <summary>
    /// If the object is destroyed while still landed, the field is cleared and the detail scene is
    /// unloaded without saving progress.
    /// </summary>
    void OnDestroy()
    {
        if (InitedDetail != null)
        {
            this.InitedDetail = null;
            SceneManager.UnloadSceneAsync(IslDetailsPrefab);       
        }
    }

    //Exit to sea
    public void ExitLandingAditionalSetup()
    {
        // Saving and unloading run only while landed. The visibility toggles below run every time,
        // including the call from Start.
        if (this.InitedDetail != null)
        {
            UnityEngine.Debug.Log("SAVE DLC MAP = " + (CurrDlcMap + 1).ToString());

            // CreateText overwrites any earlier save, so the whole file is rewritten from the
            // current location states.
            StreamWriter Writer1 = File.CreateText(SaveLoadUtils.GetPersistentFilePath("land" + (CurrDlcMap + 1).ToString() + ".save"));
            foreach (IslLocation loc_ref in this.InitedDetail.GetComponent<TerrianIniterDet>().AllIslLocationComplex)
            {
                Writer1.WriteLine(loc_ref.RevealedOnMap);
                Writer1.WriteLine(loc_ref.VisitedMark);
                loc_ref.OpenedChestsHere.Save(Writer1);
                loc_ref.OpenedCagesHere.Save(Writer1);
                loc_ref.KilledEnemiesHere.Save(Writer1);
                // Called after each location's data has been written, so the saved state is the
                // one from before TryToExitTown.
                loc_ref.TryToExitTown();
            }

            //put CurSpeedStatus=0(norm speed) IN ANY CASE ON EXITING, just in case.
            NewControlling.singletone.Set_spd_Icon(0);

            meshTerrain.SetActive(true);
            terrain.gameObject.SetActive(false);
            Writer1.Close();

            // Location sub-scenes are force-unloaded before the detail scene itself is unloaded.
            this.InitedDetail.GetComponent<TerrianIniterDet>().UnloadAllLocations();
            this.InitedDetail = null;

            SceneManager.UnloadSceneAsync(IslDetailsPrefab);
        }

        PrevNearestLanding = null;

        if (TownFromShip != null) { TownFromShip.SetActive(true); }

        PalmComplex.gameObject.SetActive(true);
        LandingComplex.gameObject.SetActive(true);
        ExitLandingComplex.gameObject.SetActive(false);

        // Destroyed without clearing the reference. See the note on NearestExitLanding for why the
        // next landing still recreates the exit.
        if (NearestExitLanding != null)
        {
            GameObject.Destroy(NearestExitLanding.gameObject);
        }
    }

    /// <summary>
    /// Asset IDs that Start preloads through the DLC resources factory.
    /// </summary>
    [SerializeField]
    string[] resourcesList;
    void Start()
    {        
        //turn off tutorial collider on start
        this.PlaneToHide.SetActive(false);
        // Gathers every ChestOpening in the loaded scenes. TerrianIniterDet.Init repeats this once
        // the detail scene is in place.
        Explore.AllChests = FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];

        // Puts the island into its sea state at startup. InitedDetail is normally null at this
        // point, so only the toggles run.
        ExitLandingAditionalSetup();

        for (int i = 0; i < resourcesList.Length; i++)
        {
            RecourcesFactoriesManager.GetDLCResourcesFactory().Preload(resourcesList[i]);
        }
    }    

    /// <summary>
    /// All of the per-frame work is skipped while the global map is shown.
    /// </summary>
    void Update() 
    {
        if (!NewGlobalMap.MapShowed)
        {
            int closest_point_id_in_land = this.LandingComplex.GetClosestPoint(T_Core.MyShip.transform.position);
            if (!Explore.ExploreMode)
            {
                // The landing point is moved only when the nearest index changes or no instance
                // exists yet. In explore mode it stays frozen where the player landed.
                if (this.previousClosestPoint != closest_point_id_in_land || this.NearestLanding == null)
                {
                    if (this.NearestLanding == null)
                    {
                        // The prefab comes from the asset ID of the point nearest at creation
                        // time. Later moves reuse this same instance, even when another point
                        // names a different asset.
                        GameObject temp_pref = RecourcesFactoriesManager.GetDLCResourcesFactory().GetAsset(this.LandingComplex.GetPointAssetID(closest_point_id_in_land));
                        if (temp_pref != null)
                        {
                            GameObject obj_ref = (GameObject)Instantiate(temp_pref, this.LandingComplex.transform);
                            obj_ref.SetActive(true);
                            NearestLanding = obj_ref.GetComponent<LandingPoint>();
                        }
                    }

                    if (NearestLanding != null)
                    {
                        this.NearestLanding.transform.position = this.LandingComplex.GetPointPosition(closest_point_id_in_land);
                        this.NearestLanding.transform.rotation = this.LandingComplex.GetPointRotation(closest_point_id_in_land);
                        // The ship's stop point inside the landing prefab is set from that point's
                        // extra data.
                        this.NearestLanding.ShipPoint.localPosition = this.LandingComplex.GetClosestPointAdditionalData(closest_point_id_in_land);
                    }

                    this.previousClosestPoint = closest_point_id_in_land;
                }
            }

            float dist_use = 10000;
            // The threshold depends on mode: LOD_Dst_inLand while exploring on foot, LOD_Dst_inSea
            // otherwise. Either value is compared with squared distances below.
            dist_use = Explore.Singletone.FREE_EXPLORE ? LOD_Dst_inLand : LOD_Dst_inSea;

            // A child stays active only when its squared distance to the camera is below the
            // threshold. For example, a threshold of 2500 keeps shore and tower pieces within 50
            // units.
            for (int j = 0; j < this.ShoreComplex.childCount; j++)
            {
                float cur_dist = (this.ShoreComplex.GetChild(j).position - H_camera.CurCamera.transform.position).sqrMagnitude;
                this.ShoreComplex.GetChild(j).gameObject.SetActive(cur_dist < dist_use); 
            }

            for (int j = 0; j < this.TowerComplex.childCount; j++)
            {
                float cur_dist = (this.TowerComplex.GetChild(j).position - H_camera.CurCamera.transform.position).sqrMagnitude;
                this.TowerComplex.GetChild(j).gameObject.SetActive(cur_dist < dist_use); 
            }

            // Palms always use their own threshold, whatever the mode.
            for (int j = 0; j < this.PalmComplex.childCount; j++)
            {
                float cur_dist = (this.PalmComplex.GetChild(j).position - H_camera.CurCamera.transform.position).sqrMagnitude;
                this.PalmComplex.GetChild(j).gameObject.SetActive(cur_dist < LOD_Dst_inSeaPalm);
            }

            // Each rock's wrap half-width grows by 0.1 per child index. For example, with
            // LOD_Dst_RockLoop 20, child 3 has max 20.3 and loop 40.6, so a rock at x = 21 with
            // the camera at x = 0 jumps to 21 − 40.6 = −19.6. Each axis moves at most one step per
            // frame.
            for (int j = 0; j < this.RockComplex.childCount; j++)
            {
                float max_dist = (LOD_Dst_RockLoop + (j) * 0.1f);
                float loop_size = max_dist * 2;

                Vector3 pos = this.RockComplex.GetChild(j).position;
                bool pos_changed = false;

                if (pos.x > H_camera.CurCamera.transform.position.x + max_dist) { pos.x -= loop_size; pos_changed = true; }
                if (pos.x < H_camera.CurCamera.transform.position.x - max_dist) { pos.x += loop_size; pos_changed = true; }
                if (pos.z > H_camera.CurCamera.transform.position.z + max_dist) { pos.z -= loop_size; pos_changed = true; }
                if (pos.z < H_camera.CurCamera.transform.position.z - max_dist) { pos.z += loop_size; pos_changed = true; }

                // Height is fetched again only after a wrap. The rock stays active when the
                // terrain height falls between −0.012 and 1.08. A rock that never wraps keeps its
                // current active state.
                if (pos_changed) //if need - reset height
                {                    
                    Vector3 new_poswithZ = pos;
                    new_poswithZ = Explore.Singletone.SetZcoordTerra(new_poswithZ, this.terrain);
                    this.RockComplex.GetChild(j).gameObject.SetActive(new_poswithZ.y >= 0.012f - 0.024f && new_poswithZ.y <= 1.08f);
                    this.RockComplex.GetChild(j).position = new_poswithZ;
                }
            }

            // Minimap markers are updated only when an exit exists and this island is the current
            // map.
            if (NearestExitLanding != null)
            {
                if (this.MapIndex == CurrDlcMap)
                {
                    //update player and exit point on landing map
                    Vector3 SecFormula_DUMP = Vector3.zero;
                    float SecFormula_multiplerDUMP = 1;
                    // Each map index has its own offset and scale, and any other index keeps a
                    // zero offset and scale 1. These values must match those in
                    // TerrianIniterDet.RefreshMapLocations, or the markers drawn by the two would
                    // not line up.
                    if (CurrDlcMap == 0)
                    {
                        SecFormula_DUMP = new Vector3(-99.9f, 0, -35.2f);
                        SecFormula_multiplerDUMP = 3.38f;
                    }
                    if (CurrDlcMap == 1)
                    {
                        SecFormula_DUMP = new Vector3(-45.5f, 0, -34.4f);
                        SecFormula_multiplerDUMP = 4.6f;
                    }
                    if (CurrDlcMap == 2)
                    {
                        SecFormula_DUMP = new Vector3(-48.1f, 0, -37.2f);
                        SecFormula_multiplerDUMP = 3.45f;
                    }

                    // The world position is taken relative to the mesh terrain and offset, z is
                    // moved into y for the flat map, and the result is scaled. For example, on map
                    // 0, a relative position of (10, 0, 5) becomes (−89.9, −30.2, 0) × 3.38 =
                    // (−303.862, −102.076, 0).
                    Vector3 temppos = Explore.Singletone.Personague.position - this.meshTerrain.transform.position + SecFormula_DUMP;
                    temppos.y = temppos.z;
                    temppos.z = 0;
                    Explore.Singletone.MMap_player.localPosition = temppos * SecFormula_multiplerDUMP;
                    // The player's yaw becomes a z rotation on the map, negated.
                    Explore.Singletone.MMap_player.localRotation = Quaternion.Euler(0, 0, -Explore.Singletone.Pers.transform.rotation.eulerAngles.y);

                    temppos = NearestExitLanding.position - this.meshTerrain.transform.position + SecFormula_DUMP;
                    temppos.y = temppos.z;
                    temppos.z = 0;
                    Explore.Singletone.MMap_exit.localPosition = temppos * SecFormula_multiplerDUMP;

                    temppos = T_Core.MyShip.transform.position - this.meshTerrain.transform.position + SecFormula_DUMP;
                    temppos.y = temppos.z;
                    temppos.z = 0;
                    Explore.Singletone.MMap_ship.localPosition = temppos * SecFormula_multiplerDUMP;
                }
            }
        }
    }

    /// <summary>
    /// Uses InitedDetail without a check, so it can only be called after landing.
    /// </summary>
    public void InitBillboardTrees()
    {
        TerrianIniterDet teriniter_ref = this.InitedDetail.GetComponent<TerrianIniterDet>();
        teriniter_ref.forestRenderer.Init(Explore.Singletone.Personague);
        teriniter_ref.forestIniter.Init(teriniter_ref, Explore.Singletone.Personague.position);
    }
}
