// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: which mouse button a pointer event came from.
namespace UnityEngine.EventSystems;

public class PointerEventData
{
    public enum InputButton
    {
        Left = 0,
        Right = 1,
        Middle = 2
    }

    internal PointerEventData()
    {
    }

    public InputButton button { get; internal set; }
}
