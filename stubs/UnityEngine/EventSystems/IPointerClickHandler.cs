// Stand-in for Unity's UnityEngine.EventSystems.IPointerClickHandler: receives clicks (EngineDriver.Click).
namespace UnityEngine.EventSystems;

public interface IPointerClickHandler
{
    void OnPointerClick(PointerEventData eventData);
}
