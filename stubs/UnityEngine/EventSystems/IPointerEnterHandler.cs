// Stand-in for Unity's UnityEngine.EventSystems.IPointerEnterHandler: hover start (no pointer moves here).
namespace UnityEngine.EventSystems;

public interface IPointerEnterHandler
{
    void OnPointerEnter(PointerEventData eventData);
}
