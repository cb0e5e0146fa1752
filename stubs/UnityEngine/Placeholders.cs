// Part of the engine stand-in: blank placeholders that stand in for the scene and prefab contents that are not here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Placeholders
{
    /// <summary>Blank children this deep (counted from the filled root) get their component but are not filled.</summary>
    internal const int MaxDepth = 6;

    /// <summary>Gives each null serialized field of c a blank (see DESIGN.md); length keys "TypeName.field" or "field", default 10.</summary>
    public static void Fill(Component c, IDictionary<string, int> lengths = null)
    {
        FillFields(c, lengths, c.go.fillDepth);
        LifeCycle.Refresh(c.go);
    }

    /// <summary>A blank prefab asset (outside the scene, no life cycle) whose root carries the component, filled.</summary>
    public static GameObject Prefab(Type rootComponent, IDictionary<string, int> lengths)
    {
        var go = new GameObject(rootComponent.Name, null, true) { blank = true, lengths = lengths };
        AddQuietFilled(go, rootComponent, lengths, 0);
        return go;
    }

    /// <summary>Whether a blank's GetComponent may add one: a concrete component type other than the base ones.</summary>
    internal static bool Fillable(Type t)
    {
        return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
            && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
            && !typeof(Transform).IsAssignableFrom(t);
    }

    /// <summary>A blank's answer to GetComponent of a missing type: the component added, filled, its life cycle run.</summary>
    internal static Component AddFilled(GameObject go, Type t)
    {
        var c = AddQuietFilled(go, t, go.lengths, go.fillDepth);
        LifeCycle.Refresh(go);
        return c;
    }

    /// <summary>Adds a t (and its missing required components) without running their life cycle, and fills them
    /// unless the object lies MaxDepth deep.</summary>
    private static Component AddQuietFilled(GameObject go, Type t, IDictionary<string, int> lengths, int depth)
    {
        var added = new List<Component>();
        var c = go.AddQuiet(t, added);
        if (depth < MaxDepth)
        {
            foreach (var a in added)
            {
                FillFields(a, lengths, depth);
            }
        }
        return c;
    }

    internal static GameObject NewChild(GameObject parent, string name, IDictionary<string, int> lengths, int depth)
    {
        return new GameObject(name, parent.rect, false) { blank = true, lengths = lengths, fillDepth = depth };
    }

    private static void FillFields(Component c, IDictionary<string, int> lengths, int depth)
    {
        var type = c.GetType();
        foreach (var f in Cloner.AllFields(type))
        {
            if (f.DeclaringType.Assembly == typeof(Object).Assembly || !Cloner.IsSerialized(f))
            {
                continue;
            }
            var ft = f.FieldType;
            var v = f.GetValue(c);
            if (v is Array given && !ft.GetElementType().IsValueType)
            {
                // An array the code sizes itself (new T[2]) holds, in a scene, what the scene put there.
                for (int i = 0; i < given.Length; i++)
                {
                    if (given.GetValue(i) == null)
                    {
                        given.SetValue(Blank(c.go, ft.GetElementType(), f.Name + i, lengths, depth, false), i);
                    }
                }
                continue;
            }
            if (v != null || ft.IsValueType)
            {
                continue;
            }
            object made;
            if (ft.IsArray)
            {
                var et = ft.GetElementType();
                var a = Array.CreateInstance(et, Length(type, f, lengths));
                for (int i = 0; i < a.Length; i++)
                {
                    var e = Blank(c.go, et, f.Name + i, lengths, depth, false);
                    if (e != null)
                    {
                        a.SetValue(e, i);
                    }
                }
                made = a;
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = ft.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(ft);
                int n = Length(type, f, lengths);
                for (int i = 0; i < n; i++)
                {
                    list.Add(Blank(c.go, et, f.Name + i, lengths, depth, false) ?? (et.IsValueType ? Activator.CreateInstance(et) : null));
                }
                made = list;
            }
            else
            {
                made = Blank(c.go, ft, f.Name, lengths, depth, true);
            }
            if (made != null)
            {
                f.SetValue(c, made);
            }
        }
    }

    private static int Length(Type type, FieldInfo f, IDictionary<string, int> lengths)
    {
        if (lengths != null)
        {
            foreach (var key in new[] { type.Name + "." + f.Name, f.DeclaringType.Name + "." + f.Name, f.Name })
            {
                if (lengths.TryGetValue(key, out int n))
                {
                    return n;
                }
            }
        }
        return 10;
    }

    /// <summary>A blank of type t for a field of owner's component: a child object, a component (one already on the
    /// object or a parent, for a single field), an asset, a linear curve, "" for a string; null when none fits.</summary>
    private static object Blank(GameObject owner, Type t, string name, IDictionary<string, int> lengths, int depth, bool single)
    {
        if (t == typeof(GameObject))
        {
            return NewChild(owner, name, lengths, depth + 1);
        }
        if (typeof(Transform).IsAssignableFrom(t))
        {
            return NewChild(owner, name, lengths, depth + 1).rect;
        }
        if (typeof(Component).IsAssignableFrom(t))
        {
            if (!Fillable(t))
            {
                return null;
            }
            if (single)
            {
                for (var tr = (Transform)owner.rect; tr is not null; tr = tr.parentT)
                {
                    var found = tr.go.Find(t);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return AddQuietFilled(NewChild(owner, name, lengths, depth + 1), t, lengths, depth + 1);
        }
        if (t == typeof(AnimationCurve))
        {
            return new AnimationCurve(0f, 0f, 1f, 1f);
        }
        if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
        {
            var asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }
        return t == typeof(string) ? "" : null;
    }
}
