namespace AWE_global
{
	// Where a stack of SaveDataProfile.itemWhere lies: the ship's hold, or else a town storage (its Town_Event.SaveIndex)
	public static class ItemWhere
	{
		public const int Trum = 0;
	}
}
