// Stand-in for Unity's UnityEngine.TextAnchor: a text alignment, stored only.
namespace UnityEngine;

public enum TextAnchor
{
    UpperLeft = 0,
    MiddleLeft = 3,
    MiddleCenter = 4
}
