/*
 * An attribute holding a float Min and Max, both set once by its constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class MinMaxRangeAttribute : System.Attribute
{
    public float Min { get; private set; }
    public float Max { get; private set; }

    public MinMaxRangeAttribute(float min, float max)
    {
        this.Min = min;
        this.Max = max;
    }
}
