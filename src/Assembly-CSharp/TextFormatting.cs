public static class TextFormatting
{
	// '#' in the game's texts is a line break
	public static string FormatGameText(string text)
	{
		return text.Replace('#', '\n');
	}
}
