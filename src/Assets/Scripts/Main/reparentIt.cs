/*
 * On Start, detaches the object to the scene root and sets its rotation to H_math.ZeroAngle.
 */
using UnityEngine;

public class reparentIt : MonoBehaviour {

	void Start () 
	{
        this.transform.parent = null;
        this.transform.rotation = H_math.ZeroAngle;
	}

	void Update ()
    {
	
	}
}
