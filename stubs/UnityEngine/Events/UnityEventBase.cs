// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list shared by every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public abstract class UnityEventBase
{
    internal readonly List<Delegate> listeners = new List<Delegate>();

    public void RemoveAllListeners()
    {
        listeners.Clear();
    }
}
