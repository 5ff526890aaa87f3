/*
 * Keeps the in-game calendar and clock: a date advanced one day at a time, formatted with a
 * localized month name, plus checks on the hour.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveDataMap : SaveDataBase
{
	[Range(0, 3)]
	public int currentMapNumber;

	[MinValue(1700)]
	public int_z year = 1753;

	[Range(0, 12)]
	public int_z month = 10;

	[Range(0, 31)]
	public int_z day = 26;

	[Range(0, 24)]
	public float time = 7f;

	/// <summary>
	/// Every month has 30 days here. Day 30 rolls to day 1 of the next month, and month 12 rolls to
	/// month 1 of the next year. Returns the new day.
	/// </summary>
	public int IncreaseDate()
	{
		this.day += 1;
		if (this.day == 31)
		{
			this.day = 1;
			this.month += 1;
			if (this.month == 13)
			{
				this.month = 1;
				this.year += 1;
			}
		}
		return this.day;
	}

	public string GetDate()
	{
		string text = this.day.Get().ToString() + " ";
		text += H_Localization.GetTextLang("month" + ((int)this.month).ToString(), string.Empty);
		return text + " " + ((int)this.year).ToString();
	}

	public bool IsNightTime()
	{
		return this.time > 20f || this.time < 8f;
	}

	public bool IsTimeInRange(float min, float max)
	{
		return this.time >= min && this.time <= max;
	}
}
