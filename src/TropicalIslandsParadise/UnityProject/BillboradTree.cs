using System;
using UnityEngine;

// One far tree drawn by BillboardForestRenderer
[Serializable]
public struct BillboradTree
{
    public Vector3 position;
    public Vector2 offset;
    public float loopSize;  // the tree loops around the camera within this
    public byte ID;         // 0-1 grows from the shore up, 2 only high
    public int meshID;
    public bool enabled;
}
