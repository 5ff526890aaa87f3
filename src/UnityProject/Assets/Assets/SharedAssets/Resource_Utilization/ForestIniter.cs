/*
 * Spawns one tree prefab per spawnData entry under this object, with its height passed through
 * SetZcoordTerra. It copies the loop size, ID and size flag into the prefab's Tiler, and stores
 * each Tiler in initer.PalmLandList at the entry's index.
 */
using UnityEngine;

public class ForestIniter : MonoBehaviour
{
    public TreeData[] spawnData;
    public GameObject[] trees;

    public void Init(TerrianIniterDet initer, Vector3 zero)
    {
        initer.PalmLandList = new Tiler[spawnData.Length];
        GameObject g;
        Tiler t;
        Vector3 position;
        for (int i = 0; i < spawnData.Length; i++)
        {
            position = zero + spawnData[i].position;
            position = Explore.Singletone.SetZcoordTerra(position, Explore.Singletone.ConnectedToTerrian, 0.0015f);
            g = Instantiate(trees[spawnData[i].prefabID], position, spawnData[i].rotation, transform);
            t = g.GetComponent<Tiler>();
            if(t == null)
            {
                Debug.LogError("fuck");
            }
            t.LoopSize = spawnData[i].loopSize;
            // The doubled loop size is stored precomputed alongside LoopSize.
            t.LoopSize2X = spawnData[i].loopSize * 2;
            t.MyID = spawnData[i].ID;
            t.IsLargeFoliage = spawnData[i].isLarge;
            initer.PalmLandList[i] = t;
        }
    }
}
