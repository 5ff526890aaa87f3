/*
 * Turns the object's local rotation toward random yaw (±16°) and pitch (±5°) targets, picking new
 * ones every 2.1 to 4.5 seconds.
 */
using UnityEngine;

public class Turtle_Head : MonoBehaviour
{
	float TargRot,Rot,TargRotX,RotX;
	float TimeToRot=2;


	void Update ()
	{
		TimeToRot-=Time.deltaTime;
		if(TimeToRot<0)
		{
			TimeToRot=Random.Range(2.1f,4.5f);
			TargRot=Random.Range(-16f,16f);
			TargRotX= Random.Range(-5f,5f);
		}
		H_math.Flow(ref RotX,TargRotX,12,13, false);
		H_math.Flow(ref Rot,TargRot,19,20, false);


		transform.localRotation=Quaternion.Euler(-90+RotX,Rot,RotX*2);







	}







}
