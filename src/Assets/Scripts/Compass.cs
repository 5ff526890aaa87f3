/*
 * Drives a horizontal compass strip: each physics step it slides cardinal, ship and town markers
 * along the strip by their bearing from the camera. CheckNearestPoints runs on enable, keeps the
 * nearest enabled event visuals in NearestmapPoints and gives their sprites to TownsPoints.
 * FixedUpdate only repositions those stored points, so that set changes only when
 * CheckNearestPoints runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Compass : SingletonMonoBehaviour<Compass> {

	[SerializeField]
	GameObject[] TownsPoints;

	[SerializeField]
	GameObject[] Enemy;

	[SerializeField]
	GameObject[] Allay;

	[SerializeField]
	GameObject N;

	[SerializeField]
	GameObject S;

	[SerializeField]
	GameObject W;

	[SerializeField]
	GameObject E;

	/// <summary>
	/// Counts of Enemy and Allay markers left active by the previous FixedUpdate, so only markers
	/// whose index crossed the new count are toggled.
	/// </summary>
	int currentEnemies,currentAllies;

	/// <summary>
	/// Pairs a candidate with its squared distance so List.Sort orders candidates nearest first.
	/// </summary>
	private class CompassPoint : IComparable<CompassPoint> {

		public float distance; 
		public GameObject point;

		public CompassPoint(float d, GameObject p) {
			this.distance = d;
			this.point = p;
		}

		public int CompareTo(CompassPoint other) {
			if (this.distance < other.distance) {
				return -1;
			}
			if (this.distance > other.distance) {
				return 1;
			}
			return 0;
		}
	}

	List<CompassPoint> NearestmapPoints = new List<CompassPoint>();
		
	void OnEnable () {
		CheckNearestPoints ();
	}

	/// <summary>
	/// Wraps the angle down by 360 at most three times until it is below 180, then negates and
	/// scales it into a local x offset; e.g. 270 becomes -90 and gives 153, and 90 gives -153.
	/// </summary>
	private float ang_to_coord(float ang) {
		float a = ang;
		if (a >= 180) a -= 360;
		if (a >= 180) a -= 360;
		if (a >= 180) a -= 360;
		return -a * 1.7f;
	}


    public void CheckNearestPoints() {
        // Rebuilt from scratch; candidates are visuals that exist and are active, in events whose
        // ENABLE is 1.
        NearestmapPoints.Clear();
        foreach (NewEvent ev in Events.Singletone.NewEventsList) { 
            if (ev.ENABLE.Get() == 1) {
                for (int i = 0; i < ev.SCR.Count; i++) {
                    if((ev.SCR[i].visualComponent != null) && (ev.SCR[i].visualComponent.activeSelf)) {
                        Vector3 pos = ev.SCR[i].visualComponent.transform.position;
                        // Squared XZ distance keeps the order of real distances without a square
                        // root.
                        float sqrRange = (new Vector2(NewGlobalMap.singletone.ShipPoint.transform.position.x, NewGlobalMap.singletone.ShipPoint.transform.position.z) - new Vector2(pos.x, pos.z)).sqrMagnitude;
                        // The first four candidates are added outright; after that the list is
                        // sorted so its last entry is the farthest, and that entry is replaced
                        // only by a closer candidate.
                        if (NearestmapPoints.Count < 4) {
                            NearestmapPoints.Add(new CompassPoint(sqrRange, ev.SCR[i].visualComponent));
                        } else {
                            NearestmapPoints.Sort();
                            if (sqrRange < NearestmapPoints[NearestmapPoints.Count-1].distance) {
                                NearestmapPoints.RemoveAt(NearestmapPoints.Count-1);
                                NearestmapPoints.Add(new CompassPoint(sqrRange, ev.SCR[i].visualComponent));
                            }

                        }
                    }
                }
            }
        }
            // Hide every town marker, then show one per kept point, copying the point's
            // SpriteRenderer sprite into the marker's Image.
            int gp = 0;
            for (gp = 0; gp < TownsPoints.Length; gp++) {
                TownsPoints[gp].SetActive(false);
            }
            gp = 0;
            foreach (CompassPoint cp in NearestmapPoints) {
                GameObject t = cp.point;
                TownsPoints[gp].SetActive(true);
                TownsPoints[gp].GetComponent<UnityEngine.UI.Image>().sprite = t.GetComponent<SpriteRenderer>().sprite;
                gp++;
            }


    }

	void FixedUpdate () {
		int i;

		// Cardinal markers sit at 0, 180, 90 and -90 degrees from the camera's target rotation.
		N.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z),0.9f,0);
		S.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 180),0.9f,0);
		W.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 90),0.9f,0);
		E.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z -90),0.9f,0);
		
		float posX = H_camera.CurCamera.transform.position.x;
		float posZ = H_camera.CurCamera.transform.position.z;
		int indEnemy = 0;
		int indAllies = 0;
		
		int G_len = Ship.ShipsArray.Length;
		for (i = 0; i < G_len; i++) {
			// Dont add myShip and dead ships
			if (Ship.ShipsArray[i].gameObject.activeSelf && Ship.ShipsArray[i].gameObject != T_Core.MyShip.gameObject && !Ship.ShipsArray[i].DEFEATED) {
				// Angle From Camera to Target
				float ang = H_math.GetAngle2D(posX, posZ, Ship.ShipsArray[i].transform.position.x, Ship.ShipsArray[i].transform.position.z) * 57.29578F;
				// Rotate to back of Camera
				ang = -ang + H_camera.CurCamera.Targ_Rot_Z + 180f;
				// Angle always 0.360;
				ang %= 360;
				if (ang < 0f) {
					ang += 360f;
				}
				// A FracIndex differing from the player's by more than 50 marks an enemy; e.g. 10
				// against 70 differs by 60.
				if ((indEnemy < Enemy.Length) && (Mathf.Abs(Ship.ShipsArray[i].FracIndex - T_Core.MyShip.FracIndex) > 50)) {
					Enemy[indEnemy].transform.localPosition = new Vector3(ang_to_coord(ang), 0.9f, 0);
					indEnemy++;
				} else if (indAllies < Allay.Length){
					Allay[indAllies].transform.localPosition = new Vector3(ang_to_coord(ang), 0.9f, 0);
					indAllies++;
				}
			}
			
		}


		if (indEnemy > currentEnemies) {
			for (i = currentEnemies; i < indEnemy; i++) {
				Enemy [i].SetActive (true);
			}
		}
		
		if (indEnemy < currentEnemies) {
			// Example: 3 enemies last step and 1 now hides indices 2 then 1.
			for (i = currentEnemies-1; i >= indEnemy; i--) {
				Enemy [i].SetActive (false);
			}
		}
		
		currentEnemies = indEnemy;
		
		if (indAllies > currentAllies) {
			for (i = currentAllies; i < indAllies; i++) {
				Allay [i].SetActive (true);
			}
		}
		
		if (indAllies < currentAllies) {
			for (i = currentAllies-1; i >= indAllies; i--) {
				Allay [i].SetActive (false);
			}
		}
		
		currentAllies = indAllies;

        int  tpLength = NearestmapPoints.Count;
        for (i = 0; i < tpLength; i++)
        {
            GameObject t = NearestmapPoints[i].point;
            // Town points are in map space, so their position is scaled by SCALE_COORD and the
            // camera position shifted by OFFSET before taking the bearing.
            Vector3 temppos = t.transform.position * NewGlobalMap.SCALE_COORD;
            // Angle From Camera to Target
            float ang = H_math.GetAngle2D(posX + NewGlobalMap.OFFSET.x, posZ + NewGlobalMap.OFFSET.z, temppos.x, temppos.z) * 57.29578F;
            // Rotate to back of Camera
            ang = -ang + H_camera.CurCamera.Targ_Rot_Z + 180f;
            // Angle always 0.360;
            ang %= 360;
            if (ang < 0f) {
                ang += 360f;
            }
            TownsPoints[i].transform.localPosition = new Vector3(ang_to_coord(ang), 0.3f, 0);
        }
    }
}
