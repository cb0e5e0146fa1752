// Stand-in for Unity's UnityEngine.HeaderAttribute: an inspector heading, without effect here.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}
