// Stand-in for Unity's UnityEngine.Object: a named object that compares equal to null once destroyed.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    private string objectName = "";

    public string name
    {
        // Still readable after the object is destroyed, whereas Unity throws
        // MissingReferenceException when a destroyed object's name is read.
        get => NameOf();
        set => Rename(value);
    }

    internal virtual string NameOf()
    {
        return objectName;
    }

    internal virtual void Rename(string value)
    {
        objectName = value ?? "";
    }

    internal static bool Dead(Object o)
    {
        return o is null || o.destroyed;
    }

    public static bool operator ==(Object x, Object y)
    {
        bool xDead = Dead(x), yDead = Dead(y);
        return xDead || yDead ? xDead && yDead : ReferenceEquals(x, y);
    }

    public static bool operator !=(Object x, Object y)
    {
        return !(x == y);
    }

    public static implicit operator bool(Object o)
    {
        return !Dead(o);
    }

    public override bool Equals(object other)
    {
        return other is Object o ? this == o : other is null && destroyed;
    }

    public override int GetHashCode()
    {
        return RuntimeHelpers.GetHashCode(this);
    }

    public override string ToString()
    {
        return destroyed ? "null" : name + " (" + GetType().FullName + ")";
    }

    public static T Instantiate<T>(T original) where T : Object
    {
        return Cloner.Instantiate(original, null, false, default, default);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return Cloner.Instantiate(original, parent, false, default, default);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        return Cloner.Instantiate(original, null, true, position, rotation);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
    {
        return Cloner.Instantiate(original, parent, true, position, rotation);
    }

    /// <summary>Destroys the object at the end of the current frame (a GameObject with its children).</summary>
    public static void Destroy(Object obj)
    {
        if (!Dead(obj))
        {
            EngineDriver.pendingDestroy.Add(obj);
        }
    }

    /// <summary>
    /// Does nothing here, while Unity moves the target to a scene kept across scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
    }

    /// <summary>The first component of type T on an active GameObject of the scene.</summary>
    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (var t in FindObjectsOfType<T>())
        {
            return t;
        }
        return null;
    }

    /// <summary>Every component of type T on active GameObjects of the scene.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        var found = new List<T>();
        foreach (var root in EngineDriver.roots.ToArray())
        {
            foreach (var go in root.transform.Walk())
            {
                if (go.activeInHierarchy)
                {
                    foreach (var c in go.components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                    if (go is T g)
                    {
                        found.Add(g);
                    }
                }
            }
        }
        return found.ToArray();
    }
}
