// Stand-in for Unity's UnityEngine.UI.Button: a left click invokes onClick when active and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Button : Selectable, IPointerClickHandler
{
    public class ButtonClickedEvent : UnityEvent
    {
    }

    public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left && Usable)
        {
            onClick.Invoke();
        }
    }
}
