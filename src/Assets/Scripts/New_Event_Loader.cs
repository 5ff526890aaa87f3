/*
 * Turns each loaded event's script commands into usable data by resolving stored ids into goods,
 * events, ship parameters and loot, and builds hidden map markers for the commands that have a map
 * position. ProcessEvents walks Events.Singletone.NewEventsList, resets three counters on each
 * event, then dispatches on each command's type. Position commands spawn a PointOnMap or radial
 * prefab under the global map, store it in the command's visualComponent, and give the marker a
 * back-reference to its event and command index. The lookups rely on the event, ship, loot and
 * goods lists being filled before the call. Each call appends to the commands' lists and spawns
 * new markers, so running it twice duplicates both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
#pragma warning disable 649

public class New_Event_Loader : MonoBehaviour {
	/// <summary>
	/// Pairs an icon kind with its sprite so the table can be filled in the inspector; GetEventIcon
	/// searches it.
	/// </summary>
	[Serializable]
	public class EventIconsSprites : KeyValuePairClass<EventIcons, Sprite> { }

        [SerializeField]
        private TowarListLoad TowarListLoad;
	[SerializeField]
	private PointOnMap Event_Point_Prefab;
	[SerializeField]
	private GameObject Event_Radial_Prefab;
	[SerializeField]
	private List<EventIconsSprites> EventIconsParameters;
	[SerializeField]
	private TowarLootLoad TowarLootLoad;

	/// <summary>
	/// Set in Awake; other code reaches the loader through this, since the object deactivates
	/// itself.
	/// </summary>
	public static New_Event_Loader Singleton;
	
	/// <summary>
	/// ПРОИЗВОДИМ ОБРАБОТКУ ВСЕХ ИВЕНТОВ - ОБРАЩАЕМСЯ К СОБЫТИЯМ И Т.Д.
	/// </summary>
	public void ProcessEvents() {
		foreach (var e in Events.Singletone.NewEventsList)
		{
			// The counters start from zero on every pass; only EXE changes later in this method.
			e.EXE = 0;
			e.DaysTo_Block = 0;
			e.DaysTo_Unblock = 0;
			
			foreach (var cmd in e.SCR)
			{
				switch (cmd.type) {
				case CommandTypes.ChangeItemAmountForWarehouse:
					FillParamEvent(cmd);
					break;
				case CommandTypes.IfItemEquipped:
					FillParamTovar(cmd);
					break;
				case CommandTypes.WaitForNextScriptStep:
					// Each wait step lowers EXE by 2, so an event with two wait commands ends with
					// EXE = -4.
					e.EXE -= 2;
					break;
				case CommandTypes.Town:
					// For a town, param_flo[0] and param_flo[1] are the world x and z,
					// param_int[1] is a faction flag index and param_int[2] an icon kind.
					PointOnMap tmpTown = Instantiate(Event_Point_Prefab);
					tmpTown.name = "EPTown_" + e.NAME;
					cmd.visualComponent = tmpTown.gameObject;
					tmpTown.transform.SetParent(NewGlobalMap.singletone.transform);
					tmpTown.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
					tmpTown.transform.rotation = Quaternion.Euler(90,0,0);
					tmpTown.gameObject.SetActive(false);
					tmpTown.MyEvent = e;
					// IndexOf returns the first equal entry, which lets the marker find its
					// command again in SCR.
					tmpTown.MyCMDindex = e.SCR.IndexOf(cmd);
					tmpTown.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
					for (int i = 0; i < tmpTown.transform.childCount; i++)
					{
						// All children start hidden; only the flag, child 0, is switched back on
						// when a faction is given.
						tmpTown.transform.GetChild(i).gameObject.SetActive(false);
					}
					tmpTown.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[2].ToEnum<EventIcons>());
					// Town checks for >= 0 while the other markers check != -1, so a value such as
					// -2 shows no flag here but would index FractionFlags there.
					if (cmd.param_int[1] >= 0) {
						var tmpTown_flag = tmpTown.transform.GetChild(0);
						tmpTown_flag.gameObject.SetActive(true);
						tmpTown_flag.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
					}
					
					FillParamTovar(cmd);
					break;
					
				case CommandTypes.IfTownWarehouseHasItems:
					FillParamTovar(cmd);
					FillParamEvent(cmd);
					break;
				case CommandTypes.IfVisitOneTown:
				case CommandTypes.IfVisitSomeTowns:
				case CommandTypes.SetPriceInTown:
				case CommandTypes.IfVisitLandLocation:
				case CommandTypes.IfEventDisabled:
				case CommandTypes.IfVisitAnyTown:
					FillParamEvent(cmd);
					break;
				case CommandTypes.IfVisitArea:
					SetAreaRadial(cmd);
					break;
				case CommandTypes.IfLeaveArea:
					SetAreaRadial(cmd, new Color32(94, 29, 0, 255));
					break;
				case CommandTypes.Fight:
					// Ship and loot ids are read at the same index i, so param_ship_ids and
					// param_loot_ids need at least as many entries as param_int_extra1. Find gives
					// null when no id matches, and that null is still added, which keeps
					// param_ship and param_loot aligned with i.
					for (int i = 0; i < cmd.param_int_extra1.Count; i++) {
						var tmpShipParam = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == cmd.param_ship_ids[i]);
						cmd.param_ship.Add(tmpShipParam);

						var tmpLoot = TowarLootLoad.LootList.Find(l => l.ID == cmd.param_loot_ids[i]);
						cmd.param_loot.Add(tmpLoot);
					}
					// A fight gets a map marker only when param_int has at least six entries,
					// because its icon is read from param_int[5].
					if (cmd.param_int.Count > 5) {
						PointOnMap tmpFight = Instantiate(Event_Point_Prefab);
						tmpFight.name = "EPFight_" + e.NAME;
						cmd.visualComponent = tmpFight.gameObject;
						tmpFight.transform.SetParent(NewGlobalMap.singletone.transform);
						tmpFight.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
						tmpFight.transform.rotation = Quaternion.Euler(90,0,0);
						tmpFight.gameObject.SetActive(false);
						tmpFight.MyEvent = e;
						tmpFight.MyCMDindex = e.SCR.IndexOf(cmd);
						tmpFight.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
						for (int i = 0; i < tmpFight.transform.childCount; i++)
						{
							tmpFight.transform.GetChild(i).gameObject.SetActive(false);
						}
						tmpFight.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[5].ToEnum<EventIcons>());
					}
					break;
				case CommandTypes.IfVisitLocationInOpenWorld:
					PointOnMap tmp = Instantiate(Event_Point_Prefab);
					tmp.name = "EPOpenWorld_" + e.NAME;
					cmd.visualComponent = tmp.gameObject;
					tmp.transform.SetParent(NewGlobalMap.singletone.transform);
					// Open-world coordinates are divided by SCALE_COORD for both position and
					// mypos, so the two stay in agreement.
					tmp.transform.position = new Vector3((float)cmd.param_flo[0] / NewGlobalMap.SCALE_COORD, 0, (float)cmd.param_flo[1] / NewGlobalMap.SCALE_COORD);
					tmp.transform.rotation = Quaternion.Euler(90,0,0);
					tmp.gameObject.SetActive(false);
					tmp.MyEvent = e;
					tmp.MyCMDindex = e.SCR.IndexOf(cmd);
					tmp.mypos = new Vector2(cmd.param_flo[0] / NewGlobalMap.SCALE_COORD, cmd.param_flo[1] / NewGlobalMap.SCALE_COORD);
					for (int i = 0; i < tmp.transform.childCount; i++)
					{
						tmp.transform.GetChild(i).gameObject.SetActive(false);
					}
					EventIcons tmpIcon = cmd.param_int[2].ToEnum<EventIcons>();
					tmp.GetComponent<SpriteRenderer>().sprite = GetEventIcon(tmpIcon);
					if (cmd.param_int[1] != -1) {
						var tmpTown_flag = tmp.transform.GetChild(0);
						tmpTown_flag.gameObject.SetActive(true);
						tmpTown_flag.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
						// The flag is drawn at 80% size and moved 0.15 along local -x, so it sits
						// beside the icon.
						tmpTown_flag.transform.localScale *= 0.8f;
						tmpTown_flag.transform.localPosition -= new Vector3(0.15f, 0, 0);
					}

					if (tmpIcon == EventIcons.Map) {
						// Map icons are raised to sorting order 71.
						tmp.GetComponent<SpriteRenderer>().sortingOrder = 71;
					}

					break;
					
				case CommandTypes.Fort:
					PointOnMap tmpFrot = Instantiate(Event_Point_Prefab);
					tmpFrot.name = "EPFort_" + e.NAME;
					cmd.visualComponent = tmpFrot.gameObject;
					// Assigning parent keeps the world transform, the same as SetParent with its
					// default arguments.
					tmpFrot.transform.parent = NewGlobalMap.singletone.transform;
					tmpFrot.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
					tmpFrot.transform.rotation = Quaternion.Euler(90,0,0);
					tmpFrot.gameObject.SetActive(false);
					tmpFrot.MyEvent = e;
					tmpFrot.MyCMDindex = e.SCR.IndexOf(cmd);
					tmpFrot.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
					for (int i = 0; i < tmpFrot.transform.childCount; i++)
					{
						tmpFrot.transform.GetChild(i).gameObject.SetActive(false);
					}
					tmpFrot.GetComponent<SpriteRenderer>().sprite = GetEventIcon(EventIcons.Fort);
					// The fort prefab must have at least three children; the renderer of child 2
					// is turned off in addition to the children deactivated above.
					tmpFrot.transform.GetChild(2).GetComponent<SpriteRenderer>().enabled = false;
					
					if (cmd.param_int[1] != -1) {
						var tmpTown_flag = tmpFrot.transform.GetChild(0);
						tmpTown_flag.gameObject.SetActive(true);
						tmpTown_flag.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
						tmpTown_flag.transform.localScale *= 0.8f;
						tmpTown_flag.transform.localPosition -= new Vector3(0.15f, 0, 0);
					}
					break;
				case CommandTypes.MultiPhaseSeaBattle:
					foreach (var task in cmd.waterMultiPhase.tasks)
					{
						if (task.type == WaterFightTasksType.SpounEnemy)
						{
							// Only enemy-spawn tasks are resolved, with the ship id taken from
							// paramString[0]; a missing id leaves shipParams null.
							task.shipParams = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == task.paramString[0]);
						}
					}
					PointOnMap tmpMPSB = Instantiate(Event_Point_Prefab);
					tmpMPSB.name = "EP_MPF_" + e.NAME;
					cmd.visualComponent = tmpMPSB.gameObject;
					tmpMPSB.transform.SetParent(NewGlobalMap.singletone.transform);
					tmpMPSB.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
					tmpMPSB.transform.rotation = Quaternion.Euler(90,0,0);
					tmpMPSB.gameObject.SetActive(false);
					tmpMPSB.MyEvent = e;
					tmpMPSB.MyCMDindex = e.SCR.IndexOf(cmd);
					tmpMPSB.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
					for (int i = 0; i < tmpMPSB.transform.childCount; i++) {
						tmpMPSB.transform.GetChild(i).gameObject.SetActive(false);
					}
					tmpMPSB.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[5].ToEnum<EventIcons>());
					break;
				}
			}
		}
	}

	
	/// <summary>
	/// Runs only when param_bool[0] is set, spawning one radial per param_vec3 entry. The x and y
	/// of each entry are map x and z, and z is a size scaled by 0.81, so z = 10 gives a local scale
	/// of 8.1. The first radial becomes visualComponent, parented to the map and hidden. Later ones
	/// are parented to it and left active, so they appear and disappear with it. A null color keeps
	/// the prefab's color; IfLeaveArea passes dark brown.
	/// </summary>
	private void SetAreaRadial(CMD cmd, Color? color = null) {
		if (cmd.param_bool[0]) {
			for (int i = 0; i < cmd.param_vec3.Count; i++)
			{
				var radial = Instantiate(Event_Radial_Prefab);
				if (i == 0)
				{
					cmd.visualComponent = radial;
					radial.transform.SetParent(NewGlobalMap.singletone.transform);
					radial.SetActive(false);
				}
				else
				{
					radial.transform.SetParent(cmd.visualComponent.transform);
					radial.SetActive(true);
				}
				var size = cmd.param_vec3[i].z;
				size *= 0.81f;
				radial.transform.localScale = new Vector3(size, size, size);
				radial.transform.position = new Vector3(cmd.param_vec3[i].x, 0, cmd.param_vec3[i].y);
				radial.transform.rotation = Quaternion.Euler(90,0,0);
				if (color != null) {
					radial.GetComponent<SpriteRenderer>().color = color.Value;
				}
			}
		}
		
		// The icon goes on child 0 of visualComponent, so this needs the loop above to have set
		// visualComponent.
		if (cmd.param_bool.Count > 1 && cmd.param_bool[1] == true) {
			var tmpTown_flag = cmd.visualComponent.transform.GetChild(0).gameObject;
			var size = 0.13f;
			// Dividing by lossyScale aims for a world size of 0.13: under a radial scaled 8.1, a
			// child at local scale 1 gets 0.13 / 8.1 ≈ 0.016.
			tmpTown_flag.transform.localScale = new Vector3(size / tmpTown_flag.transform.lossyScale.x, size / tmpTown_flag.transform.lossyScale.y, size / tmpTown_flag.transform.lossyScale.z);
			tmpTown_flag.SetActive(true);
			var tmpIcon = cmd.param_int[2].ToEnum<EventIcons>();
			tmpTown_flag.GetComponent<SpriteRenderer>().sprite = GetEventIcon(tmpIcon);

			if (tmpIcon == EventIcons.Map) {
				tmpTown_flag.GetComponent<SpriteRenderer>().sortingOrder = 71;
			}
		}
	}

	/// <summary>
	/// Returns the first matching entry; a missing icon logs an error and returns null, which
	/// leaves the caller's renderer with no sprite.
	/// </summary>
	public Sprite GetEventIcon(EventIcons eventIcon) {
		var tmp = EventIconsParameters.Find(e => e.Key == eventIcon);
		if (tmp != null) {
			return tmp.Value;
		} else {
			Debug.LogError("Can't find icon " + eventIcon);
			return null;
		}
	}
	
	/// <summary>
	/// Appends one entry per id in order, null when no goods entry matches.
	/// </summary>
	private void FillParamTovar(CMD cmd) {
		foreach (var paramTovarId in cmd.param_tovar_ids)
		{
			cmd.param_tovar.Add(TowarListLoad.Tovars.Find(t => t._ID == paramTovarId));
		}
	}
	
	private void FillParamEvent(CMD cmd) {
		foreach (var paramEventId in cmd.param_event_ids)
		{
			// The search runs over the same event list being processed, so an id may point to an
			// event earlier or later in it.
			cmd.param_event.Add(Events.Singletone.NewEventsList.Find(e => e.ID == paramEventId));
		}
	}
	

	/// <summary>
	/// Only Singleton is set here; the object is then turned off, so its Unity callbacks stop while
	/// ProcessEvents stays callable through Singleton.
	/// </summary>
	private void Awake() {
		Singleton = this;
		gameObject.SetActive(false);
	}
}
