public static class TextFormatting
{
	// '#' in the game's texts is a line break (not the '#' of a colour tag, <color=#FF7700FF>)
	public static string FormatGameText(string text)
	{
		return System.Text.RegularExpressions.Regex.Replace(text, "(?<!<color=)#", "\n");
	}
}
