/*
 * Shows this object's Image as a warning while the checked slots are active with a negative saved
 * equip index; the check is skipped while UI_Equip.isNewEquip is set.
 */
using UnityEngine;

public class ConfigAlert : MonoBehaviour
{
	public EquipSlot_new slotCheck;
	public EquipSlot_new slotCheck_OR;
	public EquipSlot_new slotCheck_OR2;

	UnityEngine.UI.Image MyImage;
	
	void Start()
	{
		MyImage = GetComponent<UnityEngine.UI.Image>();	
	}

	void FixedUpdate()
	{
		if(!UI_Equip.isNewEquip)
		{
            if (slotCheck_OR == null && slotCheck_OR2 == null)
            {
                MyImage.enabled = slotCheck.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck.Auto_InedxNumber].Get() < 0;
            }
            
			else
			{
			// With extra slots set, all three must be active and empty.
			MyImage.enabled = slotCheck.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck.Auto_InedxNumber].Get() < 0 && slotCheck_OR.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck_OR.Auto_InedxNumber].Get() < 0  && slotCheck_OR2.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck_OR2.Auto_InedxNumber].Get() < 0;
			}
		}
	}
}
