// Part of the engine stand-in: Object.Instantiate, a deep copy of a hierarchy with serialized fields copied and remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Cloner
{
    private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

    internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
    {
        if (Object.Dead(original))
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        if (original is GameObject || original is Component)
        {
            var source = original as GameObject ?? ((Component)(Object)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(source, parent, map);
            if (placed)
            {
                clone.rect.position = position;
                // Unity treats this rotation as a world rotation; here it becomes the local
                // rotation, which differs under a rotated parent.
                clone.rect.localRotation = rotation;
            }
            else if (parent is null)
            {
                clone.rect.position = source.rect.position;
            }
            LifeCycle.Refresh(clone);
            return (T)map[original];
        }
        // Any other Object gets a shallow MemberwiseClone here, so its reference-typed fields,
        // such as lists, stay shared with the original; Unity instead gives the copy its own
        // serialized data.
        var copy = (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
        copy.name = original.name + "(Clone)";
        return copy;
    }

    private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
    {
        var pairs = new List<(Component from, Component to)>();
        var root = Copy(source, null, map, pairs);
        root.name = source.name + "(Clone)";
        foreach (var (from, to) in pairs)
        {
            CopyFields(from, to, map);
        }
        root.assetRoot = false;
        if (parent is null)
        {
            EngineDriver.roots.Add(root);
        }
        else
        {
            root.rect.parentT = parent;
            parent.children.Add(root.rect);
        }
        return root;
    }

    private static GameObject Copy(GameObject o, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
    {
        var n = new GameObject(o.name, parent, parent is null)
        {
            activeSelfValue = o.activeSelfValue,
            blank = o.blank,
            fillDepth = o.fillDepth,
            lengths = o.lengths
        };
        n.rect.CopyRect(o.rect);
        map[o] = n;
        map[o.rect] = n.rect;
        foreach (var c in o.components)
        {
            if (c is Transform || c.destroyed)
            {
                continue;
            }
            var nc = (Component)Activator.CreateInstance(c.GetType(), true);
            nc.go = n;
            n.components.Add(nc);
            map[c] = nc;
            pairs.Add((c, nc));
            if (nc is MonoBehaviour mb)
            {
                LifeCycle.Register(mb);
            }
        }
        foreach (var child in o.rect.children)
        {
            Copy(child.go, n.rect, map, pairs);
        }
        return n;
    }

    private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
    {
        foreach (var f in Fields(from.GetType()))
        {
            f.SetValue(to, Remap(f.GetValue(from), map));
        }
        if (from is Behaviour b)
        {
            ((Behaviour)to).enabledValue = b.enabledValue;
        }
    }

    private static object Remap(object value, Dictionary<object, object> map)
    {
        switch (value)
        {
            case null:
                return null;
            case Object o:
                return map.TryGetValue(o, out var clone) ? clone : o;
            case Array a:
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(Remap(a.GetValue(i), map), i);
                }
                return na;
            case IList list when value.GetType().IsGenericType:
                var nl = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    nl.Add(Remap(item, map));
                }
                return nl;
            default:
                return value;
        }
    }

    /// <summary>The fields Instantiate copies: Unity-serialized fields of game types (public or [SerializeField]),
    /// and the state of the engine's own component types except their events.</summary>
    internal static FieldInfo[] Fields(Type type)
    {
        if (!fieldCache.TryGetValue(type, out var fields))
        {
            var list = new List<FieldInfo>();
            foreach (var f in AllFields(type))
            {
                bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (engine ? !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !f.IsInitOnly : IsSerialized(f))
                {
                    list.Add(f);
                }
            }
            fieldCache[type] = fields = list.ToArray();
        }
        return fields;
    }

    /// <summary>Instance fields from the base class down, below Component, Behaviour and MonoBehaviour.</summary>
    internal static IEnumerable<FieldInfo> AllFields(Type type)
    {
        var chain = new List<Type>();
        for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
        {
            chain.Insert(0, t);
        }
        foreach (var t in chain)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                yield return f;
            }
        }
    }

    /// <summary>Whether Unity serializes this field of a game type.</summary>
    internal static bool IsSerialized(FieldInfo f)
    {
        // Unity copies a UnityEvent's persistent listeners with the object, but event fields are
        // left out here, so a clone's events keep whatever its construction gave them.
        return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsLiteral
            && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType, true)
            && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType);
    }

    private static bool IsSerializable(Type t, bool allowCollection)
    {
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color)
            || t == typeof(Color32) || t == typeof(AnimationCurve))
        {
            return true;
        }
        if (t.IsArray)
        {
            return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
        }
        // Unity also serializes [Serializable] classes; here only structs count, so a game type's
        // fields of such classes are not copied and keep the clone's initial values.
        return t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false);
    }
}
