// Stand-in for Unity's UnityEngine.UI.Toggle: isOn, flipped by a left click; changes fire onValueChanged.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Toggle : Selectable, IPointerClickHandler
{
    private bool on = true;

    public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

    public bool isOn
    {
        get => on;
        set
        {
            if (on != value)
            {
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left && Usable)
        {
            isOn = !isOn;
        }
    }
}
