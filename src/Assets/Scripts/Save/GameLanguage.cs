// Language of the game; the value is the index of the language toggle / dropdown entry in the settings
public enum GameLanguage
{
	English,
	Russian,
	French,
	Spanish,
	German,
	Japanese,
	Chinese
}
