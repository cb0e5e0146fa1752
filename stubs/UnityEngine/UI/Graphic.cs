// Stand-in for Unity's UnityEngine.UI.Graphic: a drawable UI element; only its colour is stored.
namespace UnityEngine.UI;

public abstract class Graphic : Behaviour
{
    public Color color { get; set; } = Color.white;
}
