/*
 * A spawn point that, with LoopPoint set, wraps itself around the camera and re-arms at random. It
 * spawns one auto-spawned skeleton when the player comes near, unless a town is close or the point
 * sits below y 0.05.
 */
using UnityEngine;

public class SkelSpouner : MonoBehaviour {
    [SerializeField]
    bool LoopPoint;
    [SerializeField]
    bool AlreadySpuned;
    float LoopSize;
    float LoopSize2X;
    void Start() {
        // Each point gets its own wrap half-width between 3 and 5 units.
        LoopSize = Random.Range(3f, 5f);
        LoopSize2X = LoopSize * 2;
    }

    void Update() {
        if (LoopPoint) {
            Vector3 v = transform.position;
            bool have = false;
            // Wrapping jumps by twice LoopSize: with LoopSize 4 and camera x 10, x 14.5 becomes
            // 6.5, keeping the point inside the square around the camera.
            if (v.x > H_camera.CurCamera.transform.position.x + LoopSize) { v.x -= LoopSize2X; have = true; }
            if (v.x < H_camera.CurCamera.transform.position.x - LoopSize) { v.x += LoopSize2X; have = true; }
            if (v.z > H_camera.CurCamera.transform.position.z + LoopSize) { v.z -= LoopSize2X; have = true; }
            if (v.z < H_camera.CurCamera.transform.position.z - LoopSize) { v.z += LoopSize2X; have = true; }
            if (have) {
                v = Explore.Singletone.SetZcoordTerra(v, Explore.Singletone.ConnectedToTerrian, 0.0015F);
                transform.position = v;
                // Re-arms on about 80% of wraps, since Random.value lies between 0 and 1.
                if (Random.value > 0.2f)
                    AlreadySpuned = false;
            }
        }
        if (!AlreadySpuned) {
            float dist = (transform.position - Explore.Singletone.Personague.position).sqrMagnitude;
            // 1.8 is a squared distance of about 1.34 units; the point is marked spent even when
            // nothing spawns.
            if (dist < 1.8f) {
                AlreadySpuned = true;
                Explore.SpounSFX = false;
                Explore.SpounFX = false;
                bool NotZero = true;
                if (TerrianIniterDet.Nearest != null && TerrianIniterDet.Nearest.Town) {
                    float dist2 = (TerrianIniterDet.Nearest.transform.position - transform.position).sqrMagnitude;
                    // A squared distance of 27 is about 5.2 units from the nearest town.
                    if (dist2 < 27) {
                        NotZero = false;
                    }
                }
                if (transform.position.y < 0.05f) {
                    NotZero = false;
                }
                if (NotZero) {
                    GameObject SpounedSKel = (GameObject)GameObject.Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position, Quaternion.Euler(0, Random.Range(0f, 360f), 0));
                    SpounedSKel.GetComponent<Skeleton>().AutoSpouned = true;
                    Explore.SpounFX = true;
                    // Refreshes the shared Skeleton list so it includes the new skeleton.
                    Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                }
            }
        }
    }
}
