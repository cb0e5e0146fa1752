// Part of the engine stand-in: Invoke and InvokeRepeating timers, calling methods by name on engine time.
using System.Collections.Generic;

namespace UnityEngine;

internal static class Invokes
{
    private sealed class Entry
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
        internal float rate;
        internal bool cancelled;
    }

    private static readonly List<Entry> entries = new List<Entry>();

    internal static void Add(MonoBehaviour owner, string method, float time, float rate)
    {
        if (LifeCycle.Message(owner.GetType(), method) == null)
        {
            Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
            return;
        }
        entries.Add(new Entry { owner = owner, method = method, due = EngineDriver.now + time, rate = rate });
    }

    internal static void Cancel(MonoBehaviour owner, string method)
    {
        foreach (var e in entries)
        {
            if (e.owner == owner && (method == null || e.method == method))
            {
                e.cancelled = true;
            }
        }
    }

    internal static void Clear()
    {
        entries.Clear();
    }

    /// <summary>Calls every invoke that is due; repeating ones are due again rate seconds later.</summary>
    internal static void Run()
    {
        entries.RemoveAll(e => e.cancelled || e.owner.destroyed);
        foreach (var e in entries.ToArray())
        {
            if (e.cancelled || e.owner.destroyed || EngineDriver.now < e.due - 1e-6)
            {
                continue;
            }
            // A repeat rate of zero or less fires once here, whereas Unity rejects such a small
            // rate for InvokeRepeating with an exception.
            if (e.rate > 0f)
            {
                e.due += e.rate;
            }
            else
            {
                e.cancelled = true;
            }
            LifeCycle.Send(e.owner, e.method);
        }
    }
}
