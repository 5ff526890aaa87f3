using System;
using System.Collections.Generic;

// Flags the player has unlocked; kept over a progress reset
[Serializable]
public class SaveDataBlack : SaveDataBase
{
	public List<int> UnlockFlagIndices = new List<int>();
}
