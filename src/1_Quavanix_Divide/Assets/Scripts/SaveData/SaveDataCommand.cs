using System;
using System.Collections.Generic;

// Saved state of one CMD of an event: param_int_save, param_journ_save, param_bool
[Serializable]
public class SaveDataCommand
{
	public int intP;

	public int journP;

	public List<bool> boolP;

	public SaveDataCommand(int intP, int journP, List<bool> boolP)
	{
		this.intP = intP;
		this.journP = journP;
		this.boolP = boolP;
	}
}
