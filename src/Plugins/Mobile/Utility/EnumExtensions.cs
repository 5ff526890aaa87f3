/*
 * Enum helpers that get a member's integer value or the first attribute of type T on its field.
 */
using System;
using System.Reflection;

public static class EnumExtensions
{
	public static int ToInt32 (this Enum enumObj)
	{
		// Unboxing to int only works for enums whose underlying type is int.
		return (int)(object)enumObj;
	}

	public static T GetAttribute<T> (this Enum value) where T : Attribute
	{
		Type type = value.GetType ();
		string name = Enum.GetName (type, value);
		object[] attributes = type.GetField (name)
			.GetCustomAttributes (typeof(T), false);
		return attributes.Length == 0 ? null : (T)attributes [0];
	}
}
