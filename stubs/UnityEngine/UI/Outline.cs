// Stand-in for Unity's UnityEngine.UI.Outline: a text/image effect that can only be switched on and off here.
namespace UnityEngine.UI;

public class Outline : Behaviour
{
}
