/*
 * Sways the object around its starting rotation. A phase advances by 2 per second, wraps at
 * H_math.PI2, and its H_math.RADcos times mul is added to all three starting Euler angles.
 */
using UnityEngine;

public class WindPalms : MonoBehaviour
{
    private float windProc;
    private float MyRotX;
    private float MyRotY;
    private float MyRotZ;
    public float mul = 1.5f;

    #region UnityCallbacks

    private void Start()
    {
        // A random starting phase keeps neighbouring objects out of step.
        windProc = Random.Range(0, H_math.PI2);
        MyRotX = transform.rotation.eulerAngles.x;
        MyRotY = transform.rotation.eulerAngles.y;
        MyRotZ = transform.rotation.eulerAngles.z;
    }

    private void Update()
    {
        windProc += 2f * Time.deltaTime;
        if (windProc >= H_math.PI2)
            windProc -= H_math.PI2;

        float rot = H_math.RADcos(windProc) * mul;

        transform.rotation = Quaternion.Euler(MyRotX + rot, MyRotY + rot, MyRotZ + rot);
    }

    #endregion
}
