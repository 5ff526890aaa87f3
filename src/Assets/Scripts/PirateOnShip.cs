/*
 * Animates a body and head with the same scheme as PirateAnimation, but without the singleton or
 * the startup visibility check. A timer re-rolls target angles at random intervals, and each frame
 * the underscored current angles are passed with their targets to H_math.Flow, then applied as
 * local rotations.
 */
using UnityEngine;

public class PirateOnShip : MonoBehaviour {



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

	// Update is called once per frame
	 void Update () 
     {
     ChangerBehav += Time.deltaTime;
     if(ChangerBehav > 0.95)
     {
     // Restarting the timer in 0..0.7 instead of 0 spaces re-rolls between 0.25 and 0.95 seconds
     // apart.
     ChangerBehav = Random.Range(0,0.7f);
     // The integer Range excludes its max, so 0..99 gives a 17 percent chance here, and the angle
     // draws are whole degrees.
     if(Random.Range(0,100) < 17)
         caseRotationZ = Random.Range(-9,18);
     if(Random.Range(0,100) < 10)
         caseRotationX = Random.Range(-10,4);
     if(Random.Range(0,100) < 17)
         caseRotationY = Random.Range(-4,4);
     if(Random.Range(0,100) < 10)
         headRotationX = Random.Range(25,-19);
     if(Random.Range(0,100) < 17)
         headRotationY = Random.Range(-10, 10);
     if(Random.Range(0,100) < 17)
         headRotationZ = Random.Range(-50, 50);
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
