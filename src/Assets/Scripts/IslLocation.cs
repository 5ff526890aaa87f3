/*
 * Tracks one map location's progress (opened cages and chests, killed enemies, map reveal) and
 * applies it to a streamed-in CampData root. Start binds the location to an enabled event that is
 * waiting on a visit to LandQwestID. OnLocationLoad places the loaded root, wires the chest and
 * cage callbacks, and then either resets the quest state or rebuilds enemies from saved data or
 * counters. Hide and Show toggle the root and run town entry or exit, and Unload snapshots living
 * enemies before dropping the reference. Update reveals the location, marks visits and completes
 * the bound event once its conditions hold.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class IslLocation : MonoBehaviour {
    public int LandQwestID = -1;
    public CageOpening[] AllCages;
    public ChestOpening[] AllChests;
    public GameObject[] AllEnemies;
    public Totem ThisTotem;
    /// <summary>
    /// These counters outlive unloads; OnLocationLoad uses them to hide the first N cages and
    /// chests by index and to spawn fewer enemies.
    /// </summary>
    public int_z OpenedCagesHere;
    public int_z OpenedChestsHere;
    public int_z KilledEnemiesHere;
    public bool RevealedOnMap;
    public bool VisitedMark;
    public bool Town;
    [SerializeField]
    string TownEventLink;
    public float NoFoliageRadiusLarge;
    public float NoFoliageRadiusSmall;
    public float LodMeDistanceLarge;
    public float LodMeDistanceSmall;
    public Vector3 LargePosition;
    public Vector3 SmallPosition;
    public string locationID;
    public Vector2 chunckedPostion;
    public int loadDistance;
    public int unloadDistance;
    public int showDistance;
    public bool ShowOnMap = true;
    /// <summary>
    /// Set by Show when the root is not loaded yet or is already visible, so OnLocationLoad calls
    /// Show once the root arrives.
    /// </summary>
    bool showOnLoad;
    /// <summary>
    /// The event whose current step waits for a visit to this location; Update clears it once that
    /// event is completed.
    /// </summary>
    public NewEvent ProcIt { get; private set; }
    TerrianIniterDet initer;
    public CampData loadedLocation;
    public bool IsLoaded() {
        return loadedLocation != null;
    }
    public Scene GetLocationScene() {
        return loadedLocation.gameObject.scene;
    }
    /// <summary>
    /// Snapshot of living enemies filled by Unload and consumed, then nulled, by the next
    /// OnLocationLoad.
    /// </summary>
    public List<EnemySave> savedEnemies;
    public List<Skeleton> enemies;
    public void UpdateChunkedValuesOnStart(int chunkSize) {
        // Casting to int truncates toward zero: with chunkSize 100, x 250 gives 2 and x -50 gives
        // 0.
        chunckedPostion = new Vector2(
            (int)(transform.position.x / chunkSize),
            (int)(transform.position.z / chunkSize)
            );
        // Integer division turns the distances into chunk counts, e.g. 300 with chunkSize 100
        // becomes 3; a second call would divide again.
        loadDistance /= Mathf.RoundToInt(chunkSize);
        showDistance /= Mathf.RoundToInt(chunkSize);
    }
    private void OnDrawGizmos() {
        Gizmos.DrawWireSphere(transform.position, loadDistance);
    }
    private void Start() {
        // Expects TerrianIniterDet two levels up the hierarchy; Update repeats the same lookup.
        initer = transform.parent.parent.GetComponent<TerrianIniterDet>();
        if (LandQwestID >= 0) {
            foreach (NewEvent ne in Events.Singletone.NewEventsList) {
                if (ne.ENABLE.Get() == 1) {
                    int ExxeTemp = ne.EXE.Get();
                    // Matches only when the event's current step (EXE) exists, is waiting, and is
                    // a visit command for this LandQwestID; the first match wins.
                    if (ExxeTemp < ne.SCR.Count && ne.SCR[ExxeTemp].WAIT &&
                        ne.SCR[ExxeTemp].type == CommandTypes.IfVisitLandLocation &&
                        ne.SCR[ExxeTemp].param_int[0] == LandQwestID) {
                        ProcIt = ne;
                        break;
                    }
                }
            }
            initer.RefreshMapLocations();
        }
    }
    /// <summary>
    /// Releases the root only when it is inactive or onlyOfDisabled is true, saving each living
    /// enemy's position, object name and HP for the next load; returns whether it released the
    /// root.
    /// </summary>
    public bool Unload(bool onlyOfDisabled = false) {
        if (loadedLocation != null) {
            if ((!loadedLocation.gameObject.activeSelf) || onlyOfDisabled) {
                if (enemies != null) {
                    savedEnemies = new List<EnemySave>();
                    for (int i = 0; i < enemies.Count; i++) {
                        // Destroyed enemies and those with HP 0 or less are left out, so they stay
                        // gone after reload.
                        if (enemies[i] != null && enemies[i].HP > 0) {
                            savedEnemies.Add(new EnemySave(enemies[i].transform.position, enemies[i].gameObject.name, enemies[i].HP));
                        }
                    }
                }
                enemies.Clear();
                loadedLocation = null;
                return true;
            }
        }
        return false;
    }
    public void Hide() {
        if (loadedLocation != null && loadedLocation.gameObject.activeSelf) {
            loadedLocation.gameObject.SetActive(false);
            UpdateSomething(false);
        }
    }
    /// <summary>
    /// When the root is not loaded, or is already active, only the flag is set, and OnLocationLoad
    /// calls back here after loading.
    /// </summary>
    public void Show(ScenesFactory scenesFactory) {
        if (loadedLocation != null && !loadedLocation.gameObject.activeSelf) {
            loadedLocation.gameObject.SetActive(true);
            UpdateSomething(true);
        } else {
            showOnLoad = true;
        }
    }
    private void OnChestOpen() {
        // Caps the counter at the chest count, so repeated callbacks cannot push it past what
        // UpdateChests can hide.
        if (loadedLocation != null && OpenedChestsHere.Get() < loadedLocation.AllChests.Length) {
            OpenedChestsHere += 1;
        }
    }
    private void OnCageOpen() {
        if (loadedLocation != null && OpenedCagesHere.Get() < loadedLocation.AllCages.Length) {
            OpenedCagesHere += 1;
        }
    }
    /// <summary>
    /// Receives every loaded root and keeps only the one with a matching ID; the root is aligned to
    /// this transform, and its two parts get the stored local positions.
    /// </summary>
    public void OnLocationLoad(string ID, GameObject root) {
        if (ID == this.locationID) {
            loadedLocation = root.GetComponent<CampData>();
            loadedLocation.transform.localRotation = transform.localRotation;
            loadedLocation.transform.position = transform.position;
            loadedLocation.smallPart.transform.localPosition = SmallPosition;
            loadedLocation.bigPart.transform.localPosition = LargePosition;

            for (int i = 0; i < loadedLocation.AllChests.Length; i++) {
                loadedLocation.AllChests[i].SetOnChestOpen(OnChestOpen);
            }
            for (int i = 0; i < loadedLocation.AllCages.Length; i++) {
                loadedLocation.AllCages[i].SetOnCageOpen(OnCageOpen);
            }
            // A location with a bound event is reset so its quest can be done again.
            if (LandQwestID >= 0 && ProcIt != null) {
                Debug.Log("Qwest Restoring " + gameObject.name);
                OpenedCagesHere.Set(0);
                // Two guarded decrements lower the chest count by up to two (3 becomes 1, 1
                // becomes 0), so those chests show again.
                if (OpenedChestsHere.Get() > 0) OpenedChestsHere -= 1;
                if (OpenedChestsHere.Get() > 0) OpenedChestsHere -= 1;
                KilledEnemiesHere.Set(0);
                // Dropping the snapshot forces a respawn from every enemy point.
                savedEnemies = null;
                SpawnEnemies();
                UpdateChests();
                for (int i = 0; i < loadedLocation.AllCages.Length; i++) {
                    loadedLocation.AllCages[i].SetActive(true);
                    // Cages with a quest variant show that occupant instead of the regular one.
                    if (loadedLocation.AllCages[i].HumInCageQWEST != null) {
                        loadedLocation.AllCages[i].HumInCage.gameObject.SetActive(false);
                        loadedLocation.AllCages[i].HumInCageQWEST.gameObject.SetActive(true);
                    }
                }

            } else {
                if (savedEnemies != null) {
                    enemies = new List<Skeleton>(savedEnemies.Count);
                    // Instantiate puts new objects in the active scene, so the location scene is
                    // made active during spawning and the previous one is restored afterwards.
                    Scene locationScene = SceneManager.GetActiveScene();
                    SceneManager.SetActiveScene(root.scene);
                    for (int i = 0; i < savedEnemies.Count; i++) {
                        GameObject spouned = (GameObject)Instantiate(RecourcesFactoriesManager.GetEnemiesFactory().GetAsset(savedEnemies[i].id));
                        // The name doubles as the asset ID, because Unload saves gameObject.name
                        // as the ID for the next respawn.
                        spouned.name = savedEnemies[i].id;
                        spouned.transform.position = savedEnemies[i].position;
                        spouned.transform.SetParent(root.transform);
                        spouned.SetActive(true);
                        Skeleton skel = spouned.GetComponent<Skeleton>();
                        enemies.Add(skel);
                        skel.HP = savedEnemies[i].health;
                    }
                    SceneManager.SetActiveScene(locationScene);
                    savedEnemies = null;
                } else {
                    // Without a snapshot, the kill counter trims the spawn list: 5 points and 2
                    // kills spawn points 0 to 2.
                    SpawnEnemies(KilledEnemiesHere.Get());
                }
                UpdateChests();
                // Hides the first OpenedCagesHere cages by index; the bound check keeps an
                // oversized count from overrunning the array.
                for (int i = 0; i < OpenedCagesHere.Get(); i++) {
                    if (i < loadedLocation.AllCages.Length)
                        loadedLocation.AllCages[i].SetActive(false);
                }
            }
        }
        if (showOnLoad) {
            Show(initer.GetScenesFactory());
        }
    }
    void UpdateChests() {
        for (int i = 0; i < OpenedChestsHere.Get(); i++) {
            if (i < loadedLocation.AllChests.Length)
                loadedLocation.AllChests[i].SetActive(false);
        }
    }
    /// <summary>
    /// Spawns one enemy per point from index 0 up to Count() minus killedCount and rebuilds the
    /// enemies list.
    /// </summary>
    void SpawnEnemies(int killedCount = 0) {
        if (loadedLocation.AllEnemies != null) {
            enemies = new List<Skeleton>(loadedLocation.AllEnemies.Count() - killedCount);
            Scene locationScene = SceneManager.GetActiveScene();
            SceneManager.SetActiveScene(loadedLocation.gameObject.scene);
            for (int i = 0; i < loadedLocation.AllEnemies.Count() - killedCount; i++) {
                string id = loadedLocation.AllEnemies.GetPointAssetID(i);
                GameObject spouned = (GameObject)Instantiate(RecourcesFactoriesManager.GetEnemiesFactory().GetAsset(id));
                spouned.name = id;
                // Before parenting, localPosition equals world position, and SetParent keeps world
                // position, so point positions act as world coordinates.
                spouned.transform.localPosition = loadedLocation.AllEnemies.GetPointPosition(i);
                spouned.transform.rotation = loadedLocation.AllEnemies.GetPointRotation(i);
                spouned.transform.SetParent(loadedLocation.transform);
                spouned.SetActive(true);
                Skeleton skel = spouned.GetComponent<Skeleton>();
                enemies.Add(skel);
            }
            SceneManager.SetActiveScene(locationScene);
        }
    }
    /// <summary>
    /// On a town location, enabling plays track 7, enters town for every event whose ID equals
    /// TownEventLink, and sets Events.InTown; disabling exits town. Every call refreshes
    /// Explore.AllEnemOrAllay with all Skeleton objects found.
    /// </summary>
    void UpdateSomething(bool enable) {
        if (Town) {
            if (enable) {
                H_Sound_Music.playTrack(7);
                foreach (NewEvent ne in Events.Singletone.NewEventsList) {
                    if (ne.ID == TownEventLink) {
                        TownDetector.SysEnterTown(ne, 0);
                    }
                }
                Events.InTown = true;
            } else {
                TryToExitTown();
            }
        }
        Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
    }
    bool WasActiveLarge = false;
    bool WasActiveSmall = false;
    void Update() {
        // This is a squared distance: 450 is about 21.2 units and 1.5 is about 1.22 units.
        float Distance = (H_camera.CurCamera.transform.position - transform.position).sqrMagnitude;
        if (!RevealedOnMap && Distance < 450) {
            RevealedOnMap = true;
            transform.parent.parent.GetComponent<TerrianIniterDet>().RefreshMapLocations();
        }
        if (!VisitedMark && Distance < 1.5f) {
            VisitedMark = true;
            transform.parent.parent.GetComponent<TerrianIniterDet>().RefreshMapLocations();
        }
        if (ProcIt != null && Distance < 1.5f && !Explore.Singletone.Weapon && loadedLocation != null) {

            bool foundCage = false;
            foreach (CageOpening cop in loadedLocation.AllCages) {
                if (!cop.Take1) {
                    foundCage = true;
                    break;
                }
            }
            bool foundEnemies = false;
            foreach (Skeleton s in enemies) {
                if (s != null && s.gameObject.activeSelf && s.GetComponent<Skeleton>().HP > 0) {
                    foundEnemies = true;
                    break;
                }
            }
            // The chest condition holds by default unless the location has exactly one chest
            // without Take2; when a totem is present, its EnabledByQwest alone decides.
            bool took2chestfromone = true;
            if (loadedLocation.AllChests.Length == 1 && !loadedLocation.AllChests[0].Take2) {
                took2chestfromone = false;
            }
            if (loadedLocation != null && loadedLocation.totem != null) {
                took2chestfromone = loadedLocation.totem.EnabledByQwest;
            }

            // Every cage must have Take1, no active enemy may have HP above zero, and the chest or
            // totem rule must hold; ProcIt is then cleared so the event advances only once.
            if (!foundCage && !foundEnemies && took2chestfromone) {
                ProcIt.Answer_FORVARD = true;
                Events.Singletone.NEW_DisablingEnablingEventsPoint(ProcIt, true);
                ProcIt = null;
                transform.parent.parent.GetComponent<TerrianIniterDet>().RefreshMapLocations();
            }
        }
    }
    /// <summary>
    /// Does nothing outside towns; otherwise it closes the open back panel, clears all town service
    /// state, restores the ship help data and saves the game.
    /// </summary>
    public void TryToExitTown() {
        if (!Town)
            return;
        H_Sound_Music.playTrack(-1);
        Events.InTown = false;
        if (ConfigPanel.Singleton.BackBtn.activeSelf) {
            ConfigPanel.Singleton.Call_BACK();
        }
        Events.Town_Event = null;
        Events.Town_EXE = -1;
        Events.InTown = false;
        Events.InTown_serv_repair = false;
        Events.InTown_serv_reconfig = false;
        Events.InTown_serv_storage = false;
        Events.InTown_serv_market = false;
        Events.InTown_serv_OFFER = 1;
        Events.InTown_SAVEINDEX = -1;
        Events.InTown_serv_tabern = false;
        ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
        H_Core.GLOBAL_SAVE();
    }
}
