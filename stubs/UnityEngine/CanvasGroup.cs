// Stand-in for Unity's UnityEngine.CanvasGroup: stores the group alpha.
namespace UnityEngine;

public class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1f;
}
