using System;
using System.Collections.Generic;

// Quest progress for events.tsf: one entry per NewEvent
[Serializable]
public class SaveDataEvents : SaveDataBase
{
	public List<SaveDataEvent> events = new List<SaveDataEvent>();

	public override void CheckValues()
	{
		base.CheckValues();
		if (events == null)
		{
			events = new List<SaveDataEvent>();
		}
	}
}
