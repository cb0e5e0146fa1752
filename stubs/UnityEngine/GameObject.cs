// Stand-in for Unity's UnityEngine.GameObject: active flags, ordered components, a RectTransform, and blank-placeholder answers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal readonly RectTransform rect;
    internal bool activeSelfValue = true;
    internal bool assetRoot;
    internal bool blank;
    internal int fillDepth;
    internal IDictionary<string, int> lengths;

    public GameObject(string name)
        : this(name, null, false)
    {
    }

    /// <summary>A GameObject under parent (or a scene root, or an asset root), with no life cycle run yet.</summary>
    internal GameObject(string name, Transform parent, bool asset)
    {
        this.name = name;
        assetRoot = asset;
        rect = new RectTransform { go = this };
        components.Add(rect);
        if (parent is not null)
        {
            rect.parentT = parent;
            parent.children.Add(rect);
        }
        else if (!asset)
        {
            EngineDriver.roots.Add(this);
        }
    }

    public Transform transform => rect;

    public GameObject gameObject => this;

    public bool activeSelf => activeSelfValue;

    public bool activeInHierarchy
    {
        get
        {
            for (var t = (Transform)rect; t is not null; t = t.parentT)
            {
                if (!t.go.activeSelfValue)
                {
                    return false;
                }
                if (t.parentT is null)
                {
                    return !t.go.assetRoot && !t.go.destroyed;
                }
            }
            return false;
        }
    }

    public void SetActive(bool value)
    {
        if (activeSelfValue != value)
        {
            activeSelfValue = value;
            LifeCycle.Refresh(this);
        }
    }

    /// <summary>Adds a T (after its [RequireComponent] types); Awake and OnEnable run at once when active.</summary>
    public T AddComponent<T>() where T : Component
    {
        var added = new List<Component>();
        var c = (T)AddQuiet(typeof(T), added);
        LifeCycle.Refresh(this);
        return c;
    }

    /// <summary>Adds a component of type t (and missing required ones, recorded in added) without running its life cycle.</summary>
    internal Component AddQuiet(Type t, List<Component> added)
    {
        if (typeof(Transform).IsAssignableFrom(t))
        {
            return rect;
        }
        foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (req.type != null && Find(req.type) == null)
            {
                AddQuiet(req.type, added);
            }
        }
        var c = (Component)Activator.CreateInstance(t, true);
        c.go = this;
        components.Add(c);
        added.Add(c);
        if (c is MonoBehaviour mb)
        {
            LifeCycle.Register(mb);
        }
        return c;
    }

    /// <summary>The first live component assignable to t, or null.</summary>
    internal Component Find(Type t)
    {
        foreach (var c in components)
        {
            if (t.IsInstanceOfType(c) && !c.destroyed)
            {
                return c;
            }
        }
        return null;
    }

    public T GetComponent<T>()
    {
        foreach (var c in components)
        {
            if (c is T t && !c.destroyed)
            {
                return t;
            }
        }
        if (blank && Placeholders.Fillable(typeof(T)))
        {
            return (T)(object)Placeholders.AddFilled(this, typeof(T));
        }
        return default;
    }

    /// <summary>From this object up through its parents, active or not.</summary>
    public T GetComponentInParent<T>()
    {
        for (var t = (Transform)rect; t is not null; t = t.parentT)
        {
            foreach (var c in t.go.components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
        }
        return default;
    }

    /// <summary>Depth first from this object, active objects only; an active blank without one adds it to itself.</summary>
    public T GetComponentInChildren<T>()
    {
        var all = GetComponentsInChildren<T>();
        if (all.Length > 0)
        {
            return all[0];
        }
        return blank && activeInHierarchy ? GetComponent<T>() : default;
    }

    /// <summary>Depth first from this object, active objects only unless includeInactive.</summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var found = new List<T>();
        foreach (var go in rect.Walk())
        {
            if (includeInactive || go.activeInHierarchy)
            {
                foreach (var c in go.components)
                {
                    if (c is T t && !c.destroyed)
                    {
                        found.Add(t);
                    }
                }
            }
        }
        return found.ToArray();
    }

    /// <summary>An active object by name, or by path "a/b" from a scene root.</summary>
    public static GameObject Find(string name)
    {
        if (name.Contains('/'))
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var root in EngineDriver.roots.ToArray())
            {
                if (root.name == parts[0] && root.activeSelf)
                {
                    var t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t is not null && t.go.activeInHierarchy)
                    {
                        return t.go;
                    }
                }
            }
            return null;
        }
        foreach (var root in EngineDriver.roots.ToArray())
        {
            foreach (var go in root.rect.Walk())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
        }
        return null;
    }
}
