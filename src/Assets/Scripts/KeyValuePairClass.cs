using System;

// Key and value pair that the inspector can edit (lists of it stand for dictionaries)
[Serializable]
public class KeyValuePairClass<TKey, TValue>
{
	public TKey Key;
	public TValue Value;
}
