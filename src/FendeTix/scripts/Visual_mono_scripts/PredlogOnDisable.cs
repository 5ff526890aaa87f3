/*
 * When the object is disabled and both the player's ship and the config panel exist, recomputes
 * ship parameters and refreshes the available skill points.
 */
using UnityEngine;

public class PredlogOnDisable : MonoBehaviour
{
	void Start ()
	{
	
	}
void OnDisable()
{
	if(T_Core.MyShip!=null)
	if(ConfigPanel.Singleton!=null)
	{	
		ConfigPanel.CalculateShipParametrs();

		ConfigPanel.Singleton.RefreshAvailableSkillPoint();
	}

}
	
}
