// Stand-in for Unity's UnityEngine.UI.Selectable: interactable flag, selection, and neighbours in sibling order.
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Selectable : Behaviour
{
    public bool interactable { get; set; } = true;

    /// <summary>The Image on this object (the target graphic).</summary>
    public Image image => GetComponent<Image>();

    public void Select()
    {
        EventSystem.current.currentSelectedGameObject = gameObject;
    }

    internal bool Usable => enabledValue && interactable && go.activeInHierarchy;

    public Selectable FindSelectableOnLeft()
    {
        return Neighbour(-1);
    }

    public Selectable FindSelectableOnRight()
    {
        return Neighbour(1);
    }

    public Selectable FindSelectableOnUp()
    {
        return Neighbour(-1);
    }

    public Selectable FindSelectableOnDown()
    {
        return Neighbour(1);
    }

    /// <summary>The nearest usable Selectable among the siblings, before (-1) or after (1) this one.</summary>
    private Selectable Neighbour(int step)
    {
        var parent = transform.parentT;
        if (parent is null)
        {
            return null;
        }
        for (int i = parent.children.IndexOf(transform) + step; i >= 0 && i < parent.children.Count; i += step)
        {
            foreach (var c in parent.children[i].go.components)
            {
                if (c is Selectable s && !s.destroyed && s.Usable)
                {
                    return s;
                }
            }
        }
        return null;
    }
}
