/*
 * Keeps parallel arrays of local points, rotations and asset IDs that share one index. Positions
 * are converted to world space through this transform, while rotations are returned as stored.
 */
using UnityEngine;

public class PointsList : MonoBehaviour {

    [SerializeField] private Vector3[] points;
    [SerializeField] private Quaternion[] rotations;
    [SerializeField] private string[] assetIDs;

    /// <summary>
    /// Returns the index of the point nearest in world space, by squared distance. Ties keep the
    /// earlier index, and an empty array, or points all farther than about 1000 units, gives 0.
    /// </summary>
    public int GetClosestPoint(Vector3 position)
    {
        int nearest = 0;
        float distance = 999999;
        float curDistance;

        for(int i = 0; i < points.Length; ++i)
        {
            curDistance = (transform.TransformPoint(points[i]) - position).sqrMagnitude;
            if((transform.TransformPoint(points[i]) - position).sqrMagnitude < distance)
            {
                nearest = i;
                distance = curDistance;
            }
        }

        return nearest;
    }

    public Vector3 GetPointPosition(int i)
    {
        return transform.TransformPoint(points[i]);
    }

    public Quaternion GetPointRotation(int i)
    {
        return rotations[i];
    }

    public string GetPointAssetID(int i)
    {
        return assetIDs[i];
    }

    public int Count()
    {
        return points.Length;
    }
}
