// Stand-in for Unity's UnityEngine.MonoBehaviour: a script component with messages, coroutines and Invoke timers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool onEnabled;
    internal bool started;
    internal readonly List<Coroutine> coroutines = new List<Coroutine>();

    /// <summary>Runs the routine up to its first yield now, then on later frames; null (with an error) on an inactive object, as in Unity.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null)
        {
            Debug.LogError("StartCoroutine: routine is null");
            return null;
        }
        if (go == null || !go.activeInHierarchy || destroyed)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        coroutines.Add(c);
        Coroutines.all.Add(c);
        Coroutines.Advance(c);
        return c;
    }

    /// <summary>Stops the coroutine started with this very IEnumerator instance.</summary>
    public void StopCoroutine(IEnumerator routine)
    {
        foreach (var c in coroutines.ToArray())
        {
            if (ReferenceEquals(c.routine, routine))
            {
                Coroutines.Stop(c);
            }
        }
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine is not null && routine.owner == this)
        {
            Coroutines.Stop(routine);
        }
    }

    /// <summary>As in Unity, a name stops only coroutines started by name, and none are: this stops nothing.</summary>
    public void StopCoroutine(string methodName)
    {
    }

    public void StopAllCoroutines()
    {
        foreach (var c in coroutines.ToArray())
        {
            Coroutines.Stop(c);
        }
    }

    public void Invoke(string methodName, float time)
    {
        Invokes.Add(this, methodName, time, -1f);
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        Invokes.Add(this, methodName, time, repeatRate);
    }

    public void CancelInvoke()
    {
        Invokes.Cancel(this, null);
    }

    public void CancelInvoke(string methodName)
    {
        Invokes.Cancel(this, methodName);
    }
}
