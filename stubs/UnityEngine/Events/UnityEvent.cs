// Stand-in for Unity's UnityEngine.Events.UnityEvent: a list of UnityActions called in order by Invoke.
namespace UnityEngine.Events;

public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call)
    {
        listeners.Add(call);
    }

    public void Invoke()
    {
        foreach (var d in listeners.ToArray())
        {
            ((UnityAction)d)();
        }
    }
}
