/*
 * Each frame, turns the object to the camera's yaw only, keeping it upright.
 */
using UnityEngine;

public class FarBBrd : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    private void Update()
    {
        transform.rotation = Quaternion.Euler(0, H_camera.CurCamera.transform.rotation.eulerAngles.y, 0f);
    }
}
