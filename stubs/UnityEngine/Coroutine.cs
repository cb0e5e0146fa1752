// Stand-in for Unity's UnityEngine.Coroutine: a running IEnumerator (with the nested ones it yielded) and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal bool done;
    internal object waitOn;
    internal double until;
    internal int yieldFrame;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        this.routine = routine;
        stack.Push(routine);
    }
}
