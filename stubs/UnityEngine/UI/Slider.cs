// Stand-in for Unity's UnityEngine.UI.Slider: stores value and range (value kept within the range).
namespace UnityEngine.UI;

public class Slider : Selectable
{
    private float current;

    public float minValue { get; set; }

    public float maxValue { get; set; } = 1f;

    public float value
    {
        get => current;
        set => current = value < minValue ? minValue : value > maxValue ? maxValue : value;
    }
}
