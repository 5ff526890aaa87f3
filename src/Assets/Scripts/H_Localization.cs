using System;
using System.Collections.Generic;
using UnityEngine.UI;

// Тексты игры: таблица Resources/Localization (ключ, затем колонка на каждый язык, # - перенос строки)
public static class H_Localization
{
	public static event Action LanguageChanged;

	static Dictionary<string, string[]> texts;
	static Dictionary<GameLanguage, int> columns;
	static string[] blackwords;
	static GameLanguage currentLang = GameLanguage.English;

	// reload=false - загрузить, только если ещё не загружено
	public static void LoadLanguages(bool reload)
	{
		if (texts != null && !reload) return;

		texts = new Dictionary<string, string[]>();
		columns = new Dictionary<GameLanguage, int>();

		string[] lines = H_LoadText.LoadTextToArray("Localization", false);
		if (lines.Length > 0)
		{
			string[] header = lines[0].Split('\t');
			for (int c = 1; c < header.Length; c++)
			{
				GameLanguage lang;
				if (Enum.TryParse(header[c], out lang)) columns[lang] = c;
			}
		}
		for (int i = 1; i < lines.Length; i++)
		{
			string[] row = lines[i].Split('\t');
			if (row[0].Length > 0) texts[row[0]] = row;
		}

		List<string> words = new List<string>();
		foreach (string word in H_LoadText.LoadTextToArray("Blackwords", false))
			if (word.Length > 0) words.Add(word);
		blackwords = words.ToArray();
	}

	public static void SetLang(GameLanguage lang)
	{
		LoadLanguages(false);
		currentLang = lang;
		SavesManager.Instance.Settings.language = lang;
		if (LanguageChanged != null) LanguageChanged();
	}

	// нет перевода - fallback, а без него сам ключ; уже готовый текст (с пробелом или переносом, в ключах их нет) - он сам
	public static string GetTextLang(string key, string fallback = null)
	{
		if (key != null && key.IndexOfAny(new[] { ' ', '\n' }) >= 0) return key;
		LoadLanguages(false);
		string[] row;
		if (key != null && texts.TryGetValue(key, out row))
		{
			string text = Cell(row, currentLang);
			if (text.Length == 0) text = Cell(row, GameLanguage.English);
			if (text.Length > 0) return text;
		}
		return fallback ?? key;
	}

	static string Cell(string[] row, GameLanguage lang)
	{
		int c;
		if (columns.TryGetValue(lang, out c) && c < row.Length) return row[c];
		return string.Empty;
	}

	// новый ключ для текста с H_locaHolder (чтобы смена языка не вернула старый)
	public static void ChangeLocaHolder(Text text, string key)
	{
		H_locaHolder holder = text.GetComponent<H_locaHolder>();
		if (holder != null) holder.LocaLink = key;
		text.text = GetTextLang(key);
	}

	// запрещённые слова заменяются звёздочками
	public static string AntiBlackword(string text)
	{
		LoadLanguages(false);
		foreach (string word in blackwords)
		{
			int index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
			while (index >= 0)
			{
				text = text.Substring(0, index) + new string('*', word.Length) + text.Substring(index + word.Length);
				index = text.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
			}
		}
		return text;
	}
}
