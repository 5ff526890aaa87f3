/*
 * Wraps a stone tile around the camera by one step per axis and re-seats it on the terrain after a
 * wrap. Its renderer and collider turn off within the nearest location's large no-foliage radius
 * times 1.35. Those components are touched only when the show state changes.
 */
using UnityEngine;

public class TilerStones : MonoBehaviour 
{    
	public float LoopSize;
	public float LoopSize2X;

    /// <summary>
    /// Starts true, so on the first frame the components are changed only if the stones must be
    /// hidden.
    /// </summary>
    private bool WasSet = true;

	void Update () 
	{
		Vector3 temppos = this.transform.position;
        bool BeenChanged = false;
		if (temppos.x > H_camera.CurCamera.transform.position.x + this.LoopSize) { temppos.x -= this.LoopSize2X; BeenChanged = true; }
		if (temppos.x < H_camera.CurCamera.transform.position.x - this.LoopSize) { temppos.x += this.LoopSize2X; BeenChanged = true; }
		if (temppos.z > H_camera.CurCamera.transform.position.z + this.LoopSize) { temppos.z -= this.LoopSize2X; BeenChanged = true; }
		if (temppos.z < H_camera.CurCamera.transform.position.z - this.LoopSize) { temppos.z += this.LoopSize2X; BeenChanged = true; }

        if (BeenChanged)
        {
            temppos = Explore.Singletone.SetZcoordTerra(temppos, Explore.Singletone.ConnectedToTerrian, 0.0025f);
            this.transform.position = temppos;
        }

        bool ShowThemStones = true;

        if (TerrianIniterDet.Nearest != null)
        {
            // The 1.35 multiplies a value that is compared with a squared distance.
            if ((temppos - TerrianIniterDet.Nearest.transform.position).sqrMagnitude < (TerrianIniterDet.Nearest.NoFoliageRadiusLarge * 1.35f))
            { ShowThemStones = false; }
        }

        if (WasSet != ShowThemStones)
        {
            WasSet = ShowThemStones;
            this.transform.GetComponent<MeshRenderer>().enabled = ShowThemStones;
            this.transform.GetComponent<MeshCollider>().enabled = ShowThemStones;
            // When shown again, the stone is re-seated on the terrain even if it did not wrap this
            // frame.
            if (ShowThemStones)
            {
                temppos = Explore.Singletone.SetZcoordTerra(temppos, Explore.Singletone.ConnectedToTerrian, 0.0025f);
                this.transform.position = temppos;
            }
        }
	}
}
