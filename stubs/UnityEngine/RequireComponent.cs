// Stand-in for Unity's UnityEngine.RequireComponent: AddComponent adds these component types first.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class RequireComponent : Attribute
{
    internal readonly Type type;

    public RequireComponent(Type requiredComponent)
    {
        type = requiredComponent;
    }
}
