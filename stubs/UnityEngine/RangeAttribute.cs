// Stand-in for Unity's UnityEngine.RangeAttribute: an inspector slider range, without effect here.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}
