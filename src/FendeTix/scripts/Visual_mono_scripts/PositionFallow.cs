/*
 * Each LateUpdate, after all Update calls, copies align_to's world position onto this object, so
 * it includes the target's latest move.
 */
using UnityEngine;

public class Position_fallow : MonoBehaviour
{
	public Transform align_to; 

	void Start ()
	{
	
	}

void LateUpdate()
{
	transform.position = align_to.position;
}
	
}
