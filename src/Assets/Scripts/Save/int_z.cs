using System;
using System.Collections.Generic;
using System.IO;

// Protected int: in memory the value is kept XOR-ed with its own random key
[Serializable]
public class int_z
{
	private static readonly Random keys = new Random();

	// a new counter each time: a reference type is shared by whoever holds it
	public static int_z ZERO { get { return new int_z(0); } }
	public static int_z ONE { get { return new int_z(1); } }

	private int key;
	private int masked;

	public int_z()
	{
	}

	public int_z(int value)
	{
		key = keys.Next(int.MinValue, int.MaxValue);
		masked = value ^ key;
	}

	public int Get()
	{
		return masked ^ key;
	}

	public void Set(int value)
	{
		key = keys.Next(int.MinValue, int.MaxValue);
		masked = value ^ key;
	}

	// line-based files (land saves): one value a line
	public void Load(StreamReader reader)
	{
		Set(int.Parse(reader.ReadLine()));
	}

	public void Save(StreamWriter writer)
	{
		writer.WriteLine(Get());
	}

	// old line-based saves: one value a line
	public int_z LoadOldSave(StreamReader reader)
	{
		Set(int.Parse(reader.ReadLine()));
		return new int_z(Get());
	}

	// reads lines[index] and moves index on; no line left - 0
	public int_z LoadOldSave(List<string> lines, ref int index)
	{
		if (index < lines.Count)
		{
			Set(int.Parse(lines[index]));
			index++;
		}
		else
		{
			Set(0);
		}
		return new int_z(Get());
	}

	public override string ToString()
	{
		return Get().ToString();
	}

	public static implicit operator int(int_z value)
	{
		return value.Get();
	}

	public static implicit operator int_z(int value)
	{
		return new int_z(value);
	}

	public static int_z operator +(int_z a, int_z b)
	{
		return new int_z(a.Get() + b.Get());
	}

	public static int_z operator -(int_z a, int_z b)
	{
		return new int_z(a.Get() - b.Get());
	}

	public static int_z operator ++(int_z a)
	{
		return new int_z(a.Get() + 1);
	}

	public static int_z operator --(int_z a)
	{
		return new int_z(a.Get() - 1);
	}

	// null only equals null (TerrianIniter gives an unset counter its first value)
	public static bool operator ==(int_z a, int_z b)
	{
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
		return a.Get() == b.Get();
	}

	public static bool operator !=(int_z a, int_z b)
	{
		return !(a == b);
	}

	public static bool operator <(int_z a, int_z b)
	{
		return a.Get() < b.Get();
	}

	public static bool operator >(int_z a, int_z b)
	{
		return a.Get() > b.Get();
	}

	public static bool operator <=(int_z a, int_z b)
	{
		return a.Get() <= b.Get();
	}

	public static bool operator >=(int_z a, int_z b)
	{
		return a.Get() >= b.Get();
	}
}
