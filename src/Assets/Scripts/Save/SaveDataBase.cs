/*
 * Base class for saved data that repairs a loaded object in place. CheckValues walks the public
 * instance fields by reflection, recurses into nested save objects, and clamps float, int and
 * int_z fields to the bounds of their Range or MinValue attribute. The protected CheckArray
 * helpers let subclasses grow arrays read from older saves to the current length, keeping stored
 * entries and padding new slots.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using System.Reflection;

[Serializable]
public class SaveDataBase
{
	public SaveDataBase ()
	{
	}

	/// <summary>
	/// This method must check all the fields in your class.
	/// This trully helps preven broken saves and crashes.
	/// Do not forget to call base method in your override.
	/// </summary>
	public virtual void CheckValues ()
	{
		// Only public instance fields are visited, so properties and private fields are never
		// clamped or recursed into.
		FieldInfo[] fs = GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public);
		for (int i = 0; i < fs.Length; i++) {
			// Nested objects are repaired before this field's own attributes are read, and a null
			// nested object stays null.
			if (typeof(SaveDataBase).IsAssignableFrom (fs [i].FieldType) && fs [i].GetValue (this) != null) {
				(fs [i].GetValue (this) as SaveDataBase).CheckValues ();
			}
            RangeAttribute ran = Attribute.GetCustomAttribute(fs[i], typeof(RangeAttribute)) as RangeAttribute;
            MinValueAttribute minValue = Attribute.GetCustomAttribute(fs[i], typeof(MinValueAttribute)) as MinValueAttribute;
			// A field may carry both attributes, in which case Range is applied first and MinValue
			// second.
			if (ran != null) {
                CheckField(fs[i], ran.min, ran.max);
			}
            if(minValue != null)
            {
                CheckField(fs[i], minValue.value);
            }
		}
	}

    /// <summary>
    /// Only float, int and int_z fields are clamped, and other types are left as they are. For
    /// example, difficulty with Range(0.6, 1.4) loaded as 2.0 becomes 1.4, and UISize with
    /// Range(-1300, -150) loaded as -100 becomes -150.
    /// </summary>
    private void CheckField(FieldInfo field, float min, float max)
	{
		if (field.FieldType.Equals (typeof(float))) {
			float f = (float)field.GetValue (this);
			if (f < min) {
				field.SetValue (this, min);
			}
			// Both tests read the original value, so when min is not above max at most one of them
			// fires; a NaN fails both and is kept.
			if (f > max) {
                field.SetValue (this, max);
			}
		}
		if (field.FieldType.Equals (typeof(int))) {
			int f = (int)field.GetValue (this);
			// For int fields the bounds are truncated toward zero, so Range(0.6, 1.4) gives 0..1.
			if (f < (int)min) {
				field.SetValue (this, (int)min);
			}
			if (f > (int)max) {
                field.SetValue (this, (int)max);
			}
		}
		if (field.FieldType.Equals (typeof(int_z))) {
			int_z f = (int_z)field.GetValue (this);
			int_z mmin = new int_z((int)min);
			int_z mmax = new int_z((int)max);
			if (f < mmin) {
				field.SetValue (this, mmin);
			}
			if (f > mmax) {
				field.SetValue (this, mmax);
			}
		}
	}

    /// <summary>
    /// Works like the two-bound overload but clamps only against the lower bound taken from
    /// MinValue.
    /// </summary>
    private void CheckField(FieldInfo field, float min)
    {
        if (field.FieldType.Equals(typeof(float)))
        {
            float f = (float)field.GetValue(this);
            if (f < min)
            {
                field.SetValue(this, min);
            }
        }
        if (field.FieldType.Equals(typeof(int)))
        {
            int f = (int)field.GetValue(this);
            if (f < (int)min)
            {
                field.SetValue(this, (int)min);
            }
        }
        if (field.FieldType.Equals(typeof(int_z)))
        {
            int_z f = (int_z)field.GetValue(this);
            int_z mmin = new int_z((int)min);
            if (f < mmin)
            {
                field.SetValue(this, mmin);
            }
        }
    }
	
	/// <summary>
	/// The result must be assigned back. A null array becomes currentCount slots of fillValue, a
	/// shorter array is copied into a longer one with the tail filled, and a longer array is
	/// returned untouched: [5, 7] with currentCount 4 and fillValue 0 gives [5, 7, 0, 0].
	/// </summary>
	protected int_z[] CheckArray (int_z[] target, int currentCount, int fillValue)
	{
		if (target == null) {
			target = new int_z[currentCount];
			for (int i = 0; i < currentCount; i++) {
				target [i] = fillValue;
			}
		}
		if (target.Length < currentCount) {
			int_z[] temp = new int_z[currentCount];
			Array.Copy (target, temp, target.Length);
			for (int i = target.Length; i < temp.Length; i++) {
				temp [i] = fillValue;
			}
			target = temp;
		}
		return target;
	}
	
	protected bool[] CheckArray (bool[] target, int currentCount, bool fillValue)
	{
		if (target == null) {
			target = new bool[currentCount];
			for (int i = 0; i < currentCount; i++) {
				target [i] = fillValue;
			}
		}
		if (target.Length < currentCount) {
			bool[] temp = new bool[currentCount];
			Array.Copy (target, temp, target.Length);
			for (int i = target.Length; i < temp.Length; i++) {
				temp [i] = fillValue;
			}
			target = temp;
		}
		return target;
	}
	
	/// <summary>
	/// A null target first becomes a copy of defaultArray at that array's length, and is then
	/// padded to currentCount. For example, null with currentCount 5, defaultArray [1, 2, 3] and
	/// fillValue 0 gives [1, 2, 3, 0, 0].
	/// </summary>
	protected int_z[] CheckArray (int_z[] target, int currentCount, int[] defaultArray, int fillValue)
	{
		if (target == null) {
			target = new int_z[defaultArray.Length];
			for (int i = 0; i < defaultArray.Length; i++) {
				target [i] = defaultArray [i];
			}
		}
		if (target.Length < currentCount) {
			int_z[] temp = new int_z[currentCount];
			Array.Copy (target, temp, target.Length);
			for (int i = target.Length; i < temp.Length; i++) {
				temp [i] = fillValue;
			}
			target = temp;
		}
		return target;
	}
}
