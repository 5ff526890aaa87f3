/*
 * Registers itself as the static singletone and deactivates its object. In generator mode it first
 * raycasts terrain heights on an 80x80 grid into HEIGHT_NEW.
 */
using UnityEngine;

public class SeaHeightGrid : MonoBehaviour
{
	public GameObject boxpref;
	public bool GENERATOR_MODE;
	public float[] HEIGHT_NEW;
	public float[] HEIGHT80;
	public static SeaHeightGrid singletone;

	private void Start()
	{
		if(GENERATOR_MODE)
		{
			var k = 0;
			for(var x = 0; x < 80; x++)
			{
				for(var z = 0; z < 80; z++)
				{
					// Cells are 0.125 apart and centred on this object, so x=0 sits at -4.9375 and
					// x=79 at 4.9375.
					var a = Instantiate<GameObject>(boxpref, transform.position + new Vector3((x - 40) * .125f + .0625f, 0f, (z - 40) * .125f + .0625f), H_math.ZeroAngle);
					RaycastHit ch;
					if(Physics.Raycast(a.transform.position + Vector3.up * 10f, Vector3.down * 20f, out ch))
					{
						a.transform.position = ch.point;
						HEIGHT_NEW[k] = ch.point.y - transform.position.y;
						// k advances only on a hit, so HEIGHT_NEW needs up to 6400 slots.
						k++;
					}
				}
			}
		}
		singletone = this;
		gameObject.SetActive(false);
	}
}
