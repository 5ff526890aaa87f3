/*
 * Marker attribute with no data, allowed once per field or property; SavesManager puts it on its
 * settings and profile fields.
 */
using System;
using UnityEngine;

[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class ShowInInspectorAttribute : System.Attribute
{
	public ShowInInspectorAttribute ()
	{
	}
}
