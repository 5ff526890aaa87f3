/*
 * Shows a faction flag. The material's texture offset picks one cell of an 8-column sheet by
 * FlagIndex. Update turns the flag toward the wind, or toward a position-derived angle while the
 * global map is shown, and steps through the mesh frames in T_Core.MySelf.Anim every 0.04 s.
 */
using System;
using UnityEngine;

public class H_Flag : MonoBehaviour
{
	public bool AutoSet = true;
	public int FlagIndex;
	private int frm;
	private float frmcnt;

	MeshFilter MyMesh;

	void Awake()
    {
		MyMesh = GetComponent<MeshFilter>();
        if (AutoSet)
        {
            if (Events.Singletone != null)
            { FlagIndex = Events.InTownFortFraction; }
            else
            { FlagIndex = 0; }
        }

        // Example: FlagIndex 10 gives column 10 % 8 = 2 and row 10 / 8 = 1, so the offset is
        // (0.252, -1.753).
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2((FlagIndex%8) * 0.125f + 0.002f, (-1.503f - (FlagIndex / 8) * 0.25f)));

        // A random starting frame from 0–31 keeps separate flags out of step with each other.
        frm = UnityEngine.Random.Range(0, 32);

	}

	void Start()
    {
		if (T_Core.MySelf != null)
        {
			MyMesh.mesh = T_Core.MySelf.Anim[frm];
		}
	}

	public void SetFlag(int index)
    {
        FlagIndex = index;
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2((FlagIndex % 8) * 0.125f + 0.002f, (-1.503f - (FlagIndex / 8) * 0.25f)));
	}

	void Update()
	{
		float TargetAngle = 0f;
		if (NewGlobalMap.MapShowed)
        {
			TargetAngle = transform.position.x * NewGlobalMap.SCALE_COORD + transform.position.z * NewGlobalMap.SCALE_COORD;
        } else if(T_Core.MyShip != null)
        {
			TargetAngle = T_Core.MyShip.GetWindDirection();
		}
		transform.rotation = Quaternion.Euler(-90f, 90f, TargetAngle);

		frmcnt += Time.deltaTime;
		// At most two 0.04 s steps are taken out per frame, but only one mesh frame is advanced;
		// any longer time remains in frmcnt.
		if (frmcnt > 0.04f)
        {
			frmcnt -= 0.04f;
			if (frmcnt > 0.04f)
            {
				frmcnt -= 0.04f;
			}
			frm++;
			// Wraps after 37, so frames 0–37 are cycled.
			if (frm == 38)
            {
				frm=0;
			}
			if (T_Core.MySelf != null)
            {
				MyMesh.mesh = T_Core.MySelf.Anim[frm];
			}
		}
	}
}
