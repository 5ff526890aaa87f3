using System;
using Newtonsoft.Json;

// Writes an int_z into the save as a plain number and reads it back
public class IntZConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(int_z);
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue(((int_z)value).Get());
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
		{
			return int_z.ZERO;
		}
		return new int_z(Convert.ToInt32(reader.Value));
	}
}
