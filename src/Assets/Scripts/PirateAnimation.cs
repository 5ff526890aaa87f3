/*
 * Drives idle motion of a body and head. At random intervals it re-rolls target Euler angles, and
 * every frame it passes each current angle with its target to H_math.Flow before applying them as
 * local rotations. Awake stores the instance in the static singletone. Start shows or hides a
 * fixed grandchild based on the saved map day and month, or on the current town event's SaveIndex.
 */
using System;
using UnityEngine;

public class PirateAnimation : MonoBehaviour {

    public static PirateAnimation singletone;

    public float caseRotationZ;
    public float caseRotationX;
    public float caseRotationY;
    public float headRotationX;
    public float headRotationY;
    public float headRotationZ;

    public float _caseRotationZ;
    public float _caseRotationX;
    public float _caseRotationY;
    public float _headRotationX;
    public float _headRotationY;
    public float _headRotationZ;
    float ChangerBehav;

    public Transform Case;
    public Transform Head;

    public H_camera Camera;
    void Awake()
    { 
        singletone = this;
    }
    void Start()
    {
        bool ToEnable = false;
        int day = SavesManager.Profile.map.day;
        int month = SavesManager.Profile.map.month;

        if (day == 8 && month == 8) ToEnable = true;
        if (day == 22 && month == 2) ToEnable = true;
        if (day == 1 && month == 3) ToEnable = true;
        if (day == 29 && month == 11) ToEnable = true;

        if (Events.Town_Event != null)
            if (Events.Town_Event.SaveIndex == 2105)
                ToEnable = true;

        // Needs a first child that has at least two children of its own; GetChild throws
        // otherwise.
        transform.GetChild(0).GetChild(1).gameObject.SetActive(ToEnable);
    }

    void Update()
    {
        ChangerBehav += Time.deltaTime;
        if (ChangerBehav > 0.95)
        {
                // Resetting to a random value in 0..0.7 instead of 0 means the next re-roll comes
                // after 0.25 to 0.95 seconds of accumulated frame time.
                ChangerBehav = UnityEngine.Random.Range(0, 0.7f);
            // Random.Range(0, 100) is an integer in 0..99, so each test passes with the stated
            // percent chance, 17 or 10. The integer overload also excludes its max, so
            // caseRotationZ lands in -9..17. System.Random is also in scope through using System,
            // so the Unity class is named in full.
            if(UnityEngine.Random.Range(0, 100) < 17)
            caseRotationZ = UnityEngine.Random.Range(-9, 18);
            if (UnityEngine.Random.Range(0, 100) < 10)
                caseRotationX = UnityEngine.Random.Range(-10, 4);
            if (UnityEngine.Random.Range(0, 100) < 17)
                caseRotationY = UnityEngine.Random.Range(-4, 4);
            if (UnityEngine.Random.Range(0, 100) < 10)
                headRotationX = UnityEngine.Random.Range(25, -19);
            if (UnityEngine.Random.Range(0, 100) < 17)
                headRotationY = UnityEngine.Random.Range(-10, 10);
            if (UnityEngine.Random.Range(0, 100) < 17)
                headRotationZ = UnityEngine.Random.Range(-50, 50);
        }

            H_math.Flow(ref _caseRotationZ, caseRotationZ, 8, 9);
            H_math.Flow(ref _caseRotationX, caseRotationX, 9, 10);
            H_math.Flow(ref _caseRotationY, caseRotationY, 9, 10);
            H_math.Flow(ref _headRotationX, headRotationX, 5, 6);
            H_math.Flow(ref _headRotationY, headRotationY, 5, 6);
            H_math.Flow(ref _headRotationZ, headRotationZ, 4, 5);

        if (Case != null)
            Case.localRotation = Quaternion.Euler(_caseRotationX, _caseRotationY, _caseRotationZ);
        if (Head != null)
        Head.localRotation = Quaternion.Euler(_headRotationX, _headRotationY, _headRotationZ);
    }
}
