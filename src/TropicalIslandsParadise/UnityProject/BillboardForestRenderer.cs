/*
 * Draws billboard trees with Graphics.DrawMesh and keeps them tiled around the camera. Init
 * offsets each tree by a zero transform, passes it through Explore's SetZcoordTerra and computes
 * its visibility; nothing draws until Init has run. Every updateTime seconds, UpdateTrees wraps
 * positions around the camera. Every frame, each enabled tree is drawn with the rotation of
 * Explore's Personague.
 */
using UnityEngine;

public class BillboardForestRenderer : MonoBehaviour
{
    public BillboradTree[] trees;
    [SerializeField] float updateTime = 0.1f;
    public Material material;
    public Mesh[] meshes;

    Vector3 tempPosition;
    Vector2 tempOffset;
    float timer;
    int sortingLayer;
    bool inited;

    Quaternion targetRotation;

    void Start()
    {
        sortingLayer = SortingLayer.NameToID("Default");
    }

    public void Init(Transform zero)
    {
        for (int i = 0; i < trees.Length; i++)
        {
            tempPosition = trees[i].position + zero.position;
            tempPosition = Explore.Singletone.SetZcoordTerra(tempPosition, Explore.Singletone.ConnectedToTerrian, 0.0015f);
            trees[i].position = tempPosition;
            trees[i].enabled = IsTreeEnabled(tempPosition, trees[i].ID);
        }
        inited = true;
    }

    void Update()
    {
        if (!inited)
            return;
        timer += Time.deltaTime;
        if (timer >= updateTime)
        {
            UpdateTrees();
            timer = 0;
        }
        targetRotation = Explore.Singletone.Personague.rotation;
        for (int i = 0; i < trees.Length; i++)
        {
            if (trees[i].enabled)
            {
                Graphics.DrawMesh(meshes[trees[i].meshID], 
                    trees[i].position, targetRotation, material, sortingLayer);
            }
        }
    }

    void UpdateTrees()
    {
        Vector3 camPos = H_camera.CurCamera.transform.position;
        for (int i = 0; i < trees.Length; i++)
        {
            tempPosition = trees[i].position;
            tempOffset = trees[i].offset;
            // A tree whose offset x or z lies more than loopSize from the camera jumps by 2 *
            // loopSize to the other side. With loopSize 50, camera x 0 and offset 0, x 60 becomes
            // -40.
            if (tempPosition.x + tempOffset.x > camPos.x + trees[i].loopSize)
                tempPosition.x -= trees[i].loopSize * 2;
            if (tempPosition.z + tempOffset.y > camPos.z + trees[i].loopSize)
                tempPosition.z -= trees[i].loopSize * 2;
            if (tempPosition.x + tempOffset.x <= camPos.x - trees[i].loopSize)
                tempPosition.x += trees[i].loopSize * 2;
            if (tempPosition.z + tempOffset.y <= camPos.z - trees[i].loopSize)
                tempPosition.z += trees[i].loopSize * 2;
            // Height is recomputed only for trees that actually wrapped.
            if (trees[i].position != tempPosition)
            {
                tempPosition = Explore.Singletone.SetZcoordTerra(tempPosition, Explore.Singletone.ConnectedToTerrian, 0.0015f);
                trees[i].position = tempPosition;
            }

            trees[i].enabled = IsTreeEnabled(tempPosition, trees[i].ID);
        }
    }

    bool IsTreeEnabled(Vector3 pos, byte ID)
    {
        bool res = false;
        // && binds tighter than ||. ID 0 or 1 needs y >= 0.012, ID 2 needs y >= 0.7, and higher
        // IDs never show.
        if (pos.y >= 0.012f && ID <= 1 || 
            pos.y >= 0.7f && ID <= 2)
            res = true;
        if(TerrianIniterDet.Nearest != null)
        {
            // Compares a squared distance, so NoFoliageRadiusLarge acts as a squared radius here.
            if ((pos - TerrianIniterDet.Nearest.transform.position).sqrMagnitude < TerrianIniterDet.Nearest.NoFoliageRadiusLarge)
                res = false;
        }
        return res;
    }
}
