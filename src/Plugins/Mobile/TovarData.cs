/*
 * Pairs a Tovar with an index; the constructors chain so TovarIndex stays -1 whenever no index is
 * given.
 */
using UnityEngine;

public class TovarData
{
	public TovarData ()
	{
		TovarIndex = -1;
	}

	public TovarData (Tovar tovar)
		: this ()
	{
		Tovar = tovar;
	}

	public TovarData (Tovar tovar, int tovarIndex)
		: this (tovar)
	{
		TovarIndex = tovarIndex;
	}

	#region Public

	public Tovar Tovar { get; set; }

	public int TovarIndex { get; set; }

	#endregion
}
