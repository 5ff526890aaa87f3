using System;

// Everything of one player's game in one cloud save: profile, quests, some settings and the map files (base64)
[Serializable]
public class CloudDataContainer : SaveDataBase
{
	public SaveDataProfile profile;

	public SaveDataEvents events;

	public float difficulty;

	public TimeSpan timeInGame;

	public string[] maps;

	public int[] mapsIDs;
}
