// Stand-in for Unity's UnityEngine.SpaceAttribute: inspector spacing, without effect here.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class SpaceAttribute : Attribute
{
}
