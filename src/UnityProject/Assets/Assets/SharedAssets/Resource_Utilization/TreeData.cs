using System;
using UnityEngine;

// One tree ForestIniter spawns (a Tiler prefab) on a DLC island
[Serializable]
public struct TreeData
{
    public Vector3 position;
    public Quaternion rotation;
    public int prefabID;
    public float loopSize;
    public int ID;
    public bool isLarge;
}
