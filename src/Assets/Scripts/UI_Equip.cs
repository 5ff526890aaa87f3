using UnityEngine;

// Equipment window of the new (mobile) UI: the ship's slots and their upgrade slots
public class UI_Equip : MonoBehaviour
{
	public static UI_Equip singleton;
	// the new equipment window is in use: the old slot alerts (ConfigAlert) stay as they are
	public static bool isNewEquip = false;

	public EquipSlot_new[] Slots;
	public EquipSlot_new[] SlotsExtentions;

	void Awake()
	{
		singleton = this;
		isNewEquip = true;
	}
}
