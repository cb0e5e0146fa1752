// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>: a list of one-argument UnityActions called by Invoke.
namespace UnityEngine.Events;

public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call)
    {
        listeners.Add(call);
    }

    public void Invoke(T0 arg0)
    {
        foreach (var d in listeners.ToArray())
        {
            ((UnityAction<T0>)d)(arg0);
        }
    }
}
