// Stand-in for the asset bundle manager's AssetBundleLoadOperation: a coroutine-able operation that is done after the frame it was made in.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles;

public abstract class AssetBundleLoadOperation : IEnumerator
{
    private static readonly List<AssetBundleLoadOperation> pending = new List<AssetBundleLoadOperation>();
    private bool done;

    static AssetBundleLoadOperation()
    {
        EngineDriver.OnFrame += () =>
        {
            foreach (AssetBundleLoadOperation op in pending)
            {
                op.done = true;
            }
            pending.Clear();
        };
        EngineDriver.OnReset += pending.Clear;
    }

    protected AssetBundleLoadOperation()
    {
        pending.Add(this);
    }

    public object Current => null;

    public bool MoveNext()
    {
        return !done;
    }

    public void Reset()
    {
    }

    internal bool IsDone()
    {
        return done;
    }
}
