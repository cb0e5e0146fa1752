// Part of the engine stand-in: Unity's messages (Awake, OnEnable, Start, Update, ...) found by reflection and sent in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class LifeCycle
{
    private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

    /// <summary>Behaviours whose type has Start, FixedUpdate, Update or LateUpdate, in the order they were added.</summary>
    internal static readonly List<MonoBehaviour> ticking = new List<MonoBehaviour>();

    internal static void Register(MonoBehaviour mb)
    {
        var t = mb.GetType();
        if (Message(t, "Start") != null || Message(t, "FixedUpdate") != null || Message(t, "Update") != null || Message(t, "LateUpdate") != null)
        {
            ticking.Add(mb);
        }
    }

    /// <summary>A parameterless instance method of that name on the type or its bases (any visibility), or null.</summary>
    internal static MethodInfo Message(Type type, string name)
    {
        if (!messages.TryGetValue((type, name), out var m))
        {
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            messages[(type, name)] = m;
        }
        return m;
    }

    /// <summary>Calls the message if the behaviour has it; an exception is logged, as Unity does. Start returning IEnumerator runs as a coroutine.</summary>
    internal static void Send(MonoBehaviour mb, string name)
    {
        var m = Message(mb.GetType(), name);
        if (m == null)
        {
            return;
        }
        try
        {
            var r = m.Invoke(mb, null);
            if (r is IEnumerator routine && name == "Start")
            {
                mb.StartCoroutine(routine);
            }
        }
        catch (TargetInvocationException e)
        {
            LogException(e.InnerException ?? e);
        }
    }

    internal static void LogException(Exception e)
    {
        EngineDriver.Errors.Add(e.ToString());
        if (Debug.enabled)
        {
            Console.Error.WriteLine("EXCEPTION: " + e);
        }
    }

    /// <summary>Brings every behaviour of the object and its children (parents first) to the state its activity asks for.</summary>
    internal static void Refresh(GameObject go)
    {
        if (go.destroyed)
        {
            return;
        }
        foreach (var c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb)
            {
                Refresh(mb);
            }
        }
        foreach (var child in go.rect.children.ToArray())
        {
            if (ReferenceEquals(child.parentT, go.rect))
            {
                Refresh(child.go);
            }
        }
    }

    internal static void Refresh(MonoBehaviour mb)
    {
        if (mb.destroyed || mb.go == null)
        {
            return;
        }
        if (mb.go.activeInHierarchy)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledValue && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
        }
        if (mb.onEnabled && (!mb.enabledValue || !mb.go.activeInHierarchy))
        {
            mb.onEnabled = false;
            Send(mb, "OnDisable");
        }
        if (!mb.go.activeInHierarchy && mb.coroutines.Count > 0)
        {
            mb.StopAllCoroutines();
        }
    }

    /// <summary>Runs one per-frame message on every live behaviour (enabled, active, started).</summary>
    internal static void Tick(string name)
    {
        foreach (var mb in ticking.ToArray())
        {
            if (mb.started && mb.onEnabled && !mb.destroyed)
            {
                Send(mb, name);
            }
        }
    }

    internal static void StartNew()
    {
        ticking.RemoveAll(mb => mb.destroyed);
        foreach (var mb in ticking.ToArray())
        {
            if (!mb.started && mb.onEnabled && !mb.destroyed)
            {
                mb.started = true;
                Send(mb, "Start");
            }
        }
    }

    /// <summary>Destroys now: OnDisable and OnDestroy as Unity sends them, then marks everything destroyed.</summary>
    internal static void DestroyNow(Object o)
    {
        if (o.destroyed)
        {
            return;
        }
        if (o is GameObject go)
        {
            go.rect.Detach();
            DestroyTree(go);
        }
        else if (o is Transform)
        {
            Debug.LogError("Destroying the transform component is not allowed.");
        }
        else if (o is Component c)
        {
            DestroyComponent(c);
            c.go?.components.Remove(c);
        }
        else
        {
            o.destroyed = true;
        }
    }

    private static void DestroyTree(GameObject go)
    {
        foreach (var c in go.components.ToArray())
        {
            DestroyComponent(c);
        }
        foreach (var child in go.rect.children.ToArray())
        {
            DestroyTree(child.go);
        }
        go.destroyed = true;
    }

    private static void DestroyComponent(Component c)
    {
        if (c.destroyed)
        {
            return;
        }
        if (c is MonoBehaviour mb)
        {
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                Send(mb, "OnDisable");
            }
            mb.StopAllCoroutines();
            Invokes.Cancel(mb, null);
            if (mb.awoken)
            {
                Send(mb, "OnDestroy");
            }
        }
        c.destroyed = true;
    }

    /// <summary>Marks the whole tree destroyed without sending anything (EngineDriver.Reset).</summary>
    internal static void Forget(GameObject go)
    {
        foreach (var c in go.components)
        {
            c.destroyed = true;
        }
        foreach (var child in go.rect.children)
        {
            Forget(child.go);
        }
        go.destroyed = true;
    }
}
