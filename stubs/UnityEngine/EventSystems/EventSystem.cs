// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: one current instance holding the selected object.
namespace UnityEngine.EventSystems;

public class EventSystem
{
    public static EventSystem current { get; } = new EventSystem();

    public GameObject currentSelectedGameObject { get; internal set; }
}
