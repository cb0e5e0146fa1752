// Stand-in for Unity's UnityEngine.RectTransform: a Transform with stored UI size and offsets; every GameObject has one.
namespace UnityEngine;

public class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

    public Vector2 offsetMin { get; set; }

    public Vector2 offsetMax { get; set; }

    internal void CopyRect(RectTransform from)
    {
        CopyPlacement(from);
        sizeDelta = from.sizeDelta;
        offsetMin = from.offsetMin;
        offsetMax = from.offsetMax;
    }
}
