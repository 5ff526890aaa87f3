/*
 * Wraps a foliage tile around the camera in steps of LoopSize2X and re-seats it on the terrain
 * when it moves. Visibility then depends on its height, its MyID and the no-foliage radius of the
 * nearest location. CallUpdate is driven by TerrianIniterDet, not by Unity.
 */
using UnityEngine;

public class Tiler : MonoBehaviour 
{
	public bool IsLargeFoliage = false;
	public int MyID;
	public float LoopSize;
	public float LoopSize2X;

	public bool OfsXpos = false;
	public bool OfsXneg = false;
	public bool OfsYpos = false;
	public bool OfsYneg = false;

	private MyLOD lod;
	private float modifierX;
	private float modifierZ;

	/// <summary>
	/// The offsets shift only the wrap comparisons. The positive flag wins over the negative one,
	/// and with neither set the offset stays 0.
	/// </summary>
	void Awake()
	{
		this.lod = this.GetComponent<MyLOD>();

		if (OfsXpos) { this.modifierX = LoopSize2X; }
		else if (OfsXneg) { this.modifierX = -LoopSize2X; }

		if (OfsYpos) { this.modifierZ = LoopSize2X; }
		else if (OfsYneg) { this.modifierZ = -LoopSize2X; }
	}

	public void CallUpdate()
	{
		if (this.lod != null)
		{
			this.lod.CallUpdate();
		}

		Vector3 temppos = this.transform.position;
		bool FullChanged = false;
		bool XZdataChanged = false;

        // The loops repeat until the tile is in range, so a distant tile catches up in one call.
        // For example, with LoopSize 10, LoopSize2X 20 and the camera at x = 0, a tile at 55 goes
        // to 35, then 15, then −5.
        while (true)
        {
            FullChanged = false;
            if (temppos.x + this.modifierX > H_camera.CurCamera.transform.position.x + this.LoopSize) { temppos.x -= this.LoopSize2X; FullChanged = true; }
            if (temppos.z + this.modifierZ > H_camera.CurCamera.transform.position.z + this.LoopSize) { temppos.z -= this.LoopSize2X; FullChanged = true; }
            if (FullChanged) { XZdataChanged = true; }
            else { break; }
        }

        while (true)
        {
            FullChanged = false;

            if (temppos.x + this.modifierX <= H_camera.CurCamera.transform.position.x - this.LoopSize) { temppos.x += this.LoopSize2X; FullChanged = true; }
            if (temppos.z + this.modifierZ <= H_camera.CurCamera.transform.position.z - this.LoopSize) { temppos.z += this.LoopSize2X; FullChanged = true; }
            if (FullChanged) { XZdataChanged = true; }
            else { break;}
        }

        if (XZdataChanged)
        {
            temppos = Explore.Singletone.SetZcoordTerra(temppos, Explore.Singletone.ConnectedToTerrian, 0.0015f);
            this.transform.position = temppos;
        }

        // IDs 0 and 1 show from height 0.012, ID 2 shows only from 0.7, and higher IDs never show.
        bool SetActive = false;

        if (temppos.y >= 0.012f)
        {
            if (this.MyID <= 1) { SetActive = true; }
        }

        if (temppos.y >= 0.7f)
        {
            if (this.MyID <= 2) { SetActive = true; }
        }

        // The radius is compared with a squared distance, and small and large foliage use
        // different radii.
        if (TerrianIniterDet.Nearest != null)
        {
            if (!this.IsLargeFoliage)
            {
                if ((temppos - TerrianIniterDet.Nearest.transform.position).sqrMagnitude < TerrianIniterDet.Nearest.NoFoliageRadiusSmall)
                { SetActive = false; }
            }
            if (this.IsLargeFoliage)
            {
                if ((temppos - TerrianIniterDet.Nearest.transform.position).sqrMagnitude < TerrianIniterDet.Nearest.NoFoliageRadiusLarge)
                { SetActive = false; }
            }
        }

        this.gameObject.SetActive(SetActive);
	}
}
