// Stand-in for Unity's UnityEngine.EventSystems.IPointerExitHandler: hover end (no pointer moves here).
namespace UnityEngine.EventSystems;

public interface IPointerExitHandler
{
    void OnPointerExit(PointerEventData eventData);
}
