/*
 * Each frame, wraps a palm by at most one LoopSize2X step per axis and sets it on the terrain. It
 * sinks the palm by a sine-shaped amount that depends on its horizontal distance to the camera,
 * hides its renderer outside a height band and turns it to face the camera.
 */
using UnityEngine;

public class TilerPalms : MonoBehaviour 
{    
	public float LoopSize;
	public float LoopSize2X;

	void Update () 
	{
		Vector3 temppos = this.transform.position;

		if (temppos.x > H_camera.CurCamera.transform.position.x + this.LoopSize) { temppos.x -= this.LoopSize2X; }
		if (temppos.x < H_camera.CurCamera.transform.position.x - this.LoopSize) { temppos.x += this.LoopSize2X; }
		if (temppos.z > H_camera.CurCamera.transform.position.z + this.LoopSize) { temppos.z -= this.LoopSize2X; }
		if (temppos.z < H_camera.CurCamera.transform.position.z - this.LoopSize) { temppos.z += this.LoopSize2X; }

        // Measured from the position before this frame's wrap.
        Vector3 SquareAngle =  H_camera.CurCamera.transform.position - this.transform.position;
        SquareAngle.y = 0;
        float Dist = SquareAngle.magnitude;

        float dMax = LoopSize;
        float d = Dist / dMax;

        // The offset is sin((1.666·d − 0.4)·π)·2, clamped to 0..1, minus 1, so it ranges from −1
        // to 0. At d = 0 the palm sinks a full unit. At d ≈ 0.54 the sine reaches 1 and the offset
        // is 0.
        float PIclapang = d *1.666f;

        PIclapang *= H_math.PI;

        PIclapang = Mathf.Sin(PIclapang-0.4f * H_math.PI)*2.0f;
        PIclapang = Mathf.Clamp(PIclapang,0.0f,1.0f);
        PIclapang -= 1.0f;

		Vector3 temppos2 = Explore.Singletone.SetZcoordTerra(temppos, Explore.Singletone.ConnectedToTerrian, -0.242f); 
        
		temppos = temppos2;
        temppos.y += PIclapang;

        this.transform.position = temppos;
        // Visibility uses the terrain height before the sink offset is added.
        this.GetComponent<Renderer>().enabled = temppos2.y >= 0.012f && temppos2.y <= 1.45f;

        float angle = H_math.GetAngle2D(H_camera.CurCamera.transform.position.x, H_camera.CurCamera.transform.position.z, this.transform.position.x, this.transform.position.z); 
        angle *=  Mathf.Rad2Deg;//do angle radian to gradus
        this.transform.rotation = Quaternion.Euler(-87.37f, angle + 90.0f + 180.0f, -23.84f);
	}
}
