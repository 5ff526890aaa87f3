/*
 * Slides the object back and forth along local X on a 5-second cycle. For the first 2.5 seconds
 * the position flows toward 54.85, then toward -54.85, and the timer restarts after 5 seconds.
 */
using UnityEngine;

public class Tutorial_Animation : MonoBehaviour
{
    private float Position = 0f;
    private float Timer = 0;

    void Start()
    {

    }

    void Update()
    {
        Timer += Time.deltaTime;
        if (Timer > 5f) Timer = 0f;

        if (Timer < 2.5f)
        {
            H_math.Flow(ref Position, 54.85f, 3, 4, false);
        }
        else
        {
            H_math.Flow(ref Position, -54.85f, 3, 4, false);
        }

        transform.localPosition = new Vector3(Position, 0, 0);
    }
}
