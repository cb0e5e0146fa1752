// Part of the engine stand-in: advances coroutines in the frame phases Unity resumes them in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

internal static class Coroutines
{
    internal enum Phase
    {
        Fixed,
        Normal,
        EndOfFrame
    }

    internal static readonly List<Coroutine> all = new List<Coroutine>();

    internal static void Stop(Coroutine c)
    {
        c.done = true;
        c.owner.coroutines.Remove(c);
    }

    /// <summary>Resumes, in start order, every coroutine whose wait ends in this phase.</summary>
    internal static void Run(Phase phase)
    {
        all.RemoveAll(c => c.done);
        foreach (var c in all.ToArray())
        {
            if (!c.done && Ready(c, phase))
            {
                Advance(c);
            }
        }
    }

    private static bool Ready(Coroutine c, Phase phase)
    {
        bool later = EngineDriver.frameCount > c.yieldFrame;
        switch (c.waitOn)
        {
            case WaitForFixedUpdate:
                // Each frame here has exactly one FixedUpdate, so this waits for the next frame's;
                // Unity may run several or none in a frame.
                return phase == Phase.Fixed && later;
            case WaitForEndOfFrame:
                return phase == Phase.EndOfFrame;
        }
        if (phase != Phase.Normal)
        {
            return false;
        }
        switch (c.waitOn)
        {
            case WaitForSeconds:
            case WaitForSecondsRealtime:
                return later && EngineDriver.now >= c.until - 1e-6;
            case Coroutine other:
                return other.done;
            case AsyncOperation op:
                return op.isDone;
            case WWW www:
                return www.isDone;
            default:
                return later;
        }
    }

    /// <summary>A coroutine that ends resumes at once the coroutines that yielded it, as in Unity.</summary>
    private static void ResumeWaiters(Coroutine finished)
    {
        foreach (var c in all.ToArray())
        {
            if (!c.done && ReferenceEquals(c.waitOn, finished))
            {
                Advance(c);
            }
        }
    }

    /// <summary>Runs the coroutine to its next yield (into nested IEnumerators at once), or to its end.</summary>
    internal static void Advance(Coroutine c)
    {
        while (!c.done)
        {
            var top = c.stack.Peek();
            bool moved;
            try
            {
                moved = top.MoveNext();
            }
            catch (Exception e)
            {
                LifeCycle.LogException(e);
                Stop(c);
                return;
            }
            if (c.done)
            {
                return;
            }
            if (!moved)
            {
                c.stack.Pop();
                if (c.stack.Count == 0)
                {
                    Stop(c);
                    ResumeWaiters(c);
                    return;
                }
                continue;
            }
            var y = top.Current;
            if (y is IEnumerator nested && y is not Coroutine)
            {
                c.stack.Push(nested);
                continue;
            }
            c.waitOn = y;
            c.yieldFrame = EngineDriver.frameCount;
            if (y is WaitForSeconds ws)
            {
                c.until = EngineDriver.now + ws.seconds;
            }
            else if (y is WaitForSecondsRealtime wr)
            {
                // This counts simulated engine time, so it ends exactly like WaitForSeconds; Unity
                // counts unscaled real time.
                c.until = EngineDriver.now + wr.seconds;
            }
            return;
        }
    }
}
