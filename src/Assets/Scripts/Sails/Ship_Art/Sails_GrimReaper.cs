/*
 * Drives a Rank13Ship sail rig from a Ship. Each frame while the global map is hidden, it feeds a
 * wind vector to the cloth, and SetSails switches between furled, battle and full sails. The
 * shipSpeed field remembers the last state applied, so each switch call fires once per change.
 */
using UnityEngine;

public class Sails_GrimReaper : SailsController
{
	[SerializeField]
	private Ship ship;
	[SerializeField]
	private Rank13Ship shipSails;

	private enum ShipSpeed
	{
		None,
		Stop,
		Half,
		Full
	}

	private ShipSpeed shipSpeed;
	private Vector3 windAcceleretion = Vector3.zero;

	private void Update()
	{
		if(!NewGlobalMap.MapShowed)
		{
			var wind = ship.GetWindDirection();
			// k is the heading-to-wind angle scaled to 0..1, and small angles are damped. For
			// example, 60° gives 0.333, then 0.067, so the acceleration is 0.2 instead of 1.
			var a = Mathf.DeltaAngle(ship.Ship_RotationCurr360, wind);
			var k = Mathf.Abs(a / 180f);
			if(k < .4f)
			{
				k *= .2f;
			}
			var acceleration = Mathf.Lerp(0f, 3f, k);
			windAcceleretion.x = H_math.GRADsin(wind - 15f) * 10f * acceleration;
			windAcceleretion.z = H_math.GRADcos(wind - 15f) * 10f * acceleration;
			shipSails.UpdateCloth(windAcceleretion);
		}
	}

	public override void SetSails(float value)
	{
		// An exact 0 or 1 snaps the sails at once. The target-speed block below can still switch
		// again, and shared shipSpeed skips a repeat.
		if(value == 0f)
		{
			if(shipSpeed != ShipSpeed.Stop && shipSails.CurrentSailSetting != SailSetting.None)
			{
				shipSails.ImmediatelyFurlAllSails();
				shipSpeed = ShipSpeed.Stop;
			}
		}
		else if(value == 1f)
		{
			if(shipSpeed != ShipSpeed.Full && shipSails.CurrentSailSetting != SailSetting.Full)
			{
				shipSails.ImmediatelySetAllSails();
				shipSpeed = ShipSpeed.Full;
			}
		}

		// Target speeds other than exactly 0, 0.5 or 1 change nothing.
		if(ship.Ship_TargetSpeed == 0f)
		{
			if(shipSpeed != ShipSpeed.Stop)
			{
				shipSails.FurlAllSails();
				shipSpeed = ShipSpeed.Stop;
			}
		}
		else if(ship.Ship_TargetSpeed == .5f)
		{
			if(shipSpeed != ShipSpeed.Half)
			{
				shipSails.SetBattleSails();
				shipSpeed = ShipSpeed.Half;
			}
		}
		else if(ship.Ship_TargetSpeed == 1f)
		{
			if(shipSpeed != ShipSpeed.Full)
			{
				shipSails.SetAllSails();
				shipSpeed = ShipSpeed.Full;
			}
		}
	}
}
