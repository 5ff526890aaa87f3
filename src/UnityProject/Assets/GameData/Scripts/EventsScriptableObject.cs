using System.Collections.Generic;
using UnityEngine;

// The catalogue of all map events and quests (Resources/StarterSave/EventsScriptableObject)
public class EventsScriptableObject : ScriptableObject
{
	public List<NewEvent> Events = new List<NewEvent>();
}
