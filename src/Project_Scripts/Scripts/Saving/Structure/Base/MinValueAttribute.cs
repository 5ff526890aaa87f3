/*
 * Marks a field with a lower bound, stored as a float value.
 */
using System;
using UnityEngine;

public class MinValueAttribute : Attribute
{
    public float value;

    public MinValueAttribute(float v)
    {
        value = v;
    }
}
