// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled; toggling runs OnEnable/OnDisable.
namespace UnityEngine;

public class Behaviour : Component
{
    internal bool enabledValue = true;

    public bool enabled
    {
        get => enabledValue;
        set
        {
            if (enabledValue != value)
            {
                enabledValue = value;
                if (this is MonoBehaviour mb && go != null)
                {
                    LifeCycle.Refresh(mb);
                }
            }
        }
    }
}
