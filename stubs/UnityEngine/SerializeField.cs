// Stand-in for Unity's UnityEngine.SerializeField: marks a private field as serialized (copied by Instantiate, filled by Placeholders).
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}
