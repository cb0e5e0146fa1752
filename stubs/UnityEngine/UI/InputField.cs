// Stand-in for Unity's UnityEngine.UI.InputField: text whose changes fire onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI;

public class InputField : Selectable
{
    private string value = "";

    public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();

    public string text
    {
        get => value;
        set
        {
            value ??= "";
            if (this.value != value)
            {
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
