// Stand-in for Unity's UnityEngine.Component: something attached to a GameObject; its name is the GameObject's.
namespace UnityEngine;

public class Component : Object
{
    internal GameObject go;

    public GameObject gameObject => go;

    public Transform transform => go?.transform;

    internal override string NameOf()
    {
        return go != null ? go.name : base.NameOf();
    }

    internal override void Rename(string value)
    {
        if (go != null)
        {
            go.name = value;
        }
        else
        {
            base.Rename(value);
        }
    }

    public T GetComponent<T>()
    {
        return go.GetComponent<T>();
    }

    public T GetComponentInParent<T>()
    {
        return go.GetComponentInParent<T>();
    }

    public T[] GetComponentsInChildren<T>()
    {
        return go.GetComponentsInChildren<T>();
    }
}
