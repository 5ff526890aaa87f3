/*
 * Turns this object's renderer and its first child's renderer on or off by the camera's x/z
 * distance, touching them only when visibility flips.
 */
using UnityEngine;

public class LightHouse : MonoBehaviour {

	Vector3 LightCoord;
	bool IAmVisible=true;
	// Use this for initialization
	void Start () {
		LightCoord = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// This is the sum of the x and z gaps.
		bool Val = Mathf.Abs( LightCoord.x - H_camera.CurCamera.transform.position.x ) + Mathf.Abs( LightCoord.z - H_camera.CurCamera.transform.position.z ) < 105f ;
		if( Val != IAmVisible ){
			IAmVisible = Val;
			transform.GetChild(0).GetComponent<Renderer>().enabled = IAmVisible;
			gameObject.GetComponent<Renderer>().enabled = IAmVisible;
		}
	}
}
