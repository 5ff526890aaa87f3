/*
 * Runs the landed island's detail scene. It streams location sub-scenes in and out by chunk
 * distance and draws location markers on the minimap. On a timer, it finds the location nearest
 * the camera, culls large environment objects and drives the Tiler foliage. TerrianIniter calls
 * Init after landing and UnloadAllLocations before unloading this scene. The static Nearest field
 * is read by Tiler and TilerStones to clear foliage around that location.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Details terrain initializer.
/// </summary>
public class TerrianIniterDet : MonoBehaviour 
{    
    public Transform PalmLandComplex;
    public Transform PalmLandComplexFAR;
    public Tiler[] PalmLandList;
    public Tiler[] PalmLandListFAR1;    

    public Transform RockLoopLandComplex;
    public Transform LandBgPalms;

    public IslLocation[] AllIslLocationComplex; //all scenes ids.
    /// <summary>
    /// Recomputed on every timed update. It stays null when there are no locations.
    /// </summary>
    static public IslLocation Nearest = null;
    public Transform BigEnviormentComplex;

    public GameObject SkelSpounerComplex;

    private float timer = 0;
    public float updateTime = 0.1f;

    //LOD distance
    public float LOD_Dst_inSea;
    public float LOD_Dst_inLand;
    public float LOD_Dst_inSeaPalm;
    public float LOD_Dst_RockLoop;

    [SerializeField] private ScenesFactory scenesFactory;
    [SerializeField] private ChunksController chunksController;

    public BillboardForestRenderer forestRenderer;
    public ForestIniter forestIniter;
    public ScenesFactory GetScenesFactory()
    {
        return scenesFactory;
    }
    public ChunksController GetChunksController { get { return chunksController; } }

    public void OnEnable()
    {
        RefreshMapView();
        RefreshMapLocations();
    }

    /// <summary>
    /// After a one-frame wait, restores the saved render settings and then fixes fog density at
    /// 0.3, overriding any restored fog value.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;

        SingletonMonoBehaviour<RenderSettingsSaver>.Instance.RestoreSettings();
        RenderSettings.fogDensity = 0.3f;
    }

    public void Init()
    {
        RefreshMapView();
        RefreshMapLocations();

        // Each location's chunk values are computed before the chunk controller starts. The first
        // position update then loads and shows the locations near the player.
        for (int i = 0; i < AllIslLocationComplex.Length; i++)
        {
            AllIslLocationComplex[i].UpdateChunkedValuesOnStart(chunksController.chunkSize);
        }

        Explore.AllChests = FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];

        chunksController.Init();
        OnPlayerPositionChanged(chunksController.GetPlayerChunkedPosition());
    }

    /// <summary>
    /// The squared chunk distance is compared directly with loadDistance and showDistance, so both
    /// act as squared thresholds. For example, the player at chunk (2, 3) and a location at (4, 3)
    /// give posDelta 4. The else branch runs for every loaded location, and its scene is freed only
    /// when Unload(false) returns true.
    /// </summary>
    public void OnPlayerPositionChanged(Vector2 newPostion)
    {
        Debug.Log("Player chunk changed");
        for (int i = 0; i < AllIslLocationComplex.Length; i++)
        {
            IslLocation loc_ref = AllIslLocationComplex[i];
            float posDelta = (newPostion - loc_ref.chunckedPostion).sqrMagnitude;
            if (posDelta <= loc_ref.loadDistance && !loc_ref.IsLoaded())
            {
                scenesFactory.Preload(loc_ref.locationID, loc_ref.OnLocationLoad);
            }
            else
            {
                if (loc_ref.IsLoaded())
                {
                    Scene locationScene = loc_ref.GetLocationScene();

                    if (loc_ref.Unload(false))
                        scenesFactory.UnloadScene(locationScene);
                }
            }

            // Showing and hiding depend only on showDistance, separately from the load decision
            // above.
            if (posDelta <= loc_ref.showDistance)
            {
                loc_ref.Show(scenesFactory);
            }
            else
            {
                loc_ref.Hide();
            }
        }
    }

    /// <summary>
    /// Uses Unload(true) for every loaded location and frees the scene whenever that returns true.
    /// </summary>
    public void UnloadAllLocations()
    {
        for (int i = 0; i < AllIslLocationComplex.Length; i++)
        {
            IslLocation loc_ref = AllIslLocationComplex[i];
            if (loc_ref.IsLoaded())
            {
                Scene locationScene = loc_ref.GetLocationScene();

                if (loc_ref.Unload(true))
                    scenesFactory.UnloadScene(locationScene);
            }
        }
    }

    /// <summary>
    /// At most one of the three minimap views is active, and CurrDlcMap −1 hides all of them.
    /// </summary>
    public void RefreshMapView()
    {
        Explore.Singletone.MiniMapView[0].SetActive(TerrianIniter.CurrDlcMap == 0);
        Explore.Singletone.MiniMapView[1].SetActive(TerrianIniter.CurrDlcMap == 1);
        Explore.Singletone.MiniMapView[2].SetActive(TerrianIniter.CurrDlcMap == 2);
    }

    /// <summary>
    /// Hides both marker pools, then fills unvisited locations into MMap_loca and visited ones into
    /// MMap_vis, in array order. The hide loop indexes MMap_vis by MMap_loca's length, so MMap_vis
    /// must be at least that long.
    /// </summary>
    public void RefreshMapLocations()
    {        
        int loca_index = 0;
        int vis_index = 0;

        for (int i = 0; i < Explore.Singletone.MMap_loca.Length; i++)
        {
            Explore.Singletone.MMap_loca[i].gameObject.SetActive(false);
            Explore.Singletone.MMap_vis[i].gameObject.SetActive(false);
        }

        // Same per-map constants as the minimap code in TerrianIniter.Update. Here positions are
        // taken relative to ConnectedToTerrian rather than the mesh terrain.
        Vector3 SecFormula_DUMP = Vector3.zero;
        float SecFormula_multiplerDUMP = 1;
        if (TerrianIniter.CurrDlcMap == 0)
        {
            SecFormula_DUMP = new Vector3(-99.9f, 0, -35.2f);
            SecFormula_multiplerDUMP = 3.38f;
        }
        if (TerrianIniter.CurrDlcMap == 1)
        {
            SecFormula_DUMP = new Vector3(-45.5f, 0, -34.4f);
            SecFormula_multiplerDUMP = 4.6f;
        }
        if (TerrianIniter.CurrDlcMap == 2)
        {
            SecFormula_DUMP = new Vector3(-48.1f, 0, -37.2f);
            SecFormula_multiplerDUMP = 3.45f;
        }

        for (int j = 0; j < AllIslLocationComplex.Length; j++)
        {
            if (AllIslLocationComplex[j].ShowOnMap)
            {
                // A location gets a marker once it is revealed, or whenever its ProcIt is set.
                if (AllIslLocationComplex[j].RevealedOnMap || AllIslLocationComplex[j].ProcIt != null)
                {
                    Vector3 temppos = this.AllIslLocationComplex[j].transform.position - Explore.Singletone.ConnectedToTerrian.transform.position + SecFormula_DUMP;
                    temppos.y = temppos.z;
                    temppos.z = 0;

                    if (!AllIslLocationComplex[j].VisitedMark)
                    {
                        Explore.Singletone.MMap_loca[loca_index].localPosition = temppos * SecFormula_multiplerDUMP;
                        Explore.Singletone.MMap_loca[loca_index].gameObject.SetActive(true);
                        // Child 3 of an unvisited marker, and child 2 of a visited one, is shown
                        // only when ProcIt is set.
                        Explore.Singletone.MMap_loca[loca_index].GetChild(3).gameObject.SetActive(AllIslLocationComplex[j].ProcIt != null);
                        loca_index++;
                    }
                    else
                    {
                        Explore.Singletone.MMap_vis[vis_index].localPosition = temppos * SecFormula_multiplerDUMP;
                        Explore.Singletone.MMap_vis[vis_index].gameObject.SetActive(true);
                        Explore.Singletone.MMap_vis[vis_index].GetChild(2).gameObject.SetActive(AllIslLocationComplex[j].ProcIt != null);
                        vis_index++;
                    }
                }
            }
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        // With updateTime 0.1, UpdateStuff runs about ten times a second. The timer resets to 0,
        // so any overshoot is dropped.
        if (timer >= updateTime) 
        {
            timer = 0;
            UpdateStuff();
        }
    }

    private void UpdateStuff()
    {
        float min_dist = 9999999f;
        Nearest = null;

        //filter nearest land to camera
        for (int i = 0; i < this.AllIslLocationComplex.Length; i++)
        {
            float curr_dist = (H_camera.CurCamera.transform.position - AllIslLocationComplex[i].transform.position).sqrMagnitude;
            if (curr_dist < min_dist)
            {
                min_dist = curr_dist;
                Nearest = this.AllIslLocationComplex[i];
            }
        }        
                
        float dist_use = 10000;        
        dist_use = Explore.Singletone.FREE_EXPLORE ? LOD_Dst_inLand : LOD_Dst_inSea;

        for (int j = 0; j < this.BigEnviormentComplex.childCount; j++)
        {
            float cur_dist = (this.BigEnviormentComplex.GetChild(j).position - H_camera.CurCamera.transform.position).sqrMagnitude;
            // The 1.2 multiplies the squared threshold, so 2500 (50 units) becomes 3000, about
            // 54.8 units.
            this.BigEnviormentComplex.GetChild(j).gameObject.SetActive(cur_dist < (dist_use*1.2f));
        } 


        // The Tilers have no Update of their own and are advanced only here, at the same timed
        // rate.
        for (int j = 0; j < this.PalmLandList.Length; j++)
        {
            PalmLandList[j].CallUpdate();
        }
        for (int j = 0; j < this.PalmLandListFAR1.Length; j++)
        {
            PalmLandListFAR1[j].CallUpdate();
        }
    }    
}
